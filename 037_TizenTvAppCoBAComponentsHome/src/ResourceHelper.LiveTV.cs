namespace Tizen.Tv.App.CoBA.Components.Home
{
    public static partial class ResourceHelper
    {
        /// <summary>A live TV image right in the package's resource folder (no sub-folder).</summary>
        public static string GetResourcePathLiveTV(string fileName)
        {
            return GetResourcePathLiveTV(fileName, "");
        }
    }
}
