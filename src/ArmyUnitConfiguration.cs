public class ArmyUnitConfiguration : Configuration {
}
