/*
 * PlayMaker action that, on entering the state, caches the target's Unit and Animation components
 * and sets the unit's LastAnimationName to "Idle". Its per-frame update does nothing.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory(ActionCategory.MyGroup)]
	[Tooltip("Update appearance.")]
	public class UpdateAppearance : FsmStateAction
	{
		private const string IDLE_ANIMATION_NAME = "Idle";
		private const string HALF_ANIMATION_NAME = "Half";
		
		[RequiredField]
		[Tooltip("Unit.")]
		public FsmOwnerDefault gameObject;
		
		private Unit unit;
		private Animation animation;
		
		public override void Reset()
		{
			gameObject = null;
			unit = null;
			animation = null;
		}
		
		public override void OnEnter()
		{
			var go = Fsm.GetOwnerDefaultTarget(gameObject);
			unit = go.GetComponent<Unit>();
			animation = go.animation;
			
			unit.LastAnimationName = IDLE_ANIMATION_NAME;
		}
		
		public override void OnUpdate()
		{
			
		}
	}
}
