/// <summary>
/// Raised by a unit about itself (death, before death).
/// </summary>
public delegate void UnitEventHandler(object sender);
