/*
 * Plain data classes whose public fields describe a tile and are serialized by callers.
 * ResourceCommon holds the shared fields, and each sealed subclass adds its own extension object,
 * created in its constructor, and sets a default type.
 */
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.Tv.App.CoBA.Components.Home
{
    public class ResourceCommon
    {
        public string title = null;
        public string focused_icon = null;
        public string unfocused_icon = null;
        public string type = null;
        public string subtitle = null;
        public bool item_separator = false;
        /// <summary>
        /// Every derived tile carries select_loading_time 20 unless a caller changes it.
        /// </summary>
        public int select_loading_time = 20;
    }

    public sealed class ResourceIconPreview : ResourceCommon
    {
        public ResourceIconPreview()
        {
            // Field initializers run before the constructor body, so the null initializer of
            // extension is replaced and every new instance starts with a non-null extension whose
            // flags are false.
            this.extension = new PreviewExtention();
            this.type = "VPAppsIconView";
        }

        public PreviewExtention extension = null;
        public sealed class PreviewExtention
        {
            public bool dim = false;
            public bool is_lock = false;
        }
    }

    public sealed class ResourceLauncherApps : ResourceCommon
    {
        public ResourceLauncherApps()
        {
            this.extension = new LauncherExtention();
            this.type = "System";
        }

        public LauncherExtention extension = null;
        public sealed class LauncherExtention
        {
            public bool dim = false;
        }
    }

    public sealed class ResourcePreview : ResourceCommon
    {
        public ResourcePreview()
        {
            this.extension = new PreviewExtention();
            this.type = "ImagePreview";
        }

        public PreviewExtention extension = null;
        public sealed class PreviewExtention
        {
            public bool dim = false;
            public bool is_lock = false;
        }
    }
}
