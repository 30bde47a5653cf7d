using System.Collections;

/// <summary>
/// In-app packages keyed by store item name: unitType, price ("USD1.99"), quantity, qtyCoins,
/// qtyGems, icon, retentionPeriod. Coin packages are also sold for gems in the transfer popup,
/// which reads their price as a gem count.
/// </summary>
public class PackageConfiguration : Configuration {
	/// <summary>
	/// Kinds of special package, named by a package's "type" attribute.
	/// </summary>
	public enum PackageType {
		LimitedTime
	}

	public ArrayList GetCoinPackageList() {
		return GetPackageListByUnit(BuyUnit.Coins);
	}

	public ArrayList GetGemPackageList() {
		return GetPackageListByUnit(BuyUnit.Gems);
	}

	public ArrayList GetPackageListByType(PackageType type) {
		ArrayList list = new ArrayList();
		foreach (Definition def in Definitions) {
			if (def.GetAttributeValue("type") == type.ToString()) {
				list.Add(def);
			}
		}
		return list;
	}

	private ArrayList GetPackageListByUnit(BuyUnit unit) {
		ArrayList list = new ArrayList();
		foreach (Definition def in Definitions) {
			if (def.GetAttributeValue("unitType") == unit.ToString()) {
				list.Add(def);
			}
		}
		return list;
	}
}
