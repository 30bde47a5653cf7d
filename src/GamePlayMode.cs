/// <summary>
/// Game mode of a profile; the names are also item attribute keys. Dungeon is a bonus stage.
/// </summary>
public enum GamePlayMode {
	PVE,
	PVP,
	Dungeon
}
