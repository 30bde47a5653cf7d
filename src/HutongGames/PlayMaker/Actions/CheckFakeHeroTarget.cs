/*
 * Picks, on every physics step, which FSM event a character should follow: go backward, melee
 * attack, ranged attack, step backward, go forward or cool down. OnEnter caches the root
 * transform, both attack components, the Vision component and a shared EnvManager. OnFixedUpdate
 * then runs DoCheckTarget, which sends at most one event and finishes the action once it has sent
 * one. If the chosen event is unset, the check returns without finishing and runs again on the
 * next fixed update.
 */
using UnityEngine;
using HutongGames.PlayMaker;

namespace HutongGames.PlayMaker.Actions
{
    /// <summary>
    /// Check if a character can attack and send an event.
    /// </summary>
    [ActionCategory(ActionCategory.GameLogic)]
    [Tooltip("Check if a character can attack and send an event.")]
    public class CheckFakeHeroTarget : FsmStateAction
	{
        [Tooltip("Root.")]
		[RequiredField]
		public FsmOwnerDefault root;

        [RequiredField]
        [CheckForComponent(typeof(Character))]
        [Tooltip("Character to check.")]
        public FsmOwnerDefault gameObject;

		[RequiredField]
		[CheckForComponent(typeof(Vision))]
		[Tooltip("Vision.")]
		public FsmOwnerDefault visionObject;

        [Tooltip("Event to send when needs cooldown.")]
		public FsmEvent cooldownEvent;
		
		[Tooltip("Event to send when needs melee attack.")]
		public FsmEvent meleeAttackEvent;
		
		[Tooltip("Event to send when needs ranged attack.")]
		public FsmEvent rangedAttackEvent;
		
		[Tooltip("Event to send when needs going forward.")]
		public FsmEvent goForwardEvent;

		[Tooltip("Event to send when needs going backward.")]
		public FsmEvent goBackwardEvent;

		[Tooltip("Event to send when needs stepping backward.")]
		public FsmEvent stepBackwardEvent;

        private MeleeAttack meleeAttack;
        private RangedAttack rangedAttack;
		private Vision vision;

		private GamePlayMode gamePlayMode;
		
		/// <summary>
		/// This is static, so the EnvManager on the GameCore object is looked up once and shared by
		/// every instance of this action.
		/// </summary>
		private static EnvManager envManager;
		private Transform transform;
		
		

        public override void Reset()
        {
            root = null;
            gameObject = null;
			visionObject = null;
            cooldownEvent = null;
            meleeAttackEvent = null;
            rangedAttackEvent = null;
            goForwardEvent = null;
            stepBackwardEvent = null;
        }
		
		public override void OnEnter()
		{
			GameObject r = Fsm.GetOwnerDefaultTarget(root);
			transform = r.GetComponent<Transform>();
			
			GameObject g = Fsm.GetOwnerDefaultTarget(gameObject);
			meleeAttack = g.GetComponent<MeleeAttack>();
			rangedAttack = g.GetComponent<RangedAttack>();

			GameObject visionGo = Fsm.GetOwnerDefaultTarget(visionObject);
			vision = visionGo.GetComponent<Vision>();
			
			if (envManager == null)
			{
				envManager = GameObject.Find("GameCore").GetComponent<EnvManager>();
			}
			
			// gamePlayMode is read from the selected profile only when a UserProfileManager
			// exists. Otherwise it keeps its previous value.
			if(Manager.UserProfileManager != null){
				gamePlayMode = Manager.UserProfileManager.GetSelectedProfile().GameMode;
			}
		}
        
		public override void OnFixedUpdate()
		{
			DoCheckTarget();
		}
		
		
		private void DoCheckTarget()
		{
			bool goForward = true;
			
			// While Vision reports a right target and the root's x is still below BgBound.xMax,
			// the go-backward event wins over every other check.
			if(vision != null && vision.HasRightTarget && envManager!= null){
				if(transform.position.x < envManager.BgBound.xMax){
					if (goBackwardEvent != null){
						Fsm.Event(goBackwardEvent);
						Finish();
					}
					return;
				}
			}
			
			// A melee target also sends go-backward while the root is left of BgBound.xMax. Only
			// past that edge can the character attack, or fall through to the cooldown event when
			// it cannot.
			if(meleeAttack != null && meleeAttack.HasTarget)
			{
				if(transform.position.x < envManager.BgBound.xMax){
					if (goBackwardEvent != null){
						Fsm.Event(goBackwardEvent);
						Finish();
					}
					return;
				}
				
				if (meleeAttack.CanAttack)
				{
					if (meleeAttackEvent != null)
					{
						Fsm.Event(meleeAttackEvent);
						Finish();
					}
					return;
				}
				
				goForward = false;
				
			}
			else if(rangedAttack != null && rangedAttack.HasTarget)
			{
				// The ranged branch runs only when there is no melee target. A character that
				// cannot fire steps backward instead of waiting.
				if (rangedAttack.CanAttack)
				{
					if (rangedAttackEvent != null)
					{
						Fsm.Event(rangedAttackEvent);
						Finish();
					}
					return;
				}
				else
				{
					
					if (stepBackwardEvent != null)
					{
						Fsm.Event(stepBackwardEvent);
						Finish();
					}
					return;
				}	
			}

			
			// goForward is still true here only when neither attack has a target, so the character
			// advances.
			if (goForward)
			{
				if (goForwardEvent != null)
				{
					Fsm.Event(goForwardEvent);
					Finish();
				}
			}
			else
			{
				if (cooldownEvent != null)
				{
					Fsm.Event(cooldownEvent);
					Finish();
				}
			}
		}
	}
}
