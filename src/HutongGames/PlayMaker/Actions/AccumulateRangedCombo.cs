/*
 * Lets a PlayMaker state add to a character's ranged combo. On entering, it calls AccumulateCombo
 * on the RangedAttack component of the target object.
 */
using UnityEngine;
using HutongGames.PlayMaker;

namespace HutongGames.PlayMaker.Actions
{
    /// <summary>
    /// Accumulate combo of ranged attack.
    /// </summary>
    [ActionCategory(ActionCategory.GameLogic)]
    [Tooltip("Accumulate combo of melee attack.")]
    public class AccumulateRangedCombo : FsmStateAction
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
            RangedAttack attack = g.GetComponent<RangedAttack>();
            // Objects without a RangedAttack are skipped silently. The action never calls Finish.
            if (attack != null)
            {
                attack.AccumulateCombo();
            }
        }
    }
}
