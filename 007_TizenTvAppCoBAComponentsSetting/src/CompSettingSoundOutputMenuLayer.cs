/*
 * Builds the item list for a sound output menu layer. The cache reads the current sound output
 * data and maps its output type to child tile component IDs, and the layer component hands that
 * cache to its ComponentControl. A Bluetooth headset yields a disconnect tile keyed by the device
 * name, plus a buds settings tile when the model name contains "BT Buds". The sound-frame types
 * and the dual sound frame each yield one Q-Symphony setup tile. Every other type yields no items.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Text.Json.Nodes;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;

using Core = Tizen.TV.Service.CoBA.Core;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    public sealed class CompSettingSoundOutputMenuLayerCache : ComponentCache
    {

         // Init items
        public override bool GetItems(out string[] items)
        {
            SoundOutputElementCommon.SoundOutputElementData data = SoundOutputUpdater.GetCurrentData(false);

            // Generator items
            List<string> listTemp = new List<string>();

            switch (data.soundOutputType)
            {
                case SoundOutputElementCommon.SoundOutput.BluetoothHeadSet:
                    listTemp.Add(ComponentID(CompSettingDisconnectMenuTile.CLASS_ID, data.deviceName));
                    if (data.modelName.Contains("BT Buds"))
                    {
                        listTemp.Add(ComponentID(CompSettingGalaxyBudsMenuTile.CLASS_ID, "galaxybudsettings"));
                    }
                    break;
                case SoundOutputElementCommon.SoundOutput.TVSoundFrame:
                case SoundOutputElementCommon.SoundOutput.TVSoundFrameECO:
                case SoundOutputElementCommon.SoundOutput.TVSoundFrame_Cable_Wall:
                    listTemp.Add(ComponentID(CompSettingSetupQSymphonyMenuTile.CLASS_ID, "setupqsymphony"));
                    break;
                // The dual sound frame gets the same tile and instance ID as the single
                // sound-frame types.
                case SoundOutputElementCommon.SoundOutput.TVDualSoundFrame:
                    listTemp.Add(ComponentID(CompSettingSetupQSymphonyMenuTile.CLASS_ID, "setupqsymphony"));
                    break;
                default:
                    break;
            }

            // Returns true even for an empty list, so an output type with no menu gives an empty
            // item array rather than a failure.
            items = listTemp.ToArray();
            return true;
        }
    }
    public class CompSettingSoundOutputMenuLayer : Tizen.TV.Service.CoBA.Core.Component
    {
        public static readonly string CLASS_ID = "s/setting.layer.soundoutputmenulayer";

        public CompSettingSoundOutputMenuLayer(Core.Component parent, string instanceId) : base(parent, CLASS_ID, instanceId)
        {
            FSLogger.DebugC("Constructor");
            // This layer holds one CommonLayerElement built with false, where the sound output
            // layer passes true.
            Elements = new Element[]
            {
                new CommonLayerElement(this, false)
            };

            CurrentElement = Elements[0];
            m_control = new ComponentControl(this, new CompSettingSoundOutputMenuLayerCache());
        }

        public override void Run(int syncCount = 0)
        {
            base.Run(syncCount);
        }

        public static Core.Component Alloc(Core.Component parent, string instanceId)
        {
            return new CompSettingSoundOutputMenuLayer(parent, instanceId);
        }
    }
}
