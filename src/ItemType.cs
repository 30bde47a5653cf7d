/// <summary>
/// Kind of an item, from its "itemType" attribute.
/// </summary>
public enum ItemType {
	BeforeGame,
	InGame
}
