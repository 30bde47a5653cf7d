/// <summary>
/// Hero skills; "hero" names the hero that owns one. Damage values sit on the level rows under
/// KEY_ATTACK_DAMAGE[i], the matching hit counts on the definition under KEY_ATTACK_HIT_COUNT[i].
/// </summary>
public class SpecialAttackConfiguration : Configuration {
	public string[] KEY_ATTACK_DAMAGE = { "damage1", "damage2", "damage3" };
	public string[] KEY_ATTACK_HIT_COUNT = { "hitCount1", "hitCount2", "hitCount3" };
}
