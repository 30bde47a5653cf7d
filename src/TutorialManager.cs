using UnityEngine;

/// <summary>
/// Runs the tutorial's steps, read from TutorialConfig by "section_id": a section is a run of dialog
/// messages; closing its last one may show the pointer, run an action and set a check that the
/// player must fulfil before the next section shows (the tutorial FSM then hears CHECKED_EVENT).
/// </summary>
public class TutorialManager : MonoBehaviour {
	public const string CHECKED_EVENT = "Tutorial/CHECKED";

	public enum CameraTarget {
		Hero,
		HomePortal
	}

	public enum TutorialAction {
		UnlockSkills,
		FinishTutorial
	}

	public enum TutorialChecking {
		None,
		UpgradeMP,
		DefeatEnemy
	}

	[SerializeField]
	private GameObject pointer;
	[SerializeField]
	private GameObject arrow;
	[SerializeField]
	private Transform gameCamera;

	public int tutorialSection;
	public int tutorialID;
	public TutorialChecking tutorialChecking;

	private TutorialObjectCollector collector;
	private UnitManager unitManager;

	public void InitTutorial() {
		collector = (TutorialObjectCollector)FindObjectOfType(typeof(TutorialObjectCollector));
		collector.tutorialManager = this;
		unitManager = GameObject.Find("GameCore").GetComponent<UnitManager>();
		tutorialSection = 1;
		tutorialID = 0;
		tutorialChecking = TutorialChecking.None;
		showPointer(false);
		setArrowPoint(false);
	}

	/// <summary>
	/// Shown at the current step's "pointerPosition" ("x,y").
	/// </summary>
	public void showPointer(bool show) {
		string position = GetTutorialDefinition().GetAttributeValue("pointerPosition");
		if (show && position != null) {
			string[] xy = position.Split(',');
			pointer.transform.localPosition = new Vector3(float.Parse(xy[0]), float.Parse(xy[1]), 0f);
		}
		pointer.SetActive(show);
	}

	public void setArrowPoint(bool show) {
		arrow.SetActive(show);
	}

	/// <summary>
	/// A copy of the current step (callers re-key it); without attributes past a section's end.
	/// </summary>
	public Definition GetTutorialDefinition() {
		string key = tutorialSection + "_" + tutorialID;
		Definition step = new Definition(key);
		Definition def = Manager.TutorialConfig.GetDefinitionByInternalKey(key);
		if (def != null) {
			step.AttributeMap = def.AttributeMap;
		}
		return step;
	}

	public void LoadNextSection() {
		tutorialSection++;
		tutorialID = 0;
	}

	public void ChangeCameraTarget(CameraTarget target) {
		Unit unit = target == CameraTarget.Hero ? (Unit)unitManager.SummonedHero : unitManager.HomePortal;
		Vector3 position = gameCamera.position;
		position.x = unit.transform.position.x;
		gameCamera.position = position;
	}

	/// <summary>
	/// UnlockSkills shows the skill buttons the battle set up; FinishTutorial marks the tutorial passed
	/// for good and goes back where it was started from, as leaving it through the pause menu does.
	/// </summary>
	public void DoTutorialAction(TutorialAction action) {
		switch (action) {
			case TutorialAction.UnlockSkills:
				foreach (SkillButton skill in GameObject.Find("SkillControl").GetComponentsInChildren<SkillButton>(true)) {
					if (skill.SpDef != null) {
						skill.UnLockButton();
					}
				}
				break;
			case TutorialAction.FinishTutorial:
				Manager.UserProfileManager.ActiveTutorial = false;
				Manager.UserProfileManager.isPassedTutorial = true;
				Manager.UserProfileManager.GetSelectedProfile().SaveUserProfile();
				Manager.SceneManager.LoadSceneWithLoadingScreen(Manager.SceneManager.LastScene == Scene.Option ? Scene.Option : Scene.MapSelection);
				break;
		}
	}

	/// <summary>
	/// Tells the tutorial FSM once the player did what the step asks.
	/// </summary>
	void Update() {
		if (tutorialChecking != TutorialChecking.None && IsChecked()) {
			tutorialChecking = TutorialChecking.None;
			collector.GetComponent<PlayMakerFSM>().SendEvent(CHECKED_EVENT);
		}
	}

	private bool IsChecked() {
		if (tutorialChecking == TutorialChecking.UpgradeMP) {
			return collector.mpGenerator.CurrentMPLevel > 0;
		}
		return unitManager.UnitCounter.PlayerKillList.Count > 0;
	}
}
