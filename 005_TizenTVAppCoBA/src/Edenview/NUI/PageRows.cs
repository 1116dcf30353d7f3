using System.Collections.Generic;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.ViewPlugin.Page;

namespace Tizen.Tv.App.CoBA.Edenview.NUI
{
    /// <summary>
    /// The rows and tiles of a category page, read from the page model (NewPageModel): a child tile that has
    /// children of its own, or whose element is a layer (type containing "Layer", as JsonParser reads it), is a row
    /// (tab, layer), the others are tiles. Keys move over the tiles: Up/Down between
    /// rows, Left/Right in a row (Left from the first tile hands the focus back to the side bar), Return selects.
    /// A tile that changes in the model (a component's UpdateItem) shows its new title and subtitle.
    /// </summary>
    internal partial class PageView : IModelObserver
    {
        private Layout rowsLayout;
        private readonly List<List<TextLabel>> rows = new List<List<TextLabel>>();
        private readonly Dictionary<View, Tile> tileOfView = new Dictionary<View, Tile>();
        private int focusRow;
        private int focusColumn;

        /// <summary>Shows the page tile's rows and tiles again, as the page model holds them now.</summary>
        private void BuildRows()
        {
            if (pageLayout == null || parentTile == null)
            {
                return;
            }
            if (rowsLayout == null)
            {
                pageLayout.KeyEvent += OnPageKey;
                NewPageModel.GetInstance().AddObserver(this);
            }
            else
            {
                rowsLayout.Unparent();
                rowsLayout.Dispose();
            }
            rows.Clear();
            tileOfView.Clear();
            rowsLayout = new Layout { Name = "Rows" };
            AddRows(rowsLayout, layersOwner ?? parentTile);
            pageLayout.Add(rowsLayout);
        }

        private void AddRows(View parent, Tile tile)
        {
            IReadOnlyList<Tile> children = NewPageModel.GetInstance().GetChildren(tile);
            List<TextLabel> row = null;
            foreach (Tile child in children ?? new List<Tile>())
            {
                if (!child.IsVisible())
                {
                    continue;
                }
                if (NewPageModel.GetInstance().GetChildren(child)?.Count > 0 || (child.CurrentElement?.Type?.Contains("Layer") ?? false))
                {
                    var rowLayout = new Layout { Name = "Row " + child.ID };
                    if (!string.IsNullOrEmpty(child.CurrentElement?.Title))
                    {
                        rowLayout.Add(new TextLabel { Name = "RowTitle", Text = child.CurrentElement.Title });
                    }
                    parent.Add(rowLayout);
                    AddRows(rowLayout, child);
                    row = null;
                    continue;
                }
                if (row == null)
                {
                    row = new List<TextLabel>();
                    rows.Add(row);
                }
                var view = new TextLabel { Name = "Tile " + child.ID, Focusable = true };
                ShowTileText(view, child);
                tileOfView[view] = child;
                parent.Add(view);
                row.Add(view);
            }
        }

        /// <summary>The tile's title (its subtitle where it has none); a subtitle beside a title (a quick setting's value) under it.</summary>
        private static void ShowTileText(TextLabel view, Tile tile)
        {
            view.Text = string.IsNullOrEmpty(tile.CurrentElement?.Title) ? tile.CurrentElement?.Subtitle ?? "" : tile.CurrentElement.Title;
            string subtitle = string.IsNullOrEmpty(tile.CurrentElement?.Title) ? null : tile.CurrentElement.Subtitle;
            var subtitleView = view.ChildCount > 0 ? view.GetChildAt(0) as TextLabel : null;
            if (!string.IsNullOrEmpty(subtitle) && subtitleView == null)
            {
                view.Add(subtitleView = new TextLabel { Name = "Subtitle" });
            }
            if (subtitleView != null)
            {
                subtitleView.Text = subtitle ?? "";
            }
        }

        /// <summary>A parent's tiles changed in the model: the shown tiles are read again.</summary>
        public void OnNotify(PageModelEventArgs args)
        {
            if (pageLayout == null)
            {
                NewPageModel.GetInstance().RemoveObserver(this);
                return;
            }
            if (args.Type == PageEventArgs.PageEventType.ModelDataChanged)
            {
                foreach (KeyValuePair<View, Tile> shown in tileOfView)
                {
                    ShowTileText((TextLabel)shown.Key, shown.Value);
                }
            }
        }

        /// <summary>Focuses the remembered tile (the first one on default focus, or after the rows changed); false without tiles.</summary>
        private bool FocusRows(bool defaultFocus, Tile wantTile = null)
        {
            BuildRows();
            if (defaultFocus)
            {
                focusRow = 0;
                focusColumn = 0;
            }
            // A tile of this page asked for by id (setfocusto) takes the focus.
            int wanted = rows.FindIndex(r => r.Exists(v => tileOfView[v].ID == wantTile?.ID));
            if (wanted >= 0)
            {
                return MoveTo(wanted, rows[wanted].FindIndex(v => tileOfView[v].ID == wantTile.ID));
            }
            return MoveTo(focusRow, focusColumn) || MoveTo(0, 0);
        }

        private bool MoveTo(int row, int column)
        {
            if (row < 0 || row >= rows.Count || column < 0)
            {
                return false;
            }
            column = global::System.Math.Min(column, rows[row].Count - 1);
            if (!FocusManager.Instance.SetCurrentFocusView(rows[row][column]))
            {
                return false;
            }
            focusRow = row;
            focusColumn = column;
            focusTile = tileOfView[rows[row][column]];
            CurrentStateManager.FocusedPageTile = focusTile;
            CurrentState.FocusedTile = focusTile;
            if (layersOwner == null)
            {
                // The category page holds the focus (the side bar reports SIDE_BAR the same way): Back/Home act on the page.
                ViewEventHandler.GetInstance().SendViewEvent(ViewEvent.FocusChanged, new FocusState(FocusType.PAGE));
            }
            return true;
        }

        private bool OnPageKey(object source, View.KeyEventArgs e)
        {
            if (e.Key.State != Key.StateType.Down || rows.Count == 0)
            {
                return false;
            }
            switch (e.Key.KeyPressedName)
            {
                case "Up":
                    MoveTo(focusRow - 1, focusColumn);
                    return true;
                case "Down":
                    MoveTo(focusRow + 1, focusColumn);
                    return true;
                case "Right":
                    MoveTo(focusRow, focusColumn + 1);
                    return true;
                case "Left":
                    if (!MoveTo(focusRow, focusColumn - 1))
                    {
                        ViewEventHandler.GetInstance().SendViewEvent(ViewEvent.FocusToSideBar, null);
                    }
                    return true;
                case "Return":
                    // The tile that holds the focus (InitState may have cleared focusTile since it was focused).
                    OnItemClick(tileOfView.GetValueOrDefault(FocusManager.Instance.GetCurrentFocusView()));
                    return true;
            }
            return false;
        }
    }
}
