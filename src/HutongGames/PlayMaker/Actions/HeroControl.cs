/*
 * Connects the summoned hero to the on-screen skill and movement buttons while its state is
 * active. On entry it creates one cooldown timer per SP definition, starting each at its
 * attackCoolDown. It also registers itself with every SkillButton under SkillControl and every
 * HeroControlButton under MovementControl. Each fixed update counts the timers down and enables or
 * disables skill buttons. A press goes through PressedSkillButton, which checks
 * ValidToStartSPAttack before StartSPAttack restarts that skill's timer and fires the attack.
 * OnExit zeroes the timers and detaches and disables the skill buttons.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using HutongGames.PlayMaker;
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	/// <summary>
	/// This action perform Hero Control
	/// </summary>
	[ActionCategory(ActionCategory.GameLogic)]
	[Tooltip("Control a character.")]
	public class HeroControl : FsmStateAction
	{
		[RequiredField]
		[Tooltip("Character to control.")]
		[CheckForComponent(typeof(UnitManager))]
		public FsmOwnerDefault gameObject;

		[Tooltip("MP Button")]
		public FsmOwnerDefault mpButtonObject;
		
		/// <summary>
		/// OnEnter replaces this with the FSM's own freezeSkill variable, so ValidToStartSPAttack
		/// reads the value held by the FSM.
		/// </summary>
		public FsmBool freezeSkill=false;
		
		private UnitManager unitManager;

		private EnvManager envManager;
		
		private Hero hero;
		
		/// <summary>
		/// Holds one entry per hero SP definition, indexed by spIndex. A value above zero is the
		/// number of seconds that skill still has to cool down.
		/// </summary>
		private List<float> spCoolDownTimer;
		
		private UserProfileManager userProfileMgr;
		
		private UserProfile userProfile;
		
		private bool waitingResponse = false;
		
		private SkillButton[] skillButtons;
		
		private HeroControlButton[] heroControlButtons;

		/// <summary>
		/// The stored direction that Move copies to the hero; OnEnter resets it to None.
		/// </summary>
		private Character.Direction heroDirection;

		private MPButton mpButton;

		public List<float> SpCoolDownTimer
		{
			get {return spCoolDownTimer;}
			set {spCoolDownTimer = value;}
		}

		public Character.Direction HeroMoveDirection
		{
			get {return heroDirection;}
			set {heroDirection = value;}
		}
		
		public override void Reset ()
		{
			gameObject = null;
			mpButtonObject=null;
		}
		
		public override void OnEnter ()
		{
			GameObject go = Fsm.GetOwnerDefaultTarget (gameObject);
			unitManager = go.GetComponent<UnitManager> ();
			envManager = go.GetComponent<EnvManager>();
            hero = unitManager.SummonedHero;
			userProfileMgr=Manager.UserProfileManager;
			userProfile = userProfileMgr.GetSelectedProfile ();
			freezeSkill=Fsm.GetFsmBool("freezeSkill");
			
			//setup cooldown array
			spCoolDownTimer = new List<float>(hero.SpDef.Count);
			// Timers start full rather than at zero, so no skill can be used until its first
			// countdown ends: an attackCoolDown of "4.5" blocks that skill for 4.5 seconds.
			for (int i = 0; i < hero.SpDef.Count; i++)
			{
				spCoolDownTimer.Add(float.Parse((string) hero.SpDef[i].AttributeMap["attackCoolDown"], CultureInfo.InvariantCulture));
			}

			//setup skill button
			skillButtons = GameObject.Find("SkillControl").GetComponentsInChildren<SkillButton>();
			// Sorting uses the buttons' own comparison. Later code matches buttons to timers by
			// position for the lock check and by spIndex elsewhere.
			Array.Sort (skillButtons);
			foreach(SkillButton skillButton in skillButtons)
			{
                skillButton.heroControl = this;
                skillButton.FilledButton.TriggerButton(true);
            }

			//setup hero control button
			heroControlButtons = GameObject.Find("MovementControl").GetComponentsInChildren<HeroControlButton>();
			foreach(HeroControlButton heroControlButton in heroControlButtons)
			{
				heroControlButton.HeroController = this;
				heroControlButton.enabled = true;
			}
			heroDirection=Character.Direction.None;

            go = Fsm.GetOwnerDefaultTarget(mpButtonObject);
            MPButton mpB= go.GetComponent<MPButton>();
            mpB.AllowPass=true;
		}
		
		public override void OnExit ()
		{
			for (int i = 0; i < spCoolDownTimer.Count; i++)
			{
				spCoolDownTimer[i] = 0.0f;
			}

			//setup skill button
			foreach(SkillButton skillButton in skillButtons)
			{
                // Clearing heroControl and AllowPress leaves the buttons unusable until a later
                // entry registers them again.
                skillButton.heroControl = null;
                skillButton.FilledButton.TriggerButton(false);
                skillButton.FilledButton.AllowPress=false;
			}

		}

		public override void OnFixedUpdate()
		{
			if (skillButtons!=null)
            {
				// A timer counts down only while its skill cannot start, which includes frozen
				// skills and the hero's Special Attack state. A locked button at the same position
				// holds its timer instead. Example: 2.0 seconds with a 0.02 s step reaches 0 after
				// 100 steps, and Math.Max stops it there.
				for (int i = 0; i < spCoolDownTimer.Count; i++)
				{
					if (! ValidToStartSPAttack(i))
					{
						if(i<skillButtons.Length && !skillButtons[i].isLock)
							spCoolDownTimer[i] = Math.Max(spCoolDownTimer[i] - Time.deltaTime, 0);
					}
				}

				//update skill button
				UpdateSkillButton();

			}


		}
		
		/// <summary>
		/// Update the skill button the skill is ready
		/// </summary>
		private void UpdateSkillButton()
		{		
			for (int i = 0; i < skillButtons.Length; i++)
			{
				// A button is enabled only when its skill can start; otherwise it is disabled and
				// its allowPress is cleared.
				if(ValidToStartSPAttack(skillButtons[i].spIndex))//if is available
				{
					if(spCoolDownTimer[skillButtons[i].spIndex]<=0)//and no delay time+.
					{
						skillButtons[i].DisableButton(false);
					}
				}
				else			
				{
					skillButtons[i].FilledButton.allowPress = false;
					skillButtons[i].DisableButton(true);
				}
			}
		}
		/// <summary>
		/// If Sp can be attack
		/// </summary>
		public bool ValidToStartSPAttack(int spIndex)
		{
            // Any exception raised by the check, such as an spIndex outside the timer list, is
            // logged with the timer count, index, freeze flag and hero FSM, and the method returns
            // false.
            try
            {
			// All three conditions must hold: the timer has run out, skills are not frozen, and
			// the hero's FSM is not in its "Special Attack" state.
			if (spCoolDownTimer[spIndex] <= 0 
				&& !freezeSkill.Value 
				&& !hero.Fsm.ActiveStateName.Equals("Special Attack"))
			{
				return true;
			}
            }
            catch (Exception e)
            {
                Debug.Log(e.Message + "\n" + spCoolDownTimer.Count + " " + spIndex + " " + freezeSkill.Value + " " + hero.Fsm);
            }
            return false;
		}
		
		public bool PressedSkillButton(int spIndex)
		{
			if (ValidToStartSPAttack(spIndex))
			{
				StartSPAttack(spIndex);
				return true;
			}	 
			else
			{
				return false;
			}
		}

		public void StartSPAttack(int spIndex)
		{
			// The SP level is looked up in the profile under the SP definition's Key and parsed
			// from its LevelNum text.
			int level = int.Parse(userProfile.SPLevel[hero.SpDef[spIndex].Key].LevelNum);
			// Restarting at the full attackCoolDown blocks this skill until OnFixedUpdate counts
			// it back to zero.
			spCoolDownTimer[spIndex] = float.Parse((string) hero.SpDef[spIndex].AttributeMap["attackCoolDown"], CultureInfo.InvariantCulture);
			GameObject obj = hero.DoHeroSPAttack(spIndex, level);
			
			//setup sp button
			List< String > selectedSP = userProfile.SelectedSP;
			// Only the first SelectedSP.Count buttons, capped by the number of buttons, are
			// updated. The buttons of other skills are disabled, and the pressed skill's button is
			// either locked (lockSkill "1") or restarted with TriggerButton.
			for (int i = 0; i < selectedSP.Count; i++)
			{
				if (i < skillButtons.Length)
				{
					if (skillButtons[i].spIndex != spIndex)
					{
                        skillButtons[i].DisableButton(true);
					}
                    else if(skillButtons[i].SpDef.AttributeMap.Contains("lockSkill") && skillButtons[i].SpDef.GetAttributeValue("lockSkill") == "1")
                    {
                        // A locked button shows a full fill and sets isLock, which stops
                        // OnFixedUpdate from counting down the timer at that position until isLock
                        // is cleared.
                        skillButtons[i].DisableButton(true);
                        skillButtons[i].FilledButton.fillTarget.fillAmount = 1;
                        skillButtons[i].isLock = true;
                    }
					else
					{
                        skillButtons[i].FilledButton.TriggerButton(true);
					}
				}
			}
		}
		
		/// <summary>
		/// Zeroes every timer, which leaves availability to the freeze flag and the hero's state,
		/// and resets each button with TriggerButton(false).
		/// </summary>
		public void ResetSkillCoolDown()
		{
			for (int i = 0; i < spCoolDownTimer.Count; i++)
			{
				spCoolDownTimer[i] = 0.0f;
			}	
			
			for (int i = 0; i < skillButtons.Length; i++)
			{
                skillButtons[i].FilledButton.TriggerButton(false);
			}	
		}

		/// <summary>
		/// Matches on the spIndex attribute parsed from each button's SP definition, not on the
		/// button's position; returns null when no button matches.
		/// </summary>
		public SkillButton GetSkillButtonByIndex(int index)
		{
			foreach(SkillButton btn in skillButtons)
			{
                if (int.Parse(btn.SpDef.GetAttributeValue("spIndex")) == index)
					return btn;
			}
			return null;
		}

		/// <summary>
		/// Any stored direction other than Left or Right, including None, sets the hero to None.
		/// Nothing happens while there is no hero.
		/// </summary>
		public void Move()
		{
			if(hero != null)
            {
				if (heroDirection == Character.Direction.Left)
				{
					hero.MoveDirection=Character.Direction.Left;
				}
				else if (heroDirection == Character.Direction.Right)
				{
					hero.MoveDirection=Character.Direction.Right;
				}
				else
                {
					hero.MoveDirection=Character.Direction.None;
				}
			}
		}

	}
}
