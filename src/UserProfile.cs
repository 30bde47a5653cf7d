using UnityEngine;

/// <summary>
/// The save slot of one hero ("Hero1".."Hero3"), kept in PlayerPrefs under keys prefixed with the
/// hero key. Dungeons are 1-based; dungeon -10 marks a bonus stage.
/// </summary>
public class UserProfile {
	public const int DEFAULT_COINS = 500;
	public const int DEFAULT_GEMS = 10;

	private string heroKey;

	public UserProfile(string heroKey) {
		this.heroKey = heroKey;
		Coins = PlayerPrefs.GetInt(PrefKey("Coins"), DEFAULT_COINS);
		Gems = PlayerPrefs.GetInt(PrefKey("Gems"), DEFAULT_GEMS);
		CurrentDungeon = PlayerPrefs.GetInt(PrefKey("CurrentDungeon"), 1);
		CurrentStage = PlayerPrefs.GetInt(PrefKey("CurrentStage"), 1);
		HeroLevel = PlayerPrefs.GetInt(PrefKey("HeroLevel"), 1);
	}

	public string HeroKey {
		get { return heroKey; }
	}

	public int HeroLevel { get; set; }

	public int Coins { get; set; }

	public int Gems { get; set; }

	public int CurrentDungeon { get; set; }

	public int CurrentStage { get; set; }

	private string PrefKey(string name) {
		return heroKey + "." + name;
	}

	/// <summary>
	/// Writes the whole slot, with the manager's tutorial and opening flags.
	/// </summary>
	public void SaveUserProfile() {
		PlayerPrefs.SetInt(PrefKey("Coins"), Coins);
		PlayerPrefs.SetInt(PrefKey("Gems"), Gems);
		PlayerPrefs.SetInt(PrefKey("CurrentDungeon"), CurrentDungeon);
		PlayerPrefs.SetInt(PrefKey("CurrentStage"), CurrentStage);
		PlayerPrefs.SetInt(PrefKey("HeroLevel"), HeroLevel);
		Manager.UserProfileManager.SaveFlags();
	}

	/// <summary>
	/// Switches to a bonus stage for this session only; nothing is saved.
	/// </summary>
	public void LoadPresetUserProfile(int dungeon, int stage) {
		CurrentDungeon = dungeon;
		CurrentStage = stage;
	}

	/// <summary>
	/// Removes every saved value of the slot, so the next load starts from the defaults.
	/// </summary>
	public static void DeleteProfile(string heroKey) {
		foreach (string name in new string[] { "Coins", "Gems", "CurrentDungeon", "CurrentStage", "HeroLevel" }) {
			PlayerPrefs.DeleteKey(heroKey + "." + name);
		}
	}
}
