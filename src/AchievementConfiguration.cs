/// <summary>
/// Adds nothing to Configuration; GameStart loads its file from Config/AchievementConfig.
/// </summary>
public class AchievementConfiguration : Configuration {
}
