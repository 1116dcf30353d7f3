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
}
