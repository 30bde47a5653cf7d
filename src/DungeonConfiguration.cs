using System.Collections.Generic;

/// <summary>
/// Dungeons keyed "1".."N", each with a child "levelConfig" whose attributes "1".."N" give the
/// global level number of each stage. Extra (bonus) stages carry a child "level_setting" and the
/// attributes "afterLevel" (the regular level they hang off) and "position" ("x,y" on the map).
/// </summary>
public class DungeonConfiguration : Configuration {
	public const string KEY_LEVEL_CONFIG = "levelConfig";
	public const string KEY_LEVEL_SETTING = "level_setting";

	public int GetTotalDungeons() {
		int count = 0;
		foreach (Definition def in Definitions) {
			if (def.ChildObjectMap[KEY_LEVEL_CONFIG] != null) {
				count++;
			}
		}
		return count;
	}

	public int GetTotalStages(int dungeon) {
		Definition def = getDungeonSetting(dungeon);
		return def == null || def.ChildObjectMap[KEY_LEVEL_CONFIG] == null ? 0 : ((Definition)def.ChildObjectMap[KEY_LEVEL_CONFIG]).AttributeMap.Count;
	}

	/// <summary>
	/// The map position of each stage of a dungeon: child "pointPositions", attributes "1".."N" = "x,y".
	/// </summary>
	public Definition GetStagePointDefinition(int dungeon) {
		Definition def = getDungeonSetting(dungeon);
		return def == null ? null : (Definition)def.ChildObjectMap["pointPositions"];
	}

	public Definition getDungeonSetting(int dungeon) {
		return GetDefinitionByInternalKey(dungeon.ToString());
	}

	/// <summary>
	/// The global level number of a stage, or 0 for a dungeon or stage the file does not hold
	/// (such as the bonus dungeon -10).
	/// </summary>
	public int GetStageLevel(int dungeon, int stage) {
		Definition def = getDungeonSetting(dungeon);
		if (def == null || def.ChildObjectMap[KEY_LEVEL_CONFIG] == null) {
			return 0;
		}
		string level = ((Definition)def.ChildObjectMap[KEY_LEVEL_CONFIG]).GetAttributeValue(stage.ToString());
		return level == null ? 0 : int.Parse(level);
	}

	/// <summary>
	/// Each extra stage as (afterLevel, (definition, position)).
	/// </summary>
	public List<KeyValuePair<int, KeyValuePair<Definition, string>>> ExtraStages {
		get {
			List<KeyValuePair<int, KeyValuePair<Definition, string>>> list = new List<KeyValuePair<int, KeyValuePair<Definition, string>>>();
			foreach (Definition def in Definitions) {
				if (def.ChildObjectMap[KEY_LEVEL_SETTING] != null) {
					list.Add(new KeyValuePair<int, KeyValuePair<Definition, string>>(int.Parse(def.GetAttributeValue("afterLevel")),
						new KeyValuePair<Definition, string>(def, def.GetAttributeValue("position"))));
				}
			}
			return list;
		}
	}
}
