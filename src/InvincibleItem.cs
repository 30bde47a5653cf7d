using System.Collections;

/// <summary>
/// Keeps the hero from harm for the item's "affectedDuration" seconds.
/// </summary>
public class InvincibleItem : Item {
	public override bool TriggerEffect(GameEventType eventType, Hashtable args) {
		BuffData buffData = new BuffData();
		buffData.id = BuffManager.ARMOR;
		buffData.value = 100000;
		buffData.visualEffectName = "Invulnerable";
		buffData.length = float.Parse(ItemDef.GetAttributeValue("affectedDuration"));
		Units.SummonedHero.gameObject.AddComponent<InvincibleBuff>().AddBuff(buffData);
		DestroyItem();
		return true;
	}
}
