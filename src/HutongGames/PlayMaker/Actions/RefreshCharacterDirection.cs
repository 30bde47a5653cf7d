/*
 * PlayMaker action that, each frame while the state is active, flips a character's x scale to
 * match its MoveDirection, the value SetMoveDirection writes. Left gives a negative x scale and
 * Right a positive one. None gives the default facing: right for player units, left for all
 * others. For non-player units, the child named "Colliders" is counter-scaled so its colliders
 * keep one facing.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory(ActionCategory.MyGroup)]
	[Tooltip("Check if a character need move and send an event.")]
	public class RefreshCharacterDirection : FsmStateAction
	{
		[RequiredField]
		[CheckForComponent(typeof(Character))]
		[Tooltip("Character to check.")]
		public FsmOwnerDefault gameObject;
		
		[Tooltip("Reset on exit?")]
		public bool resetOnExit;

		private Character character;
		private Transform transform;
		private Transform colliderTransform;

		public override void Reset()
		{
			gameObject = null;
			resetOnExit = false;
			character = null;
			transform = null;
			colliderTransform = null;
		}

		public override void OnEnter()
		{
			var go = Fsm.GetOwnerDefaultTarget(gameObject);
			character = go.GetComponent<Character>();
			transform = character.UnitTransform;
			// Only non-player units use this child; when no child has that name, the field stays
			// null.
			colliderTransform = transform.Find("Colliders");
		}
		
		public override void OnUpdate()
		{
			if (character != null && transform != null) {
				RefreshDirection();
			}
		}

		public void RefreshDirection()
		{
			switch (character.MoveDirection)
			{
				case Character.Direction.Left :
					if (transform.localScale.x > 0f) {
						transform.localScale = new Vector3(-transform.localScale.x, transform.localScale.y, transform.localScale.z);
					}
					if (character.UnitOwner != UnitOwner.Player) {
						// The child's x scale is 1 when the body's is negative and -1 otherwise,
						// so their product is always negative. A body at -1 with the child at 1
						// gives -1, and a body at 1 with the child at -1 gives -1.
						colliderTransform.localScale = new Vector3(transform.localScale.x < 0f ? 1 : -1, 1, 1);
						
					}
					break;
					
				case Character.Direction.Right :
					if (transform.localScale.x < 0f) {
						transform.localScale = new Vector3(-transform.localScale.x, transform.localScale.y, transform.localScale.z);
					}
					if (character.UnitOwner != UnitOwner.Player) {
						colliderTransform.localScale = new Vector3(transform.localScale.x < 0f ? 1 : -1, 1, 1);
					}
					break;
					
				case Character.Direction.None :
					// No direction returns the unit to its default facing: positive x for player
					// units, negative for all others.
					if (character.UnitOwner == UnitOwner.Player) {
						if (transform.localScale.x < 0f) {
							transform.localScale = new Vector3(-transform.localScale.x, transform.localScale.y, transform.localScale.z);
						}
					}
					else {
						if (transform.localScale.x > 0f) {
							transform.localScale = new Vector3(-transform.localScale.x, transform.localScale.y, transform.localScale.z);
						}
						colliderTransform.localScale = new Vector3(transform.localScale.x < 0f ? 1 : -1, 1, 1);
					}
					break;
			}
			
			transform.position = transform.position;
		}

		public override void OnExit()
		{
			// With resetOnExit, leaving the state puts the character back to the same default
			// facing that None gives.
			if (resetOnExit && transform != null) {
				if (character.UnitOwner == UnitOwner.Player) {
					if (transform.localScale.x < 0f) {
						transform.localScale = new Vector3(-transform.localScale.x, transform.localScale.y, transform.localScale.z);
					}
				}
				else {
					if (transform.localScale.x > 0f) {
						transform.localScale = new Vector3(-transform.localScale.x, transform.localScale.y, transform.localScale.z);
					}
					colliderTransform.localScale = new Vector3(transform.localScale.x < 0f ? 1 : -1, 1, 1);
				}
				
				transform.position = transform.position;
			}
		}
	}
}
