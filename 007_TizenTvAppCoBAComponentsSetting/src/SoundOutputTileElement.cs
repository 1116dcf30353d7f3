/*
 * Renders a sound output tile as second-depth option JSON. Its title and selection state come from
 * SoundOutputUpdater and are looked up by the parent's instance ID. ElementID is copied from the
 * parent's ID, or is null when there is no parent.
 */
using System.Text.Json.Nodes;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.BPI;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    internal sealed class SoundOutputTileElement : Element
    {
        private SoundOutputElementCommon.SoundOutputElementData soundOutputElementData;

        public SoundOutputTileElement(Entity parent) : base(parent)
        {
            ElementID = parent?.ID;
        }

        public override void Update()
        {
            // is_selected is true only for the tile whose instance ID equals the updater's current
            // key.
            bool flagSelect = SoundOutputUpdater.currentKey == Parent.InstanceID;
            FSLogger.InfoC($"[{Parent.InstanceID}] selected {flagSelect}");
            // On a missing key the failure is logged and TryGetValue resets the field to its
            // default, but the title is still built from that value.
            if (!SoundOutputUpdater.GetSoundOutputDataDict().TryGetValue(Parent.InstanceID, out soundOutputElementData))
            {
                FSLogger.ErrorC("Failed to Get Value of " + Parent.InstanceID);
            }
            var json = new JsonObject(){
                {"type", "SecondDepthOption"},
                {"title", GetSoundOutputTitle(soundOutputElementData)},
                { "extension",
                    new JsonObject()
                    {
                        {"is_selected",flagSelect},
                    }
                }
            };
            UIJson = json.ToString();
        }

        private string GetSoundOutputTitle(SoundOutputElementCommon.SoundOutputElementData soundOutputElementData)
        {
            ResourceSoundOutput.UIType type = SoundOutputElementCommon.GenerateUiType(soundOutputElementData);
            string title = SoundOutputElementCommon.GenerateSubtile(soundOutputElementData);

            // The Bluetooth auto-connecting, recent, reconnect and recent-NG types replace the
            // subtitle with a shared other-speakers text; every other type uses the subtitle as
            // the title.
            switch (type)
            {
                case ResourceSoundOutput.UIType.BluetoothAutoConnecting:
                case ResourceSoundOutput.UIType.BluetoothRecentSpeaker:
                case ResourceSoundOutput.UIType.BluetoothReconnect:
                case ResourceSoundOutput.UIType.BluetoothRecentNGSpeaker:
                    title = ResourceSoundOutput.Text(ResourceSoundOutput.TextType.LGD_SID_OTHER_SPEAKERS);
                    break;
            }
            FSLogger.InfoC("SoundOutputTile title {0}", title);
            return title;
        }
    }
}
