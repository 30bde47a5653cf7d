/*
 * PlayMaker action that, on entering the state, looks up and stores the target object's Unit
 * component. Reset clears the target and idleGameObject.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory(ActionCategory.MyGroup)]
	[Tooltip("Update appearance.")]
	public class UpdateEnemyPortalAppearance : FsmStateAction
	{
		[RequiredField]
		[Tooltip("Unit.")]
		public FsmOwnerDefault gameObject;
		public GameObject idleGameObject;
		public GameObject halfGameObject;
		
		private Unit unit;
		
		public override void Reset()
		{
			gameObject = null;
			idleGameObject = null;
		}
		
		public override void OnEnter()
		{
			var go = Fsm.GetOwnerDefaultTarget(gameObject);
			unit = go.GetComponent<Unit>();
		}
	}
}
