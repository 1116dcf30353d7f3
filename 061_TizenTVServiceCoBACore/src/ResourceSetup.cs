/*
 * Builds JSON strings that describe setup tiles for the UI. UIJson<T> holds the shared title,
 * subtitle, icon and type fields plus an extension object of type T, and serializes itself with
 * JsonMap.Serialize; UIJsonNoExtension drops the extension by setting it to null.
 * GenerateUIJsonLayer emits an item of type Layer. GenerateUIJsonPreview emits a SetupPreview item
 * whose texts come from fixed resource keys or, for OtherSetup, from a caller's dictionary.
 */
using System.Collections.Generic;
using Tizen.TV.UIFW.UIConfig;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.CoBA.Core
{
    internal class ResourceSetup
    {
        public enum SetupType
        {
            SetupTV,
            TnCAgree,
            OtherSetup
        }

        /// <summary>
        /// The new() constraint lets the constructor create an empty extension, so callers can set
        /// extension fields right away.
        /// </summary>
        public class UIJson<ExtensionType> where ExtensionType : new()
        {
            public ExtensionType extension { get; set; }
            public string title { get; set; } = null;
            public string subtitle { get; set; } = null;
            public string focused_icon { get; set; } = null;
            public string unfocused_icon { get; set; } = null;
            public string focused_bg_icon { get; set; } = null;
            public string unfocused_bg_icon { get; set; } = null;
            public string type { get; set; } = null;

            public UIJson(string uiJsonType = null)
            {
                this.type = uiJsonType;
                this.extension = new ExtensionType();
            }

            public string ToJson()
            {
                var jsonString = JsonMap.Serialize(this);

                return jsonString;
            }
        }


        public class UIJsonNoExtension : UIJson<object>
        {
            /// <summary>
            /// base() runs the generic constructor with a null type, which creates an object
            /// extension; both fields are then overwritten here.
            /// </summary>
            public UIJsonNoExtension(string uiJsonType = null) : base()
            {
                this.type = uiJsonType;
                this.extension = null;
            }
        }

        public class ExtSetupTV
        {
            public string btn_text { get; set; } = null;
            public string btn_unfocused_icon { get; set; } = null;
            public string btn_focused_icon { get; set; } = null;
        }

        public static string GenerateUIJsonLayer()
        {
            var uiJson = new UIJsonNoExtension("Layer");
            return uiJson.ToJson();
        }

        public static string GenerateUIJsonPreview(SetupType type, Dictionary<string, string> uiData = null)
        {
            var uiJson = new UIJson<ExtSetupTV>("SetupPreview");
            // Both background icons start as the same image; only OtherSetup with a bg_icon entry
            // replaces them.
            uiJson.focused_bg_icon = uiJson.unfocused_bg_icon = ResourceUtility.GetResourcePath("com.quavilor.tv.coba.edenview", "eden_i_img_tc.png");

            switch (type)
            {
                case SetupType.SetupTV:
                    uiJson.title = ResourceHelper.Text("TV_SID_SET_UP_TV");
                    uiJson.subtitle = ResourceHelper.Text("TV_SID_EDEN_HOME_SETUP_TV_ENJOY_BETTER_VIEWING_EX");
                    uiJson.extension.btn_text = ResourceHelper.Text("COM_STR_SETUP");
                    break;
                case SetupType.TnCAgree:
                    uiJson.title = ResourceHelper.Text("TV_SID_EDEN_TERMS_AND_POLISH_SETUP");
                    uiJson.subtitle = ResourceHelper.Text("TV_SID_EDEN_RANGE_SMART_SERVICE_TERMS_AND_CONDITIONS");
                    uiJson.extension.btn_text = ResourceHelper.Text("COM_STR_SETUP");
                    break;
                // title and subtitle are read with the indexer, so a dictionary missing either key
                // throws KeyNotFoundException; btn_text and bg_icon are optional and otherwise
                // keep the null button text and default image.
                case SetupType.OtherSetup:
                    if (uiData != null)
                    {
                        uiJson.title = uiData["title"]?.ToString();
                        uiJson.subtitle = uiData["subtitle"]?.ToString();
                        if (uiData.ContainsKey("btn_text"))
                        {
                            uiJson.extension.btn_text = uiData["btn_text"]?.ToString();
                        }
                        if (uiData.ContainsKey("bg_icon"))
                        {
                            uiJson.focused_bg_icon = uiData["bg_icon"]?.ToString();
                            uiJson.unfocused_bg_icon = uiData["bg_icon"]?.ToString();
                        }
                    }
                    else
                    {
                        // With no dictionary the item is still serialized, with null title,
                        // subtitle and button text but the default icons.
                        FSLogger.ErrorC("uiData should not be null");
                    }
                    break;
            }

            var uiJsonString = uiJson.ToJson();

            return uiJsonString;
        }
    }
}
