// Stands in for the Standard Assets ImageEffects and Utility namespaces, which UIManager imports but uses no type from.
namespace UnityStandardAssets.ImageEffects
{
    // Placeholder only, so the using directive compiles; src uses no type of this namespace.
    public static class ImageEffectsPlaceholder { }
}

namespace UnityStandardAssets.Utility
{
    // Placeholder only, so the using directive compiles; src uses no type of this namespace.
    public static class UtilityPlaceholder { }
}
