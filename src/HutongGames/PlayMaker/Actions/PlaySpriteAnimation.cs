/*
 * PlayMaker action that plays a named sprite animation on entering the state, then checks its time
 * each frame to send finishEvent or loopEvent. prevAnimTime holds the previous frame's time, so
 * the frame where time first passes the end can be told from later frames. A missing object, name,
 * component or animation ends the action without playing.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory(ActionCategory.Animation)]
	[Tooltip("Plays an Sprite Animation on a Game Object.")]
	public class PlaySpriteAnimation : FsmStateAction
	{
		[RequiredField]
		[CheckForComponent(typeof(exSpriteAnimation))]
		[Tooltip("Game Object to play the animation on.")]
		public FsmOwnerDefault gameObject;
		
		[Tooltip("The name of the animation to play.")]
		public FsmString animName;
		
		[Tooltip("Event to send when the animation is finished playing. NOTE: Not sent with Loop or PingPong wrap modes!")]
		public FsmEvent finishEvent;
		
		[Tooltip("Event to send when the animation loops. If you want to send this event to another FSM use Set Event Target. NOTE: This event is only sent with Loop and PingPong wrap modes.")]
		public FsmEvent loopEvent;

		[Tooltip("Stop playing the animation when this state is exited.")]
		public bool stopOnExit;

		private exSpriteAnimState anim;
		private float prevAnimTime;

		public override void Reset()
		{
			gameObject = null;
			animName = null;
			
			finishEvent = null;
			loopEvent = null;
			
			stopOnExit = false;
		}

		public override void OnEnter()
		{
			DoPlayAnimation();
		}
		
		void DoPlayAnimation()
		{
			var go = Fsm.GetOwnerDefaultTarget(gameObject);
			if (go == null || string.IsNullOrEmpty(animName.Value)) {
				Finish();
				return;
			}
			
			if (string.IsNullOrEmpty(animName.Value)) {
				LogWarning("Missing animName!");
				Finish();
				return;
			}
			
			var ex = go.GetComponent<exSpriteAnimation>();
			if (ex == null) {
				LogWarning("Missing animation component!");
				Finish();
				return;
			}
			
			anim = ex.GetAnimation(animName.Value);
			
			if (anim == null) {
				LogWarning("Missing animation: " + animName.Value);
				Finish();
				return;
			}
			
			ex.Play(animName.Value);
			// The starting time is recorded so the first update compares against the time just
			// after Play.
			prevAnimTime = anim.time;
		}
		
		public override void OnUpdate()
		{
			var go = Fsm.GetOwnerDefaultTarget(gameObject);
			if (go == null || anim == null)
				return;
			
			// With ClampForever, once time passes length the action sends finishEvent, or just
			// finishes if none is set.
			if (anim.wrapMode == WrapMode.ClampForever && anim.time > anim.length) {
				if (finishEvent == null)
					Finish();
				else
					Fsm.Event(finishEvent);
			}
			
			// Fires only on the frame the time crosses the end. With length 1.0, a previous time
			// of 0.98 and a current time of 1.02 send the event; on the next frame the previous
			// time is 1.02, so nothing is sent.
			if (anim.wrapMode != WrapMode.ClampForever && anim.time > anim.length && prevAnimTime <= anim.length) {
				Fsm.Event(loopEvent);
			}
			prevAnimTime = anim.time;
		}

		public override void OnExit()
		{
			if (stopOnExit)
				StopAnimation();
		}

		void StopAnimation()
		{
			var go = Fsm.GetOwnerDefaultTarget(gameObject);
			if (go != null)
			{
				var ex = go.GetComponent<exSpriteAnimation>();
				// Stops only if this action's animation is the one playing, so an animation
				// started elsewhere in the meantime keeps running.
				if (ex != null && ex.IsPlaying(animName.Value))
					ex.Stop();
			}
		}
	}
}
