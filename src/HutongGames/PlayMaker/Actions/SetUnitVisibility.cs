/*
 * PlayMaker action that sets a Unit's IsVisible to the visible value once, on entering the state,
 * and then finishes. A missing object does nothing.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory(ActionCategory.MyGroup)]
	[Tooltip(" on a Game Object.")]
	public class SetUnitVisibility : FsmStateAction
	{
		[RequiredField]
		[CheckForComponent(typeof(Unit))]
		public FsmOwnerDefault gameObject;
		
		[Tooltip("Should the object be set to visible or invisible?")]
		public FsmBool visible;
		
		[Tooltip("Resets to the initial visibility once\nit leaves the state")]
		public bool resetOnExit;
		
		private Unit unit;
		
		private bool initialVisibility;
		
		public override void Reset()
		{
			gameObject = null;
			visible = false;
			resetOnExit = true;
			unit = null;
			initialVisibility = false;
		}
		
		public override void OnEnter()
		{
			DoSetVisibility(Fsm.GetOwnerDefaultTarget(gameObject));
			
			Finish();
		}
		
		void DoSetVisibility(GameObject go)
		{
			if (go == null)
				return;
			
			unit = go.GetComponent<Unit>();
			if (unit == null)
			{
				// Without a Unit, an error is logged and visibility is left unchanged; OnEnter
				// still calls Finish afterwards.
				LogError("Missing Component!");
				return;
			}
			
			// The visibility from before the change is kept in initialVisibility.
			initialVisibility = unit.IsVisible;
			
			unit.IsVisible = visible.Value;
		}
	}
}
