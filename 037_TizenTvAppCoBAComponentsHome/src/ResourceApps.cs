/*
 * Turns enum keys for the apps tile into localized strings and a JSON description of the launcher
 * tile. Text and Data switch on an enum and, for any unmatched value, log it and return an empty
 * string. LauncherData builds a ResourceLauncherApps, fills its title from ResourceHelper and its
 * icons from GetLauncherImagePath, and serializes it with JsonMap. The two PreviewData overloads
 * build image-preview JSON in the same way.
 */
using System.IO;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.UIFW.UIConfig;

namespace Tizen.Tv.App.CoBA.Components.Home
{
    public class ResourceApps : ResourceCommon
    {
        public enum UIType
        {
            LAUNCHER,
            // 009: the apps tile of the launcher row.
            APPLIST_AppsLauncher = LAUNCHER,
        }

        public enum TextType
        {
            UpdateingTryAgain,
            OK,
            // 009: the apps store cannot be opened yet.
            SourceServiceNotReady,
        }

        public static string Text(TextType type)
        {
            switch (type)
            {
                case TextType.UpdateingTryAgain:
                    return ResourceHelper.Text("COM_TV_SID_SMART_HUB_UPDATED_TRY_AGAIN_LATER_KR_SMARTHUB");
                case TextType.OK:
                    return ResourceHelper.Text("COM_SID_OK");
                case TextType.SourceServiceNotReady:
                    return ResourceHelper.Text("TV_SID_HOME_SERVICE_NOT_READY_TRY_AGAIN_LATER");
            }
            FSLogger.DebugC("Wrong type !!! : %s1", FSLogger.GetEnumName(type));
            return "";
        }

        /// <summary>
        /// Only LAUNCHER produces data; any other value is logged and yields an empty string, not
        /// null.
        /// </summary>
        public static string Data(UIType type, int highContrast = 0)
        {
            switch (type)
            {
                case UIType.LAUNCHER:
                    return LauncherData();
            }
            FSLogger.DebugC("Wrong type !!! : %s1", FSLogger.GetEnumName(type));
            return "";
        }

        public static string GetAppsTitle()
        {
            return ResourceHelper.Text("TV_SID_NON_APPS_PANEL");
        }

        static private string LauncherData()
        {
            ResourceLauncherApps uiData = new ResourceLauncherApps();
            // Overwrites the "System" type that the ResourceLauncherApps constructor sets.
            uiData.type = "WebAppLauncher";
            uiData.title = ResourceHelper.Text("TV_SID_NON_APPS_PANEL");
            // One path serves both focus states, so the tile icon looks the same focused and
            // unfocused.
            string imagePath = GetLauncherImagePath();
            uiData.focused_icon = imagePath;
            uiData.unfocused_icon = imagePath;

            return JsonMap.Serialize(uiData);
        }

        public static string GetLauncherImagePath()
        {
            string imagePath = "";
            try
            {
                // Lite builds get the webp asset and others the svg, both looked up in this
                // package's resources.
                if (FSSystemProperty.IsTizenLite)
                {
                    imagePath = ResourceUtility.GetResourcePath(ResourceHelper.PACKAGE_ID, "home_i_icon_apps.webp");
                }
                else
                {
                    imagePath = ResourceUtility.GetResourcePath(ResourceHelper.PACKAGE_ID, "home_i_icon_apps.svg");
                }
                // A missing file is only logged; the path is still returned to the caller.
                if (!File.Exists(imagePath))
                {
                    FSLogger.ErrorC("No image in %s1", imagePath);
                }
            }
            catch (global::System.Exception e)
            {
                // Any lookup failure resets the path to an empty string, so callers get "" rather
                // than an exception.
                FSLogger.ErrorC("Exception: %s1", e.Message);
                imagePath = "";
            }
            FSLogger.DebugC("IMAGE PATH: %s1", imagePath);
            return imagePath;
        }

        static private string PreviewData(ResourcePreview uiData)
        {
            // Keeps a caller-set type and replaces only an empty string with ImagePreview; a null
            // type is not equal to "" and passes through unchanged.
            uiData.type = uiData.type == "" ? "ImagePreview" : uiData.type;
            FSLogger.DebugC("uiData.focused_icon:%s1", uiData.focused_icon);

            return JsonMap.Serialize(uiData);
        }

        static private string PreviewData(string previewId)
        {
            ResourcePreview uiData = new ResourcePreview();
            uiData.type = "ImagePreview";
            // The icon path is built by concatenation: previewId abc gives
            // /opt/share/webappservice/apps_icon/FirstScreen/abc/250x250.png.
            uiData.focused_icon = "/opt/share/webappservice/apps_icon/FirstScreen/" + previewId + "/250x250.png";

            return JsonMap.Serialize(uiData);
        }
    }
}
