namespace Tizen.TV.App.Menu
{
    public partial class NSTile
    {
        /// <summary>The tile of a group (groupIndex is its depth in the tree).</summary>
        public NSTile(string menuID, string parentMenuID, string title, MenuItemUIData UIData, MenuItemHelpData _helpData, int groupIndex)
            : this(menuID, parentMenuID, title, groupIndex, UIData, _helpData)
        {
        }
    }
}
