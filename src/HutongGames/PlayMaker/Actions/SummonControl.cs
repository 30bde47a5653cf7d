using System;
using System.Collections.Generic;
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	/// <summary>
	/// Sets up the summon, assist-hero and skill buttons from the selected profile and summons with MP.
	/// The summon row shares one cooldown (timer 0), each assist hero has its own, started when it
	/// dies.
	/// </summary>
	[ActionCategory(ActionCategory.GameLogic)]
	[Tooltip("Summon creatures and the assist hero.")]
	public class SummonControl : FsmStateAction
	{
		[RequiredField]
		[Tooltip("Unit Manager")]
		[CheckForComponent(typeof(UnitManager))]
		public FsmOwnerDefault gameObject;

		private UnitManager unitManager;

		/// <summary>
		/// Summon buttons, then assist buttons; a button's summonIndex points here and into unitDefs.
		/// </summary>
		private List<SummonButton> buttons;

		private List<Definition> unitDefs;

		private List<float> coolDownTimer;

		public override void Reset()
		{
			gameObject = null;
		}

		public override void OnEnter()
		{
			unitManager = Fsm.GetOwnerDefaultTarget(gameObject).GetComponent<UnitManager>();
			UserProfile userProfile = Manager.UserProfileManager.GetSelectedProfile();
			buttons = new List<SummonButton>();
			unitDefs = new List<Definition>();
			coolDownTimer = new List<float>();

			coolDownTimer.Add(0f);
			List<string> summonKeys = userProfile.SelectedSummonArmy;
			SummonButton[] summonButtons = GameObject.Find("SummonControl").GetComponentsInChildren<SummonButton>();
			for (int i = 0; i < summonButtons.Length; i++)
			{
				string key = i < summonKeys.Count ? summonKeys[i] : string.Empty;
				if (key == UserProfile.LOCKED_SLOT)
				{
					summonButtons[i].LockButton();
				}
				else if (string.IsNullOrEmpty(key))
				{
					summonButtons[i].EmptyButton();
				}
				else
				{
					Definition def = Manager.ArmyUnitConfig.GetDefinitionByInternalKey(key);
					summonButtons[i].SetupButton(def);
					summonButtons[i].FilledButton.FillDuration = summonButtons[i].coolDownTime;
					Bind(summonButtons[i], def, 0);
				}
			}

			// The assist heroes are the ones the profile owns, in the configuration's order.
			List<string> assistKeys = Manager.ArmyUnitConfig.GetKeys("unitType", "AutoHero")
				.FindAll(key => userProfile.AllAutoHeroLevel[key].LevelNum != "-1");
			AutoHeroSummonButton[] assistButtons = GameObject.Find("AutoHeroControl").GetComponentsInChildren<AutoHeroSummonButton>();
			for (int i = 0; i < assistButtons.Length; i++)
			{
				if (i < assistKeys.Count)
				{
					Definition def = Manager.ArmyUnitConfig.GetDefinitionByInternalKey(assistKeys[i]);
					assistButtons[i].SetupButton(def);
					assistButtons[i].CoolDownTimerLimit = float.Parse(def.GetAttributeValue("coolDownTime"));
					coolDownTimer.Add(0f);
					Bind(assistButtons[i], def, coolDownTimer.Count - 1);
				}
				else
				{
					assistButtons[i].LockButton();
				}
			}

			SkillButton[] skillButtons = GameObject.Find("SkillControl").GetComponentsInChildren<SkillButton>();
			Array.Sort(skillButtons);
			List<Definition> spDef = unitManager.SummonedHero.SpDef;
			for (int i = 0; i < skillButtons.Length; i++)
			{
				if (i < spDef.Count)
				{
					skillButtons[i].SetupButton(spDef[i], i);
				}
				else
				{
					skillButtons[i].LockButton();
				}
			}
		}

		private void Bind(SummonButton button, Definition def, int timerIndex)
		{
			button.summonControl = this;
			button.summonIndex = buttons.Count;
			button.coolDownTimerIndex = timerIndex;
			buttons.Add(button);
			unitDefs.Add(def);
		}

		public override void OnExit()
		{
			foreach (SummonButton button in buttons)
			{
				button.summonControl = null;
			}
		}

		/// <summary>
		/// Timers count down; a button not cooling down is enabled while its unit is affordable and
		/// allowed on the field, and only then pressable.
		/// </summary>
		public override void OnFixedUpdate()
		{
			for (int i = 0; i < coolDownTimer.Count; i++)
			{
				coolDownTimer[i] = Math.Max(coolDownTimer[i] - Time.deltaTime, 0);
			}

			for (int i = 0; i < buttons.Count; i++)
			{
				SummonButton button = buttons[i];
				bool ready = coolDownTimer[button.coolDownTimerIndex] <= 0 && CanSummon(unitDefs[i]);
				if (coolDownTimer[button.coolDownTimerIndex] <= 0 && button.Disabled == ready)
				{
					button.DisableButton(!ready);
					button.PlayReadyEffect(ready);
				}
				if (!(button is AutoHeroSummonButton))
				{
					button.FilledButton.allowPress = ready;
				}
			}
		}

		private bool CanSummon(Definition def)
		{
			return MPGenerator.PlayerMP >= float.Parse(def.GetAttributeValue("requireMP"))
				&& unitManager.UnitCounter.IsValidSpawn(def.Key);
		}

		/// <summary>
		/// Spends the unit's "requireMP" and spawns it with the summon effect; null when the slot is
		/// empty or locked, cooling down, short of MP or past the unit's limit on the field.
		/// </summary>
		public GameObject PressedSummonButton(int summonIndex, int coolDownTimerIndex)
		{
			if (summonIndex < 0 || coolDownTimer[coolDownTimerIndex] > 0 || !CanSummon(unitDefs[summonIndex]))
			{
				return null;
			}

			Definition def = unitDefs[summonIndex];
			MPGenerator.PlayerMP -= float.Parse(def.GetAttributeValue("requireMP"));
			GameObject ally = unitManager.UnitSpawn(def, unitManager.GetNextSpawnPosition(def, UnitOwner.Player), UnitOwner.Player, true);

			SummonButton button = buttons[summonIndex];
			AutoHeroSummonButton assistButton = button as AutoHeroSummonButton;
			if (assistButton != null)
			{
				Character assistHero = ally.GetComponentInChildren<Character>();
				assistHero.unitDeadEvent += sender => coolDownTimer[coolDownTimerIndex] = assistButton.CoolDownTimerLimit;
				assistHero.unitDeadEvent += assistButton.CoolDownButton;
			}
			else
			{
				coolDownTimer[coolDownTimerIndex] = button.coolDownTime;
				button.FilledButton.SetGroupFillDuration(button.coolDownTime);
			}
			return ally;
		}
	}
}
