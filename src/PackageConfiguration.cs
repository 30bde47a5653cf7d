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
		return GetPackageList("unitType", BuyUnit.Coins.ToString());
	}

	public ArrayList GetGemPackageList() {
		return GetPackageList("unitType", BuyUnit.Gems.ToString());
	}

	public ArrayList GetPackageListByType(PackageType type) {
		return GetPackageList("type", type.ToString());
	}

	private ArrayList GetPackageList(string attribute, string value) {
		ArrayList list = new ArrayList();
		foreach (string key in GetKeys(attribute, value)) {
			list.Add(GetDefinitionByInternalKey(key));
		}
		return list;
	}
}
