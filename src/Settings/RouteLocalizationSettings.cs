/*
 * Process-wide flags read by the convention, set by AddRouteLocalization.
 */
namespace GarmeLia.Settings
{
    internal static class RouteLocalizationSettings
    {
        public static bool Debug = false;
        public static bool AddCultureAsRoutePrefix = true;
    }
}
