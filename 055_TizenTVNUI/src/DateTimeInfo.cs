/*
 * A TV UI control that shows a date, a time or both as text in one centered TextLabel child, and
 * sizes itself to fit that label. The moment shown comes from the source chosen by Style: the
 * current time, the current time converted to UTC, the current time converted to local time, or a
 * DateTime the app supplies. The string layout comes from Type. Each setter of Style, Type,
 * DateTime and TextAttrs ends in UpdateDateTime, which rebuilds the string and resizes the
 * control. Text styling has two layers, attributes (merged in OnUpdate) and textAttrs (merged by
 * the TextAttrs setter), and ApplyAttributes pushes them to the label field by field, with
 * textAttrs winning.
 */
using System;
using Tizen.TV.Application.Utility;
using Tizen.NUI;
using Tizen.NUI.Binding;
using Tizen.NUI.BaseComponents;


namespace Tizen.TV.NUI
{
    public class DateTimeInfo : Control
    {
        /// <summary>
        /// Builds a control with default attributes by passing a null attrs to the Attributes
        /// constructor.
        /// </summary>
        private static DateTimeInfo CreateInstance()
        {
            TNLog.I("static CreateInstance");
            return new DateTimeInfo(attrs:null);
        }

        /// <summary>
        /// Base text styling, filled only by merging in UpdateAttributes; it is the fallback layer
        /// for ApplyAttributes and the TextAttrs getter.
        /// </summary>
        private Attributes attributes = null;
        /// <summary>
        /// The single child that holds the formatted string; its natural size decides the control's
        /// Size2D.
        /// </summary>
        private TextLabel text = null;
        /// <summary>
        /// Only read when Style is Customed; until the app sets it, it holds default(DateTime).
        /// </summary>
        private DateTime customedDateTime = default(DateTime);
        private DataStyle dataStyle = DataStyle.Current;
        private FormatType dataType = FormatType.YearMonthDay;
        /// <summary>
        /// Override layer set through the TextAttrs property; any non-null field here beats the
        /// same field in attributes.
        /// </summary>
        private TextAttributes textAttrs = null;

        /// @cond TV
        /// <summary>
        /// The constructor which receives the name of style.
        /// </summary>
        /// <param name="style">The name of style</param>
        /// @endcond
        public DateTimeInfo(string style) : base(style, "DateTimeInfo")
        {
            TNLog.I("Constructor, style = " + style);
            // The field initializer leaves attributes null, so this always creates an empty
            // Attributes; the style name is handed only to the base class here.
            if (attributes == null)
            {
                attributes = new Attributes();
            }
            // The label must exist before any update, because UpdateDateTime, ApplyAttributes and
            // UpdateTextAttributes return early while it is null.
            Initialize();
        }

        /// @cond TV
        /// <summary>
        /// The constructor which will receive the attributes created by user.
        /// If attrs is null. The default attributes will be used.
        /// </summary>
        /// <param name="attrs">The attributes for DateTimeInfo.</param>
        /// @endcond
        public DateTimeInfo(Attributes attrs = null) : base(attrs, "DateTimeInfo")
        {
            TNLog.I("Constructor with attrs");
            // The attrs argument goes only to the base constructor; this field starts empty and
            // takes text settings only through UpdateAttributes.
            if (attributes == null)
            {
                attributes = new Attributes();
            }
            Initialize();
        }

        /// @cond TV
        /// <summary>
        /// The source of the displayed DateTime.
        /// </summary>
        /// @endcond
        public DataStyle Style
        {
            get
            {
                return dataStyle;
            }
            set
            {
                dataStyle = value;
                TNLog.I("dataStyle = " + dataStyle);
                // Switching source rebuilds the string at once, e.g. from Current to Customed
                // shows customedDateTime on the next line of UpdateDateTime.
                UpdateDateTime();
            }
        }

        /// @cond TV
        /// <summary>
        /// The format of DateTime
        /// </summary>
        /// @endcond
        public FormatType Type
        {
            get
            {
                return dataType;
            }
            set
            {
                dataType = value;
                TNLog.I("dataType = " + dataType);
                // A new format can change the text length, so UpdateDateTime also recomputes the
                // control size.
                UpdateDateTime();
            }
        }

        /// @cond TV
        /// <summary>
        /// If the DataStyle is Customed. App need to provide the dateTime.
        /// </summary>
        /// @endcond
        public DateTime DateTime
        {
            get
            {
                return customedDateTime;
            }
            set
            {
                customedDateTime = value;
                TNLog.I("dateTime = " + customedDateTime);
                // The control shows this value only when Style is Customed; under the other styles
                // it is stored but not displayed.
                UpdateDateTime();
            }
        }

        /// @cond TV
        /// <summary>
        /// The new TextAttributes will overwrite the original attributes given in the construction.
        /// </summary>
        /// @endcond
        public TextAttributes TextAttrs
        {
            get
            {
                // The override layer is returned whole once it exists, even if some of its fields
                // are null and attributes holds them; the result can be null if neither layer was
                // ever set.
                if (textAttrs != null)
                {
                    return textAttrs;
                }
                else
                {
                    return attributes.TextAttrs;
                }
            }
            set
            {
                TNLog.I("set TextAttributes");
                // A null value is ignored, so the existing overrides cannot be cleared through
                // this setter.
                if (value == null)
                {
                    TNLog.I("value is null, return");
                    return;
                }
                UpdateTextAttributes(value);
            }
        }

        protected override void Dispose(DisposeTypes type)
        {
            // Guards against a second dispose reaching Remove and Dispose on the child.
            if (disposed)
            {
                return;
            }

            // The label is detached and disposed only on explicit disposal; the base class is
            // called in every case.
            if (type == DisposeTypes.Explicit)
            {
                if (text != null)
                {
                    Remove(text);
                    text.Dispose();
                    text = null;
                }
            }
            base.Dispose(type);
        }

        protected override void OnUpdate(Control.Attributes attrs)
        {
            TNLog.I("receive OnUpdate callback");
            // Only attributes of this control's own Attributes type are merged; any other
            // Control.Attributes leaves the text styling and the string unchanged.
            var attributes = attrs as Attributes;
            if (attributes != null)
            {
                UpdateAttributes(attributes);
                ApplyAttributes();
                // Re-running the update after styling is needed because a new font or point size
                // changes the label's natural size, which the control copies.
                UpdateDateTime();
            }
        }

        private void Initialize()
        {
            TNLog.I("create components");
            // Natural-size resize policies let NaturalSize2D track the text, and the center pivot
            // and parent origin keep the label centered inside the control.
            text = new TextLabel
            {
                WidthResizePolicy = ResizePolicyType.UseNaturalSize,
                HeightResizePolicy = ResizePolicyType.UseNaturalSize,
                PositionUsesPivotPoint = true,
                ParentOrigin = ParentOrigin.Center,
                PivotPoint = PivotPoint.Center,
                MatchSystemLanguageDirection = true
            };
            Add(text);
        }
        
        private void UpdateAttributes(Attributes attrs)
        {
            if (attrs == null)
            {
                return;
            }
            TNLog.I("Update attributes");
            // Merges field by field: only non-null fields overwrite, so a partial update such as
            // PointSize alone keeps the earlier FontFamily and colors.
            if (attrs.TextAttrs != null)
            {
                if (attributes.TextAttrs == null)
                {
                    attributes.TextAttrs = new TextAttributes();
                }
                if (attrs.TextAttrs.FontFamily != null)
                {
                    attributes.TextAttrs.FontFamily = attrs.TextAttrs.FontFamily;
                }
                if (attrs.TextAttrs.PointSize != null)
                {
                    attributes.TextAttrs.PointSize = attrs.TextAttrs.PointSize;
                }
                if (attrs.TextAttrs.TextColor != null)
                {
                    attributes.TextAttrs.TextColor = attrs.TextAttrs.TextColor;
                }
                if (attrs.TextAttrs.BackgroundColor != null)
                {
                    attributes.TextAttrs.BackgroundColor = attrs.TextAttrs.BackgroundColor;
                }
            }
        }

        private void ApplyAttributes()
        {
            if (text == null)
            {
                return;
            }
            TNLog.I("Apply Text attributes");
            bool fontFamilyUpdated = false;
            bool pointSizeUpdated = false;
            bool textColorUpdated = false;
            bool backgroundColorUpdated = false;
            // First pass applies overrides and records each field it set, so the second pass does
            // not overwrite it with the base value.
            if (textAttrs != null)
            {
                if (textAttrs.FontFamily != null)
                {
                    fontFamilyUpdated = true;
                    string fontFamily = textAttrs.FontFamily;
                    TNLog.I("textAttrs.FontFamily = " + fontFamily);
                    text.FontFamily = fontFamily;
                }
                if (textAttrs.PointSize != null)
                {
                    pointSizeUpdated = true;
                    // PointSize is nullable in TextAttributes; the cast is safe only because of
                    // the null check above.
                    float pointSize = (float)textAttrs.PointSize;
                    TNLog.I("textAttrs.PointSize = " + pointSize);
                    text.PointSize = pointSize;
                }
                if (textAttrs.TextColor != null)
                {
                    textColorUpdated = true;
                    float r = textAttrs.TextColor.R;
                    float g = textAttrs.TextColor.G;
                    float b = textAttrs.TextColor.B;
                    float a = textAttrs.TextColor.A;
                    TNLog.I("textAttrs.TextColor, r = " + r + ", g = " + g + ", b = " + b + ", a = " + a);
                    // A new Color is built from the components rather than assigning the stored
                    // object.
                    text.TextColor = new Color(r, g, b, a);
                }
                if (textAttrs.BackgroundColor != null)
                {
                    backgroundColorUpdated = true;
                    float r = textAttrs.BackgroundColor.R;
                    float g = textAttrs.BackgroundColor.G;
                    float b = textAttrs.BackgroundColor.B;
                    float a = textAttrs.BackgroundColor.A;
                    TNLog.I("textAttrs.BackgroundColor, r = " + r + ", g = " + g + ", b = " + b + ", a = " + a);
                    text.BackgroundColor = new Color(r, g, b, a);
                }
            }
            // Second pass fills only the fields the overrides left unset, e.g. overrides with
            // PointSize 30 and base with PointSize 20 and FontFamily set give size 30 with the
            // base font.
            if (attributes.TextAttrs != null)
            {
                if (!fontFamilyUpdated && attributes.TextAttrs.FontFamily != null)
                {
                    string fontFamily = attributes.TextAttrs.FontFamily;
                    TNLog.I("attributes.TextAttrs.FontFamily = " + fontFamily);
                    text.FontFamily = fontFamily;
                }
                if (!pointSizeUpdated && attributes.TextAttrs.PointSize != null)
                {
                    float pointSize = (float)attributes.TextAttrs.PointSize;
                    TNLog.I("PointSize = " + pointSize);
                    text.PointSize = pointSize;
                }
                if (!textColorUpdated && attributes.TextAttrs.TextColor != null)
                {
                    float r = attributes.TextAttrs.TextColor.R;
                    float g = attributes.TextAttrs.TextColor.G;
                    float b = attributes.TextAttrs.TextColor.B;
                    float a = attributes.TextAttrs.TextColor.A;
                    TNLog.I("TextColor, r = " + r + ", g = " + g + ", b = " + b + ", a = " + a);
                    text.TextColor = new Color(r, g, b, a);
                }
                if (!backgroundColorUpdated && attributes.TextAttrs.BackgroundColor != null)
                {
                    float r = attributes.TextAttrs.BackgroundColor.R;
                    float g = attributes.TextAttrs.BackgroundColor.G;
                    float b = attributes.TextAttrs.BackgroundColor.B;
                    float a = attributes.TextAttrs.BackgroundColor.A;
                    TNLog.I("BackgroundColor, r = " + r + ", g = " + g + ", b = " + b + ", a = " + a);
                    text.BackgroundColor = new Color(r, g, b, a);
                }
            }
        }

        private void UpdateDateTime()
        {
            if (text == null)
            {
                return;
            }
            TNLog.I(nameof(UpdateDateTime));
            // Starts as default DateTime; if a TimeUtil call below throws, the error is logged and
            // this default value is formatted and shown instead.
            DateTime newDateTime = new DateTime();
            if (dataStyle == DataStyle.Current)
            {
                try
                {
                    newDateTime = TimeUtil.CurrentTime;
                }
                catch (Exception e)
                {
                    TNLog.E("Exception message: " + e.Message);
                }
            }
            else if (dataStyle == DataStyle.Utc)
            {
                // UTC and Local both start from TimeUtil.CurrentTime and differ only in the
                // conversion applied.
                try
                {
                    DateTime currentTime = TimeUtil.CurrentTime;
                    newDateTime = TimeUtil.ConvertToUtcTime(currentTime);
                }
                catch (Exception e)
                {
                    TNLog.E("Exception message: " + e.Message);
                }
            }
            else if (dataStyle == DataStyle.Local)
            {
                try
                {
                    DateTime currentTime = TimeUtil.CurrentTime;
                    newDateTime = TimeUtil.ConvertToLocalTime(currentTime);
                }
                catch (Exception e)
                {
                    TNLog.E("Exception message: " + e.Message);
                }
            }
            else
            {
                // Any style other than the three above, so Customed, shows the app-supplied value.
                newDateTime = customedDateTime;
            }

            string dateTimeString = string.Empty;
            // This format has no single counterpart and is built from two strings, e.g. a MonthDay
            // part and an HourMinAMPM part joined as "date, time".
            if (dataType == FormatType.MonthDayHourMinAMPM)
            {
                string dateString = TimeUtil.ConvertToDateTimeString(newDateTime, TimeUtil.TimeStringFormatType.MonthDay, true);
                string timeString = TimeUtil.ConvertToDateTimeString(newDateTime, TimeUtil.TimeStringFormatType.HourMinAMPM, true);
                dateTimeString = dateString + ", " + timeString;
            }
            else
            {
                // The format is mapped by name, so every other FormatType member needs a member of
                // the same name in TimeUtil.TimeStringFormatType, or Enum.Parse throws and the
                // update stops before the text is set.
                dateTimeString = TimeUtil.ConvertToDateTimeString(newDateTime, (TimeUtil.TimeStringFormatType)Enum.Parse(typeof(TimeUtil.TimeStringFormatType), dataType.ToString()), true);
            }
            TNLog.I("dataType = " + dataType + ", dateTimeString = " + dateTimeString);
            text.Text = dateTimeString;

            // Read after setting Text so the natural size reflects the new string.
            int width = text.NaturalSize2D.Width;
            int height = text.NaturalSize2D.Height;
            TNLog.I("width = " + width + ", height = " + height);
            Size2D size = new Size2D(width, height);
            // Resizing only on change avoids resetting Size2D when the text keeps the same size.
            if (!Size2D.EqualTo(size))
            {
                TNLog.I("reSize");
                Size2D = size;
            }
        }

        private void UpdateTextAttributes(TextAttributes attrs)
        {
            // Returns before storing anything once the label is gone, so overrides given after
            // explicit disposal are dropped.
            if (text == null)
            {
                return;
            }
            // Overrides accumulate across calls: each call merges its non-null fields into the
            // same object, and no call clears a field.
            if (textAttrs == null)
            {
                textAttrs = new TextAttributes();
            }
            if (attrs.FontFamily != null)
            {
                string fontFamily = attrs.FontFamily;
                TNLog.I("fontFamily = " + fontFamily);
                textAttrs.FontFamily = fontFamily;
            }
            if (attrs.PointSize != null)
            {
                float pointSize = (float)attrs.PointSize;
                TNLog.I("pointSize = " + pointSize);
                textAttrs.PointSize = pointSize;
            }
            if (attrs.TextColor != null)
            {
                TNLog.I("textColor, r = " + attrs.TextColor.R + ", g = " + attrs.TextColor.G + ", b = " + attrs.TextColor.B + ", a = " + attrs.TextColor.A);
                // The TextColor object is stored as given; ApplyAttributes later reads its
                // components into a new Color.
                textAttrs.TextColor = attrs.TextColor;
            }
            if (attrs.BackgroundColor != null)
            {
                TNLog.I("backgroundColor, r = " + attrs.BackgroundColor.R + ", g = " + attrs.BackgroundColor.G + ", b = " + attrs.BackgroundColor.B + ", a = " + attrs.BackgroundColor.A);
                textAttrs.BackgroundColor = attrs.BackgroundColor;
            }

            // Applying then updating keeps the control size in step with the new font or point
            // size.
            ApplyAttributes();
            UpdateDateTime();
        }

        /// <summary>
        /// Source of the shown moment, read by UpdateDateTime.
        /// </summary>
        public enum DataStyle
        {
            Current,
            Utc,
            Local,
            Customed
        }

        /// <summary>
        /// Layout of the shown string; each name other than MonthDayHourMinAMPM is passed to
        /// TimeUtil by name.
        /// </summary>
        public enum FormatType
        {
            YearMonthDay,
            MonthDayWeekday,
            HourMinAMPM,
            YearMonthDayHourMinAPPM,
            MonthDayWeekdayHourMinAMPM,
            MonthDay,
            MonthDayHourMinAMPM
        }

        /// @cond TV
        /// <summary>
        /// Defines the attributes for DateTimeInfo.
        /// </summary>
        /// @endcond
        public class Attributes : Control.Attributes
        {
            /// @cond TV
            /// <summary>
            /// The TextAttributes.
            /// </summary>
            /// @endcond
            public TextAttributes TextAttrs = null;

            /// @cond TV
            /// <summary>
            /// Constructor.
            /// </summary>
            /// @endcond
            public Attributes()
            {
            }
            /// @cond TV
            /// <summary>
            /// Copy constructor.
            /// </summary>
            /// @endcond
            public Attributes(Attributes attrs) : base(attrs)
            {
                TNLog.I("Constructor with attrs");
                // With a null source only the base part is copied and TextAttrs stays null.
                if (attrs == null)
                {
                    return;
                }
                if (attrs.TextAttrs != null)
                {
                    if (TextAttrs == null)
                    {
                        TextAttrs = new TextAttributes();
                    }
                    // The clone replaces the object made just above, so the copy does not share
                    // its TextAttributes with the source.
                    TextAttrs = attrs.TextAttrs.Clone() as TextAttributes;
                }
            }

            /// @cond TV
            /// <summary>
            /// Clone method.
            /// </summary>
            /// @endcond
            public override Control.Attributes Clone()
            {
                // Returns a copy built by the copy constructor, so changes to the result do not
                // reach this object's TextAttrs.
                TNLog.I("Clone Attributes");
                return new Attributes(this);
            }
        }
    }
}
