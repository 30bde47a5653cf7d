/*
 * Tests the shell around the game: message, daily reward, banner, transfer and shop popups, store
 * purchases, offer credits, ads events, options, the opening and ending screens, cooldown buttons
 * and machine facts. The constructor registers Map and Upgrade scenes that preload the popups from
 * BuildPopups, then loads Map, so each test starts with that root and the selected profile. Store
 * purchases grant only when a test delivers one through VirtualStore.DeliverTestPurchase, and
 * network reachability starts off until a test sets it. Top and Text read popups and their labels,
 * FirstShopPackageButton opens the shop online and Options builds a wired option panel. Dispose
 * runs after every test and checks that no engine callback threw.
 */
using System;
using System.Collections;
using System.Globalization;
using Muneris.AppEvent;
using Muneris.Messages;
using Muneris.VirtualStore;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>
/// The shell's popups, store, ads and screens, each from its start in a Map scene whose PopupRoot
/// holds the shell's popups.
/// </summary>
public class ShellJobsTests : IDisposable {
	/// <summary>
	/// The selected profile after the Map load. Tests compare its coins and gems with the starting
	/// 500 and 10.
	/// </summary>
	private readonly UserProfile profile;

	public ShellJobsTests() {
		Boot.Start();
		Player.RegisterScene("Map", () => BuildPopups());
		Player.RegisterScene("Upgrade", () => BuildPopups());
		Player.RegisterScene("Loading", () => Player.Create<Loading>("Loading"));
		Boot.LoadScene(Scene.MapSelection);
		profile = Manager.UserProfileManager.GetSelectedProfile();
	}

	/// <summary>
	/// Scripts that threw inside engine callbacks fail the test too.
	/// </summary>
	public void Dispose() {
		Assert.Empty(Player.Exceptions);
	}

	/// <summary>
	/// Builds the five popups the Map and Upgrade scenes preload, filling the private fields their
	/// scripts read with created components. The transfer popup's blank coinInfo child is replaced
	/// by a real CoinInfo, and its effect children get tweens that start disabled.
	/// </summary>
	private static void BuildPopups() {
		MessagePopup small = Boot.Popup<MessagePopup>("SmallPopup");
		Boot.Set(small, "popupType", PopupType.Small);
		DailyRewardPopup daily = Boot.Popup<DailyRewardPopup>("DailyRewardPopup");
		Boot.Set(daily, "dailyRewardContent", Player.Create<DailyRewardContent>("DayCell"));
		BannerPopup banner = Boot.Popup<BannerPopup>("BannerPopup");
		Boot.Set(banner, "popupType", (PopupType)15);
		// The banner's OK button gets PopupConfirm by hand, so a tap answers as a confirm.
		banner.transform.Find("okButton").gameObject.AddComponent<PopupConfirm>().popController = banner;
		TransferPopup transfer = Boot.Popup<TransferPopup>("TransferPopup");
		Boot.Set(transfer, "transferPackage", Player.Create<TransferPackage>("TransferPackage"));
		// DestroyImmediate removes the blank child at once, so the only coin-info child left is
		// the new CoinInfo, which tests later find by that name.
		Object.DestroyImmediate(transfer.transform.Find("coinInfo").gameObject);
		CoinInfo coinInfo = Player.Create<CoinInfo>("CoinInfo");
		coinInfo.transform.parent = transfer.transform;
		Boot.Set(transfer, "coinInfo", coinInfo);
		foreach (string effect in new[] { "transferCoinEffect", "transferGemEffect" }) {
			transfer.transform.Find(effect).gameObject.AddComponent<TweenPosition>().enabled = false;
			transfer.transform.Find(effect).gameObject.AddComponent<TweenColor>().enabled = false;
		}
		ShopPopup shop = Boot.Popup<ShopPopup>("ShopPopup");
		shop.gameObject.AddComponent<BoxCollider>();
		Boot.Set(shop, "shopPackage", Player.Create<ShopPackage>("ShopPackage"));
		Boot.Set(shop, "shopSpecialPackage", Player.Create<ShopPackage>("SpecialPackage"));
		SpecialPackageSlot slot = Player.Create<SpecialPackageSlot>("SpecialPackageSlot");
		slot.transform.parent = shop.transform;
		Boot.Set(shop, "spPackageSlot", slot);
		Boot.PopupRoot(small, daily, banner, transfer, shop);
	}

	/// <summary>
	/// Returns the popup PopupManager reports for a type, cast to the expected class. Casting null
	/// gives null, which tests use to check that a popup has gone.
	/// </summary>
	private static T Top<T>(PopupType type) where T : PopupController {
		return (T)Manager.PopupManager.GetPopupByType(type);
	}

	private static string Text(Component popup, string label) {
		return popup.transform.Find(label).GetComponent<UISysFontLabel>().Text;
	}

	[Fact]
	public void MessagePopupLaysOutItsButtonsIconAndTextsFromTheAttributes() {
		// A blank cancel label and CloseButtonVisible false are expected to place OK at (240, 28)
		// and cancel at (-242, 28), show the caution icon, centre the message and hide the close
		// button.
		Definition def = Boot.MessageDefinition("Title");
		def.AttributeMap.Add("PopupIcon", "icon_caution");
		def.AttributeMap.Add("MessageAlign", "center");
		def.AttributeMap.Add("CancelButtonLabel", " ");
		def.AttributeMap.Add("CloseButtonVisible", "false");
		MessagePopup popup = (MessagePopup)Manager.PopupManager.ShowPopup(null, def);

		Assert.Equal("icon_caution", popup.transform.Find("icon").GetComponent<UISprite>().spriteName);
		Assert.Equal(SysFont.Alignment.Center, popup.transform.Find("message").GetComponent<UISysFontLabel>().Alignment);
		Assert.Equal(new Vector3(240, 28, 0), popup.transform.Find("okButton").localPosition);
		Assert.Equal(new Vector3(-242, 28, 0), popup.transform.Find("cancelButton").localPosition);
		Assert.False(popup.transform.Find("closeButton").gameObject.activeSelf);

		// A popup without an image background: Replace nulls imageBG and destroys its blank.
		// ImagePosition "4,65" is then expected to put the image at (4, 65, -3) and leave the
		// popup ready.
		MessagePopup bare = Boot.Popup<MessagePopup>("NoImageBackground");
		MenuScene.Replace(bare, "imageBG", null);
		def.AttributeMap.Add("ImagePosition", "4,65");
		def.AttributeMap.Add("ImageBGPosition", "0,65");
		bare.SetupPopUp(null, def);
		Assert.Equal(new Vector3(4, 65, -3), bare.transform.Find("image").localPosition);
		Assert.True(bare.IsReady);
	}

	[Fact]
	public void DailyRewardShowsTheWeekAndGrantsTodaysGiftOnceADay() {
		// A fresh profile has a reward due. Showing it lays out seven day cells with day 1 drawn
		// white and grants day 1's gift at once, 500 to 600 coins, after which none is due.
		DailyRewardManager daily = Manager.DailyRewardManager;
		Assert.True(daily.HasDailyReward());
		daily.ShowDailyRewardPopup();
		Player.Run(1f);
		DailyRewardPopup popup = Top<DailyRewardPopup>(PopupType.DailyReward);
		DailyRewardContent[] days = popup.transform.Find("dayContent").GetComponentsInChildren<DailyRewardContent>();
		Assert.Equal(7, days.Length);
		Assert.Equal("Day 1", Text(days[0], "awardDay"));
		Assert.Equal(Color.white, days[0].transform.Find("awardImage").GetComponent<UISprite>().color);
		Assert.Equal(600, profile.Coins);
		Assert.False(daily.HasDailyReward());

		// Showing it again the same day grants nothing: coins stay 600 and AwardGift stays 1.
		Player.Tap(popup.transform.Find("closeButton").gameObject);
		Player.Run(1f);
		daily.ShowDailyRewardPopup();
		Player.Run(1f);
		Assert.Equal(600, profile.Coins);
		Assert.Equal(1, daily.AwardGift);
	}

	[Fact]
	public void BannerOfTheLimitedOfferShowsAndItsConfirmRequestsThePurchase() {
		// Asserts that the first limited-time package's retention period in hours has not yet
		// passed since install.
		Definition offer = (Definition)Manager.PackageConfig.GetPackageListByType(PackageConfiguration.PackageType.LimitedTime)[0];
		Assert.True(int.Parse(offer.GetAttributeValue("retentionPeriod")) >= Manager.InstalledTimeSpan.TotalHours);
		Definition def = new Definition("15");
		def.AttributeMap = new Hashtable { { "bannerImgName", "icon_popup_BS" }, { "Message", "offer" }, { "CloseButtonVisible", "True" } };
		// The callback buys the offer only on Confirm, so tapping OK should record exactly one
		// store purchase, pack_special_1.
		BannerPopup banner = (BannerPopup)Manager.PopupManager.ShowPopup(r => {
			if (r == PopupResponse.Confirm) Manager.M3Wrapper.PurchasePackage(offer.Key);
		}, def);
		Player.Run(1f);
		Assert.Equal("icon_popup_BS", banner.transform.Find("image").GetComponent<UISprite>().spriteName);

		Player.Tap(banner.transform.Find("okButton").gameObject);
		Assert.Equal(new[] { "pack_special_1" }, VirtualStore.Purchases);
	}

	/// <summary>
	/// Online, the shop opened on one currency's packages: the purchase button of the first.
	/// </summary>
	private static GameObject FirstShopPackageButton(BuyUnit unit) {
		// Reachability is set to WiFi because, as the offline test shows, a purchase without a
		// connection only shows a warning.
		Player.InternetReachability = iPhoneNetworkReachability.ReachableViaWiFiNetwork;
		ShopPopup shop = (ShopPopup)Manager.PopupManager.ShowPopup(PopupType.Shop, null, null, null);
		shop.SetupPackage(unit);
		Player.Run(1f);
		return shop.transform.Find("package").GetChild(0).GetComponent<ShopPackage>().PurchaseBtn.gameObject;
	}

	[Fact]
	public void AShopPackageBuysThroughTheStore_UnpaidFailsAndOnlyATestsOwnSuccessGrants() {
		// The first tap shows the Small connecting popup. With nothing delivered, a second later
		// it gives way to Purchase failed, and the balances stay 500 and 10.
		GameObject buy = FirstShopPackageButton(BuyUnit.Gems);

		Player.Tap(buy);
		Player.Run(0.5f);
		Assert.Equal("Connecting to the store...", Text(Top<MessagePopup>(PopupType.Small), "message"));
		Player.Run(1f);
		Assert.Null(Top<MessagePopup>(PopupType.Small));
		MessagePopup failed = Top<MessagePopup>(PopupType.Message);
		Assert.Equal("Purchase failed", Text(failed, "title"));
		Assert.Equal(new[] { 500, 10 }, new[] { profile.Coins, profile.Gems });

		Player.Tap(failed.transform.Find("okButton").gameObject);
		Player.Run(1f);
		// The retry succeeds only because DeliverTestPurchase answers it: 10 gems added to reach
		// 20, a confirmation message, the Small popup closed and "0.99" recorded as the paid
		// total.
		Player.Tap(buy);
		Player.Run(0.5f);
		VirtualStore.DeliverTestPurchase("pack_gems_1");
		Player.Run(1f);
		Assert.Equal(20, profile.Gems);
		Assert.Equal("You got 10 gems!", Text(Top<MessagePopup>(PopupType.Message), "message"));
		Assert.Null(Top<MessagePopup>(PopupType.Small));
		Assert.Equal("0.99", Manager.UserProfileManager.GetKeyPairConfig("PaidMoneyTotal"));
	}

	[Fact]
	public void ACoinPackageWhosePriceIsAGemCountGrantsItsCoinsAndAddsNoMoneyPaid() {
		// The coin package is priced in gems, so delivering it adds 500 coins to reach 1000,
		// leaves the paid total "0" and puts "500" in PaidMoneyEARNCoinsTotal.
		Player.Tap(FirstShopPackageButton(BuyUnit.Coins));
		Player.Run(0.5f);
		VirtualStore.DeliverTestPurchase("pack_coins_1");
		Player.Run(1f);
		Assert.Equal(1000, profile.Coins);
		Assert.Equal("You got 500 coins!", Text(Top<MessagePopup>(PopupType.Message), "message"));
		Assert.Equal("0", Manager.UserProfileManager.GetKeyPairConfig("PaidMoneyTotal"));
		Assert.Equal("500", Manager.UserProfileManager.GetKeyPairConfig("PaidMoneyEARNCoinsTotal"));
	}

	[Fact]
	public void OfferCreditsAreGrantedOnceWithAPopup_ThenTheServerMessageShowsOnce() {
		// One credit and one text message are queued. The first fetch grants 50 coins and 3 gems
		// with one combined popup, the message shows only on the second fetch, and a third fetch
		// shows and grants nothing.
		Messages.DeliverTestCredits(50, 3, "Offer");
		Messages.DeliverTestTextMessage("Hello");
		Manager.M3Wrapper.GetCreditsAndMessages();
		Player.Run(1f);
		Assert.Equal(new[] { 550, 13 }, new[] { profile.Coins, profile.Gems });
		Assert.Equal("Offer\nYou received 3 gems and 50 coins!", Text(Top<MessagePopup>(PopupType.Message), "message"));

		Manager.PopupManager.HideLastPopup();
		Player.Run(1f);
		Manager.M3Wrapper.GetCreditsAndMessages();
		Player.Run(1f);
		Assert.Equal("Hello", Text(Top<MessagePopup>(PopupType.Message), "message"));
		Manager.PopupManager.HideLastPopup();
		Player.Run(1f);
		Manager.M3Wrapper.GetCreditsAndMessages();
		Assert.False(Manager.PopupManager.IsShowing);
		Assert.Equal(new[] { 550, 13 }, new[] { profile.Coins, profile.Gems });
	}

	[Fact]
	public void AdsPerSceneOffersSupportAndFirstTimeActionsAreReported() {
		// Each call reports one event, in call order. Completing 1stUpgradeHero twice reports it
		// once, and HasOffers is expected false.
		Manager.M3Wrapper.LoadAdsWithScene(Scene.UpgradeMenu);
		Manager.M3Wrapper.ShowOffers();
		Manager.M3Wrapper.ShowCustomerSupport();
		Manager.M3Wrapper.CompleteAction("1stUpgradeHero");
		Manager.M3Wrapper.CompleteAction("1stUpgradeHero");
		Assert.Equal(new[] { "adZone", "offers", "customersupport", "1stUpgradeHero" }, AppEvents.Reported.ConvertAll(e => e.Name));
		Assert.False(Manager.M3Wrapper.HasOffers());
	}

	[Fact]
	public void TransferTradesGemsForCoins_TooFewGemsWarnsAndItsConfirmOpensTheShop() {
		// The transfer ring holds six packages. The first trades 5 gems for 500 coins, taking 500
		// and 10 to 1000 and 5, and updates the coin label and the gem effect to "- 5".
		TransferPopup transfer = (TransferPopup)Manager.PopupManager.ShowPopup(PopupType.Transfer, null, null, null);
		Player.Run(1f);
		Transform ring = transfer.transform.Find("package");
		Assert.Equal(6, ring.childCount);

		Player.Tap(ring.GetChild(0).Find("purchaseBtn").gameObject);
		Player.Run(1f);
		Assert.Equal(new[] { 1000, 5 }, new[] { profile.Coins, profile.Gems });
		Assert.Equal("1000", Text(transfer.transform.Find("CoinInfo"), "coinsLabel"));
		Assert.Equal("- 5", Text(transfer, "transferGemEffect"));

		// The second package needs more than the 5 gems left, so it warns Not enough gems without
		// trading. Confirming the warning opens the shop.
		Player.Tap(ring.GetChild(1).Find("purchaseBtn").gameObject);
		Player.Run(1f);
		MessagePopup warning = Top<MessagePopup>(PopupType.Message);
		Assert.Equal("Not enough gems", Text(warning, "title"));
		Assert.Equal(new[] { 1000, 5 }, new[] { profile.Coins, profile.Gems });
		Player.Tap(warning.transform.Find("okButton").gameObject);
		Player.Run(1f);
		Assert.NotNull(Top<ShopPopup>(PopupType.Shop));
	}

	/// <summary>
	/// Builds an option panel whose buttons get event dispatchers and whose sliders call the
	/// panel's handlers by name. With numberOfSteps 6, slider values move in steps of 0.2.
	/// </summary>
	private static OptionPanel Options() {
		return Player.Create<OptionPanel>("Options", panel => {
			foreach (string button in new[] { "backButton", "tutorialButton", "csButton" }) {
				panel.transform.Find(button).gameObject.AddComponent<UIButtonEventDispatcher>();
			}
			foreach (string slider in new[] { "sfxSlider", "bgmSlider" }) {
				UISlider s = panel.transform.Find(slider).GetComponent<UISlider>();
				s.eventReceiver = panel.gameObject;
				s.numberOfSteps = 6;
				s.functionName = slider == "sfxSlider" ? "OnSFXSliderChange" : "OnBGMSliderChange";
			}
		});
	}

	[Fact]
	public void OptionsStoreAndApplyTheVolumesAcrossARestart_ShowTheVersion_ReplayTheTutorial() {
		// A temp PlayerPrefs file lets the second Boot.Start read back what the first session
		// saved, as after a restart.
		string prefs = System.IO.Path.GetTempFileName();
		Boot.Start(prefs);
		Manager.Audio.PlayBackgroundMusic(AudioClip.Create("music", 44100, 1, 44100, false, false));
		OptionPanel panel = Options();
		Assert.Equal("v1.0.3 (G)", Text(panel, "versionLabel"));
		// Toggling the panel off and on runs its OnEnable again before the buttons are used.
		panel.gameObject.SetActive(false);
		panel.gameObject.SetActive(true);
		Player.Tap(panel.transform.Find("csButton").gameObject);
		Assert.Single(AppEvents.Reported, e => e.Name == "customersupport");
		// From full volume, one music decrease is expected to give 0.8 and two effect decreases
		// 0.6, with the music still playing.
		panel.SendMessage("BGMdecrease");
		panel.SendMessage("SFXdecrease");
		panel.SendMessage("SFXdecrease");
		AudioSource music = Manager.Audio.SoundControl.BgmSource;
		Assert.Equal(0.8f, music.volume, 3);
		Assert.True(music.isPlaying);

		// After the restart the effects slider starts at 0.6 and the saved music volume is 0.8.
		// The tutorial button then reaches InGame through Loading with the tutorial active.
		Boot.Start(prefs);
		panel = Options();
		Assert.Equal(0.6f, panel.transform.Find("sfxSlider").GetComponent<UISlider>().sliderValue, 3);
		Assert.Equal(0.8f, Manager.UserProfileManager.BackgroundMusicVolume, 3);
		Player.RegisterScene("Loading", () => Player.Create<Loading>("Loading"));
		Player.Tap(panel.transform.Find("tutorialButton").gameObject);
		Assert.True(Player.RunUntil(() => Application.loadedLevelName == "InGame", 5f));
		Assert.True(Manager.UserProfileManager.ActiveTutorial);
		System.IO.File.Delete(prefs);
	}

	[Fact]
	public void OpeningScrollsAfterTwoSeconds_ATapSavesItAsWatchedAndGoesToProfiles() {
		// The opening should wait two seconds before scrolling: still at 0 after 1.9 seconds and
		// between 20 and 100 a second later. The text's scale and the clip range set the content
		// and view sizes the scroll moves within.
		Boot.LoadScene(Scene.Opening);
		OpeningEventListener opening = Player.Create<OpeningEventListener>("Opening", o => {
			o.transform.Find("touchArea").gameObject.AddComponent<BoxCollider>().enabled = false;
			o.transform.Find("openingText").localScale = new Vector3(1, 600, 1);
			o.transform.Find("clippingPanel").GetComponent<UIPanel>().clipRange = new Vector4(0, 0, 960, 640);
		});
		Transform scrolled = opening.transform.Find("draggablePanel");
		Player.Run(1.9f);
		Assert.Equal(0f, scrolled.localPosition.y);
		Player.Run(1f);
		Assert.InRange(scrolled.localPosition.y, 20f, 100f);

		// A tap is expected to store isWatchedOpening as 1 and load Profile.
		Player.Tap(opening.transform.Find("touchArea").gameObject);
		Assert.True(Player.RunUntil(() => Application.loadedLevelName == "Profile", 5f));
		Assert.Equal(1, PlayerPrefs.GetInt("isWatchedOpening"));
	}

	[Fact]
	public void EndingScrolls_TheFirstNextJumpsToTheEndAndTheSecondGoesToTheMap() {
		// The next button should be active after 2.5 seconds. The first tap jumps the panel to y
		// 320 and starts the icon's tween, and a tap on the icon then loads Map.
		Boot.LoadScene(Scene.Ending);
		EndingPanel ending = Player.Create<EndingPanel>("Ending", e => {
			foreach (string part in new[] { "dragArea", "nextButton", "nextButtonIcon" }) {
				e.transform.Find(part).gameObject.AddComponent<BoxCollider>();
			}
			e.transform.Find("nextButtonIcon").gameObject.AddComponent<TweenPosition>().enabled = false;
			e.transform.Find("clippingPanel").GetComponent<UIPanel>().clipRange = new Vector4(0, 0, 960, 640);
		});
		GameObject next = ending.transform.Find("nextButton").gameObject;
		Player.Run(2.5f);
		Assert.True(next.activeSelf);

		Player.Tap(next);
		Assert.Equal(320f, ending.transform.Find("draggablePanel").localPosition.y, 3);
		Assert.True(ending.transform.Find("nextButtonIcon").GetComponent<TweenPosition>().enabled);
		Player.Tap(ending.transform.Find("nextButtonIcon").gameObject);
		Assert.True(Player.RunUntil(() => Application.loadedLevelName == "Map", 5f));
	}

	[Fact]
	public void AReleasedFilledButtonCoolsDownWithItsGroupThenComesBack() {
		// Tapping A starts a one-second fill for A and for B in its cooldown group, showing 0.5
		// and the cooling sprite halfway through. A second tap must not restart the fill: 0.6
		// seconds later, 1.1 in all, both have finished and A is ready again.
		UIFilledButton a = Player.Create<UIFilledButton>("A");
		UIFilledButton b = Player.Create<UIFilledButton>("B");
		a.FillDuration = b.FillDuration = 1f;
		a.normalSprite = "ready";
		a.disabledSprite = "cooling";
		a.CoolDownGroup = new System.Collections.Generic.List<UIFilledButton> { b };

		Player.Tap(a.gameObject);
		Player.Run(0.5f);
		Assert.Equal(0.5f, a.fillTarget.fillAmount, 1);
		Assert.Equal("cooling", a.target.spriteName);
		Assert.True(b.filling);
		Player.Tap(a.gameObject);
		Player.Run(0.6f);
		Assert.False(a.filling || b.filling);
		Assert.Equal("ready", a.target.spriteName);
	}

	[Fact]
	public void AmazonShoppingGrantsOnlyOnAPurchaseResponse_GameCircleSignsNobodyIn() {
		// Switches the current store for this test. The finally block puts back the default store
		// and the culture so later tests are not affected.
		Manager.CurrentStore = "Amazon";
		CultureInfo culture = CultureInfo.CurrentCulture;
		try {
			Boot.LoadScene(Scene.UpgradeMenu);
			UpgradePanel panel = Player.Create<UpgradePanel>("Upgrade");
			AmazonShoppingManager amazon = new GameObject("AmazonShopping").AddComponent<AmazonShoppingManager>();
			GameCircleController circle = new GameObject("GameCircle").AddComponent<GameCircleController>();
			Player.Run(0.1f);
			// The sign-in controller is expected to destroy itself within a frame; Unity's == then
			// reports it as null.
			Assert.True(circle == null);
			GameObject button = panel.transform.Find("amazonButton").gameObject;
			// The store button stays hidden until the service status response reports "true". A
			// tap then opens the store's popup through the Android bridge but grants nothing by
			// itself.
			Assert.False(button.activeSelf);
			amazon.OnServiceStatusResponse("true");
			Player.Tap(button);
			Player.Run(2f);
			Assert.Contains("AmazonShoppingPlugin.showPopup()", AndroidJavaObject.Calls);
			Assert.Equal(10, profile.Gems);

			// Only a purchase response grants: "100,50" adds 6 gems, taking 10 to 16, and shows a
			// message.
			amazon.OnPurchaseResponse("100,50");
			Player.Run(1f);
			Assert.Equal(16, profile.Gems);
			Assert.Equal("You received 6 gems!", Text(Top<MessagePopup>(PopupType.Message), "message"));

			// Under de-DE, whose decimal separator is a comma, "75.5" is still expected to add 3
			// gems, taking 16 to 19.
			CultureInfo.CurrentCulture = new CultureInfo("de-DE");
			amazon.OnPurchaseResponse("75.5");
			Assert.Equal(19, profile.Gems);
		} finally {
			Manager.CurrentStore = "Google";
			CultureInfo.CurrentCulture = culture;
		}
	}

	[Fact]
	public void InstallTimeInternetLanguageAndVersionComeFromTheMachine() {
		// An install time stored as UTC ticks five hours back gives a span of 5 hours, to one
		// decimal place. Reachability starts off, and carrier data counts as connected.
		PlayerPrefs.SetString("InstallTime", DateTime.UtcNow.AddHours(-5).Ticks.ToString());
		Assert.Equal(5, Manager.InstalledTimeSpan.TotalHours, 1);
		Assert.False(Manager.IsConnectedToInternet());
		Player.InternetReachability = iPhoneNetworkReachability.ReachableViaCarrierDataNetwork;
		Assert.True(Manager.IsConnectedToInternet());
		CultureInfo culture = CultureInfo.CurrentCulture;
		// Under fr-FR the device locale is expected to be "fr". The culture is restored right
		// after.
		CultureInfo.CurrentCulture = new CultureInfo("fr-FR");
		Assert.Equal("fr", LocaleManager.DeviceLocale());
		CultureInfo.CurrentCulture = culture;
		// Manager.Version depends on the current store, so it is switched back at once.
		Manager.CurrentStore = "ITunes";
		Assert.Equal("v1.0.0 (I)", Manager.Version);
		Manager.CurrentStore = "Google";
	}

	[Fact]
	public void DailyReward_ComesRoundAfterTheSeventhDay_ARefusedPopupGrantsNothing() {
		DailyRewardManager daily = Manager.DailyRewardManager;
		// The last awarded day was 7 on an old date, so a reward is due and AwardGift wraps back
		// to 1. With another popup open, the first ShowDailyRewardPopup grants nothing and the
		// reward stays due. A second call a second later grants day 1's 100 coins.
		PlayerPrefs.SetInt(DailyRewardManager.KEY_LAST_DAY, 7);
		PlayerPrefs.SetString(DailyRewardManager.KEY_LAST_DATE, "2000-01-01");
		Assert.Equal(1, daily.AwardGift);
		Manager.PopupManager.ShowPopup(null, Boot.MessageDefinition("opening"));
		daily.ShowDailyRewardPopup();
		Assert.True(daily.HasDailyReward());
		Assert.Equal(500, profile.Coins);

		Player.Run(1f);
		daily.ShowDailyRewardPopup();
		Assert.Equal(600, profile.Coins);
		Assert.Equal(1, daily.AwardGift);
	}

	[Fact]
	public void Purchase_OfflineRequestsNothing_ACancelOrAnotherStoresFailureShowsNothingAndGrantsNothing() {
		// Reachability was never set, so the purchase shows only a Warning and the store is never
		// asked.
		ShopPackage package = Player.Create<ShopPackage>("Package");
		package.SetupPackage("pack_gems_1");
		Player.Tap(package.PurchaseBtn.gameObject);
		Player.Run(1f);
		Assert.Equal("Warning", Text(Top<MessagePopup>(PopupType.Message), "title"));
		Assert.Empty(VirtualStore.Purchases);
		Manager.PopupManager.HideLastPopup();
		Player.Run(1f);

		// Under another store, a cancelled purchase shows no popup and grants nothing. It reports
		// the request, cancel and fail events in that order.
		Manager.CurrentStore = "Amazon";
		try {
			Manager.M3Wrapper.PurchasePackage("pack_gems_1");
			Player.Run(0.5f);
			Manager.M3Wrapper.callback.OnPurchaseCancelled("pack_gems_1");
			Player.Run(1f);
			Assert.False(Manager.PopupManager.IsShowing);
			Assert.Equal(new[] { "[Shop] Buy package Request ", "[Shop] Buy package Cancel", "[Shop] Buy package Fail" }, AppEvents.Reported.ConvertAll(e => e.Name));
			Assert.Equal(10, profile.Gems);
		} finally {
			Manager.CurrentStore = "Google";
		}
	}

	[Fact]
	public void TheStoresAnswerAfterTheLoadingPopupWasClosedLeavesTheNextPopupOpen() {
		// A purchase request opens the Small loading popup, and Escape closes it before the store
		// answers. A popup shown after that must still be the top message popup once the late
		// answer has arrived.
		Boot.LoadScene(Scene.UpgradeMenu);
		Player.Create<UpgradePanel>("Upgrade");
		Manager.M3Wrapper.PurchasePackage("pack_gems_1");
		Player.Run(0.4f);
		Player.PressKey(KeyCode.Escape);
		Player.Run(0.4f);
		Assert.Null(Top<MessagePopup>(PopupType.Small));
		PopupController mine = Manager.PopupManager.ShowPopup(null, Boot.MessageDefinition("mine"));
		Player.Run(1f);
		Assert.Same(mine, Top<MessagePopup>(PopupType.Message));
	}
}
