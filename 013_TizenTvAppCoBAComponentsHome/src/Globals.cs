using System;
using System.Collections.Generic;
using System.Globalization;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Core.Util;
using SourceType = Tizen.TV.Service.CoBA.Core.Manager.SourceType;

namespace Tizen.Tv.App.CoBA.Components.Home
{
    /// <summary>
    /// The source package's own constants and tables (this DLL's copy of Globals; the home DLLs 009 and 037 each
    /// ship another). Class ids are the source layer's ("s/source.layer.&lt;kind&gt;", as Core's SourceIDConverter
    /// names them); a source tile's id is its class id and the source id ("s/source.layer.hdmi@HDMI1").
    /// </summary>
    public static class Globals
    {
        public static readonly string PACKAGE_ID = "com.quavilor.tv.coba.newhome";

        private static string basePath = null;

        public static string BASE_PATH
        {
            get
            {
                if (basePath == null)
                {
                    basePath = PackageManagerAgent.GetInstance().Path(PACKAGE_ID);
                }
                return basePath;
            }
        }

        public static readonly string SHARED_LIB_PATH = BASE_PATH + "/shared/res/";
        public static readonly string HOME_COMMON_DLL = "HomeCommon.dll";
        public static readonly string RESOURCE_LOGIC_DLL = "ResourceHome.dll";
        public static readonly string TEXT_RESOURCE_DLL = "TextResourceHome.dll";

        /// <summary>Which tuner the TV tile stands for: the broadcast tuner, the TV Plus service, or both.</summary>
        [Flags]
        public enum TVType
        {
            None = 0,
            TV = 1,
            TVPlus = 2,
            Both = TV | TVPlus,
        }

        public static readonly string CLASS_ID_SOURCE = "s/source";
        public static readonly string CLASS_ID_SOURCE_LAYER = "s/source.layer";
        public static readonly string CLASS_ID_TV = "s/source.layer.tv";
        public static readonly string LIVETV_CLASSID = "s/livetv";
        /// <summary>Instance ids of the two TV tiles: the tuner and TV Plus.</summary>
        public static readonly string TV_TV = "TV";
        public static readonly string TV_TVPLUS = "TVPLUS";

        /// <summary>Source tiles that other packages add to the source layer.</summary>
        public static readonly string CLASS_ID_EXTERNAL_MLED_MULTIVIEW = "s/source.layer.mled_multiview";
        public static readonly string CLASS_ID_EXTERNAL_REMOTE_KEY_GUIDE = "s/source.layer.remote_key_guide";
        public static readonly string CLASS_ID_EXTERNAL_TV_TO_LUXO = "s/source.layer.tv_to_luxo";
        public static readonly string CLASS_ID_EXTERNAL_TV_TO_LUXO_DEVICE_LIST = "s/source.layer.tv_to_luxo.device_list";
        public static readonly string VCONF_KEY_TV_TO_LUXO_INSTANCEID_LIST = "db/eden/tv_to_luxo/instanceid_list";

        public static readonly string APP_ID_MULTISCREEN = "com.quavilor.tv.multiscreen";
        /// <summary>Features a layer takes on by naming them in its instance id, joined by '+' ("mslayer+noapp").</summary>
        public static readonly string SUPPORT_FEATURE_MULTISCREEN_LAYER = "mslayer";
        public static readonly string SUPPORT_FEATURE_TVPLUS = "tvplus";
        public static readonly string SUPPORT_FEATURE_NOAPP = "noapp";

        public static readonly string HOTPLUG_POSTFIX = Tizen.TV.Service.CoBA.Core.Manager.Globals.HOTPLUG_POSTFIX;
        public static readonly string EXCEPTION_NON_EXIST_SOURCE_ID = "Non-existent source id";

        /// <summary>The add-to-home request the category app receives (as Core's CategoryManager sends it).</summary>
        public static readonly string ADDTOHOME_TYPE = "addToHomeType";
        public static readonly string ADDTOHOME_TYPE_SOURCE = "source";
        public static readonly string ADDTOHOME_ID = "addToHomeId";
        public static readonly string ADDTOHOME_FROM = "addToHomeFrom";
        public static readonly int ADDTOHOME_RETRY_COUNT = 3;

        private static string Layer(string kind) => CLASS_ID_SOURCE_LAYER + "." + kind;

        /// <summary>The sort key of a source tile by its type: the class id of its kind.</summary>
        public static readonly Dictionary<SourceType, string> classIDRefTable = BuildClassIDRefTable();

        /// <summary>Kinds whose tiles sort by their own id (each HDMI port has its place), not by their kind.</summary>
        public static readonly List<string> checkOrderByIDRefTable = new List<string> { Layer("hdmi") };

        /// <summary>Order of the source tiles: the sort keys of classIDRefTable and the tiles sorted by id.</summary>
        public static readonly List<string> orderingRefTable = new List<string>
        {
            CLASS_ID_TV,
            Component.ComponentID(CLASS_ID_TV, TV_TVPLUS),
            Component.ComponentID(Layer("hdmi"), "HDMI1"),
            Component.ComponentID(Layer("hdmi"), "HDMI2"),
            Component.ComponentID(Layer("hdmi"), "HDMI3"),
            Component.ComponentID(Layer("hdmi"), "HDMI4"),
            Component.ComponentID(Layer("hdmi"), "HDMI5"),
            Component.ComponentID(Layer("hdmi"), "HDMI6"),
            Component.ComponentID(Layer("hdmi"), "HDMI7"),
            Component.ComponentID(Layer("hdmi"), "HDMI8"),
            Layer("av"),
            Layer("comp"),
            Layer("dvi"),
            Layer("displayport"),
            Layer("usb_c"),
            Layer("sdi"),
            Layer("hdbt"),
            Layer("ops"),
            Layer("usb"),
            Layer("usbcam"),
            Layer("dlna"),
            Layer("ptp"),
            Layer("rvu"),
            Layer("widi"),
        };

        /// <summary>Tiles that an app plays (not an input of the TV): left out of layers without app tiles.</summary>
        public static readonly List<string> appClassIDRefTable = new List<string> { Layer("usb"), Layer("dlna"), Layer("ptp"), Layer("rvu"), Layer("widi") };

        /// <summary>Sources that other layers show (storage sharing, the default layer).</summary>
        public static readonly List<string> otherSourceList = new List<string> { "s/storage.tile", Layer("connectionguide"), Layer("universalremote"), Layer("remoteworkspace") };

        /// <summary>Tiles that are no input to switch to: the source key skips them.</summary>
        public static readonly List<string> autoSourceChangeNotSupportedList = new List<string>
        {
            Layer("connectionguide"),
            Layer("universalremote"),
            Layer("remoteworkspace"),
            CLASS_ID_EXTERNAL_MLED_MULTIVIEW,
            CLASS_ID_EXTERNAL_REMOTE_KEY_GUIDE,
            CLASS_ID_EXTERNAL_TV_TO_LUXO,
            CLASS_ID_EXTERNAL_TV_TO_LUXO_DEVICE_LIST,
        };

        /// <summary>Network sources: selecting one first asks for the disclaimer.</summary>
        public static readonly List<string> needToCheckDisclaimerSourceList = new List<string> { Layer("dlna"), Layer("rvu") };

        /// <summary>The default layer's tiles: they never open in the multi-view.</summary>
        public static readonly List<string> defaultSourceList = new List<string> { Layer("connectionguide"), Layer("universalremote") };

        /// <summary>Inputs where a cable box plays live TV (it is added to home as live TV).</summary>
        public static readonly List<SourceType> liveTVSupportSourceTypes = new List<SourceType>
        {
            SourceType.HDMI1, SourceType.HDMI2, SourceType.HDMI3, SourceType.HDMI4,
            SourceType.HDMI5, SourceType.HDMI6, SourceType.HDMI7, SourceType.HDMI8,
        };

        private static Dictionary<SourceType, string> BuildClassIDRefTable()
        {
            // The TV tile's own key (its tuner has no source of its own in the list).
            var table = new Dictionary<SourceType, string> { { SourceType.DTV, CLASS_ID_TV } };
            foreach (SourceType type in Enum.GetValues(typeof(SourceType)))
            {
                if (table.ContainsKey(type))
                {
                    continue;
                }
                try
                {
                    table[type] = Tizen.TV.Service.CoBA.Core.Manager.SourceIDConverter.SourceClassID(type);
                }
                catch (Exception)
                {
                    // A type without a source tile (Undefined and the like) has no sort key.
                }
            }
            return table;
        }

        /// <summary>A byte count as the USB detail popup shows it: "512B", "1.5KB", "24GB" (steps of 1024).</summary>
        public static string SizeToString(long bytes)
        {
            string[] units = { "B", "KB", "MB", "GB", "TB" };
            double size = bytes < 0 ? 0 : bytes;
            int unit = 0;
            while (size >= 1024 && unit < units.Length - 1)
            {
                size /= 1024;
                unit++;
            }
            return size.ToString("0.#", CultureInfo.InvariantCulture) + units[unit];
        }

        /// <summary>The "updating, try again later" message box of the source tiles.</summary>
        public static void ShowUpdatingTryAgainMessage()
        {
            var buttons = new List<MessageBox.Button>
            {
                new MessageBox.Button(ResourceSource.GetText(ResourceSource.TextType.Ok), null),
            };
            new MessageBox("", ResourceSource.GetText(ResourceSource.TextType.UpdateingTryAgain), buttons).Show();
        }

        /// <summary>The same message through the system pop-up app (the home screen may be hidden by then).</summary>
        public static void ShowUpdatingTryAgainMessageBySysPopup()
        {
            var payload = new Dictionary<string, string>
            {
                { "type", "popup_text" },
                { "text", ResourceSource.GetText(ResourceSource.TextType.UpdateingTryAgain) },
                { "btn1_txt", ResourceSource.GetText(ResourceSource.TextType.Ok) },
            };
            AppLauncher.LaunchApp("org.tizen.alert-syspopup", payload);
        }
    }
}
