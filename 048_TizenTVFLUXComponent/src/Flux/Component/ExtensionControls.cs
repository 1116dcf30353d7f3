// FLUX core (own code, namespace Tizen.TV.FLUX.Component): the controls that the FLUX extension (049) and the
// apps build with: scroll bar, divider, scroll shadow, arrows, the basic text button, header; and the
// helper namespaces they import. Values are kept and shown in the view tree; nothing is drawn.
using System;
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;

namespace Tizen.TV.FLUX.Component
{
    /// <summary>A long press executed a component.</summary>
    public class LongPressExecuteEventArgs : EventArgs
    {
    }

    /// <summary>A scroll bar: the thumb shows which part of the content is in view.</summary>
    public partial class ScrollBar : Component
    {
        public enum DirectionType { Vertical, Horizontal }

        public ScrollBar(string presetName) : base(presetName, "ScrollBar")
        {
            Direction = presetName != null && presetName.Contains("H_") ? DirectionType.Horizontal : DirectionType.Vertical;
        }

        public DirectionType Direction { get; set; }

        /// <summary>The size of the scroll thumb in layout units.</summary>
        public UnitSize ScrollSize { get; set; }

        public uint Value { get; private set; }
        public uint LowerBound { get; private set; }
        public uint UpperBound { get; private set; }

        /// <summary>Moves the thumb to the value within [lower, upper] (a value past the bounds is clamped).</summary>
        public void SetValue(uint value, uint lower, uint upper, bool animate, MotionTypes motionType)
        {
            LowerBound = lower;
            UpperBound = Math.Max(lower, upper);
            Value = Math.Min(Math.Max(value, LowerBound), UpperBound);
        }

        /// <summary>Shows the bar; it would fade out after the duration (ms), which is not drawn here.</summary>
        public void Show(int duration) => Show();

        /// <summary>The scroll position (0: at the start).</summary>
        public float CurrentValue { get; set; }
    }

    /// <summary>A divider line between items or groups (type "DividerV" / "DividerH" ...).</summary>
    public partial class Divider : Component
    {
        public Divider(string presetName) : base(presetName, "Divider")
        {
            DividerType = presetName;
        }

        public string DividerType { get; }

        public string MainColorChip
        {
            get => ThemeColor["MainColor"].ColorChip;
            set => ThemeColor["MainColor"].ColorChip = value;
        }

        public string SubColorChip
        {
            get => ThemeColor["SubColor"].ColorChip;
            set => ThemeColor["SubColor"].ColorChip = value;
        }

        /// <summary>Insets of the line in layout units.</summary>
        public Extents UnitPadding { get; set; } = new Extents();

        public HorizontalAlignmentType CellHorizontalAlignment { get; set; }
    }

    /// <summary>The shadow at the start or end of a scrolled list that shows more content lies beyond.</summary>
    public class ScrollShadow : ComponentBase
    {
        public enum Types { BeforeList, AfterList }

        public ScrollShadow(Types type) : base()
        {
            Type = type;
        }

        public Types Type { get; }
    }

    /// <summary>An arrow icon (a frame animation) that can be touched.</summary>
    public class TouchableArrow : FrameImageBox
    {
        public TouchableArrow() : base() { }

        public string JsonFilePath { get; set; }
    }

    /// <summary>An arrow icon pointing in a direction.</summary>
    public class Arrow : Component
    {
        public enum ArrowDirections { LEFT, RIGHT, UP, DOWN }

        public Arrow(string presetName) : base(presetName, "Arrow") { }

        public ArrowDirections ArrowDirection { get; set; }
    }

    /// <summary>A button with a text: Return executes it.</summary>
    public partial class ButtonBasicText : Component
    {
        private readonly TextLabel label = new TextLabel { Name = "Text" };

        public ButtonBasicText(string presetName) : base(presetName, "ButtonBasicText")
        {
            Focusable = true;
            Add(label);
        }

        public string Text
        {
            get => label.Text;
            set => label.Text = value;
        }

        public UnitSize MaximumUnitSize { get; set; }

        public ButtonBasicText(string templateStyle, string dataText) : this(templateStyle)
        {
            Name = dataText;
        }

        public Dictionary<string, object> LabelPropertyMap { get; set; }
        public Dictionary<string, object> BackgroundPropertyMap { get; set; }
        public int InfoAreaItemGap { get; set; }
        public Aligns InfoAreaAlignment { get; set; }

        /// <summary>A button of a template style with a capsule shape and a data text (the label when given).</summary>
        public ButtonBasicText(string templateStyle, string dataText, ButtonBase.CapsuleTypes capsuleType) : this(templateStyle)
        {
            CapsuleType = capsuleType;
            if (dataText != null)
            {
                Text = dataText;
            }
        }

        public ButtonBase.CapsuleTypes CapsuleType { get; set; }

        public UnitSize MinimumUnitSize { get; set; }

        private ImageView icon;

        /// <summary>An icon beside the text (added on first use).</summary>
        public string IconResourceURL
        {
            get => icon?.ResourceUrl;
            set
            {
                if (icon == null)
                {
                    icon = new ImageView { Name = "Icon" };
                    Add(icon);
                }
                icon.ResourceUrl = value;
            }
        }
    }
}
