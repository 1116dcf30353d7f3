using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.ViewPlugin.Page;

namespace Tizen.Tv.App.CoBA.Edenview.NUI
{
    /// <summary>
    /// Base of a page view of the home screen: it observes its list view model and builds its views
    /// under the parent it is given.
    /// </summary>
    internal abstract class PageViewBase : IViewModelObserver
    {
        public virtual void OnNotify(PageViewModelEventArgs args) { }
        public virtual void CreateViews(object parent) { }
        public virtual Tile GetFocusedTile() { return null; }
        public virtual void OnShow(bool withAni = true) { }
        public virtual void OnHide() { }
        public virtual bool RequestMove(Tile tile, bool timeout = false) { return false; }
        public virtual bool RequestMenu(Tile tile) { return false; }
        public virtual bool CancelMoveMode() { return false; }
        public virtual void Start() { }
        public virtual void Stop(bool keepVM) { }
        public virtual void OnFocusTransition(FocusState oldFocus, FocusState newFocus, bool animate) { }
        public virtual void OnDestroy() { }
        public virtual bool SetFocus(bool defaultFocus, Tile curr, bool withAni) { return false; }
        public virtual void OnStateChanged(string state, object param1, object param2 = null) { }
    }

    /// <summary>A page of tiles (one category, the system tiles or the partial UI).</summary>
    internal class PageView : PageViewBase
    {
        private Layout pageLayout;
        private Tile parentTile;
        private Tile focusTile;
        private bool partial;

        /// <summary>The category the page shows (its parent tile's ID).</summary>
        internal string category => parentTile?.ID;

        /// <summary>Makes the page's layout under parent for the tile; false without a parent or tile.</summary>
        public bool CreateView(View parent, Tile tile)
        {
            if (parent == null || tile == null)
            {
                return false;
            }
            DestroyView();
            parentTile = tile;
            pageLayout = new Layout { Name = "Page " + tile.ID };
            pageLayout.Add(new TextLabel { Name = "PageTitle", Text = tile.CurrentElement?.Title ?? tile.ID });
            parent.Add(pageLayout);
            return true;
        }

        public Layout GetPageLayout() => pageLayout;

        public Tile GetParentTile() => parentTile;

        /// <summary>The page can show tile again when it already shows the same tile.</summary>
        public bool CheckPageReusability(Tile tile) => tile != null && parentTile != null && tile.ID == parentTile.ID;

        public void Update(Tile tile)
        {
            if (tile == null)
            {
                return;
            }
            parentTile = tile;
            if (pageLayout?.GetChildAt(0) is TextLabel title)
            {
                title.Text = tile.CurrentElement?.Title ?? tile.ID;
            }
        }

        /// <summary>The tile's page plug-in data changed: the page shows the tile again (force: even the same one).</summary>
        public void UpdateViewPluginPage(Tile tile, bool force)
        {
            if (force || !CheckPageReusability(tile))
            {
                Update(tile);
            }
        }

        public void DestroyView()
        {
            if (pageLayout != null)
            {
                pageLayout.Unparent();
                pageLayout.Dispose();
                pageLayout = null;
            }
        }

        public override void OnShow(bool withAni = true)
        {
            pageLayout?.Show();
        }

        public void OnHide(bool withAni)
        {
            pageLayout?.Hide();
        }

        public override void OnHide() => OnHide(false);

        public override void Stop(bool keepVM)
        {
            focusTile = null;
        }

        public void InitState(bool withTab, bool resetFocus = false)
        {
            if (resetFocus)
            {
                focusTile = null;
            }
        }

        public void CurrentFocusTile(Tile tile) => focusTile = tile;

        public override Tile GetFocusedTile() => focusTile;

        public override bool SetFocus(bool defaultFocus, Tile curr, bool withAni)
        {
            if (pageLayout == null)
            {
                return false;
            }
            focusTile = curr ?? focusTile;
            return FocusManager.Instance.SetCurrentFocusView(pageLayout);
        }

        public void OnItemClick(Tile tile) => tile?.Selected?.Invoke();

        public void OnPartialChanged(bool isPartial) => partial = isPartial;

        public void ShowLauncherToastPopup(PopupToast popup) { }

        public void ShowToastPopupState() { }

        public void LowMemory(bool lowMemory) { }
        public void OnMoveModeChanged(bool start) { }
        public void OnDimStateChanged(bool isDim) { }
        public void OnHighContrastChanged() { }
        public void OnAngleChanged() { }
        public void OnEnlargeChanged() { }
    }

    /// <summary>The loading indicator shown over a page while it loads.</summary>
    internal class PageLoadingView
    {
        public PageLoadingView(View parent) { }
    }

    /// <summary>The loading indicator shown after a tile is selected, until the launched app shows.</summary>
    internal class OnSelectLoadingView
    {
        public OnSelectLoadingView(View layer) { }
    }

    /// <summary>The light image behind the side bar.</summary>
    internal class LightingImageBox : ImageBox
    {
    }

    /// <summary>A tile of a tile list: binds a tile view model.</summary>
    public class TileView : Component
    {
        public TileView(string presetName) : base(presetName) { }

        /// <summary>The tile's span in the list and its view size.</summary>
        public TileViewAttribute Attribute { get; set; } = new TileViewAttribute(1, 1);
        public virtual void DisposeItem() { }
        public virtual void BindData(TileViewModel data) { }
    }

    /// <summary>An item of the side bar list (category icon and title).</summary>
    public class SideBarItemTileView : TileView
    {
        protected TextBox title;
        protected ImageBox image;
        protected bool isFakeColor;

        public SideBarItemTileView(string presetName) : base(presetName)
        {
            title = GetElement("Title") as TextBox ?? new TextBox();
            image = GetElement("Image") as ImageBox ?? new ImageBox();
        }
        protected virtual bool OnTouchEvent(object source, TouchEventArgs e) { return false; }
        protected virtual bool OnHoverEvent(object source, HoverEventArgs e) { return false; }
        protected virtual void InputDeviceChanged() { }
        public virtual void SetFakeColorChip() { }
        public virtual void SetRealColorChip() { }
        public virtual void PageChanged(string selectedIcon = null, string systemColorPreset = null) { }
        public virtual void UpdateNormalVisual(bool withAni) { }
        public virtual void UpdateFocusedVisual(bool withAni) { }
        public virtual void OnFocused(TileViewModel tile, string tts = null) { }
        public virtual void OnUnfocused(TileViewModel tile, bool selected = false) { }
    }

    /// <summary>The side bar's vertical list.</summary>
    internal class SideBarListV : ListV
    {
    }

    /// <summary>The bridge between the side bar's list view model and its list.</summary>
    internal class SideBarListBridge : Bridge
    {
    }

    /// <summary>The popup frame a message box with custom content uses.</summary>
    internal class CustomPopup : PopupBase
    {
        public CustomPopup() : base(null) { }
    }
}

namespace Tizen.Tv.App.CoBA.Edenview.NUI
{
    /// <summary>The span of a tile in its list (columns, rows) and its view size.</summary>
    public class TileViewAttribute
    {
        public TileViewAttribute(int columnSpan, int rowSpan, int viewWidth = 0)
        {
            ColumnSpan = columnSpan;
            RowSpan = rowSpan;
            ViewWidth = viewWidth;
        }

        public int ColumnSpan { get; }
        public int RowSpan { get; }
        public int ViewWidth { get; }
        public int ViewHeight { get; set; }
    }
}
