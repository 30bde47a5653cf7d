/*
 * Does nothing on state entry except fire sendEvent, when one is set, so the FSM moves straight
 * on.
 */
using HutongGames.PlayMaker;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory(ActionCategory.GameLogic)]
	[Tooltip("Control a character.")]
	public class InitGame : FsmStateAction
	{
        public FsmEvent sendEvent;
		
		public override void Reset ()
		{
            sendEvent = null;
		}
		
		public override void OnEnter ()
		{
            if (sendEvent != null)
                Fsm.Event(sendEvent);
		}
		
	}
}
