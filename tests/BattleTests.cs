/*
 * Drives a battle scene end to end: each test boots the game, enters stage play through
 * BattleScene, advances frames with Player, and checks unit, HUD and result-popup state along with
 * what is saved in the profile and PlayerPrefs. RunToResult is the shared path from any game end
 * to a ready ResultPopup, and Label reads its text fields. Payouts recur across tests: a first win
 * pays a 60-coin award plus picked coins, and a replay scales that award.
 */
using System.Globalization;
using System.Linq;
using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;
using UnityEngine;
using Xunit;

public class BattleTests {
	private readonly UserProfile profile;

	/// <summary>
	/// xUnit builds a fresh instance per test, so the game is booted and the selected profile is
	/// read again before every test; the tests compare against values captured from this profile.
	/// </summary>
	public BattleTests() {
		Boot.Start();
		profile = Manager.UserProfileManager.GetSelectedProfile();
	}

	/// <summary>
	/// Looked up on each access rather than cached, since every test enters the scene anew and
	/// GameCore belongs to that scene.
	/// </summary>
	private static PlayMakerFSM CoreFsm { get { return BattleScene.GameCore.GetComponent<PlayMakerFSM>(); } }

	/// <summary>
	/// Returns the popup only after the core FSM reaches "Result" within the 60-second bound and
	/// 1.5 more seconds have run; callers then call FinishSlide themselves before checking saved
	/// values.
	/// </summary>
	private static ResultPopup RunToResult() {
		Assert.True(Player.RunUntil(() => CoreFsm.ActiveStateName == "Result", 60f));
		// The fade ends before the slide's animation event, which the test calls as FinishSlide.
		Player.Run(1.5f);
		return Object.FindObjectOfType<ResultPopup>();
	}

	/// <summary>
	/// Reads the named popup field through BattleScene.Get and casts it to UISysFontLabel, so a
	/// field of another type throws.
	/// </summary>
	private static string Label(ResultPopup popup, string field) {
		return ((UISysFontLabel)BattleScene.Get(popup, field)).Text;
	}

	[Fact]
	public void AStageSpawnsHeroAndPortalRunsItsWaves_AWinPaysAwardAndPickedCoinsAdvancesAndSaves() {
		int coins = profile.Coins;
		BattleScene.Enter();
		UnitManager units = BattleScene.Units;
		Assert.Equal("Hero1", units.SummonedHero.HeroKey);
		Assert.Equal(400f, units.SummonedHero.Hp);
		Assert.Equal(1300f, units.HomePortal.Hp);
		Assert.Equal("Battle", CoreFsm.ActiveStateName);
		// The hero waits in "Forward" on its looping 0.3 s "Idle" clip, whose length a frame lands on
		// exactly; the crossing after that frame sends it back to "Check", once.
		PlayMakerFSM heroFsm = units.SummonedHero.GetComponent<PlayMakerFSM>();
		exSpriteAnimState idle = units.SummonedHero.GetComponent<exSpriteAnimation>().GetAnimation("Idle");
		// The equality check after RunUntil proves the clip time stops exactly on its length
		// rather than overshooting it.
		Assert.True(Player.RunUntil(() => idle.time >= idle.length, 1f));
		Assert.Equal(idle.length, idle.time);
		Assert.Equal("Forward", heroFsm.ActiveStateName);
		// Over three frames the hero must leave "Forward" exactly once; a second leave would mean
		// the clip end was crossed twice.
		int leaves = 0;
		for (int frame = 0; frame < 3; frame++) {
			bool waiting = heroFsm.ActiveStateName == "Forward";
			Player.Frame();
			if (waiting && heroFsm.ActiveStateName != "Forward") leaves++;
		}
		Assert.Equal(1, leaves);
		// One second later exactly one enemy has been summoned, and five seconds after that,
		// three.
		Player.Run(1f);
		Assert.Equal(1, units.UnitCounter.EnemySummonCount);
		Player.Run(5f);
		Assert.Equal(3, units.UnitCounter.EnemySummonCount);
		// Set before the end so the payout includes them: the 60 award plus 7 picked gives the "x
		// 67" shown and saved.
		BattleScene.GameCore.GetComponent<DropItemsManager>().CollectedCoins = 7;

		ResultPopup popup = RunToResult();
		Assert.Equal(PlayerWinLose.Win, BattleScene.Level.PlayerWinLose);
		Assert.Equal("Victory", Label(popup, "resultTitleLabel"));
		Assert.Equal("x 67", Label(popup, "totalCoinsLabel"));
		popup.FinishSlide();
		// FinishSlide is what commits the payout, the advance to stage 2 and the PlayerPrefs copy
		// under "Hero1.Coins".
		Assert.Equal(coins + 67, profile.Coins);
		Assert.Equal(2, profile.GetLastStage(1));
		Assert.Equal(coins + 67, PlayerPrefs.GetInt("Hero1.Coins"));
		Player.Tap((GameObject)BattleScene.Get(popup, "okButton"));
		Assert.Equal("Leave", CoreFsm.ActiveStateName);
		Assert.Empty(Player.Exceptions);
	}

	[Fact]
	public void AWonStageEarnsTheMapAchievementsItReachedOnce_ALaterStagesWaits() {
		int coins = profile.Coins, gems = profile.Gems;
		BattleScene.Enter();
		// Forcing the win skips the fight, so no coins are picked and the payout is the bare
		// 60-coin award.
		BattleScene.Level.ProcessGameEnd(PlayerWinLose.Win);
		RunToResult().FinishSlide();
		Assert.Equal(gems + 5, PlayerPrefs.GetInt("Hero1.Gems"));
		Assert.Equal("1", Manager.UserProfileManager.GetKeyPairConfig("Hero1.ach_map_1"));
		Assert.Null(Manager.UserProfileManager.GetKeyPairConfig("Hero1.ach_map_2"));

		// Running the map check again pays nothing more: coins stay at the award and gems at the 5
		// from ach_map_1, so an achievement already stored as "1" is not paid twice.
		Manager.AchManager.ProcessMapAchievement();
		Assert.Equal(new[] { coins + 60, gems + 5 }, new[] { profile.Coins, profile.Gems });
	}

	[Fact]
	public void ALostStageSavesOnlyThePickedCoinsAndShowsAHint() {
		int coins = profile.Coins;
		BattleScene.Enter();
		BattleScene.GameCore.GetComponent<DropItemsManager>().CollectedCoins = 5;
		profile.Gems = 0; // too few for a revive: the hero falls at once
		// 1000 damage exceeds the hero's 400 hp, which ends the stage as a loss.
		BattleScene.Units.SummonedHero.DealDamage(1000f);
		ResultPopup popup = RunToResult();
		Assert.Equal("Fail", Label(popup, "resultTitleLabel"));
		Assert.Equal("x 5", Label(popup, "totalCoinsLabel"));
		Assert.Equal(Localization.instance.Get("txt_LoseHint01"), Label(popup, "hints"));
		popup.FinishSlide();
		Assert.Equal(coins + 5, PlayerPrefs.GetInt("Hero1.Coins"));
		// A loss keeps the last stage at 1 while still saving the 5 picked coins.
		Assert.Equal(1, profile.GetLastStage(1));
	}

	[Fact]
	public void AReplayedWinPaysTheAwardTimesTheReplayFactor_WithoutAdvancing() {
		// Advancing first makes stage 1 a replay, so the last stage stays 2 after the win.
		profile.Advance();
		int coins = profile.Coins;
		BattleScene.Enter();
		CultureInfo culture = CultureInfo.CurrentCulture;
		CultureInfo.CurrentCulture = new CultureInfo("de-DE"); // the factor "0.5" reads alike there
		try {
			BattleScene.Level.ProcessGameEnd(PlayerWinLose.Win);
			ResultPopup popup = RunToResult();
			// The 60 award times the 0.5 factor gives 30.
			Assert.Equal("x 30", Label(popup, "totalCoinsLabel"));
			popup.FinishSlide();
		} finally {
			// Restored in finally so a failing assertion cannot leave de-DE in place for other
			// tests.
			CultureInfo.CurrentCulture = culture;
		}
		Assert.Equal(coins + 30, profile.Coins);
		Assert.Equal(2, profile.GetLastStage(1));
	}

	[Fact]
	public void ABonusStageTimeUpWithEnemiesLeftIsADrawThatPaysTheAwardItShows() {
		// With this preset the scene summons Hero2 instead of Hero1.
		profile.LoadPresetUserProfile(-10, 1);
		int coins = profile.Coins;
		BattleScene.Enter();
		Assert.Equal("Hero2", BattleScene.Units.SummonedHero.HeroKey);
		// A one-second limit makes time run out while enemies remain.
		GameObject.Find("Timer").GetComponent<GameTimer>().TimeLimit = 1f;
		ResultPopup popup = RunToResult();
		Assert.Equal(PlayerWinLose.Draw, BattleScene.Level.PlayerWinLose);
		Assert.Equal("Draw", Label(popup, "resultTitleLabel"));
		Assert.Equal("x 25", Label(popup, "totalCoinsLabel"));
		popup.FinishSlide();
		Assert.Equal(coins + 25, profile.Coins);
	}

	[Fact]
	public void AUnitAtZeroHpDiesOnce_AMainUnitAsksTheReviveProcessFirst() {
		BattleScene.Enter();
		Player.Run(1f);
		UnitManager units = BattleScene.Units;
		Character enemy = units.UnitCounter.EnemySpawnList.Values.Single();
		int deaths = 0;
		enemy.unitDeadEvent += sender => deaths++;
		float hp = enemy.Hp;
		// Negative damage leaves hp unchanged.
		enemy.DealDamage(-50f, 0f, 0f);
		Assert.Equal(hp, enemy.Hp);
		// The second lethal hit on an already-dead unit must not raise unitDeadEvent again; hp
		// stays clamped at 0 and the unit moves from the spawn list to the kill list.
		enemy.DealDamage(1000f, 0f, 0f);
		enemy.DealDamage(1000f, 0f, 0f);
		Player.Frame();
		Assert.Equal(0f, enemy.Hp);
		Assert.Equal(1, deaths);
		Assert.Equal("Death", enemy.Fsm.ActiveStateName);
		Assert.Empty(units.UnitCounter.EnemySpawnList);
		Assert.Single(units.UnitCounter.PlayerKillList);

		Hero hero = units.SummonedHero;
		int asked = 0;
		hero.beforeDeadEvent += sender => asked++;
		// A main unit at zero hp first raises beforeDeadEvent and stays alive until
		// ProcessRevive(false) declines the revive; only then does it die and the stage become a
		// loss.
		hero.DealDamage(1000f);
		Player.Frame();
		Assert.Equal(1, asked);
		Assert.False(hero.IsDead);
		hero.ProcessRevive(false);
		Player.Frame();
		Assert.True(hero.IsDead);
		Assert.Equal(PlayerWinLose.Lose, BattleScene.Level.PlayerWinLose);
	}

	[Fact]
	public void TheHudFollowsTimerHeroLifeKillsAndTheCriticalWave() {
		BattleScene.Enter();
		InGamePanel panel = Object.FindObjectOfType<InGamePanel>();
		UISysFontLabel time = (UISysFontLabel)BattleScene.Get(panel, "timeLeftLabel");
		Player.Run(0.5f);
		// Half a second in, the label shows 2:59.
		Assert.Equal("2:59", time.Text);
		HeroLife life = Object.FindObjectOfType<HeroLife>();
		BattleScene.Units.SummonedHero.DealDamage(320f);
		// 320 of the hero's 400 hp leaves 80, a 0.2 fraction, so the bar width is 0.2 × 213 + 53 =
		// 95.6, checked to 3 decimals; a fraction that low also turns on the first alert sprite.
		Assert.Equal(0.2f * 213f + 53f, ((UISprite)BattleScene.Get(life, "lifeSprite")).transform.localScale.x, 3);
		Assert.True(((UISprite[])BattleScene.Get(life, "lifeAlertSprite"))[0].enabled);

		ProgressBar progress = BattleScene.Units.ProgressBar;
		float barEnd = ((UISprite)BattleScene.Get(progress, "waveBar")).transform.localScale.x;
		BattleScene.Units.UnitCounter.EnemySpawnList.Values.Single().DealDamage(1000f);
		Player.Frame();
		// Killing one of the three summoned enemies leaves "2".
		Assert.Equal("2", ((UISysFontLabel)BattleScene.Get(progress, "killRemain")).Text);
		// An enemy summoned after that kill: the marker still ends at the bar's end on the last kill.
		progress.AddStageEnemies(1);
		// With 3 + 1 enemies, the earlier kill plus these three is the last kill, so the marker
		// must sit at the bar end recorded before.
		for (int i = 0; i < 3; i++) progress.UnitDead(null);
		Assert.Equal(barEnd, ((UISprite)BattleScene.Get(progress, "wavePoint")).transform.localPosition.x, 3);
		// Five more seconds bring the wave warning.
		Player.Run(5f);
		UISysFontLabel message = (UISysFontLabel)BattleScene.Get(panel, "messageLabel");
		Assert.Equal(Localization.instance.Get("txt_WaveWarning"), message.Text);

		// The stage banner, as the scene starts it, is queued after the warning and ends on "Fight".
		panel.SendMessage("StartInGameEffect");
		Assert.True(Player.RunUntil(() => message.Text == "Stage 1", 5f));
		Assert.True(Player.RunUntil(() => message.Text == Localization.instance.Get("txt_Fight"), 5f));

		BattleScene.Set(panel, "timeLeftLabel", null); // a HUD without the time label
		Player.Frame();
		// The frame after must not throw, so the HUD update has to skip a missing label.
		Assert.Empty(Player.Exceptions);
	}

	[Fact]
	public void UnitActionsSetFacingVisibilityAppearanceComboAndShowEffects() {
		BattleScene.Enter();
		Player.Run(1f);
		Character enemy = BattleScene.Units.UnitCounter.EnemySpawnList.Values.Single();
		GameObject effect = new GameObject("Effect");
		enemy.GetComponent<RangedAttack>().numberOfCombo = 3;
		// A standalone Fsm owned by the enemy runs these actions outside the unit's own FSM: Start
		// enters "Look", whose finish moves on to "Show".
		Fsm fsm = new Fsm { Owner = enemy.gameObject };
		fsm.AddState("Look", new SetMoveDirection { moveDirection = Character.Direction.Right }, new SetUnitVisibility())
			.AddTransition(Fsm.FinishedEventName, "Show");
		fsm.AddState("Show", new RefreshCharacterDirection(), new UpdateAppearance(), new AccumulateRangedCombo(),
			new ShowEffect { effect = effect, position = new Vector2(0.5f, 0f) }).AddTransition("RESET", "Reset");
		fsm.AddState("Reset", new ResetRangedCombo());
		fsm.Start();
		fsm.Update();
		// After one Update the unit is hidden, shows Idle, faces right with colliders mirrored to
		// -1, has counted its combo to 1 of 3, and has placed the effect copy 0.5 to its right at
		// z -8.
		Assert.False(enemy.IsVisible);
		Assert.Equal("Idle", enemy.LastAnimationName);
		Assert.True(enemy.UnitTransform.localScale.x > 0f);
		Assert.Equal(-1f, enemy.UnitTransform.Find("Colliders").localScale.x);
		Assert.Equal(1, (int)BattleScene.Get(enemy.GetComponent<RangedAttack>(), "currentCombo"));
		Vector3 at = GameObject.Find("Effect(Clone)").transform.position;
		Assert.Equal(new Vector3(enemy.UnitTransform.position.x + 0.5f, enemy.UnitTransform.position.y, -8f), at);
		// The RESET event enters "Reset", which zeroes the combo.
		fsm.Event("RESET");
		Assert.Equal(0, (int)BattleScene.Get(enemy.GetComponent<RangedAttack>(), "currentCombo"));
	}
}
