/// <summary>
/// Adds nothing to Configuration; GameStart loads its file from Config/GiftConfig.
/// </summary>
public class GiftConfiguration : Configuration {
}
