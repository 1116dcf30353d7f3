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
