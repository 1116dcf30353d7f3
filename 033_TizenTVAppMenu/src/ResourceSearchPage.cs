/*
 * Builds the search page JSON with the title, a back icon, and the tile from ResourceSearchTile as
 * its input field.
 */
namespace Tizen.TV.App.Menu
{
    internal class ResourceSearchPage
    {
        public static MenuPageUIJsonBase Data(string title)
        {
            SearchPageUIJson searchPageJsonBase = new SearchPageUIJson();

            searchPageJsonBase.Title = title;
            searchPageJsonBase.PreviousIconEnable = true;
            searchPageJsonBase.PreviousIconUIJson = ResourcePreviousTile.Data();
            searchPageJsonBase.SearchInputFieldUIJson = ResourceSearchTile.Data();

            return searchPageJsonBase;
        }
    }
}
