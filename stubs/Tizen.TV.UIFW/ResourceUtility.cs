// Stand-in for the TV platform's Tizen.TV.UIFW.UIConfig.ResourceUtility: the paths of an app's images and of
// the platform's common images. Apps live under the folder named by TV_APPS_ROOT (default: "apps" beside the
// program), each as <root>/<appId>/res/images/...; common images under <root>/common/res/images/...
using System;
using System.IO;

namespace Tizen.TV.UIFW.UIConfig
{
    public static class ResourceUtility
    {
        public enum Resolutions
        {
            Resolution1920,
            Resolution1280,
        }

        public enum ResourceSizes
        {
            Normal,
            PRINCIPLE_FLUX,
        }

        public static bool IsFlux { get; set; }
        public static bool IsHighContrast { get; set; }
        public static bool IsHighDimension { get; set; }
        public static Resolutions Resolution { get; set; } = Resolutions.Resolution1920;

        private static string Root => Environment.GetEnvironmentVariable("TV_APPS_ROOT") ?? Path.Combine(AppContext.BaseDirectory, "apps");

        private static string ImageFolder(string owner, ResourceSizes size)
        {
            string folder = Path.Combine(Root, owner, "res", "images");
            if (size == ResourceSizes.PRINCIPLE_FLUX)
            {
                folder = Path.Combine(folder, "flux");
            }
            if (IsHighContrast)
            {
                folder = Path.Combine(folder, "hc");
            }
            return folder;
        }

        public static string GetResourcePath(string appId, string fileName)
        {
            return Path.Combine(ImageFolder(appId, ResourceSizes.Normal), fileName ?? string.Empty);
        }

        public static string GetCommonResourcePath(string fileName)
        {
            return GetCommonResourcePath(fileName, IsFlux ? ResourceSizes.PRINCIPLE_FLUX : ResourceSizes.Normal);
        }

        public static string GetCommonResourcePath(string fileName, ResourceSizes size)
        {
            return Path.Combine(ImageFolder("common", size), fileName ?? string.Empty);
        }

        public static string GetCommonServiceResourcePath(string serviceTag, string iconName)
        {
            return Path.Combine(ImageFolder("common", ResourceSizes.Normal), "service", serviceTag ?? string.Empty, iconName ?? string.Empty);
        }
    }
}
