/*
 * Shared helpers and preset-based FLUX components for the source widget. Two teardown helpers
 * hide, unparent and dispose a layout or component and clear the caller's field through ref.
 * SetGrabKey and SetUnGrabKey grab and release the ten digit keys on the main window in shared
 * mode and are meant to be called as a pair. The component subclasses set size and fixed options
 * in their constructors; the popups and wide input field claim every key, the option list claims
 * only a pressed Up key, and the rest keep the base key handling.
 */
using Tizen.Applications;
using Tizen.NUI;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;

namespace Tizen.Tv.App.CoBA.Widget.Source
{
    public class WidgetCommon
    {
        /// <summary>
        /// Taking the field by ref lets the helper null it, so a second call on the same field does
        /// nothing instead of disposing twice.
        /// </summary>
        public static void DisposeAndEraseLayout<T>(ref T layout) where T : Layout
        {
            if (layout != null)
            {
                layout.Hide();
                layout.Unparent();
                layout.Dispose();
                layout = null;
            }
        }

        /// <summary>
        /// Hides, detaches and disposes a component, and nulls the caller's field (as for layouts).
        /// </summary>
        public static void DisposeAndEraseComponent<T>(ref T component) where T : Component
        {
            if (component != null)
            {
                component.Hide();
                component.Unparent();
                component.Dispose();
                component = null;
            }
        }

        /// <summary>
        /// Grabs in SHARED mode, key names "0" to "9"; SetUnGrabKey releases exactly the same ten
        /// names with the same mode.
        /// </summary>
        public static void SetGrabKey()
        {
            TVWindow.GrabKey(Window.Instance, "0", TVKeyGrabModes.SHARED);
            TVWindow.GrabKey(Window.Instance, "1", TVKeyGrabModes.SHARED);
            TVWindow.GrabKey(Window.Instance, "2", TVKeyGrabModes.SHARED);
            TVWindow.GrabKey(Window.Instance, "3", TVKeyGrabModes.SHARED);
            TVWindow.GrabKey(Window.Instance, "4", TVKeyGrabModes.SHARED);
            TVWindow.GrabKey(Window.Instance, "5", TVKeyGrabModes.SHARED);
            TVWindow.GrabKey(Window.Instance, "6", TVKeyGrabModes.SHARED);
            TVWindow.GrabKey(Window.Instance, "7", TVKeyGrabModes.SHARED);
            TVWindow.GrabKey(Window.Instance, "8", TVKeyGrabModes.SHARED);
            TVWindow.GrabKey(Window.Instance, "9", TVKeyGrabModes.SHARED);
        }

        public static void SetUnGrabKey()
        {
            TVWindow.UnGrabKey(Window.Instance, "0", TVKeyGrabModes.SHARED);
            TVWindow.UnGrabKey(Window.Instance, "1", TVKeyGrabModes.SHARED);
            TVWindow.UnGrabKey(Window.Instance, "2", TVKeyGrabModes.SHARED);
            TVWindow.UnGrabKey(Window.Instance, "3", TVKeyGrabModes.SHARED);
            TVWindow.UnGrabKey(Window.Instance, "4", TVKeyGrabModes.SHARED);
            TVWindow.UnGrabKey(Window.Instance, "5", TVKeyGrabModes.SHARED);
            TVWindow.UnGrabKey(Window.Instance, "6", TVKeyGrabModes.SHARED);
            TVWindow.UnGrabKey(Window.Instance, "7", TVKeyGrabModes.SHARED);
            TVWindow.UnGrabKey(Window.Instance, "8", TVKeyGrabModes.SHARED);
            TVWindow.UnGrabKey(Window.Instance, "9", TVKeyGrabModes.SHARED);
        }
    } 

    class SourceWidgetPopupBottom : PopupBottom
    {
        public SourceWidgetPopupBottom(string preset, UnitSize unitSize, string titleText) : base(preset)
        {
            UnitSize = unitSize;
            TitleText = titleText;
        }

        /// <summary>
        /// Returning true for every key, pressed or released, marks all input as handled by this
        /// popup.
        /// </summary>
        public override bool OnKey(Key key)
        {
            return true;
        }
    }

    class SourceWidgetPopupBottomNoTitle : PopupBottom
    {
        public SourceWidgetPopupBottomNoTitle(string preset, UnitSize unitSize) : base(preset)
        {
            UnitSize = unitSize;
        }

        /// <summary>
        /// Same as the titled popup: every key is reported as handled.
        /// </summary>
        public override bool OnKey(Key key)
        {
            return true;
        }
    }

    class SourceWidgetInputFieldWide : InputFieldWide
    {
        public SourceWidgetInputFieldWide(string preset, UnitSize unitSize, string text) : base(preset)
        {
            UnitSize = unitSize;
            // Automatic move from focused to selected state is turned off.
            EnableChangeStateFromFocusedToSelectedAutomatically = false;
            // The 30-character limit is set both on the field and in the input panel data below;
            // keep the two values equal when changing either.
            MaximumInputtedTextLength = 30;
            Focusable = true;
            AutoCapitalType = AutoCapitalTypes.NONE;
            Text = text;
            SendSpecificDataToInputPanel("entrylimit=30");
        }

        /// <summary>
        /// Every key is reported as handled, so none reaches the base field handling after this
        /// override.
        /// </summary>
        public override bool OnKey(Key key)
        {
            return true;
        }
    }

    class SourceWidgetListOption : ListOption
    {
        public SourceWidgetListOption(string preset, UnitSize unitSize) : base(preset)
        {
            UnitSize = unitSize;
            // Items are 10 high with no gap between rows.
            ItemHeight = 10;
            RowGap = 0;
            Focusable = true;
        }

        /// <summary>
        /// Only a key-down named "Up" returns true; a null key, any release and every other key
        /// return false.
        /// </summary>
        public override bool OnKey(Key key)
        {
            if (key?.State == Key.StateType.Down)
            {
                if (key.KeyPressedName == "Up")
                {
                    return true;
                }
            }
            return false;
        }
    }

    class SourceWidgetTextBox : TextBox
    {
        public SourceWidgetTextBox(string preset, UnitSize unitSize, string text) : base(preset)
        {
            UnitSize = unitSize;
            Text = text;
            // Text stays on one line and is centered vertically in the box.
            MultiLine = false;
            VerticalAlign = VerticalAlignment.Center;
        }
    }

    class SourceWidgetUIPlateRound : UIPlate
    {
        public SourceWidgetUIPlateRound(UnitSize unitSize) : base()
        {
            UnitSize = unitSize;
            // PlateType "Round" selects the rounded plate style.
            PlateType = "Round";
            Focusable = false;
        }
    }

    class SourceWidgetImageBox : ImageBox
    {
        public SourceWidgetImageBox(string url, UnitSize unitSize) : base(url)
        {
            UnitSize = unitSize;
            Focusable = false;
            // With pivot and parent origin both at Center and positions measured from the pivot, a
            // position of (0, 0) puts the image's center on the parent's center.
            PositionUsesPivotPoint = true;
            ParentOrigin = Tizen.NUI.ParentOrigin.Center;
            PivotPoint = Tizen.NUI.PivotPoint.Center;
        }
    }

    class SourceWidgetDivider : Divider
    {
        public SourceWidgetDivider(string preset, UnitSize unitSize) : base(preset)
        {
            UnitSize = unitSize;
        }
    }

    class SourceWidgetProgressBarWide : ProgressBarWide
    {
        public SourceWidgetProgressBarWide(string preset, UnitSize unitSize) : base(preset)
        {
            UnitSize = unitSize;
            // Values range from 0 to 100.
            MinValue = 0;
            MaxValue = 100;
        }
    }
}
