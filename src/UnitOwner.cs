/// <summary>
/// The side a unit fights on.
/// </summary>
public enum UnitOwner {
	Player,
	Enemy
}
