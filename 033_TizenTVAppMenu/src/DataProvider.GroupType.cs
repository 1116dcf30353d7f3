namespace Tizen.TV.App.Menu
{
    internal partial class DataProvider
    {
        /// <summary>The engine's group codes of items (GetItemGroupId); the large-text items form their own group.</summary>
        public enum GroupType
        {
            FontSize = 100,
        }
    }
}
