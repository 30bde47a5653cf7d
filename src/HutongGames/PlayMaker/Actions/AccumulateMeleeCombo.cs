/*
 * Lets a PlayMaker state add to a character's melee combo. On entering, it calls AccumulateCombo
 * on the MeleeAttack component of the target object.
 */
using UnityEngine;
using HutongGames.PlayMaker;

namespace HutongGames.PlayMaker.Actions
{
    /// <summary>
    /// Accumulate combo of melee attack.
    /// </summary>
    [ActionCategory(ActionCategory.GameLogic)]
    [Tooltip("Accumulate combo of melee attack.")]
    public class AccumulateMeleeCombo : FsmStateAction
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
            GameObject g = Fsm.GetOwnerDefaultTarget(gameObject);
            MeleeAttack attack = g.GetComponent<MeleeAttack>();
            // Objects without a MeleeAttack are skipped silently. The action never calls Finish.
            if (attack != null)
            {
                attack.AccumulateCombo();
            }
        }
    }
}
