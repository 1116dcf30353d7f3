/*
 * Drives the network entry of the setting layer by turning the current network status into a
 * ResourceNetwork.UIType and rebuilding its single NetworkElement from it. The constructor fills
 * the status-to-UI map, builds the element and control, and publishes itself through GetInstance;
 * Run then hooks up Vconf, connection-manager, Wi-Fi, config and BPI notifications, and most of
 * them end in UpdateAllElements. The flagOnline field is shared by these paths: a finished GUI
 * show sets it to false, async online results flip it, and GetResourceType passes it to
 * NSNetworkUtil. A reconnect sets a connecting state with a 10 s timer; while that state is set, a
 * disconnected reading is shown as checking, and when the timer expires a still-disconnected
 * wireless link gets an error popup. Selecting the element while disconnected shows a no-network
 * popup instead of the base selection.
 */
using System;
using System.Collections.Generic;
using Tizen.Network.Connection;
using Tizen.Network.WiFi;
using Tizen.TV.Network.TVConnection;
using ConnectionManager = Tizen.Network.Connection.ConnectionManager;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.BPI.Library;
using static Tizen.TV.Service.CoBA.BPI.MessageBox;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Core.Util;
using Tizen.TV.System;
using static Tizen.TV.System.Vconf;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    /// <summary>
    /// Acts as config-int listener, BPI listener and timer handler, so lock-config changes, BPI GUI
    /// events and connecting-timer expiries all arrive on this one object.
    /// </summary>
    public sealed class CompSettingNetwork : CompSettingAcceleratorBase, IConfigIntListener, OnBPIListener, ITimer
    {
        //Class path
        public static readonly string CLASS_ID = "s/setting.layer.network";
        /// <summary>
        /// Milliseconds: 10 * 1000 = 10000, used as the period of the connecting-wait timer created
        /// in StartStopConnectingTimer.
        /// </summary>
        private static readonly uint TIMER_DELAY = (10) * 1000; // 10 Sec

        // time to stop over flow logic is on focus
        public static readonly uint FOCUS_TIMER_DELAY = (3) * 1000; //3 Sec

        //UI type
        private Dictionary<NSNetworkUtil.EStatus, ResourceNetwork.UIType> networkUiData = new Dictionary<NSNetworkUtil.EStatus, ResourceNetwork.UIType>();
        // AP Popup Flag
        private bool flagFocus = false;
        // Network online
        private bool flagOnline = true;
        //Is connecting state
        private bool m_bIsConnectingState = false;
        // Is connecting timer is active
        private CSTimer m_bConnectingWaitTimer = null;

        /// <summary>
        /// Set as the last step of the constructor, so GetInstance returns null until an instance
        /// is built and the most recently built one afterwards.
        /// </summary>
        private static CompSettingNetwork myObj = null;
        // Power Manager
        private FSPowerManager powerManager = new FSPowerManager();

        // Network Component Cache
        private CompSettingNetworkCache compCache = null;

        //Ignore Update
        private bool IgnoreUpdate = false;

        //No Network Popup OK / Cancel pressed handlers
        private void NoNetworkPopupConnectPressed()
        {
            // Bound to the first button of the no-network popup; it opens the network settings
            // through NetworkCommon.
            FSLogger.Error("[CobaNS]No Network Connect button pressed, Launch Network Settings");
            NetworkCommon.LaunchNetworkSetting();
        }

        /// <summary>
        /// Bound to the second popup button; it only logs.
        /// </summary>
        private void NoNetworkPopupCancelPressed()
        {
            FSLogger.Error("[CobaNS] No Network Cancel button pressed, Ignore Cancel button");
        }

        /// <summary>
        /// Arrives once Run has registered this object with BPIFactory; every event marks the saved
        /// Wi-Fi list for refresh and ends in UpdateEnableStatus, while only GUI_SHOW_FINISHED also
        /// resets the online flag and rebuilds.
        /// </summary>
        public void OnBPIEvent(BPIEvent e)
        {
            FSLogger.Error("[CobaNS]CompSettingNetwork OnBPIEvent");
            NSNetworkUtil.SavedWifiRefreshRequired(true);
            if (e == BPIEvent.GUI_SHOW_FINISHED)
            {
                FSLogger.Error("[CobaNS]GUI ShowFinished");
                // Forcing the flag to false makes the next online result with Result 0 differ from
                // it, so OnGetOnlineState rebuilds again once the check reports online.
                flagOnline = false;
                // Removing before adding keeps a single subscription however many times this event
                // repeats.
                NetworkAPIs.IsOnlineAsyncStateEventArgs -= OnGetOnlineState;
                NetworkAPIs.IsOnlineAsyncStateEventArgs += OnGetOnlineState;

                UpdateAllElements();
            }

            UpdateEnableStatus();
        }

        /// <summary>
        /// Button order matters: the first button opens network settings, the second only logs.
        /// </summary>
        private void ShowNoNetworkConnectionPopup()
        {
            List<Button> listButtons = new List<Button>()
            {
                new Button(text: ResourceNetwork.Text(ResourceNetwork.TextType.NEW_NETWORKS_MESSAGEBOX_CONNECT), selectHandler: NoNetworkPopupConnectPressed),
                new Button(text: ResourceNetwork.Text(ResourceNetwork.TextType.NEW_NETWORKS_MESSAGEBOX_CANCEL), selectHandler: NoNetworkPopupCancelPressed)
            };

            NetworkCommon.SendKPIDataToNWDaemon("no_network_connect_popup_shown_kpi");

            string title = ResourceNetwork.Text(ResourceNetwork.TextType.SETUP_NO_NETWORK_TITLE);
            string contents = ResourceNetwork.Text(ResourceNetwork.TextType.SETUP_NO_NETWORK_CONTENTS);

            // When COBABOX_SHOW_ADB reads 0, an app whose package name is read from
            // COBABOX_SHOW_ADB_PACKAGENAME is launched with entry_point=settings, in addition to
            // the popup shown below.
            int adb = 0;
            FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.COBABOX_SHOW_ADB, out adb);
            if (adb == 0)
            {
                Dictionary<string, string> args = new Dictionary<string, string>();

                args.Add("entry_point", "settings");
                String box_activity = "";
                FSConfigAdapter.GetInstance().GetConfigStr(FSConfigAdapter.StrKey.COBABOX_SHOW_ADB_PACKAGENAME, out box_activity);
                AppLauncher.LaunchApp(box_activity, args);
            }

            // Notify
            FSEventManager.Send<FSEventManager.Object>((FSEventManager.Object o) =>
            {
                // The box is built and shown inside the callback passed to FSEventManager.Send,
                // not directly in this method.
                var msgBox = new MessageBox(textOfTitle: "", textOfContents: contents, listOfButtons: listButtons);
                msgBox.Show();
            });
        }

        public static CompSettingNetwork GetInstance()
        {
            return myObj;
        }

        /// <summary>
        /// InitializeNetworkUiData must run before the NetworkElement is built, because
        /// GetResourceType looks statuses up in networkUiData; with an empty map every status would
        /// come out as INVALID.
        /// </summary>
        public CompSettingNetwork(Component parent, string instanceId) : base(parent, CLASS_ID, instanceId)
        {
            FSLogger.InfoC("[CobaNS] .ctor");
            InitializeNetworkUiData();
            Elements = new Element[]{
                new NetworkElement(this, GetResourceType())
            };
            CurrentElement = Elements[0];
            // The control gets its own newly created cache instance.
            m_control = new ComponentControl(this, new CompSettingNetworkCache());
            NetworkUpdater.GenerateData();
            UpdateEnable();
            myObj = this;
            FSLogger.Error("[CobaNS]CompSettingNetwork End");
        }

        public static Component Alloc(Component parent, string instanceId)
        {
            return new CompSettingNetwork(parent, instanceId);
        }

        /// <summary>
        /// Handlers are wired here and not in the constructor, so network, config and BPI events
        /// before Run do not rebuild this component.
        /// </summary>
        public override void Run(int syncCount = 0)
        {
            FSLogger.InfoC("[CobaNS] Run syncCount: %d1", syncCount);
            base.Run(syncCount);

            // Rebuilds on every change of the Wi-Fi enabled key; RegisterUpdateHandler adds a
            // second callback for the same key, which only logs.
            Vconf.NotifyKeyChanged("db/wifi/enabled", WifiStatusChanged);

            RegisterUpdateHandler();
            BPIFactory.GetInstance().RegisterEvent(this);
        }

        #region OnSelected

        /// <summary>
        /// Status is read fresh; only Disconnected diverts to the popup and skips the base
        /// selection, and every other status, Checking included, goes to the base.
        /// </summary>
        public override void OnSelected(Element element)
        {
            bool bIsCached = false;
            var networkStatus = NSNetworkUtil.CurrentNetworkStatus(bIsCached);
            FSLogger.Error("[CobaNS]Network Mode: " + networkStatus);

            if (networkStatus == NSNetworkUtil.EStatus.Disconnected)
            {
                ShowNoNetworkConnectionPopup();
            }
            else
            {
                base.OnSelected(element);
            }
        }

        #endregion OnSelected

        /// <summary>
        /// Goes through UpdateAllElements, so nothing is rebuilt while the device is in standby.
        /// </summary>
        public void RefreshElements()
        {
            UpdateAllElements();
        }

        /// <summary>
        /// Vconf callback; the native node and user-data pointers are only logged, and any change
        /// triggers a full rebuild.
        /// </summary>
        void WifiStatusChanged(IntPtr node, IntPtr userData)
        {
            FSLogger.InfoC("[CobaNS] node: %s1, userData: %s2", node.ToString(), userData.ToString());
            UpdateAllElements();
        }

        /// <summary>
        /// Same shape as WifiStatusChanged: logs the pointers and rebuilds.
        /// </summary>
        void DisconnectedStatusChanged(IntPtr node, IntPtr userData)
        {
            FSLogger.InfoC("[CobaNS] node: %s1, userData: %s2", node.ToString(), userData.ToString());
            UpdateAllElements();
        }

        /// <summary>
        /// Same shape as WifiStatusChanged: logs the pointers and rebuilds.
        /// </summary>
        void ListOfAPChanged(IntPtr node, IntPtr userData)
        {
            FSLogger.InfoC("[CobaNS] node: %s1, userData: %s2", node.ToString(), userData.ToString());
            UpdateAllElements();
        }

        #region Register Update Handler

        /// <summary>
        /// All seven connection and Wi-Fi events go to one callback; if a subscription throws, for
        /// example NotSupportedException on a device without the feature, the remaining ones in the
        /// try block are skipped, but the config and Vconf registrations after it still run.
        /// </summary>
        private void RegisterUpdateHandler()
        {
            FSLogger.Error("[CobaNS]RegisterUpdateHandler start");
            try
            {
                ConnectionManager.ConnectionTypeChanged += OnConnectionChangedCallback;
                ConnectionManager.EthernetCableStateChanged += OnConnectionChangedCallback;
                ConnectionManager.IPAddressChanged += OnConnectionChangedCallback;
                ConnectionManager.ProxyAddressChanged += OnConnectionChangedCallback;

                WiFiManager.ConnectionStateChanged += OnConnectionChangedCallback;
                WiFiManager.DeviceStateChanged += OnConnectionChangedCallback;
                WiFiManager.RssiLevelChanged += OnConnectionChangedCallback;
            }
            catch (NotSupportedException e)
            {
                FSLogger.Error("[CobaNS]System Not Supported: " + e.Message);
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }
            //RegisterEnableHandler
            FSConfigAdapter.GetInstance().RegisterConfigIntChanged(FSConfigAdapter.IntKey.SPLITED_COBABOX_IS_SET_LOCK, this);
            Vconf.NotifyKeyChanged("db/wifi/enabled", WiFiStatusChanged);
            FSLogger.Debug("[CobaNS]RegisterUpdateHandler end");
        }

        /// <summary>
        /// Ignored while NetworkCommon reports the AP list as clicked, so connection churn from
        /// that list does not rebuild this element.
        /// </summary>
        void OnConnectionChangedCallback(object sender, EventArgs e)
        {
            FSLogger.Error("[CobaNS]OnConnectionChangedCallback start");
            if (!NetworkCommon.IsAPListClicked())
            {
                UpdateCurrentItemWithRecheckOnlineState();
            }
        }

        /// <summary>
        /// Result 0 means online; only a change rebuilds, e.g. flag false and Result 0 sets it true
        /// and rebuilds, and a second Result 0 does nothing.
        /// </summary>
        void OnGetOnlineState(object sender, IsOnlineAsyncStateChangedEventArgs e)
        {
            bool online = e.Result == 0;
            FSLogger.Error($"[CobaNS]OnGetOnlinState: {e.Result}, 0 is online");
            if (flagOnline != online)
            {
                flagOnline = online;
                UpdateAllElements();
                UpdateEnableStatus();
            }
        }

        /// <summary>
        /// Returns the cached flag, which starts true and is updated by OnBPIEvent and
        /// OnGetOnlineState; it does not run a new check.
        /// </summary>
        public bool IsOnline()
        {
            return flagOnline;
        }

        /// <summary>
        /// Rebuilds first, then re-subscribes for online results only when NSNetworkUtil reports a
        /// connection but the flag still says offline, so a later online result can flip it back.
        /// </summary>
        private void UpdateCurrentItemWithRecheckOnlineState()
        {
            FSLogger.Error($"[CobaNS]UpdateCurrentItemWithRecheckOnlineState flagOnline: {flagOnline}");
            UpdateAllElements();

            if (NSNetworkUtil.FlagNetworkConnected() && !flagOnline)
            {
                NetworkAPIs.IsOnlineAsyncStateEventArgs -= OnGetOnlineState;
                NetworkAPIs.IsOnlineAsyncStateEventArgs += OnGetOnlineState;
            }
        }

        #endregion Register Handler

        #region Unregister Update Handler

        /// <summary>
        /// Mirrors RegisterUpdateHandler for the seven events and the config listener; the Vconf
        /// key notifications added in Run and RegisterUpdateHandler are not removed here.
        /// </summary>
        private void UnregisterUpdateHandler()
        {
            FSLogger.Debug("[CobaNS]UnregisterUpdateHandler start");
            try
            {
                ConnectionManager.ConnectionTypeChanged -= OnConnectionChangedCallback;
                ConnectionManager.EthernetCableStateChanged -= OnConnectionChangedCallback;
                ConnectionManager.IPAddressChanged -= OnConnectionChangedCallback;
                ConnectionManager.ProxyAddressChanged -= OnConnectionChangedCallback;

                WiFiManager.ConnectionStateChanged -= OnConnectionChangedCallback;
                WiFiManager.DeviceStateChanged -= OnConnectionChangedCallback;
                WiFiManager.RssiLevelChanged -= OnConnectionChangedCallback;
            }
            catch (NotSupportedException e)
            {
                FSLogger.Error("[CobaNS]System Not Supported: " + e.Message);
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }
            FSConfigAdapter.GetInstance().UnregisterConfigIntChanged(FSConfigAdapter.IntKey.SPLITED_COBABOX_IS_SET_LOCK, this);
            FSLogger.Debug("[CobaNS]UnregisterUpdateHandler end");
        }

        #endregion Unregister Handler

        #region Callback function

        /// <summary>
        /// Only logs; the rebuild on the Wi-Fi enabled key comes from WifiStatusChanged, registered
        /// in Run.
        /// </summary>
        void WiFiStatusChanged(IntPtr node, IntPtr userData)
        {
            FSLogger.Debug("[CobaNS]WiFiStatusChanged");
        }

        /// <summary>
        /// Uses the system-settings callback signature and rebuilds all elements.
        /// </summary>
        void OnSPDIFChanged(Tizen.TV.System.Information.SystemSettingsKey key, IntPtr userData)
        {
            FSLogger.Debug("[CobaNS]OnSPDIFChanged");
            UpdateAllElements();
        }

        #endregion Callback function

        /// <summary>
        /// Called for the lock key registered in RegisterUpdateHandler; the value is only logged
        /// before UpdateEnableStatus.
        /// </summary>
        public void OnChange(FSConfigAdapter.IntKey key, int changedValue)
        {
            FSLogger.Debug("[CobaNS]OnCommonConfigChanged key : %s1 /changedValue: %d1", FSLogger.GetEnumName(key), changedValue.ToString());
            UpdateEnableStatus();
        }

        /// <summary>
        /// True restarts the 10 s wait from the start even if one is already running; false cancels
        /// it and drops the timer.
        /// </summary>
        public void SetConnectingUIState(bool bStart)
        {
            FSLogger.Error("[CobaNS] bStart = " + bStart);
            m_bIsConnectingState = bStart;

            //Start the 10sec connecting wait timer if reconnect is taking long time
            if (m_bIsConnectingState)
            {
                StartStopConnectingTimer(true);
            }
            else
            {
                StartStopConnectingTimer(false);
            }
        }

        /// <summary>
        /// On start, the timer is created and bound to this ITimer once, and an existing one is
        /// stopped first so the countdown starts again from 10 s; on stop, the reference is cleared
        /// so the next start creates a new timer.
        /// </summary>
        public void StartStopConnectingTimer(bool bStart)
        {
            if (bStart)
            {
                if (null == m_bConnectingWaitTimer)
                {
                    m_bConnectingWaitTimer = BPIFactory.GetInstance().GetLibrary().GetTimer(TIMER_DELAY);
                    m_bConnectingWaitTimer.SetHandler(this);
                }
                else
                {
                    m_bConnectingWaitTimer.Stop(true);
                }
                m_bConnectingWaitTimer.Start();
            }
            else
            {
                if (null != m_bConnectingWaitTimer)
                {
                    m_bConnectingWaitTimer.Stop(true);
                    m_bConnectingWaitTimer = null;
                }
            }
        }

        #region Updates

        /// <summary>
        /// Reached from OnBPIEvent, OnGetOnlineState and OnChange(IntKey, int), so those paths
        /// change no enable state.
        /// </summary>
        public void UpdateEnableStatus()
        {
            //Do not disable , otherwise some times based on drive testing on LED we may see Enable saved wi-fi not being focused , as well pin input not dismissed
        }

        /// <summary>
        /// Clearing the connecting state before the rebuild matters: otherwise GetResourceType
        /// would keep turning Disconnected into Checking, and the second GetResourceType call below
        /// could never return WIRELESS_DISCONNECTED to trigger the error popup.
        /// </summary>
        public bool OnTimer()
        {
            FSLogger.Error("[CobaNS] OnTimer event expired");
            if (m_bIsConnectingState)
            {
                SetConnectingUIState(false);
                UpdateAllElements();
                bool bIsWirelessNw = NetworkCommon.IsWirelessNetwork();

                if (bIsWirelessNw)
                {
                    ResourceNetwork.UIType uIType = GetResourceType();
                    if (uIType == ResourceNetwork.UIType.WIRELESS_DISCONNECTED)
                    {
                        //Show Error Popup
                        NetworkCommon.ShowNetworkErrorPopup();
                    }
                }
            }
            return false;
        }

        #region IConfigStrListener

        /// <summary>
        /// Only logs the key and value.
        /// </summary>
        public void OnChange(FSConfigAdapter.StrKey key, String changedValue)
        {
            FSLogger.Debug("[CobaNS]OnCommonConfigChanged key : %s1 /changedValue: %s2", FSLogger.GetEnumName(key), changedValue.ToString());
        }

        #endregion IConfigStrListener

        /// <summary>
        /// In standby the rebuild is skipped entirely, so any change seen then is picked up only by
        /// a later update.
        /// </summary>
        private void UpdateAllElements()
        {
            FSLogger.Debug("[CobaNS]UpdateAllElements");
            if (IsStandByMode())
            {
                FSLogger.Debug("[CobaNS]Skip update stand by powerstate");
                return;
            }
            UpdataAllInformation();
        }

        /// <summary>
        /// Each call replaces Elements with a new single NetworkElement, then runs UpdateEnable,
        /// ReloadChild and UpdateAll in that order; the status read at the top is only logged, and
        /// CheckTime is disposed when the block ends, even on an exception.
        /// </summary>
        private void UpdataAllInformation(bool forceUpdate = false)
        {
            using (var time = new CheckTime("UpdataAllInformation"))
            {
                bool bIsCached = false;
                var networkStatus = NSNetworkUtil.CurrentNetworkStatus(bIsCached);
                FSLogger.Error("[CobaNS]Network Mode: " + networkStatus);

                Elements = new Element[]{
                    new NetworkElement(this,GetResourceType())
                };
                CurrentElement = Elements[0];
                UpdateEnable();
                FSLogger.Error("[CobaNS]Reload Child");
                ReloadChild();
                FSLogger.Error("[CobaNS]UpdateAll");
                UpdateAll();
            }
        }

        /// <summary>
        /// Unlike RefreshElements, this skips the standby check and rebuilds at once.
        /// </summary>
        public void ReloadChildAndUpdate()
        {
            UpdataAllInformation();
        }

        #endregion Updates

        #region Network State

        /// <summary>
        /// Wireless with Wi-Fi off returns WIRELESS_OFF before any status query; otherwise the
        /// status is read with flagOnline, adjusted by the connecting state or a gateway check, and
        /// mapped through networkUiData. Reading any status other than Disconnected while
        /// connecting also stops the timer and sends a KPI, so each call can change state.
        /// </summary>
        private ResourceNetwork.UIType GetResourceType()
        {
            FSLogger.Error("[CobaNS]GetResourceType Start");
            if (NetworkCommon.IsWirelessNetwork() && !NetworkCommon.IsWiFiON())
            {
                FSLogger.Error("[CobaNS]GetResourceType End" + ResourceNetwork.UIType.WIRELESS_OFF.ToString());
                return ResourceNetwork.UIType.WIRELESS_OFF;
            }
            var status = NSNetworkUtil.CurrentNetworkStatus(flagOnline);
            FSLogger.Error("[CobaNS]Network Mode: " + status);

            //Handling Connecting UI handling in case of Reconnect
            if (m_bIsConnectingState)
            {
                //If not connected , do not reset the connecting flag and ignore disconnect state
                if (status == NSNetworkUtil.EStatus.Disconnected)
                {
                    FSLogger.Error("[CobaNS]In connecting state,set disconnected as checking");
                    // Checking maps to INVALID, so during a reconnect a disconnected reading is
                    // shown as INVALID rather than WIRELESS_DISCONNECTED until the timer expires.
                    status = NSNetworkUtil.EStatus.Checking;
                }
                else
                {
                    //Connected , Stop connecting wait Timer as well and set connecting flag to false
                    FSLogger.Error("[CobaNS] Set Connecting false");
                    SetConnectingUIState(false);

                    //Send KPI data to NW as, reconnection successful
                    NetworkCommon.SendKPIDataToNWDaemon("wifi_reconnection_kpi");
                }
            }
            else
            {
                // Outside a reconnect, cellular-no-access passes through unchanged; only wired
                // connections get the gateway check below.
                if (status == NSNetworkUtil.EStatus.CellularConnectedNoAccess)
                {
                    status = NSNetworkUtil.EStatus.CellularConnectedNoAccess;
                }
                else if (status == NSNetworkUtil.EStatus.WireConnected)
                {
                    //Check default gateway
                    bool isDefaultGateway = false;
                    try
                    {
                        // Example: WireConnected with no default gateway, or any exception from
                        // this check, becomes WireConnectedNoAccess and so
                        // WIRE_STRONG_CONNECTED_NO_ACCESS.
                        NetworkProfileAPIs.ConnProfileCheckDefaultGateway(ref isDefaultGateway);
                        FSLogger.Error("[CobaNS]Default Gateway Check: " + isDefaultGateway);
                        if (isDefaultGateway == false)
                        {
                            status = NSNetworkUtil.EStatus.WireConnectedNoAccess;
                        }
                    }
                    catch (InvalidOperationException e)
                    {
                        FSLogger.Error("[CobaNS]InvalidOperationException means no signal: " + e.Message);
                        status = NSNetworkUtil.EStatus.WireConnectedNoAccess;
                    }
                    catch (NotSupportedException e)
                    {
                        FSLogger.Error("[CobaNS] System Not Supported: " + e.Message);
                        status = NSNetworkUtil.EStatus.WireConnectedNoAccess;
                    }
                    catch (Exception e)
                    {
                        FSLogger.Exception(e);
                        status = NSNetworkUtil.EStatus.WireConnectedNoAccess;
                    }
                }
            }

            ResourceNetwork.UIType uIResult;
            // Any status without an entry in the map falls back to INVALID, the same result as
            // Checking.
            if (networkUiData.ContainsKey(status))
            {
                uIResult = networkUiData[status];
            }
            else
            {
                FSLogger.Debug("[CobaNS]Wrong Network Mode: " + status);
                uIResult = ResourceNetwork.UIType.INVALID;
            }

            FSLogger.Error("[CobaNS]GetResourceType End" + uIResult.ToString());
            return uIResult;
        }

        /// <summary>
        /// Dictionary.Add throws on a duplicate key, so this must run only once per instance, which
        /// the constructor does; Disconnected maps to WIRELESS_DISCONNECTED whatever the link type,
        /// and that is the value OnTimer tests for.
        /// </summary>
        private void InitializeNetworkUiData()
        {
            networkUiData.Add(NSNetworkUtil.EStatus.Checking, ResourceNetwork.UIType.INVALID);
            networkUiData.Add(NSNetworkUtil.EStatus.WireConnected, ResourceNetwork.UIType.WIRE_STRONG_CONNECTED);
            networkUiData.Add(NSNetworkUtil.EStatus.WireConnectedNoAccess, ResourceNetwork.UIType.WIRE_STRONG_CONNECTED_NO_ACCESS);
            networkUiData.Add(NSNetworkUtil.EStatus.CellularConnected, ResourceNetwork.UIType.CELLULAR_CONNECTED);
            networkUiData.Add(NSNetworkUtil.EStatus.CellularConnectedNoAccess, ResourceNetwork.UIType.CELLULAR_CONNECTED_NO_ACCESS);
            networkUiData.Add(NSNetworkUtil.EStatus.Disconnected, ResourceNetwork.UIType.WIRELESS_DISCONNECTED);
            networkUiData.Add(NSNetworkUtil.EStatus.WifiVeryWeakConnected, ResourceNetwork.UIType.WIRELESS_VERY_WEAK_CONNECTED);
            networkUiData.Add(NSNetworkUtil.EStatus.WifiWeakConnected, ResourceNetwork.UIType.WIRELESS_WEAK_CONNECTED);
            networkUiData.Add(NSNetworkUtil.EStatus.WifiMediumConnected, ResourceNetwork.UIType.WIRELESS_MEDIUM_CONNECTED);
            networkUiData.Add(NSNetworkUtil.EStatus.WifiStrongConnected, ResourceNetwork.UIType.WIRELESS_STRONG_CONNECTED);
            networkUiData.Add(NSNetworkUtil.EStatus.WifiVeryStrongConnected, ResourceNetwork.UIType.WIRELESS_VERY_STRONG_CONNECTED);
            networkUiData.Add(NSNetworkUtil.EStatus.WifiNoSignal, ResourceNetwork.UIType.WIRELESS_NO_SIGNAL);
            networkUiData.Add(NSNetworkUtil.EStatus.WifiVeryWeakNoAccess, ResourceNetwork.UIType.WIRELESS_VERY_WEAK_NO_ACCESS);
            networkUiData.Add(NSNetworkUtil.EStatus.WifiWeakNoAccess, ResourceNetwork.UIType.WIRELESS_WEAK_NO_ACCESS);
            networkUiData.Add(NSNetworkUtil.EStatus.WifiMediumNoAccess, ResourceNetwork.UIType.WIRELESS_MEDIUM_NO_ACCESS);
            networkUiData.Add(NSNetworkUtil.EStatus.WifiStrongNoAccess, ResourceNetwork.UIType.WIRELESS_STRONG_NO_ACCESS);
            networkUiData.Add(NSNetworkUtil.EStatus.WifiVeryStrongNoAccess, ResourceNetwork.UIType.WIRELESS_VERY_STRONG_NO_ACCESS);
        }

        #endregion Network State
    }
}
