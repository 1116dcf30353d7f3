namespace Tizen.TV.App.Menu
{
    ///<summary>
    /// The type of shortcut event.
    ///</summary>
    public enum ShortcutEventType
    {
        ///<summary>
        /// Reset shortcuts
        ///</summary>
        Reset,

        ///<summary>
        /// Insert an item to shortcuts
        ///</summary>
        InsertItem,

        ///<summary>
        /// Update the list of shortcuts
        ///</summary>
        UpdateItem,

        ///<summary>
        /// Remove an item from shortcuts
        ///</summary>
        RemoveItem,

        ///<summary>
        /// Finish the calculation of shortcuts
        ///</summary>
        DiffFinished,
    }
}
