public class ItemConfiguration : Configuration {
}
