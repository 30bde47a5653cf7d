using System.Collections;

/// <summary>
/// One enemy wave of a stage: "army" lists the unit keys it sends, in order.
/// </summary>
public class WaveDefinition {
	private ArrayList armyList = new ArrayList();

	public WaveDefinition(Definition def) {
		Definition = def;
		string army = def.GetAttributeValue("army");
		if (!string.IsNullOrEmpty(army)) {
			armyList.AddRange(army.Split(','));
		}
	}

	public Definition Definition { get; private set; }

	public ArrayList ArmyList {
		get { return armyList; }
	}
}
