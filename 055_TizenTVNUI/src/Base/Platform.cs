using System;
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;

namespace Tizen.TV.NUI
{
    /// <summary>Shared values of the TV controls: opacities, durations, curves, device names.</summary>
    public static class Constants
    {
        public const float OPACITY_ORIGINAL = 1.0f;
        public const float OPACITY_DIM = 0.4f;
        public const float OPACITY_HIDE = 0.0f;
        public const int DURATION_20FRAME = 333;
        public const int DURATION_APPEAR_OPACITY = 700;
        public static readonly Vector2 CURVE_BASIC_V1 = new Vector2(0.17f, 0.17f);
        public static readonly Vector2 CURVE_BASIC_V2 = new Vector2(0.3f, 1.0f);
        public const string NUMBERPAD_DEVICENAME = "Virtual Numberpad";
    }

    /// <summary>Sound feedback of the controls (navigation move, select) over the system feedback player.</summary>
    public class AudioFeedback
    {
        private static AudioFeedback instance;

        public enum Pattern
        {
            MoveNavigation,
            Navi = MoveNavigation,
            ArrowNavigation = MoveNavigation,
            Select,
        }

        public static AudioFeedback Instance => instance ?? (instance = new AudioFeedback());

        /// <summary>Sounds play only while this is on.</summary>
        public bool StateAudioFeedbackEnable { get; set; } = true;

        /// <summary>The pattern played last (what a listener hears).</summary>
        public Pattern? LastPlayed { get; private set; }

        /// <summary>Plays the pattern; 0 when played, -1 when feedback is off (the callers test the code).</summary>
        public int Play(Pattern pattern)
        {
            if (!StateAudioFeedbackEnable)
            {
                return -1;
            }
            LastPlayed = pattern;
            Tizen.Log.Info("TV.NUI", "audio feedback: " + pattern);
            return 0;
        }
    }

    /// <summary>How a window grabs a key.</summary>
    public enum TVKeyGrabModes
    {
        Exclusive,
        OnTopPositionGrab,
        GrabTopmost,
        Shared,
    }

    /// <summary>TV extensions of the window: key grabs and the window's handles.</summary>
    public static class TVWindow
    {
        private static readonly Dictionary<string, TVKeyGrabModes> grabbedKeys = new Dictionary<string, TVKeyGrabModes>();

        public static bool GrabKey(Window window, string keyName, TVKeyGrabModes mode)
        {
            grabbedKeys[keyName] = mode;
            return true;
        }

        public static bool UnGrabKey(Window window, string keyName, TVKeyGrabModes mode)
        {
            return grabbedKeys.Remove(keyName);
        }

        public static int GetResourceID(Window window) => window == null ? 0 : 1;

        public static IntPtr GetWindowHandle(Window window) => window == null ? IntPtr.Zero : new IntPtr(1);
    }

    /// <summary>Edges of a sprite image (indexes of its split sizes).</summary>
    public enum SpriteSizeState
    {
        Start = 0,
        End = 1,
        Top = 2,
        Bottom = 3,
    }

    /// <summary>Resource helpers of the controls.</summary>
    internal static class Utility
    {
        internal static string HighlightBgResource => Tizen.TV.UIFW.UIConfig.ResourceUtility.GetCommonResourcePath("component/c_highlight/c_highlight_bg.9.png");
    }

    /// <summary>Counts key presses for the key repeat handling.</summary>
    public static class TVKeyExtension
    {
        public static int KeyPressedCount { get; set; }
    }

    /// <summary>Moves the key focus to a control touched by a pointer, remembering the touched item.</summary>
    public class TouchFocusManager
    {
        private static TouchFocusManager instance;

        public static TouchFocusManager Instance => instance ?? (instance = new TouchFocusManager());

        public int GroupIndex { get; private set; }
        public int ItemIndex { get; private set; }

        public void SetFocus(View view, int groupIndex, int itemIndex)
        {
            GroupIndex = groupIndex;
            ItemIndex = itemIndex;
            FocusManager.Instance.SetCurrentFocusView(view);
        }
    }

    /// <summary>The text styles (font, size, colour) by style name and state.</summary>
    internal static class FontStyle
    {
        internal static TextAttributes GetAttribute(string style, string state, bool enlarge, EnlargeType enlargeType, bool highContrast)
        {
            bool white = style != null && style.Contains("WHITE");
            float pointSize = style != null && style.Contains("TITLE") ? 26f : 20f;
            if (enlarge && enlargeType != EnlargeType.None)
            {
                pointSize *= 1.25f;
            }
            Color color = white ? new Color(1f, 1f, 1f, 1f) : new Color(17f / 255f, 17f / 255f, 17f / 255f, 1f);
            if (state == "Disable" || state == "DisableFocused")
            {
                color = new Color(color.R, color.G, color.B, Constants.OPACITY_DIM);
            }
            if (highContrast)
            {
                color = state == "Focused" ? new Color(0f, 0f, 0f, 1f) : new Color(1f, 1f, 1f, 1f);
            }
            return new TextAttributes
            {
                FontFamily = "QuavilorOne",
                PointSize = pointSize,
                TextColor = color,
            };
        }
    }
}
