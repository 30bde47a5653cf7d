/// <summary>
/// Keys of the arguments an item's effect is triggered with.
/// </summary>
public enum ItemArgsKey {
	EventSender
}
