/*
 * Runs the options screen. It shows the app version, wires the back, tutorial and customer-support
 * buttons, and keeps the sound-effect and music sliders in step with the volumes stored in
 * Manager.UserProfileManager. OnEnable subscribes the button handlers and reloads the slider
 * values from the profile. Slider changes and the ±0.2 step methods write the new volume back to
 * the profile and call Manager.Audio.ReloadSoundVolume. Update maps the Escape key to closing the
 * top popup, or to going back when no popup is showing.
 */
using UnityEngine;

public class OptionPanel : MonoBehaviour
{
    #region on inspector
    [SerializeField] private GameObject backButton;
    [SerializeField] private GameObject tutorialButton;
    [SerializeField] private GameObject csButton;
    [SerializeField] private UISlider sfxSlider;
    [SerializeField] private UISlider bgmSlider;
    [SerializeField] private UISysFontLabel versionLabel;
    #endregion

    #region GameObject
    private float sfxVolume;
    private float bgmVolume;

    private TweenPosition  soundButtonTween;
    private bool showingSoundsetting = false;

    GameLanguage orgLanguage = GameLanguage.ENGLISH;
	#endregion

    #region
    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            PopupManager popupMgr = Manager.PopupManager;
            // While a popup is open, Escape closes only that popup and stays on this screen.
            if (popupMgr.IsShowing)
            {
                popupMgr.HideLastPopup();
            }
            else
            {
                Manager.SceneManager.OnClickBack();
            }
        }
    }

    private void Start()
    {
    
    }

    /// <summary>
    /// Each handler is removed before it is added, so enabling the panel again keeps one
    /// subscription per button.
    /// </summary>
    private void OnEnable()
    {
        versionLabel.Text = Manager.Version;
        UIButtonEventDispatcher backDisp = backButton.GetComponent<UIButtonEventDispatcher>();
        if (null != backDisp)
        {
            backDisp.ClickHandler -= HandleBackButtonClick;
            backDisp.ClickHandler += HandleBackButtonClick;
        }

        UIButtonEventDispatcher tutorialDisp = tutorialButton.GetComponent<UIButtonEventDispatcher>();
        if (null != tutorialDisp)
        {
            tutorialDisp.ClickHandler -= HandleTutorialButtonClick;
            tutorialDisp.ClickHandler += HandleTutorialButtonClick;
        }

        UIButtonEventDispatcher csDisp = csButton.GetComponent<UIButtonEventDispatcher>();
        if (null != csDisp)
        {
            csDisp.ClickHandler -= HandleCSButtonClick;
            csDisp.ClickHandler += HandleCSButtonClick;
        }

        ResetUI();
    }

    /// <summary>
    /// Reads the stored volumes into both the fields and the sliders, so the panel shows the saved
    /// settings each time it is enabled.
    /// </summary>
    private void ResetUI()
    {
        sfxVolume = Manager.UserProfileManager.SoundEffectVolume;
        sfxSlider.sliderValue = sfxVolume;
        bgmVolume = Manager.UserProfileManager.BackgroundMusicVolume;
        bgmSlider.sliderValue = bgmVolume;
    }
	
    private void OnSFXSliderChange(float stepValue)
    {
        sfxVolume = stepValue;

        // The comparison runs before the profile is written. A warning sample plays at the new
        // volume only when the value actually changed, so a repeated callback with the same value
        // stays silent.
        if (Manager.UserProfileManager.SoundEffectVolume != sfxVolume)
        {
            Manager.Audio.SoundControl.PlayCommonSFX(SoundControl.CommonSFX.Warning, sfxVolume);
        }

        Manager.UserProfileManager.SoundEffectVolume = sfxVolume;
        Debug.Log("SFX Volume: "+ sfxVolume);
        // Reloading after the profile write makes the audio system use the value just stored.
        Manager.Audio.ReloadSoundVolume();
		
    }

    private void OnBGMSliderChange(float stepValue)
    {
        bgmVolume = stepValue;

        // Music is replayed at the new volume only when the value differs from the stored one.
        if (Manager.UserProfileManager.BackgroundMusicVolume != bgmVolume)
        {
            Manager.Audio.SoundControl.PlayBGMWithVolume(bgmVolume);
        }

        Manager.UserProfileManager.BackgroundMusicVolume = bgmVolume;
        Manager.Audio.ReloadSoundVolume();
    }

    private void HandleBackButtonClick(GameObject sender)
    {
        // Applies the stored volumes again before leaving the screen.
        Manager.Audio.ReloadSoundVolume();
        Manager.SceneManager.OnClickBack();
    }

    private void HandleTutorialButtonClick(GameObject sender)
    {
        // The tutorial flag is set before the game scene loads, so that scene sees it.
        Manager.UserProfileManager.ActiveTutorial = true;
        Manager.SceneManager.LoadSceneWithLoadingScreen(Scene.PlayGame);
    }

    private void HandleCSButtonClick(GameObject sender)
    {
        Manager.M3Wrapper.ShowCustomerSupport();
    }

    private void SFXdecrease(){

        // Each step is a fixed 0.2, which gives six positions from 0 to 1.
        float newValue = sfxSlider.sliderValue-(0.2f);
		
        Debug.Log("newValue :" + newValue +"= sliderValue :" + sfxSlider .sliderValue + " - " + 1 / sfxSlider.numberOfSteps);
        
		// A step that would go below 0 is dropped, not clamped: from 0.1, the result -0.1 leaves
		// the slider at 0.1.
		if (newValue >= 0)
		{	sfxSlider.sliderValue =newValue;
			OnSFXSliderChange(newValue);
        }
	}


    private void SFXincrease()
    {
                float newValue = sfxSlider.sliderValue+(0.2f);
		
        Debug.Log("newValue :" + newValue +"= sliderValue :" + sfxSlider .sliderValue + " + " + 1 / sfxSlider.numberOfSteps);
        
		// A step above 1 is dropped, not clamped: from 0.9, the result 1.1 leaves the slider
		// unchanged.
		if (newValue <= 1 )
		{
            sfxSlider .sliderValue =newValue;
			OnSFXSliderChange(newValue);
        }
	}

    private void BGMdecrease(){

        float newValue = bgmSlider.sliderValue-(0.2f);
		
        // The same rule as the sound-effect step: a result below 0 leaves the music slider
        // unchanged.
        if (newValue >= 0)
		{
            bgmSlider.sliderValue =newValue;
			OnBGMSliderChange(newValue);
        }
	}


    private void BGMincrease()
    {
        float newValue = bgmSlider.sliderValue+(0.2f);
		
		// A music step above 1 is dropped, so the slider keeps its value.
		if (newValue <= 1 )
		{
            bgmSlider.sliderValue =newValue;
			OnBGMSliderChange(newValue);
        }
	}
    #endregion
}
