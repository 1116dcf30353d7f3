/*
 * Provides two elements that render sound output UI as JSON strings. SoundOutputElement keeps one
 * SoundOutputElementData and a dim flag. It rebuilds its UIJson through ResourceSoundOutput.Data
 * from a UI type, a subtitle, a loading flag and the current stop count. UpdateEnable only records
 * the dim flag, which takes effect on the next rebuild. UpdateStopCount rebuilds the JSON and asks
 * the parent component to refresh its item, either directly on the main thread or through
 * FSEventManager.Send from any other thread. SoundOutputMenuElement renders a fixed second-depth
 * option that carries only a title.
 */
using System;
using System.Collections.Generic;
using System.Text.Json.Nodes;
using System.Threading;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Multimedia;

using Core = Tizen.TV.Service.CoBA.Core;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    internal sealed class SoundOutputElement : SettingAcceleratorElementBase
    {
        /// <summary>
        /// Value of the CurrentMultiroomEvent config that marks a multiroom speaker as loading.
        /// </summary>
        private static readonly int MULTI_ROOM_SPEAKER_LOADING = 2;

        private SoundOutputElementCommon.SoundOutputElementData soundOutputElementData;
        private bool flagDim = false;

        public SoundOutputElement(Core.Component parent, SoundOutputElementCommon.SoundOutputElementData data) : base(parent)
        {
            soundOutputElementData = data;
        }

        public override void Update()
        {
            // Rebuilds with flagLoading left at its default of false before the base update runs.
            UIJson = UIData(soundOutputElementData, flagDim);
            base.Update();
        }

        /// <summary>
        /// Unlike the parameterless Update, this overload only sets UIJson and does not call
        /// base.Update.
        /// </summary>
        public void Update(bool flagLoading)
        {
            UIJson = UIData(soundOutputElementData, flagDim, flagLoading);
        }

        public void UpdateStopCount()
        {
            UIJson = UIData(soundOutputElementData, flagDim);
            // The parent refresh runs directly on the main thread. From a worker thread it is
            // posted as an event, and an exception in the posted callback is logged rather than
            // propagated.
            if (Thread.CurrentThread.ManagedThreadId == BPIFactory.GetInstance().MainThreadID())
            {
                FSLogger.DebugC(string.Format("{0}", "Update by Main Thread"));
                (this.Parent as Core.Component)?.UpdateItem();
            }
            else
            {
                FSLogger.DebugC(string.Format("{0}", "Update by Worker Thread"));
                FSEventManager.Send<FSEventManager.Object>((result) =>
                {
                    try
                    {
                        (this.Parent as Core.Component)?.UpdateItem();
                    }
                    catch (Exception exception)
                    {
                        FSLogger.Exception(exception);
                    }
                });
            }
        }
        public override void UpdateEnable(bool enable)
        {
            // Dim is the inverse of enable, and nothing is redrawn here.
            flagDim = !enable;
        }

        /// <summary>
        /// Builds a disconnect item for a Bluetooth headset and a Q-Symphony setup item for every
        /// sound-frame type. For any other type, Menu ends up null rather than an empty list.
        /// </summary>
        private void GenerateMenu()
        {
            Menu = new List<MenuItem>();

            switch (soundOutputElementData.soundOutputType)
            {
                case SoundOutputElementCommon.SoundOutput.BluetoothHeadSet:
                    Menu.Add(new DisconnectMenuItem(this, soundOutputElementData.deviceName));
                    break;
                case SoundOutputElementCommon.SoundOutput.TVSoundFrame:
                case SoundOutputElementCommon.SoundOutput.TVSoundFrameECO:
                case SoundOutputElementCommon.SoundOutput.TVSoundFrame_Cable_Wall:
                case SoundOutputElementCommon.SoundOutput.TVDualSoundFrame:
                    Menu.Add(new SetupQSymphonyMenuItem(this));
                    break;
                default:
                    Menu = null;
                    break;
            }
        }

        private string UIData(SoundOutputElementCommon.SoundOutputElementData soundOutputElementData, bool dim, bool flagLoading = false)
        {
            FSLogger.DebugC("soundOutputType: {0}", FSLogger.GetEnumName(soundOutputElementData.soundOutputType));
            FSLogger.DebugC("deviceName: {0}", soundOutputElementData.deviceName ?? "null");
            FSLogger.DebugC("modelName: {0}", soundOutputElementData.modelName ?? "null");

            ResourceSoundOutput.InputData uiData = new ResourceSoundOutput.InputData();
            uiData.uiType = SoundOutputElementCommon.GenerateUiType(soundOutputElementData);
            uiData.subtitle = SoundOutputElementCommon.GenerateSubtile(soundOutputElementData);
            uiData.flagLoading = flagLoading;

            // For a multiroom link, the loading flag comes from config and overrides the
            // flagLoading argument. For example, an event value of 2 gives true and any other
            // value gives false.
            if (soundOutputElementData.soundOutputType == SoundOutputElementCommon.SoundOutput.MultiroomLink)
            {
                int multiroomEvent;
                FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.CurrentMultiroomEvent, out multiroomEvent);
                uiData.flagLoading = multiroomEvent == MULTI_ROOM_SPEAKER_LOADING;
            }

            FSLogger.DebugC("uiType: {0}", FSLogger.GetEnumName(uiData.uiType));
            FSLogger.DebugC("subtitle: {0}", uiData.subtitle ?? "null");
            FSLogger.DebugC("flagLoading: {0}", uiData.flagLoading ? "T" : "F");
            return ResourceSoundOutput.Data(uiData, dim, SoundOutputElementCommon.GetStopCount());
        }
    }

    internal sealed class SoundOutputMenuElement : Element
    {
        private string title;

        public SoundOutputMenuElement(Entity parent, string title) : base(parent)
        {
            this.title = title;
        }

        public override void Update()
        {
            // The type and extension are fixed; only the title varies between instances.
            JsonObject ui = new JsonObject()
            {
                {"type", "SecondDepthOption"},
                {"title", title},
                {"extension", new JsonObject()
                    {
                        {"stay_second_depth", true}
                    }
                }

            };
            UIJson = ui.ToString();
        }
    }
}
