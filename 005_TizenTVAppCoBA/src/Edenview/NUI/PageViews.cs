using System;
using System.Collections.Generic;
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
        public virtual void CreateViews(object parent = null) { }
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
    internal partial class PageView : PageViewBase
    {
        private Layout pageLayout;
        private Tile parentTile;
        private Tile focusTile;
        private bool partial;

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
            BuildRows();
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
            BuildRows();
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

        /// <summary>The page's focused item (a system tile of the side bar): the page shows its layers.</summary>
        public void CurrentFocusTile(Tile tile)
        {
            focusTile = tile;
            ShowLayers(tile);
        }

        public override Tile GetFocusedTile() => focusTile;

        public override bool SetFocus(bool defaultFocus, Tile curr, bool withAni)
        {
            if (pageLayout == null)
            {
                return false;
            }
            focusTile = curr ?? focusTile;
            return FocusRows(defaultFocus, curr) || FocusManager.Instance.SetCurrentFocusView(pageLayout);
        }

        public void OnItemClick(Tile tile) => tile?.Selected?.Invoke();

        public void OnPartialChanged(bool isPartial) => partial = isPartial;

        public void ShowLauncherToastPopup(PopupToast popup) { }

        public void ShowToastPopupState() { }

        public void LowMemory(bool lowMemory) { }
        public void OnMoveModeChanged(bool start) { }
        public void OnDimStateChanged(bool isDim) { }
        public void OnHighContrastChanged() { }

        /// <summary>The screen turned: the page takes the new window size.</summary>
        public void OnAngleChanged(Tizen.TV.FLUX.UnitSize size)
        {
            if (pageLayout != null && size != null)
            {
                pageLayout.UnitSize = size;
            }
        }
        public void OnEnlargeChanged() { }
    }

    /// <summary>A loading indicator: a named view added to its parent while shown, taken away when hidden.</summary>
    internal class LoadingView
    {
        private readonly Container parent;
        private readonly string name;
        private TextLabel view;

        protected LoadingView(Container parent, string name)
        {
            this.parent = parent;
            this.name = name;
        }

        /// <summary>Shows the indicator for the tile that is loading (or launching).</summary>
        public void Show(Tile tile = null)
        {
            if (parent == null)
            {
                return;
            }
            if (view == null)
            {
                view = new TextLabel { Name = name };
                parent.Add(view);
            }
            view.Text = tile?.ID ?? "";
            view.Show();
        }

        public void Hide()
        {
            view?.Hide();
        }

        /// <summary>Takes the indicator away for good.</summary>
        public void DestroyItems()
        {
            if (view != null)
            {
                view.Unparent();
                view.Dispose();
                view = null;
            }
        }
    }

    /// <summary>The loading indicator shown over a page while it loads.</summary>
    internal class PageLoadingView : LoadingView
    {
        public PageLoadingView(View parent) : base(parent, "PageLoading") { }
    }

    /// <summary>The loading indicator shown after a tile is selected, until the launched app shows.</summary>
    internal class OnSelectLoadingView : LoadingView
    {
        public OnSelectLoadingView(Layer layer) : base(layer, "OnSelectLoading") { }
    }

    /// <summary>The light image beside the side bar: one image for landscape and one for portrait.</summary>
    internal class LightingImageBox : ImageBox
    {
        private string landscapeUrl;
        private string portraitUrl;

        /// <summary>Takes the category's two images and shows the one of the current orientation.</summary>
        public void Init(string url, string urlPortrait, bool portrait)
        {
            landscapeUrl = url;
            portraitUrl = urlPortrait;
            SetLightingResource(portrait);
        }

        public void SetLightingResource(bool portrait)
        {
            string wanted = portrait && !string.IsNullOrEmpty(portraitUrl) ? portraitUrl : landscapeUrl;
            if (ResourceUrl != wanted)
            {
                ResourceUrl = wanted;
            }
        }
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

        /// <summary>Shows the tile's title.</summary>
        public override void BindData(TileViewModel data)
        {
            title.Text = data?.CurrentElement?.Title ?? "";
        }
        public virtual void UpdateNormalVisual(bool withAni) { }
        public virtual void UpdateFocusedVisual(bool withAni) { }
        public virtual void OnFocused(TileViewModel tile, string tts = null) { }
        public virtual void OnUnfocused(TileViewModel tile, bool selected = false) { }
    }

    /// <summary>The side bar's vertical list.</summary>
    internal class SideBarListV : ListV
    {
        public SideBarListV(string name)
        {
            Name = name;
            // The list moves between its items before its key listeners hear the key (the home
            // controller consumes Up and Down so that they never leave the bar).
            KeyEvent += MoveBetweenItems;
        }

        private bool MoveBetweenItems(object source, KeyEventArgs e)
        {
            if (e.Key.State == Key.StateType.Down && (e.Key.KeyPressedName == "Down" || e.Key.KeyPressedName == "Up"))
            {
                return MoveFocus(e.Key.KeyPressedName == "Down");
            }
            return false;
        }

        /// <summary>False: touch and hover gestures are not handed on to the items.</summary>
        public bool DispatchGestureEvents { get; set; } = true;

        /// <summary>Takes the bridge and shows its items at once (the bridge's changes are shown from then on).</summary>
        public new void SetBridge(Bridge bridge)
        {
            base.SetBridge(bridge);
            ReloadFromBridge();
        }

        /// <summary>An item made from the bridge raises ItemClickEvent when it is executed or clicked.</summary>
        internal void WireClick(Component itemView, int groupIndex, int itemIndex)
        {
            itemView.Execute += (s, e) => RaiseItemClick(itemView, groupIndex, itemIndex, e);
        }

        /// <summary>The gap a divider between two items takes, in layout units.</summary>
        public int ItemDividerGap { get; set; } = 1;

        /// <summary>The list's margin in layout units.</summary>
        public Extents UnitMargin { get; set; } = new Extents(0, 0, 0, 0);

        /// <summary>The place of an item view in the list; -1, -1 when the view is not one of its items.</summary>
        public void GetChildIndex(Component view, out int groupIndex, out int itemIndex)
        {
            Item item = GetLoadedItems().Find(i => i.ItemView == view);
            groupIndex = item?.GroupIndex ?? -1;
            itemIndex = item?.ItemIndex ?? -1;
        }
    }

    /// <summary>The bridge between the side bar's list view model and its list: groups of tile view models.</summary>
    internal class SideBarListBridge : Bridge
    {
        private readonly List<List<TileViewModel>> data;
        private readonly List<TileViewModel> groups;

        public SideBarListBridge(List<List<TileViewModel>> data, List<TileViewModel> groups)
        {
            this.data = data ?? new List<List<TileViewModel>>();
            this.groups = groups ?? new List<TileViewModel>();
        }

        public Func<Component, TileViewModel> GetTileViewModelByComponent { get; set; }
        public Func<int> GetTotalItemCount { get; set; }
        public Func<Component, int> GetFocusedItemIndex { get; set; }

        /// <summary>The next focus on the list is its first one (the list takes its default focus).</summary>
        public bool FirstFocus { get; set; }

        public override int GetGroupCount() => data.Count;

        public override int GetItemCount(int groupIndex) => groupIndex >= 0 && groupIndex < data.Count ? data[groupIndex].Count : 0;

        public override string GetItemViewType(int groupIndex, int itemIndex) => Get(groupIndex, itemIndex)?.Type ?? "";

        /// <summary>The account tile has a round icon; system tiles (type "System..." or "Global...") scale; the rest are plain items.</summary>
        public override Component OnCreateItemView(string viewType)
        {
            if (viewType == "SsoTileView")
            {
                return new SsoTileView(viewType);
            }
            if (viewType.StartsWith("System") || viewType.StartsWith("Global"))
            {
                return new SystemTileView(viewType);
            }
            return new SideBarItemTileView("SideBarItemTileViewPreset");
        }

        public override void OnBindItemView(Component itemView, int groupIndex, int itemIndex)
        {
            (itemView as TileView)?.BindData(Get(groupIndex, itemIndex));
            (List as SideBarListV)?.WireClick(itemView, groupIndex, itemIndex);
        }

        public override void OnDestroyItemView(Component itemView)
        {
            (itemView as TileView)?.DisposeItem();
            itemView?.Dispose();
        }

        public void Update(int groupIndex, int itemIndex, TileViewModel tile, bool notify)
        {
            if (Get(groupIndex, itemIndex) == null)
            {
                return;
            }
            data[groupIndex][itemIndex] = tile;
            if (notify)
            {
                NotifyDataChanged(groupIndex, itemIndex, 1);
            }
        }

        public void InsertItem(int groupIndex, int itemIndex, TileViewModel tile, bool withAni)
        {
            while (data.Count <= groupIndex)
            {
                data.Add(new List<TileViewModel>());
            }
            data[groupIndex].Insert(Math.Max(0, Math.Min(itemIndex, data[groupIndex].Count)), tile);
            NotifyDataInserted(groupIndex, itemIndex, 1);
        }

        public void Remove(int groupIndex, int itemIndex, bool withAni, bool notify)
        {
            if (Get(groupIndex, itemIndex) == null)
            {
                return;
            }
            data[groupIndex].RemoveAt(itemIndex);
            if (notify)
            {
                NotifyDataRemoved(groupIndex, itemIndex, 1);
            }
        }

        /// <summary>The list shows these groups from now on.</summary>
        public void Reset(IReadOnlyList<IReadOnlyList<TileViewModel>> dataList, IReadOnlyList<TileViewModel> groupList)
        {
            data.Clear();
            foreach (IReadOnlyList<TileViewModel> group in dataList ?? new List<IReadOnlyList<TileViewModel>>())
            {
                data.Add(new List<TileViewModel>(group));
            }
            groups.Clear();
            groups.AddRange(groupList ?? new List<TileViewModel>());
            NotifyDataReset();
        }

        private TileViewModel Get(int groupIndex, int itemIndex)
        {
            return groupIndex >= 0 && groupIndex < data.Count && itemIndex >= 0 && itemIndex < data[groupIndex].Count ? data[groupIndex][itemIndex] : null;
        }
    }

    /// <summary>The custom area of a message box: its contents, extra lines and image, made from the box.</summary>
    internal class CustomPopup
    {
        private string contents = "";

        /// <summary>The view the popup shows in its custom area; null when the box needs none.</summary>
        public Layout CustomView { get; private set; }

        /// <summary>Makes the custom view for the box: only a box with extra lines or an image has one.</summary>
        public void CreateCustom(MessageBox msgBox)
        {
            contents = msgBox?.Contents() ?? "";
            List<string> extra = msgBox?.ExtraContents;
            string image = msgBox?.Image;
            if ((extra == null || extra.Count == 0) && string.IsNullOrEmpty(image))
            {
                return;
            }
            CustomView = new Layout { Name = "CustomPopup" };
            if (!string.IsNullOrEmpty(image))
            {
                CustomView.Add(new ImageBox { Name = "CustomImage", ResourceUrl = image });
            }
            foreach (string line in extra ?? new List<string>())
            {
                CustomView.Add(new TextBox { Name = "CustomText", Text = line });
                contents += ", " + line;
            }
        }

        /// <summary>The text the box reads out: its contents and extra lines.</summary>
        public string GetContents() => contents;

        /// <summary>The custom view's height in layout units (one line each item).</summary>
        public int Height() => CustomView == null ? 0 : (int)CustomView.ChildCount * 6;

        public void UpdateLayout()
        {
            CustomView?.UpdateLayout();
        }

        public void DestroyCustom()
        {
            if (CustomView != null)
            {
                CustomView.Unparent();
                CustomView.Dispose();
                CustomView = null;
            }
        }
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
