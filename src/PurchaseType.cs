/// <summary>
/// Category of an upgrade row; the names appear in analytics events and row names.
/// </summary>
public enum PurchaseType {
	Hero,
	SpecialSkill,
	AutoHero,
	Unit,
	Base,
	Support,
	Item
}
