/// <summary>
/// Logical scenes; SceneManager maps each to its Unity scene name.
/// </summary>
public enum Scene {
	Title = 0,
	MapSelection,
	UserProfile,
	UpgradeMenu,
	SelectionMenu,
	PlayGame,
	Loading,
	Tutorial,
	Opening,
	OP_Hero1,
	OP_Hero2,
	OP_Hero3,
	Lobby,
	Ending,
	Option
}
