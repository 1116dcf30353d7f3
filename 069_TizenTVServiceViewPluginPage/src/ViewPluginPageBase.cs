using System;
using Tizen.TV.FLUX;

namespace Tizen.TV.Service.ViewPlugin.Page
{
    /// <summary>
    /// Base of every page view plug-in. ViewPluginPageManager creates a page through the DelegateFork its package
    /// registered, then drives it with Create/Update/Show/Hide/SetFocus/Destroy.
    /// </summary>
    public abstract class ViewPluginPageBase
    {
        protected ViewPluginPageBase(string classId, string instanceId)
        {
            ClassID = classId;
            InstanceID = instanceId;
        }

        public string ClassID { get; }

        public string InstanceID { get; }

        /// <summary>The tile the page shows (set by Create and Update).</summary>
        public Tile RootTile { get; protected set; }

        /// <summary>The FluxView the page draws into (set by Create).</summary>
        public FluxView MyFluxView { get; protected set; }

        public PageViewModelBase ViewModel { get; protected set; }

        public bool Focused { get; protected set; }

        public bool Started { get; protected set; }

        public virtual void Create(FluxView myView, Tile root)
        {
            MyFluxView = myView;
            RootTile = root;
            CurrentState.ViewPluginPageCount++;
        }

        public virtual void Update(Tile tile)
        {
            RootTile = tile;
        }

        public virtual void Destroy()
        {
            if (MyFluxView != null)
            {
                CurrentState.ViewPluginPageCount--;
            }
            MyFluxView = null;
            ViewModel = null;
        }

        public virtual void Show(bool animation)
        {
            MyFluxView?.Show();
        }

        public virtual void Hide()
        {
            MyFluxView?.Hide();
        }

        public virtual void Start()
        {
            Started = true;
        }

        /// <param name="keepVM">keep the view model (else it is dropped)</param>
        public virtual void Stop(bool keepVM)
        {
            Started = false;
            if (!keepVM)
            {
                ViewModel = null;
            }
        }

        public virtual void OnFocused(bool notifyEvent = true)
        {
            Focused = true;
        }

        public virtual void OnUnfocused(bool selected = false, bool notifyEvent = true)
        {
            Focused = false;
        }

        /// <summary>Moves the focus into the page; false when the page takes no focus.</summary>
        public virtual bool SetFocus(bool defaultFocus, Tile curr, bool withAni)
        {
            return false;
        }

        public virtual void OnFocusTransition(FocusState oldFocus, FocusState newFocus, bool animate)
        {
        }

        public virtual void OnSelected()
        {
        }

        /// <summary>The preset the manager registers once before Create; none by default.</summary>
        public virtual void GetPresetInfo(out string key, out Type presetType)
        {
            key = null;
            presetType = null;
        }

        public abstract void CreateViewModel(Tile tile);

        public abstract void CreateView(FluxView myView);
    }
}
