/*
 * Holds one file-name constant, KitManifest.xml, for code inside this assembly.
 */
namespace Legal.Guardian.AppUpdate
{
    internal static class AppUpdaterConstants
    {
        public const string KITMANIFEST_FILENAME = "KitManifest.xml";
    }
}
