using System.Collections;
using System.Globalization;

/// <summary>
/// The hero's attacks hit harder for the match, by the item's "affectedValue" factor.
/// </summary>
public class AttackBoostItem : Item {
	public override bool TriggerEffect(GameEventType eventType, Hashtable args) {
		float factor = float.Parse(ItemDef.GetAttributeValue("affectedValue"), CultureInfo.InvariantCulture);
		foreach (Action attack in Units.SummonedHero.GetComponents<Action>()) {
			attack.Power *= factor;
		}
		return true;
	}
}
