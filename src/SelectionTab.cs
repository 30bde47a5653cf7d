/// <summary>
/// Tabs of the loadout screen; the names complete the "txt_Select" title keys.
/// </summary>
public enum SelectionTab {
	Ally,
	Skill,
	Item,
	PVPItem
}
