// Stand-in for the TV platform's Tizen.TV.Application.Window.CursorMgrUtilExtension: which input device was used
// last (remote, mouse, touch ...) and whether the pointer is shown. On this machine every input comes from the
// remote keys of the host loop, so the last input device is the remote control until the platform reports
// another one.
using System;

namespace Tizen.TV.Application.Window
{
    public class CursorMgrUtilExtension
    {
        public enum DevClass
        {
            RemoteControl = 0,
            Key = RemoteControl,
            DEVICE_CLASS_REMOTE = RemoteControl,
            Mouse = 1,
            DEVICE_CLASS_MOUSE = Mouse,
            Pointer = 2,
            POINTER_A = Pointer,
            DEVICE_CLASS_MOTION = Pointer,
            Touch = 3,
            TOUCH = Touch,
            TOUCH_A = Touch,
            // Name the channel manager (003) uses.
            MOUSE = Mouse,
            KeyBoard = 4,
            FloatRFKeypad = 5,
            FORCE_DEVICE = 6,
        }

        private static readonly CursorMgrUtilExtension instance = new CursorMgrUtilExtension();
        private DevClass lastDevice = DevClass.RemoteControl;

        public static CursorMgrUtilExtension Instance => instance;

        public bool EnableMouseInfo { get; set; }

        public event Action<DevClass> LastInputDevice;

        public event Action<int> PointerStateChange;

        public DevClass CursorManagerGetLastInputDevice() => lastDevice;
    }
}
