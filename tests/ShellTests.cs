/*
 * Drives the game's startup, scene flow, panel stack, fades and popups through the Boot and Player
 * test harness, checking the effects through Application, PlayerPrefs and the Manager singletons.
 * Each test class restarts the game with Boot.Start before acting, and SceneTests and PopupTests
 * register stub scenes with Player.RegisterScene so that level loads can be observed. Time is
 * advanced explicitly with Player.Run, Player.Frame or Player.RunUntil, so assertions about fades
 * and popup answers depend on how long the test has let the game run.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

public class StartTests {
	[Fact]
	public void FirstStartSeedsProfilesAndRecordsInstallTimeThenQuits_SecondStartKeepsThem() {
		// Getting a temp name and deleting the file leaves a prefs path that does not exist, so
		// the first Boot.Start sees a fresh install.
		string prefs = Path.GetTempFileName();
		File.Delete(prefs);
		Boot.Start(prefs);

		Assert.Equal("Title", Application.loadedLevelName);
		// The signature check result is only read from the log here; the test goes on to the Title
		// scene regardless.
		Assert.Contains("VerifyAPKSignature checkResult:False", Player.Log);
		Assert.Equal("Hero1", PlayerPrefs.GetString("SelectedHero"));
		Assert.True(PlayerPrefs.HasKey("Hero3.Coins"));
		string installTime = PlayerPrefs.GetString("InstallTime");
		// The coins are changed and saved before the restart, so the second start has to load the
		// saved profile rather than seed it again.
		Manager.UserProfileManager.GetSelectedProfile().Coins = 7;
		Manager.UserProfileManager.GetSelectedProfile().SaveUserProfile();

		// The same prefs path is reused, so this is a second start over existing data, and
		// InstallTime must keep its first value.
		Boot.Start(prefs);
		Assert.Equal(7, Manager.UserProfileManager.GetSelectedProfile().Coins);
		Assert.Equal(installTime, PlayerPrefs.GetString("InstallTime"));
		Assert.True(Manager.InstalledTimeSpan.TotalSeconds >= 0);
		File.Delete(prefs);
	}
}

public class SceneTests {
	private readonly List<string> loaded = new List<string>();

	public SceneTests() {
		Boot.Start();
		foreach (string name in new string[] { "Map", "Upgrade", "SelectMenu", "Profile", "Title" }) {
			string scene = name;
			// Each stub scene only records its name, which lets the tests assert the exact order
			// of loads.
			Player.RegisterScene(scene, () => loaded.Add(scene));
		}
		// Loading also gets a real Loading component, so its logic runs and moves on to the
		// pending target scene.
		Player.RegisterScene("Loading", () => { loaded.Add("Loading"); Player.Create<Loading>("Loading"); });
	}

	[Fact]
	public void ContinueAndBackFadeThroughTheLoadingSceneToTheirTargets() {
		Boot.LoadScene(Scene.MapSelection);
		// Clearing here drops the Map load from setup, so the list holds only what Continue
		// triggers.
		loaded.Clear();

		Manager.SceneManager.OnClickContinue();
		// One frame is enough for the fade plane to come up before any scene change.
		Player.Frame();
		Assert.True(Manager.PanelManager.ScreenPlaneClone.activeSelf);
		Assert.True(Player.RunUntil(() => Application.loadedLevelName == "Upgrade", 5f));
		Assert.Equal(new[] { "Loading", "Upgrade" }, loaded);
		Assert.Equal(Scene.MapSelection, Manager.SceneManager.LastScene);
		// After 1.5 s the fade back out has finished and the plane is hidden again.
		Player.Run(1.5f);
		Assert.False(Manager.PanelManager.ScreenPlaneClone.activeSelf);

		Manager.SceneManager.OnClickBack();
		Assert.True(Player.RunUntil(() => Application.loadedLevelName == "Map", 5f));
		Assert.Equal(Scene.UpgradeMenu, Manager.SceneManager.LastScene);

		Manager.SceneManager.LoadScene(Scene.UserProfile, true);
		Assert.True(Player.RunUntil(() => Application.loadedLevelName == "Profile", 5f));
	}

	[Fact]
	public void BonusStageSkipsTheUpgradeMenuBothWays_ProfileGoesToTutorialUntilPassed() {
		Boot.LoadScene(Scene.MapSelection);
		// With CurrentDungeon at -10, Continue is expected to go to SelectMenu and Back to return
		// to Map, skipping Upgrade in both directions.
		Manager.UserProfileManager.GetSelectedProfile().CurrentDungeon = -10;
		Manager.SceneManager.OnClickContinue();
		Assert.True(Player.RunUntil(() => Application.loadedLevelName == "SelectMenu", 5f));
		Manager.SceneManager.OnClickBack();
		Assert.True(Player.RunUntil(() => Application.loadedLevelName == "Map", 5f));

		Boot.LoadScene(Scene.UserProfile);
		// InGame is registered only in this test, since only the profile Continue with an unpassed
		// tutorial leads there.
		Player.RegisterScene("InGame", () => loaded.Add("InGame"));
		Manager.SceneManager.OnClickContinue();
		Assert.True(Player.RunUntil(() => Application.loadedLevelName == "InGame", 5f));
		Assert.True(Manager.UserProfileManager.ActiveTutorial);
	}

	[Fact]
	public void LoadingShowsATipAndLoadsNothingWithoutAPendingScene() {
		Boot.LoadScene(Scene.Loading);
		Player.Run(0.5f);
		Loading loading = Object.FindObjectOfType<Loading>();
		string tip = loading.transform.Find("tips").GetComponent<UISysFontLabel>().Text;
		Assert.Matches("^[A-Z].+", tip);
		// FindTipKey returns the text itself when no key matches, so this fails unless the tip
		// came from one of the tip keys.
		Assert.StartsWith("txt_tips", FindTipKey(tip));
		Assert.Equal("Loading", Application.loadedLevelName);
	}

	private static string FindTipKey(string text) {
		// With the "00" format the keys are txt_tips01 through txt_tips08.
		for (int i = 1; i <= 8; i++) {
			string key = "txt_tips" + i.ToString("00");
			if (Localization.instance.Get(key) == text) {
				return key;
			}
		}
		return text;
	}
}

public class PanelTests {
	private readonly List<string> calls = new List<string>();

	class Receiver : MonoBehaviour {
		public List<string> calls;
		void Done() { calls.Add("Done"); }
	}

	[Fact]
	public void PanelsStackInDepthWithThePlaneBehindTheTopOne() {
		Boot.Start();
		PanelManager panels = Manager.PanelManager;
		UIPanelGroup a = new GameObject("A").AddComponent<UIPanelGroup>();
		UIPanelGroup b = new GameObject("B").AddComponent<UIPanelGroup>();
		panels.AddPanel("A", a);
		panels.AddPanel("B", b);

		panels.ShowPanel("A");
		panels.ShowPanel("B");
		// Each level of the stack is 5 units deeper in z: A at -5, B at -10. The plane sits 0.5
		// behind the top panel, at -9.5.
		Assert.Equal(-10f, b.transform.localPosition.z);
		Assert.Equal(-9.5f, panels.ScreenPlaneClone.transform.position.z);
		Assert.True(panels.ScreenPlaneClone.activeSelf);

		panels.CloseLastPanel();
		Assert.False(b.gameObject.activeSelf);
		Assert.Equal(-5f, a.transform.localPosition.z);
		Assert.Equal(-4.5f, panels.ScreenPlaneClone.transform.position.z);
		panels.CloseLastPanel();
		Assert.False(panels.ScreenPlaneClone.activeSelf);
	}

	[Fact]
	public void FadeCallsBackAtTheEndAndIsIgnoredWhileThePlaneIsUp() {
		Boot.Start();
		// The fade from startup is allowed to finish first, so the plane is down when FadeIn
		// starts.
		Player.Run(1.5f);
		PanelManager panels = Manager.PanelManager;
		Receiver receiver = new GameObject("Receiver").AddComponent<Receiver>();
		receiver.calls = calls;

		panels.FadeIn(receiver.gameObject, "Done");
		// FadeOut is called while the FadeIn plane is up, so it is ignored: only one Done arrives
		// and alpha stays at 1.
		panels.FadeOut(receiver.gameObject, "Done");
		Player.Run(1.5f);
		Assert.Equal(new[] { "Done" }, calls);
		Assert.Equal(1f, panels.tweenAlpha.alpha);
		Assert.True(panels.ScreenPlaneClone.activeSelf);
	}
}

public class PopupTests {
	private readonly List<PopupResponse> responses = new List<PopupResponse>();

	public PopupTests() {
		Boot.Start();
		Player.RegisterScene("Map", () => Boot.PopupRoot());
		Boot.LoadScene(Scene.MapSelection);
	}

	[Fact]
	public void ConfirmAnswersBetweenShowAndHideThenThePopupIsDestroyed() {
		PopupController popup = Manager.PopupManager.ShowPopup(r => responses.Add(r), Boot.MessageDefinition("Hello"));
		Player.Run(1f);
		Assert.Equal("Hello", popup.transform.Find("title").GetComponent<UISysFontLabel>().Text);

		Player.Tap(popup.transform.Find("okButton").gameObject);
		Player.Run(1f);
		Assert.Equal(new[] { PopupResponse.FinishShow, PopupResponse.Confirm, PopupResponse.FinishHide }, responses);
		// A Unity object compares equal to null after it has been destroyed, so this checks the
		// popup was removed.
		Assert.True(popup == null);
		Assert.False(Manager.PopupManager.IsShowing);
	}

	[Fact]
	public void OnlyOnePopupOpensAtATime_HideLastClosesTheTopWithoutAnAnswer() {
		PopupManager popups = Manager.PopupManager;
		PopupController first = popups.ShowPopup(r => responses.Add(r), Boot.MessageDefinition("First"));
		// A second popup is refused with null while the first is still in its show animation.
		Assert.Null(popups.ShowPopup(null, Boot.MessageDefinition("Refused")));
		Player.Run(1f);
		PopupController second = popups.ShowPopup(null, Boot.MessageDefinition("Second"));
		// The ticket grows by one for each accepted show.
		Assert.Equal(first.showTicket + 1, second.showTicket);
		Player.Run(1f);

		Assert.True(popups.HideLastPopup());
		Player.Run(1f);
		Assert.True(second == null);
		Assert.Same(first, popups.GetPopupByType(PopupType.Message));
		// ForceHidePopup, like HideLastPopup, gives no answer, so the first popup adds only
		// FinishShow and FinishHide.
		Assert.True(popups.ForceHidePopup(PopupType.Message));
		Player.Run(1f);
		Assert.Equal(new[] { PopupResponse.FinishShow, PopupResponse.FinishHide }, responses);
		Assert.False(popups.HideLastPopup());
	}

	[Fact]
	public void ButtonsAreIgnoredBeforeTheShowEnds_CloseAnswersClose_CancelAnswersCancel() {
		PopupController popup = Manager.PopupManager.ShowPopup(r => responses.Add(r), Boot.MessageDefinition("Hello"));
		// This press comes before FinishShow and is expected to produce no answer.
		popup.ConfirmPressed();
		Player.Run(1f);
		Player.Tap(popup.transform.Find("closeButton").gameObject);
		Player.Run(1f);
		Assert.Equal(new[] { PopupResponse.FinishShow, PopupResponse.Close, PopupResponse.FinishHide }, responses);

		Definition def = Boot.MessageDefinition("Sure?");
		def.AttributeMap.Add("CancelButtonLabel", " ");
		def.AttributeMap.Add("CloseButtonVisible", "false");
		popup = Manager.PopupManager.ShowPopup(r => responses.Add(r), def);
		Player.Run(1f);
		Player.Tap(popup.transform.Find("cancelButton").gameObject);
		Player.Run(1f);
		// Indexes 4 and 5 follow the first popup's three responses and this popup's FinishShow at
		// index 3.
		Assert.Equal(PopupResponse.Cancel, responses[4]);
		Assert.Equal(PopupResponse.FinishHide, responses[5]);
	}
}
