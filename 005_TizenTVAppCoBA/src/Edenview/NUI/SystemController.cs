/*
 * Puts a free-layout menu container inside a background layout and builds one PageView for the
 * system tile in it, created lazily and reused, to which most lifecycle, focus and move calls are
 * forwarded with null checks. CreateController must run first, since it sets parentVM, bgLayout
 * and menuLayout, which the other methods use. Theme, enlarge and angle changes that arrive while
 * the page is hidden or missing are kept in flags and applied on the next show. On light home,
 * Back and Exit are swallowed until a fullscreen app other than this package is seen, either at
 * key time or through the config-string listener; once seen, a marker file is written so later
 * controllers skip the check.
 */
using System;
using static Tizen.TV.Service.CoBA.Common.FSConfigAdapter;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.ViewPlugin.Common;
using Tizen.TV.Service.ViewPlugin.Page;
using Tizen.TV.Application;
using Tizen.TV.FLUX;

namespace Tizen.Tv.App.CoBA.Edenview.NUI
{
    internal class SystemController : PageControllerBase, IConfigStrListener
    {
        /// <summary>
        /// Source of the system tile for every show, preload and partial-mode call; set only in
        /// CreateController.
        /// </summary>
        private FullViewModel parentVM = null;
        private PageView page = null;
        private Layout bgLayout = null;
        private bool isShown = false;
        private Layout menuLayout = null;
        /// <summary>
        /// If this marker file already exists when the controller is created, the Back/Exit check
        /// is skipped from the start.
        /// </summary>
        private static readonly string FULLSCREEN_CEHCK_FILE_PATH = "/tmp/firstscreen_fullscreencheck";

        public Tile FocusedTile { get; set; } = null;

        /// <summary>
        /// Set when an angle change arrives before the page exists; ChangeSystemPage applies it to
        /// the page and clears it.
        /// </summary>
        private bool skipAngleChanged = false; // need since controller created
        /// <summary>
        /// Shared by high-contrast and enlarge changes made while hidden, so both are applied
        /// together on the next show.
        /// </summary>
        private bool skip_HC_EL_Change = false; // need since controller created
        /// <summary>
        /// Once true it is never reset, and it stops Back/Exit from being blocked; it starts true
        /// when not on light home or when the marker file exists.
        /// </summary>
        private bool hasAnotherFullScreenApp = false;
        /// <summary>
        /// Lets OnDestroy unregister the listener only when CreateController registered it.
        /// </summary>
        private bool regstConfigStrChanged = false;

        public SystemController()
        {

        }

        /// <summary>
        /// On a wrong parent type this logs and returns before menuLayout is built, so later calls
        /// that use menuLayout need a successful call here.
        /// </summary>
        internal override void CreateController(ListViewModel vm, object parent, object secendParent)
        {
            parentVM = vm as FullViewModel;
            bgLayout = parent as Layout;
            if (parentVM == null || bgLayout == null)
            {
                FSLogger.Exception(new Exception("parentVM == null || bgLayout == null !!!!"));
                return ;
            }

            // menuLayout becomes the parent view passed to PageView.CreateView, and its key events
            // go to OnKeyEvent.
            menuLayout = new Layout(LayoutTypes.FreeLayout)
            {
                Name = "systemLayout",
                UnitSize = GUIDef.MENU_UNIT_SIZE
            };
            menuLayout.LayoutParam.ItemGap = 0;
            menuLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToWidth;
            menuLayout.LayoutParam.EnableRTL = true;
            menuLayout.KeyEvent += new Tizen.NUI.EventHandlerWithReturnType<object, View.KeyEventArgs, bool>(OnKeyEvent);

            if (FSSystemProperty.IsLightHome && !global::System.IO.File.Exists(FULLSCREEN_CEHCK_FILE_PATH))
            {
                FSConfigAdapter.GetInstance().RegisterConfigStrChanged(StrKey.STR_FULLSCREEN_APP, this);
                regstConfigStrChanged = true;
                hasAnotherFullScreenApp = false;
            }
            else
            {
                hasAnotherFullScreenApp = true;
            }

            bgLayout.Add(menuLayout);
            bgLayout.UpdateLayout();
        }

        /// <summary>
        /// Builds the page without starting or showing it; CreatePage creates only when page is
        /// null, so a later ChangeSystemPage reuses this instance.
        /// </summary>
        internal void PreloadSystemPage()
        {
            CreatePage(parentVM.GetSystemTile());
        }

        private bool SetFocusToPage()
        {
            // Only when shown and focus is on the system page or its capture: clears NUI focus,
            // moves focus to the selected page tile's app icon and closes the side menu; true
            // consumes the key.
            if (CurrentState.Shown && (CurrentState.IsFocused(FocusType.SystemPageCapture) || CurrentState.IsFocused(FocusType.SystemPage)))
            {
                Tizen.NUI.FocusManager.Instance.ClearFocus();
                ViewEventHandler.GetInstance().SendViewEvent(ViewEvent.ChangeFocusBtAppIcon, CurrentStateManager.SelectedPageTile?.ID);
                ViewEventHandler.GetInstance().SendViewEvent(ViewEvent.ExitSideMenu, true);
                return true;
            }
            return false;
        }

        private bool OnKeyEvent(object sender, View.KeyEventArgs e)
        {
            // Only key-down is handled; returning true consumes the key, false lets it go on.
            if (e.Key.State == Tizen.NUI.Key.StateType.Down)
            {
                FSLogger.DebugC("OnKeyEvent.ContentView Key : {0}", e.Key.KeyPressedName);
                switch (e.Key.KeyPressedName)
                {
                    case KeyCode.Back:
                    case KeyCode.Exit:
                        // On light home with no other fullscreen app known yet, the current
                        // fullscreen app is checked. Example: the ID is empty or equals
                        // Globals.PACKAGE_ID, CheckFullScreenApp returns false, and the key is
                        // swallowed.
                        if (FSSystemProperty.IsLightHome && !hasAnotherFullScreenApp)
                        {
                            if (!CheckFullScreenApp(AppContextExtension.GetFullscreenApplicationId()))
                            {
                                FSLogger.ErrorC("CheckFullScreenApp == false");
                                return true;
                            }
                        }
                        break;
                    case KeyCode.Home:
                        // In maintenance mode Home leaves partial mode and sends focus to the
                        // source tile on the main page.
                        if (GUIDef.MAINTENANCE_MODE)
                        {
                            page?.OnPartialChanged(false);
                            ViewEventHandler.GetInstance().SendViewEvent(ViewEvent.ChangeFocusToMain, GUIDef.SOURCE_TILE_ID);
                            return true;
                        }
                        else
                        {
                            return SetFocusToPage();
                        }
                    case KeyCode.Right:
                    case KeyCode.Left:
                        FSLogger.InfoC("[{0}] : FocusType.SystemPage[{1}] FocusedTile[{2}]", e.Key.KeyPressedName,  CurrentState.IsFocused(FocusType.SystemPage)?"true":"false", FocusedTile?.ID);
                        // Left/Right are handled only with system-page focus and a selected page
                        // tile (or maintenance mode). Only the direction toward the main page
                        // (Right in LTR, Left in RTL) moves focus there; the other direction is
                        // still consumed.
                        if (CurrentState.IsFocused(FocusType.SystemPage) && (CurrentStateManager.SelectedPageTile != null || GUIDef.MAINTENANCE_MODE))
                        {
                            if ((SystemProperty.Instance.UIDirection == UIDirection.LTR) && e.Key.KeyPressedName == KeyCode.Right || (SystemProperty.Instance.UIDirection == UIDirection.RTL) && e.Key.KeyPressedName == KeyCode.Left)
                            {
                                page?.OnPartialChanged(false);
                                CurrentState.ShownWithRecentApp = RecentAppSupportType.None;
                                ViewEventHandler.GetInstance().SendViewEvent(ViewEvent.ChangeFocusToMain, new ViewEventArgs(FocusedTile?.ID, true));
                            }
                            return true;
                        }
                        break;
                    case KeyCode.Up:
                    // Up/Down are always consumed so vertical keys never leave this layout.
                    case KeyCode.Down:
                        return true;
                }
            }
            return false;
        }

        public void ShowToastPopupState()
        {
            page?.ShowToastPopupState();
        }

        internal void LoadPage(bool withAni = true)
        {
            ChangeSystemPage(parentVM.GetSystemTile());
        }

        /// <summary>
        /// Reads "color_table" from the tile's UI extension JSON and registers it only when not
        /// blank; runs on every CreatePage, even if the page already exists.
        /// </summary>
        private void RegisterSystemColorTable(Tile focusedTile)
        {
            string strColorTable = "";
            if (focusedTile?.CurrentElement?.UiExtensionObject != null)
            {
                strColorTable = JsonMap.ParseGetValueStr(focusedTile.CurrentElement.UiExtensionObject, "color_table");
            }
            if (!string.IsNullOrWhiteSpace(strColorTable))
            {
                PresetController.RegisterColorChipTable(strColorTable);
            }
        }

        internal void ChangeSystemPage(Tile rootTile)
        {
            // Shows only when KeepView is exactly true; a null tile, null element or false hides
            // instead.
            if (rootTile?.CurrentElement?.KeepView != true)
            {
                OnHide();
            }
            else
            {
                CreatePage(rootTile);
                page?.Start();
                page?.OnShow(true);
                page?.CurrentFocusTile(FocusedTile);
                if (skipAngleChanged)
                {
                    page?.OnAngleChanged(GUIDef.MENU_UNIT_SIZE);
                    skipAngleChanged = false;
                }

                if (skip_HC_EL_Change)
                {
                    page?.OnHighContrastChanged();
                    page?.OnEnlargeChanged();
                    skip_HC_EL_Change = false;
                }
                // Raising the background layout keeps the shown system page above sibling layouts.
                bgLayout.RaiseToTop();

                isShown = true;
            }
        }

        private void CreatePage(Tile rootTile)
        {
            if (rootTile == null)
            {
                return;
            }

            // The null check only picks the log format; a null element still reaches the
            // color-table and creation steps below.
            if (rootTile.CurrentElement == null)
            {
                FSLogger.DebugC("Focus to {0} id={1}, keep_view= null", rootTile.CurrentElement?.Title, rootTile.ID);
            }
            else
            {
                FSLogger.DebugC("Focus to {0} id={1}, keep_view={2}", rootTile.CurrentElement?.Title, rootTile.ID, rootTile.CurrentElement.KeepView?"T":"F");
            }
            RegisterSystemColorTable(rootTile);

            if (page == null)
            {
                FSLogger.InfoC("Start CreateSystemPage");
                page = new PageView();
                // If CreateView fails, page stays null, every page?. call becomes a no-op, and the
                // next CreatePage tries again.
                if (!page.CreateView(menuLayout, rootTile))
                {
                    page = null;
                }
                FSLogger.InfoC("End CreateSystemPage");
            }
        }

        private Tile DefaultFocusTile(Tile tile)
        {
            // Returns the second child (index 1), or null for zero or one child. Example: children
            // [A, B, C] gives B.
            var tileList = NewPageModel.GetInstance().GetChildren(tile);
            if (tileList.Count > 1)
            {
                FSLogger.DebugC(tileList[1].ID);
                return tileList[1];
            }
            return null;
        }

        internal bool FocusTo(Tile tile)
        {
            // A non-null tile first resets the page state; in maintenance mode focus is refused
            // when FocusedTile has no children, with a null list counted as zero.
            if (tile != null)
            {
                InitState();
            }
            if (GUIDef.MAINTENANCE_MODE && !((NewPageModel.GetInstance().GetChildren(FocusedTile)?.Count ?? 0) > 0))
            {
                return false;
            }
            return page?.SetFocus(CurrentState.IsFocused(FocusType.MainPage), tile, true) ?? false;
        }

        /// <summary>
        /// True only between a KeepView show in ChangeSystemPage and the next OnHide.
        /// </summary>
        internal bool HasSystemPage() { return isShown; }

        internal override bool AutoFocus(Tile focusLayer = null, bool withAni = true)
        {
            // Focuses only a page that exists and is shown; unlike FocusTo it passes false as the
            // last argument and does not reset state.
            if (page != null && isShown)
            {
                if (page.SetFocus(CurrentState.IsFocused(FocusType.MainPage), focusLayer, false))
                {
                    return true;
                }
            }
            return false;
        }

        internal void InitState()
        {
            page?.InitState(false, true);
        }

        internal override void OnFocusTransition(FocusState oldFocus, FocusState newFocus, bool animate)
        {
            page?.OnFocusTransition(oldFocus, newFocus, animate);
        }

        internal override void OnShow(bool withAni = true, bool init = false)
        {
            FSLogger.DebugC("withAni:{0}, init:{1}", withAni?"T":"F", init?"T":"F");
            // The arguments are only logged; showing always goes through ChangeSystemPage with the
            // current system tile.
            ChangeSystemPage(parentVM.GetSystemTile());
        }

        internal override void OnHide()
        {
            // Hides the page and leaves partial mode, but keeps the page object so the next show
            // reuses it.
            Singleton.Resolve<WidgetManager>().HideImageToastPopup();
            page?.OnHide(false);
            page?.OnPartialChanged(false);
            isShown = false;
        }

        internal void SetPartialMode()
        {
            // Only when shown: starts the IPC proxy for the system tile's app ID when one exists,
            // then switches the page to partial mode.
            if (isShown)
            {
                string appID = ViewPluginDataController.GetInstance().GetAppID(parentVM.GetSystemTile());
                if (!string.IsNullOrEmpty(appID))
                {
                    IPCManager.GetInstance().ProxyInit(appID);
                }
                page?.OnPartialChanged(true);
            }
        }

        internal override void OnHighContrastChanged()
        {
            // While hidden the change is only flagged; ChangeSystemPage applies both high-contrast
            // and enlarge together later.
            if (isShown)
            {
                page?.OnHighContrastChanged();
            }
            else
            {
                skip_HC_EL_Change = true;
            }
        }

        internal override void OnEnlargeChanged()
        {
            if (isShown)
            {
                page?.OnEnlargeChanged();
            }
            else
            {
                skip_HC_EL_Change = true;
            }
        }

        internal override void OnAngleChanged()
        {
            // The layout unit size is always updated; the page gets the new size now, or on the
            // next show if it does not exist yet.
            menuLayout.UnitSize = GUIDef.MENU_UNIT_SIZE;
            if (page != null)
            {
                Singleton.Resolve<WidgetManager>().HideImageToastPopup();
                page.OnAngleChanged(GUIDef.MENU_UNIT_SIZE);
            }
            else
            {
                skipAngleChanged = true;
            }
        }

        internal override void OnDestroy()
        {
            // Stops config notifications before the page is torn down.
            if (regstConfigStrChanged)
            {
                FSConfigAdapter.GetInstance().UnregisterConfigStrChanged(StrKey.STR_FULLSCREEN_APP, this);
            }
            DestroyAllPage();
        }

        internal void DestroyAllPage()
        {
            // Hide, stop, then destroy the view; clearing page lets a later CreatePage build a new
            // one.
            if (page != null)
            {
                page.OnHide(false);
                page.Stop(false);
                page.DestroyView();
                page = null;
            }
        }

        internal override void LowMemory(bool lowMemory)
        {
            page?.LowMemory(lowMemory);
        }

        internal override void OnMoveModeChanged(bool start)
        {
            page?.OnMoveModeChanged(start);
        }

        internal override bool RequestMove(Tile focusTile = null, bool timeout = false)
        {
            return page?.RequestMove(focusTile, timeout) ?? false;
        }

        internal override bool RequestMenu(Tile tile)
        {
            return page?.RequestMenu(tile) ?? false;
        }

        internal override bool CancelMoveMode()
        {
            return page?.CancelMoveMode() ?? false;
        }

        internal override void OnDimStateChanged(bool isDim)
        {
            page?.OnDimStateChanged(isDim);
        }

        // Component - check fullscreen app is other app
        private bool CheckFullScreenApp(string appID)
        {
            // A non-blank ID different from this package sets the flag for good, writes the marker
            // file and stops listening. The return value is the flag itself, so once set it stays
            // true whatever appID comes next.
            if (!String.IsNullOrWhiteSpace(appID) && appID != Globals.PACKAGE_ID)
            {
                hasAnotherFullScreenApp = true;
                CreateCheckFullScreenFile(FULLSCREEN_CEHCK_FILE_PATH);
                if (regstConfigStrChanged)
                {
                    FSConfigAdapter.GetInstance().UnregisterConfigStrChanged(StrKey.STR_FULLSCREEN_APP, this);
                }
            }
            return hasAnotherFullScreenApp;
        }

        public void CreateCheckFullScreenFile(string filename)
        {
            // No-op if the file exists; otherwise creates an empty file. Any IO error is logged
            // and not rethrown, so the caller goes on.
            try
            {
                if (global::System.IO.File.Exists(filename))
                {
                    return;
                }

                FSLogger.CheckTimeC(filename);
                var fileStream = global::System.IO.File.Open(filename, global::System.IO.FileMode.Create);
                // The writer owns the stream and disposes it on leaving the block, leaving a
                // zero-length file on disk.
                using (var binaryWriter = new global::System.IO.BinaryWriter(fileStream))
                {
                    // Do nothing
                }
                FSLogger.InfoC("{0} is generated", filename);
            }
            catch (Exception e)
            {
                FSLogger.Error(e);
            }
        }

        public void OnChange(StrKey key, string changedValue)
        {
            // Listener callback: other keys are ignored, and values arriving after the flag is set
            // are only logged.
            if (key == StrKey.STR_FULLSCREEN_APP)
            {
                FSLogger.InfoC("fullscreen_app:{0}", changedValue);
                if (!hasAnotherFullScreenApp)
                {
                    CheckFullScreenApp(changedValue);
                }
            }
        }
    }
}
