/*
 * Holds string constants naming launcher tile types.
 */
namespace Tizen.Tv.App.CoBA.Components.Home
{
    class LauncherType
    {
        // normal tile type
        internal static readonly string Media = "Media";
    }
}
