/*
 * PlayMaker action that writes moveDirection to the target's Character once, on entering the
 * state, and then finishes. RefreshCharacterDirection reads that value each frame to flip the
 * character. A missing object or Character is ignored.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory(ActionCategory.MyGroup)]
	[Tooltip(" on a Game Object.")]
	public class SetMoveDirection : FsmStateAction
	{
		[RequiredField]
		[CheckForComponent(typeof(Character))]
		public FsmOwnerDefault characterObject;
		
		[RequiredField]
		public Character.Direction moveDirection;

		public override void Reset()
		{
			characterObject = null;
			moveDirection = Character.Direction.None;
		}
		
		public override void OnEnter()
		{
			DoSetMoveDirection();
			
			Finish();
		}
		
		void DoSetMoveDirection()
		{
			GameObject go = Fsm.GetOwnerDefaultTarget(characterObject);
			if (go != null)
			{
				Character character = go.GetComponent<Character>();
				if (character != null)
				{
					character.MoveDirection = moveDirection;
				}
			}
		}
	}
}
