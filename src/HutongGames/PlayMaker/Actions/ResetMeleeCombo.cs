
/*
 * PlayMaker action that, on entering the state, resets the combo of the MeleeAttack on the target
 * object. An object without one is left unchanged.
 */
namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory(ActionCategory.MyGroup)]
	[Tooltip("Reset combo of melee attack.")]
	public class ResetMeleeCombo : FsmStateAction
	{
		[RequiredField]
		[Tooltip("Character to cool down.")]
		public FsmOwnerDefault gameObject;
		
		public override void Reset()
		{
			gameObject = null;
		}
		
		public override void OnEnter()
		{
			var go = Fsm.GetOwnerDefaultTarget(gameObject);
			var meleeAttack = go.GetComponent<MeleeAttack>();
			if (meleeAttack != null)
				meleeAttack.ResetCombo();
		}
	}
}
