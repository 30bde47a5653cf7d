/*
 * When its state is entered, this resolves the configured target object, takes its Item component
 * and calls DestroyItem on it. The attributes make the editor require a target that carries an
 * Item.
 */
using HutongGames.PlayMaker;
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("Game Logic - Item")]
    [Tooltip("Destory Item")]
    public class DestoryItem : FsmStateAction
    {
        [RequiredField]
        [Tooltip("Item that need to destory")]
        [CheckForComponent(typeof(Item))]
        public FsmOwnerDefault gameObject;

        public override void Reset()
        {
            gameObject = null;
        }

        public override void OnEnter()
        {
            GameObject go = Fsm.GetOwnerDefaultTarget(gameObject);
            Item item = go.GetComponent<Item>();

            item.DestroyItem();


        }
    }

}
