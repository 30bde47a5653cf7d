using UnityEngine;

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

	/// <summary>
	/// Gives a spawned unit the stats of the definition's level row (the last row past the top level):
	/// "maxLife" as full Hp, "attackDamage" to its melee attack, "rangeAtkDamage" to its ranged attack.
	/// </summary>
	public Character SetupConfig(Definition def, Character character, int level) {
		ObjectLevelDefinition row = (ObjectLevelDefinition)def.LevelArray[Mathf.Min(level, def.LevelArray.Count) - 1];
		character.MaxHp = float.Parse(row.GetAttributeValue("maxLife"));
		character.Hp = character.MaxHp;
		SetPower(character.GetComponent<MeleeAttack>(), row.GetAttributeValue("attackDamage"));
		SetPower(character.GetComponent<RangedAttack>(), row.GetAttributeValue("rangeAtkDamage"));
		return character;
	}

	private static void SetPower(Action attack, string power) {
		if (attack != null && power != null) {
			attack.Power = float.Parse(power);
		}
	}
}
