/// <summary>
/// Raised by the UnitManager whenever the outcome of the battle may have changed.
/// </summary>
public delegate void WinLoseHandler(object sender);
