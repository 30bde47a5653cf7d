public class EnvUnitConfiguration : Configuration {
}
