/*
 * Menu-item form of the Bluetooth disconnect flow. Its ID is "Disconnect" and it supplies a voice
 * command id. Its title is re-read from the resources on each Update. Selecting it sends a KPI
 * menu-select event with the parent element, then opens a Disconnect/Cancel box. Choosing
 * Disconnect calls BluetoothAudio and sends the boolean outcome through FSEventManager to a
 * handler that shows a result box with one OK button.
 */
using System;
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Network.BluetoothDevice;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    public sealed class DisconnectMenuItem : CompSettingMenuBase
    {
        /// <summary>
        /// Used as argument {0} when formatting the confirmation and success texts.
        /// </summary>
        private string deviceName;
        /// <summary>
        /// Only used as the parent argument of the KPI menu-select event.
        /// </summary>
        private Element parent;

        public DisconnectMenuItem(Element parent, string deviceName)
        {
            this.parent = parent;
            ID = "Disconnect";
            this.deviceName = deviceName;
        }

        /// <summary>
        /// The title is set here, not in the constructor, so it stays empty until Update runs.
        /// </summary>
        public override void Update()
        {
            Title = ResourceSoundOutput.Text(ResourceSoundOutput.TextType.DisconnectMenuTitle);
        }

        public override string VoiceMenuCommandSid()
        {
            return "COM_TV_SID_DISCONNECT";
        }

        public override void OnSelected()
        {
            base.OnSelected();

            // The KPI event is sent before the box opens, so it counts selections even when the
            // user then cancels.
            KPIManager.SendMenuSelect(this, parent);

            ShowConfirmMessageBox();
        }

        private void ShowConfirmMessageBox()
        {
            string strDisconnect = ResourceSoundOutput.Text(ResourceSoundOutput.TextType.DisconnectMenuTitle);
            string strCancel = ResourceSoundOutput.Text(ResourceSoundOutput.TextType.Cancel);

            List<MessageBox.Button> list = new List<MessageBox.Button>()
            {
                new MessageBox.Button(strDisconnect, new MessageBox.Button.ButtonSelectHandler(OnDisConnectButtonSelected)),
                new MessageBox.Button(strCancel, null)
            };

            string contentsText = ResourceSoundOutput.Text(ResourceSoundOutput.TextType.DisconnectContents);
            // A missing or empty resource is logged and replaced by a fixed English text, which is
            // not formatted. Otherwise deviceName fills {0}.
            if (string.IsNullOrEmpty(contentsText))
            {
                FSLogger.ErrorC("DisconnectContents does not exist");
                contentsText = "DisconnectContents Does Not Exist";
            }
            else
            {
                contentsText = string.Format(contentsText, deviceName);
            }

            MessageBox mb = new MessageBox(null, contentsText, list, 1);
            mb.Show();
        }

        private void OnDisConnectButtonSelected()
        {
            bool result = DisconnectDevice();
            FSLogger.DebugC("OnDisConnectButtonSelected result: %s1", 9999999L, 9999999L, 9999999L, 9999999L, 9999999L, result ? "T" : "F");
            // The handler unpacks parameter item 0 as a bool, so this array must keep that shape.
            FSEventManager.Send(ShowResultMessageBox, new FSEventManager.Object(this, new object[] { result }));
        }

        /// <summary>
        /// True only if creating BluetoothAudio and the disconnect call both finish without
        /// throwing. Exceptions are logged and become false.
        /// </summary>
        private bool DisconnectDevice()
        {
            FSLogger.DebugC("DisconnectDevice");
            bool result = false;

            try
            {
                BluetoothAudio bluetoothAudio = new BluetoothAudio();
                bluetoothAudio.DisconnectLastBluetoothSpeakers();

                result = true;
            }
            catch (Exception ex)
            {
                FSLogger.Exception(ex);
            }

            return result;
        }

        private void ShowResultMessageBox(FSEventManager.Object obj)
        {
            // Throws InvalidCastException if the parameter shape sent above is changed.
            bool result = (bool)((object[])obj.param)[0];
            FSLogger.DebugC("Result: %s1", 9999999L, 9999999L, 9999999L, 9999999L, 9999999L, result ? "T" : "F");

            string btnOkText = ResourceSoundOutput.Text(ResourceSoundOutput.TextType.MsgBoxOk);

            List<MessageBox.Button> list = new List<MessageBox.Button>() { new MessageBox.Button(btnOkText) };

            MessageBox mb = new MessageBox(null, ContentsText(result), list, 0);
            mb.Show();
        }

        /// <summary>
        /// Only the success text is formatted with deviceName. The failure text is used as stored.
        /// </summary>
        private string ContentsText(bool result)
        {
            if (result)
            {
                return string.Format(ResourceSoundOutput.Text(ResourceSoundOutput.TextType.DisconnectSuccess), deviceName);
            }
            else
            {
                return ResourceSoundOutput.Text(ResourceSoundOutput.TextType.DisconnectFail);
            }
        }
    }
}
