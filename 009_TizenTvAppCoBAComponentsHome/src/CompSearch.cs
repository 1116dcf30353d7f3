/*
 * Provides the search tab item. Its visibility follows a kids-mode vconf key: the constructor
 * reads the key once and then registers a change callback, and the finalizer unregisters it.
 * Focusing the tab preloads the search-all app without raising its window. Selecting it launches
 * that app with entry extras, or shows a message box when the app is not installed. The element
 * loads search UI JSON for the product API version and overrides the extension's background
 * colorchip.
 */
using System;
using System.Collections.Generic;
using Tizen.TV.System;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Core.Util;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Application;
using Tizen.Applications;
using System.Runtime.InteropServices;
using BPI = Tizen.TV.Service.CoBA.BPI;

namespace Tizen.Tv.App.CoBA.Components.Home
{
    public class CompSearch : Component
    {
        public static readonly string CLASS_ID = "s/searchtab";
        private static string kidsModeVconf = "db/cnmedia/kids_mode";
        private const string SEARCH_ALL_PACKAGE = "com.quavilor.tv.searchall";

        public CompSearch(Component parent, string instanceId) : base(parent, CLASS_ID, instanceId)
        {
            FSLogger.DebugC("CompSearch Constructor");

            Elements = new BPI.Element[] { new SearchLauncherElement(this) };
            CurrentElement = Elements[0];

            // Only the exact value "1" hides the tab. Any other value, including an unset key that
            // yields null, leaves it visible.
            var str = Vconf.GetString(kidsModeVconf);
            if (str == "1")
            {
                Visible = false;
            }
            else
            {
                Visible = true;
            }
            // Registers KidsModeChangedCallBack with zero user data. The finalizer unregisters the
            // same key and method.
            Vconf.NotifyKeyChanged(kidsModeVconf, KidsModeChangedCallBack, IntPtr.Zero);
            // The control is created without a cache, so this component lists no children.
            m_control = new ComponentControl(this);
        }

        ~CompSearch()
        {
            FSLogger.DebugC("CompSearch Destructor");
            Vconf.IgnoreKeyChanged(kidsModeVconf, KidsModeChangedCallBack);
        }

        public override void OnExit()
        {
            FSLogger.DebugC("CompSearch OnExit");
            base.OnExit();
        }

        public override void Run(int syncCount = 0)
        {
            base.Run(syncCount);
            FSLogger.DebugC("Run Start");
        }

        public static Component  Alloc(Component parent, string instanceId)
        {
            return new CompSearch(parent, instanceId);
        }

        public override bool WantToFocus(ref int priority)
        {
            return base.WantToFocus(ref priority);
        }

        public override void OnFocused(BPI.Element element)
        {
            base.OnFocused(element);

            // Preloading runs only if the package is installed, and it repeats on every focus.
            if (AppManagerExtension.IsApplicationInstalled(SEARCH_ALL_PACKAGE))
            {
                var launcher = new AppControl();
                launcher.ApplicationId = SEARCH_ALL_PACKAGE;
                launcher.ExtraData.Add("preloading", "true");
                launcher.ExtraData.Add("__NO_RAISE_WINDOW", "enable");
                // The launch is sent asynchronously with no reply callback, so its result is not
                // observed here.
                AppControl.SendLaunchRequestAsync(launcher, null);
            }
        }

        public override void OnSelected(BPI.Element element)
        {
            base.OnSelected(element);

            // Both branches run after base.OnSelected.
            if (AppManagerExtension.IsApplicationInstalled(SEARCH_ALL_PACKAGE))
            {
                Dictionary<string, string> dic = new Dictionary<string, string>();
                dic.Add("Title", ResourceSearch.Text(ResourceSearch.TextType.Search));
                dic.Add("enter_point", "firstscreen");
                dic.Add("launcherType", "Volt");
                dic.Add("__K_SPLASH_SCREEN", "LA_UI_DEFAULT");
                dic.Add("__K_EX_FORCE_BOOST", "enable");
                // Asks for the launched app to be placed below this app's own package.
                dic.Add("__K_RELOCATE_BELOW", DB.PACKAGE_NAME);
                AppLauncher.LaunchApp(SEARCH_ALL_PACKAGE, dic);
            }
            else
            {
                // Shown when the search app is not installed at the moment of selection.
                ShowMsgSourceServiceNotReady();
            }
        }

        static void ShowMsgSourceServiceNotReady()
        {
            List<MessageBox.Button> buttonList = new List<MessageBox.Button>
            {
                new MessageBox.Button( ResourceSearch.Text ( ResourceSearch.TextType.Ok ) )
            };
            string message = ResourceSearch.Text( ResourceSearch.TextType.No_Tizen_search_content );
            // The message box has an empty title, one OK button and localized body text.
            var popup = new MessageBox("", message, buttonList);
            popup.Show();
        }
        /// <summary>
        /// ContentInfo reports the search package name and ContentType reports "search".
        /// </summary>
        public override string ContentInfo()
        {
            return SEARCH_ALL_PACKAGE;
        }
        public override string ContentType()
        {
            return "search";
        }
        public override string VoiceName()
        {
            return ResourceSearch.VoiceName();
        }
        /// <summary>
        /// Native vconf callback. It reads the key node from the pointer and applies the same "1"
        /// rule as the constructor, then calls UpdateItem so the new visibility is pushed out.
        /// </summary>
        void KidsModeChangedCallBack(IntPtr node, IntPtr userData)
        {
            try
            {
                // Marshals the native key node and reads both the key name and the string value as
                // ANSI strings.
                VconfKeyNode keyNode = Marshal.PtrToStructure<VconfKeyNode>(node);
                string key = Marshal.PtrToStringAnsi(keyNode.keyname);
                var str = Marshal.PtrToStringAnsi(keyNode.strValue);
                FSLogger.InfoC("KidsModeVconf Changed Key: %s1, Value : %s2", key, str);
                
                if (str == "1")
                {
                    Visible = false;
                }
                else
                {
                    Visible = true;
                }
                UpdateItem();
            }
            catch (Exception e)
            {
                // Any marshaling or update failure is logged, and visibility may be left
                // unchanged.
                FSLogger.Exception(e);
            }
        }
    };

    sealed class SearchLauncherElement : Element
    {
        public SearchLauncherElement(Entity parent) : base(parent, null)
        {
        }

        public override void Update()
        {
            int version;
            // The product API index read from config selects which search UI data ResourceSearch
            // returns.
            FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.FsProductAPIIndex, out version);
            UIJson = ResourceSearch.Data(ResourceSearch.UIType.Search, version);
            // The resource JSON is parsed into a mutable node tree so a single field can be
            // overridden.
            var json = global::System.Text.Json.Nodes.JsonNode.Parse(UIJson);
            var extension = json["extension"];
            if (extension == null)
            {
                // A missing extension is logged as an exception object but not thrown, and the
                // JSON is serialized again without the override.
                FSLogger.Exception(new Exception("extension should not be null"));
            }
            else
            {
                // Sets the background colorchip in the extension to "CC_Point440", replacing any
                // value the resource provided.
                extension["bg_colorchip"] = "CC_Point440";
            }
            UIJson = JsonMap.Serialize(json);
        }
    };
}
