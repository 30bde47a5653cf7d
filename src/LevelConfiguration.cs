/// <summary>
/// Stages keyed by their global level number ("1", "2", ...) and bonus stages keyed "bonus_N"; each
/// has the children "level_setting", "preset", "preset_type" and "wave1".."waveN".
/// </summary>
public class LevelConfiguration : Configuration {
	public const string BONUS_PREFIX = "bonus_";

	/// <summary>
	/// The stage of a dungeon, or bonus stage N of dungeon -10; null when unknown.
	/// </summary>
	public LevelDefinition GetLevel(int dungeon, int stage) {
		Definition def = GetDefinitionByInternalKey(dungeon == -10 ? BONUS_PREFIX + stage : Manager.DungeonConfig.GetStageLevel(dungeon, stage).ToString());
		return def == null ? null : new LevelDefinition(def);
	}

	public Definition GetLevelSetting(int dungeon, int stage) {
		LevelDefinition level = GetLevel(dungeon, stage);
		return level == null ? null : (Definition)level.Definition.ChildObjectMap["level_setting"];
	}

	public bool IsBonusStage(string key) {
		return key != null && key.StartsWith(BONUS_PREFIX);
	}
}
