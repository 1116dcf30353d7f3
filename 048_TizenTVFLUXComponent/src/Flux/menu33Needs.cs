// FLUX core (own code): members the settings menu (033) uses on the FLUX components, written plainly over the
// NUI stand-in (values kept; no drawing).
using System;
using System.Collections.Generic;
using Tizen.NUI;

namespace Tizen.TV.FLUX.Component
{
    public partial class Component
    {
        /// <summary>The stroke's distance from the edge (negative: inside).</summary>
        public float BorderlineOffset { get; set; }

        /// <summary>Whether hover events reach the parent too.</summary>
        public bool DispatchParentHoverEvents { get; set; } = true;

        /// <summary>Whether gesture events reach the parent too.</summary>
        public bool DispatchGestureEvents { get; set; } = true;

        /// <summary>Whether the component turns see-through by the menu transparency setting.</summary>
        public bool AutoTransparencyEnabled { get; set; }
    }

    public partial class TextBox
    {
        /// <summary>Whether the large-text setting may enlarge this text.</summary>
        public bool TextEnlargeEnabled { get; set; } = true;

        public bool MatchSystemLanguageDirection
        {
            get => label.MatchSystemLanguageDirection;
            set => label.MatchSystemLanguageDirection = value;
        }

        public float LineGap { get; set; }

        public Vector2 ShadowOffset { get; set; }

        public Vector2 OutStrokeOffset { get; set; }

        public float OutStrokeWidth { get; set; }

        /// <summary>Whether the text is cut out of its background.</summary>
        public bool Cutout { get; set; }

        /// <summary>Lays the text out again after its properties changed.</summary>
        public void Update() => label.Text = Text;

        /// <summary>OverflowOption values by the names callers use.</summary>
        public static class Overflow
        {
            public const int CLIP_TO_BOX = Constant.TextOverflowType.None;
        }

        public static class OverflowOptions
        {
            public const int ELLIPSIS_END = Constant.TextOverflowType.Ellipsis;
            public const int WRAP = TextBoxOverflowOption.MultiLine;
        }

        public static class OverflowType
        {
            public const int MarqueeSet1Second = Constant.TextOverflowType.Marquee;
            public const int ShrinkToFit = TextBoxOverflowOption.ShrinkToFit;
        }
    }

    /// <summary>OverflowOption values of a text box: the three of Constant.TextOverflowType, multi-line wrap and shrink.</summary>
    public static class TextBoxOverflowOption
    {
        public const int MultiLine = 3;
        public const int ShrinkToFit = 4;
    }

    public static class FluxOverflowOption
    {
        public const int OverflowIndicator = Constant.TextOverflowType.Ellipsis;
    }

    public static class TextBoxData
    {
        public static class OverflowOptions
        {
            public const int TextEllipsizeAtEnd = Constant.TextOverflowType.Ellipsis;
        }
    }

    public partial class PopupBase
    {
        /// <summary>The font properties of the message text.</summary>
        public Dictionary<string, object> MessagePropertyMap { get; set; }
    }

    public partial class ScrollBar
    {
        /// <summary>The scroll position (0: at the start).</summary>
        public float CurrentValue { get; set; }
    }

    public partial class UIPlate
    {
        public string PlaneImageResourceURL { get; set; }
    }

    public partial class Switch
    {
        /// <summary>Whether the switch is on.</summary>
        public bool Checked
        {
            get => IsSelected;
            set => IsSelected = value;
        }
    }

    public partial class BlurView
    {
        /// <summary>Whether the blur is running.</summary>
        public bool Activated { get; private set; }

        /// <summary>Whether the blur keeps running while the view is hidden.</summary>
        public bool BlurAliveMode { get; private set; }

        public void Activate() => Activated = true;

        public void Deactivate() => Activated = false;

        public void EnableBlurAliveMode() => BlurAliveMode = true;
    }

    public partial class Tooltip
    {
        public float PointSize { get; set; }
    }

    public partial class TextTileDoubleLine
    {
        public Dictionary<string, object> SubText1PropertyMap { get; set; }

        public float SubTextUnitSizeHeight { get; set; }
    }

    public partial class TextTileSingleLine
    {
        public HorizontalAlignment MainTextHorizontalAlignment { get; set; }

        /// <summary>A tile whose text may be shortened (ellipsis) when it does not fit.</summary>
        public TextTileSingleLine(string presetName, bool isShortenText, bool focusable = true) : this(presetName, focusable)
        {
            IsShortenText = isShortenText;
        }

        /// <summary>Whether the text is shortened (ellipsis) when it does not fit.</summary>
        public bool IsShortenText { get; }
    }

    public static partial class Constant
    {
        public static partial class TextOverflowType
        {
            /// <summary>Ellipsis at rest, scrolling (marquee) while focused.</summary>
            public const int Auto = 5;
        }
    }

    /// <summary>The default values of the popups: the scale of a focused (enlarged) popup, portrait and landscape.</summary>
    public static class PopupDefaultValues
    {
        public static float EnlargePortraitScale { get; set; } = 1.08f;
        public static float EnlargeLandscapeScale { get; set; } = 1.2f;
    }

    public static partial class Utility
    {
        /// <summary>The colour of a 0xRRGGBB value with the given alpha.</summary>
        public static Color Hex2Color(uint hex, float alpha)
        {
            return new Color(((hex >> 16) & 0xFF) / 255f, ((hex >> 8) & 0xFF) / 255f, (hex & 0xFF) / 255f, alpha);
        }
    }

    public abstract partial class Bridge
    {
        /// <summary>Items were added at the end of the group; the list shows the data again.</summary>
        public void NotifyDataAdded(int groupIndex, int count) => List?.ReloadFromBridge();

        /// <summary>One item was inserted (motionEnabled: with the insert motion); the list shows the data again.</summary>
        public void NotifyDataInserted(int groupIndex, int itemIndex, bool motionEnabled) => NotifyDataInserted(groupIndex, itemIndex, 1);
    }

    public partial class TextTileComplex
    {
        public bool SubText1Visibility { get; set; }
    }

    public partial class SpinControlV
    {
        /// <summary>Texts shown instead of the numbers (index = value - MinValue).</summary>
        public List<string> TextStringList { get; set; }

        /// <summary>Whether stepping past an end wraps to the other end.</summary>
        public bool LoopingEnabled { get; set; }

        /// <summary>The number format of the shown values (e.g. "D2").</summary>
        public string TextFormat { get; set; }
    }

    public partial class ListOption
    {
        public partial class ItemData
        {
            public string MainImageURL { get; set; }
        }

        /// <summary>Replaces the data of the item at index and shows its text.</summary>
        public void UpdateData(int index, ItemData data)
        {
            if (index < 0 || index >= DataList.Count)
            {
                return;
            }
            DataList[index] = data;
            if (GetLoadedItemView(0, index) is TextTileBase tile && tile.FindChildByName("Text") is Tizen.NUI.BaseComponents.TextLabel text)
            {
                text.Text = data.Text;
            }
        }
    }

    public partial class ButtonBasicIcon
    {
        /// <summary>Milliseconds the button's tooltip stays shown.</summary>
        public int TimerTime { get; set; }
    }

    public partial class BasicSliderH
    {
        public bool TitleFrontVisibility { get; set; }

        public bool TitleBackVisibility { get; set; }

        public string TrackPreset { get; set; }
    }

    public partial class Divider
    {
        public HorizontalAlignmentType CellHorizontalAlignment { get; set; }
    }
}

namespace Tizen.TV.FLUX
{
    public partial class FluxApplication
    {
        /// <summary>The kinds of resource loading a completion callback waits for.</summary>
        public enum ResourceTaskType
        {
            AllTask,
        }

        /// <summary>
        /// Calls callback once the resource tasks of the type are done, at the latest after timeout ms. Resources
        /// load synchronously here, so the callback is posted to the main loop at once.
        /// </summary>
        public static void AddResourceTaskCompletedCallback(Action<object> callback, int timeout, ResourceTaskType type)
        {
            if (callback == null)
            {
                return;
            }
            var timer = new Tizen.NUI.Timer(1);
            timer.Tick += (s, e) =>
            {
                callback(type);
                return false;
            };
            timer.Start();
        }
    }
}
