/// <summary>
/// The languages the game names; ENGLISH is its only value.
/// </summary>
public enum GameLanguage {
	ENGLISH
}
