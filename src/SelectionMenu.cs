/*
 * Shows the hero for the current stage according to the stage's hero preset. Value or Config
 * presets show the profile's in-game hero straight away; RandomSelect runs a linear iTween
 * countdown from COUNT_DOWN_LIMIT to zero that cycles random hero icons through UpdateCountDown,
 * then reveals the hero and plays its voice clip in CompleteRandomCountDown. The next button stops
 * the tween and triggers that reveal at once.
 */
#region

using UnityEngine;

#endregion

public class SelectionMenu : MonoBehaviour {
  private const float COUNT_DOWN_LIMIT = 3;

  [SerializeField] private UISysFontLabel stageIntro;

  [SerializeField] private Transform[] heroModel;
  [SerializeField] private UISprite heroIcon;
  [SerializeField] private UISprite randonIcon;
  [SerializeField] private UISysFontLabel countDownMessage;
  [SerializeField] private UIButtonEventDispatcher nextButtonDispatcher;

  private UserProfile currentProfile;

  private AudioSource playingVO;
  private float timeCounter;

  private void Start() {
    // Countdown and random icon start hidden; only the RandomSelect branch shows them.
    countDownMessage.enabled = false;
    randonIcon.enabled = false;
    randonIcon.transform.parent.gameObject.SetActive(false);

    currentProfile = Manager.UserProfileManager.GetSelectedProfile();
    var stageDef = Manager.LevelConfig.GetLevel(currentProfile.CurrentDungeon, currentProfile.CurrentStage);

    if (currentProfile.CurrentDungeon == -10 && stageIntro) {
      stageIntro.Text = Localization.instance.Get(stageDef.LevelSetting["desc"]);
    }

    Preset preset;
    if (stageDef.PresetType.TryGetValue("hero", out preset)) {
      if (preset == Preset.Value || preset == Preset.Config) {
        ShowHeroModel(currentProfile.IngameHeroKey);
      } else if (preset == Preset.RandomSelect) {
        // random count down
        iTween.ValueTo(gameObject, iTween.Hash(
          "from", COUNT_DOWN_LIMIT, // define animation start point
          "to", 0, // define animation end point
          "speed", 1, // speed of the animation
          "time", COUNT_DOWN_LIMIT, // define the total time taken for the animation
          "easetype", iTween.EaseType.linear,
          "onupdate", "UpdateCountDown", // name of the callback function that will be called whenever the value is updated
          "oncomplete", "CompleteRandomCountDown" // callback for when value reach target
        ));
        // Shows the starting number at once, before the first tween update.
        countDownMessage.Text = COUNT_DOWN_LIMIT.ToString();
        countDownMessage.enabled = true;
        randonIcon.enabled = true;
        randonIcon.transform.parent.gameObject.SetActive(true);

        foreach (var model in heroModel) {
          model.gameObject.SetActive(false);
        }
      }
    }

    if (nextButtonDispatcher != null) {
      nextButtonDispatcher.ClickHandler += HandleNextButtonClick;
    }
  }

  /// <summary>
  /// Called with the tweened value on each update; value + 1 is rounded by the "0." format, e.g.
  /// 1.6 shows 3. Every third update picks a random icon numbered from 1 to heroModel.Length.
  /// </summary>
  private void UpdateCountDown(float value) {
    timeCounter++;
    countDownMessage.Text = (value + 1).ToString("0.");

    if (timeCounter % 3 == 0) {
      heroIcon.spriteName = "icon_A0" + (UnityEngine.Random.Range(0, heroModel.Length) + 1);
      timeCounter = 0;
    }
  }

  private void CompleteRandomCountDown() {
    // The reveal is gated on the random icon's object being active; Start keeps its parent
    // inactive unless the preset is RandomSelect.
    if (randonIcon.gameObject.active) {
      countDownMessage.Text = " ";
      countDownMessage.enabled = false;
      randonIcon.enabled = false;
      randonIcon.transform.parent.gameObject.SetActive(false);

      ShowHeroModel(currentProfile.IngameHeroKey);

      //play selected hero 'yes' VO
      if (playingVO != null) {
        Destroy(playingVO.gameObject);
      }
      // The hero key's characters from index 4 onward parse as a number n and the clip id is n +
      // 8, e.g. n = 2 gives 10; any earlier clip is destroyed first.
      var voKey = (int.Parse(currentProfile.IngameHeroKey.Substring(4)) - 1) + 9;
      playingVO = Manager.Audio.SoundControl.PlaySFX(voKey);
    }
  }

  private void HandleNextButtonClick(GameObject sender) {
    iTween.Stop(gameObject);
    CompleteRandomCountDown();
  }

  private void ShowHeroModel(string key) {
    // Same parse as the voice clip: suffix n activates only model n - 1 and picks icon "icon_A0"
    // followed by n.
    var modelIndex = int.Parse(key.Substring(4)) - 1;
    for (var i = 0; i < heroModel.Length; i++) {
      heroModel[i].gameObject.SetActive(i == modelIndex);
    }
    heroIcon.spriteName = "icon_A0" + (modelIndex + 1);
  }
}
