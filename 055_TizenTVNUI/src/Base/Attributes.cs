using System;
using Tizen.NUI;

namespace Tizen.TV.NUI
{
    /// <summary>Attributes of a child view of a control: position, size, opacity.</summary>
    public class ViewAttributes
    {
        public Position Position;
        public Size Size;
        public float? Opacity;

        public ViewAttributes() { }

        public ViewAttributes(ViewAttributes attrs)
        {
            if (attrs == null)
            {
                return;
            }
            Position = attrs.Position;
            Size = attrs.Size;
            Opacity = attrs.Opacity;
        }

        public virtual ViewAttributes Clone()
        {
            return new ViewAttributes(this);
        }
    }

    /// <summary>Attributes of an image child view.</summary>
    public class ImageAttributes : ViewAttributes
    {
        public string ResourceURL;
        public Rectangle Border;

        public ImageAttributes() { }

        public ImageAttributes(ImageAttributes attrs) : base(attrs)
        {
            if (attrs == null)
            {
                return;
            }
            ResourceURL = attrs.ResourceURL;
            Border = attrs.Border;
        }

        public override ViewAttributes Clone()
        {
            return new ImageAttributes(this);
        }
    }

    /// <summary>Attributes of a text child view.</summary>
    public class TextAttributes : ViewAttributes
    {
        public string Text;
        public Color TextColor;
        public Color BackgroundColor;
        public float? PointSize;
        public string FontFamily;
        public HorizontalAlignment? HorizontalAlignment;
        public VerticalAlignment? VerticalAlignment;
        public bool? EnableAutoScroll;

        public TextAttributes() { }

        public TextAttributes(TextAttributes attrs) : base(attrs)
        {
            if (attrs == null)
            {
                return;
            }
            Text = attrs.Text;
            TextColor = attrs.TextColor;
            BackgroundColor = attrs.BackgroundColor;
            PointSize = attrs.PointSize;
            FontFamily = attrs.FontFamily;
            HorizontalAlignment = attrs.HorizontalAlignment;
            VerticalAlignment = attrs.VerticalAlignment;
            EnableAutoScroll = attrs.EnableAutoScroll;
        }

        public override ViewAttributes Clone()
        {
            return new TextAttributes(this);
        }
    }

    /// <summary>Attributes of an animation: duration, start and end time, curve.</summary>
    public partial class AnimationAttributes
    {
        public int? Duration;
        public int? StartTime;
        public int? EndTime;
        public AnimationCurve? CurveType;

        public AnimationAttributes() { }

        public AnimationAttributes(AnimationAttributes attrs)
        {
            if (attrs == null)
            {
                return;
            }
            Duration = attrs.Duration;
            StartTime = attrs.StartTime;
            EndTime = attrs.EndTime;
            CurveType = attrs.CurveType;
        }

        public AnimationAttributes Clone()
        {
            return new AnimationAttributes(this);
        }
    }
}
