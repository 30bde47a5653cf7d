/// <summary>
/// Adds nothing to Configuration; GameStart loads its file from Config/GameConfig.
/// </summary>
public class GameConfiguration : Configuration {
}
