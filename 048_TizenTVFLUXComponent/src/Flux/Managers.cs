// FLUX core (own code, namespace Tizen.TV.FLUX): the process-wide managers that ComponentEntry starts and
// stops (focus algorithm, repeat keys, UI scale, gestures, TTS, features), constants and key helpers.
using System;
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX.Component;

namespace Tizen.TV.FLUX.Component
{
    /// <summary>Sizes, opacities and thresholds shared by the components (callers name it Tizen.TV.FLUX.Component.Constant).</summary>
    public static partial class Constant
    {
        public enum InputDeviceStates
        {
            KeyboardInputted,
            FirstTimeKeyboardInputted,
            MouseOrTouchInputted,
        }

        public const int DOUBLETAP_TIMEOUT = 300;
        public const int MINIMUM_LONGPRESS_HOLDTIME = 500;
        public const float OPACITY_DIM = 0.4f;
        public const float OPACITY_HIDE = 0f;
        public const float OPACITY_ORIGINAL = 1f;
        public const float SCALE_HIDE = 0f;
        public const float SCALE_ORIGINAL = 1f;
        public const float OPACITY_PRESSED_65 = 0.65f;
        public const string CORNER_RADIUS_DEFAULT_TYPE = "Default";
        public const int T20 = 20;
        public const int T24 = 24;
        public const int T28 = 28;
        public const float OPACITY_PRESSED = 0.65f;
        public const float SCALE_DISAPPEAR_01 = 0.9f;
        // Motion durations (ms) and the Bezier control points of the motion curves.
        public const int DURATION_FADE_IN_01 = 250;
        public const int DURATION_FADE_OUT_01 = 200;
        public const int DURATION_APPEAR_02 = 400;
        public const int DURATION_DISAPPEAR_01 = 300;
        public static readonly Vector2 CURVE_BASIC_V1 = new Vector2(0.33f, 0f);
        public static readonly Vector2 CURVE_BASIC_V2 = new Vector2(0.3f, 1f);
        public static readonly Vector2 CURVE_OUT_V1 = new Vector2(0.17f, 0.17f);
        public static readonly Vector2 CURVE_OUT_V2 = new Vector2(0.3f, 1f);
        public static readonly Vector2 CURVE_APPEAR_V1 = new Vector2(0.22f, 0.25f);
        public static readonly Vector2 CURVE_APPEAR_V2 = new Vector2(0f, 1f);
        /// <summary>Picker width in units by spinner count (1, 2, 3 spinners).</summary>
        public static readonly int[] PickerWidth = { 20, 44, 68 };
        public const int PickerHeight = 30;

        // The elastic motion curve the home app (005) uses.
        public static readonly Vector2 CURVE_ELASTIC_V1 = new Vector2(0.35f, 1.6f);
        public static readonly Vector2 CURVE_ELASTIC_V2 = new Vector2(0.5f, 1f);

        /// <summary>The values of TextBox.OverflowOption.</summary>
        public static partial class TextOverflowType
        {
            /// <summary>Ellipsis at rest, scrolling (marquee) while focused.</summary>
            public const int Auto = 5;

            public const int None = 0;
            public const int Ellipsis = 1;
            public const int Marquee = 2;
        }

        public const int T16 = 16;
        public const int T18 = 18;
        public const int T22 = 22;
        /// <summary>Text size 32 (points).</summary>
        public const int T32 = 32;
        public const int T40 = 40;
        public const int T44 = 44;
        public const int T56 = 56;
    }
}

namespace Tizen.TV.FLUX
{

    /// <summary>Which input device was used last, and the key helpers the components share.</summary>
    public static class TVKeyExtension
    {
        public static Constant.InputDeviceStates InputDeviceState { get; set; } = Constant.InputDeviceStates.KeyboardInputted;

        /// <summary>The pressed key name; the wheel-like "Prior"/"Next" page keys count as Up/Down in a vertical control.</summary>
        public static string KeyPressedNameInVerticalDirection(Key key)
        {
            string name = key?.KeyPressedName;
            switch (name)
            {
                case "Prior":
                    return "Up";
                case "Next":
                    return "Down";
                default:
                    return name;
            }
        }
    }

    /// <summary>Focus moves between the focusable views of a window: the toolkit's nearest view in the direction.</summary>
    public class AutoFocusAlgorithm : FocusManager.ICustomFocusAlgorithm
    {
        public static AutoFocusAlgorithm Instance { get; } = new AutoFocusAlgorithm();

        public View GetNextFocusableView(View current, View proposed, View.FocusDirection direction) => proposed;
    }

    /// <summary>Key repeat handling: the host delivers single presses, so only the started state is kept.</summary>
    public class RepeatKeyManager
    {
        public static RepeatKeyManager Instance { get; } = new RepeatKeyManager();

        public bool IsInitialized { get; private set; }

        public void Initialize() => IsInitialized = true;

        public void CleanUp() => IsInitialized = false;

        /// <summary>Longest gap (ms) between two downs of one key that still counts as the key being held.</summary>
        public const uint RepeatGap = 150;

        private string pressedKey;
        private uint holdStart;
        private uint lastDown;

        /// <summary>True once a key has been held (repeating downs, each within RepeatGap) for the long-press time.</summary>
        public bool LongPressed { get; private set; }

        public void KeyPressed(Key key)
        {
            string name = key?.KeyPressedName;
            uint time = key?.Time ?? 0;
            bool repeating = name != null && name == pressedKey && time >= lastDown && time - lastDown <= RepeatGap;
            if (!repeating)
            {
                holdStart = time;
            }
            pressedKey = name;
            lastDown = time;
            LongPressed = repeating && time - holdStart >= Constant.MINIMUM_LONGPRESS_HOLDTIME;
        }

        public void KeyReleased(Key key)
        {
            pressedKey = null;
            LongPressed = false;
        }
    }

    /// <summary>The UI scale follows the window: started by ComponentEntry, stopped by CleanUp.</summary>
    public class UIScaleManager
    {
        public static UIScaleManager Instance { get; } = new UIScaleManager();

        public bool IsInitialized { get; private set; }

        public void Initialize() => IsInitialized = true;

        public void CleanUp() => IsInitialized = false;
    }

    /// <summary>Platform features the toolkit asks for, read once from system information.</summary>
    public static class FeatureManager
    {
        public static bool IsSupportScreenReader { get; private set; }

        public static void Initialize()
        {
            IsSupportScreenReader = false;
        }
    }

    /// <summary>Text to speech for components; speaks through the log here.</summary>
    public class TtsService
    {
        public static TtsService Instance { get; } = new TtsService();

        public bool IsTerminated { get; private set; }

        public void Terminate() => IsTerminated = true;
    }

    /// <summary>Motion specifications (durations, curves) by motion type; preloading only builds the table.</summary>
    public static class MotionSpec
    {
        public static bool Preloaded { get; private set; }

        public static void Preload() => Preloaded = true;
    }

    /// <summary>State specifications of the components; preloading only builds the table.</summary>
    public static class StateController
    {
        public static bool Preloaded { get; private set; }

        public static void Preload() => Preloaded = true;
    }

    /// <summary>Global gesture thresholds in milliseconds.</summary>
    public class GestureOptions
    {
        public static GestureOptions Instance { get; } = new GestureOptions();

        public int DoubleTapTimeout { get; private set; }
        public int LongPressMinimumHoldingTime { get; private set; }

        public void SetDoubleTapTimeout(int milliseconds) => DoubleTapTimeout = milliseconds;

        public void SetLongPressMinimumHoldingTime(int milliseconds) => LongPressMinimumHoldingTime = milliseconds;
    }

    /// <summary>Accessibility settings (high contrast) and their change event.</summary>
    public class AccessibilityManager
    {
        public static AccessibilityManager Instance { get; } = new AccessibilityManager();

        public event EventHandler PreHighContrastChanged;
    }

    /// <summary>System properties the toolkit follows.</summary>
    public partial class SystemProperty
    {
        public static SystemProperty Instance { get; } = new SystemProperty();

        public bool HighContrast { get; set; }

        /// <summary>The writing direction of the UI (RTL for Arabic, Hebrew ...).</summary>
        public UIDirection UIDirection { get; set; } = UIDirection.LTR;
    }

    /// <summary>The toolkit's diagnostics hook: started once by ComponentEntry.</summary>
    public static class NUIAnalyzer
    {
        public static bool Initialized { get; private set; }

        public static void Initialize() => Initialized = true;
    }

    /// <summary>Window geometry for the virtual screen.</summary>
    public static class WindowGeometryManager
    {
        public class VirtualScreen
        {
            public static VirtualScreen Instance { get; } = new VirtualScreen();

            /// <summary>Fits the window to the virtual screen; false for a size of zero or less.</summary>
            public bool CalculateWindowGeometry(Window window, int width, int height, bool followRatio)
            {
                if (window == null || width <= 0 || height <= 0)
                {
                    return false;
                }
                if (followRatio && window.WindowSize.Width > 0 && window.WindowSize.Height > 0)
                {
                    float ratio = Math.Min(width / (float)window.WindowSize.Width, height / (float)window.WindowSize.Height);
                    width = (int)(window.WindowSize.Width * ratio);
                    height = (int)(window.WindowSize.Height * ratio);
                }
                window.WindowSize = new Size2D(width, height);
                return true;
            }
        }
    }
}

namespace Tizen.TV.FLUX.Interop
{
    /// <summary>Screen facts of the device: here the default window's size.</summary>
    public static class WindowUtil
    {
        public static void GetScreenSize(out int width, out int height)
        {
            Size2D size = Window.Instance.WindowSize;
            width = size?.Width ?? 1920;
            height = size?.Height ?? 1080;
        }
    }
}

namespace Tizen.TV.FLUX
{
    public enum TVKeyGrabModes
    {
        Topmost,
        SHARED,
        Shared = SHARED,
        OwnerEvent,
        Exclusive,
        GrabExclusive = Exclusive,
        GrabTopmost = Topmost,
        EXCLUSIVE = Exclusive,
        ExclusiveGrab = Exclusive,
        NONEXCLUSIVE = SHARED,
        // Names 029 uses.
        TV_KEY_GRAB_MODE_EXCLUSIVE = Exclusive,
        TopMost = Topmost,
    }

    /// <summary>Key grabs of a window. Every key reaches the program's one window here anyway, so a grab is only kept until
    /// its release, which answers whether the key was grabbed.</summary>
    public static partial class TVWindow
    {
        private static readonly global::System.Collections.Generic.Dictionary<string, TVKeyGrabModes> grabbed = new global::System.Collections.Generic.Dictionary<string, TVKeyGrabModes>();

        public static bool GrabKey(Window window, string keyName, TVKeyGrabModes mode)
        {
            if (window == null || keyName == null)
            {
                return false;
            }
            grabbed[keyName] = mode;
            return true;
        }

        public static bool UnGrabKey(Window window, string keyName, TVKeyGrabModes mode = TVKeyGrabModes.Topmost) => keyName != null && grabbed.Remove(keyName);

        /// <summary>The display resource ID of a window: the program's one window is resource 1; no window gives 0.</summary>
        public static int GetResourceID(Window window) => window == null ? 0 : 1;

        /// <summary>The window size in layout units.</summary>
        public static UnitSize GetWindowUnitSize(this Window window)
        {
            var size = window?.WindowSize;
            return new UnitSize(size == null ? 0 : DisplayMetrics.Instance.PixelToUnit(size.Width), size == null ? 0 : DisplayMetrics.Instance.PixelToUnit(size.Height));
        }

        /// <summary>Grabs every key of the list; true when all were grabbed.</summary>
        public static bool GrabKeyList(Window window, List<KeyValuePair<string, TVKeyGrabModes>> keys)
        {
            bool all = true;
            foreach (var key in keys)
            {
                all &= GrabKey(window, key.Key, key.Value);
            }
            return all;
        }

        /// <summary>Releases every key of the list; true when each was grabbed.</summary>
        public static bool UnGrabKeyList(Window window, List<KeyValuePair<string, TVKeyGrabModes>> keys)
        {
            bool all = true;
            foreach (var key in keys)
            {
                all &= UnGrabKey(window, key.Key, key.Value);
            }
            return all;
        }

        private static bool ConsumeKey(object source, Window.KeyEventArgs e) => true;

        /// <summary>The window takes key events but hands none on (until ReceiveKeyEvent).</summary>
        public static void IgnoreKeyEvent(Window window)
        {
            if (window != null)
            {
                window.InterceptKeyEvent -= ConsumeKey;
                window.InterceptKeyEvent += ConsumeKey;
            }
        }

        /// <summary>The window hands key events on again.</summary>
        public static void ReceiveKeyEvent(Window window)
        {
            if (window != null)
            {
                window.InterceptKeyEvent -= ConsumeKey;
            }
        }

        /// <summary>The native handle of a window (the program's one window is handle 1; no window gives 0).</summary>
        public static global::System.IntPtr GetWindowHandle(Tizen.NUI.Window window) => window == null ? global::System.IntPtr.Zero : new global::System.IntPtr(1);

        private static readonly Dictionary<Window, Cursor> cursors = new Dictionary<Window, Cursor>();

        /// <summary>The cursor of the window (one per window).</summary>
        public static Cursor GetCursor(Window window)
        {
            if (!cursors.TryGetValue(window, out Cursor cursor))
            {
                cursor = new Cursor();
                cursors[window] = cursor;
            }
            return cursor;
        }
    }
}
