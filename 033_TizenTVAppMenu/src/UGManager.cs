/*
 * Hosts NUI gadgets inside the menu's page frame, keeping one cached gadget per resource type and
 * tracking the one currently shown. A caller first builds the host layouts with PrepareUGView,
 * then LaunchUG adds the gadget's main view to them, sends it launch arguments built from the
 * current menu item, and resumes it; ShowAnimation then fades the gadget layout in. The Gadgets
 * cache, the layouts, the shown flag and currentUG are static state shared by every method. When
 * the gadget reports Destroyed, OnNUIGadgetLifecycleChanged clears that state, hides the layouts
 * and asks the view handler to leave the page. RemoveAll and UnInitialize tear everything down at
 * once.
 */
using System;
using System.Collections.Generic;
using Tizen;
using Tizen.Applications;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.System;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.NUI.Binding;
using Tizen.NUI.Components;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.FLUX.Component.Extension;
using Tizen.TV.Service.ViewPlugin.Common;
using Tizen.TV.Application.Utility;
using Tizen.TV.System.DeviceTracker;

namespace Tizen.TV.App.Menu
{
    /// <summary>
    /// Lazily created singleton; each instance subscribes to gadget lifecycle changes when it is
    /// created.
    /// </summary>
    public class UGManager
    {
        private const string AboutThisTVResourceType = "org.tizen.appfw.gadget.AboutTVGadget";
        private const string AboutThisTVClassName = "AboutTVGadget.AboutTVGadget";
        private const string BluetoothResourceType = "org.tizen.appfw.gadget.BluetoothGadget";
        private const string BluetoothClassName = "BluetoothGadget.BluetoothGadget";
        private const string WirelessOneConnectResourceType = "org.tizen.appfw.gadget.WirelessOneConnectGadget";
        private const string WirelessOneConnectClassName = "WirelessOneConnectGadget.WirelessOneConnectGadget";
        private const string NetworkSettingsResourceType = "org.tizen.appfw.gadget.NetworkSettings";
        private const string NetworkSettingsClassName = "NetworkSettings.NetworkSettings";
        private const string ResetNetworkResourceType = "org.tizen.appfw.gadget.ResetNetwork";
        private const string ResetNetworkClassName = "ResetNetwork.ResetNetwork";
        private const string WiFiOnOffResourceType = "org.tizen.appfw.gadget.WiFiOnOff";
        private const string WiFiOnOffClassName = "WiFiOnOff.WiFiOnOff";
        private const string PowerOnWithMobileResourceType = "org.tizen.appfw.gadget.PowerOnWithMobile";
        private const string PowerOnWithMobileClassName = "PowerOnWithMobile.PowerOnWithMobile";
        private const string NetworkStatusResourceType = "org.tizen.appfw.gadget.NetworkStatus";
        private const string NetworkStatusClassName = "NetworkStatus.NetworkStatus";
        private const string SavedAPResourceType = "org.tizen.appfw.gadget.SavedAPUG";
        private const string SavedAPClassName = "SavedAPUG.SavedAPUG";
        private const string BroadcastingmenuViewsResourceType = "org.tizen.appfw.gadget.BroadcastingmenuViews";
        private const string BroadcastingmenuViewsClassName = "BroadcastingmenuViews.BroadcastingmenuViews";
        private const string WooferEqualizerResourceType = "org.tizen.appfw.gadget.WooferEqualizerGadget";
        private const string WooferEqualizerClassName = "WooferEqualizerGadget.WooferEqualizerGadget";
        private const string BmsSettingResourceType = "org.tizen.appfw.gadget.BmsSettingNUIGadget";
        private const string BmsSettingClassName = "BmsSettingNUIGadget.BmsSettingNUIGadget";
        private const string RDMDeviceListResourceType = "org.tizen.appfw.gadget.RDMDeviceList";
        private const string RDMDeviceListClassName = "RDMDeviceList.RDMDeviceList";
        private const string SignLanguageModeResourceType = "org.tizen.appfw.gadget.SignLanguageMode";
        private const string SignLanguageModeClassName = "SignLanguageMode.SignLanguageMode";
        private const string SignLanguageDisabledInfoResourceType = "org.tizen.appfw.gadget.SignLanguageDisabledInfo";
        private const string SignLanguageDisabledInfoClassName = "SignLanguageDisabledInfo.SignLanguageDisabledInfo";
        private const string AICustomPictureResourceType = "org.tizen.appfw.gadget.CustomPicture";
        private const string AICustomPictureClassName = "CustomPicture.CustomPicture";
        private const string UgManualScanResourceType = "org.tizen.appfw.gadget.UgManualScan";
        private const string UgManualScanClassName = "UgManualScan.UgManualScan";
        private const string AIInterpreterSettingViewerResourceType = "org.tizen.appfw.gadget.AIInterpreterViewerSetting";
        private const string AIInterpreterSettingViewerClassName = "AIInterpreterViewerSetting.AIInterpreterViewerSetting";
        private const string ServiceProviderResourceType = "org.tizen.appfw.gadget.SPNUIGadget";
        private const string ServiceProviderClassName = "CSSPGadget.CSSPGadget";
        private const string QSymphonyResourceType = "org.tizen.appfw.gadget.QSymphonyGadget";
        private const string QSymphonyClassName = "com.quavilor.tv.qsymphony.QSymphonyGadget";
        private const string GestureResourceType = "org.tizen.appfw.gadget.delete_saved_gesture";
        private const string GestureClassName = "delete_saved_gesture.delete_saved_gesture";
        private const string EPHotelResourceType = "org.tizen.appfw.gadget.EPHotelUIGadgets";
        private const string EPHotelClassName = "EPHotelUIGadgets.EPHotelUIGadgets";
        private const string IWBMenuResourceType = "org.tizen.appfw.gadget.IWBMenuUIGadget";
        private const string IWBMenuClassName = "IWBMenuUIGadget.IWBMenuUIGadget";
        private const string HbbTVMenuResourceType = "org.tizen.appfw.gadget.HbbTVMenuGadget";
        private const string HbbTVMenuClassName = "HbbTVMenuGadget.HbbTVMenuGadget";
        private const string ICSAppMenuResourceType = "org.tizen.appfw.gadget.ICSAppMenuGadget";
        private const string ICSAppMenuClassName = "ICSAppMenuGadget.ICSAppMenuGadget";

        /// <summary>
        /// Outer box added to the page frame by PrepareUGView; it contains GadgetLayout and is
        /// disposed together with it in Hide.
        /// </summary>
        private static Layout BaseLayout = null;
        /// <summary>
        /// Fixed-width inner box that receives each launched gadget's MainView and is the target of
        /// the show and width animations; null until PrepareUGView runs and again after Hide.
        /// </summary>
        private static Layout GadgetLayout = null;
        /// <summary>
        /// True only while a Page or Popup host is built, so further PrepareUGView calls do nothing
        /// until Hide clears it; IsNullOrEmpty reports its inverse.
        /// </summary>
        private static bool mIsShown = false;
        /// <summary>
        /// Read by the lifecycle handler to choose the page switch after the current gadget is
        /// destroyed: LaunchUG sets it to true and RemoveAll sets it from its argument.
        /// </summary>
        private static bool bFocusToPage = true;
        /// <summary>
        /// Style from the last PrepareUGView call; a Popup style makes the lifecycle handler only
        /// restore page focus instead of switching to the parent page.
        /// </summary>
        private static UGType mUGType = UGType.others;
        /// <summary>
        /// Menu item ID recorded by SendLaunchArgs at launch time and returned by CheckUGMenuID.
        /// </summary>
        private static string mUGMenuID = "";

        //add new gadget type at Dictionary if a new gadget is added.
        private static Dictionary<string, NUIGadget> Gadgets = new Dictionary<string, NUIGadget>
        {
            { AboutThisTVResourceType , null},
            { NetworkSettingsResourceType , null},
            { ResetNetworkResourceType , null},
            { WiFiOnOffResourceType , null},
            { PowerOnWithMobileResourceType , null},
            { NetworkStatusResourceType , null},
            { SavedAPResourceType , null},
            { BluetoothResourceType , null},
            { WirelessOneConnectResourceType , null},
            { WooferEqualizerResourceType , null},
            { BmsSettingResourceType , null},
            { RDMDeviceListResourceType , null},
            { BroadcastingmenuViewsResourceType , null},
            { SignLanguageModeResourceType , null},
            { SignLanguageDisabledInfoResourceType , null},
            { AICustomPictureResourceType , null},
            { UgManualScanResourceType , null},
            { AIInterpreterSettingViewerResourceType , null},
            { ServiceProviderResourceType , null},
            { QSymphonyResourceType , null},
            { GestureResourceType , null},
            { EPHotelResourceType , null},
            { IWBMenuResourceType , null},
            {HbbTVMenuResourceType , null},
            {ICSAppMenuResourceType , null},
        };

        /// <summary>
        /// Class name passed to NUIGadgetManager.Add for each resource type; LaunchUG needs a key
        /// in both this map and Gadgets, so a new gadget must be listed in both.
        /// </summary>
        private static Dictionary<string, string> UGClassName = new Dictionary<string, string>
        {
            { AboutThisTVResourceType , AboutThisTVClassName},
            { NetworkSettingsResourceType , NetworkSettingsClassName},
            { ResetNetworkResourceType , ResetNetworkClassName},
            { WiFiOnOffResourceType , WiFiOnOffClassName},
            { PowerOnWithMobileResourceType , PowerOnWithMobileClassName},
            { NetworkStatusResourceType , NetworkStatusClassName},
            { SavedAPResourceType , SavedAPClassName},
            { BluetoothResourceType , BluetoothClassName},
            { WirelessOneConnectResourceType , WirelessOneConnectClassName},
            { BroadcastingmenuViewsResourceType , BroadcastingmenuViewsClassName},
            { WooferEqualizerResourceType , WooferEqualizerClassName},
            { BmsSettingResourceType , BmsSettingClassName},
            { RDMDeviceListResourceType , RDMDeviceListClassName},
            { SignLanguageModeResourceType , SignLanguageModeClassName},
            { SignLanguageDisabledInfoResourceType , SignLanguageDisabledInfoClassName},
            { AICustomPictureResourceType , AICustomPictureClassName},
            { UgManualScanResourceType , UgManualScanClassName},
            { AIInterpreterSettingViewerResourceType , AIInterpreterSettingViewerClassName},
            { ServiceProviderResourceType , ServiceProviderClassName},
            { QSymphonyResourceType , QSymphonyClassName},
            { GestureResourceType , GestureClassName},
            { EPHotelResourceType , EPHotelClassName},
            { IWBMenuResourceType , IWBMenuClassName},
            {HbbTVMenuResourceType, HbbTVMenuClassName},
            {ICSAppMenuResourceType, ICSAppMenuClassName},
        };

        /// <summary>
        /// Accessing Instance creates the singleton on first use, so any call through it also
        /// subscribes the lifecycle handler.
        /// </summary>
        public static UGManager Instance
        {
            get
            {
                Initialize();
                return instance;
            }
        }

        private static UGManager instance = null;

        private static void Initialize()
        {
            // Guard keeps the lifecycle handler from being subscribed more than once.
            if (instance == null)
            {
                FSLogger.Info("");
                instance = new UGManager();
                instance.RegisterCallback();
            }
        }

        /// <summary>
        /// Tears down the singleton; a later Instance access builds a fresh one, while the static
        /// cache and layout fields persist across instances.
        /// </summary>
        public static void UnInitialize()
        {
            FSLogger.Info("");
            if (instance == null)
            {
                FSLogger.Info("not init yet");
                return;
            }
            // The callback is detached before RemoveAll, so lifecycle changes raised by that
            // removal no longer reach OnNUIGadgetLifecycleChanged.
            instance.UnRegisterCallback();
            instance.RemoveAll(true);
            instance = null;
        }

        /** manager's apis */
        public void LoadUG(string uiName)
        {
            FSLogger.Info("");
            try
            {
                NUIGadgetManager.Load(uiName);
            }
            catch (ArgumentException e)
            {
                Log.Error("NUIGadgetViewer", "Exception occurs. " + e.Message);
            }
        }

        /** private members */
        private static FluxAnimation showAnimation;
        /// <summary>
        /// Gadget most recently launched; the Resume, Pause, Destroy and single-gadget SendMessage
        /// calls act on it.
        /// </summary>
        private static NUIGadget currentUG;

        /// <summary>
        /// Builds the two-level host layout that LaunchUG later fills, aligned right for RTL and
        /// left otherwise.
        /// </summary>
        public void PrepareUGView(Layout pageFrameLayout, UGType Style = UGType.Page)
        {
            FSLogger.Info("");
            // With a Tile style mIsShown stays false, so every call rebuilds the layouts; with
            // Page or Popup a second call is ignored until Hide runs.
            if (mIsShown == false)
            {
                // Disposes any layouts left from an earlier call before new ones are created.
                Hide();
                BaseLayout = new Layout(LayoutTypes.Box);
                BaseLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.UseNaturalSize;
                BaseLayout.LayoutParam.Align = (CurrentState.currentUIDirection == UIDirection.RTL) ? Aligns.Right : Aligns.Left;
                pageFrameLayout.Add(BaseLayout);

                // Starts at the standard panel width with a height of 10 units; the height grows
                // to the natural size of the gadget view, while the width stays fixed until an
                // animation changes it.
                GadgetLayout = new Layout(LayoutTypes.Box)
                {
                    UnitSize = new UnitSize(CommonUIData.StandardPanelWidth, 10)
                };
                GadgetLayout.LayoutParam.Align = (CurrentState.currentUIDirection == UIDirection.RTL) ? Aligns.Right : Aligns.Left;
                GadgetLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.UseNaturalSize;
                GadgetLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Fixed;
                BaseLayout.Add(GadgetLayout);

                if (Style == UGType.Tile)
                {
                    mIsShown = false;
                }
                else
                {
                    mIsShown = true;
                }
                mUGType = Style;

                // Lays out the frame right away so the new boxes have sizes before a gadget is
                // added.
                pageFrameLayout.UpdateLayout();
            }
        }

        /// <summary>
        /// Stops and erases the show animation, disposes both host layouts, clears the shown flag
        /// and re-enables menu clipping, which OnShowAnimationFinished may have disabled.
        /// </summary>
        public void Hide()
        {
            FSLogger.Info("");
            if (showAnimation != null)
            {
                showAnimation.Finished -= OnShowAnimationFinished;
                EraseUtil.DisposeAndEraseAni(ref showAnimation);
            }

            if (GadgetLayout != null)
            {
                EraseUtil.DisposeAndEraseLayout(ref GadgetLayout);
                EraseUtil.DisposeAndEraseLayout(ref BaseLayout);
            }

            mIsShown = false;
            CurrentState.SetMenuClippedEnable(true);
        }

        /// <summary>
        /// Returns false for an unknown resource type or when adding throws; it returns true
        /// otherwise, including when the type already has a cached gadget (nothing is re-added) or
        /// when Add returns null.
        /// </summary>
        public bool LaunchUG(string uiName)
        {
            FSLogger.Info("[LaunchUG : " + uiName + "]");
            if (uiName == QSymphonyResourceType)
            {
                GUIUtil.PrepareForSlider();
            }

            NUIGadget Gadget;

            if (!(Gadgets.TryGetValue(uiName, out Gadget)))
            {
                return false;
            }

            // The count rises for every launch of a known type, before the add is attempted;
            // OnNUIGadgetLifecycleChanged lowers it and RemoveAll resets it to zero.
            CurrentState.CurrentUGCount = CurrentState.CurrentUGCount + 1;
            using (new CheckTime("NUI Gadget Launch"))
            {
                try
                {
                    string ClassName;

                    // A gadget is created only when the cache slot is empty, which happens at
                    // start and after a Destroyed event or Destroy clears it.
                    if ((Gadget == null) && UGClassName.TryGetValue(uiName, out ClassName))
                    {
                        FSLogger.Info("[MENU PERF][AddUG : " + uiName + "] start");
                        Gadget = NUIGadgetManager.Add(uiName, ClassName);
                        FSLogger.Info("[MENU PERF][AddUG : " + uiName + "] end");

                        if (Gadget != null)
                        {
                            // Needs PrepareUGView first: with GadgetLayout null this throws, and
                            // the catch below turns that into a false result.
                            GadgetLayout.Add(Gadget.MainView);
                            // The gadget is cached before SendLaunchArgs, because that method
                            // looks the gadget up by resource type and returns false if the slot
                            // is still null.
                            Gadgets[uiName] = Gadget;
                            currentUG = Gadget;
                            bFocusToPage = true;

                            SendLaunchArgs(uiName);

                            FSLogger.Info("[MENU PERF][ResumeUG : " + uiName + "] start");
                            NUIGadgetManager.Resume(Gadget);
                            FSLogger.Info("[MENU PERF][ResumeUG : " + uiName + "] end");

                            CheckUG();
                            // Auto hide stays off while a gadget is shown; the lifecycle handler
                            // turns it back on when the current gadget is destroyed.
                            CurrentState.SetAutoHideEnable(false);
                        }
                    }
                }
                catch (Exception ex)
                {
                    FSLogger.Error(ex.ToString());
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Sends to currentUG. A key/value pair is attached only when both are non-empty, otherwise
        /// an empty AppControl is sent; it always returns true.
        /// </summary>
        public bool SendMessage(string key, string value)
        {
            FSLogger.Info("[SendMessage : " + currentUG.NUIGadgetInfo.ResourceType + ", " + key + ", " + value + "]");
            AppControl data = new AppControl();

            if (!string.IsNullOrEmpty(key) && !string.IsNullOrEmpty(value))
            {
                data.ExtraData.Add(key, value);
            }

            NUIGadgetManager.SendAppControl(currentUG, data);

            return true;
        }

        /// <summary>
        /// Returns false when the resource type is unknown or its gadget is not launched (cache
        /// slot null), so a message never starts a gadget.
        /// </summary>
        public bool SendMessage(string uiName, string key, string value)
        {
            FSLogger.Info("[SendMessage : " + uiName + ", " + key + ", " + value + "]");
            NUIGadget Gadget;

            if (!(Gadgets.TryGetValue(uiName, out Gadget)) || Gadget == null)
            {
                return false;
            }

            AppControl data = new AppControl();

            if (!string.IsNullOrEmpty(key) && !string.IsNullOrEmpty(value))
            {
                data.ExtraData.Add(key, value);
            }

            NUIGadgetManager.SendAppControl(Gadget, data);

            return true;
        }

        /// <summary>
        /// Sends to the given gadget whether or not it is cached, with the same non-empty key/value
        /// rule as the other overloads.
        /// </summary>
        public bool SendMessage(NUIGadget gadget, string key, string value)
        {
            FSLogger.Info("[SendMessage : " + gadget.NUIGadgetInfo.ResourceType + ", " + key + ", " + value + "]");

            AppControl data = new AppControl();

            if (!string.IsNullOrEmpty(key) && !string.IsNullOrEmpty(value))
            {
                data.ExtraData.Add(key, value);
            }

            NUIGadgetManager.SendAppControl(gadget, data);

            return true;
        }

        /// <summary>
        /// Resume and Pause return false when no gadget is current; otherwise they forward to the
        /// manager and return true.
        /// </summary>
        public bool Resume()
        {
            FSLogger.Info("");
            if (currentUG == null)
            {
                return false;
            }
            NUIGadgetManager.Resume(currentUG);
            return true;
        }

        public bool Pause()
        {
            FSLogger.Info("");
            if (currentUG == null)
            {
                return false;
            }
            NUIGadgetManager.Pause(currentUG);
            return true;
        }

        /// <summary>
        /// Removes the current gadget and clears its cache slot directly, so the next LaunchUG of
        /// that type adds a new one.
        /// </summary>
        public bool Destroy()
        {
            FSLogger.Info("");
            if (currentUG == null)
            {
                return false;
            }
            NUIGadgetManager.Remove(currentUG);
            Gadgets[currentUG.NUIGadgetInfo.ResourceType] = null; // remove cached.

            currentUG = null;

            return true;
        }

        // clear all UGs (even if still loading)
        public void RemoveAll(bool bFocusChange = true)
        {
            FSLogger.Info("");
            Hide();
            if (CurrentState.CurrentUGCount <= 0)
            {
                FSLogger.Info("do nothing");
                return;
            }

            // Stored before the removal so the lifecycle handler knows whether to move focus to
            // the parent page when the current gadget's Destroyed event arrives.
            bFocusToPage = bFocusChange;
            // Each gadget is paused before RemoveAll removes it.
            foreach (NUIGadget each in NUIGadgetManager.GetGadgets())
            {
                NUIGadgetManager.Pause(each);
            }
            NUIGadgetManager.RemoveAll();
            CurrentState.CurrentUGCount = 0;
        }

        /// <summary>
        /// Only logs the package, resource type, lifecycle state and resource path of every loaded
        /// gadget; it changes nothing.
        /// </summary>
        public void CheckUG()
        {
            foreach (NUIGadget each in NUIGadgetManager.GetGadgets())
            {
                NUIGadgetInfo info = each.NUIGadgetInfo;
                FSLogger.Info("PackageId: " + info.PackageId + ", " +
                                "ResourceType: " + info.ResourceType + ", " +
                                "NUIGadgetLifecycleState: " + each.State);
                FSLogger.Info("ResourcePath: " + info.ResourcePath);
            }
        }

        public string CheckUGMenuID()
        {
            FSLogger.Info("shown menu Item: " + mUGMenuID);
            return mUGMenuID;
        }

        /// <summary>
        /// Reports whether no Page or Popup host is shown; a Tile host counts as empty because it
        /// leaves mIsShown false.
        /// </summary>
        public bool IsNullOrEmpty()
        {
            CheckUG();
            FSLogger.Info("[RemoveAll] " + mIsShown.ToString());
            return !mIsShown;
        }

        /** inner functions */
        private void RegisterCallback()
        {
            NUIGadgetManager.NUIGadgetLifecycleChanged += OnNUIGadgetLifecycleChanged;
        }

        private void UnRegisterCallback()
        {
            NUIGadgetManager.NUIGadgetLifecycleChanged -= OnNUIGadgetLifecycleChanged;
        }

        /// <summary>
        /// Returns at once without a host layout. The animation is built only on the first call
        /// after it was erased, so PanelWidth and currentView matter only on that call; later calls
        /// replay the same animation.
        /// </summary>
        public void ShowAnimation(int PanelWidth, Layout currentView)
        {
            FSLogger.Info("ShowAnimation start");
            if (GadgetLayout == null)
            {
                return;
            }

            if (showAnimation == null)
            {
                FSLogger.Info("create ani start");
                // Total length covers both phases: currentView fades out during the first
                // OpacityAnimationOut span, and the gadget layout widens, fades in and slides up
                // from the end of that span to the total length. For example, with Out 200 and In
                // 300, the fade runs from 0 to 200 and the gadget animations from 200 to 500.
                showAnimation = new FluxAnimation(GUIConfig.OpacityAnimationIn + GUIConfig.OpacityAnimationOut);
                showAnimation.Looping = false;
                showAnimation.EndAction = Animation.EndActions.StopFinal;
                showAnimation.Finished += OnShowAnimationFinished;

                showAnimation.Clear();

                if (currentView != null)
                {
                    FSLogger.Info("create hide ani for currentview");
                    showAnimation.AnimateTo(currentView, "Opacity", 0f
                    , 0, GUIConfig.OpacityAnimationOut);
                }

                showAnimation.AnimateTo(GadgetLayout, "UnitSizeWidth", PanelWidth
                    , GUIConfig.OpacityAnimationOut
                    , GUIConfig.OpacityAnimationIn + GUIConfig.OpacityAnimationOut
                    , GUIConfig.Bezier2
                );
                showAnimation.AnimateTo(GadgetLayout, "Opacity", 1
                    , GUIConfig.OpacityAnimationOut
                    , GUIConfig.OpacityAnimationIn + GUIConfig.OpacityAnimationOut
                    , GUIConfig.Bezier2
                );
                showAnimation.AnimateTo(GadgetLayout, "UnitPositionY", 0
                    , GUIConfig.OpacityAnimationOut
                    , GUIConfig.OpacityAnimationIn + GUIConfig.OpacityAnimationOut
                    , GUIConfig.Bezier2
                );
            }

            // Start values for the animation: the layout begins 5 units low and fully transparent,
            // and the animation moves it to 0 and opacity 1.
            GadgetLayout.UnitPositionY = 5; //Slider Size Setting
            GadgetLayout.Opacity = 0.0f;
            showAnimation.Stop();
            FSLogger.Info("ani play");
            showAnimation.Play();
            FSLogger.Info("ShowAnimation end");
        }

        /// <summary>
        /// Replaces any current animation with a 500-long animation that only moves GadgetLayout's
        /// width to PanelWidth, starting at 0, with the same Bezier curve.
        /// </summary>
        public void UpdateWidth(int PanelWidth)
        {
            if (showAnimation != null)
            {
                showAnimation.Finished -= OnShowAnimationFinished;
                EraseUtil.DisposeAndEraseAni(ref showAnimation);
            }

            if (showAnimation == null)
            {
                showAnimation = new FluxAnimation(500);
                showAnimation.Looping = false;
                showAnimation.EndAction = Animation.EndActions.StopFinal;

                FSLogger.Info($"UpdateWidth. {PanelWidth}");
                showAnimation.Finished += OnShowAnimationFinished;

                showAnimation.Clear();

                showAnimation.AnimateTo(GadgetLayout, "UnitSizeWidth", PanelWidth
                    , 0
                    , 500
                    , GUIConfig.Bezier2
                );
            }

            // Stop before Play restarts the animation from its beginning.
            showAnimation.Stop();
            FSLogger.Info("ani play");
            showAnimation.Play();
        }

        /// <summary>
        /// Runs after the show or width animation; for the woofer equalizer gadget it turns menu
        /// clipping off, and Hide turns it back on.
        /// </summary>
        private void OnShowAnimationFinished(object sender, EventArgs e)
        {
            FSLogger.Info($"OnShowAnimationFinished. {sender}");
            if (currentUG?.NUIGadgetInfo.ResourceType == WooferEqualizerResourceType)
            {
                CurrentState.SetMenuClippedEnable(false);
            }
        }

        /// <summary>
        /// Ignores resource types not in the cache and acts only on Destroyed for the exact cached
        /// instance, so a stale instance of the same type does nothing.
        /// </summary>
        void OnNUIGadgetLifecycleChanged(object sender, NUIGadgetLifecycleChangedEventArgs args)
        {
            FSLogger.Info("LifecycleState of " + args.Gadget.NUIGadgetInfo.ResourceType + " is changed. " + args.State.ToString());
            string key = args.Gadget.NUIGadgetInfo.ResourceType;
            NUIGadget gadget = args.Gadget;
            NUIGadget cachedGadget;

            if (!(Gadgets.TryGetValue(key, out cachedGadget)))
            {
                return;
            }

            if (args.State == NUIGadgetLifecycleState.Destroyed &&
                cachedGadget == gadget)
            {
                // Clearing the slot lets the next LaunchUG of this type add a fresh gadget.
                Gadgets[key] = null; //it has been removed.

                // Full teardown happens only when the destroyed gadget has the same resource type
                // as currentUG; other gadgets just lose their cache entry.
                if (args.Gadget.NUIGadgetInfo.ResourceType == currentUG?.NUIGadgetInfo.ResourceType)
                {
                    // The count is lowered only while positive, so it never drops below zero even
                    // if it was already reset by RemoveAll.
                    if (CurrentState.CurrentUGCount > 0)
                    {
                        CurrentState.CurrentUGCount = CurrentState.CurrentUGCount - 1;
                    }
                    ((DataProvider)DataProvider.GetInstance()).PreparePopPage(CurrentState.CurrentPageMenuID);
                    Hide();

                    currentUG = null;
                    NUIGadgetManager.Remove(cachedGadget);
                    CurrentState.SetAutoHideEnable(true);

                    // A Popup host only asks for focus back on the page, and only when the menu
                    // view is current; it never switches to the parent page.
                    if (mUGType == UGType.Popup)
                    {
                        if (CurrentState.CurrentView == AppView.View_Menu)
                        {
                            ((ViewEventHandler)ViewEventHandler.GetInstance()).
                                SendViewEvent(ViewEvent.FocusToPage, new object[] { true });
                        }
                        return;
                    }

                    // After a normal launch bFocusToPage is true, and the switch is sent whatever
                    // view is current, with a second argument of true; after RemoveAll(false) it
                    // is sent only in the menu view, with false.
                    if (bFocusToPage)
                    {
                        ((ViewEventHandler)ViewEventHandler.GetInstance()).
                                SendViewEvent(ViewEvent.SwitchToParentPage, new object[] { false, true });
                    }
                    else
                    {
                        if (CurrentState.CurrentView == AppView.View_Menu)
                        {
                            ((ViewEventHandler)ViewEventHandler.GetInstance()).
                                SendViewEvent(ViewEvent.SwitchToParentPage, new object[] { false, false });
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Builds the gadget's launch AppControl from the current menu item and records that item
        /// ID; it returns false when the gadget of this type is not cached.
        /// </summary>
        public bool SendLaunchArgs(string uiName)
        {
            NUIGadget Gadget;

            if (!(Gadgets.TryGetValue(uiName, out Gadget)) || Gadget == null)
            {
                return false;
            }

            AppControl data = new AppControl();

            string mItemID = CurrentState.CurrentPageMenuID;
            SelectSpeakerType speakerType = CommonUtil.GetSelectSpeakerType(mItemID);
            mUGMenuID = mItemID;

            // The Bluetooth speaker list case sends only the Called_App entry plus launchby and
            // skips the item and menu argument lists.
            if (speakerType == SelectSpeakerType.BTSpeakerList)
            {
                FSLogger.Info("[SendMessage : Called_App: BluetoothSpeakerListGadget");
                data.ExtraData.Add("Called_App", "BluetoothSpeakerListGadget");
            }
            else
            {
                // With no current menu item ID neither list is read, and only launchby is sent.
                if (!string.IsNullOrEmpty(mItemID))
                {
                    foreach (KeyValuePair<string, string> each in (((DataProvider)DataProvider.GetInstance()).GetItemSettingsUIArgsList(mItemID)))
                    {
                        // The width entry is not forwarded to the gadget, and entries with an
                        // empty key or value are skipped.
                        if (each.Key != "width")
                        {
                            FSLogger.Info("[SendMessage : " + uiName + ", " + each.Key + ", " + each.Value + "]");
                            if (!string.IsNullOrEmpty(each.Key) && !string.IsNullOrEmpty(each.Value))
                            {
                                data.ExtraData.Add(each.Key, each.Value);
                            }
                        }
                    }

                    // Each menu argument has the form key::value and must split into exactly two
                    // non-empty parts; for example a::b::c gives three tokens and is skipped,
                    // while deeplinkReturn::enable is sent and also sets the deeplink return flag.
                    foreach (string each in MenuControl.GetInstance().GetUGArgsList(true))
                    {
                        string[] separatorArray = { "::" };
                        string[] tokens = each.Split(separatorArray, StringSplitOptions.None);
                        if (tokens.Length == 2)
                        {
                            if (!string.IsNullOrEmpty(tokens[0]) && !string.IsNullOrEmpty(tokens[1]))
                            {
                                data.ExtraData.Add(tokens[0], tokens[1]);
                                if (tokens[0] == "deeplinkReturn" && tokens[1] == "enable")
                                {
                                    CurrentState.CurrentUGDeeplinkReturn = true;
                                }
                            }
                        }
                    }
                }
            }

            // Added last in every case so the gadget can see it was launched by the menu.
            data.ExtraData.Add("launchby", "org.tizen.menu");
            NUIGadgetManager.SendAppControl(Gadget, data);

            return true;
        }
    }
}
