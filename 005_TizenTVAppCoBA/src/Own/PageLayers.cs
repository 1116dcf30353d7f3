using System.Collections.Generic;
using System.Linq;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.Application;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.System;
using Tizen.TV.Service.ViewPlugin.Common;
using Tizen.TV.Service.ViewPlugin.Page;

namespace Tizen.Tv.App.CoBA.Edenview.NUI
{
    /// <summary>
    /// The layers a page shows for its focused item (a system tile of the side bar, such as the source or settings
    /// tile): each visible layer of the item with its visible tiles in a column. Up/Down move between the tiles,
    /// Return selects the tile (its entity's OnSelected), and the key toward the side bar gives the focus back to it.
    /// </summary>
    internal partial class PageView
    {
        private Tile layersOwner;
        private string layersShown;
        private readonly List<PageTileView> tileViews = new List<PageTileView>();

        private void ShowLayers(Tile owner)
        {
            if (pageLayout == null || owner == null)
            {
                return;
            }
            var model = NewPageModel.GetInstance();
            var layers = model.GetChildren(owner).Where(l => l.IsVisible()).ToList();
            // The same tiles in the same versions are already shown: the views (and the focus on them) stay.
            string shown = string.Join(",", layers.Select(l => l.ID + ":" + string.Join(";", model.GetChildren(l).Where(t => t.IsVisible()).Select(t => t.ID + "#" + t.Version))));
            if (owner == layersOwner && shown == layersShown && tileViews.All(v => v.GetParent() != null))
            {
                return;
            }
            for (int i = (int)pageLayout.ChildCount - 1; i > 0; i--)
            {
                View old = pageLayout.GetChildAt((uint)i);
                old.Unparent();
                old.Dispose();
            }
            tileViews.Clear();
            layersOwner = owner;
            layersShown = shown;
            foreach (Tile layer in layers)
            {
                var layerLayout = new Layout { Name = "Layer " + layer.ID };
                foreach (Tile tile in model.GetChildren(layer).Where(t => t.IsVisible()))
                {
                    var view = new PageTileView(tile);
                    view.KeyEvent += OnTileKey;
                    view.Execute += (s, e) => OnItemClick(tile);
                    layerLayout.Add(view);
                    tileViews.Add(view);
                }
                pageLayout.Add(layerLayout);
            }
        }

        /// <summary>The tile view SetFocus gives the focus to: the focused tile's, else the first focusable one.</summary>
        private View TileViewToFocus()
        {
            var views = tileViews.Where(v => v.Focusable && v.GetParent() != null).ToList();
            return views.Find(v => v.Tile == focusTile) ?? views.FirstOrDefault();
        }

        private bool OnTileKey(object sender, View.KeyEventArgs e)
        {
            if (e.Key.State != Key.StateType.Down || !(sender is PageTileView current))
            {
                return false;
            }
            bool ltr = SystemProperty.Instance.UIDirection != UIDirection.RTL;
            string key = e.Key.KeyPressedName;
            if (key == "Up" || key == "Down")
            {
                var views = tileViews.Where(v => v.Focusable && v.GetParent() != null).ToList();
                int next = views.IndexOf(current) + (key == "Down" ? 1 : -1);
                if (next >= 0 && next < views.Count)
                {
                    focusTile = views[next].Tile;
                    FocusManager.Instance.SetCurrentFocusView(views[next]);
                }
                return true;
            }
            if ((ltr && key == "Left") || (!ltr && key == "Right"))
            {
                ViewEventHandler.GetInstance().SendViewEvent(ViewEvent.RequestFocusSideBar, null);
                return true;
            }
            return false;
        }
    }

    /// <summary>A tile of a page's layer: its title; focusable as its element says.</summary>
    internal class PageTileView : SideBarItemTileView
    {
        public PageTileView(Tile tile) : base("SideBarItemTileViewPreset")
        {
            Tile = tile;
            Name = tile.ID;
            Focusable = tile.CurrentElement?.Focusable ?? true;
            title.Text = tile.CurrentElement?.Title ?? tile.ID;
        }

        public Tile Tile { get; }
    }
}
