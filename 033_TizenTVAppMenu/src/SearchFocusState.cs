/*
 * Where search focus sits: nowhere, the search view, or the input panel.
 */
namespace Tizen.TV.App.Menu
{
    internal enum SearchFocusState
    {
        None,
        SearchView,
        Inputpanel
    }
}
