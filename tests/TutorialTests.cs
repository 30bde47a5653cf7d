/*
 * Plays the tutorial battle from start to end by tapping its dialog buttons, checking the
 * localized message shown at each step. It also checks the PlayMaker state, what is saved when the
 * tutorial is passed, and that Continue from the profile then leads to the map.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class TutorialTests {
	public TutorialTests() {
		Boot.Start();
	}

	/// <summary>
	/// The dialog is looked up again on every access, so a closed dialog reads as null.
	/// </summary>
	private static DialogPopup Dialog { get { return Object.FindObjectOfType<DialogPopup>(); } }

	private static string Message { get { return ((UISysFontLabel)BattleScene.Get(Dialog, "message")).Text; } }

	private static PlayMakerFSM TutorialFsm { get { return GameObject.Find("Tutorial").GetComponent<PlayMakerFSM>(); } }

	private static void Press(string button) {
		Player.Tap(((UIImageButton)BattleScene.Get(Dialog, button)).gameObject);
		// Each press is followed by a second of play so the next step can appear.
		Player.Run(1f);
	}

	[Fact]
	public void TheStepsShowInOrder_ACheckedStepWaitsForItsCheck_TheEndIsSavedAndContinueGoesToTheMap() {
		BattleScene.EnterTutorial();
		Player.Run(1f);
		Localization loc = Localization.instance;
		Assert.Equal(loc.Get("txt_Tutorial01"), Message);
		// No summon buttons exist at the start of the tutorial.
		Assert.False(GameObject.Find("SummonControl").GetComponentsInChildren<SummonButton>().Any());
		DialogPopup dialog = Dialog;
		Press("okButton");
		Assert.Same(dialog, Dialog);
		Assert.Equal(loc.Get("txt_Tutorial02"), Message);

		Press("closeButton");
		Assert.Null(Dialog);
		// Closing step 2 puts the FSM in Check, where the pointer is shown and no dialog appears,
		// even after 3 s, until the summon is made.
		Assert.Equal("Check", TutorialFsm.ActiveStateName);
		TutorialManager manager = GameObject.Find("Tutorial").GetComponent<TutorialObjectCollector>().tutorialManager;
		Assert.True(((GameObject)BattleScene.Get(manager, "pointer")).activeSelf);
		Player.Run(3f);
		Assert.Null(Dialog);
		// With MP set to 31, tapping the MP button is what moves the tutorial on to step 3.
		MPGenerator.PlayerMP = 31f;
		Player.Tap(GameObject.Find("MPButton"));
		Player.Run(1f);
		Assert.Equal(loc.Get("txt_Tutorial03"), Message);

		Press("closeButton");
		Assert.True(Player.RunUntil(() => BattleScene.Units.UnitCounter.EnemySpawnList.Count > 0, 5f));
		Player.Run(1f);
		Assert.Null(Dialog);
		// The damage is far above any health the enemy is expected to have, so the kill triggers
		// step 4.
		BattleScene.Units.UnitCounter.EnemySpawnList.Values.First().DealDamage(100000f);
		Player.Run(1f);
		Assert.Equal(loc.Get("txt_Tutorial04"), Message);

		// There is no Run after this tap, so step 5 and the saved pass flag are already in place
		// straight after it.
		Player.Tap(((UIImageButton)BattleScene.Get(Dialog, "okButton")).gameObject);
		Assert.Equal(loc.Get("txt_Tutorial05"), Message);
		Assert.Equal(1, PlayerPrefs.GetInt("isPassedTutorial"));
		Assert.False(Manager.UserProfileManager.ActiveTutorial);
		Player.Tap(((UIImageButton)BattleScene.Get(Dialog, "closeButton")).gameObject);
		Assert.Equal("End", TutorialFsm.ActiveStateName);
		Assert.True(Player.RunUntil(() => Application.loadedLevelName == "Map", 5f));

		// Once the tutorial is passed, Continue from the profile goes to Map instead of InGame.
		Boot.LoadScene(Scene.UserProfile);
		Manager.SceneManager.OnClickContinue();
		Assert.True(Player.RunUntil(() => Application.loadedLevelName == "Map", 5f));
		Assert.Empty(Player.Exceptions);
	}
}
