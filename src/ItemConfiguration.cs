using System.Collections;

/// <summary>
/// Items: "itemType" BeforeGame (used up when a match starts) or InGame (slot items). A mode flag
/// ("PVE" = "1") marks the modes an item is offered in; in-game items without it are shared.
/// </summary>
public class ItemConfiguration : Configuration {
	public ArrayList BeforeItemList {
		get { return new ArrayList(Definitions.FindAll(def => def.GetAttributeValue("itemType") == "BeforeGame")); }
	}

	public Definition[] GetSharedInGameItemList() {
		return Definitions.FindAll(def => def.GetAttributeValue("itemType") == "InGame" && def.GetAttributeValue("PVE") != "1").ToArray();
	}

	public Definition[] GetPVEInGameItemList() {
		return Definitions.FindAll(def => def.GetAttributeValue("itemType") == "InGame" && def.GetAttributeValue("PVE") == "1").ToArray();
	}
}
