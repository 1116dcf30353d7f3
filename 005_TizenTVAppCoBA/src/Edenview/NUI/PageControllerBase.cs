using Tizen.TV.Service.ViewPlugin.Page;

namespace Tizen.Tv.App.CoBA.Edenview.NUI
{
    /// <summary>
    /// Base of the home screen's controllers (side bar, category pages, system tiles, partial UI): each
    /// builds its part of the view tree from a list view model and follows the screen's state changes.
    /// </summary>
    internal abstract class PageControllerBase
    {
        internal abstract void CreateController(ListViewModel vm, object parent, object secendParent);
        internal virtual void OnShow(bool withAni = true, bool init = false) { }
        internal virtual void OnHide() { }
        internal virtual void LowMemory(bool lowMemory) { }
        internal virtual bool AutoFocus(Tile focusLayer = null, bool withAni = true) { return false; }
        internal virtual bool RequestMove(Tile tile, bool timeout = false) { return false; }
        internal virtual bool RequestMenu(Tile tile) { return false; }
        internal virtual bool CancelMoveMode() { return false; }
        internal virtual void OnFocusTransition(FocusState oldFocus, FocusState newFocus, bool animate) { }
        internal virtual void OnMoveModeChanged(bool start) { }
        internal virtual void OnDimStateChanged(bool isDim) { }
        internal virtual void OnHighContrastChanged() { }
        internal virtual void OnAngleChanged() { }
        internal virtual void OnEnlargeChanged() { }
        internal virtual void OnDestroy() { }
    }
}
