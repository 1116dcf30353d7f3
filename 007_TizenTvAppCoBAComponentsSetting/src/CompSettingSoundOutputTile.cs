/*
 * Implements one selectable sound output tile whose instance ID is the key of an output entry in
 * SoundOutputUpdater. On selection it drops taps that arrive less than
 * SoundOutputUpdater.selectDelay milliseconds after lastSelectTime. When the center speaker flag
 * is set and the current route is a center speaker mode, it asks for confirmation in a Yes/No
 * message box before switching. Switching sets the updater's current key to this tile's instance
 * ID and calls UpdateSoundOutput under the shared autoLock. A KPI select event is sent only when
 * that update reports success.
 */
using System;
using System.Collections.Generic;
using System.Text.Json.Nodes;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Multimedia;
using TVSvc = Tizen.TV.Broadcast.TVService;
using Tizen.TV.Service.CoBA.BPI;
using static Tizen.TV.Service.CoBA.BPI.MessageBox;
using Tizen.TV.Service.CoBA.Common;

using Core = Tizen.TV.Service.CoBA.Core;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    public class CompSettingSoundOutputTile : Tizen.TV.Service.CoBA.Core.Component
    {
        public static readonly string CLASS_ID = "s/setting.layer.soundoutputtile";

        public CompSettingSoundOutputTile(Core.Component parent, string instanceId) : base(parent, CLASS_ID, instanceId)
        {
            FSLogger.DebugC("{0}", instanceId);
            bool flagSelect = SoundOutputUpdater.currentKey == instanceId;
            Elements = new Element[]
            {
                new SoundOutputTileElement(this)
            };
            CurrentElement = Elements[0];
        }

        public override void Run(int syncCount = 0)
        {
            base.Run(syncCount);
        }

        public static Core.Component Alloc(Core.Component parent, string instanceId)
        {
            return new CompSettingSoundOutputTile(parent, instanceId);
        }

        public override void OnSelected(Element element)
        {
            // Elapsed milliseconds since the updater's last select time. For example, with a
            // selectDelay of 500 and a tap 300 ms later, 300 < 500, so the tap is ignored.
            double selectDelay = DateTime.UtcNow.Subtract(SoundOutputUpdater.lastSelectTime).TotalMilliseconds;
            FSLogger.ErrorC("selectDelay: {0}, durationSelect: {1}", SoundOutputUpdater.selectDelay, selectDelay);
            if (selectDelay < SoundOutputUpdater.selectDelay)
            {
                FSLogger.DebugC("Ignore OnSelected by select dealy");
                // OnSelectedDone is still sent for an ignored tap, so the node's selection
                // completes even though nothing changes.
                BPIFactory.GetExtInstance()?.OnSelectedDone(this.Node);
                return;
            }

            try
            {
                base.OnSelected(element);
                if (SoundOutputCommon.FlagCenterSpeaker == true)
                {
                    // The updater's SoundOutput value is cast to SoundTvOutputRoute, so the
                    // comparison below is by numeric enum value.
                    SoundTvOutputRoute soundOutputType = (SoundTvOutputRoute)SoundOutputUpdater.GetCurrentData(false).soundOutputType;
                    if (soundOutputType == SoundTvOutputRoute.CenterSpeakerMode ||
                        soundOutputType == SoundTvOutputRoute.CenterSpeakerOffMode)
                    {
                        ShowCenterModePopup();
                        // Returns without switching; the switch happens in OnYes if the user
                        // confirms.
                        return;
                    }
                }

                // Holding autoLock across setting the key and applying it stops another holder of
                // the lock from changing the key between the two calls.
                lock (SoundOutputUpdater.autoLock)
                {
                    SoundOutputUpdater.SetCurrentKey(InstanceID);
                    if (SoundOutputUpdater.UpdateSoundOutput())
                    {
                        KPIManager.SendSelect(this);
                    }
                }

            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }
        }

        // handler of center speaker YES button
        private void OnYes()
        {
            // Repeats the locked switch from OnSelected and is reached only through the center
            // speaker popup's Yes button.
            lock (SoundOutputUpdater.autoLock)
            {
                SoundOutputUpdater.SetCurrentKey(InstanceID);
                if (SoundOutputUpdater.UpdateSoundOutput())
                {
                    KPIManager.SendSelect(this);
                }
            }

        }

        // handler of center speaker NO button
        private void OnNo()
        {
            // do nothing
        }

        /// <summary>
        /// Create popup for center speaker mode
        /// </summary>
        private void ShowCenterModePopup()
        {
            List<Button> buttonList = null;

            buttonList = new List<Button>()
            {
                new Button(ResourceSettingHelper.Text("COM_SID_YES"),OnYes),
                new Button(ResourceSettingHelper.Text("COM_SID_NO"),OnNo)
            };
            String imagePath = ResourceSettingHelper.GetResourcePath("i_mled_center_speaker_ris.svg");
            CompSettingCommon.ShowMessageBox(ResourceSettingHelper.Text("TV_SID_MLED_CADEC_FUNCTION_CENTER_CH_CONTINUE"), buttonList, imagePath);
        }

    }
}
