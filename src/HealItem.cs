using System.Collections;

/// <summary>
/// Brings the hero back to full Hp at once.
/// </summary>
public class HealItem : Item {
	public override bool TriggerEffect(GameEventType eventType, Hashtable args) {
		Hero hero = Units.SummonedHero;
		hero.Hp = hero.MaxHp;
		DestroyItem();
		return true;
	}
}
