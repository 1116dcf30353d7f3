namespace Tizen.TV.App.Menu
{
    /// <summary>Message ids of the common translated words (each is its own msgid).</summary>
    internal static class BaseTranslationStr
    {
        public const string COM_SID_LEFT = "COM_SID_LEFT";
        public const string COM_SID_SEARCH = "COM_SID_SEARCH";
        public const string TV_SID_BUTTON = "TV_SID_BUTTON";
    }
}
