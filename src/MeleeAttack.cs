/// <summary>
/// A unit's close attack: its animation's DoMeleeDamage event hits every target in range.
/// </summary>
public class MeleeAttack : Action {
	void DoMeleeDamage() {
		ResetCooldown();
		foreach (Unit target in targets.ToArray()) {
			// As with ranged hits, heroes never receive the attack's buffs.
			if (BuffDataList != null && target.UnitType != UnitType.Hero) {
				foreach (BuffData data in BuffDataList) {
					BuffManager.AddBuff(data, target);
				}
			}
			target.DealDamage(power, criticalRate, knockbackDistance);
		}
		AccumulateCombo();
	}
}
