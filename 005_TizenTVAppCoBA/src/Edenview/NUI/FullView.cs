/*
 * Builds and drives a full-screen home UI on the window's default layer. It holds four root
 * layouts (category, sidebar, system and partial UI), each filled by HomeController,
 * SystemController or PartialUIController, and all built in CreateViews. ChangeMode and
 * ShowModeStateChange move CurrentState.CurrentMode between home, system and dimmed partial modes;
 * they toggle root visibility and opacity, and on full/partial transitions they also switch the AV
 * session, panel mute, settings items and auto-hide. ShowSideBar and HideSideBar spread or fold
 * the sidebar through the shared spreadAnimation, shifting layouts horizontally and mirroring the
 * offsets for RTL. Two one-shot NUI timers defer hiding and the partial-menu switch. Most public
 * methods dereference objects that CreateViews builds, so it must run before them.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.ViewPlugin.Page;
using Tizen.TV.Service.ViewPlugin.Common;
using VDB = Tizen.TV.Service.CoBA.Core.Vdb;
using Timer = Tizen.NUI.Timer;
using Tizen.TV.UIFW.UIConfig;
using Tizen.TV.Application;

namespace Tizen.Tv.App.CoBA.Edenview.NUI
{
    /// <summary>
    /// Page view that also implements IConfigStrListener. SetPartialMenuState registers it for
    /// PackageId changes, and OnChange undoes the settings lock that ShowModeStateChange applies.
    /// </summary>
    internal class FullView : PageViewBase, IConfigStrListener
    {
        /// <summary>
        /// Target passed to ChangeMode. Each value selects the ShowMode it installs: Home gives
        /// SPREADED_HOME, System gives SYSTEM_FULLSCREEN, PartialUI gives APP_DIMMING and
        /// PartialUIWithHome gives APP_DIMMING_WITH_HOME.
        /// </summary>
        internal enum Type
        {
            Home,
            System,
            PartialUI,
            PartialUIWithHome
        }
        FullViewModel vm = null;

        /// <summary>
        /// Set true as the last step of CreateViews and false as the first step of OnDestroy. While
        /// it is false, HandlePartialKey logs an exception and returns before touching any layout.
        /// </summary>
        private bool viewCreated = false;

        // component to show category
        FSRootLayout categoryRootLayout = null;
        /// <summary>
        /// Holds only a 1x1 ImageBox. ChangeShowMode disposes it together with dummyComponent on
        /// its first call with coldBootMode false.
        /// </summary>
        FSRootLayout dummyRootLayout = null;
        /// <summary>
        /// Grid layout inside categoryRootLayout that HomeController fills with pages. ShowSideBar
        /// and HideSideBar move its UnitPositionX.
        /// </summary>
        Layout categoryPageLayout = null;

        // component to show real ui component
        FSRootLayout systemRootLayout = null;
        /// <summary>
        /// Page layout inside systemRootLayout that SystemController fills. It is shifted by the
        /// extended width, not the spread width, when the sidebar spreads.
        /// </summary>
        Layout systemPageLayout = null;

        // component to show sidebar UI
        FSRootLayout sidebarRootLayout = null;
        /// <summary>
        /// Sidebar content layout handed to HomeController. StartImmersiveBanner and
        /// StopImmersiveBanner fade its opacity.
        /// </summary>
        Layout sidebarPageLayout = null;
        /// <summary>
        /// Sidebar background tree: sidebarRootLayout holds sidebarPageLayout,
        /// sidebarBGGaradientLayout (holding sidebarGradientLayout) and sidebarBGTopLayout.
        /// sidebarBGTopLayout holds sidebarBGFixedPositionLayout, which holds sidebarBGFlexHLayout
        /// with sidebarBGExtendedLayout and lightingImageBox.
        /// </summary>
        Layout sidebarBGTopLayout = null;
        Layout sidebarBGGaradientLayout = null;
        /// <summary>
        /// Fixed-width (folded width + 1) clipping frame; the flex layout inside it is the one that
        /// slides.
        /// </summary>
        Layout sidebarBGFixedPositionLayout = null;
        /// <summary>
        /// Slid by spreadAnimation together with the category and system page layouts, so the
        /// sidebar background moves in step with the pages.
        /// </summary>
        Layout sidebarBGFlexHLayout = null;
        /// <summary>
        /// Folded-state background: fully opaque while the sidebar is folded and faded to 0 when it
        /// spreads. Its BackgroundImage comes from the "sidebar_fold_bg" value.
        /// </summary>
        Layout sidebarGradientLayout = null;
        /// <summary>
        /// Spread-state background: opacity 0 while folded and 1 when spread. Its color chip comes
        /// from SetBGColor.
        /// </summary>
        Layout sidebarBGExtendedLayout = null;
        /// <summary>
        /// Lighting image scaled vertically between sidebarRayScale05 (folded) and sidebarRayScale1
        /// (spread). Its image resources are reloaded by OnNotify, both PageChanged overloads and
        /// OnAngleChanged.
        /// </summary>
        LightingImageBox lightingImageBox = null;

        // compoenet to show real PartialUI component
        FSRootLayout partialUIRootLayout = null;
        /// <summary>
        /// Content layout of partialUIRootLayout, handed to PartialUIController. OnShow shows it
        /// directly before ChangeMode shows the root.
        /// </summary>
        Layout partialUILayout = null;

        ImageBox dummyComponent = null;
        HomeController homeController = null;
        SystemController systemController = null;
        PartialUIController partialUIController = null;
        /// <summary>
        /// Created in CreateViews on the default layer. ShowOnSelectLoading and HideOnSelectLoading
        /// toggle it, and OnDestroy destroys it.
        /// </summary>
        OnSelectLoadingView onSelectLoadingView = null;
        /// <summary>
        /// Power-on logo view created in CreateViews. ShowPowerOnKnoxLogo is called from
        /// SetFocusToPage, and CheckKnoxLogoView hides it when focus moves away.
        /// </summary>
        PowerOnKnoxLogoView powerOnKnoxLogoView = null;

        /// <summary>
        /// Shared by ShowSideBar and HideSideBar. Each stops and clears it before adding targets,
        /// so only one direction plays at a time. ShowModeStateChange reads its State to decide
        /// whether to defer SetPartialMenuState.
        /// </summary>
        FluxAnimation spreadAnimation = null;           //zoomAnimation, UnitPositionXAnimation
        /// <summary>
        /// Created lazily by StopImmersiveBanner; disappearAnimation is likewise created by
        /// StartImmersiveBanner. Each method clears the other so two fades never drive the same
        /// opacities.
        /// </summary>
        FluxAnimation appearAnimation = null;
        FluxAnimation disappearAnimation = null;
        /// <summary>
        /// Fades sidebarRootLayout to 0; its Finished handler then hides the root.
        /// categoryHideAnimation does the same for categoryRootLayout.
        /// </summary>
        FluxAnimation sidebarHideAnimation = null;
        FluxAnimation categoryHideAnimation = null;
        /// <summary>
        /// One-shot delay before SetPartialMenuState. PanelMuteInvoked can cut it short, and
        /// ChangeMode(Home), OnShow and OnHide cancel it.
        /// </summary>
        private Timer partialMenuStateTimer = null;
        /// <summary>
        /// 100 ms one-shot delay before HideRootLayout, started by OnHide in full-screen mode.
        /// Every show and focus entry point stops it first, which is how a quick re-show cancels a
        /// pending hide.
        /// </summary>
        private Timer hideTimer = null;

        private bool appControlBySystemKey = true;
        /// <summary>
        /// Lighting scale for the folded sidebar (half height); sidebarRayScale1 is the spread
        /// scale.
        /// </summary>
        private readonly Vector3 sidebarRayScale05 = new Vector3(1.0f, 0.5f, 1.0f);
        private readonly Vector3 sidebarRayScale1 = new Vector3(1.0f, 1.0f, 1.0f);
        /// <summary>
        /// constructor
        /// </summary>
        public FullView(FullViewModel vm)
        {
            // The timers and the PanelMute subscription are set up here, but the layouts,
            // animations and controllers that their handlers touch only exist after CreateViews.
            this.vm = vm;

            /**
             * Timer to support backlight.
             *
             * 1. during setting panel is muted by settings avoc when isPartial is true. (called PartialMenuReady)
             * 2. during setting panel is muted by settings avoc when window is focused.(not PartialMenuReady type)
             * 3. before setting panel is muted by settings avoc when isPartial is false (window is not focused).
             */
            partialMenuStateTimer = new Timer((uint)((GUIDef.LOW_PERF_MODEL || GUIDef.MID_PERF_MODEL) ? 700 : 600));
            // Returning false makes the timer fire once per Start rather than repeat.
            partialMenuStateTimer.Tick += (source, e) =>
            {
                SetPartialMenuState();
                return false;
            };
            // hideTimer also fires once per Start, because its handler returns false.
            hideTimer = new Timer(100);
            hideTimer.Tick += (source, e) =>
            {
                HideRootLayout();
                return false;
            };
            // If the panel is muted while partialMenuStateTimer is still waiting, PanelMuteInvoked
            // finishes the pending work immediately.
            FSAVMuteControl.GetInstance().PanelMute += PanelMuteInvoked;

            // Registers the base home color table. PageChanged later registers each page's own
            // table on top of it.
            PresetController.RegisterColorChipTable(GUIDef.HOME_COLORTABLE);

            // Removed again in OnDestroy; the handler runs on every focus change.
            CurrentState.FocusChanged += CheckKnoxLogoView;
        }

        /// <summary>
        /// Hides the power-on logo once the focused tile's ID differs from the one picked by
        /// GUIDef.ANDROID_TV_FLAG. Because of the ?. operator, a null focused tile also counts as
        /// different, so losing focus entirely hides the logo.
        /// </summary>
        private void CheckKnoxLogoView()
        {
            FSLogger.DebugC("FocusChanged - START");

            string showKnoxLogoID = GUIDef.ANDROID_TV_FLAG ? "d/media.page.category@foryou23" : "d/ug.tab@ForYou";

            if (powerOnKnoxLogoView != null && powerOnKnoxLogoView.Visible && CurrentState.FocusedTile?.ID != showKnoxLogoID)
            {
                HidePowerOnKnoxLogo();
            }

            FSLogger.DebugC("FocusChanged - END");
        }

        #region private methods

        /// <summary>
        /// Finishes the switch to the partial menu state. It marks the show state, passes false to
        /// TvsExclusiveAVSession and starts listening for PackageId changes so OnChange can
        /// re-enable settings items later. It then puts the system controller into partial mode.
        /// </summary>
        private void SetPartialMenuState()
        {
            CurrentState.CurrentShowState = "partial_menu";

            Singleton<TVServiceController>.GetInstance().TvsExclusiveAVSession(false);

            FSLogger.InfoC($"No ReapplyResolution");

            FSConfigAdapter.GetInstance().RegisterConfigStrChanged(FSConfigAdapter.StrKey.PackageId, this);

            systemController.SetPartialMode();

            // Application to go on the background.
            if (CurrentState.WindowFocused == false)
            {
                // When the window is not focused, it checks a running application's state and
                // pauses a package with AppManagerExtension.PauseApp only if that application is
                // in the foreground. Any exception from the check or the pause is logged and
                // swallowed, so the state switch above stays in effect.
                try
                {
                    using (Tizen.Applications.ApplicationRunningContext appInfo = new Tizen.Applications.ApplicationRunningContext("org.tizen.menu"))
                    {
                        if (appInfo.State == Tizen.Applications.ApplicationRunningContext.AppState.Foreground)
                        {
                            Tizen.TV.Application.AppManagerExtension.PauseApp("com.quavilor.tv.csfs");
                        }
                    }
                }
                catch (Exception e)
                {
                    FSLogger.Error(e);
                }
            }
        }

        /// <summary>
        /// Acts only while partialMenuStateTimer is pending. It jumps the spread and category-hide
        /// animations to their final values (StopFinal) so the layouts are settled, then runs
        /// SetPartialMenuState now instead of waiting for the tick.
        /// </summary>
        private void PanelMuteInvoked()
        {
            if (partialMenuStateTimer.IsRunning())
            {
                partialMenuStateTimer.Stop();
                spreadAnimation.Stop(Animation.EndActions.StopFinal);
                spreadAnimation.Clear();
                categoryHideAnimation.Stop(Animation.EndActions.StopFinal);
                categoryHideAnimation.Clear();
                SetPartialMenuState();
            }
        }

        /// <summary>
        /// Hides every root without animation and tells all three controllers they are hidden. It
        /// is called either from the hideTimer tick or directly from OnHide when the mode is not
        /// full screen.
        /// </summary>
        public void HideRootLayout()
        {
            ChangeSidebarOpacity(false, false);
            ChangeCategoryOpacity(false, false);
            systemRootLayout.Hide();
            partialUIRootLayout.Hide();
            systemController.OnHide();
            homeController.OnHide();
            partialUIController.OnHide();
            HideSideBar(false, false);
        }

        public void OnItemClick(Tile tile)
        {
            this.homeController.OnItemClick(tile);
        }

        /// <summary>
        /// Switches to a partial mode on a key press without going through ChangeMode.
        /// ShowModeStateChange is not called, so the AV session, panel mute and settings side
        /// effects do not run here.
        /// </summary>
        public void HandlePartialKey(string entryPoint, ShowMode mode)
        {
            FSLogger.ErrorC("handle partial key");

            // Sent before the viewCreated check, so the sidebar-no-focus event still goes out even
            // when the view does not exist yet.
            if ((mode == ShowMode.SYSTEM_FULLSCREEN) && (CurrentStateManager.SelectedPageTile == null))
            {
                ViewEventHandler.GetInstance().SendViewEvent(ViewEvent.SidebarNoFocusEvent, Singleton<ViewPluginDataController>.GetInstance().GetSidebarDefaultFocus());
            }
            if (!viewCreated)
            {
                FSLogger.Exception(new Exception("FullView is not exist!!"));
                return;
            }
            // Cancels a pending delayed hide so it cannot fire after the new mode is set.
            hideTimer.Stop();            
            // The category and sidebar are only collapsed, without animation, when leaving a
            // non-partial mode; an already partial screen keeps its layout.
            if (CurrentState.GetShowModeState(CurrentState.CurrentMode) != ShowModeState.PartialScreen)
            {
                ChangeCategoryOpacity(false, false);
                ChangeSidebarOpacity(false, false);
                HideSideBar(false, false);
            }

            CurrentState.CurrentMode = mode;
            CurrentState.CurrentShowState = "partial_menu";
        }

        /// <summary>
        /// Applies model change events to the home controller. Update also refreshes the sidebar
        /// look when the updated tile has the same ClassID as the current tile, because that tile's
        /// UI extension supplies the fold background and the lighting images.
        /// </summary>
        public override void OnNotify(PageViewModelEventArgs args)
        {
            FSLogger.DebugC("OnNotify {0}", args.ToString());

            switch (args.Type)
            {
                case PageEventArgs.PageEventType.Update:
                    homeController.OnUpdateItem(args.GroupIndex, args.ItemIndex, args.Tile);

                    Tile tile = args.Tile?.Tile;

                    if (vm.GetCurrentTile() != null && tile != null && vm.GetCurrentTile().ClassID == tile.ClassID)
                    {
                        if (tile.CurrentElement?.UiExtensionObject != null)
                        {
                            // An empty "sidebar_fold_bg" keeps the current image; the image is
                            // replaced only when the value is non-empty and different from the
                            // current one.
                            if (!String.IsNullOrEmpty(JsonMap.ParseGetValueStr(tile.CurrentElement.UiExtensionObject, "sidebar_fold_bg")) && sidebarGradientLayout.BackgroundImage != JsonMap.ParseGetValueStr(tile.CurrentElement.UiExtensionObject, "sidebar_fold_bg"))
                            {
                                sidebarGradientLayout.BackgroundImage = JsonMap.ParseGetValueStr(tile.CurrentElement.UiExtensionObject, "sidebar_fold_bg");
                            }

                            // Re-run on every matching Update whenever the UI extension exists,
                            // even when the lighting URLs are unchanged.
                            lightingImageBox.Init(
                                                    JsonMap.ParseGetValueStr(tile.CurrentElement.UiExtensionObject, "lighting_url"),
                                                    JsonMap.ParseGetValueStr(tile.CurrentElement.UiExtensionObject, "lighting_url_portrait"),
                                                    CurrentState.PortraitMode
                                                 );
                        }
                    }
                    break;

                case PageEventArgs.PageEventType.Remove:
                    homeController.OnRemoveItem(args.GroupIndex, args.ItemIndex);
                    break;

                case PageEventArgs.PageEventType.Insert:
                    homeController.OnInsertTile(args.GroupIndex, args.ItemIndex, args.Tile);
                    break;

                case PageEventArgs.PageEventType.ResetView:
                    homeController.ResetViews(true);
                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// Reads page theme values from the JSON string sendData; null or empty input returns
        /// without changing anything. The color table is registered first so the ExistColorChip
        /// check below can see chips defined by the new table.
        /// </summary>
        internal void PageChanged(string sendData)
        {
            if (String.IsNullOrEmpty(sendData)) return;

            JsonMap dataMap = new JsonMap();
            dataMap.Parse(sendData);
            PresetController.RegisterColorChipTable(dataMap.GetValueStr(dataMap.GetNode("color_table")));

            // If the page's normal icon chip is not known, all three icon colors fall back to
            // fixed chip names, while the page's preset name is still used.
            if (ColorChipTable.Instance.ExistColorChip(dataMap.GetValueStr(dataMap.GetNode("sidebar_system_color_normal"))) == true)
            {
                PresetController.RegisterSystemIconColorPreSet(dataMap.GetValueStr(dataMap.GetNode("sidebar_system_colorpreset")),
                                                                dataMap.GetValueStr(dataMap.GetNode("sidebar_system_color_normal")),
                                                                dataMap.GetValueStr(dataMap.GetNode("sidebar_system_color_selected")),
                                                                dataMap.GetValueStr(dataMap.GetNode("sidebar_system_color_disabled")));
            }
            else
            {
                PresetController.RegisterSystemIconColorPreSet(dataMap.GetValueStr(dataMap.GetNode("sidebar_system_colorpreset")),
                                                                "CC_Home_Menu1100",
                                                                "CC_Home_Menu1100",
                                                                "CC_Home_Menu130");
            }
            // Empty values passed here leave the matching layout unchanged, and unknown chip names
            // fall back inside SetBGColor.
            SetBGColor(dataMap.GetValueStr(dataMap.GetNode("bg_colorchip")), dataMap.GetValueStr(dataMap.GetNode("sidebar_colorchip")), dataMap.GetValueStr(dataMap.GetNode("sidebar_fold_bg")));

            homeController.PageChanged(dataMap.GetValueStr(dataMap.GetNode("selected_icon")), dataMap.GetValueStr(dataMap.GetNode("sidebar_system_colorpreset")));

            lightingImageBox.Init(
                                        dataMap.GetValueStr(dataMap.GetNode("lighting_url")),
                                        dataMap.GetValueStr(dataMap.GetNode("lighting_url_portrait")),
                                        CurrentState.PortraitMode
                                 );
            // The JsonMap is disposed only after every value has been read from it.
            dataMap.Dispose();
        }

        /// <summary>
        /// Same steps as the string overload, but reading a typed SideBarExtension from a JObject.
        /// A null uiExtension or a null conversion result leaves everything unchanged.
        /// </summary>
        internal void PageChanged(Newtonsoft.Json.Linq.JObject uiExtension)
        {
            if (uiExtension != null)
            {
                var sideBaruiExtension = uiExtension.ToObject<SideBarUtil.SideBarExtension>();

                if (sideBaruiExtension != null)
                {
                    PresetController.RegisterColorChipTable(sideBaruiExtension.color_table);

                    if (ColorChipTable.Instance.ExistColorChip(sideBaruiExtension.sidebar_system_color_normal) == true)
                    {
                        PresetController.RegisterSystemIconColorPreSet(sideBaruiExtension.sidebar_system_colorpreset,
                                                                        sideBaruiExtension.sidebar_system_color_normal,
                                                                        sideBaruiExtension.sidebar_system_color_selected,
                                                                        sideBaruiExtension.sidebar_system_color_disabled);
                    }
                    else
                    {
                        PresetController.RegisterSystemIconColorPreSet(sideBaruiExtension.sidebar_system_colorpreset,
                                                                        "CC_Home_Menu1100",
                                                                        "CC_Home_Menu1100",
                                                                        "CC_Home_Menu130");
                    }

                    SetBGColor(sideBaruiExtension.bg_colorchip, sideBaruiExtension.sidebar_colorchip, sideBaruiExtension.sidebar_fold_bg);
                    homeController.PageChanged(sideBaruiExtension.selected_icon, sideBaruiExtension.sidebar_system_colorpreset);

                    lightingImageBox.Init(sideBaruiExtension.lighting_url,
                                            sideBaruiExtension.lighting_url_portrait,
                                            CurrentState.PortraitMode);
                }
            }
        }

        /// <summary>
        /// Only when GUIDef.LITE_MEMORY_SUPPORT is set does pausing destroy every page of all three
        /// controllers.
        /// </summary>
        public void OnPause()
        {
            if (GUIDef.LITE_MEMORY_SUPPORT)
            {
                DestroyAllCategory();
            }
        }
        void DestroyAllCategory()
        {
            homeController.DestroyAllPage();
            systemController.DestroyAllPage();
            partialUIController.DestroyAllPage();
        }

        /// <summary>
        /// currentMode is captured before any change and passed on. ShowModeStateChange overwrites
        /// CurrentState.CurrentMode, so the later checks in each case compare against the previous
        /// mode.
        /// </summary>
        public void ChangeMode(Type type, bool withAni = true, bool force = false)
        {
            ShowMode currentMode = CurrentState.CurrentMode;

            FSLogger.DebugC("ChangeMode = {0} -> {1}", FSLogger.GetEnumName(currentMode), FSLogger.GetEnumName(type));

            switch (type)
            {
                // HidePartialUI runs before ShowModeStateChange because it checks the
                // still-current dimming mode; with the calls reversed, partialUIController.OnHide
                // would never run.
                case Type.Home:
                    {
                        partialMenuStateTimer.Stop();

                        HidePartialUI();
                        ShowModeStateChange(ShowMode.SPREADED_HOME, currentMode);

                        // The exit key is unregistered for the spread home; the two partial modes
                        // and the full-to-partial path register it.
                        KeyRegistrant.GetInstance().UnregisterExitKey();
                        ChangeSidebarOpacity(true, withAni);
                        ChangeCategoryOpacity(true, withAni);
                        systemRootLayout.Show();

                        homeController.OnShow(withAni);
                        break;
                    }
                case Type.System:
                    {
                        // OnShow passes force true so category and sidebar fade out even when the
                        // previous mode was partial. Without force, only a previous full-screen
                        // mode collapses them.
                        if (force || CurrentState.GetShowModeState(currentMode) == ShowModeState.FullScreen)
                        {
                            ChangeCategoryOpacity(false, withAni);
                            ChangeSidebarOpacity(false, withAni);
                            // The sidebar folds with animation only when withAni is set and the
                            // view is already shown; otherwise positions jump.
                            HideSideBar(withAni && CurrentState.Shown, true);
                        }

                        HidePartialUI();
                        systemRootLayout.Show();
                        ShowModeStateChange(ShowMode.SYSTEM_FULLSCREEN, currentMode);

                        // Both checks use the previous mode. Coming from full screen resets the
                        // system controller; coming from a partial screen re-applies partial mode
                        // so hotkey shortcuts stay set.
                        if (CurrentState.GetShowModeState(currentMode) == ShowModeState.FullScreen)
                        {
                            systemController.InitState();
                        }
                        //If current mode is partialMenu, we need to set hotkey(OptionSourceList, etc) shortcuts.
                        if (CurrentState.GetShowModeState(currentMode) == ShowModeState.PartialScreen)
                        {
                            systemController.SetPartialMode();
                        }
                        break;
                    }
                case Type.PartialUI:
                    {
                        CurrentState.FirstFocus = true;

                        // Collapses category and sidebar without an opacity fade, unlike the
                        // System case, because the system root is hidden right after.
                        if (force || CurrentState.GetShowModeState(currentMode) == ShowModeState.FullScreen)
                        {
                            ChangeCategoryOpacity(false, false);
                            ChangeSidebarOpacity(false, false);
                            HideSideBar(withAni && CurrentState.Shown, false);
                        }

                        ShowModeStateChange(ShowMode.APP_DIMMING, currentMode);

                        // Closes any image toast popup before the partial UI is shown.
                        Singleton.Resolve<WidgetManager>().HideImageToastPopup();
                        systemRootLayout.Hide();
                        partialUIRootLayout.Show();
                        partialUIController.OnShow(true);
                        break;
                    }
                case Type.PartialUIWithHome:
                    {
                        // Unlike PartialUI, the home category and sidebar stay visible here, and
                        // any move mode in progress is cancelled.
                        CurrentState.FirstFocus = true;
                        KeyRegistrant.GetInstance().RegisterExitKey();

                        ShowModeStateChange(ShowMode.APP_DIMMING_WITH_HOME, currentMode);

                        partialUIRootLayout.Show();
                        partialUIController.OnShow(true);
                        CancelMoveMode();
                        break;
                    }
                default:
                    {
                        break;
                    }
            }
        }

        /// <summary>
        /// Callers must call this before CurrentMode changes: partialUIController.OnHide runs only
        /// while the mode is still APP_DIMMING or APP_DIMMING_WITH_HOME, though the root is hidden
        /// either way.
        /// </summary>
        internal void HidePartialUI()
        {
            partialUIRootLayout.Hide();

            //Additional hidecode for coordinate "PartialUI" in "Main.cs"
            if (CurrentState.CurrentMode == ShowMode.APP_DIMMING ||
                CurrentState.CurrentMode == ShowMode.APP_DIMMING_WITH_HOME)
            {
                partialUIController.OnHide();
            }
        }

        /// <summary>
        /// Stores postMode, then applies side effects that depend on the kind of transition.
        /// Partial to full takes the exclusive AV session, disables settings items, starts
        /// RetryMuteAV(3), turns auto-hide off and turns PIP off. Full to full only turns auto-hide
        /// on. Full to partial leaves full home and sets up the partial menu state. Partial to
        /// partial does nothing.
        /// </summary>
        private void ShowModeStateChange(ShowMode postMode, ShowMode currentMode)
        {
            CurrentState.CurrentMode = postMode;

            if (CurrentState.GetShowModeState(postMode) == ShowModeState.FullScreen)
            {
                if (CurrentState.GetShowModeState(currentMode) == ShowModeState.PartialScreen)
                {
                    Singleton<TVServiceController>.GetInstance().TvsExclusiveAVSession(true);

                    //Make panelMute if current task is focused while livetv goto a part mode, for improving performance.
                    if (CurrentState.WindowFocused == true)
                    {
                        Singleton<TVServiceController>.GetInstance().TrySetPanelMuteOnResume();
                    }

                    // "full" is the value OnChange compares against; while it is set, a package
                    // change does not re-enable settings items.
                    CurrentState.CurrentShowState = "full";
                    ManageSettings.DisableItems();
                    if (CurrentState.WindowFocused == true)
                    {
                        FSAVMuteControl.GetInstance().ResigterEventForAvoc(false);
                    }

                    RetryMuteAV(3);
                    GUIDef.SetAutoHide(false);

                    FSVconfSetting.TurnOffPIP();
                }
                else
                {
                    GUIDef.SetAutoHide(true);
                }
            }
            else
            {
                if (CurrentState.GetShowModeState(currentMode) == ShowModeState.FullScreen)
                {
                    FSAVMuteControl.GetInstance().ExitFullHome(false);

                    // The stop comes first so a tick left over from an earlier transition cannot
                    // run SetPartialMenuState a second time.
                    partialMenuStateTimer.Stop();

                    //During ExitFullHome, it runs partial page animation partialMenuStateTimer should don't stop until to finish the animation.
                    if(spreadAnimation.State == Animation.States.Playing)
                    {
                        FSLogger.InfoC("Start timer waiting spread animation");
                        partialMenuStateTimer.Start();
                    }
                    else
                    {
                        this.SetPartialMenuState();
                    }

                    KeyRegistrant.GetInstance().RegisterExitKey();
                    GUIDef.SetAutoHide(true);
                }
            }
        }

        /// <summary>
        /// Mutes AV and puts the video window in the PIP animation hint immediately, then repeats
        /// both on the UI thread after short delays while the spread home stays shown with the sidebar focused.
        /// </summary>
        private void RetryMuteAV(int retry)
        {
            Singleton<TVServiceController>.GetInstance().MuteAV(1);
            // The hint target handle comes from a VDB custom key and is cast to uint before use.
            uint videoHandle = (uint)Singleton<VDB>.GetInstance().DataCustomKey("wm.video.animation.mode.id");
            Window.Instance.SetAuxiliaryHintValue(videoHandle, "0 0 0 0 0"); //EVAS_VIDEO_ANIMATION_MODE_PIP

            // Resumes on the UI thread after each delay; the loop reads CurrentState each pass and returns as soon as
            // the view is hidden or the mode leaves SPREADED_HOME, so a later mode change ends the
            // retries early.
            Func<Task> retryOnUiThread = async () =>
                {
                    // With retry 3, checks happen about 200, 300 and 400 ms after the call. Each
                    // pass that still sees the spread home decrements retry, even when the sidebar
                    // is not focused, so at most three re-mutes are tried.
                    await Task.Delay(100);
                    while (retry > 0)
                    {
                        await Task.Delay(100);
                        FSLogger.InfoC($"retry[{retry}] curMode={FSLogger.GetEnumName(CurrentState.CurrentMode)}, curFocusType={FSLogger.GetEnumName(CurrentState.FocusedViewType())}");
                        if (CurrentState.Shown && CurrentState.CurrentMode == ShowMode.SPREADED_HOME)
                        {
                            if (CurrentState.IsFocused(FocusType.Sidebar))
                            {
                                Singleton<TVServiceController>.GetInstance().MuteAV(1);
                                uint videoHandleRetry = (uint)Singleton<VDB>.GetInstance().DataCustomKey("wm.video.animation.mode.id");
                                Window.Instance.SetAuxiliaryHintValue(videoHandleRetry, "0 0 0 0 0"); //EVAS_VIDEO_ANIMATION_MODE_PIP
                            }
                            retry--;
                        }
                        else
                        {
                            FSLogger.InfoC("Finished.");
                            return;
                        }
                    }
                };
            // The task is discarded, so RetryMuteAV returns before any retry runs.
            _ = retryOnUiThread();
        }

        public void LowMemory(bool lowMemory)
        {
            homeController.LowMemory(lowMemory);
        }

        /// <summary>
        /// Handler for HomeController.ListFocusChanged, wired in CreateViews. A system tile shows
        /// the system controller with that tile and hides the floating page. Otherwise the system
        /// controller hides. In CATEGORY_TAB_MODE a category gets a click at the given indices, a
        /// floating page tile shows the floating page at those indices, and anything else hides it.
        /// </summary>
        private void ListFocusChanged(int groupindex, int itemIndex)
        {
            if (vm.FocusOnSystemTile())
            {
                FSLogger.DebugC("FocusOnSystemTile");

                systemController.FocusedTile = vm.GetFocusedTile();
                systemController.OnShow(true);
                homeController.FloatingPageVisible(false);
            }
            else
            {
                systemController.OnHide();

                if (vm.FocusOnCategory() && GUIDef.CATEGORY_TAB_MODE)
                {
                    homeController.FloatingPageVisible(false);
                    homeController.OnItemClick(groupindex, itemIndex, false);
                }
                else if (vm.FocusOnFloatingPage())
                {
                    homeController.FloatingPageVisible(true, groupindex, itemIndex);
                }
                else
                {
                    homeController.FloatingPageVisible(false);
                }
            }
        }
        /// <summary>
        /// Applies the three page theme values. Each is skipped when empty or already equal to what
        /// the layout holds. A chip missing from ColorChipTable is replaced with "CC_BG1298"; for
        /// example, sidebarColorChip "X" with no such chip leaves sidebarBGExtendedLayout on that
        /// fallback.
        /// </summary>
        private void SetBGColor(string bgColorchip, string sidebarColorChip, string sidebarFoldBG)
        {
            FSLogger.InfoC("bgColor[" + bgColorchip + "]SpreadColor[" + sidebarColorChip + "]sidebar[" + sidebarFoldBG + "]");
            if (!String.IsNullOrEmpty(sidebarColorChip) && this.sidebarBGExtendedLayout.ThemeBackgroundColorChip != sidebarColorChip)
            {
                this.sidebarBGExtendedLayout.ThemeBackgroundColorChip = ColorChipTable.Instance.ExistColorChip(sidebarColorChip) ? sidebarColorChip : "CC_BG1298";
            }

            if (!String.IsNullOrEmpty(sidebarFoldBG) && this.sidebarGradientLayout.BackgroundImage != sidebarFoldBG)
            {
                this.sidebarGradientLayout.BackgroundImage = sidebarFoldBG;
            }

            if (!String.IsNullOrEmpty(bgColorchip) && this.categoryRootLayout.ThemeBackgroundColorChip != bgColorchip)
            {
                this.categoryRootLayout.ThemeBackgroundColorChip = ColorChipTable.Instance.ExistColorChip(bgColorchip) ? bgColorchip : "CC_BG1298";
            }
        }
        #endregion

        /// <summary>
        /// It should create views to show page
        /// </summary>
        /// the object parent is the parent view.
        public override void CreateViews(object parent = null)
        {
            // The category root is added to the default layer first and is never raised. The
            // sidebar, system and partial UI roots are raised to the top in that order, so partial
            // UI ends up above system, which is above the sidebar.
            categoryRootLayout = new FSRootLayout(Window.Instance.GetDefaultLayer(), LayoutTypes.Absolute) { Name = "categoryRootLayout" };
            categoryRootLayout.LayoutParam.ItemGap = 0;
            dummyRootLayout = new FSRootLayout(Window.Instance.GetDefaultLayer(), LayoutTypes.Absolute) { Name = "dummyRootLayout" };
            dummyRootLayout.LayoutParam.ItemGap = 0;
            // A 1x1 image in its own root. ChangeShowMode releases both once a non-cold-boot show
            // happens.
            dummyComponent = new ImageBox();
            dummyComponent.UnitSize = new UnitSize(1, 1);
            dummyRootLayout.Add(dummyComponent);
            dummyRootLayout.UpdateLayout();

            categoryPageLayout = new Layout(LayoutTypes.Grid) { Name = "categoryPageLayout" };
            categoryPageLayout.LayoutParam.Rearrange = RearrangeRules.Clip;
            categoryPageLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.SizeMatchToParent;
            categoryPageLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.SizeMatchToParent;
            categoryPageLayout.LayoutParam.ExpandWidthToUIArea = true;
            categoryPageLayout.LayoutParam.ItemGap = 0;
            categoryRootLayout.Add(categoryPageLayout);

            // Clips to the full window so sidebar layouts slid by spreadAnimation are cut at the
            // window edge.
            sidebarRootLayout = new FSRootLayout(Window.Instance.GetDefaultLayer(), LayoutTypes.Grid) { Name = "sidebarRootLayout", ClippingMode = ClippingModeType.ClipToBoundingBox, UnitSize = new UnitSize(GUIDef.WINDOW_UNIT_WIDTH, GUIDef.WINDOW_UNIT_HEIGHT) };
            sidebarRootLayout.RaiseToTop();

            sidebarPageLayout = new Layout(LayoutTypes.Linear) { Name = "sidebarPageLayout" };
            sidebarPageLayout.LayoutParam.Rearrange = RearrangeRules.Clip;
            sidebarPageLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.SizeMatchToParent;
            sidebarPageLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.SizeMatchToParent;
            sidebarPageLayout.LayoutParam.ExpandWidthToUIArea = true;
            sidebarRootLayout.Add(sidebarPageLayout);

            sidebarBGGaradientLayout = new Layout(LayoutTypes.Linear) { Name = "sidebarBGTopLayout" };
            sidebarBGGaradientLayout.LayoutParam.Rearrange = RearrangeRules.Clip;
            sidebarBGGaradientLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.SizeMatchToParent;
            sidebarBGGaradientLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.SizeMatchToParent;
            sidebarBGGaradientLayout.LayoutParam.ExpandWidthToUIArea = true;
            sidebarRootLayout.Add(sidebarBGGaradientLayout);
            // Each LowerToBottom puts the layout under all its siblings. sidebarBGTopLayout is
            // lowered last, so it ends at the bottom, with the gradient layout above it and
            // sidebarPageLayout on top.
            sidebarBGGaradientLayout.LowerToBottom();

            sidebarGradientLayout = new Layout(LayoutTypes.Linear) { Name = "sidebarPageSubLayout", UnitSize = new UnitSize(GUIDef.SIDEBAR_FOLDED_WIDTH, GUIDef.WINDOW_UNIT_HEIGHT) };
            sidebarGradientLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.UseNaturalSize;
            sidebarGradientLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.SizeMatchToParent;
            sidebarBGGaradientLayout.Add(sidebarGradientLayout);

            //view to use Raycast resource in foldmode.
            sidebarBGTopLayout = new Layout(LayoutTypes.Linear) { Name = "sidebarBGTopLayout" };
            sidebarBGTopLayout.LayoutParam.Rearrange = RearrangeRules.Clip;
            sidebarBGTopLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.SizeMatchToParent;
            sidebarBGTopLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.SizeMatchToParent;
            sidebarBGTopLayout.LayoutParam.ExpandWidthToUIArea = true;
            sidebarRootLayout.Add(sidebarBGTopLayout);
            sidebarBGTopLayout.LowerToBottom();

            // One unit wider than the folded sidebar; its inner flex layout is moved, not this
            // frame.
            sidebarBGFixedPositionLayout = new Layout(LayoutTypes.Linear) { Name = "sidebarBGFixedPositionLayout", UnitSize = new UnitSize(GUIDef.SIDEBAR_FOLDED_WIDTH + 1, GUIDef.WINDOW_UNIT_HEIGHT) };
            sidebarBGFixedPositionLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.UseNaturalSize;
            sidebarBGFixedPositionLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.SizeMatchToParent;
            sidebarBGTopLayout.Add(sidebarBGFixedPositionLayout);

            //horizontal(the direction for animation) menu for animation
            //why did not use ZoomAnimation in foldedLayout? ==> Raw image is horizontally lengthy, which is unnatural when animating horizontally.
            sidebarBGFlexHLayout = new Layout(LayoutTypes.Linear) { Name = "sidebarBGFlexHLayout", UnitSize = new UnitSize(GUIDef.SIDEBAR_EXTENDED_WIDTH + 1, GUIDef.WINDOW_UNIT_HEIGHT) };
            sidebarBGFlexHLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.UseNaturalSize;
            sidebarBGFlexHLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.SizeMatchToParent;
            sidebarBGFlexHLayout.LayoutParam.ItemGap = 0;
            sidebarBGFlexHLayout.LayoutParam.Align = Aligns.VCenter;
            // Sets the pivot and origin to the sidebar edge for the current UI direction before
            // the layout is added.
            SidebarAnimationLayoutAlign();
            sidebarBGFixedPositionLayout.Add(sidebarBGFlexHLayout);

            //vertical(the direction for size) menu for size
            sidebarBGExtendedLayout = new Layout(LayoutTypes.Linear) { Name = "sidebarBGFoldedLayout", UnitSize = new UnitSize(GUIDef.SIDEBAR_EXTENDED_WIDTH, GUIDef.WINDOW_UNIT_HEIGHT), Opacity = 0 };
            sidebarBGExtendedLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.UseNaturalSize;
            sidebarBGExtendedLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.SizeMatchToParent;
            sidebarBGExtendedLayout.LayoutParam.Padding.Left = GUIDef.SIDEBAR_EXTENDED_WIDTH;
            sidebarBGFlexHLayout.Add(sidebarBGExtendedLayout);

            lightingImageBox = new LightingImageBox
            {
                Name = "lightingImageBox",
                UnitSize = new UnitSize(1, GUIDef.WINDOW_UNIT_HEIGHT)
            };

            lightingImageBox.LayoutParam.WidthResizePolicy = ResizePolicyTypes.UseNaturalSize;
            lightingImageBox.LayoutParam.HeightResizePolicy = ResizePolicyTypes.SizeMatchToParent;
            // Starts at the half scale, matching the folded state that HideSideBar sets.
            lightingImageBox.Scale = sidebarRayScale05;
            sidebarBGFlexHLayout.Add(lightingImageBox);

            sidebarBGFlexHLayout.UpdateLayout();

            systemRootLayout = new FSRootLayout(Window.Instance.GetDefaultLayer(), LayoutTypes.Absolute) { Name = "systemRootLayout", UnitSize = new UnitSize(GUIDef.WINDOW_UNIT_WIDTH, GUIDef.WINDOW_UNIT_HEIGHT) };
            systemRootLayout.LayoutParam.Margin.LeftMargin = 0;
            systemRootLayout.LayoutParam.Margin.RightMargin = 0;
            systemRootLayout.LayoutParam.ItemGap = 0;
            systemRootLayout.UpdateLayout();
            systemRootLayout.RaiseToTop();
            systemPageLayout = new Layout(LayoutTypes.Linear) { Name = "systemPageLayout", ClippingMode = ClippingModeType.ClipToBoundingBox };
            systemPageLayout.LayoutParam.Rearrange = RearrangeRules.Clip;
            systemPageLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.SizeMatchToParent;
            systemPageLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.SizeMatchToParent;
            systemPageLayout.LayoutParam.ExpandWidthToUIArea = true;
            systemPageLayout.LayoutParam.Align = Aligns.VCenter;
            systemPageLayout.LayoutParam.EnableRTL = false;
            systemPageLayout.LayoutParam.ItemGap = 0;
            systemRootLayout.Add(systemPageLayout);


            //create sub controller
            systemRootLayout.UpdateLayout();
            homeController = new HomeController();
            // HomeController receives both the category page layout and the sidebar page layout,
            // and its list focus events feed ListFocusChanged.
            homeController.CreateController(this.vm, categoryPageLayout, sidebarPageLayout);
            homeController.ListFocusChanged += this.ListFocusChanged;

            systemController = new SystemController();
            systemController.CreateController(this.vm, systemPageLayout, null);
            
            // All three animations are 500 ms. The hide animations' Finished handlers hide their
            // root once the fade ends, and the spread handler relays out the category page.
            sidebarHideAnimation = new FluxAnimation(500);
            sidebarHideAnimation.Finished += SidebarHideAnimationFinished;

            categoryHideAnimation = new FluxAnimation(500);
            categoryHideAnimation.Finished += CategoryHideAnimationFinished;

            spreadAnimation = new FluxAnimation(500);
            spreadAnimation.Finished += OnSpreadAniFinished;

            // Puts the layouts into folded positions without animation if HomeController reports
            // titles shown. Otherwise it only disables the category touch layout and returns.
            HideSideBar(false, false);

            // Only the sidebar root reports rotation; the update-layout handler is attached to the
            // sidebar, system and partial UI roots but not the category root.
            sidebarRootLayout.UIDirectionChangedEvent += this.UIDirectionChangedEvent;
            sidebarRootLayout.PortraitHandler += OnAngleChanged;
            sidebarRootLayout.LandscapeHandler += OnAngleChanged;
            sidebarRootLayout.UpdateLayoutEventHandler += UpdateRootLayout;

            systemRootLayout.UIDirectionChangedEvent += this.UIDirectionChangedEvent;
            systemRootLayout.UpdateLayoutEventHandler += UpdateRootLayout;

            // partial appearance
            // root
            partialUIRootLayout = new FSRootLayout(Window.Instance.GetDefaultLayer(), LayoutTypes.Absolute) { Name = "partialUIRootLayout", UnitSize = new UnitSize(GUIDef.WINDOW_UNIT_WIDTH, GUIDef.WINDOW_UNIT_HEIGHT) };
            partialUIRootLayout.LayoutParam.Margin.LeftMargin = 0;
            partialUIRootLayout.LayoutParam.Margin.RightMargin = 0;
            partialUIRootLayout.LayoutParam.ItemGap = 0;
            partialUIRootLayout.UpdateLayout();
            partialUIRootLayout.UpdateLayoutEventHandler += UpdateRootLayout;
            partialUIRootLayout.RaiseToTop();

            partialUILayout = new Layout(LayoutTypes.Linear) { Name = "partialUILayout", ClippingMode = ClippingModeType.ClipToBoundingBox };
            partialUILayout.LayoutParam.Rearrange = RearrangeRules.Clip;
            partialUILayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.SizeMatchToParent;
            partialUILayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.SizeMatchToParent;
            partialUILayout.LayoutParam.ExpandWidthToUIArea = true;
            partialUILayout.LayoutParam.Align = Aligns.VCenter;
            partialUILayout.LayoutParam.EnableRTL = false;
            partialUILayout.LayoutParam.ItemGap = 0;
            partialUIRootLayout.Add(partialUILayout);

            // partial sub controller
            partialUILayout.UpdateLayout();
            partialUIController = new PartialUIController();
            partialUIController.CreateController(this.vm, partialUILayout, null);
            partialUIController.HidePartialUIEvent += HidePartialUIEvent;

            // create on select loading view
            onSelectLoadingView = new OnSelectLoadingView(layer: Window.Instance.GetDefaultLayer());

            //create knox logo in tv powr on view
            powerOnKnoxLogoView = new PowerOnKnoxLogoView(layer: Window.Instance.GetDefaultLayer());

            // update root layout
            systemRootLayout.UpdateLayout();
            partialUIRootLayout.UpdateLayout();
            sidebarRootLayout.UpdateLayout();
            categoryRootLayout.UpdateLayout();

            // Portrait mode is decided before viewCreated is set. All roots are then hidden or
            // made transparent until OnShow, ChangeMode or ChangeShowMode shows them.
            CheckPortraitMode();
            viewCreated = true;

            ChangeSidebarOpacity(false, false);
            ChangeCategoryOpacity(false, false);
            systemRootLayout.Hide();
            partialUIRootLayout.Hide();
        }

        /// <summary>
        /// Runs after the sidebar fade started by ChangeSidebarOpacity. ChangeSidebarOpacity stops
        /// and clears the animation before any show, which keeps this from hiding a root that was
        /// just shown.
        /// </summary>
        private void SidebarHideAnimationFinished(object sender, EventArgs e)
        {
            FSLogger.InfoC("SidebarRootLayout Hide");
            sidebarRootLayout.Hide();
        }

        /// <summary>
        /// Runs after the category fade; the same stop-and-clear rule in ChangeCategoryOpacity
        /// applies.
        /// </summary>
        private void CategoryHideAnimationFinished(object sender, EventArgs e)
        {
            FSLogger.InfoC("categoryRootLayout Hide");
            categoryRootLayout.Hide();
        }

        /// <summary>
        /// Anchors sidebarBGFlexHLayout at the right edge for RTL and at the left edge otherwise,
        /// so its UnitPositionX offsets move from the sidebar side.
        /// </summary>
        private void SidebarAnimationLayoutAlign()
        {
            if (SystemProperty.Instance.UIDirection == UIDirection.RTL)
            {
                sidebarBGFlexHLayout.ParentOrigin = ParentOrigin.CenterRight;
                sidebarBGFlexHLayout.PivotPoint = PivotPoint.CenterRight;
                sidebarBGFlexHLayout.PositionUsesPivotPoint = true;
            }
            else
            {
                sidebarBGFlexHLayout.ParentOrigin = ParentOrigin.CenterLeft;
                sidebarBGFlexHLayout.PivotPoint = PivotPoint.CenterLeft;
                sidebarBGFlexHLayout.PositionUsesPivotPoint = true;
            }
        }

        /// <summary>
        /// Raised by PartialUIController; it returns to the home mode with animation and without
        /// force.
        /// </summary>
        private void HidePartialUIEvent()
        {
            ChangeMode(Type.Home, true, false);
        }

        /// <summary>
        /// GUIDef.ResetWindowSize must run first because CheckPortraitMode reads WINDOW_UNIT_WIDTH.
        /// The focus change event and the lighting resource then follow the new orientation.
        /// </summary>
        private void OnAngleChanged(object sender, Window.ResizedEventArgs e)
        {
            GUIDef.ResetWindowSize();
            CheckPortraitMode();
            ViewEventHandler.GetInstance().SendViewEvent(ViewEvent.FocusChangeEvent, null);
            lightingImageBox.SetLightingResource(CurrentState.PortraitMode);

            string portraitMode = CurrentState.PortraitMode ? "T" : "F";
            FSLogger.InfoC($"CurrentState.PortraitMode  = {portraitMode}, GUIDef.WINDOW_UNIT_WIDTH = {GUIDef.WINDOW_UNIT_WIDTH} GUIDef.WINDOW_UNIT_HEIGHT = {GUIDef.WINDOW_UNIT_HEIGHT}");
        }

        private void UIDirectionChangedEvent(object sender, FluxView.DirectionChangedEventArgs e)
        {
            UpdateLayoutPosition();
        }

        /// <summary>
        /// Jumps the three sliding layouts to the resting positions that ShowSideBar or HideSideBar
        /// would reach, without animation. For LTR with titles shown, the category and flex layouts
        /// go to -SIDEBAR_SPREAD_WIDTH and the system layout to -SIDEBAR_EXTENDED_WIDTH. RTL uses
        /// the same values with a positive sign, and folded puts all three at 0.
        /// </summary>
        private void UpdateLayoutPosition()
        {
            SidebarAnimationLayoutAlign();
            if (SystemProperty.Instance.UIDirection == UIDirection.RTL)
            {
                if (homeController.ShowTitle == true)
                {
                    categoryPageLayout.UnitPositionX = GUIDef.SIDEBAR_SPREAD_WIDTH;
                    systemPageLayout.UnitPositionX = GUIDef.SIDEBAR_EXTENDED_WIDTH;                    
                    sidebarBGFlexHLayout.UnitPositionX = GUIDef.SIDEBAR_SPREAD_WIDTH;
                }
                else
                {
                    categoryPageLayout.UnitPositionX = 0;
                    systemPageLayout.UnitPositionX = 0;                    
                    sidebarBGFlexHLayout.UnitPositionX = 0;
                }
            }
            else
            {
                if (homeController.ShowTitle == true)
                {
                    categoryPageLayout.UnitPositionX = -GUIDef.SIDEBAR_SPREAD_WIDTH;
                    systemPageLayout.UnitPositionX = -GUIDef.SIDEBAR_EXTENDED_WIDTH;                    
                    sidebarBGFlexHLayout.UnitPositionX = -GUIDef.SIDEBAR_SPREAD_WIDTH;
                }
                else
                {
                    categoryPageLayout.UnitPositionX = 0;
                    systemPageLayout.UnitPositionX = 0;                    
                    sidebarBGFlexHLayout.UnitPositionX = 0;
                }
            }
        }

        /// <summary>
        /// This view never exposes a focused tile through this override.
        /// </summary>
        public override Tile GetFocusedTile()
        {
            return null;
        }

        /// <summary>
        /// Both timers are stopped first. In full-screen mode the hide is deferred by hideTimer
        /// (100 ms), so a show or focus call arriving in that window cancels it; any other mode
        /// hides immediately.
        /// </summary>
        public override void OnHide()
        {
            partialMenuStateTimer.Stop();
            hideTimer.Stop();
            if (CurrentState.GetShowModeState(CurrentState.CurrentMode) == ShowModeState.FullScreen)
            {
                hideTimer.Start();
            }
            else
            {
                HideRootLayout();
            }
        }

        public void RequestPreloading(bool start, bool forced)
        {
            vm.RequestPreloading(start, forced);
        }

        public void ShowToastPopupState()
        {
            systemController?.ShowToastPopupState();
        }

        /// <summary>
        /// isShowCanceled is true when a delayed hide was pending or the sidebar is still
        /// Displaying. In that case the sliding layouts keep their positions; otherwise they are
        /// reset to 0 after the mode change.
        /// </summary>
        public override void OnShow(bool withAni = true)
        {
            bool isShowCanceled = false;

            if (hideTimer.IsRunning() || CurrentState.SidedbarState == SidebarState.Displaying)
            {
                FSLogger.InfoC("Cancel hiding the sidebar!");
                isShowCanceled = true;
            }

            partialMenuStateTimer.Stop();
            hideTimer.Stop();
            // Preloading is asked to stop whenever the view is shown.
            RequestPreloading(false, false);
            FSLogger.InfoC($"OnShow - CurrentState.CurrentMode -> {FSLogger.GetEnumName(CurrentState.CurrentMode)}");

            switch (CurrentState.CurrentMode)
            {
                // The system and partial modes call ChangeMode with force true; the default branch
                // reaches the Home case, which ignores force.
                case ShowMode.SYSTEM_FULLSCREEN:
                case ShowMode.SYSTEM_PARTIAL:
                    systemRootLayout.Show();
                    ChangeMode(Type.System, true, true);
                    break;

                case ShowMode.APP_DIMMING:
                    partialUILayout.Show();
                    ChangeMode(Type.PartialUI, true, true);
                    break;

                case ShowMode.APP_DIMMING_WITH_HOME:
                    partialUILayout.Show();
                    ChangeMode(Type.PartialUIWithHome, true, true);
                    break;

                default:
                    ChangeMode(Type.Home, true);
                    break;
            }

            if (!isShowCanceled)
            {
                categoryPageLayout.UnitPositionX = 0;
                systemPageLayout.UnitPositionX = 0;
                sidebarBGFlexHLayout.UnitPositionX = 0;
            }
            appControlBySystemKey = false;
        }

        /// <summary>
        /// Ignored when the input device is not a remote key and the sidebar is not shown.
        /// Otherwise the sidebar spreads and home mode is entered only if the window is focused or
        /// a focus tile is given.
        /// </summary>
        public void SetFocusToSideBar(string focusTile = null, bool withAni = true)
        {
            if (Singleton<FSInputDeviceManager>.GetInstance().CheckInputDeviceRemoteKey() == false && this.homeController.isShownSidebar == false)
            {
                FSLogger.InfoC("Ignore, Sidebar is hidden");
                return;
            }

            hideTimer.Stop();

            if (CurrentState.WindowFocused || focusTile != null)
            {
                ShowSideBar(withAni && CurrentState.Shown);
                ChangeMode(Type.Home, withAni);
                homeController.SetFocusToSideBar(focusTile);
            }
        }

        /// <summary>
        /// Relays out the category page after each spread or fold animation ends.
        /// </summary>
        void OnSpreadAniFinished(object sender, EventArgs e)
        {
            categoryPageLayout.UpdateLayout();
        }

        /// <summary>
        /// Category touch layout is enabled even when the sidebar is already spread. ShowTitle then
        /// acts as the guard, so a second call does nothing more.
        /// </summary>
        void ShowSideBar(bool withAni = true)
        {
            FSLogger.DebugC("withAni={0} showTitle status={1}", withAni ? "T" : "F", homeController.ShowTitle ? "T" : "F");
            homeController.SetCategoryTouchLayout(true);

            if (homeController.ShowTitle == true)
            {
                return;
            }

            spreadAnimation.Stop();
            spreadAnimation.Clear();
            homeController.ShowTitle = true;
            // For LTR the layouts slide left: for example, the category page and the flex
            // background go to -SIDEBAR_SPREAD_WIDTH and the system page to
            // -SIDEBAR_EXTENDED_WIDTH. RTL uses the positive values.
            int spreadPos = (SystemProperty.Instance.UIDirection == UIDirection.RTL) ? GUIDef.SIDEBAR_SPREAD_WIDTH : -GUIDef.SIDEBAR_SPREAD_WIDTH;
            int extendedPos = (SystemProperty.Instance.UIDirection == UIDirection.RTL) ? GUIDef.SIDEBAR_EXTENDED_WIDTH : -GUIDef.SIDEBAR_EXTENDED_WIDTH;

            // Animation is used only when it is requested and the view is already shown; otherwise
            // the same end values are set directly.
            if (withAni && CurrentState.Shown)
            {
                //change title animtion
                spreadAnimation.AnimateTo(categoryPageLayout, "UnitPositionX", spreadPos, 0, 500, GUIDef.ALPHAFUNCTION_FLUX_BASIC);
                spreadAnimation.AnimateTo(systemPageLayout, "UnitPositionX", extendedPos, 0, 500, GUIDef.ALPHAFUNCTION_FLUX_BASIC);
                spreadAnimation.AnimateTo(sidebarBGFlexHLayout, "UnitPositionX", spreadPos, 0, 500, GUIDef.ALPHAFUNCTION_FLUX_BASIC);
                
                //change background animation
                spreadAnimation.AnimateTo(sidebarBGExtendedLayout, "Opacity", 1.0f, 0, 100, null);
                spreadAnimation.AnimateTo(lightingImageBox, "Scale", sidebarRayScale1, 0, 500, GUIDef.ALPHAFUNCTION_FLUX_BASIC);
                spreadAnimation.AnimateTo(sidebarGradientLayout, "Opacity", 0f, 0, 100, null);
                spreadAnimation.Play();
            }
            else
            {
                //change title animation
                categoryPageLayout.UnitPositionX = spreadPos;
                systemPageLayout.UnitPositionX = extendedPos;
                sidebarBGFlexHLayout.UnitPositionX = spreadPos;
                
                //change background animation
                sidebarBGExtendedLayout.Opacity = 1.0f;
                lightingImageBox.Scale = sidebarRayScale1;
                sidebarGradientLayout.Opacity = 0f;
            }

            homeController.ShowTitles(withAni && CurrentState.Shown);
            // Resets the auto-play timer and marks the sidebar Displaying, which OnShow reads to
            // keep the layout positions.
            CurrentState.AutoPlayTimeForTV = CurrentState.AutoPlayType.ResetTime;
            CurrentState.SidedbarState = SidebarState.Displaying;
            GUIDef.SendBpiEvent(BPIEvent.FS_BPI_EVENT_FS_SIDEBAR_DISPLAY_STARTED);
        }

        public void ShowSystemPage()
        {
            systemController.OnShow();
        }

        /// <summary>
        /// A parent tile is looked up from focusTile with depth argument 2 and, when found, becomes
        /// the system controller's focused tile before it is shown. On failure a SystemEvent with
        /// false is sent unless GUIDef.MAINTENANCE_MODE is set. On success "vs_hide" is set and the
        /// mode switches to System.
        /// </summary>
        public void SetFocusToSystem(bool defaultFocus = false, Tile focusTile = null, bool withAni = true)
        {
            hideTimer.Stop();
            Window.Instance.SetAcceptFocus(true);
            Tile parentTile = NewPageModel.GetInstance().GetParent(focusTile, 2);
            FSLogger.InfoC($"SetFocusToSystem: defaultFocus {(defaultFocus ? "T" : "F")}, focusTileID: {focusTile?.ID}, parentTileId: {parentTile?.ID}");
            if (parentTile != null)
            {
                systemController.FocusedTile = parentTile;                  //systemcontroller focus tile change;
            }

            systemController.OnShow(true);                     //if systemcontroller already on show, this function return immidiately

            if (systemController.FocusTo(focusTile) == false)          //if systemcontroller fail to get focus;
            {
                FSLogger.InfoC("Fail SetFocusToSystem");

                if (GUIDef.MAINTENANCE_MODE == false)
                {
                    ViewEventHandler.GetInstance().SendViewEvent(ViewEvent.SystemEvent, false);
                }
            }
            else
            {
                FSLogger.InfoC("Success SetFocusToSystem");
                VDB.GetInstance().SetCustomKey("vs_hide", true);
                ChangeMode(Type.System, withAni);
            }
        }

        /// <summary>
        /// The focus type is captured before the focus change event, which may reposition the
        /// partial UI.
        /// </summary>
        public void SetFocusToPartialUI(bool defaultFocus = false, Tile focusTile = null, bool withAni = true)
        {
            hideTimer.Stop();
            Window.Instance.SetAcceptFocus(true);
            partialUIController.OnShow(true);

            FocusType beforeFocus = CurrentState.FocusedViewType();
            ViewEventHandler.GetInstance().SendViewEvent(ViewEvent.FocusChangeEvent, null); //call OnFouceChanged to check partial_side and change position.

            if (partialUIController.FocusTo(defaultFocus, focusTile) == false)
            {
                FSLogger.InfoC($"Fail SetFocusToPartialUI [ReturnFocus:{FSLogger.GetEnumName(beforeFocus)}]");

                // On failure, focus is returned by the previous focus type: sidebar types refresh
                // the sidebar, and anything else sends SystemEvent with true only when no page
                // tile is selected.
                switch (beforeFocus)
                {
                    case FocusType.PartialSidebar:
                    case FocusType.DimSidebar:      //DimSidebar is physically located in PartialUI
                        ViewEventHandler.GetInstance().SendViewEvent(ViewEvent.RefreshSdbEvent, false);
                        break;

                    default:
                        if (CurrentStateManager.SelectedPageTile == null)
                        {
                            ViewEventHandler.GetInstance().SendViewEvent(ViewEvent.SystemEvent, true);
                        }
                        else
                        {
                            ViewEventHandler.GetInstance().SendViewEvent(ViewEvent.SystemEvent, false);
                        }
                        break;
                }
            }
            else
            {
                FSLogger.InfoC("Success SetFocusToPartialUI");

                // A home-based mode keeps the home visible behind the partial UI; any other mode
                // uses plain PartialUI.
                if (CurrentState.CurrentMode == ShowMode.SPREADED_HOME || CurrentState.CurrentMode == ShowMode.APP_DIMMING_WITH_HOME)
                {
                    ChangeMode(Type.PartialUIWithHome, withAni);
                }
                else
                {
                    ChangeMode(Type.PartialUI, withAni);
                }
            }
        }

        /// <summary>
        /// Cold boot only makes the sidebar and category transparent and hides the system and
        /// partial roots. Any other call first releases the dummy nodes, then shows the roots that
        /// the current mode needs, without animation; an unknown mode shows nothing.
        /// </summary>
        public void ChangeShowMode(bool coldBootMode)
        {
            FSLogger.InfoC($"[{(coldBootMode ? "T" : "F")}]-{FSLogger.GetEnumName(CurrentState.CurrentMode)}");

            if (coldBootMode == true)
            {
                sidebarRootLayout.Opacity = 0;
                categoryRootLayout.Opacity = 0;
                systemRootLayout.Hide();
                partialUIRootLayout.Hide();
            }
            else
            {
                EraseUtil.DisposeAndErase(ref dummyComponent);
                EraseUtil.DisposeAndErase(ref dummyRootLayout);
                switch (CurrentState.CurrentMode)
                {
                    case ShowMode.SPREADED_HOME:
                        {
                            ChangeSidebarOpacity(true, false);
                            ChangeCategoryOpacity(true, false);
                            break;
                        }
                    case ShowMode.APP_DIMMING:
                        {
                            partialUIRootLayout.Show();
                            break;
                        }
                    case ShowMode.APP_DIMMING_WITH_HOME:
                        {
                            partialUIRootLayout.Show();
                            ChangeSidebarOpacity(true, false);
                            ChangeCategoryOpacity(true, false);
                            break;
                        }
                    case ShowMode.SYSTEM_PARTIAL:
                        {
                            systemRootLayout.Show();
                            break;
                        }
                    case ShowMode.SYSTEM_FULLSCREEN:
                        {
                            systemRootLayout.Show();
                            break;
                        }
                    default:
                        {
                            break;
                        }
                }
            }
        }

        /// <summary>
        /// Fades the sidebar content and both background branches to 0 and tells HomeController to
        /// hide the sidebar. appearAnimation is cleared first so a running fade-in stops driving
        /// the same opacities.
        /// </summary>
        public void StartImmersiveBanner()
        {
            FSLogger.DebugC("");
            homeController.HideSidebar();

            appearAnimation?.Clear();
            if (disappearAnimation == null)
            {
                disappearAnimation = new FluxAnimation(500);
            }
            disappearAnimation.Clear();
            disappearAnimation.AnimateTo(sidebarPageLayout, "Opacity", 0);
            disappearAnimation.AnimateTo(sidebarBGTopLayout, "Opacity", 0);
            disappearAnimation.AnimateTo(sidebarBGGaradientLayout, "Opacity", 0);
            disappearAnimation.Play();
        }

        /// <summary>
        /// Reverse of StartImmersiveBanner. HomeController.ShowSidebar is called only when the
        /// fade-in finishes, through OnAppearAnimationFinished.
        /// </summary>
        public void StopImmersiveBanner()
        {
            FSLogger.DebugC("");
            disappearAnimation?.Clear();

            if (appearAnimation == null)
            {
                appearAnimation = new FluxAnimation(500);
                appearAnimation.Finished += OnAppearAnimationFinished;
            }

            appearAnimation.Clear();
            appearAnimation.AnimateTo(sidebarPageLayout, "Opacity", 1.0f);
            appearAnimation.AnimateTo(sidebarBGTopLayout, "Opacity", 1.0f);
            appearAnimation.AnimateTo(sidebarBGGaradientLayout, "Opacity", 1.0f);

            appearAnimation.Play();
        }

        private void OnAppearAnimationFinished(object sender, EventArgs e)
        {
            FSLogger.DebugC("");
            homeController.ShowSidebar();
        }

        /// <summary>
        /// Only hiding can be animated: the root fades to 0 and the Finished handler hides it.
        /// Showing, or hiding without animation, sets visibility and opacity at once. The stop and
        /// clear come first so a fade still in progress cannot hide the root after it is shown
        /// again.
        /// </summary>
        private void ChangeSidebarOpacity(bool onShow, bool withAni = true)
        {
            sidebarHideAnimation.Stop();
            sidebarHideAnimation.Clear();
            FSLogger.InfoC("SidebarRootLayout [{0}][{1}]", onShow ? "show" : "Hide", (withAni && !onShow) ? "withAni" : "withoutAni");
            if (withAni && !onShow)                                             //case leftSidebar Close and setfocus to Category
            {
                sidebarHideAnimation.AnimateTo(sidebarRootLayout, "Opacity", 0.0f, 200, 450);
                sidebarHideAnimation.Play();
            }
            else
            {
                if (onShow == true)
                {
                    sidebarRootLayout.Show();
                }
                else
                {
                    sidebarRootLayout.Hide();
                }
                sidebarRootLayout.Opacity = onShow ? 1.0f : 0.0f;
            }
        }
        /// <summary>
        /// Same rules as ChangeSidebarOpacity, applied to categoryRootLayout through
        /// categoryHideAnimation.
        /// </summary>
        private void ChangeCategoryOpacity(bool onShow, bool withAni = true)
        {
            categoryHideAnimation.Stop();
            categoryHideAnimation.Clear();
            FSLogger.InfoC("categoryRootLayout [{0}][{1}]", onShow ? "show" : "Hide", (withAni && !onShow) ? "withAni" : "withoutAni");
            if (withAni && !onShow)                                             //case leftSidebar Open and setfocus to System
            {
                categoryHideAnimation.AnimateTo(categoryRootLayout, "Opacity", 0.0f, 100, 450);
                categoryHideAnimation.Play();
            }
            else
            {
                if (onShow == true)
                {
                    categoryRootLayout.Show();
                }
                else
                {
                    categoryRootLayout.Hide();
                }
                categoryRootLayout.Opacity = onShow ? 1.0f : 0.0f;
            }
        }

        public void ShowLauncherToastPopup(PopupToast popup)
        {
            homeController.ShowLauncherToastPopup(popup);
        }

        /// <summary>
        /// In maintenance mode it only sends the two fixed-tile events. Otherwise it switches to
        /// home, preloads and then hides the system page, folds the sidebar and hides page loading
        /// before choosing a tile. A tile found by focusTileID wins; if none is found, TopLayer and
        /// DefaultLayer pick a fallback, and other types leave wantTile null.
        /// </summary>
        public void SetFocusToPage(SetFocusToPageType focustype, string focusTileID = null, bool withAni = true, bool defaultFocus = false)
        {
            FSLogger.InfoC($"FocusType[{FSLogger.GetEnumName(focustype)}] focusTileID[{focusTileID}]");
            if (GUIDef.MAINTENANCE_MODE == true)
            {
                ViewEventHandler.GetInstance().SendViewEvent(ViewEvent.SidebarNoFocusEvent, GUIDef.MEDIA_TILE_ID);
                ViewEventHandler.GetInstance().SendViewEvent(ViewEvent.SourceLaunchEvent, GUIDef.SOURCE_TILE_ID);
            }
            else
            {
                hideTimer.Stop();
                ChangeMode(Type.Home, withAni);
                systemController.PreloadSystemPage();
                systemController.OnHide();
                HideSideBar(withAni);
                homeController.HidePageLoading();
                ViewEventHandler.GetInstance().SendViewEvent(ViewEvent.FocusChangeEvent, null);
                Window.Instance.SetAcceptFocus(true);
                Tile wantTile = vm.GetTile(focusTileID);
                if (wantTile == null)
                {
                    if (focustype == SetFocusToPageType.TopLayer)
                    {
                        if (defaultFocus == true)
                            wantTile = vm.CurrentTabDefaultFocusTile();
                        else
                            wantTile = vm.CurrentTabTile();
                    }
                    else if (focustype == SetFocusToPageType.DefaultLayer)
                    {
                        wantTile = vm.DefaultFocusTile();
                    }
                }

                FSLogger.InfoC($"found layer={wantTile?.ID}");

                // Only the layer-based focus types reset the home controller's state, and they do
                // it before auto-focus.
                if (focustype == SetFocusToPageType.TopLayer || focustype == SetFocusToPageType.DefaultLayer)
                {
                    homeController.InitState(false);
                }

                homeController.AutoFocus(wantTile, withAni);
                homeController.SetFocusToPage(systemController.HasSystemPage());

                var jm = new JsonMap();
                // The power-on logo is shown only when the current tile's UI extension parses and
                // its logo flag passes CheckValueBool, and only on instant-on or cold boot.
                if (vm.GetCurrentTile()?.CurrentElement?.UiExtensionObject != null && jm.Parse(vm.GetCurrentTile().CurrentElement.UiExtensionObject) == true)
                {
                    if (jm.CheckValueBool(jm.GetNode("show_knox_logo"), true) == true && (CurrentState.IsInstantOn || CurrentState.IsColdBoot))
                    {
                        ShowPowerOnKnoxLogo();
                    }
                }
                jm.Dispose();
            }
        }

        /// <summary>
        /// Category touch layout is disabled even when the sidebar is already folded; ShowTitle
        /// false then returns early.
        /// </summary>
        public void HideSideBar(bool withAni = true, bool focusToSystem = false)
        {
            FSLogger.InfoC("withAni={0} showTitle={1}", withAni ? "T" : "F", homeController.ShowTitle ? "T" : "F");
            homeController.SetCategoryTouchLayout(false);

            if (homeController.ShowTitle == false)
            {
                return;
            }
            spreadAnimation.Stop();
            spreadAnimation.Clear();
            homeController.ShowTitle = false;

            // Mirrors ShowSideBar: the layouts slide back to 0, the extended background fades out,
            // the lighting returns to half scale and the gradient background returns to full
            // opacity.
            if (withAni && CurrentState.Shown)
            {
                //CategoryPosition
                spreadAnimation.AnimateTo(categoryPageLayout, "UnitPositionX", 0, 0, 500, GUIDef.ALPHAFUNCTION_FLUX_BASIC);
                spreadAnimation.AnimateTo(systemPageLayout, "UnitPositionX", 0, 0, 500, GUIDef.ALPHAFUNCTION_FLUX_BASIC);
                spreadAnimation.AnimateTo(sidebarBGFlexHLayout, "UnitPositionX", 0, 0, 500, GUIDef.ALPHAFUNCTION_FLUX_BASIC);

                //sidebarAnimaition
                spreadAnimation.AnimateTo(sidebarBGExtendedLayout, "Opacity", 0, 300, 500, GUIDef.ALPHAFUNCTION_FLUX_BASIC);
                spreadAnimation.AnimateTo(lightingImageBox, "Scale", sidebarRayScale05, 0, 500, GUIDef.ALPHAFUNCTION_FLUX_BASIC);
                spreadAnimation.AnimateTo(sidebarGradientLayout, "Opacity", 1.0f, 0, 100, null);

                spreadAnimation.Play();
            }
            else
            {
                categoryPageLayout.UnitPositionX = 0;
                systemPageLayout.UnitPositionX = 0;
                sidebarBGFlexHLayout.UnitPositionX = 0;
                sidebarBGExtendedLayout.Opacity = 0.0f;
                lightingImageBox.Scale = sidebarRayScale05;
                sidebarGradientLayout.Opacity = 1f;
            }

            homeController.HideTitles(withAni && CurrentState.Shown);
            // Marks the sidebar as hiding, which clears the Displaying state that OnShow uses to
            // keep positions.
            CurrentState.SidedbarState = SidebarState.Hideing;
            GUIDef.SendBpiEvent(BPIEvent.FS_BPI_EVENT_FS_SIDEBAR_HIDE_STARTED);
        }

        /// <summary>
        /// When the spread home already shows pageID, the page is not switched. Instead it may hide
        /// the floating page, points focus back at the current tile when another tile is focused,
        /// and, for edits, queues PageLoadingCompletedInvoke at idle priority.
        /// </summary>
        internal void SwitchPage(string pageID, bool requestLoadPageforEdit = false, bool callByResume = false)
        {
            FSLogger.ErrorC($"SwitchPage - Start[{pageID}]");
            hideTimer.Stop();

            if (CurrentState.CurrentMode == ShowMode.SPREADED_HOME && pageID == vm.GetCurrentTile()?.ID)
            {
                if (GUIDef.FLOATING_PAGE_VISIBLE)
                {
                    homeController.FloatingPageVisible(false);
                    ViewEventHandler.GetInstance().SendViewEvent(ViewEvent.SystemEvent, true); // SPLPD stand-alone issue
                }

                //Use same callback with below function to remove the scale translate when page selection item.
                if (vm.GetFocusedTile() != null && pageID != vm.GetFocusedTile()?.ID)
                {
                    FSLogger.InfoC("set focused tile {0}", pageID);
                    vm.SetFocusedTile(vm.GetCurrentTile());
                }

                FSLogger.DebugC("Skip SwitchPage.");

                if (requestLoadPageforEdit == true)
                {
                    FSEventManager.Send<FSEventManager.Object>((o) =>
                    {
                        CurrentState.PageLoadingCompletedInvoke();
                    }, null, FSEventManager.Priority.Idle); // request partial_sidebar focus
                }
            }
            else
            {
                // Any other case enters home mode first. On resume the home controller is hidden
                // before switching; an unknown pageID passes a null tile to
                // HomeController.SwitchPage.
                ChangeMode(Type.Home);

                if (callByResume == true)
                {
                    homeController.OnHide();
                }

                Tile wantTile = vm.GetTileViewModel(pageID)?.Tile;
                homeController.SwitchPage(wantTile, requestLoadPageforEdit);
                FSLogger.ErrorC($"SwitchPage - END[{pageID}]");
            }
        }

        public void ShowOnSelectLoading(Tile tile)
        {
            onSelectLoadingView.Show(tile);
        }
        public void HideOnSelectLoading()
        {
            onSelectLoadingView.Hide();
        }

        public void ShowPowerOnKnoxLogo()
        {
            // The null-conditional makes this a no-op before CreateViews and after OnDestroy;
            // HidePowerOnKnoxLogo behaves the same way.
            powerOnKnoxLogoView?.Show();
        }

        public void HidePowerOnKnoxLogo()
        {
            powerOnKnoxLogoView?.Hide();
        }
        public void PageInitState(bool withTab)
        {
            homeController.InitState(withTab);
        }

        /// <summary>
        /// A move is allowed only for a tile whose page is found with GetPageByLeaf; the system
        /// controller hides before the home controller handles it.
        /// </summary>
        public override bool RequestMove(Tile tile, bool timeout = false)
        {
            hideTimer.Stop();
            Tile parent = vm.GetPageByLeaf(tile);
            if (parent != null)
            {
                systemController.OnHide();
                return homeController.RequestMove(tile, timeout);
            }
            else
            {
                FSLogger.ErrorC($"Cannot found {tile?.ID}'s Category Tile!!");
                return false;
            }
        }

        /// <summary>
        /// Routes the menu request to the controller that owns the current mode; any other mode
        /// returns false.
        /// </summary>
        public override bool RequestMenu(Tile tile)
        {
            hideTimer.Stop();
            FSLogger.DebugC($"ID = {tile?.ID}");
            if (CurrentState.CurrentMode == ShowMode.SYSTEM_PARTIAL || CurrentState.CurrentMode == ShowMode.SYSTEM_FULLSCREEN)
            {
                return systemController.RequestMenu(tile);
            }
            else if (CurrentState.CurrentMode == ShowMode.SPREADED_HOME)
            {
                return homeController.RequestMenu(tile);
            }
            else if (CurrentState.CurrentMode == ShowMode.APP_DIMMING || CurrentState.CurrentMode == ShowMode.APP_DIMMING_WITH_HOME)
            {
                return partialUIController.RequestMenu(tile);
            }
            return false;
        }

        public override bool CancelMoveMode()
        {
            hideTimer.Stop();
            // The || operator short-circuits, so the system controller is asked only when the home
            // controller reports no move mode was cancelled.
            return homeController.CancelMoveMode() || systemController.CancelMoveMode();
        }

        public void OnDimStateChanged(bool isDim)
        {
            homeController.OnDimStateChanged(isDim);
        }

        public override void Start()
        {
        }

        /// <summary>
        /// Every focus transition reaches all three controllers, in the order partial UI, system,
        /// home.
        /// </summary>
        public override void OnFocusTransition(FocusState oldFocus, FocusState newFocus, bool animate)
        {
            partialUIController.OnFocusTransition(oldFocus, newFocus, animate);
            systemController.OnFocusTransition(oldFocus, newFocus, animate);
            homeController.OnFocusTransition(oldFocus, newFocus, animate);
        }

        public override void Stop(bool keepVM)
        {
        }

        /// <summary>
        /// viewCreated is cleared first so HandlePartialKey stops acting. Controllers are destroyed
        /// before the layouts they fill, handlers are detached before the animations and roots are
        /// disposed, and each root is removed from the default layer before it is disposed.
        /// </summary>
        public override void OnDestroy()
        {
            viewCreated = false;
            homeController.OnDestroy();
            homeController = null;

            onSelectLoadingView.DestroyItems();
            onSelectLoadingView = null;

            CurrentState.FocusChanged -= CheckKnoxLogoView;
            powerOnKnoxLogoView.DestroyItems();
            powerOnKnoxLogoView = null;

            systemController.OnDestroy();
            systemController = null;

            partialUIController.OnDestroy();
            partialUIController = null;

            sidebarRootLayout.UIDirectionChangedEvent -= this.UIDirectionChangedEvent;
            systemRootLayout.UIDirectionChangedEvent -= this.UIDirectionChangedEvent;
            sidebarRootLayout.LandscapeHandler -= OnAngleChanged;
            sidebarRootLayout.PortraitHandler -= OnAngleChanged;
            sidebarRootLayout.UpdateLayoutEventHandler -= UpdateRootLayout;
            systemRootLayout.UpdateLayoutEventHandler -= UpdateRootLayout;
            partialUIRootLayout.UpdateLayoutEventHandler -= UpdateRootLayout;

            spreadAnimation.Finished -= OnSpreadAniFinished;
            EraseUtil.DisposeAndEraseAni(ref spreadAnimation);
            sidebarHideAnimation.Finished -= SidebarHideAnimationFinished;
            EraseUtil.DisposeAndEraseAni(ref sidebarHideAnimation);
            categoryHideAnimation.Finished -= CategoryHideAnimationFinished;
            EraseUtil.DisposeAndEraseAni(ref categoryHideAnimation);

            Window.Instance.GetDefaultLayer().Remove(categoryRootLayout);
            EraseUtil.DisposeAndEraseLayout(ref categoryRootLayout);

            Window.Instance.GetDefaultLayer().Remove(partialUIRootLayout);
            EraseUtil.DisposeAndEraseLayout(ref partialUIRootLayout);

            Window.Instance.GetDefaultLayer().Remove(systemRootLayout);
            EraseUtil.DisposeAndEraseLayout(ref systemRootLayout);

            Window.Instance.GetDefaultLayer().Remove(sidebarRootLayout);
            EraseUtil.DisposeAndEraseLayout(ref sidebarRootLayout);

            EraseUtil.DisposeAndEraseLayout(ref systemPageLayout);
            EraseUtil.DisposeAndEraseLayout(ref sidebarPageLayout);
            EraseUtil.DisposeAndEraseLayout(ref sidebarBGTopLayout);
            EraseUtil.DisposeAndEraseLayout(ref sidebarBGFixedPositionLayout);
            EraseUtil.DisposeAndEraseLayout(ref sidebarBGFlexHLayout);
            EraseUtil.DisposeAndEraseLayout(ref sidebarGradientLayout);
            EraseUtil.DisposeAndEraseLayout(ref sidebarBGGaradientLayout);
            EraseUtil.DisposeAndEraseLayout(ref sidebarBGExtendedLayout);
            EraseUtil.DisposeAndErase(ref lightingImageBox);
            EraseUtil.DisposeAndEraseLayout(ref partialUILayout);
            EraseUtil.DisposeAndEraseLayout(ref categoryPageLayout);
            EraseUtil.DisposeAndEraseTimer(ref hideTimer);
            EraseUtil.DisposeAndErase(ref dummyComponent);
            EraseUtil.DisposeAndErase(ref dummyRootLayout);
            if (appearAnimation != null)
            {
                appearAnimation.Finished -= OnAppearAnimationFinished;
                EraseUtil.DisposeAndEraseAni(ref appearAnimation);
            }
            EraseUtil.DisposeAndEraseAni(ref disappearAnimation);
        }

        public override bool SetFocus(bool defaultFocus, Tile curr, bool withAni)
        {
            return false;
        }

        public override void OnStateChanged(string state, object param1, object param2 = null)
        {
        }

        public void OnHighContrastChanged()
        {
            homeController.OnHighContrastChanged();
            systemController.OnHighContrastChanged();
            partialUIController.OnHighContrastChanged();
        }

        /// <summary>
        /// The sidebar folds with animation whether move mode starts or ends.
        /// </summary>
        public void OnMoveModeChanged(bool start)
        {
            HideSideBar(true, false);
            this.homeController.OnMoveModeChanged(start);
        }

        public void OnEnlargeChanged()
        {
            this.homeController.OnEnlargeChanged();
            this.systemController.OnEnlargeChanged();
            this.partialUIController.OnEnlargeChanged();
        }

        /// <summary>
        /// The window counts as portrait when it is under 136 units wide. For example,
        /// WINDOW_UNIT_WIDTH 135 sets PortraitMode true, and 136 sets it false.
        /// </summary>
        private void CheckPortraitMode()
        {
            if (GUIDef.WINDOW_UNIT_WIDTH < 136)
            {
                CurrentState.PortraitMode = true;
            }
            else
            {
                CurrentState.PortraitMode = false;
            }
            FSLogger.DebugC($"CurrentState.PortraitMode = {(CurrentState.PortraitMode ? "T" : "F")}");
        }

        /// <summary>
        /// Dispatches on the Name strings set in CreateViews, so renaming a root layout silently
        /// stops its controller's angle update. The sidebar root also raises
        /// CurrentState.AngleChangedInvoke. Layout positions are then reapplied for any FluxView
        /// sender.
        /// </summary>
        private void UpdateRootLayout(object sender, EventArgs e)
        {
            FluxView fluxView = sender as FluxView;
            if (fluxView != null)
            {
                string getName = fluxView.Name;
                FSLogger.InfoC($"UpdateRootLayout {getName}");

                if (getName == "sidebarRootLayout")
                {
                    //notify angle changed
                    CurrentState.AngleChangedInvoke();
                    homeController.OnAngleChanged();

                }
                else if (getName == "systemRootLayout")
                {
                    systemController.OnAngleChanged();
                }
                else if (getName == "partialUIRootLayout")
                {
                    partialUIController.OnAngleChanged();
                }
                UpdateLayoutPosition();
            }
        }

        /// <summary>
        /// Only hides the floating page through HomeController.
        /// </summary>
        public void DestroyFloatingPage()
        {
            homeController.FloatingPageVisible(false);
        }
        #region IConfigStrListener
        /// <summary>
        /// Runs after SetPartialMenuState registered for PackageId. When the package changes to
        /// anything other than Globals.PACKAGE_ID, the listener removes itself and re-enables
        /// settings items unless the show state has gone back to "full".
        /// </summary>
        public void OnChange(FSConfigAdapter.StrKey key, string changedValue)
        {
            if (key == FSConfigAdapter.StrKey.PackageId)
            {
                if (changedValue != Globals.PACKAGE_ID)
                {
                    FSConfigAdapter.GetInstance().UnregisterConfigStrChanged(FSConfigAdapter.StrKey.PackageId, this);

                    if (CurrentState.CurrentShowState != "full")
                    {
                        FSLogger.InfoC("");
                        ManageSettings.EnableItems();
                    }
                }
            }
        }
        #endregion
    }
}
