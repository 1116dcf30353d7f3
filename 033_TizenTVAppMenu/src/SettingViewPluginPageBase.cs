using System;
using System.Collections.Generic;
using Tizen.TV.FLUX;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.App.Menu
{
    /// <summary>
    /// Base of the settings pages (FirstDepthPage, BridgeDepthPage, BalancePage ...): a page holds the root tile of its
    /// sub-menu, a view model over that tile and the view built from it; SettingViewPluginPageManager links pages into a
    /// tree (Parent, Children) and drives their life cycle, focus and updates through this class.
    /// </summary>
    internal abstract class SettingViewPluginPageBase
    {
        /// <summary>The tile whose sub-menu this page shows.</summary>
        public NSTile RootTile { get; protected set; }

        /// <summary>The view model of the page, made by CreateViewModel.</summary>
        public SettingPageViewModelBase ViewModel { get; protected set; }

        /// <summary>The view of the page, made by CreateView.</summary>
        public SettingPageViewBase MainView { get; protected set; }

        /// <summary>The view the page was built into.</summary>
        public FluxView MyFluxView { get; protected set; }

        public SettingViewPluginPageBase Parent { get; set; }

        public List<SettingViewPluginPageBase> Children { get; } = new List<SettingViewPluginPageBase>();

        public bool Focused { get; protected set; }

        public bool Selected { get; protected set; }

        protected SettingViewPluginPageBase()
        {
        }

        /// <summary>Keeps the view and the root tile; pages then build their view model and view.</summary>
        public virtual void Create(FluxView bgView, NSTile root)
        {
            MyFluxView = bgView;
            RootTile = root;
        }

        public abstract void CreateView(FluxView myView);

        public abstract void CreateViewModel(NSTile root);

        /// <summary>A page with its own preset names it and its view model type here; the default has none.</summary>
        public virtual void GetPresetInfo(out string presetName, out Type presetVmType)
        {
            presetName = null;
            presetVmType = null;
        }

        /// <summary>The page now shows the sub-menu of the given tile.</summary>
        public virtual void Update(NSTile tile)
        {
            RootTile = tile;
            ViewModel?.SetRoot(tile);
            MainView?.OnUpdate();
        }

        public virtual void Destroy()
        {
            MainView?.OnDestroy();
            MainView = null;
            ViewModel = null;
            MyFluxView = null;
        }

        public virtual void Start()
        {
            MainView?.Start();
        }

        public virtual void Stop(bool keepVM)
        {
            MainView?.Stop(keepVM);
        }

        public virtual void Show(bool withAnimation = true)
        {
            MainView?.OnShow(withAnimation);
        }

        public virtual void Hide()
        {
            MainView?.OnHide();
        }

        /// <summary>Focuses the page: the given tile, else the view's default focus. True when the view took the focus.</summary>
        public virtual bool OnFocused(bool defaultFocus, NSTile focusTile, bool selectFocusItem, bool notifyEvent = true)
        {
            Focused = true;
            Selected = false;
            return MainView != null && MainView.TrySetFocus(defaultFocus, focusTile, selectFocusItem);
        }

        public virtual void OnUnfocused(bool selected = false, bool notifyEvent = true)
        {
            Focused = false;
            Selected = selected;
        }

        public virtual void InitViewFocus(bool firstTTS)
        {
            MainView?.InitViewFocus(firstTTS);
        }

        /// <summary>Hands a model change on to the view model, which notifies the view.</summary>
        public virtual void OnNotify(PageModelEventArgs args)
        {
            ViewModel?.OnNotify(args);
        }

        public virtual bool IsFocusTileInPage(NSTile focusTile)
        {
            return MainView != null && focusTile != null && MainView.IsFocusTileInView(focusTile);
        }
    }
}
