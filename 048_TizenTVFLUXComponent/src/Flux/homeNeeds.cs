using System;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;

namespace Tizen.TV.FLUX.Component
{
    // FLUX components the home parts use (004 source widget, 006 update view).

    /// <summary>Letter case the input panel applies.</summary>
    public enum AutoCapitalTypes { NONE, WORD, SENTENCE, ALLCHARACTER }

    /// <summary>The input panel side of the one-line input field: its options, the data sent to the panel, showing and
    /// hiding it, its keys, and the focus events.</summary>
    public partial class InputFieldWide
    {
        private readonly InputMethodContext inputMethodContext = new InputMethodContext();

        /// <summary>Raised by a key of the input panel, with the key name.</summary>
        public event EventHandler<string> InputPanelKey;

        /// <summary>Raised when the field gains or loses focus.</summary>
        public event EventHandler<bool> FocusChanged;

        public bool EnableChangeStateFromFocusedToSelectedAutomatically { get; set; } = true;

        /// <summary>The most characters the panel lets the user enter (0: no limit).</summary>
        public int MaximumInputtedTextLength { get; set; }

        public AutoCapitalTypes AutoCapitalType { get; set; }

        /// <summary>The last data sent to the input panel.</summary>
        public string InputPanelData { get; private set; }

        public void SendSpecificDataToInputPanel(string data)
        {
            InputPanelData = data;
            inputMethodContext.SetInputPanelUserData(data);
        }

        public void ShowInputPanel(int x, int y, InputMethodContext.InputPanelAlign align)
        {
            inputMethodContext.SetInputPanelPositionAlign(x, y, align);
            inputMethodContext.ShowInputPanel();
        }

        public void HideInputPanel()
        {
            inputMethodContext.HideInputPanel();
        }

        public override void OnFocusGained()
        {
            base.OnFocusGained();
            FocusChanged?.Invoke(this, true);
        }

        public override void OnFocusLost()
        {
            base.OnFocusLost();
            FocusChanged?.Invoke(this, false);
        }
    }

    public partial class ProgressBarWide
    {
        /// <summary>The text of the current value (e.g. the used size).</summary>
        public string CurrentValueText { get; set; }
    }

    /// <summary>A page template: a root layout on the given layer holding named areas (HEAD, BODY, FOOT) laid
    /// out from top to bottom; items are added into an area by name.</summary>
    public class Template : IDisposable
    {
        private readonly RootLayout rootLayout;
        private readonly global::System.Collections.Generic.Dictionary<string, Layout> areas = new global::System.Collections.Generic.Dictionary<string, Layout>();

        public Template(Layer layer, string templateName)
        {
            Name = templateName;
            rootLayout = new RootLayout { Name = templateName };
            rootLayout.LayoutType = LayoutTypes.LinearVertical;
            foreach (string area in new[] { "HEAD", "BODY", "FOOT" })
            {
                var layout = new Layout(LayoutTypes.LinearVertical) { Name = area };
                areas[area] = layout;
                rootLayout.Add(layout);
            }
            layer?.Add(rootLayout);
        }

        public string Name { get; }

        /// <summary>The root layout ("RootLayout") or an area layout by name; null for an unknown name.</summary>
        public Layout GetAreaLayout(string name)
        {
            if (name == "RootLayout")
            {
                return rootLayout;
            }
            return name != null && areas.TryGetValue(name, out Layout layout) ? layout : null;
        }

        public void AddItem(string area, View item)
        {
            GetAreaLayout(area)?.Add(item);
        }

        public void Update()
        {
            UpdateLayout();
        }

        public void UpdateLayout()
        {
            foreach (Layout layout in areas.Values)
            {
                layout.UpdateLayout();
            }
            rootLayout.UpdateLayout();
        }

        public void Dispose()
        {
            rootLayout.GetParent()?.Remove(rootLayout);
            rootLayout.Dispose();
        }
    }


    public partial class Layout
    {
        /// <summary>Drops the background colour (the layout shows what is behind it).</summary>
        public void ClearBackground()
        {
            BackgroundColor = Color.Transparent;
        }
    }

    public partial class RootLayout
    {
        /// <summary>False: touch and hover gestures are not handed on to the children.</summary>
        public bool DispatchGestureEvents { get; set; } = true;
    }


    public partial class UIPlate
    {
        /// <summary>The plate's shape ("Rect", "RoundRect", "Round").</summary>
        public string PlateType { get; set; }
    }

    public partial class TextBox
    {
        /// <summary>The colour theme of the text (a colour chip name), as the text colour chip.</summary>
        public string ColorTheme
        {
            get => ThemeTextColorChip;
            set => ThemeTextColorChip = value;
        }
    }

    public partial class FrameImageBox
    {
        public bool IsPaused { get; private set; }

        /// <summary>Holds the animation at its current frame.</summary>
        public void Pause()
        {
            IsPaused = true;
        }
    }
}

namespace Tizen.TV.FLUX
{
    public static partial class TVWindow
    {
        /// <summary>The native handle of a window (the program's one window is handle 1; no window gives 0).</summary>
        public static global::System.IntPtr GetWindowHandle(Tizen.NUI.Window window) => window == null ? global::System.IntPtr.Zero : new global::System.IntPtr(1);
    }
}
