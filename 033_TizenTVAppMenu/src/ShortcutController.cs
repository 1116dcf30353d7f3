/*
 * Runs an accessibility shortcut popup made of two views, a shortcut list and an edit list, which
 * share one root layout created lazily under a parent layout. Start must run first: it builds the
 * data manager and both view objects and registers this controller as the manager's observer.
 * Resume creates the layout on its first call, refreshes data, shows the shortcut view and grabs
 * keys. Pause hides it and Stop tears it down. Data-manager notifications are routed to whichever
 * view matches their update type, and the views switch between each other through callbacks wired
 * in Init. Caption, subtitle and audio-description keys toggle one region-dependent setting and
 * speak the result.
 */
using System.Collections.Generic;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.ViewPlugin.Common;
using TSize = Tizen.TV.FLUX.UnitSize;
using Tizen.NUI.BaseComponents;
using Tizen.NUI;
using Tizen.TV.Multimedia;
using Tizen.TV.System.Config;
using Tizen.TV.System.DeviceTracker;

namespace Tizen.TV.App.Menu
{
    /// <summary>
    /// The state lives in three flags: isCreated says whether the layout and views exist, isShowing
    /// whether the popup is logically shown, and currentPopupType which of the two views is active.
    /// </summary>
    internal class ShortcutController : Singleton<ShortcutController>, IShortcutObserver
    {
        /// <summary>
        /// Both views are built as objects in Start but only get their UI in Init, under
        /// rootLayout.
        /// </summary>
        private ShortcutViewBase myShortcutView;
        private ShortcutViewBase myEditView;
        private ShortcutDataManager ShortcutDataManager;
        /// <summary>
        /// Stays null until Init. Destroy disposes it and erases the reference through a ref
        /// parameter, so OnAngleChanged's null check also covers the time after Destroy.
        /// </summary>
        private Layout rootLayout = null;
        /// <summary>
        /// Set in Start and read by Init for the root layout's size and as the container it is
        /// added to.
        /// </summary>
        private Layout parent = null;

        /// <summary>
        /// Guards Init and Destroy so each runs only once per create/destroy cycle.
        /// </summary>
        private bool isCreated = false;
        /// <summary>
        /// Set true only when Resume shows the popup from a hidden state. Only Pause with fullHide
        /// sets it back to false.
        /// </summary>
        private bool isShowing = false;
        private ShortcutPopupType currentPopupType = ShortcutPopupType.Accessibility;
        /// <summary>
        /// Set by OnLanguageChanged and consumed by the next Resume on a created popup, which then
        /// reloads both data lists.
        /// </summary>
        private bool requestUpdateAll = false;

        /// <summary>
        /// Must be called before any other member, because every path uses ShortcutDataManager or
        /// the views created here. The layout itself is deferred to Init.
        /// </summary>
        public void Start(Layout parent)
        {
            ShortcutDataManager = new ShortcutDataManager();
            this.ShortcutDataManager.AddObserver(this);
            myShortcutView = new ShortcutView
            {
                PopupTag = "ShortcutView"
            };
            myEditView = new EditView
            {
                PopupTag = "EditView"
            };

            this.parent = parent;
        }

        /// <summary>
        /// Unregisters from the data manager before Destroy. Destroy returns early if the popup was
        /// never created.
        /// </summary>
        public void Stop()
        {
            ShortcutDataManager.RemoveObserver(this);
            Destroy();
        }

        /// <summary>
        /// Returns early unless the popup is both created and showing. Without fullHide, the layout
        /// only becomes transparent and isShowing stays true, so the next Resume takes its
        /// already-showing branch.
        /// </summary>
        public void Pause(bool fullHide = false)
        {
            FSLogger.InfoC("Pause +");
            if (!isCreated || !isShowing)
            {
                FSLogger.InfoC("Error State");
                return;
            }

            CurrentState.UnGrabKey(GrabKeyTypes.Accessibility);
            PopupEnLargeUtil.DisablePopupAutoScale();

            TreeSortUtil.FiniCAFService();
            TreeSortUtil.SetNeedRegetAccListFlag(true);

            // When the current view is the full-screen app opened from accessibility, the active
            // view is left as it is and only the shared layout is faded out.
            if (CurrentState.CurrentView != AppView.View_FullScreenAppFromAccessibility)
            {
                if (currentPopupType == ShortcutPopupType.Edit)
                {
                    myEditView.OnHide();
                    myEditView.InitFocusState();
                    // Uses the same false reset that SwitchToAccessibilityPopup applies when the
                    // switch did not come from a button click.
                    ShortcutDataManager.ResetEditData(false);
                }
                else
                {
                    myShortcutView.OnHide();
                    myShortcutView.InitFocusState();
                }
            }

            if (fullHide)
            {
                isShowing = false;
                rootLayout.Hide();
            }
            // Opacity drops to zero whether or not fullHide is set. Resume restores it to 1.
            rootLayout.Opacity = 0.0f;

            FocusManager.Instance.ClearFocus();
            FSLogger.InfoC("Pause -");
        }

        /// <summary>
        /// Has three paths: first call (Init loads data), created with a pending language change
        /// (both lists reloaded), or plain reuse. justInit records that data was just loaded, so
        /// the hidden-popup branch skips a second accessibility reload.
        /// </summary>
        public void Resume(string menuId, bool defaultFocus)
        {
            FSLogger.InfoC("Resume +");
            CurrentState.GrabKey(GrabKeyTypes.Accessibility);
            TreeSortUtil.InitCAFService();
            PopupEnLargeUtil.EnablePopupAutoScale();

            var justInit = false;
            if (isCreated)
            {
                // Clearing the flag before the reload makes one language change trigger exactly
                // one refresh.
                if (requestUpdateAll)
                {
                    requestUpdateAll = false;
                    justInit = true;
                    ShortcutDataManager.UpdateAll(ShortcutUpdateType.Accessibility);
                    ShortcutDataManager.UpdateAll(ShortcutUpdateType.Edit);
                }
            }
            else
            {
                // Init calls ShortcutDataManager.Init, which is why no UpdateAll follows here. A
                // language flag set before the first Resume is dropped because the data is fresh
                // anyway.
                Init();
                requestUpdateAll = false;
                justInit = true;
            }

            rootLayout.Opacity = 1.0f;

            // Reached after Pause without fullHide. An open edit view is closed without committing
            // edits, and focus then goes to menuId in the shortcut view.
            if (isShowing)
            {
                FSLogger.ErrorC("AccessibilityPopup is showing");
                if (currentPopupType == ShortcutPopupType.Edit)
                {
                    SwitchToAccessibilityPopup(false);
                }
                else
                {
                    myShortcutView.OnShow();
                }
                myShortcutView.SetFocus(menuId, defaultFocus, false);
            }
            else
            {
                isShowing = true;

                // A refresh here covers a popup reopened after a full hide, where data may be
                // stale.
                if (!justInit)
                {
                    ShortcutDataManager.UpdateAll(ShortcutUpdateType.Accessibility);
                }

                myShortcutView.OnShow();
                myShortcutView.SetFocus(menuId, defaultFocus, false);
                currentPopupType = ShortcutPopupType.Accessibility;

                rootLayout.Show();
                rootLayout.UpdateLayout();

                // Publishes the shortcut page as the app-wide current view and menu, which Pause
                // later compares against.
                CurrentState.CurrentView = AppView.View_Accessibility;
                CurrentState.CurrentPageMenuID = "accessibility-shortcuts-menu";

                Singleton<KPILogger>.GetInstance().SendKpiLog(KPILogType.ACCESSIBILITY_SHORTCUT_LAUNCHED, "");
            }
            FSLogger.InfoC("Resume -");
        }

        /// <summary>
        /// Builds the root layout at the parent's unit size, aligned center-bottom, and hooks the
        /// key handler. It then wires each view's switch, update and data-source callbacks and
        /// creates both views hidden. The isCreated flag is set before any work, so a second call
        /// returns at once.
        /// </summary>
        private void Init()
        {
            if (isCreated)
            {
                FSLogger.InfoC("Already Init");
                return;
            }

            isCreated = true;
            ShortcutDataManager.Init();

            rootLayout = new Layout(LayoutTypes.Linear)
            {
                Name = "ShortcutRootLayout",
                UnitSize = new TSize(parent.UnitSizeWidth, parent.UnitSizeHeight),
                InheritIsScalable = false,
                IsScalable = false
            };
            rootLayout.LayoutParam.Align = Aligns.CenterBottom;
            rootLayout.KeyEvent += OnShortcutRootLayoutKeyEvent;
            parent.Add(rootLayout);

            // Each view's SwitchPopup opens the other one, so the views never reference each other
            // directly.
            myShortcutView.SwitchPopup = SwitchToEditPopup;
            myShortcutView.UpdateAll = ShortcutDataManager.UpdateAll;
            myShortcutView.GetDataList = ShortcutDataManager.GetAccessibilityDataList;
            myShortcutView.CreateViews(rootLayout);
            // Both views start hidden. Resume or a switch decides which one is shown.
            myShortcutView.OnHide();

            myEditView.SwitchPopup = SwitchToAccessibilityPopup;
            myEditView.UpdateAll = ShortcutDataManager.UpdateAll;
            myEditView.GetDataList = ShortcutDataManager.GetEditDataList;
            myEditView.CreateViews(rootLayout);
            myEditView.OnHide();

            // Applies the orientation scale now that rootLayout exists, since earlier orientation
            // events were ignored.
            OnAngleChanged();

            rootLayout.UpdateLayout();
            parent.UpdateLayout();
        }

        /// <summary>
        /// Reverses Init and shuts down the tree-sort service. After this, the next Resume sees
        /// isCreated false and rebuilds everything through Init.
        /// </summary>
        private void Destroy()
        {
            if (!isCreated)
            {
                FSLogger.InfoC("Already Destroy");
                return;
            }

            isCreated = false;
            TreeSortUtil.FiniCAFService();
            TreeSortUtil.SetNeedRegetAccListFlag(true);
            Singleton<KPILogger>.GetInstance().SendKpiLog(KPILogType.ACCESSIBILITY_SHORTCUT_TERMINATED, "");

            ShortcutDataManager.Clean();
            myShortcutView.OnDestroy();
            myEditView.OnDestroy();
            // The handler is detached before the layout is disposed so the disposed object keeps
            // no reference back to this controller.
            rootLayout.KeyEvent -= OnShortcutRootLayoutKeyEvent;
            EraseUtil.DisposeAndEraseLayout(ref rootLayout);
        }

        // Common API for Observing
        public void OnNotify(ShortcutEventArgs args)
        {
            FSLogger.InfoC("updateType: %s1, eventType: %s2, MenuID: %s3, GroupIndex: %d1, ItemIndex: %d2",
                args.GroupIndex, args.ItemIndex, 9999999L, 9999999L, 9999999L, args.updateType.ToString(), args.eventType.ToString(), args.Tile?.MenuID
                );

            // Each update type goes only to its own view. Any other type is ignored.
            switch (args.updateType)
            {
                case ShortcutUpdateType.Accessibility:
                    myShortcutView.OnNotify(args);
                    break;
                case ShortcutUpdateType.Edit:
                    myEditView.OnNotify(args);
                    break;
                default:
                    break;
            }
        }
        #region Data API
        /// <summary>
        /// Thin pass-throughs to the data manager, usable from outside the popup.
        /// </summary>
        public void UpdateAll(ShortcutUpdateType type)
        {
            ShortcutDataManager.UpdateAll(type);
        }

        public List<string> GetAccessibilityIDList()
        {
            return ShortcutDataManager.GetAccessibilityIDList();
        }

        public void OnEditItemClicked(string itemID)
        {
            FSLogger.InfoC("itemID: %s1", 9999999L, 9999999L, 9999999L, 9999999L, 9999999L, itemID);
            ShortcutDataManager.OnEditItemSelected(itemID);
        }

        /// <summary>
        /// Searches the accessibility list linearly. With duplicate menu IDs the first match wins.
        /// Returns null if no item matches or the matching item has no tile.
        /// </summary>
        public NSTile GetTile(string menuID)
        {
            var item = ShortcutDataManager.GetAccessibilityDataList().Find(x => x.MenuID == menuID);
            return item?.Tile;
        }
        #endregion

        #region Internal system event
        internal void OnLanguageChanged()
        {
            // Only marks the data stale. The reload happens lazily on the next Resume.
            requestUpdateAll = true;
        }

        /// <summary>
        /// Does nothing before Init or after Destroy. Portrait and inverse portrait scale the
        /// layout to 0.5625 on X and Y. For example, a 1920-unit-wide layout draws at 1080 units.
        /// Every other orientation restores a scale of 1.
        /// </summary>
        internal void OnAngleChanged()
        {
            if (rootLayout != null)
            {
                if (CurrentState.CurrentWindowOrientation == Window.WindowOrientation.Portrait || CurrentState.CurrentWindowOrientation == Window.WindowOrientation.PortraitInverse)
                {
                    rootLayout.Scale = new Vector3(0.5625f, 0.5625f, 1);
                }
                else
                {
                    rootLayout.Scale = new Vector3(1, 1, 1);
                }

                rootLayout.UpdateLayout();
            }
        }

        /// <summary>
        /// While the popup is shown nothing changes. When it is hidden, it is destroyed so the next
        /// Resume rebuilds it under the new enlarge setting.
        /// </summary>
        internal void OnEnlargeChanged()
        {
            if (isShowing)
            {
                FSLogger.InfoC("Showing");
            }
            else
            {
                Destroy();
            }
        }

        internal void OnHighContrastChanged()
        {
        }

        internal void OnDimStateChanged(bool isDim)
        {
        }


        /// <summary>
        /// Acts only on key-down of the caption, subtitle or audio-description key and returns true
        /// to consume it. Key-up events and all other keys return false and propagate.
        /// </summary>
        private bool OnShortcutRootLayoutKeyEvent(object source, View.KeyEventArgs e)
        {
            if (e.Key.State == Key.StateType.Down)
            {
                var pressedKey = e.Key.KeyPressedName;
                if( pressedKey == "XF86Caption" ||
                    pressedKey == "XF86Subtitle" ||
                    pressedKey == "XF86AudioDescription"  )
                {
                    ToggleSubTitleRelatedItems(false);
                    return true;
                }
            }
            return false;
        }


        /// <summary>
        /// Records the focused shortcut tile first. If the edit view is active, it switches back
        /// without committing, and preFocusMenuID stays empty. The region then picks either the
        /// caption or the audio-description tile to toggle, and TTS announces the change.
        /// </summary>
        private void ToggleSubTitleRelatedItems(bool IsOnEdit = false)
        {
            string nextValue = "";
            string displayName = "";
            bool isUpdated = false;
            int tileIndex = -1;
            string preFocusMenuID = string.Empty;
            string focusMenuID = string.Empty;

            if (currentPopupType == ShortcutPopupType.Accessibility)
            {
                myShortcutView.GetFocusTileInfo(out NSTileViewModel tileViewModel, out tileIndex);
                preFocusMenuID = tileViewModel?.MenuID;
            }
            else
            {
                SwitchToAccessibilityPopup(false);
            }
            // CAPTION, AUDIODISCRIPTION or NONE. NONE and unknown values change nothing, so
            // nothing is spoken.
            var regionKind = GetToggleAccType();

            FSLogger.InfoC($"regionKind: {regionKind}");
            switch (regionKind)
            {
                case (int)ToggleAccType.CAPTION:
                    NSTileViewModel CaptionItem = myShortcutView.GetItemData("acc_caption-setting");
                    if (CaptionItem != null)
                    {
                        // A hidden tile is skipped entirely. A visible but disabled tile still
                        // receives focus and a refresh, but isUpdated stays false, so no speech
                        // follows.
                        if (CaptionItem.Tile?.UIData?.bVisible == true)
                        {
                            if (CaptionItem.UIJson?.Enable == true)
                            {
                                FSLogger.InfoC("caption enable is true");
                                int captionValue = 0;
                                // A nonzero result means the read failed. The method returns
                                // before moving focus or speaking.
                                if (Tizen.TV.System.Vconf.GetInt("db/menu/caption/caption", out captionValue) != 0)
                                {
                                    FSLogger.InfoC("vconf get caption fails");
                                    return;
                                }
                                // Only a stored 1 becomes 0. Any other value, including 0, becomes
                                // 1.
                                if (captionValue == 1)
                                {
                                    Tizen.TV.System.Vconf.SetInt("db/menu/caption/caption", 0);
                                }
                                else
                                {
                                    Tizen.TV.System.Vconf.SetInt("db/menu/caption/caption", 1);
                                }
                                isUpdated = true;
                            }
                            myShortcutView.SetFocus("acc_caption-setting", false, false);
                            (myShortcutView as ShortcutView)?.CheckItemForToggle(CaptionItem);

                            // The tile is fetched again after CheckItemForToggle so the display
                            // strings reflect the new value.
                            CaptionItem = myShortcutView.GetItemData("acc_caption-setting");
                            focusMenuID = CaptionItem.MenuID;
                            nextValue = CaptionItem.Tile?.UIData?.strDisplayName;
                            displayName = CaptionItem.Tile?.UIData?.strItemDisplayValue;
                        }
                        else
                        {
                            FSLogger.InfoC("caption bVisible is false");
                        }
                    }
                    else
                    {
                        FSLogger.InfoC("acc_caption-setting is not exist");
                    }
                    break;

                case (int)ToggleAccType.AUDIODISCRIPTION:
                    NSTileViewModel AudioDescItem = myShortcutView.GetItemData("acc_audio-description");
                    if (AudioDescItem != null)
                    {
                        if (AudioDescItem.Tile?.UIData?.bVisible == true)
                        {
                            if (AudioDescItem.UIJson?.Enable == true)
                            {
                                FSLogger.InfoC("audioDescription enable is true");
                                int audioDescriptionValue = 0;
                                // Only the read goes to vconf. The write below goes through
                                // DataProvider with the tile's menu ID.
                                if (Tizen.TV.System.Vconf.GetInt("db/menu/system/accessibility/audio_description", out audioDescriptionValue) != 0)
                                {
                                    FSLogger.InfoC("vconf get audioDescriptionValue fails");
                                    return;
                                }
                                if (audioDescriptionValue == 1)
                                {
                                    // Same flip rule as the caption case: 1 becomes "0", and
                                    // anything else becomes "1".
                                    Singleton<DataProvider>.GetInstance().SetItemValue(AudioDescItem.MenuID, "0", false);
                                }
                                else
                                {
                                    Singleton<DataProvider>.GetInstance().SetItemValue(AudioDescItem.MenuID, "1", false);
                                }
                                isUpdated = true;
                            }
                            myShortcutView.SetFocus("acc_audio-description", false, false);
                            (myShortcutView as ShortcutView)?.CheckItemForToggle(AudioDescItem);

                            // The tile is re-read after the toggle check for the same reason as
                            // the caption tile.
                            AudioDescItem = myShortcutView.GetItemData("acc_audio-description");
                            focusMenuID = AudioDescItem.MenuID;
                            nextValue = AudioDescItem.Tile?.UIData?.strDisplayName;
                            displayName = AudioDescItem.Tile?.UIData?.strItemDisplayValue;
                        }
                    }
                    else
                    {
                        FSLogger.InfoC("acc_audio-description is not exist");
                    }
                    break;

                case (int)ToggleAccType.NONE:
                    break;
                default:
                    break;
            }

            // If focus moved to the toggled tile, the name and value are spoken as "name,value".
            // If focus was already on it, only the value is spoken. For example, pressing the key
            // again while acc_caption-setting has focus speaks just its new value.
            if (isUpdated && focusMenuID != preFocusMenuID)
            {
                string TTSItemText = "";
                TTSItemText += nextValue;
                TTSItemText += ",";
                TTSItemText += displayName;
                myShortcutView.TTSPlay(TTSItemText);
            }
            else if (isUpdated && focusMenuID == preFocusMenuID)
            {
                string TTSItemText = "";
                TTSItemText += displayName;
                myShortcutView.TTSPlay(TTSItemText);
            }
        }

        /// <summary>
        /// Refreshes edit data before showing the edit view so it opens with current content. Focus
        /// is reset in the shortcut view and placed at the default position in the edit view.
        /// </summary>
        private void SwitchToEditPopup(bool byClickButton)
        {
            ShortcutDataManager.UpdateAll(ShortcutUpdateType.Edit);
            myShortcutView.OnHide();
            myShortcutView.InitFocusState();

            myEditView.OnShow();
            myEditView.SetFocus(string.Empty, true, false);
            rootLayout.UpdateLayout();
            currentPopupType = ShortcutPopupType.Edit;
        }

        /// <summary>
        /// A button click commits the edits: they are reset with true, the edited menu tree is
        /// sent, and the accessibility list is reloaded to reflect it. Every other caller discards
        /// them with a false reset.
        /// </summary>
        private void SwitchToAccessibilityPopup(bool byClickButton)
        {
            if (byClickButton)
            {
                ShortcutDataManager.ResetEditData(true);
                ShortcutDataManager.SendEditedMenuTreeToCAF();
                ShortcutDataManager.UpdateAll(ShortcutUpdateType.Accessibility);
            }
            else
            {
                ShortcutDataManager.ResetEditData(false);
            }

            myEditView.OnHide();
            myEditView.InitFocusState();

            myShortcutView.OnShow();
            myShortcutView.SetFocus(string.Empty, true, false);
            rootLayout.UpdateLayout();
            currentPopupType = ShortcutPopupType.Accessibility;
        }
        /// <summary>
        /// Reads the factory region kind. Any exception yields NONE. The listed regions map to
        /// CAPTION, and every other value, including unlisted ones, maps to AUDIODISCRIPTION.
        /// </summary>
        private int GetToggleAccType()
        {
            int regionKind = 0;
            try
            {
                regionKind = Tizen.TV.System.Config.system_info.GetInt(Tizen.TV.System.Config.SystemInfoKeye.FACTORY_REGION_KIND);
            }
            catch
            {
                FSLogger.Info($"GetRegionKind failed");
                return (int)ToggleAccType.NONE;
            }

            FSLogger.Info($"nCurrentRegion {regionKind}");

            switch ((FacRegionKind)regionKind)
            {
                case FacRegionKind.FAC_REGION_KIND_KOR:
                case FacRegionKind.FAC_REGION_KIND_USA:
                case FacRegionKind.FAC_REGION_KIND_BRA:
                case FacRegionKind.FAC_REGION_KIND_COLOMBIA:
                case FacRegionKind.FAC_REGION_KIND_CHILE:
                case FacRegionKind.FAC_REGION_KIND_PERU:
                case FacRegionKind.FAC_REGION_KIND_JAPAN:
                case FacRegionKind.FAC_REGION_KIND_SA_ATV:
                case FacRegionKind.FAC_REGION_KIND_ARG_DTV:
                case FacRegionKind.FAC_REGION_KIND_URUGUAY:
                case FacRegionKind.FAC_REGION_KIND_PARAGUAY:
                case FacRegionKind.FAC_REGION_KIND_SELA_ATV:
                case FacRegionKind.FAC_REGION_KIND_SELA_DVB:
                case FacRegionKind.FAC_REGION_KIND_SELA_ISDB:
                case FacRegionKind.FAC_REGION_KIND_PANAMA:
                case FacRegionKind.FAC_REGION_KIND_EQUADOR:
                case FacRegionKind.FAC_REGION_KIND_SELA_ATSC:
                    return (int)ToggleAccType.CAPTION;

                default:
                    return (int)ToggleAccType.AUDIODISCRIPTION;
            }
        }

        #endregion
    }
}
