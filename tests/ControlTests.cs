using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// xUnit builds a new instance for every test, so Boot.Start runs and the selected profile is
/// fetched again before each one.
/// </summary>
public class ControlTests {
	private readonly UserProfile profile;

	public ControlTests() {
		Boot.Start();
		profile = Manager.UserProfileManager.GetSelectedProfile();
	}

	/// <summary>
	/// First throws when no live object has this name. GetComponent gives null when the object
	/// lacks a T.
	/// </summary>
	private static T Button<T>(string name) where T : Component {
		return Player.AllObjects().First(go => go.name == name).GetComponent<T>();
	}

	private static int Summoned { get { return BattleScene.Units.UnitCounter.PlayerSummonCount; } }

	/// <summary>
	/// MP enough for what is asked, then a fixed step so the controls refresh their buttons.
	/// </summary>
	private static void GiveMP(float mp) {
		MPGenerator.PlayerMP = mp;
		Player.Frame();
	}

	[Fact]
	public void ASummonSpendsTheUnitsMPAndSpawnsOne_RefusedWithoutMPAndDuringTheRowsCooldown() {
		profile.SelectedArmy = new List<string> { "G01", "G02" };
		BattleScene.Enter();
		SummonButton card = Button<SummonButton>("Summon0");
		// Two army entries give two cards, so the third summon slot stays hidden.
		Assert.False(Button<SummonButton>("Summon2").gameObject.activeSelf);

		// 10 MP is below G01's price of 25, so the tap summons nothing. Without a frame the card
		// is already shown as disabled.
		MPGenerator.PlayerMP = 10f;
		Player.Tap(card.gameObject);
		Assert.Equal(0, Summoned);
		Assert.True(card.Disabled);

		GiveMP(100f);
		Assert.False(card.Disabled);
		// A white background is what an enabled card shows.
		Assert.Equal(Color.white, ((UISprite)BattleScene.Get(card, "summonBG")).color);
		// A card disabled by hand refuses the tap even with 100 MP available.
		card.DisableButton(true);
		Player.Tap(card.gameObject);
		Assert.Equal(0, Summoned);
		// After GiveMP's refresh frame the card accepts taps again.
		GiveMP(100f);
		// MP is read after the frame, because generation during that frame may have raised it past
		// 100.
		float mp = MPGenerator.PlayerMP;
		Player.Tap(card.gameObject);
		Assert.Equal(1, Summoned);
		// G01 costs 25. From 100 MP that leaves 75, plus whatever the frame generated.
		Assert.Equal(mp - 25f, MPGenerator.PlayerMP);
		Assert.Equal("G01", BattleScene.Units.UnitCounter.PlayerSpawnList.Values.Single().SummonKey);
		// One summon starts the fill on the other card of the row as well. That is why the tap at
		// Summon1 is refused until the 3.1 s run has outlasted it.
		Assert.True(Button<SummonButton>("Summon1").FilledButton.filling);

		Player.Tap(Button<SummonButton>("Summon1").gameObject);
		Assert.Equal(1, Summoned);
		Player.Run(3.1f);
		GiveMP(100f);
		Player.Tap(Button<SummonButton>("Summon1").gameObject);
		Assert.Equal(2, Summoned);
		Assert.Empty(Player.Exceptions);
	}

	[Fact]
	public void TheAssistHeroComesOneAtATime_ItsCooldownStartsWhenItFalls() {
		profile.SetLevel(Manager.ArmyUnitConfig, "A01", 1);
		BattleScene.Enter();
		AutoHeroSummonButton card = Button<AutoHeroSummonButton>("Assist0");
		Assert.False(Button<AutoHeroSummonButton>("Assist1").gameObject.activeSelf);
		GiveMP(200f);
		float mp = MPGenerator.PlayerMP;
		Player.Tap(card.gameObject);
		Assert.Equal(1, Summoned);
		// The assist hero costs 60 MP. A second tap while it is alive summons nothing.
		Assert.Equal(mp - 60f, MPGenerator.PlayerMP);
		Player.Tap(card.gameObject);
		Assert.Equal(1, Summoned);

		Player.Frame();
		BattleScene.Units.UnitCounter.PlayerSpawnList.Values.Single().DealDamage(10000f);
		GiveMP(200f);
		// Its cooldown starts only when it falls, so a tap right after the kill is refused. 10.1 s
		// outlasts that cooldown.
		Player.Tap(card.gameObject);
		Assert.Equal(1, Summoned);
		Assert.True(card.FilledButton.filling);
		Player.Run(10.1f);
		GiveMP(200f);
		Player.Tap(card.gameObject);
		Assert.Equal(2, Summoned);
	}

	[Fact]
	public void TheMPButtonBuysTheNextGeneratorLevelWhenTheMPIsThere() {
		BattleScene.Enter();
		MPGenerator generator = BattleScene.GameCore.GetComponent<MPGenerator>();
		float price = generator.RequireMP;
		float capacity = generator.Capacity;
		// One MP short of the price leaves the generator at level 0.
		MPGenerator.PlayerMP = price - 1f;
		Player.Tap(GameObject.Find("MPButton"));
		Assert.Equal(0, generator.CurrentMPLevel);
		MPGenerator.PlayerMP = price + 1f;
		Player.Tap(GameObject.Find("MPButton"));
		Assert.Equal(1, generator.CurrentMPLevel);
		// (price + 1) − price leaves 1 MP, compared to 3 decimals.
		Assert.Equal(1f, MPGenerator.PlayerMP, 3);
		Assert.True(generator.Capacity > capacity);
		// The label is one-based: CurrentMPLevel 1 shows as "Lv. 2".
		Assert.Equal("Lv. 2", ((UISysFontLabel)BattleScene.Get(Object.FindObjectOfType<MPButton>(), "popcornLvText")).Text);
	}

	[Fact]
	public void ASkillRunsTheHerosSpecialAttackOnceItsCooldownIsOver() {
		profile.SelectedSP = new List<string> { "SP12" };
		profile.SetLevel(Manager.SpConfig, "SP12", 2);
		BattleScene.Enter();
		Hero hero = BattleScene.Units.SummonedHero;
		SkillButton skill = Button<SkillButton>("Skill0");
		Assert.False(Button<SkillButton>("Skill1").gameObject.activeSelf);

		Player.Tap(skill.gameObject);
		// The skill's cooldown already runs from the start of the battle, so a tap at once does
		// nothing.
		Assert.NotEqual("Special Attack", hero.Fsm.ActiveStateName);
		// The armor buff keeps the hero alive through the 12.1 s wait.
		BattleScene.Units.SummonedHero.gameObject.AddComponent<InvincibleBuff>().AddBuff(new BuffData { id = BuffManager.ARMOR, value = 1e5f, length = 20f });
		Player.Run(12.1f);
		Player.Tap(skill.gameObject);
		Assert.Equal("Special Attack", hero.Fsm.ActiveStateName);
		Assert.Equal(1, hero.GetComponent<SpecialAttackPool>().pendingSpecialAttack);
		// After the attack, the timer is back at the full 12 s cooldown.
		Assert.Equal(12f, skill.heroControl.SpCoolDownTimer[0]);
		Assert.True(skill.FilledButton.filling);

		// A device whose decimal separator is a comma reads a cooldown of "12.5" alike.
		CultureInfo culture = CultureInfo.CurrentCulture;
		// de-DE uses a comma as its decimal separator. The asserts below check that "12.5" is
		// still read as 12.5.
		CultureInfo.CurrentCulture = new CultureInfo("de-DE");
		try {
			Manager.SpConfig.GetDefinitionByInternalKey("SP12").AttributeMap["attackCoolDown"] = "12.5";
			BattleScene.Enter();
			skill = Button<SkillButton>("Skill0");
			Assert.Equal(12.5f, skill.FilledButton.FillDuration);
			// The timer starts at 12.5 and may have ticked down before this read, hence a range.
			Assert.InRange(skill.heroControl.SpCoolDownTimer[0], 12f, 12.5f);
			skill.heroControl.StartSPAttack(0);
			Assert.Equal(12.5f, skill.heroControl.SpCoolDownTimer[0]);
		} finally {
			// The culture is restored even when an assert throws, so later tests parse under the
			// usual culture.
			CultureInfo.CurrentCulture = culture;
		}
	}

	[Fact]
	public void HoldingAMoveButtonWalksTheHeroThatWayInsideTheMap_ReleasingStopsIt() {
		BattleScene.Enter();
		Hero hero = BattleScene.Units.SummonedHero;
		// At 10 units/s, 0.2 s covers 2 units, more than the 1 asserted. The further 1 s would go
		// past the map edge, so x is clamped at 2.
		hero.MoveSpeed = 10f;
		float x = hero.UnitTransform.position.x;
		Player.Press(GameObject.Find("Left"), true);
		Player.Run(0.2f);
		Assert.True(hero.UnitTransform.position.x < x - 1f);
		Player.Run(1f);
		Assert.Equal(2f, hero.UnitTransform.position.x, 3);
		Player.Press(GameObject.Find("Left"), false);
		// A press and release within the same frame leaves the hero where it stood.
		Player.Press(GameObject.Find("Right"), true);
		Player.Press(GameObject.Find("Right"), false);
		Player.Run(0.2f);
		Assert.Equal(2f, hero.UnitTransform.position.x, 3);
	}

	[Fact]
	public void OneUseOfASlotItemTakesOneAndApplies_ThenTheItemRowCoolsDown() {
		profile.InGameItemQty["CI01"] = 2;
		profile.InGameItemQty["CI03"] = 1;
		BattleScene.Enter();
		Hero hero = BattleScene.Units.SummonedHero;
		// 300 damage makes the heal's return to MaxHp observable.
		hero.DealDamage(300f);
		SlotItemButton heal = Button<SlotItemButton>("Item1");
		Player.Tap(heal.gameObject);
		Assert.Equal(1, profile.InGameItemQty["CI01"]);
		Assert.Equal(hero.MaxHp, hero.Hp);
		Assert.Equal("1", heal.qtyLabel.Text);

		// Item2 used right after Item1 falls in the item row's cooldown, so CI03 is not spent.
		// After 3.1 s it is.
		Player.Tap(Button<SlotItemButton>("Item2").gameObject);
		Assert.Equal(1, profile.InGameItemQty["CI03"]);
		Player.Run(3.1f);
		Player.Tap(Button<SlotItemButton>("Item2").gameObject);
		Assert.Equal(0, profile.InGameItemQty["CI03"]);
		// Once CI03 has applied, the next 300 damage leaves Hp at MaxHp.
		hero.DealDamage(300f);
		Assert.Equal(hero.MaxHp, hero.Hp);
		Player.Tap(Button<SlotItemButton>("Item0").gameObject);
		Assert.Equal(0, profile.InGameItemQty["RI01"]);
	}

	[Fact]
	public void BeforeGameItemsAreUsedUpForThisMatchAndTakeEffectAtTheStart() {
		profile.ActivatedItem = new List<string> { "BI01", "BI02" };
		profile.BeforeGameItemQty["BI01"] = 1;
		profile.BeforeGameItemQty["BI02"] = 2;
		BattleScene.Enter();
		// Each activated item spends one from stock: BI01 goes 1 → 0 and BI02 goes 2 → 1. The
		// activation list is emptied.
		Assert.Equal(0, profile.BeforeGameItemQty["BI01"]);
		Assert.Equal(1, profile.BeforeGameItemQty["BI02"]);
		Assert.Empty(profile.ActivatedItem);
		Assert.Equal(new List<string> { "BI01", "BI02" }, BattleScene.GameCore.GetComponent<ItemManager>().ActivatedBuffKeys);
		Assert.Equal(BattleScene.GameCore.GetComponent<MPGenerator>().Capacity, MPGenerator.PlayerMP, 0);
		// The ranged power is 28 × 1.2 = 33.6, compared to 3 decimals.
		Assert.Equal(28f * 1.2f, BattleScene.Units.SummonedHero.GetComponent<RangedAttack>().Power, 3);
	}

	[Fact]
	public void PauseStopsTimeAndResumeGivesBackTheScaleItHad_EscapeAndGoingToBackgroundPauseToo() {
		BattleScene.Enter();
		// A scale other than 1 shows that resuming restores the saved scale rather than 1.
		Time.timeScale = 0.5f;
		Player.Tap(GameObject.Find("PauseButton"));
		Assert.Equal(0f, Time.timeScale);
		Player.Run(1f);
		PausePopup popup = Object.FindObjectOfType<PausePopup>();
		popup.ResumeGame();
		Player.Run(1f);
		Assert.Equal(0.5f, Time.timeScale);
		Assert.Null(Object.FindObjectOfType<PausePopup>());

		// Escape toggles the pause on and off.
		Player.PressKey(KeyCode.Escape);
		Player.Run(1f);
		Assert.Equal(0f, Time.timeScale);
		Player.PressKey(KeyCode.Escape);
		Player.Run(1f);
		Assert.Equal(0.5f, Time.timeScale);
		// Going to the background pauses without any popup interaction.
		Player.ApplicationPause(true);
		Assert.Equal(0f, Time.timeScale);
	}

	/// <summary>
	/// Pauses, presses a pause-menu button and confirms its alert; true once the Loading scene is up.
	/// </summary>
	private static bool ConfirmFromPause(System.Action<PausePopup> press) {
		BattleScene.Enter();
		Player.Tap(GameObject.Find("PauseButton"));
		Player.Run(1f);
		press(Object.FindObjectOfType<PausePopup>());
		Player.Run(1f);
		Player.Tap(Object.FindObjectOfType<MessagePopup>().transform.Find("okButton").gameObject);
		// This is false when Loading has not come up within 3 s.
		return Player.RunUntil(() => Application.loadedLevelName == "Loading", 3f);
	}

	[Fact]
	public void RestartReloadsTheStage_ExitGoesToTheMap() {
		Assert.True(ConfirmFromPause(popup => popup.RestartPressed()));
		// Restart leaves timeScale at 1 even though the pause had set it to 0.
		Assert.Equal(1f, Time.timeScale);
		Assert.True(ConfirmFromPause(popup => popup.ExitPressed()));
		// Loading goes on to the Map scene for an exit.
		Player.Run(2f);
		Assert.Equal("Map", Application.loadedLevelName);
	}

	private static RevivePopup FallAndAskRevive(Character unit) {
		unit.DealDamage(100000f);
		// A fall that can be revived freezes time until the popup is answered.
		Assert.Equal(0f, Time.timeScale);
		Player.Run(1f);
		return Object.FindObjectOfType<RevivePopup>();
	}

	private static void Press(RevivePopup popup, string button) {
		Player.Tap(((UIImageButton)BattleScene.Get(popup, button)).gameObject);
		Player.Run(1f);
	}

	[Fact]
	public void APotionRevivesTheHeroAtFullHpInvulnerableForTheItemsDuration() {
		profile.InGameItemQty["RI01"] = 2;
		BattleScene.Enter();
		Player.Run(1f);
		Hero hero = BattleScene.Units.SummonedHero;
		Press(FallAndAskRevive(hero), "okButton");
		Assert.False(hero.IsDead);
		Assert.Equal(hero.MaxHp, hero.Hp);
		Assert.Equal(1, profile.InGameItemQty["RI01"]);
		Assert.Equal(1f, Time.timeScale);
		hero.DealDamage(300f);
		Assert.Equal(hero.MaxHp, hero.Hp);
		// The invulnerability has ended within 4.5 s, so the next 300 damage counts.
		Player.Run(4.5f);
		hero.DealDamage(300f);
		Assert.Equal(hero.MaxHp - 300f, hero.Hp);
	}

	[Fact]
	public void WithoutAPotionOneIsBoughtWithGems_DecliningOrTooFewGemsLetsTheUnitFall() {
		BattleScene.Enter();
		Player.Run(1f);
		Character portal = BattleScene.Units.HomePortal;
		Press(FallAndAskRevive(portal), "okButton");
		Assert.False(portal.IsDead);
		// Buying a potion with gems leaves 5 gems. The potion is spent at once, so RI01 stays 0,
		// and the gem count is saved under "Hero1.Gems".
		Assert.Equal(5, profile.Gems);
		Assert.Equal(0, profile.InGameItemQty["RI01"]);
		Assert.Equal(5, PlayerPrefs.GetInt("Hero1.Gems"));

		Player.Run(5f);
		// Declining lets the portal fall, costs no gems and brings time back to 1.
		Press(FallAndAskRevive(portal), "cancelButton");
		Assert.True(portal.IsDead);
		Assert.Equal(5, profile.Gems);
		Assert.Equal(1f, Time.timeScale);
	}

	[Fact]
	public void TheReviveOfferTimesOutAfterTenSecondsAndTheHeroFalls_AHeroWithTooFewGemsFallsAtOnce() {
		profile.InGameItemQty["RI01"] = 1;
		profile.Gems = 0; // an owned potion is spent without gems
		BattleScene.Enter();
		Hero hero = BattleScene.Units.SummonedHero;
		FallAndAskRevive(hero);
		// At 9 s the offer is still open. By 11 s it has timed out and the owned potion is left
		// unspent.
		Player.Run(9f);
		Assert.False(hero.IsDead);
		Player.Run(2f);
		Assert.True(hero.IsDead);
		Assert.Equal(1, profile.InGameItemQty["RI01"]);
		Assert.Equal(1f, Time.timeScale);

		BattleScene.Enter(); // a popup without its show and hide tween times out alike
		BattleScene.Set(FallAndAskRevive(BattleScene.Units.SummonedHero), "animationObject", null);
		Player.Run(11f);
		Assert.True(BattleScene.Units.SummonedHero.IsDead);

		BattleScene.Enter();
		profile.InGameItemQty["RI01"] = 0;
		// With no potion and only 4 gems, no popup is shown and the hero falls within one frame.
		profile.Gems = 4;
		BattleScene.Units.SummonedHero.DealDamage(100000f);
		Player.Frame();
		Assert.True(BattleScene.Units.SummonedHero.IsDead);
		Assert.Null(Object.FindObjectOfType<RevivePopup>());
	}
}
