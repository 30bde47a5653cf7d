/// <summary>
/// Type of Ammo's analyzer field, which nothing sets or reads.
/// </summary>
public interface IAmmoAnalyzer {
}
