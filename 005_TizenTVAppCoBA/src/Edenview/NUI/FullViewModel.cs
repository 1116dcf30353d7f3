/*
 * Builds the Full page's groups from the model's visible root children by sorting them into a
 * category group and a menu group. A few special tiles (vendor logo, Tizen logo, multi-screen
 * launcher) are held apart from those groups, and events are raised when the vendor logo or
 * multi-screen tile changes. The current and focused page tiles are tracked here and copied into
 * CurrentStateManager, and focus questions are answered from the focused tile's element type or a
 * "composition_item" flag in its UI extension JSON. Default focus comes from walking the model's
 * focus-priority children down two levels to find a visible descendant, with an extra path for the
 * "KR" country code that looks for a recent tile inside a tab. GenerateGroupsAndItems fills
 * systemTile, the special tiles and countrycode, so lookups made before it has run see nulls.
 */
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.Linq;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.NUI.Binding;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.ViewPlugin.Page;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.ViewPlugin;

namespace Tizen.Tv.App.CoBA.Edenview.NUI
{
    /// <summary>
    /// The view-model of Full page
    /// </summary>
    public class FullViewModel : ListViewModel
    {
        /// <summary>
        /// The same NewPageModel handed to the base class, kept in its concrete type so the
        /// focus-priority and tile lookup methods can be called on it.
        /// </summary>
        private readonly NewPageModel edenModel;

        /// <summary>
        /// currentTile is the selected page tile and focusedTile the focused one; their setters
        /// copy each value into CurrentStateManager.
        /// </summary>
        private Tile currentTile = null;
        private Tile focusedTile = null;
        /// <summary>
        /// Tile of the last "SysMultiLayer" root child seen by GenerateGroupsAndItems; it stays
        /// null until a pass finds one and is not reset by a later pass that finds none.
        /// </summary>
        private Tile systemTile = null;
        /// <summary>
        /// Fixed group headers built on dummy tiles in the constructor; their tile IDs are the keys
        /// passed to GenerateItems for each group's item list.
        /// </summary>
        private TileViewModel categoryGroup = null;
        private TileViewModel menuGroup = null;
        /// <summary>
        /// Latest special tiles found while building groups; they never enter the group lists and
        /// are read through GetVendorLogo, GetPartialUITVM and GetTizenLogo.
        /// </summary>
        private TileViewModel vendorLogo = null;
        private TileViewModel partialUITVM = null;
        private TileViewModel tizenLogo = null;
        /// <summary>
        /// Read from vconf at the end of each GenerateGroupsAndItems pass; while it is null the
        /// "KR" branches in the focus methods are skipped.
        /// </summary>
        private string countrycode = null;


        /// <summary>
        /// Carries the kind of change and the new special tile view-model; for Deleted the model is
        /// null.
        /// </summary>
        public class SpecialTVMChangedEventArgs : EventArgs
        {
            public ChangedEventType EventType;
            public TileViewModel VendorLogoTileViewModel;
            public SpecialTVMChangedEventArgs(ChangedEventType eventType,TileViewModel model)
            {
                EventType = eventType;
                VendorLogoTileViewModel = model;
            }
        }

        public enum ChangedEventType
        {
            Added,Changed,Deleted
        }
        /// <summary>
        /// Raised by UpdateVendorLogo when the "VendorIcon" tile is first found or replaced by
        /// another instance.
        /// </summary>
        public event EventHandler<SpecialTVMChangedEventArgs> VendorLogoChangedEventHandler;
        /// <summary>
        /// Raised by UpdateMultiScreenLauncher for the "SysSingleLayer" tile; the null-conditional
        /// invoke lets it run with no subscribers.
        /// </summary>
        public event EventHandler<SpecialTVMChangedEventArgs> PartialUIChangedEventHandler;

        public FullViewModel(NewPageModel model) : base(model)
        {
            // The group IDs "categoryGroup" and "menuGroup" set below become the keys under which
            // GenerateItems stores each group's items.
            edenModel = model;

            // dummy group is required to be first group. Child must not be empty.
            categoryGroup = new TileViewModel(CreateDummyTile("categoryGroup"));
            menuGroup = new TileViewModel(CreateDummyTile("menuGroup"));
        }

        ~FullViewModel()
        {
        }

        /// <summary>
        /// Makes a visible, non-error placeholder tile marked Dummy, with an empty TileElement so
        /// that reads of CurrentElement on a group header do not hit null.
        /// </summary>
        private Tile CreateDummyTile(string id)
        {
            Tile tile = new Tile(null)
            {
                Visible = true,
                LoadError = false,
                NoImage = false,
                ID = id,
                Dummy = true
            };

            tile.CurrentElement = new TileElement(null, null);

            return tile;
        }

        public Tile GetCurrentTile()
        {
            return currentTile;
        }

        /// <summary>
        /// Accepts null; the log line uses tile?.ID, and the null is also published to
        /// CurrentStateManager.SelectedPageTile.
        /// </summary>
        public void SetCurrentTile(Tile tile)
        {
            currentTile = tile;
            CurrentStateManager.SelectedPageTile = currentTile;
            FSLogger.DebugC($"{tile?.ID}");
        }

        public Tile GetFocusedTile()
        {
            return focusedTile;
        }

        public void RequestPreloading(bool start, bool forced)
        {
        }

        /// <summary>
        /// Expects a non-null tile, since the log line reads focusedTile.ID directly.
        /// </summary>
        public void SetFocusedTile(Tile tile)
        {
            focusedTile = tile;
            CurrentStateManager.FocusedPageTile = focusedTile;
            FSLogger.DebugC(focusedTile.ID);
        }

        /// <summary>
        /// True only when the focused tile's UI extension JSON sets composition_item; no focused
        /// tile gives false.
        /// </summary>
        public bool FocusOnSystemTile()
        {
            return IsCompositionItem(focusedTile);
        }

        /// <summary>
        /// True when the focused element's type is one of the two media layer types; any null along
        /// the chain gives false.
        /// </summary>
        public bool FocusOnCategory()
        {
            return focusedTile?.CurrentElement?.Type == "MultiMediaLayer" ||
                   focusedTile?.CurrentElement?.Type == "TabMediaLayer";
        }

        public bool FocusOnFloatingPage()
        {
            return focusedTile?.CurrentElement?.Type == GUIDef.FLOATING_PAGE_TYPE;
        }

        /// <summary>
        /// Parses UiExtensionObject into a JsonMap that the using declaration disposes on return;
        /// the result is false when the tile, element or extension string is null, when parsing
        /// fails, or when the flag is not true.
        /// </summary>
        private bool IsCompositionItem(Tile tile)
        {
            bool isSystemTile = false;

            if (tile?.CurrentElement?.UiExtensionObject != null)
            {
                using JsonMap jsonMap = new JsonMap();
                if (jsonMap.Parse(tile.CurrentElement.UiExtensionObject))
                {
                    isSystemTile = jsonMap.GetValueBool(jsonMap.GetNode("composition_item")) == true;
                }
            }

            return isSystemTile;
        }
        /// <summary>
        /// Example: with maintenance mode off and visible root children [SysMultiLayer A whose
        /// visible children are composition items "s/exit" and X plus a plain tile Y, VendorIcon V,
        /// MultiMediaLayer C, tile "s/privacy_app" P], the menu becomes [A, X, P], the category
        /// becomes [C], V becomes the vendor logo, and the groups are returned as [categoryGroup,
        /// menuGroup].
        /// </summary>
        protected override (List<TileViewModel>, List<List<TileViewModel>>) GenerateGroupsAndItems()
        {
            var rootChildren = GetVisibleChildren(root, true);
            var itemsList = new List<List<TileViewModel>>();
            var groupList = new List<TileViewModel>();

            var menuGroupTiles = new List<TileViewModel>();
            var categoryGroupTiles = new List<TileViewModel>();
            TileViewModel vendorLogoTile = null;   // outside menu-items
            TileViewModel vendorLogoTileFromAirBox = null;   // outside menu-items
            TileViewModel multiScreenTile = null;   // outside menu-item
            TileViewModel tizenLogoTile = null;    // outside menu-items

            // divide categories and menus
            for (int i = 0; i < rootChildren.Count; i++)
            {
                // The SysMultiLayer tile itself is the first menu entry; after it come its own
                // visible children that are flagged as composition items, in child order.
                if (rootChildren[i].Type == "SysMultiLayer")
                {
                    systemTile = rootChildren[i].Tile;
                    menuGroupTiles.Add(rootChildren[i]);

                    IReadOnlyList<TileViewModel> sysMultiChildren = GetVisibleChildren(rootChildren[i].Tile, true);
                    foreach (TileViewModel vm in sysMultiChildren)
                    {
                        if (IsCompositionItem(vm?.Tile))
                        {
                            if (GUIDef.MAINTENANCE_MODE == false && vm?.Tile?.ID == "s/exit")
                            {
                                // skip about maintenance mode 'Exit' tile
                                continue;
                            }

                            menuGroupTiles.Add(vm);
                        }
                    }
                }
                else if (rootChildren[i].Type == "VendorIcon")
                {
                    // For the three special types only the last matching root child is kept, and
                    // none of them is put in a group.
                    vendorLogoTile = rootChildren[i];
                }
                else if (rootChildren[i].Type == "SysSingleLayer")
                {
                    multiScreenTile = rootChildren[i];
                }
                else if (rootChildren[i].Type == "TizenLogoView")
                {
                    tizenLogoTile = rootChildren[i];
                }
                else
                {
                    // The privacy app tile is held back and appended after every other menu entry,
                    // so it ends up last in the menu group wherever it sits among the root
                    // children; if several match, only the last is kept.
                    if (rootChildren[i].Tile.ID == "s/privacy_app")
                    {
                        vendorLogoTileFromAirBox = rootChildren[i];
                    }
                    else
                    {
                        categoryGroupTiles.Add(rootChildren[i]);
                    }
                }
            }

            if (vendorLogoTileFromAirBox != null)
            {
                menuGroupTiles.Add(vendorLogoTileFromAirBox);
            }

            // These run on every rebuild and compare by reference, so the vendor and multi-screen
            // events fire only when a different instance, or null, is passed in.
            UpdateVendorLogo(vendorLogoTile);
            UpdateTizenLogo(tizenLogoTile);
            UpdateMultiScreenLauncher(multiScreenTile);

            // A group is added only when it has items, so the result can hold zero, one or two
            // groups, with category always before menu; GenerateItems fills itemsList by ref in
            // the same order.
            if (categoryGroupTiles?.Count > 0)
            {
                GenerateItems(categoryGroup.Tile.ID, categoryGroupTiles, ref itemsList);
                groupList.Add(categoryGroup);
            }

            if (menuGroupTiles?.Count > 0)
            {
                GenerateItems(menuGroup.Tile.ID, menuGroupTiles, ref itemsList);
                groupList.Add(menuGroup);
            }

            // Refreshed on each rebuild, after the lists are built, for use by the later focus
            // queries.
            countrycode = Tizen.TV.System.Vconf.GetString("db/comss/countrycode");

            FSLogger.DebugC($"{LogTag}.after = {TileUtils.Describe(groupList)}, {TileUtils.Describe(itemsList)}");

            return (groupList, itemsList);
        }

        /// <summary>
        /// Passing null while vendorLogo is null returns at once; a first non-null value raises
        /// Added; any other value, including null, replaces the stored one and raises Changed.
        /// </summary>
        private void UpdateVendorLogo(TileViewModel tileViewmodel)
        {
            if (vendorLogo == tileViewmodel)
            {
                return;
            }
            else if (vendorLogo == null)
            {
                vendorLogo = tileViewmodel;
                VendorLogoChangedEventHandler(this, new SpecialTVMChangedEventArgs(ChangedEventType.Added, tileViewmodel));
            }
            else if (vendorLogo != tileViewmodel)
            {
                vendorLogo = tileViewmodel;
                VendorLogoChangedEventHandler(this, new SpecialTVMChangedEventArgs(ChangedEventType.Changed, tileViewmodel));
            }
            else
            {
                vendorLogo = null;
                VendorLogoChangedEventHandler(this, new SpecialTVMChangedEventArgs(ChangedEventType.Deleted, null));
            }
        }

        /// <summary>
        /// Stores the Tizen logo without raising any event, so callers read it through
        /// GetTizenLogo.
        /// </summary>
        private void UpdateTizenLogo(TileViewModel tileViewmodel)
        {
            if (tizenLogo == tileViewmodel)
            {
                return;
            }
            tizenLogo = tileViewmodel;
        }

        /// <summary>
        /// Same reference-based rules as UpdateVendorLogo: a first non-null value raises Added, and
        /// any different value, including null, raises Changed with that value.
        /// </summary>
        private void UpdateMultiScreenLauncher(TileViewModel tileViewmodel)
        {
            if (partialUITVM == tileViewmodel)
            {
                return;
            }
            else if (partialUITVM == null)
            {
                partialUITVM = tileViewmodel;
                PartialUIChangedEventHandler?.Invoke(this, new SpecialTVMChangedEventArgs(ChangedEventType.Added, tileViewmodel));
            }
            else if (partialUITVM != tileViewmodel)
            {
                partialUITVM = tileViewmodel;
                PartialUIChangedEventHandler?.Invoke(this, new SpecialTVMChangedEventArgs(ChangedEventType.Changed, tileViewmodel));
            }
            else
            {
                partialUITVM = null;
                PartialUIChangedEventHandler?.Invoke(this, new SpecialTVMChangedEventArgs(ChangedEventType.Deleted, null));
            }
        }

        /// <summary>
        /// Linear search over items in group order for the first view-model whose Tile.ID equals
        /// id; a blank id, or no match, returns null.
        /// </summary>
        internal TileViewModel GetTileViewModel(string id)
        {
            if (string.IsNullOrWhiteSpace(id))
            {
                return null;
            }

            for (int i = 0; i < groups.Count; i++)
            {
                for (int j = 0; j < items[i].Count; j++)
                {
                    if (items[i][j].Tile.ID == id)
                    {
                        return items[i][j];
                    }
                }
            }

            return null;
        }

        internal Tile GetSystemTile()
        {
            return systemTile;
        }

        /// <summary>
        /// Returns the tile ID of the first item, in group then item order, whose current element
        /// type equals type, or null if none does.
        /// </summary>
        internal string GetTileIdByType(string type)
        {
            for (int i = 0; i < groups.Count; i++)
            {
                for (int j = 0; j < items[i].Count; j++)
                {
                    if (items[i][j].CurrentElement?.Type == type)
                    {
                        return items[i][j].Tile.ID;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// With sidebar set, the root is refreshed synchronously and the first focus-priority child
        /// of currentTile is returned, falling back to the media tile; otherwise the call is timed
        /// by CheckTime and the walk below is used.
        /// </summary>
        internal Tile DefaultFocusTile(bool sidebar = false)
        {
            // sidebar menu or app tile focus move requires faster thread than the app events
            if(sidebar)
            {
                Singleton<ViewPluginDataController>.GetInstance().UpdateRoot();
                Tile focusTile = edenModel.FindFocusPriorityChild(currentTile);
                if(focusTile!=null)
                    return focusTile;
                return edenModel.GetTile(GUIDef.MEDIA_TILE_ID);
            }

            using (var cm = new CheckTime("SyncData"))
            {
                    // Returns the first visible focus-priority tile that has a visible child with
                    // a visible child of its own; for example, with list [F1 hidden, F2 visible
                    // whose children are [T hidden, U visible with child V visible]], F2 is
                    // returned, not V.
                    List<Tile> focusTileList = edenModel.FindFocusPriorityChildList(currentTile);
                    if (focusTileList != null && focusTileList.Count > 0)
                    {
                        foreach (Tile focusTile in focusTileList)
                        {
                            if (focusTile == null || focusTile.IsVisible() == false)
                            {
                                continue;
                            }

                            IReadOnlyList<Tile> focusTileChildren = ((PageModelBase)edenModel).GetChildren(focusTile);
                            if (focusTileChildren == null)
                            {
                                continue;
                            }

                            foreach (Tile t in focusTileChildren)
                            {
                            FSLogger.DebugC($"--{t.ID}");
                            if (t.IsVisible() == false)
                                {
                                    continue;
                                }

                                IReadOnlyList<Tile> tileTypeIC_QC_children = ((PageModelBase)edenModel).GetChildren(t);
                                if (tileTypeIC_QC_children == null)
                                {
                                    continue;
                                }

                                foreach (Tile t2 in tileTypeIC_QC_children)
                                {
                                FSLogger.DebugC($"---{t2.ID}");

                                if (t2.IsVisible() == false)
                                    {
                                        continue;
                                    }

                                    //KR case
                                    if (!string.IsNullOrWhiteSpace(countrycode) && countrycode == "KR" &&
                                        CurrentStateManager.SelectedPageTile?.ID == GUIDef.MEDIA_TILE_ID &&
                                        t2.ID == "d/ug.tab@ForYou")
                                    {
                                        FSLogger.InfoC($"countrycode: {countrycode}");
                                        Tile tile = FindRecentTileFromTabTile(t2);
                                        if (tile != null)
                                        {
                                            FSLogger.DebugC($"child: {t2.ID}");
                                            CurrentState.CurrentTabTile = t2;
                                            FSLogger.DebugC($"recentTile: {tile.ID}");
                                            return tile;
                                        }
                                    }

                                    return focusTile;
                                }
                            }
                        }
                    }
            }

            // Reached when the priority list is null or empty, or when no entry has a visible
            // grandchild.
            FSLogger.ErrorC("Entity is null");
            return null;
        }

        /// <summary>
        /// Applies only when the current page element type contains "Tab", a tab tile is recorded
        /// and focus is not already on it; in that case the recorded tab, or in the KR case its
        /// recent tile, is returned, and every other path falls back to DefaultFocusTile.
        /// </summary>
        internal Tile CurrentTabTile()
        {
            if (currentTile?.CurrentElement?.Type != null && currentTile.CurrentElement.Type.Contains("Tab"))
            {
                if (CurrentState.CurrentTabTile != null)
                {
                    if (CurrentState.FocusedTile != CurrentState.CurrentTabTile)
                    {
                        //KR case
                        FSLogger.InfoC($"CurrentState.CurrentTabTile.ID: {CurrentState.CurrentTabTile?.ID}");
                        if (!string.IsNullOrWhiteSpace(countrycode) && countrycode == "KR" &&
                            CurrentStateManager.SelectedPageTile?.ID == GUIDef.MEDIA_TILE_ID &&
                        (CurrentState.CurrentTabTile?.ID == "d/ug.tab@ForYou" ||
                         CurrentState.CurrentTabTile?.ID == "d/tabs"))
                        {
                            FSLogger.InfoC($"countrycode: {countrycode}");
                            Tile tile = FindRecentTileFromTabTile(CurrentState.CurrentTabTile);
                            if (tile != null)
                            {
                                FSLogger.DebugC($"recentTile: {tile.ID}");
                                return tile;
                            }
                        }

                        return CurrentState.CurrentTabTile;
                    }
                }

                return DefaultFocusTile();
            }
            else
            {
                return DefaultFocusTile();
            }
        }

        /// <summary>
        /// Uses the same two-level visibility walk as DefaultFocusTile, but starts from the
        /// recorded tab tile and has no KR branch; non-tab pages, or no match, fall back to
        /// DefaultFocusTile.
        /// </summary>
        internal Tile CurrentTabDefaultFocusTile()
        {
            if (currentTile?.CurrentElement?.Type != null && currentTile.CurrentElement.Type.Contains("Tab"))
            {
                List<Tile> focusTileList = edenModel.FindFocusPriorityChildList(CurrentState.CurrentTabTile);
                if (focusTileList != null && focusTileList.Count > 0)
                {
                    foreach (Tile focusTile in focusTileList)
                    {
                        if (focusTile == null || focusTile.IsVisible() == false)
                        {
                            continue;
                        }

                        IReadOnlyList<Tile> focusTileChildren = ((PageModelBase)edenModel).GetChildren(focusTile);
                        if (focusTileChildren == null)
                        {
                            continue;
                        }

                        foreach (Tile t in focusTileChildren)
                        {
                            FSLogger.DebugC($"--{t.ID}");
                            if (t.IsVisible() == false)
                            {
                                continue;
                            }

                            IReadOnlyList<Tile> tileTypeIC_QC_children = ((PageModelBase)edenModel).GetChildren(t);
                            if (tileTypeIC_QC_children == null)
                            {
                                continue;
                            }

                            foreach (Tile t2 in tileTypeIC_QC_children)
                            {
                                FSLogger.DebugC($"---{t2.ID}");

                                if (t2.IsVisible() == false)
                                {
                                    continue;
                                }

                                return focusTile;
                            }
                        }
                    }
                }
            }

            return DefaultFocusTile();
        }

        /// <summary>
        /// Only IDs containing "d/tabs" or "d/ug.tab@ForYou" pass; anything else, or a null tab,
        /// returns null.
        /// </summary>
        internal Tile FindRecentTileFromTabTile(Tile TabTile)
        {
            FSLogger.InfoC($"TabTile: {TabTile?.ID}");
            if (TabTile == null || (!TabTile.ID.Contains("d/tabs") && !TabTile.ID.Contains("d/ug.tab@ForYou")))
            {
                return null;
            }

            if (TabTile.ID == "d/tabs")
            {
                // For exactly "d/tabs", the child layers are scanned for a "d/ug.tab@ForYou"
                // grandchild, and TabTile switches to it; any hidden child or grandchild met
                // during that scan ends the search with null.
                IReadOnlyList<Tile> tablayerugTileChildren = ((PageModelBase)edenModel).GetChildren(TabTile);
                if (tablayerugTileChildren == null)
                {
                    return null;
                }

                foreach (Tile t in tablayerugTileChildren)
                {
                    FSLogger.DebugC($"tablayerugTile: {t.ID}");

                    if (t.IsVisible() == false)
                    {
                        return null;
                    }

                    IReadOnlyList<Tile> ugtabTileChildren = ((PageModelBase)edenModel).GetChildren(t);
                    if (ugtabTileChildren == null)
                    {
                        return null;
                    }

                    foreach (Tile t2 in ugtabTileChildren)
                    {
                        FSLogger.DebugC($"ugtab: {t2.ID}");

                        if (t2.IsVisible() == false)
                        {
                            return null;
                        }
                        else
                        {
                            if (t2.ID == "d/ug.tab@ForYou")
                            {
                                TabTile = t2;
                                // The break only leaves the inner loop, so later layers are still
                                // scanned: a later visible ForYou tile would replace this one, and
                                // a later hidden tile would still return null.
                                break;
                            }
                        }
                    }
                }
            }

            // Covers an ID that only contains "d/tabs", and the case where the scan above found no
            // ForYou tile.
            if (TabTile.ID != "d/ug.tab@ForYou")
            {
                return null;
            }

            IReadOnlyList<Tile> ugtabRowTileChildren = ((PageModelBase)edenModel).GetChildren(TabTile);

            if (ugtabRowTileChildren == null)
            {
                return null;
            }

            IReadOnlyList<Tile> ugtabLayerRowTileChildren = ((PageModelBase)edenModel).GetChildren(TabTile);

            if (ugtabLayerRowTileChildren == null)
            {
                return null;
            }

            // Walks rows (the tab's children), then their layers, then the layers' items, skipping
            // hidden tiles at each level, and returns the first item with the recent-PIG ID.
            foreach (Tile row in ugtabLayerRowTileChildren)
            {
                if (row.IsVisible() == false)
                {
                    continue;
                }

                FSLogger.DebugC($">>row     ---{row?.ID}");

                IReadOnlyList<Tile> layerTileChildren = ((PageModelBase)edenModel).GetChildren(row);

                if (layerTileChildren == null)
                {
                    continue;
                }

                foreach (Tile layer in layerTileChildren)
                {
                    if (layer.IsVisible() == false)
                    {
                        continue;
                    }

                    FSLogger.DebugC($">>layer   -----{layer?.ID}");

                    IReadOnlyList<Tile> ugtabItemTileChildren = ((PageModelBase)edenModel).GetChildren(layer);

                    if (ugtabItemTileChildren == null)
                    {
                        continue;
                    }

                    foreach (Tile item in ugtabItemTileChildren)
                    {
                        if (item.IsVisible() == false)
                        {
                            continue;
                        }

                        FSLogger.DebugC($">>pig_item-------{item?.ID}");

                        if (item?.ID == "s/livetv.recent_pig@Recent")
                        {
                            return item;
                        }
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// A blank ID returns null without querying the model.
        /// </summary>
        internal Tile GetTile(string ID)
        {
            if (string.IsNullOrWhiteSpace(ID))
            {
                return null;
            }

            return edenModel.GetTile(ID);
        }

        internal Tile GetPageByLeaf(Tile tile)
        {
            // Asks the model for the ancestor three levels above the given tile.
            return edenModel.GetParent(tile, 3); // three depth
        }

        /// <summary>
        /// The three getters return what the last GenerateGroupsAndItems pass stored, and null
        /// before any matching tile has been seen.
        /// </summary>
        internal TileViewModel GetVendorLogo()
        {
            return vendorLogo;
        }

        internal TileViewModel GetTizenLogo()
        {
            return tizenLogo;
        }

        internal TileViewModel GetPartialUITVM()
        {
            return partialUITVM;
        }
    }
}
