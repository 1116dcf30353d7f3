// Stand-in for the toolkit's application class (Tizen.NUI.NUIApplication) on the stand-in host of
// Tizen.Applications: the app is paused when its window is hidden or lowered and resumed when it is seen again,
// and a launch raises and shows the window; input lines become key presses (down, then up) delivered to the focused view
// and the window; "hold KEY MS" holds a key down for MS milliseconds; "touch X Y" presses and releases at a window point. After each line the window's
// visible view tree is printed.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using Tizen.Applications;
using Tizen.NUI.BaseComponents;

namespace Tizen.NUI
{
    public class NUIApplication : CoreUIApplication
    {
        private static readonly List<Assembly> assemblies = new List<Assembly>();
        private readonly Stopwatch frameClock = Stopwatch.StartNew();
        private uint keyTime;

        public NUIApplication() : this("", WindowMode.Opaque) { }
        public NUIApplication(WindowMode windowMode) : this("", windowMode) { }

        public NUIApplication(string styleSheet, WindowMode windowMode, Size2D windowSize = null, Position2D windowPosition = null)
        {
            StyleSheet = styleSheet;
            Mode = windowMode;
            Window window = Window.Instance;
            window.SetTransparency(windowMode == WindowMode.Transparent);
            if (windowSize != null)
            {
                window.WindowSize = windowSize;
            }
            if (windowPosition != null)
            {
                window.WindowPosition = windowPosition;
            }
        }

        public string StyleSheet { get; }

        public WindowMode Mode { get; }

        /// <summary>Assemblies whose types XAML may name.</summary>
        public static void RegisterAssembly(Assembly assembly)
        {
            if (assembly != null && !assemblies.Contains(assembly))
            {
                assemblies.Add(assembly);
            }
        }

        internal static IEnumerable<Assembly> RegisteredAssemblies => assemblies;

        /// <summary>Runs the function on the loop at its next idle turn.</summary>
        public bool AddIdle(Delegate func)
        {
            HostLoop.Post(() => func.DynamicInvoke());
            return true;
        }

        public override void Run(string[] args)
        {
            Window.ShownChanged += WindowShownChanged;
            base.Run(args);
        }

        /// <summary>
        /// The platform follows the window: one that stops being seen (hidden or lowered) loses the focus and the app
        /// is paused; one that is seen again resumes a paused app. Both on the loop's next turn, for changes after the start.
        /// </summary>
        private void WindowShownChanged()
        {
            if (IsHostStarted)
            {
                HostLoop.Post(FollowWindow);
            }
        }

        private void FollowWindow()
        {
            if (Window.Instance.IsShown)
            {
                ResumeByHost();
            }
            else
            {
                Window.Instance.SetFocus(false);
                PauseByHost();
            }
        }

        protected override void OnHostResumed() => Tizen.Applications.HostLoop.Post(() => Window.Instance.SetFocus(true));

        protected override object LaunchMark() => Window.Instance.HideCount;

        /// <summary>The launch raise: the window comes to the front and is shown, unless the app hid it while it handled the launch.</summary>
        protected override bool RaiseForLaunch(object mark)
        {
            Window window = Window.Instance;
            if ((int)mark != window.HideCount)
            {
                return false;
            }
            window.Activate();
            return true;
        }

        /// <summary>A key name (Up, Return, Back, Red, 0-9 ...) as key down then key up; "hold KEY MS" as key down, MS milliseconds of the loop, key up; "touch X Y" as a press and release.</summary>
        protected override void OnHostInput(string line)
        {
            string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            Window window = Window.Instance;
            if (words.Length == 3 && words[0] == "touch" && float.TryParse(words[1], out float x) && float.TryParse(words[2], out float y))
            {
                View hit = window.HitTest(x, y);
                window.DispatchTouch(new Touch(PointStateType.Down, new Vector2(x, y), hit, keyTime += 10));
                window.DispatchTouch(new Touch(PointStateType.Up, new Vector2(x, y), hit, keyTime += 10));
            }
            else if (words.Length == 3 && words[0] == "hold" && int.TryParse(words[2], out int ms))
            {
                // A key held down: its down, the loop running for the time held (timers that count from the down fire), its up.
                string name = KeyName(words[1]);
                window.DispatchKey(new Key(name, KeyString(name), KeyCodeOf(name), 0, keyTime += 10, Key.StateType.Down) { LogicalKey = name, DeviceName = "IR" });
                var until = DateTime.UtcNow.AddMilliseconds(ms);
                while (DateTime.UtcNow < until)
                {
                    HostLoop.RunPending();
                    global::System.Threading.Thread.Sleep(5);
                }
                window.DispatchKey(new Key(name, KeyString(name), KeyCodeOf(name), 0, keyTime += (uint)ms, Key.StateType.Up) { LogicalKey = name, DeviceName = "IR" });
            }
            else
            {
                string name = KeyName(words[0]);
                window.DispatchKey(new Key(name, KeyString(name), KeyCodeOf(name), 0, keyTime += 10, Key.StateType.Down) { LogicalKey = name, DeviceName = "IR" });
                window.DispatchKey(new Key(name, KeyString(name), KeyCodeOf(name), 0, keyTime += 10, Key.StateType.Up) { LogicalKey = name, DeviceName = "IR" });
            }
            float elapsed = (float)frameClock.Elapsed.TotalSeconds;
            frameClock.Restart();
            window.RunFrameCallbacks(elapsed);
        }

        /// <summary>The key name the TV reports for a remote-control button name.</summary>
        internal static string KeyName(string button)
        {
            switch (button)
            {
                case "Up":
                case "Down":
                case "Left":
                case "Right":
                case "Return":
                case "BackSpace":
                case "Escape":
                case "Tab":
                case "space":
                case "Prior":
                case "Next":
                case "Select":
                case "Cancel":
                    return button;
                case "Enter":
                case "OK":
                    return "Return";
            }
            if (button.Length == 1 || button.StartsWith("KP_", StringComparison.Ordinal) || button.StartsWith("XF86", StringComparison.Ordinal))
            {
                return button;
            }
            return "XF86" + button;
        }

        private static string KeyString(string name) => name.Length == 1 ? name : (name == "Return" ? "\r" : "");

        /// <summary>
        /// The device's code of a typed key, for code readers (the remote's key table): X key codes, TV
        /// keys from 600 (the codes of the Tizen.TV.Application stand-in's KeyCode), the front panel's keys from 620;
        /// 0 for other keys.
        /// </summary>
        private static int KeyCodeOf(string name)
        {
            switch (name)
            {
                case "Return": return 36;
                case "Up": return 111;
                case "Left": return 113;
                case "Right": return 114;
                case "Down": return 116;
                case "XF86Back": return 166;
                case "XF86Home": return 180;
                case "XF86PlayBack": return 609;
                case "XF86Exit": return 612;
                case "XF86More": return 613;
                case "XF86PanelEnter": return 620;
                case "XF86PanelExit": return 621;
                case "XF86PanelUp": return 622;
                case "XF86PanelDown": return 623;
                case "XF86PanelMinus": return 624;
                case "XF86PanelPlus": return 625;
                default: return 0;
            }
        }

        protected override void OnHostPrint(TextWriter output) => Window.Instance.PrintTree(output);

        public enum WindowMode { Opaque, Transparent }
    }
}
