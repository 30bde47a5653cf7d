/*
 * Tests the upgrade, shop, loadout, popup and map screens by building each scene's objects in
 * code, loading the scene and driving it as a player would. Each test class's constructor boots
 * the host and registers a builder per scene name, from MenuScene, SelectScene or MapScene, which
 * Boot.LoadScene runs. Tests act through Player taps and timed Player.Run calls, read private
 * fields by name through Boot.Get, and check the selected profile and the PlayerPrefs keys
 * prefixed with the hero key. xUnit makes a fresh class instance per test, so each constructor
 * repeats the boot and registration. Several tests end by asserting Player.Exceptions is empty, so
 * errors thrown inside engine callbacks also fail them.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>
/// Drives the upgrade screen's four tabs. The tabs field is set by the registered builder each time
/// the Upgrade scene loads, so after any reload it points at the new host, not the one read before.
/// </summary>
public class UpgradeTests {
	private UITabHost tabs;
	private UserProfile profile;

	/// <summary>
	/// The builder is registered before the first load so the scene gets its popups and tab host.
	/// The profile is read after the load and shared by every test in the class.
	/// </summary>
	public UpgradeTests() {
		Boot.Start();
		Player.RegisterScene("Upgrade", () => { MenuScene.MenuPopups(); tabs = MenuScene.UpgradeTabs(); });
		Boot.LoadScene(Scene.UpgradeMenu);
		profile = Manager.UserProfileManager.GetSelectedProfile();
	}

	/// <summary>
	/// Reads the text shown by one of a row's private labels, looked up by field name, so
	/// assertions compare against what the screen displays.
	/// </summary>
	private static string Label(UpgradeButton row, string field) {
		return Boot.Get<UISysFontLabel>(row, field).Text;
	}

	/// <summary>
	/// Taps the row, waits half a second for the upgrade popup to open, confirms it, then waits
	/// again so later assertions see the state after the confirm was handled. Callers that need the
	/// popup afterwards get it back.
	/// </summary>
	private PopupController Confirm(UpgradeButton row) {
		Player.Tap(row.gameObject);
		Player.Run(0.5f);
		PopupController popup = Manager.PopupManager.GetPopupByType(PopupType.Upgrade);
		popup.ConfirmPressed();
		Player.Run(0.5f);
		return popup;
	}

	[Fact]
	public void TabsBuildOneRowPerEntryWithLevelPriceLockAndMax() {
		// Rows are found by their parent's name, built as type + "_" + key. On a fresh profile
		// Hero1 is expected at level 1 with a price of 200, and SP13 shows Locked where a price
		// would be.
		UpgradeButton hero = MenuScene.RowOf(tabs, PurchaseType.Hero, "Hero1");
		Assert.Equal("Lv. 1", Label(hero, "levelLabel"));
		Assert.Equal("200", Label(hero, "buyAmountLabel"));
		Assert.Equal("Locked", Label(MenuScene.RowOf(tabs, PurchaseType.SpecialSkill, "SP13"), "buyAmountLabel"));

		// Selecting the second tab fills in its unit rows. G01 is owned at level 1, G03 has
		// LevelNum "-1", the value of a unit not yet bought, and G02's button is expected to read
		// Buy.
		tabs.SelectTab(tabs.tabs[1]);
		Assert.Equal("Lv. 1", Label(MenuScene.RowOf(tabs, PurchaseType.Unit, "G01"), "levelLabel"));
		Assert.Equal("1", profile.AllArmyLevel["G01"].LevelNum);
		Assert.Equal("-1", profile.AllArmyLevel["G03"].LevelNum);
		Assert.Equal("Buy", Label(MenuScene.RowOf(tabs, PurchaseType.Unit, "G02"), "buttonLabel"));

		tabs.SelectTab(tabs.tabs[2]);
		Assert.Equal("Buy", Label(MenuScene.RowOf(tabs, PurchaseType.Support, "summonSlotLimit"), "buttonLabel"));

		// After HeroLevel is raised to 5, the reload rebuilds every tab from scratch, so tabs now
		// points at the new host. The Hero1 row is then expected to show Max instead of a price.
		profile.HeroLevel = 5;
		Boot.LoadScene(Scene.UpgradeMenu);
		Assert.Equal("Max", Label(MenuScene.RowOf(tabs, PurchaseType.Hero, "Hero1"), "buyAmountLabel"));
		tabs.SelectTab(tabs.tabs[1]);
		// Progress is changed while the unit tab is open. Reaching stage 2 and refreshing the
		// current tab is expected to turn on G02's health icon.
		MapScene.Reach(profile, 2);
		tabs.RefreshCurrentTab();
		Assert.True(Boot.Get<UISprite>(MenuScene.RowOf(tabs, PurchaseType.Unit, "G02"), "healthIcon").enabled);

		// A second host built outside any scene load, with its second tab selected at once, must
		// leave the first tab's panel inactive after a frame, and nothing may throw.
		UITabHost early = MenuScene.UpgradeTabs();
		early.SelectTab(early.tabs[1]);
		Player.Run(0.1f);
		Assert.False(early.tabs[0].panel.activeSelf);
		Assert.Empty(Player.Exceptions);
	}

	[Fact]
	public void UpgradeTakesTheRowPriceRaisesTheLevelAndSaves() {
		UpgradeButton hero = MenuScene.RowOf(tabs, PurchaseType.Hero, "Hero1");
		// From 500 coins, a Hero1 upgrade priced 200 should leave 300. Level 2 and the coins are
		// saved under the Hero1-prefixed keys, the row is relabelled Lv. 2, the first-upgrade flag
		// is stored and an upgrade event is reported.
		Confirm(hero);

		Assert.Equal(300, profile.Coins);
		Assert.Equal(2, PlayerPrefs.GetInt("Hero1.HeroLevel"));
		Assert.Equal(300, PlayerPrefs.GetInt("Hero1.Coins"));
		Assert.Equal("Lv. 2", Label(hero, "levelLabel"));
		Assert.Equal(1, PlayerPrefs.GetInt("1stUpgradeHero"));
		Assert.Contains(Muneris.AppEvent.AppEvents.Reported, r => r.Name == "[PVE] Upgrade Hero");
	}

	[Fact]
	public void BuyingAnUnownedUnitTakesItsUnlockPriceInItsCurrency() {
		// 60 coins less G03's unlock price leaves 10, so the price taken is 50. The saved army
		// string is expected to hold G03 at level 1.
		profile.Coins = 60;
		tabs.SelectTab(tabs.tabs[1]);
		Confirm(MenuScene.RowOf(tabs, PurchaseType.Unit, "G03"));
		Assert.Equal(10, profile.Coins);
		Assert.Equal("1", profile.AllArmyLevel["G03"].LevelNum);
		Assert.Contains("G03:1", PlayerPrefs.GetString("Hero1.AllArmyLevel"));
	}

	[Fact]
	public void LockedAndMaxedRowsOpenNothing() {
		// Tapping the locked SP13 row must open nothing. After reloading at level 5, the maxed
		// Hero1 row also opens nothing, and calling Upgrade directly returns false and leaves the
		// 500 coins untouched.
		Player.Tap(MenuScene.RowOf(tabs, PurchaseType.SpecialSkill, "SP13").gameObject);
		profile.HeroLevel = 5;
		Boot.LoadScene(Scene.UpgradeMenu);
		Player.Tap(MenuScene.RowOf(tabs, PurchaseType.Hero, "Hero1").gameObject);
		Player.Run(0.5f);
		Assert.False(Manager.PopupManager.IsShowing);
		Assert.False(Manager.UpgradeManager.Upgrade(PurchaseType.Hero, Manager.ArmyUnitConfig, "Hero1"));
		Assert.Equal(500, profile.Coins);
	}

	[Fact]
	public void ShortOfCashTakesNothingAndOffersTheClosestPackageAndTheSixth() {
		// 50 coins is below the 200 price, so the confirm takes nothing and the level stays 1.
		// Instead the popup of type 18 is expected to offer pack_coins_1 as the closest package
		// and pack_coins_6 as its second.
		profile.Coins = 50;
		Confirm(MenuScene.RowOf(tabs, PurchaseType.Hero, "Hero1"));

		Assert.Equal(50, profile.Coins);
		Assert.Equal(1, profile.HeroLevel);
		PopupController hints = Manager.PopupManager.GetPopupByType((PopupType)18);
		Assert.Equal("pack_coins_1", Boot.Get<string>(Boot.Get<ShopPackage>(hints, "shopPackage"), "packageKey"));
		Assert.Equal("pack_coins_6", Boot.Get<string>(Boot.Get<ShopPackage>(hints, "randomPackage"), "packageKey"));

		// Pressing the offered package online is expected to close the hints popup; Unity's ==
		// reports a destroyed object as null. This test delivers no purchase, so after the
		// following message is confirmed no popup is left and coins stay 50.
		Player.InternetReachability = iPhoneNetworkReachability.ReachableViaWiFiNetwork;
		Player.Press(Boot.Get<ShopPackage>(hints, "shopPackage").PurchaseBtn.gameObject, false);
		Player.Run(2f);
		Assert.True(hints == null);
		Manager.PopupManager.GetPopupByType(PopupType.Message).ConfirmPressed();
		Player.Run(1f);
		Assert.False(Manager.PopupManager.IsShowing);
		Assert.Equal(50, profile.Coins);
	}

	[Fact]
	public void BuyingAnItemTakesItsPriceAndAddsOne() {
		// The fourth tab lists items. Buying RI01 from 10 gems leaves 5, so it costs 5, and the
		// row's quantity text becomes x 1.
		tabs.SelectTab(tabs.tabs[3]);
		UpgradeButton potion = MenuScene.RowOf(tabs, PurchaseType.Item, "RI01");
		Confirm(potion);
		Assert.Equal(5, profile.Gems);
		Assert.Equal(1, profile.InGameItemQty["RI01"]);
		Assert.Equal("x 1", ((UpgradeItemButton)potion).qtyText.Text);

		// With 2 gems, under that price of 5, PurchaseItem returns false and the quantity stays 1.
		profile.Gems = 2;
		Assert.False(Manager.UpgradeManager.PurchaseItem("RI01"));
		Assert.Equal(1, profile.InGameItemQty["RI01"]);
	}

	[Fact]
	public void IconShowsTheEntryDescription() {
		// Clicking a row's icon opens a message popup titled with the localized text for "txt_"
		// plus the entry key.
		MenuScene.RowOf(tabs, PurchaseType.Hero, "Hero1").OnClickIcon();
		Player.Run(0.5f);
		PopupController popup = Manager.PopupManager.GetPopupByType(PopupType.Message);
		Assert.Equal(Localization.instance.Get("txt_Hero1"), popup.transform.Find("title").GetComponent<UISysFontLabel>().Text);
	}
}

/// <summary>
/// Registers only the menu popups for the Upgrade scene, so there is no tab host and the shop is
/// opened directly through PopupManager.
/// </summary>
public class ShopTests {
	[Fact]
	public void ShopRingsTheGemPacksBesideTheLimitedOfferCountingDown() {
		Boot.Start();
		Player.RegisterScene("Upgrade", () => MenuScene.MenuPopups());
		Boot.LoadScene(Scene.UpgradeMenu);

		// After SetupPackage with gems and 1.5 seconds, six packages are expected in the ring. The
		// first sits at (0, 200, 1), the second is pack_gems_2 and the ring's parent is at x -116.
		// The limited offer's timer starts with 23:59:5 and the free-coins button is off.
		ShopPopup shop = (ShopPopup)Manager.PopupManager.ShowPopup(PopupType.Shop, null, null, null);
		shop.SetupPackage(BuyUnit.Gems);
		Player.Run(1.5f);

		Transform ring = Boot.Get<Transform>(shop, "package");
		Assert.Equal(6, ring.childCount);
		Assert.Equal(new Vector3(0f, 200f, 1f), ring.GetChild(0).localPosition);
		Assert.Equal("pack_gems_2", Boot.Get<string>(ring.GetChild(1).GetComponent<ShopPackage>(), "packageKey"));
		Assert.Equal(-116f, ring.parent.localPosition.x);
		SpecialPackageSlot slot = Boot.Get<SpecialPackageSlot>(shop, "spPackageSlot");
		Assert.StartsWith("23:59:5", Boot.Get<UISysFontLabel>(slot, "timeLeft").Text);
		Assert.False(Boot.Get<UISprite>(shop, "freeCoinsBtn").enabled);

		// Pressing the free-gems button is expected to report an offers event.
		shop.FreeGemPressed();
		Assert.Contains(Muneris.AppEvent.AppEvents.Reported, r => r.Name == "offers");
	}
}

/// <summary>
/// Each test starts with G01, G02 and SP11 owned at level 1, so the ally table lists exactly those
/// two units and SP11 is the first skill cell. InGame is registered empty so leaving for battle
/// shows up as the loaded level name.
/// </summary>
public class SelectionTests {
	private SelectionController controller;
	private UserProfile profile;

	public SelectionTests() {
		Boot.Start();
		profile = Manager.UserProfileManager.GetSelectedProfile();
		profile.SetLevel(Manager.ArmyUnitConfig, "G01", 1);
		profile.SetLevel(Manager.ArmyUnitConfig, "G02", 1);
		profile.SetLevel(Manager.SpConfig, "SP11", 1);
		Player.RegisterScene("SelectMenu", () => { controller = SelectScene.Build(); });
		Player.RegisterScene("InGame", () => { });
	}

	/// <summary>
	/// Taps the screen's next button and advances one frame, so the tab change or save it triggers
	/// is handled before the caller asserts.
	/// </summary>
	private void Next() {
		Player.Tap(Boot.Get<UIButtonEventDispatcher>(controller, "nextButtonDispatcher").gameObject);
		Player.Frame();
	}

	[Fact]
	public void PickedAlliesSkillsAndItemsAreSavedAndTheBattleFollows() {
		// Tapping cells[1], cells[1] again and then cells[0] is expected to leave G02 then G01 in
		// the slots. They are saved as "G02,G01", and the other three of the five summon slots
		// read Lock.
		Boot.LoadScene(Scene.SelectionMenu);
		List<SelectTableCell> cells = SelectScene.Cells(controller);
		Assert.Equal(new[] { "G01", "G02" }, cells.ConvertAll(c => c.Def.Key));
		Player.Tap(cells[1].gameObject);
		Player.Tap(cells[1].gameObject);
		Player.Tap(cells[0].gameObject);
		Next();
		Assert.Equal("G02,G01", PlayerPrefs.GetString("Hero1.SelectedArmy"));
		Assert.Equal(new[] { "G02", "G01", "Lock", "Lock", "Lock" }, profile.SelectedSummonArmy);

		// The next tabs hold skills and then items. Picking the first skill cell saves SP11 and
		// the second item cell saves BI02, and the last next loads InGame within five seconds.
		Player.Tap(SelectScene.Cells(controller)[0].gameObject);
		Next();
		Assert.Equal("SP11", PlayerPrefs.GetString("Hero1.SelectedSP"));
		Player.Tap(SelectScene.Cells(controller)[1].gameObject);
		Next();
		Assert.Equal("BI02", PlayerPrefs.GetString("Hero1.ActivatedItem"));
		Assert.True(Player.RunUntil(() => Application.loadedLevelName == "InGame", 5f));
		Assert.Empty(Player.Exceptions);
	}

	[Fact]
	public void ASlotClickedEmptyFreesItsCell_BackSavesAndLeavesFromTheFirstTab() {
		// With G01 preselected, the first slot holds it. Tapping the slot empties it and clears
		// the table cell's in-slot mark.
		profile.SelectedArmy = new List<string> { "G01" };
		Boot.LoadScene(Scene.SelectionMenu);
		Slot first = Boot.Get<SlotController>(controller, "slotController").slotList[0];
		Assert.Equal("G01", first.Def.Key);
		Player.Tap(Boot.Get<GameObject>(first, "slotButton"));
		Assert.Null(first.Def);
		Assert.False(SelectScene.Cells(controller)[0].selectInSlot);

		// Back from the first tab saves the now empty army as "" and returns to Upgrade. The
		// reload with G03, a unit this profile does not own, must still load without throwing.
		Player.Tap(Boot.Get<UIButtonEventDispatcher>(controller, "backButtonDispatcher").gameObject);
		Assert.Equal("", PlayerPrefs.GetString("Hero1.SelectedArmy"));
		Assert.True(Player.RunUntil(() => Application.loadedLevelName == "Upgrade", 5f));

		profile.SelectedArmy = new List<string> { "G03" };
		Boot.LoadScene(Scene.SelectionMenu);
		Assert.Empty(Player.Exceptions);
	}

	[Fact]
	public void ABonusStageLoadsItsPresetLocksItsTabsAndKeepsTheSavedProgress() {
		// Saving first puts the real progress in PlayerPrefs. LoadPresetUserProfile(-10, 1) then
		// swaps in dungeon -10's preset before the selection screen opens.
		profile.SaveUserProfile();
		Boot.LoadScene(Scene.MapSelection);
		profile.LoadPresetUserProfile(-10, 1);
		Boot.LoadScene(Scene.SelectionMenu);

		// The preset's hero is expected to show icon_A02. The preset definition's hero is then
		// rewritten to RandomSelect, and after a reload and next the same icon is still expected.
		Assert.Equal("icon_A02", Boot.Get<UISprite>(Object.FindObjectOfType<SelectionMenu>(), "heroIcon").spriteName);
		((Definition)Manager.LevelConfig.GetLevel(-10, 1).Definition.ChildObjectMap["preset_type"]).AttributeMap["hero"] = "RandomSelect";
		Boot.LoadScene(Scene.SelectionMenu);
		SelectionMenu menu = Object.FindObjectOfType<SelectionMenu>();
		Player.Tap(Boot.Get<UIButtonEventDispatcher>(menu, "nextButtonDispatcher").gameObject);
		Player.Run(1f);
		Assert.Equal("icon_A02", Boot.Get<UISprite>(menu, "heroIcon").spriteName);
		// The preset's allies fill the slots and are locked. LockAllCells(false) makes them
		// clickable again.
		List<Slot> slots = Boot.Get<SlotController>(controller, "slotController").slotList;
		Assert.Equal(new[] { "G01", "G02" }, slots.ConvertAll(s => s.Def.Key));
		Assert.False(slots[0].clickable);
		Boot.Get<SlotController>(controller, "slotController").LockAllCells(false);
		Assert.True(slots[0].clickable);
		// Leaving by next must not save the preset: the saved army stays "" and the saved dungeon
		// stays 1. Reloading the profile restores Hero1 with no army.
		Next();
		Assert.Equal("", PlayerPrefs.GetString("Hero1.SelectedArmy"));
		Assert.Equal(1, PlayerPrefs.GetInt("Hero1.CurrentDungeon"));

		Assert.Empty(Player.Exceptions);
		Manager.UserProfileManager.ReloadUserProfile();
		Assert.Equal("Hero1", profile.IngameHeroKey);
		Assert.Empty(profile.SelectedArmy);
	}
}

public class MenuPopupTests {
	public MenuPopupTests() {
		Boot.Start();
	}

	[Fact]
	public void ALockedDungeonIsUnlockedOnlyAfterPaying() {
		// The Map scene holds only the unlock popup of type 9 and one dungeon icon, which is set
		// up for dungeon 2 and drawn locked.
		DungeonIcon icon = null;
		Player.RegisterScene("Map", () => {
			MenuScene.PopupRoot(MenuScene.Popup<DungeonUnlockPopup>((PopupType)9));
			icon = Player.Create<DungeonIcon>("Dungeon2", false);
			icon.gameObject.AddComponent<BoxCollider>();
			icon.gameObject.AddComponent<UIImageButton>();
			icon.gameObject.SetActive(true);
		});
		Boot.LoadScene(Scene.MapSelection);
		UserProfile profile = Manager.UserProfileManager.GetSelectedProfile();
		icon.setupIcon(Manager.DungeonConfig.getDungeonSetting(2), 1);
		icon.ChangeIcon(true, false);
		Assert.True(icon.lockImage.enabled);

		// Taps the icon, confirms the unlock popup and waits. It runs twice, once per gem balance.
		System.Action buy = () => {
			Player.Tap(icon.gameObject);
			Player.Run(0.5f);
			Manager.PopupManager.GetPopupByType((PopupType)9).ConfirmPressed();
			Player.Run(0.5f);
		};
		// With 10 gems the unlock is refused and nothing is taken. With 60 gems the icon unlocks
		// and 10 remain, so the price is 50.
		buy();
		Assert.True(icon.lockImage.enabled);
		Assert.Equal(10, profile.Gems);

		profile.Gems = 60;
		buy();
		Assert.False(icon.lockImage.enabled);
		Assert.Equal(10, profile.Gems);
		Assert.True(profile.IsDungeonUnlocked(2));
	}

	[Fact]
	public void RewardPopupLaysTheRewardedItemsOut() {
		// The reward popup is built by hand, with an item prefab holding icon and qty children,
		// okButton set to null and popup type 20. Player.Prefab then turns it into the prefab the
		// scene's root preloads.
		RewardPopup reward = Player.Create<RewardPopup>("RewardPopup", false);
		GameObject item = new GameObject("Item");
		item.SetActive(false);
		new GameObject("icon").AddComponent<UISprite>().transform.parent = item.transform;
		new GameObject("qty").AddComponent<UILabel>().transform.parent = item.transform;
		MenuScene.Replace(reward, "itemPrefab", Player.Prefab(item.transform).gameObject);
		MenuScene.Replace(reward, "okButton", null);
		Boot.Set(reward, "popupType", (PopupType)20);
		reward.gameObject.AddComponent<UIPanel>();
		Player.Prefab(reward);
		Player.RegisterScene("Map", () => MenuScene.PopupRoot(reward));
		Boot.LoadScene(Scene.MapSelection);

		// The definition key "20" matches that popup type. RewardedItem holds icon,quantity pairs
		// separated by ';' and ending with one, and two items are expected: the second labelled x
		// 5, laid out at x -175 and 175.
		Definition def = new Definition("20");
		def.AttributeMap.Add("Title", "Day 3");
		def.AttributeMap.Add("RewardedItem", "icon_gold,100;icon_gem,5;");
		def.AttributeMap.Add("CancelButtonLabel", "Later");
		PopupController popup = Manager.PopupManager.ShowPopup(null, def);
		Transform items = Boot.Get<Transform>(popup, "itemPanel");
		Assert.Equal("Day 3", Boot.Get<UILabel>(popup, "title").text);
		Assert.Equal("Later", Boot.Get<UILabel>(popup, "cancelButtonLabel").text);
		Assert.Equal(2, items.childCount);
		Assert.Equal("x 5", items.GetChild(1).GetComponentInChildren<UILabel>().text);
		Assert.Equal(new[] { -175f, 175f }, new[] { items.GetChild(0).localPosition.x, items.GetChild(1).localPosition.x });
	}
}

/// <summary>
/// Map scenes get the menu popups and the map panel. The scenes the map can leave for are
/// registered empty, so a transition shows up in Application.loadedLevelName.
/// </summary>
public class MapTests {
	private MapPanel map;
	private UserProfile profile;

	public MapTests() {
		Boot.Start();
		profile = Manager.UserProfileManager.GetSelectedProfile();
		Player.RegisterScene("Map", () => { MenuScene.MenuPopups(); map = MapScene.Build(); });
		foreach (string scene in new string[] { "Upgrade", "SelectMenu", "Profile" }) Player.RegisterScene(scene, () => { });
	}

	/// <summary>
	/// Lists the map points under the private pointGroup in child order.
	/// </summary>
	private List<MapPoint> Points() {
		return new List<MapPoint>(Boot.Get<GameObject>(map, "pointGroup").GetComponentsInChildren<MapPoint>());
	}

	[Fact]
	public void MapDrawsAPointPerReachedStageWithTheBonusStageAndContinuesToUpgrade() {
		// After reaching stage 4 the map is expected to show points 1, 2, 3, the bonus point and
		// 4, joined by four lines. The newest point is current and older ones past, and after
		// three seconds LastMapPoint has caught up to 4.
		MapScene.Reach(profile, 4);
		Boot.LoadScene(Scene.MapSelection);

		List<MapPoint> points = Points();
		Assert.Equal(new[] { "1", "2", "3", "bonus_1", "4" }, points.ConvertAll(p => p.PointKey));
		Assert.Equal("icon_current", points[4].Icon.spriteName);
		Assert.Equal("icon_past", points[0].Icon.spriteName);
		Assert.Equal(new Vector3(120f, -80f, 0f), points[3].transform.localPosition);
		Assert.Equal(4, Boot.Get<GameObject>(map, "lineGroup").transform.childCount);
		Assert.Equal(4, profile.CurrentStage);
		Player.Run(3f);
		Assert.Equal(4, profile.LastMapPoint);

		Player.Tap(Boot.Get<UIButtonEventDispatcher>(map, "continueBtn").gameObject);
		Assert.True(Player.RunUntil(() => Application.loadedLevelName == "Upgrade", 5f));
		Assert.Empty(Player.Exceptions);
	}

	[Fact]
	public void TheBonusPointLoadsItsPresetWithoutTouchingProgress_TheMapReloadsTheProfile() {
		MapScene.Reach(profile, 4);
		Boot.LoadScene(Scene.MapSelection);
		// Tapping the bonus point switches the live profile to dungeon -10 with the preset hero
		// and army, while the saved CurrentDungeon stays 1. Loading the map again reloads the
		// profile: dungeon 1, stage 4, Hero1 and an empty army.
		Player.Tap(Points()[3].gameObject);
		Assert.Equal(-10, profile.CurrentDungeon);
		Assert.Equal("Hero2", profile.IngameHeroKey);
		Assert.Equal(new List<string> { "G01", "G02" }, profile.SelectedArmy);
		Assert.True(Player.RunUntil(() => Application.loadedLevelName == "SelectMenu", 5f));
		Assert.Equal(1, PlayerPrefs.GetInt("Hero1.CurrentDungeon"));

		Boot.LoadScene(Scene.MapSelection);
		Assert.Equal(1, profile.CurrentDungeon);
		Assert.Equal(4, profile.CurrentStage);
		Assert.Equal("Hero1", profile.IngameHeroKey);
		Assert.Empty(profile.SelectedArmy);
	}

	[Fact]
	public void AtLevelFiveTheRatingPromptOpensTheStore_ARefusalHalvesItsChance() {
		// At stage 5 the rating prompt appears after three seconds. Cancelling it is expected to
		// halve the chance to 0.5.
		MapScene.Reach(profile, 5);
		Boot.LoadScene(Scene.MapSelection);
		Player.Run(3f);
		PopupController prompt = Manager.PopupManager.GetPopupByType(PopupType.Message);
		Assert.Equal(Localization.instance.Get("txt_askRatingMsg"), prompt.transform.Find("message").GetComponent<UISysFontLabel>().Text);
		prompt.CancelPressed();
		Assert.Equal(0.5f, Manager.UserProfileManager.RatingPopupPercentage);

		// Resetting LastMapPoint and the chance to 1 lets the prompt show again on reload.
		// Confirming sets the chance to 0 and opens the store page, recorded in Player.OpenedUrls.
		profile.LastMapPoint = 0;
		Manager.UserProfileManager.RatingPopupPercentage = 1f;
		Boot.LoadScene(Scene.MapSelection);
		Player.Run(3f);
		Manager.PopupManager.GetPopupByType(PopupType.Message).ConfirmPressed();
		Assert.Equal(0f, Manager.UserProfileManager.RatingPopupPercentage);
		Assert.Equal("market://details?id=com.example.mapgame&reviewId=0", Player.OpenedUrls[0]);
	}

	[Fact]
	public void TheRewardButtonShowsWhileADailyRewardIsDue() {
		// With a reward due on a fresh profile, the reward button is visible. The scene is rebuilt
		// with a daily reward popup so the tap can grant it; afterwards the button hides and stays
		// hidden after a resume from pause.
		Boot.LoadScene(Scene.MapSelection);
		GameObject reward = Boot.Get<UIButtonEventDispatcher>(map, "rewardButton").gameObject;
		Assert.True(reward.activeSelf);
		Player.RegisterScene("Map", () => { MenuScene.PopupRoot(MenuScene.Popup<DailyRewardPopup>(PopupType.DailyReward)); map = MapScene.Build(); });
		Boot.LoadScene(Scene.MapSelection);
		reward = Boot.Get<UIButtonEventDispatcher>(map, "rewardButton").gameObject;
		Player.Tap(reward);
		Player.Run(1f);
		Assert.False(reward.activeSelf);
		Player.ApplicationPause(false);
		Assert.False(reward.activeSelf);
	}
}
