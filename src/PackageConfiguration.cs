/// <summary>
/// In-app packages keyed by store item name: unitType, price ("USD1.99"), quantity, qtyCoins,
/// qtyGems, icon, retentionPeriod.
/// </summary>
public class PackageConfiguration : Configuration {
}
