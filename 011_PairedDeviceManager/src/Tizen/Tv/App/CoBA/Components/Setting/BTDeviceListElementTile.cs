/*
 * Builds the UI JSON for a settings tile that leads to the list of all Bluetooth devices. Update
 * takes the title from a localized resource string and sets the type to "SecondDepthOption". It
 * adds an extension object, then stores the serialized text in UIJson.
 */
using System.Text.Json.Nodes;
using Tizen;
using Tizen.TV.Service.CoBA.BPI;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    sealed internal class BTDeviceListElementTile : Element
    {
        /// <summary>
        /// The optional json goes to the base constructor, and each Update call replaces UIJson
        /// with freshly built text.
        /// </summary>
        public BTDeviceListElementTile(Entity parent, string? json = null) : base(parent, json)
        {
        }
        public override void Update()
        {
            Log.Info(Globals.LOG_TAG, "BTDeviceListElementTile ...");
            var titleText = ResourceSettingHelper.Text("TV_SID_QUICK_CDNOV_ALL_BLUETOOTH_DEVICES");

            var json = new JsonObject {
                { "title", titleText },
                { "type", "SecondDepthOption" },
            };

            // Both extension flags are fixed to false on every call, so the tile is always shown
            // unselected and enabled.
            var extensionJson = new JsonObject {
                { "is_selected", false },
                { "is_disabled", false },
            };
            json.Add("extension", extensionJson);

            UIJson = json.ToString();
        }
    }
};
