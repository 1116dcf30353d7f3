using Tizen.NUI.BaseComponents;

namespace Tizen.TV.FLUX
{
    public partial class VideoCanvasView
    {
        /// <summary>The player whose video this view shows.</summary>
        public object Player { get; private set; }

        public void SetPlayer(object player) => Player = player;
    }
}

namespace Tizen.TV.FLUX.Component
{
    public partial class MediaComponent
    {
        /// <summary>The view shown as the main content (a video canvas); added as a child while shown.</summary>
        public View MainContentView { get; set; }

        public void ShowMainContent()
        {
            if (MainContentView != null && MainContentView.GetParent() == null)
            {
                Add(MainContentView);
            }
        }

        public void HideMainContent()
        {
            if (MainContentView != null && MainContentView.GetParent() == this)
            {
                Remove(MainContentView);
            }
        }
    }
}

namespace Tizen.TV.FLUX.Component
{
    public partial class Layout
    {
        /// <summary>The layout's background turns transparent where no child is drawn (kept; no drawing here).</summary>
        public bool AutoTransparencyEnabled { get; set; }
    }

    public partial class ListBase
    {
        /// <summary>Item views are recycled page by page while scrolling (kept; every item has its view here).</summary>
        public bool PageScrollRecycleEnabled { get; set; }
    }
}

namespace Tizen.TV.FLUX.Component
{
    public partial class InputFieldStack
    {
        /// <summary>
        /// While the input panel is shown it takes the keys, as the on-screen keyboard does: a typed character is
        /// added to the text, BackSpace removes the last one, "space" adds a space; Return, Select, Cancel and
        /// XF86Back are the panel's own keys (InputPanelKey).
        /// </summary>
        public override bool OnKey(Tizen.NUI.Key key)
        {
            if (!IsInputPanelShown)
            {
                return base.OnKey(key);
            }
            string name = key.KeyPressedName;
            if (key.State == Tizen.NUI.Key.StateType.Down)
            {
                if (name == "Return" || name == "Select" || name == "Cancel" || name == "XF86Back")
                {
                    OnInputPanelKey(name);
                }
                else if (name == "BackSpace")
                {
                    Text = Text.Length > 0 ? Text.Substring(0, Text.Length - 1) : Text;
                }
                else if (name == "space" || name.Length == 1)
                {
                    Text += name == "space" ? " " : name;
                }
            }
            return true;
        }
    }
}
