/// <summary>
/// Adds no members to Configuration; every lookup goes through the base class.
/// </summary>
public class TutorialConfiguration : Configuration {
}
