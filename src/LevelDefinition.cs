/*
 * Reads a stage definition once into lookup tables. The "level_setting" and "preset" children
 * become string maps, "preset_type" values are parsed into Preset, and consecutive "waveN"
 * children become WaveDefinitions. The getters hand out the live tables, so callers share them and
 * any change shows in this object.
 */
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// One stage of LevelConfiguration: its settings ("name", "desc", ...), its presets ("timeLimit",
/// "killCount" and the preset loadout "hero", "army", "skill" with their Preset kind) and its waves.
/// </summary>
public class LevelDefinition {
	private Dictionary<string, string> levelSetting = new Dictionary<string, string>();
	private Dictionary<string, string> presetSetting = new Dictionary<string, string>();
	private Dictionary<string, Preset> presetType = new Dictionary<string, Preset>();
	private ArrayList waveList = new ArrayList();

	public LevelDefinition(Definition def) {
		Definition = def;
		Fill(levelSetting, (Definition)def.ChildObjectMap["level_setting"]);
		Fill(presetSetting, (Definition)def.ChildObjectMap["preset"]);
		Definition types = (Definition)def.ChildObjectMap["preset_type"];
		if (types != null) {
			foreach (DictionaryEntry entry in types.AttributeMap) {
				// Enum.Parse is case-sensitive here and throws on a value that names no Preset
				// member, which fails the whole constructor.
				presetType[(string)entry.Key] = (Preset)System.Enum.Parse(typeof(Preset), (string)entry.Value);
			}
		}
		// Waves load from wave1 up to the first missing number, so with wave1, wave2 and wave4
		// only two waves load.
		for (int i = 1; def.ChildObjectMap["wave" + i] != null; i++) {
			waveList.Add(new WaveDefinition((Definition)def.ChildObjectMap["wave" + i]));
		}
	}

	public Definition Definition { get; private set; }

	public Dictionary<string, string> LevelSetting {
		get { return levelSetting; }
	}

	public Dictionary<string, string> PresetSetting {
		get { return presetSetting; }
	}

	public Dictionary<string, Preset> PresetType {
		get { return presetType; }
	}

	public ArrayList WaveList {
		get { return waveList; }
	}

	private static void Fill(Dictionary<string, string> map, Definition def) {
		if (def != null) {
			foreach (DictionaryEntry entry in def.AttributeMap) {
				map[(string)entry.Key] = (string)entry.Value;
			}
		}
	}
}
