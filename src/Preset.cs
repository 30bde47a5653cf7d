/// <summary>
/// How a stage presets a part of the loadout ("hero", "army", "skill").
/// </summary>
public enum Preset {
	None,
	Value,
	Config,
	RandomSelect
}
