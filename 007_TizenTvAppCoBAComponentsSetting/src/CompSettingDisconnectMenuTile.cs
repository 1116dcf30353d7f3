/*
 * Tile component that lets the user disconnect Bluetooth speakers after a confirmation prompt,
 * then reports the outcome in a second message box. Selecting its single element opens a
 * Disconnect/Cancel box. Only the Disconnect button has a handler: it calls BluetoothAudio, logs
 * the boolean outcome and sends it through FSEventManager to ShowResultMessageBox. The instance id
 * is kept as the device name and inserted into the confirmation and success texts.
 */
using System;
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Network.BluetoothDevice;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    public class CompSettingDisconnectMenuTile : Component
    {
        /// <summary>
        /// Passed to the base constructor as this component's class identifier.
        /// </summary>
        public static readonly string CLASS_ID = "s/setting.layer.disconnectmenu";
        /// <summary>
        /// Holds the instanceId, which string.Format uses as argument {0} in the confirmation and
        /// success texts.
        /// </summary>
        private string deviceName;

        public CompSettingDisconnectMenuTile(Component parent, string instanceId)
            : base(parent, CLASS_ID, instanceId)
        {
            // The tile has exactly one element, and CurrentElement is pointed at it so it is the
            // one in focus.
            Elements = new Element[]
            {
                new SoundOutputMenuElement(this, ResourceSoundOutput.Text(ResourceSoundOutput.TextType.DisconnectMenuTitle))
            };
            CurrentElement = Elements[0];
            deviceName = instanceId;
        }

        public override void Run(int syncCount = 0)
        {
            base.Run(syncCount);
        }

        /// <summary>
        /// Factory with the (parent, instanceId) shape; it only forwards to the constructor.
        /// </summary>
        public static Component Alloc(Component parent, string instanceId)
        {
            return new CompSettingDisconnectMenuTile(parent, instanceId);
        }

        /// <summary>
        /// The base handling runs first; nothing is disconnected here, only the confirmation box is
        /// opened.
        /// </summary>
        public override void OnSelected(global::Tizen.TV.Service.CoBA.BPI.Element element)
        {
            base.OnSelected(element);
            ShowConfirmMessageBox();
        }

        private void ShowConfirmMessageBox()
        {
            string strDisconnect = ResourceSoundOutput.Text(ResourceSoundOutput.TextType.DisconnectMenuTitle);
            string strCancel = ResourceSoundOutput.Text(ResourceSoundOutput.TextType.Cancel);

            // The Cancel button has a null handler, so choosing it never reaches
            // OnDisConnectButtonSelected.
            List<MessageBox.Button> list = new List<MessageBox.Button>()
            {
                new MessageBox.Button(strDisconnect, new MessageBox.Button.ButtonSelectHandler(OnDisConnectButtonSelected)),
                new MessageBox.Button(strCancel, null)
            };

            string contentsText = ResourceSoundOutput.Text(ResourceSoundOutput.TextType.DisconnectContents);
            // A missing or empty resource is logged and replaced by a fixed English text, which is
            // not formatted. Otherwise deviceName fills {0}: for example, "Disconnect {0}?" with
            // instance id "Buds" becomes "Disconnect Buds?".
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
            // The outcome is boxed as the first item of an object array, which is the exact shape
            // ShowResultMessageBox casts back.
            FSEventManager.Send(ShowResultMessageBox, new FSEventManager.Object(this, new object[] { result }));
        }

        /// <summary>
        /// Returns true only if creating BluetoothAudio and the disconnect call both finish without
        /// throwing. Any exception is logged and turned into false.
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
            // Throws InvalidCastException if param is not an object array whose first item is a
            // bool.
            bool result = (bool)((object[])obj.param)[0];
            FSLogger.DebugC("Result: %s1", 9999999L, 9999999L, 9999999L, 9999999L, 9999999L, result ? "T" : "F");

            string btnOkText = ResourceSoundOutput.Text(ResourceSoundOutput.TextType.MsgBoxOk);

            List<MessageBox.Button> list = new List<MessageBox.Button>() { new MessageBox.Button(btnOkText) };

            MessageBox mb = new MessageBox(null, ContentsText(result), list, 0);
            mb.Show();
        }

        /// <summary>
        /// Only the success text is formatted with deviceName. The failure text is returned as
        /// stored.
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
