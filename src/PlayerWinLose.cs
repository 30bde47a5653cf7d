/// <summary>
/// Outcome of a battle; Normal while it is undecided.
/// </summary>
public enum PlayerWinLose {
	Normal,
	Win,
	Lose,
	Draw
}
