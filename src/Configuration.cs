using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Base of the configuration components under the Manager. The file is parsed on first use, so a
/// configuration answers before its own Awake; every lookup returns the same shared instance.
/// </summary>
public class Configuration : MonoBehaviour {
	public TextAsset configFile;

	private DefinitionParser defParser;
	private Dictionary<string, Definition> definitionMap;

	public DefinitionParser DefParser {
		get {
			Load();
			return defParser;
		}
	}

	private void Load() {
		if (defParser == null) {
			defParser = new DefinitionParser(configFile.text);
			definitionMap = new Dictionary<string, Definition>();
			foreach (Definition def in defParser.Definitions) {
				definitionMap[def.Key] = def;
			}
		}
	}

	/// <summary>
	/// Definitions in file order.
	/// </summary>
	protected List<Definition> Definitions {
		get { return DefParser.Definitions; }
	}

	public Definition GetDefinitionByInternalKey(string key) {
		Definition def;
		Load();
		if (key != null && definitionMap.TryGetValue(key, out def)) {
			return def;
		}
		return null;
	}

	/// <summary>
	/// The row of the given 1-based level, or null when the key or the level is unknown.
	/// </summary>
	public ObjectLevelDefinition GetSpecificLevel(string key, int level) {
		Definition def = GetDefinitionByInternalKey(key);
		if (def == null || level < 1 || level > def.LevelArray.Count) {
			return null;
		}
		return (ObjectLevelDefinition)def.LevelArray[level - 1];
	}

	/// <summary>
	/// Keys of the definitions whose attribute has that value, in file order; all keys for a null
	/// attribute.
	/// </summary>
	public List<string> GetKeys(string attribute, string value) {
		List<string> keys = new List<string>();
		foreach (Definition def in Definitions) {
			if (attribute == null || def.GetAttributeValue(attribute) == value) {
				keys.Add(def.Key);
			}
		}
		return keys;
	}
}
