/*
 * Names the resource paths for the DOTween settings and the Sirenix serialization config, plus the
 * default sorting layer id.
 */
namespace k {
    public static class Resources {
        public const string DOTWEEN_SETTINGS = "DOTweenSettings";
        public const string GLOBAL_SERIALIZATION_CONFIG = "Sirenix/GlobalSerializationConfig";
    }

    public static class SortingLayers {
        public const int DEFAULT = 0;
    }
}
