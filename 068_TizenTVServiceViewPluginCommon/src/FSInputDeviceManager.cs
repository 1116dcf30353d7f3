namespace Tizen.TV.Service.ViewPlugin.Common
{
    using global::System;
    using FLUX = Tizen.TV.FLUX.Component;

    /// <summary>
    /// Input device manager
    /// </summary>
    public class FSInputDeviceManager : CoBA.Common.Singleton<FSInputDeviceManager>
    {
        /// <summary>
        /// The field is static, so the last known device is shared by every instance and is
        /// overwritten by each constructor.
        /// </summary>
        static private Tizen.TV.Application.Window.CursorMgrUtilExtension.DevClass inputDevice;

        /// <summary>
        /// Input device changed
        /// </summary>
        public event Action InputDeviceChanged = null;

        /// <summary>
        /// Initializes a new instance of the <see cref="FSInputDeviceManager"/> class.
        /// It just for singleton pattern
        /// </summary>
        public FSInputDeviceManager()
        {
            // current inputDevice
            inputDevice = Application.Window.CursorMgrUtilExtension.Instance.CursorManagerGetLastInputDevice();

            // input device changed event
            FLUX.InputDeviceManager.Instance.InputDeviceChangedEvent += InputDeviceChangedEvent;
        }

        /// <summary>
        /// Current input device
        /// </summary>
        public Application.Window.CursorMgrUtilExtension.DevClass CurrentInputDevice
        {
            get
            {
                return inputDevice;
            }

            private set
            {
                // InputDeviceChanged fires only on a real change, and it carries no argument, so
                // handlers read CurrentInputDevice.
                if (inputDevice != value)
                {
                    CoBA.Common.FSLogger.InfoC("inputDevice : {0} to {1}", CoBA.Common.FSLogger.GetEnumName(inputDevice), CoBA.Common.FSLogger.GetEnumName(value));

                    // update
                    inputDevice = value;
                    InputDeviceChanged?.Invoke();
                }
            }
        }

        /// <summary>
        /// check current input device is remote-key. Remote key is remote-controller or key-board(arrow key)
        /// </summary>
        /// <returns> input device is remote-key </returns>
        public bool CheckInputDeviceRemoteKey()
        {
            return inputDevice == Application.Window.CursorMgrUtilExtension.DevClass.RemoteControl || inputDevice == Application.Window.CursorMgrUtilExtension.DevClass.KeyBoard;
        }

        /// <summary>
        /// check if focus is gained by first key
        /// </summary>
        /// <returns>true if gained by first key</returns>
        public bool IsFocusGainedByFirstKey()
        {
            return FLUX.InputDeviceManager.Instance.IsFocusGainedByFirstKey();
        }

        private void InputDeviceChangedEvent(object sender, FLUX.InputDeviceChangedEventArgs e)
        {
            if (e != null)
            {
                // Events with null args or a null device are ignored, and the last known device is
                // kept.
                if (e.CurrentInputDevice != null)
                {
                    CurrentInputDevice = e.CurrentInputDevice;
                }
            }
        }
    }
}
