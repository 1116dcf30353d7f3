namespace Tizen.TV.App.Menu
{
    /// <summary>
    /// The kind of content the search list is showing.
    /// </summary>
    internal enum SearchResultType
    {
        None,
        Recent,
        SearchResult,
        HintText,
        // Name the search view uses.
        NONE = None,
    }
}
