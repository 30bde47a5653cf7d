public class SpecialAttackConfiguration : Configuration {
}
