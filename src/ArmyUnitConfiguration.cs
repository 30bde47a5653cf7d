/// <summary>
/// Heroes ("Hero1".."Hero3"), assist heroes and summoned units; "unitType" tells them apart (Hero,
/// AutoHero, SummonUnit, EnemyUnit).
/// </summary>
public class ArmyUnitConfiguration : Configuration {
	/// <summary>
	/// True for an army unit the player summons, not a hero or an assist hero.
	/// </summary>
	public bool IsUnitKey(string key) {
		Definition def = GetDefinitionByInternalKey(key);
		return def != null && def.GetAttributeValue("unitType") == "SummonUnit";
	}
}
