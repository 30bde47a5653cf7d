/// <summary>
/// Currency of a price or package; the names match the "buyUnit" and "unitType" data values.
/// </summary>
public enum BuyUnit {
	Coins = 0,
	Gems,
	Both
}
