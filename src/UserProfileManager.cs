using UnityEngine;

/// <summary>
/// Owns the hero save slots and the game-wide settings, all kept in PlayerPrefs. Everything is read
/// on first use, so other components may call in before this one's Awake.
/// </summary>
public class UserProfileManager : MonoBehaviour {
	public const string KEY_SELECTED_HERO = "SelectedHero";
	public const string KEY_SFX_VOLUME = "SoundEffectVolume";
	public const string KEY_BGM_VOLUME = "BackgroundMusicVolume";
	public const string KEY_RATING = "RatingPopupPercentage";
	public const string KEY_PAIR_PREFIX = "KeyPair.";
	public const string DEFAULT_HERO = "Hero1";

	/// <summary>
	/// Game-wide flags; set them, then save through the selected profile's SaveUserProfile.
	/// </summary>
	public bool isPassedTutorial;
	public bool isWatchedOpening;

	private UserProfile selectedProfile;
	private bool activeTutorial;

	/// <summary>
	/// Offer-wall credits and server messages, filled by the store callback until granted.
	/// </summary>
	public int CachedCoins { get; set; }
	public int CachedGems { get; set; }
	public string CachedMsg { get; set; }
	public string CachedTextMsg { get; set; }

	/// <summary>
	/// A slot that has not passed the tutorial plays it.
	/// </summary>
	public bool ActiveTutorial {
		get { return activeTutorial || !isPassedTutorial; }
		set { activeTutorial = value; }
	}

	public float SoundEffectVolume {
		get { return PlayerPrefs.GetFloat(KEY_SFX_VOLUME, 1f); }
		set { PlayerPrefs.SetFloat(KEY_SFX_VOLUME, value); }
	}

	public float BackgroundMusicVolume {
		get { return PlayerPrefs.GetFloat(KEY_BGM_VOLUME, 1f); }
		set { PlayerPrefs.SetFloat(KEY_BGM_VOLUME, value); }
	}

	/// <summary>
	/// Chance of the rate-the-app prompt; 0 turns it off for good.
	/// </summary>
	public float RatingPopupPercentage {
		get { return PlayerPrefs.GetFloat(KEY_RATING, 1f); }
		set { PlayerPrefs.SetFloat(KEY_RATING, value); }
	}

	void Awake() {
		isPassedTutorial = PlayerPrefs.GetInt("isPassedTutorial", 0) == 1;
		isWatchedOpening = PlayerPrefs.GetInt("isWatchedOpening", 0) == 1;
	}

	public void SaveFlags() {
		PlayerPrefs.SetInt("isPassedTutorial", isPassedTutorial ? 1 : 0);
		PlayerPrefs.SetInt("isWatchedOpening", isWatchedOpening ? 1 : 0);
	}

	public string GetSelectedHero() {
		return PlayerPrefs.HasKey(KEY_SELECTED_HERO) ? PlayerPrefs.GetString(KEY_SELECTED_HERO) : null;
	}

	/// <summary>
	/// The slot of the selected hero, loaded again when the selection changes.
	/// </summary>
	public UserProfile GetSelectedProfile() {
		string hero = GetSelectedHero() ?? DEFAULT_HERO;
		if (selectedProfile == null || selectedProfile.HeroKey != hero) {
			selectedProfile = new UserProfile(hero);
		}
		return selectedProfile;
	}

	/// <summary>
	/// Drops a bonus stage's preset by reading the saved slot into the same profile again.
	/// </summary>
	public void ReloadUserProfile() {
		GetSelectedProfile().Load();
	}

	/// <summary>
	/// Writes the slot of that hero with its starting values.
	/// </summary>
	public void RestoreDefaultProfile(string heroKey) {
		UserProfile.DeleteProfile(heroKey);
		selectedProfile = new UserProfile(heroKey);
		selectedProfile.SaveUserProfile();
		selectedProfile = null;
	}

	/// <summary>
	/// Resets the game-wide settings and flags and selects the first hero.
	/// </summary>
	public void RestoreGameConfig() {
		PlayerPrefs.SetString(KEY_SELECTED_HERO, DEFAULT_HERO);
		PlayerPrefs.SetFloat(KEY_SFX_VOLUME, 1f);
		PlayerPrefs.SetFloat(KEY_BGM_VOLUME, 1f);
		PlayerPrefs.SetFloat(KEY_RATING, 1f);
		isPassedTutorial = false;
		isWatchedOpening = false;
		SaveFlags();
		selectedProfile = null;
	}

	public string GetKeyPairConfig(string key) {
		return PlayerPrefs.HasKey(KEY_PAIR_PREFIX + key) ? PlayerPrefs.GetString(KEY_PAIR_PREFIX + key) : null;
	}

	public void AddKeyPairConfig(string key, string value) {
		PlayerPrefs.SetString(KEY_PAIR_PREFIX + key, value);
	}
}
