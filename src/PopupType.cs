/// <summary>
/// Popup kinds. The value is the prefab id and the leading digits of a ticket. Some callers use
/// raw ids without a member: 4 tutorial dialog, 9 dungeon unlock, 15 banner, 18 package hints.
/// </summary>
public enum PopupType {
	None = 0,
	Message = 1,
	Small = 2,
	Shop = 3,
	Transfer = 5,
	Revive = 6,
	Result = 7,
	Pause = 8,
	DailyReward = 10,
	Upgrade = 11
}
