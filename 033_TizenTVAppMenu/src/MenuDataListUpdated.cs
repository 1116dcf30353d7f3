namespace Tizen.TV.App.Menu
{
    ///<summary>
    /// The delegate for the event of data list updated.
    ///</summary>
    public delegate void MenuDataListUpdated(string menuID, DataCommand commandType);
}
