/*
 * Builds the fixed NSTile objects for the menu tree: a hidden root page, a search page, a hidden
 * "mediatory" group for the recent page, and the root's group with its visible child tiles. Each
 * child passes "mainmenu", the root's first argument, as its second argument, and the mediatory
 * tile likewise names "recentpage". Only the search page is cached, in a static field that
 * GetSearchTile fills or refreshes and CleanUp clears. Every other method returns new objects on
 * each call.
 */
using System.Collections.Generic;

namespace Tizen.TV.App.Menu
{
    class CustomTile
    {
        /// <summary>
        /// Cached search page. It is null until the first GetSearchTile call and again after
        /// CleanUp.
        /// </summary>
        private static NSTile searchTile = null;
        public static void CleanUp()
        {
            // The next GetSearchTile call builds a fresh tile instead of updating the old one.
            // Callers still holding the old reference keep it unchanged.
            searchTile = null;
        }

        public static NSTile CreateRootTile()
        {
            // The same string fills both the title argument and the display name, so the two
            // match.
            string settings = DefaultData.GetDefaultString("COM_TV_SID_SETTINGS");

            return new NSTile("mainmenu",
                               "MainMenu",
                               settings,
                               1,
                               new MenuItemUIData
                               {
                                   bVisible = false,
                                   strUIStyle = "page",
                                   strDisplayName = settings,
                                   strSelectStyle = string.Empty
                               },
                               (MenuItemHelpData)null);
        }

        public static NSTile GetSearchTile()
        {
            // The text is read on every call, even when a cached tile exists, so a changed text
            // resource reaches the cached tile.
            string settings = TextResourceHelper.GetText(TextType.Search);

            if (searchTile == null)
            {
                searchTile = new NSTile("searchpage",
                               "mainmenu",
                               settings,
                               1,
                               new MenuItemUIData
                               {
                                   bVisible = false,
                                   strUIStyle = "page",
                                   strDisplayName = settings,
                               },
                               (MenuItemHelpData)null);
            }
            else
            {
                // The cached tile is updated in place, so every caller sharing this reference sees
                // the new text. The title and the display name are both refreshed to keep them
                // equal.
                searchTile.title = settings;
                searchTile.UIData.strDisplayName = settings;
            }

            return searchTile;
        }

        /// <summary>
        /// Unlike the search page, this tile is created anew on each call. Its second argument,
        /// "recentpage", equals the first argument of the recent tile built in
        /// CreateRootTileChildren.
        /// </summary>
        public static NSTile CreateRecentMediatoryTile()
        {
            return new NSTile(
                               "recentpage_group_1",
                               "recentpage",
                               "recentpage_Mediatory",
                               0,
                               new MenuItemUIData()
                               {
                                   bVisible = false,
                                   strUIStyle = "mediatory"
                               },
                               (MenuItemHelpData)null) ;
        }

        /// <summary>
        /// Returns two parallel lists in which mainTiles[i] pairs with children[i]. Here index 0 is
        /// the group tile, paired with its five children in the order account, search, recent,
        /// suggestion, menu item. Adding a group means appending to both lists, or the indexes
        /// drift apart.
        /// </summary>
        public static (List<NSTile>, List<List<NSTile>>) CreateRootTileChildren()
        {
            List<NSTile> mainTiles = new List<NSTile>();
            List<List<NSTile>> children = new List<List<NSTile>>();

            NSTile groupTile = new NSTile(
                            "mainmenu_group_1",
                            "mainmenu",
                            "mediatory_MainMenu",
                            0,
                            new MenuItemUIData
                            {
                                bVisible = false,
                                strUIStyle = "mediatory"
                            },
                            (MenuItemHelpData)null);

            mainTiles.Add(groupTile);

            NSTile accountTile = new NSTile("account",
                                  "mainmenu",
                                  "Account",
                                  1,
                                  new MenuItemUIData
                                  {
                                      bVisible = true,
                                      strUIStyle = "account",
                                  },
                                  (MenuItemHelpData)null);
            // This local shadows the static searchTile field. It is a separate tile with id
            // "search", and the cache used by GetSearchTile is left untouched.
            NSTile searchTile = new NSTile("search",
                                        "mainmenu",
                                        "Search",
                                        1,
                                        new MenuItemUIData
                                        {
                                            bVisible = true,
                                            strUIStyle = "search",
                                        },
                                        (MenuItemHelpData)null);

            NSTile recentMainTile = new NSTile("recentpage",
                                    "mainmenu",
                                    "RecentPage",
                                    1,
                                    new MenuItemUIData {
                                        bVisible = true,
                                        strUIStyle = "recent.subpage"
                                    },
                                    (MenuItemHelpData)null);

            NSTile suggestionMainTile = new NSTile("suggestionpage",
                                        "mainmenu",
                                        "SuggestionPage",
                                        1,
                                        new MenuItemUIData
                                        {
                                            bVisible = true,
                                            strUIStyle = "suggestion.subpage",
                                        },
                                        (MenuItemHelpData)null);

            NSTile menuItemMainTile = new NSTile("mainmenuitempage",
                                "mainmenu",
                                "MainMenuItemPage",
                                1,
                                new MenuItemUIData
                                {
                                    bVisible = true,
                                    strUIStyle = "menuitem.subpage",
                                },
                                (MenuItemHelpData)null);

            // Only the three page tiles are set to SubPage. The account and search tiles keep
            // whatever tileUIType NSTile gives by default.
            recentMainTile.tileUIType = TileUIType.SubPage;
            suggestionMainTile.tileUIType = TileUIType.SubPage;
            menuItemMainTile.tileUIType = TileUIType.SubPage;

            children.Add(new List<NSTile>()
            {
                            accountTile,
                            searchTile,
                            recentMainTile,
                            suggestionMainTile,
                            menuItemMainTile
            });

            return (mainTiles, children);
        }
    }
}
