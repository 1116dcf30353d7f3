// FLUX core additions for 079 (the on-screen remote's TV front end; own code over the NUI stand-in): the icon
// button of the number pad with a tooltip attached beside it, the icon of a text button, the layout stroke flag, the root layout's
// orientation events, the UI direction of the system, custom colour presets from a file and the destroy helper.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;

namespace Tizen.TV.FLUX
{
    public partial class SystemProperty
    {
        /// <summary>The writing direction of the UI (RTL for Arabic, Hebrew ...).</summary>
        public UIDirection UIDirection { get; set; } = UIDirection.LTR;
    }

    public partial class FluxView
    {
        /// <summary>Another name of DirectionChanged.</summary>
        public event EventHandler<DirectionChangedEventArgs> UIDirectionChangedEvent
        {
            add => DirectionChanged += value;
            remove => DirectionChanged -= value;
        }
    }
}

namespace Tizen.TV.FLUX.Component
{
    /// <summary>A button with an icon: Return executes it; a tooltip can be attached beside it.</summary>
    public partial class ButtonBasicIcon : Component
    {
        private readonly ImageView icon = new ImageView { Name = "Icon" };

        public ButtonBasicIcon(string presetName, string componentType) : base(presetName, componentType ?? "ButtonBasicIcon")
        {
            Focusable = true;
            Add(icon);
        }

        public string IconResourceURL
        {
            get => icon.ResourceUrl;
            set => icon.ResourceUrl = value;
        }

        public UnitSize IconSize { get; set; }

        /// <summary>The icon takes the theme's overlay colour instead of its own.</summary>
        public bool UseOverlayColor { get; set; }

        /// <summary>Whether the button plays the default select motion when executed.</summary>
        public bool DefaultSelectMotionEnabled { get; set; } = true;

        public Tooltip AttachedTooltip { get; private set; }

        public void AttachTooltip(Tooltip tooltip, Tooltip.ArrowImagePosition position)
        {
            if (tooltip == null)
            {
                return;
            }
            tooltip.ArrowPosition = position;
            if (tooltip.GetParent() != this)
            {
                Add(tooltip);
            }
            AttachedTooltip = tooltip;
        }

        public void DettachTooltip(Tooltip tooltip)
        {
            if (tooltip != null && tooltip.GetParent() == this)
            {
                Remove(tooltip);
            }
            if (AttachedTooltip == tooltip)
            {
                AttachedTooltip = null;
            }
        }
    }

    public partial class ButtonBasicText
    {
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

    public partial class UIPlate
    {
        /// <summary>Whether the plate draws its stroke colour.</summary>
        public bool BackgroundStrokeColorVisible { get; set; } = true;
    }

    public partial class Layout
    {
        /// <summary>Whether the layout draws its theme stroke around its background.</summary>
        public bool StrokeEnabled { get; set; }
    }

    public partial class RootLayout
    {
        private EventHandler<Window.ResizedEventArgs> landscapeHandler;
        private EventHandler<Window.ResizedEventArgs> portraitHandler;
        private bool watchingWindow;

        /// <summary>The window was resized to landscape (width not less than height).</summary>
        public event EventHandler<Window.ResizedEventArgs> LandscapeHandler
        {
            add { WatchWindow(); landscapeHandler += value; }
            remove => landscapeHandler -= value;
        }

        /// <summary>The window was resized to portrait.</summary>
        public event EventHandler<Window.ResizedEventArgs> PortraitHandler
        {
            add { WatchWindow(); portraitHandler += value; }
            remove => portraitHandler -= value;
        }

        /// <summary>Puts a page's layout (handed over as an object) in this root layout.</summary>
        public void Add(object child)
        {
            if (child is View view)
            {
                base.Add(view);
            }
        }

        public void Remove(object child)
        {
            if (child is View view && view.GetParent() == this)
            {
                base.Remove(view);
            }
        }

        private void WatchWindow()
        {
            if (!watchingWindow)
            {
                watchingWindow = true;
                Window.Instance.Resized += OnWindowResized;
            }
        }

        private void OnWindowResized(object sender, Window.ResizedEventArgs e)
        {
            Size2D size = e.WindowSize;
            if (size == null)
            {
                return;
            }
            (size.Width >= size.Height ? landscapeHandler : portraitHandler)?.Invoke(this, e);
        }
    }

    public static partial class ColorPresetManager
    {
        /// <summary>
        /// Adds the presets of a JSON file: every property names a preset and holds its chips by
        /// state ({"CP_X": {"Normal": "CC_A", "Focused": "CC_B"}}).
        /// </summary>
        public static void UpdateColorPresetTable(string jsonFilePath)
        {
            using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(jsonFilePath)))
            {
                foreach (JsonProperty presetEntry in doc.RootElement.EnumerateObject())
                {
                    if (presetEntry.Value.ValueKind != JsonValueKind.Object)
                    {
                        continue;
                    }
                    var preset = new ColorPresetBase();
                    foreach (JsonProperty state in presetEntry.Value.EnumerateObject())
                    {
                        preset.ColorPresetSet[state.Name] = state.Value.GetString();
                    }
                    RegisterColorPreset(presetEntry.Name, preset);
                }
            }
        }
    }

    /// <summary>Disposes a view (taking it out of its parent) and clears the field that held it.</summary>
    public static class FluxDestroyUtility
    {
        public static void DestroyView<T>(ref T view) where T : View
        {
            if (view != null)
            {
                view.Unparent();
                view.Dispose();
                view = null;
            }
        }
    }

    public partial class Tooltip
    {
        /// <summary>The side of the tooltip its arrow points from.</summary>
        public enum ArrowImagePosition { Top, Bottom, Left, Right, Up = Top, BOTTOM_CENTER = Bottom, BOTTOM_LEFT = Bottom, BOTTOM_RIGHT = Bottom, BottomRight = Bottom, TopLeft = Top, TopRight = Top }

        public Tooltip(string presetName, string text) : this(presetName)
        {
            Label = text;
        }

        public string Label
        {
            get => Text;
            set => Text = value;
        }

        public ArrowImagePosition ArrowPosition { get; set; }

        public int MultiLineMaxWidth { get; set; }
    }
}
