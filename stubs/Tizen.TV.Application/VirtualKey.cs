// Stand-in for the TV platform's virtual key injection (Tizen.TV.Application.Window.VirtualKey, KeyCode,
// ActionType): an application sends a key as if the named input device had pressed it. An injection is printed
// as one line "key: <name>" ("key: <name> down" / "up" for a half press) and goes to the focused window: this
// program's NUI window, as the toolkit delivers a remote key (key down, then key up; focused view first), on the
// host loop's next turn (at once when no loop runs); a window that does not accept the focus (an overlay such as
// the on-screen remote) does not get it back: the key goes to the app under it, which is not here. Key codes are
// the X keycodes for the keys a keyboard has (22 BackSpace, 36 Return, 111 Up ...) and codes from 600 on for the
// TV's own keys; a code not in the table is delivered with the code as its name.
using System;
using System.Collections.Generic;
using global::Tizen.NUI;

namespace Tizen.TV.Application.Window
{
    public enum ActionType
    {
        KeyPress,
        KeyDown,
        KeyUp,
        Click,
    }

    public class KeyCode
    {
        public const uint Key1 = 10;
        public const uint Key2 = 11;
        public const uint Key3 = 12;
        public const uint Key4 = 13;
        public const uint Key5 = 14;
        public const uint Key6 = 15;
        public const uint Key7 = 16;
        public const uint Key8 = 17;
        public const uint Key9 = 18;
        public const uint Key0 = 19;
        public const uint KeyMinus = 20;
        public const uint KeyOK = 36;
        public const uint KeyUp = 111;
        public const uint KeyLeft = 113;
        public const uint KeyRight = 114;
        public const uint KeyDown = 116;
        public const uint KeyVolumeDown = 122;
        public const uint KeyVolumeUp = 123;
        public const uint KeyPower = 124;
        public const uint KeyReturn = 166;
        public const uint KeyAudioNext = 171;
        public const uint KeyAudioPlay = 172;
        public const uint KeyStop = 174;
        public const uint KeyRecord = 175;
        public const uint KeyRewind = 176;
        public const uint KeyHome = 180;
        public const uint KeyAudioPause = 209;
        public const uint KeyChannelUp = 600;
        public const uint KeyChannelDown = 601;
        public const uint KeyMenu = 602;
        public const uint KeySource = 603;
        public const uint KeyInfo = 604;
        public const uint KeyRed = 605;
        public const uint KeyGreen = 606;
        public const uint KeyYellow = 607;
        public const uint KeyBlue = 608;
        public const uint KeyPlayBack = 609;
        public const uint KeyPreviousChapter = 610;
        public const uint KeyNextChapter = 611;
        public const uint KeyExit = 612;
        public const uint KeyMore = 613;
        public const uint KeyApps = 614;
        public const uint KeyTTXMIX = 615;
        public const uint KeyLFDScreenLock = 616;
        public const uint KeyRotatePanel = 617;

        private static readonly KeyCode instance = new KeyCode();

        private static readonly Dictionary<uint, string> names = new Dictionary<uint, string>
        {
            { Key1, "1" }, { Key2, "2" }, { Key3, "3" }, { Key4, "4" }, { Key5, "5" },
            { Key6, "6" }, { Key7, "7" }, { Key8, "8" }, { Key9, "9" }, { Key0, "0" },
            { KeyMinus, "minus" }, { 22, "BackSpace" }, { KeyOK, "Return" },
            { KeyUp, "Up" }, { KeyLeft, "Left" }, { KeyRight, "Right" }, { KeyDown, "Down" },
            { KeyVolumeDown, "XF86AudioLowerVolume" }, { KeyVolumeUp, "XF86AudioRaiseVolume" }, { KeyPower, "XF86PowerOff" },
            { KeyReturn, "XF86Back" }, { KeyAudioNext, "XF86AudioNext" }, { KeyAudioPlay, "XF86AudioPlay" },
            { KeyStop, "XF86AudioStop" }, { KeyRecord, "XF86AudioRecord" }, { KeyRewind, "XF86AudioRewind" },
            { KeyHome, "XF86Home" }, { KeyAudioPause, "XF86AudioPause" },
            { KeyChannelUp, "XF86RaiseChannel" }, { KeyChannelDown, "XF86LowerChannel" }, { KeyMenu, "XF86SysMenu" },
            { KeySource, "XF86Source" }, { KeyInfo, "XF86Info" },
            { KeyRed, "XF86Red" }, { KeyGreen, "XF86Green" }, { KeyYellow, "XF86Yellow" }, { KeyBlue, "XF86Blue" },
            { KeyPlayBack, "XF86PlayBack" }, { KeyPreviousChapter, "XF86PreviousChapter" }, { KeyNextChapter, "XF86NextChapter" },
            { KeyExit, "XF86Exit" }, { KeyMore, "XF86More" }, { KeyApps, "XF86LaunchApps" },
            { KeyTTXMIX, "XF86TTXMIX" }, { KeyLFDScreenLock, "XF86LFDScreenLock" }, { KeyRotatePanel, "XF86KeyRotatePanel" },
        };

        public static KeyCode Instance() => instance;

        /// <summary>The key name of a code; empty for a code not in the table.</summary>
        public string GetKeyName(uint keyCode) => names.TryGetValue(keyCode, out string name) ? name : string.Empty;
    }

    public class VirtualKey : IDisposable
    {
        private readonly string deviceName;
        private uint time;
        private bool disposed;

        public VirtualKey(string deviceName)
        {
            this.deviceName = deviceName ?? string.Empty;
        }

        public void Send(uint keyCode, ActionType action)
        {
            if (disposed)
            {
                throw new ObjectDisposedException(nameof(VirtualKey));
            }
            string name = KeyCode.Instance().GetKeyName(keyCode);
            if (name.Length == 0)
            {
                name = keyCode.ToString();
            }
            bool down = action != ActionType.KeyUp;
            bool up = action != ActionType.KeyDown;
            Console.WriteLine("key: " + name + (down && up ? "" : down ? " down" : " up"));
            if (!global::Tizen.NUI.Window.Instance.IsFocusAcceptable())
            {
                return;
            }
            PlatformEvents.Deliver(() =>
            {
                if (down)
                {
                    Deliver(name, keyCode, Key.StateType.Down);
                }
                if (up)
                {
                    Deliver(name, keyCode, Key.StateType.Up);
                }
            });
        }

        private void Deliver(string name, uint keyCode, Key.StateType state)
        {
            string text = name.Length == 1 ? name : (name == "Return" ? "\r" : string.Empty);
            var key = new Key(name, text, (int)keyCode, 0, time += 10, state) { LogicalKey = name, DeviceName = deviceName };
            global::Tizen.NUI.Window.Instance.FeedKey(key);
        }

        public void Dispose()
        {
            disposed = true;
        }
    }
}
