/// <summary>
/// A unit's close attack.
/// </summary>
public class MeleeAttack : Action {
}
