using System.Runtime.CompilerServices;

// The home app (005) builds on the page framework's helpers (GetOrDefault, TileUtils).
[assembly: InternalsVisibleTo("Com.Quavilor.TV.CSFS")]

namespace Tizen.TV.Service.ViewPlugin.Page
{
    /// <summary>Where a SET_FOCUS / RequestFocus view event puts the focus on the home screen.</summary>
    public enum SetFocusToPageType
    {
        SideBar,
        Menu,
        TopLayer,
        DefaultLayer,
        FocusTab,
        FOCUS_EXTERNAL,
        TO_FIRST,
    }

    /// <summary>The move-mode states a MoveModeUpdated view event carries.</summary>
    public enum MoveMode
    {
        Active,
        Canceled,
        Moved,
    }

    public static partial class CurrentStateManager
    {
        /// <summary>The tile that has the focus on the home screen.</summary>
        public static Tile FocusedPageTile { get; set; }
    }

    public partial class Tile
    {
        /// <summary>The class ID of the tile's entity: its ID before "@".</summary>
        public string ClassID
        {
            get
            {
                int at = ID?.IndexOf('@') ?? -1;
                return at < 0 ? ID : ID.Substring(0, at);
            }
        }
    }

    public partial class TileViewModel
    {
        /// <summary>The type of the tile's current element (a view-plugin class ID or a view type).</summary>
        public string Type => CurrentElement?.Type;

        /// <summary>The view plug-in made for this tile, when its view is one.</summary>
        public ViewPluginBase ViewPlugObj { get; set; }
    }
}
