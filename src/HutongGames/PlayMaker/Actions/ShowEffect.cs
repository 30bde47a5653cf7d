/*
 * PlayMaker action that, on entering the state, spawns the effect prefab once at the unit's
 * position plus the position offset.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory(ActionCategory.MyGroup)]
	[Tooltip("Update appearance.")]
	public class ShowEffect : FsmStateAction
	{		
		[RequiredField]
		[Tooltip("Unit.")]
		public FsmOwnerDefault gameObject;
		public GameObject effect;
		public Vector2 position;
		private Unit unit;
		
		public override void Reset()
		{
			gameObject = null;
			position = Vector2.zero;
			unit = null;
		}
		
		public override void OnEnter()
		{
			var go = Fsm.GetOwnerDefaultTarget(gameObject);
			unit = go.GetComponent<Unit>();
			DoShowEffect();
		}
		
		void DoShowEffect()
		{
			// z is fixed at -8, the depth Ammo also uses for hit effects. A unit at (2, 1) with
			// offset (0, 1.5) gives (2, 2.5, -8).
			var newPos = new Vector3(unit.UnitTransform.position.x + position.x , unit.UnitTransform.position.y + position.y , -8f);
			Object.Instantiate(effect,newPos, Quaternion.identity);
		}
		
	}
}
