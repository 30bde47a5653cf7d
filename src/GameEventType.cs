/// <summary>
/// Game events items hook into; item "eventTime" values name them.
/// </summary>
public enum GameEventType {
	GameStart,
	Instant,
	PlayerPressItem
}
