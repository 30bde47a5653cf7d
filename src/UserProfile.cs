using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The save slot of one hero ("Hero1".."Hero3"), kept in PlayerPrefs under keys prefixed with the
/// hero key. Dungeons and stages are 1-based; dungeon -10 marks a bonus stage, whose preset
/// loadout lives in memory only. Level maps hold the configuration's level rows, with a "-1" row for
/// an entry not owned yet.
/// </summary>
public class UserProfile {
	public const int DEFAULT_COINS = 500;
	public const int DEFAULT_GEMS = 10;
	public const int MAX_SUMMON_SLOTS = 5;
	public const string LOCKED_SLOT = "Lock";
	public const string KEY_MP_GENERATOR = "mpGeneratorLevel";
	public const string KEY_SP_SLOT_LIMIT = "SPSlotLimit";
	public const string KEY_SUMMON_SLOT_LIMIT = "summonSlotLimit";

	private string heroKey;
	private string ingameHeroKey;
	private int lastDungeon;
	private int lastStage;
	private List<int> unlockedDungeons;
	private Dictionary<string, ObjectLevelDefinition> spLevel;
	private Dictionary<string, ObjectLevelDefinition> allAutoHeroLevel;
	private Dictionary<string, ObjectLevelDefinition> allArmyLevel;
	private Dictionary<string, ObjectLevelDefinition> allSupportLevel;
	private Dictionary<string, int> inGameItemQty;
	private Dictionary<string, int> beforeGameItemQty;
	private List<List<string>> slotItemKey;

	public UserProfile(string heroKey) {
		this.heroKey = heroKey;
		Load();
	}

	/// <summary>
	/// Reads the saved slot into this instance; missing values get their starting ones.
	/// </summary>
	public void Load() {
		ingameHeroKey = heroKey;
		Coins = PlayerPrefs.GetInt(PrefKey("Coins"), DEFAULT_COINS);
		Gems = PlayerPrefs.GetInt(PrefKey("Gems"), DEFAULT_GEMS);
		CurrentDungeon = PlayerPrefs.GetInt(PrefKey("CurrentDungeon"), 1);
		CurrentStage = PlayerPrefs.GetInt(PrefKey("CurrentStage"), 1);
		HeroLevel = PlayerPrefs.GetInt(PrefKey("HeroLevel"), 1);
		lastDungeon = PlayerPrefs.GetInt(PrefKey("LastDungeon"), 1);
		lastStage = PlayerPrefs.GetInt(PrefKey("LastStage"), 1);
		LastMapPoint = PlayerPrefs.GetInt(PrefKey("LastMapPoint"), 0);
		UnlockNotificationDungeon = PlayerPrefs.GetInt(PrefKey("UnlockNotificationDungeon"), 0);
		unlockedDungeons = new List<int>();
		foreach (string id in ReadList("UnlockedDungeons")) {
			unlockedDungeons.Add(int.Parse(id));
		}

		spLevel = ReadLevels("SPLevel", Manager.SpConfig, Manager.SpConfig.GetKeys("hero", heroKey), -1);
		allAutoHeroLevel = ReadLevels("AllAutoHeroLevel", Manager.ArmyUnitConfig, Manager.ArmyUnitConfig.GetKeys("unitType", "AutoHero"), -1);
		allArmyLevel = ReadLevels("AllArmyLevel", Manager.ArmyUnitConfig, Manager.ArmyUnitConfig.GetKeys("unitType", "SummonUnit"), -1);
		foreach (KeyValuePair<string, ObjectLevelDefinition> env in ReadLevels("EnvUnitLevel", Manager.EnvUnitConfig, Manager.EnvUnitConfig.GetKeys(null, null), 1)) {
			allArmyLevel[env.Key] = env.Value;
		}
		allSupportLevel = ReadLevels("AllSupportLevel", Manager.GameConfig, Manager.GameConfig.GetKeys("unitType", "Support"), 1);

		inGameItemQty = ReadCounts("InGameItemQty", Manager.ItemConfig.GetKeys("itemType", "InGame"), 0);
		beforeGameItemQty = ReadCounts("BeforeGameItemQty", Manager.ItemConfig.GetKeys("itemType", "BeforeGame"), 0);
		SelectedArmy = ReadList("SelectedArmy");
		SelectedSP = ReadList("SelectedSP");
		ActivatedItem = ReadList("ActivatedItem");
		slotItemKey = new List<List<string>>();
		string slots = PlayerPrefs.GetString(PrefKey("SlotItemKey"), string.Join(",", Manager.ItemConfig.GetKeys("itemType", "InGame").ToArray()));
		foreach (string slot in slots.Split('|')) {
			slotItemKey.Add(Split(slot));
		}
	}

	public string HeroKey {
		get { return heroKey; }
	}

	/// <summary>
	/// The hero played in battle: the slot's own, or the one a bonus stage presets.
	/// </summary>
	public string IngameHeroKey {
		get { return ingameHeroKey; }
	}

	public int HeroLevel { get; set; }

	public int Coins { get; set; }

	public int Gems { get; set; }

	public int CurrentDungeon { get; set; }

	public int CurrentStage { get; set; }

	public int LastMapPoint { get; set; }

	public int UnlockNotificationDungeon { get; set; }

	public GamePlayMode GameMode {
		get { return CurrentDungeon == -10 ? GamePlayMode.Dungeon : GamePlayMode.PVE; }
	}

	public Dictionary<string, ObjectLevelDefinition> SPLevel {
		get { return spLevel; }
	}

	public Dictionary<string, ObjectLevelDefinition> AllAutoHeroLevel {
		get { return allAutoHeroLevel; }
	}

	/// <summary>
	/// Army units and environment units.
	/// </summary>
	public Dictionary<string, ObjectLevelDefinition> AllArmyLevel {
		get { return allArmyLevel; }
	}

	public Dictionary<string, ObjectLevelDefinition> AllSupportLevel {
		get { return allSupportLevel; }
	}

	public Dictionary<string, int> InGameItemQty {
		get { return inGameItemQty; }
	}

	public Dictionary<string, int> BeforeGameItemQty {
		get { return beforeGameItemQty; }
	}

	public List<string> SelectedArmy { get; set; }

	public List<string> SelectedSP { get; set; }

	public List<string> ActivatedItem { get; set; }

	/// <summary>
	/// The summon buttons of a battle: the selected army, the remaining buttons locked.
	/// </summary>
	public List<string> SelectedSummonArmy {
		get {
			List<string> summons = new List<string>(SelectedArmy);
			while (summons.Count < MAX_SUMMON_SLOTS) {
				summons.Add(LOCKED_SLOT);
			}
			return summons;
		}
	}

	/// <summary>
	/// Item keys of the in-game item slots; the first set is the one used.
	/// </summary>
	public List<List<string>> SlotItemKey {
		get { return slotItemKey; }
	}

	/// <summary>
	/// Summon slots in the selection screen, from the "summonSlotLimit" support level.
	/// </summary>
	public int SummonLimit {
		get { return int.Parse(allSupportLevel[KEY_SUMMON_SLOT_LIMIT].GetAttributeValue("limit")); }
	}

	public int SpSlotLimit {
		get { return int.Parse(allSupportLevel[KEY_SP_SLOT_LIMIT].GetAttributeValue("limit")); }
	}

	/// <summary>
	/// The MP generator level, one-based.
	/// </summary>
	public int MPLevel {
		get { return int.Parse(allSupportLevel[KEY_MP_GENERATOR].LevelNum); }
	}

	/// <summary>
	/// The global level number of the furthest stage reached.
	/// </summary>
	public int LevelProgress {
		get { return Manager.DungeonConfig.GetStageLevel(lastDungeon, lastStage); }
	}

	public int GetLastDungeon() {
		return lastDungeon;
	}

	/// <summary>
	/// The furthest stage reached in a dungeon: all of an earlier one, none of a later one.
	/// </summary>
	public int GetLastStage(int dungeon) {
		if (dungeon < lastDungeon) {
			return Manager.DungeonConfig.GetTotalStages(dungeon);
		}
		return dungeon == lastDungeon ? lastStage : 0;
	}

	public bool IsDungeonUnlocked(int dungeonId) {
		return dungeonId <= lastDungeon || unlockedDungeons.Contains(dungeonId);
	}

	public void UnlockDungeon(int dungeonId) {
		if (!unlockedDungeons.Contains(dungeonId)) {
			unlockedDungeons.Add(dungeonId);
		}
	}

	/// <summary>
	/// True when the current stage was cleared before.
	/// </summary>
	public bool IsReplay() {
		return CurrentDungeon != -10 && (CurrentDungeon < lastDungeon || (CurrentDungeon == lastDungeon && CurrentStage < lastStage));
	}

	/// <summary>
	/// After a win on the furthest stage, the next stage is reached; past a dungeon's last stage
	/// the next dungeon begins.
	/// </summary>
	public void Advance() {
		if (CurrentDungeon != lastDungeon || CurrentStage != lastStage) {
			return;
		}
		if (lastStage < Manager.DungeonConfig.GetTotalStages(lastDungeon)) {
			lastStage++;
		} else if (lastDungeon < Manager.DungeonConfig.GetTotalDungeons()) {
			lastDungeon++;
			lastStage = 1;
		}
	}

	/// <summary>
	/// The level row of an entry in the map that matches the configuration, or of the hero.
	/// </summary>
	public ObjectLevelDefinition GetCurrentLevel(Configuration config, string key) {
		if (config is ArmyUnitConfiguration && key == heroKey) {
			return config.GetSpecificLevel(key, HeroLevel) ?? new ObjectLevelDefinition(HeroLevel.ToString());
		}
		Dictionary<string, ObjectLevelDefinition> map = GetLevelMap(config, key);
		return map != null && map.ContainsKey(key) ? map[key] : null;
	}

	/// <summary>
	/// Stores a new level for an entry: the configuration's row, or a "-1" row.
	/// </summary>
	public void SetLevel(Configuration config, string key, int level) {
		if (config is ArmyUnitConfiguration && key == heroKey) {
			HeroLevel = level;
			return;
		}
		GetLevelMap(config, key)[key] = config.GetSpecificLevel(key, level) ?? new ObjectLevelDefinition(level.ToString());
	}

	private Dictionary<string, ObjectLevelDefinition> GetLevelMap(Configuration config, string key) {
		if (config is SpecialAttackConfiguration) {
			return spLevel;
		} else if (config is GameConfiguration) {
			return allSupportLevel;
		} else if (config is ArmyUnitConfiguration && allAutoHeroLevel.ContainsKey(key)) {
			return allAutoHeroLevel;
		} else if (config is ArmyUnitConfiguration || config is EnvUnitConfiguration) {
			return allArmyLevel;
		}
		return null;
	}

	/// <summary>
	/// Loads the preset loadout of a bonus stage in memory; the saved progress is left alone.
	/// </summary>
	public void LoadPresetUserProfile(int dungeon, int stage) {
		CurrentDungeon = dungeon;
		CurrentStage = stage;
		LevelDefinition level = Manager.LevelConfig.GetLevel(dungeon, stage);
		if (level == null) {
			return;
		}
		string value;
		if (level.PresetType.ContainsKey("hero") && level.PresetType["hero"] == Preset.RandomSelect) {
			ingameHeroKey = "Hero" + Random.Range(1, 4);
		} else if (level.PresetSetting.TryGetValue("hero", out value)) {
			ingameHeroKey = value;
		}
		if (level.PresetSetting.TryGetValue("army", out value)) {
			SelectedArmy = Split(value);
		}
		if (level.PresetSetting.TryGetValue("skill", out value)) {
			SelectedSP = Split(value);
		}
	}

	private string PrefKey(string name) {
		return heroKey + "." + name;
	}

	/// <summary>
	/// Writes the whole slot, with the manager's tutorial and opening flags.
	/// </summary>
	public void SaveUserProfile() {
		SaveCoinsGem();
		PlayerPrefs.SetInt(PrefKey("CurrentDungeon"), CurrentDungeon);
		PlayerPrefs.SetInt(PrefKey("CurrentStage"), CurrentStage);
		PlayerPrefs.SetInt(PrefKey("HeroLevel"), HeroLevel);
		PlayerPrefs.SetInt(PrefKey("LastDungeon"), lastDungeon);
		PlayerPrefs.SetInt(PrefKey("LastStage"), lastStage);
		PlayerPrefs.SetInt(PrefKey("LastMapPoint"), LastMapPoint);
		PlayerPrefs.SetInt(PrefKey("UnlockNotificationDungeon"), UnlockNotificationDungeon);
		PlayerPrefs.SetString(PrefKey("UnlockedDungeons"), string.Join(",", unlockedDungeons.ConvertAll(id => id.ToString()).ToArray()));
		WriteLevels("SPLevel", spLevel, null);
		WriteLevels("AllAutoHeroLevel", allAutoHeroLevel, null);
		WriteLevels("AllArmyLevel", allArmyLevel, false);
		WriteLevels("EnvUnitLevel", allArmyLevel, true);
		WriteLevels("AllSupportLevel", allSupportLevel, null);
		SaveSelectedArmy();
		SaveSelectedSP();
		SaveUsedItem();
		SaveInGameQty();
		SaveBeforeGameItemQty();
		SaveSlotItemKey();
		Manager.UserProfileManager.SaveFlags();
	}

	public void SaveCoinsGem() {
		PlayerPrefs.SetInt(PrefKey("Coins"), Coins);
		PlayerPrefs.SetInt(PrefKey("Gems"), Gems);
	}

	public void SaveSelectedArmy() {
		PlayerPrefs.SetString(PrefKey("SelectedArmy"), string.Join(",", SelectedArmy.ToArray()));
	}

	public void SaveSelectedSP() {
		PlayerPrefs.SetString(PrefKey("SelectedSP"), string.Join(",", SelectedSP.ToArray()));
	}

	public void SaveUsedItem() {
		PlayerPrefs.SetString(PrefKey("ActivatedItem"), string.Join(",", ActivatedItem.ToArray()));
	}

	public void SaveInGameQty() {
		WriteCounts("InGameItemQty", inGameItemQty);
	}

	public void SaveBeforeGameItemQty() {
		WriteCounts("BeforeGameItemQty", beforeGameItemQty);
	}

	public void SaveSlotItemKey() {
		PlayerPrefs.SetString(PrefKey("SlotItemKey"), string.Join("|", slotItemKey.ConvertAll(slot => string.Join(",", slot.ToArray())).ToArray()));
	}

	/// <summary>
	/// Removes every saved value of the slot, so the next load starts from the defaults.
	/// </summary>
	public static void DeleteProfile(string heroKey) {
		foreach (string name in new string[] { "Coins", "Gems", "CurrentDungeon", "CurrentStage", "HeroLevel", "LastDungeon", "LastStage", "LastMapPoint",
			"UnlockNotificationDungeon", "UnlockedDungeons", "SPLevel", "AllAutoHeroLevel", "AllArmyLevel", "EnvUnitLevel", "AllSupportLevel",
			"InGameItemQty", "BeforeGameItemQty", "SelectedArmy", "SelectedSP", "ActivatedItem", "SlotItemKey" }) {
			PlayerPrefs.DeleteKey(heroKey + "." + name);
		}
	}

	private static List<string> Split(string text) {
		return new List<string>(text.Split(new char[] { ',' }, System.StringSplitOptions.RemoveEmptyEntries));
	}

	private List<string> ReadList(string name) {
		return Split(PlayerPrefs.GetString(PrefKey(name), string.Empty));
	}

	/// <summary>
	/// Saved "key:level" pairs over the given keys at their starting level, as level rows.
	/// </summary>
	private Dictionary<string, ObjectLevelDefinition> ReadLevels(string name, Configuration config, List<string> keys, int startLevel) {
		Dictionary<string, ObjectLevelDefinition> map = new Dictionary<string, ObjectLevelDefinition>();
		foreach (KeyValuePair<string, int> level in ReadCounts(name, keys, startLevel)) {
			map[level.Key] = config.GetSpecificLevel(level.Key, level.Value) ?? new ObjectLevelDefinition(level.Value.ToString());
		}
		return map;
	}

	/// <summary>
	/// Writes a level map; envUnits picks the environment units or the others out of the army map.
	/// </summary>
	private void WriteLevels(string name, Dictionary<string, ObjectLevelDefinition> map, bool? envUnits) {
		Dictionary<string, int> levels = new Dictionary<string, int>();
		foreach (KeyValuePair<string, ObjectLevelDefinition> level in map) {
			if (envUnits == null || envUnits.Value == (Manager.EnvUnitConfig.GetDefinitionByInternalKey(level.Key) != null)) {
				levels[level.Key] = int.Parse(level.Value.LevelNum);
			}
		}
		WriteCounts(name, levels);
	}

	/// <summary>
	/// Saved "key:n" pairs over the given keys, which start at startValue.
	/// </summary>
	private Dictionary<string, int> ReadCounts(string name, List<string> keys, int startValue) {
		Dictionary<string, int> counts = new Dictionary<string, int>();
		foreach (string key in keys) {
			counts[key] = startValue;
		}
		foreach (string pair in ReadList(name)) {
			string[] parts = pair.Split(':');
			counts[parts[0]] = int.Parse(parts[1]);
		}
		return counts;
	}

	private void WriteCounts(string name, Dictionary<string, int> counts) {
		List<string> pairs = new List<string>();
		foreach (KeyValuePair<string, int> count in counts) {
			pairs.Add(count.Key + ":" + count.Value);
		}
		PlayerPrefs.SetString(PrefKey(name), string.Join(",", pairs.ToArray()));
	}
}
