/// <summary>
/// Kind of a battle unit, set on its prefab.
/// </summary>
public enum UnitType {
	Hero,
	PlayerUnit,
	EnemyUnit,
	Boss,
	Tower,
	Misc
}
