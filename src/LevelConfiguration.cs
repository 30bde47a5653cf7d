public class LevelConfiguration : Configuration {
}
