/*
 * Drives a Wi-Fi connection attempt to a named access point and reports its outcome to the
 * settings UI. StartConnection records the target name and frequency, marks that name as the
 * pending AP in NetworkCommon, subscribes to WiFiManager connection-state events and launches
 * ConnectAPInternal without awaiting it. That method first tries a multi-scan at the stored
 * frequency and, if FoundResult stays false, falls back to a scan by name in ConnectAP. The state
 * callback compares each event's ESSID with the pending name to clear it, unsubscribe, refresh the
 * component and, on Disconnected or Failure, show the failure toast.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Collections.Concurrent;
using System.Globalization;
using System.Linq;
using System.Collections;
using Tizen.Network.WiFi;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Network.TVConnection;
using Tizen.TV.System;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    public class SavedAPConenction
    {
        public static readonly string CLASS_ID = "s/setting.layer.SavedAP";

        /// <summary>
        /// Parsed with the invariant culture, so it yields 6000 on any locale; every failure toast
        /// is shown with this value.
        /// </summary>
        public static uint ToastTimeOut = uint.Parse("6000", NumberStyles.Any, CultureInfo.InvariantCulture);

        private string deviceName;

        private string APName = "";

        private string name = "";

        /// <summary>
        /// Stays -1 until StartConnection stores the caller's frequency, which
        /// ScanAndConnectSpecificAP then passes to StartMultiScan.
        /// </summary>
        private int Frequency = -1;

        /// <summary>
        /// Set only when the multi-scan sees the target ESSID; ConnectAPInternal reads it after
        /// that scan to decide whether to run the fallback scan by name.
        /// </summary>
        private bool FoundResult = false;

        private bool m_bIsConnectingState = false;

        private bool flagOnline = true;

        private bool key_blocked = false;

        /// <summary>
        /// Shared by all instances and overwritten by each scan, so it only holds the result of the
        /// most recent scan.
        /// </summary>
        private static IEnumerable<Tizen.Network.WiFi.WiFiAP> staticAPlist = null;

        /// <summary>
        /// Shared instance through which callers start a connection and receive its state events.
        /// </summary>
        public static SavedAPConenction Instance = new SavedAPConenction();

        public void StartConnection(String AP, int freq)
        {
            FSLogger.Info("StartConnection");
            FoundResult = false;
            m_bIsConnectingState = false;
            // APName is read later by ConnectAPInternal, and the same value is stored in
            // NetworkCommon so the callback can match events to this attempt.
            APName = AP;
            Frequency = freq;
            NetworkCommon.SetConnectingAP(APName);
            // The handler is attached before the connect starts, so state events raised by this
            // attempt are not missed.
            RegisterLocalConnectionCB();
            FSLogger.Error("[CobaNS]Before connect");
            // ConnectAPInternal is async void, so control returns here at its first await; the
            // following log runs before the scan or connection has finished.
            ConnectAPInternal();
            FSLogger.Error("[CobaNS]After connect");
        }

        #region CallBackRegister
        /*Handles to destroy the handle for service provices*/
        public void DeRegisterLocalConnectionCB()
        {
            FSLogger.Debug("[CobaNS]UnregisterUpdateHandler start");
            try
            {
                // Called on success, on failure and from the toast path, so the handler can be
                // detached more than once in a single attempt.
                Tizen.Network.WiFi.WiFiManager.ConnectionStateChanged -= OnConnectionChangedCallback;
            }
            catch (NotSupportedException e)
            {
                FSLogger.Error("[CobaNS]System Not Supported: " + e.Message);
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }
            FSLogger.Debug("[CobaNS]UnregisterUpdateHandler end");
        }

        /*Hanldles to create the handle for service provices*/
        private void RegisterLocalConnectionCB()
        {        
            FSLogger.Debug("[CobaNS]RegisterUpdateHandler start");
            try
            {
                // Removing before adding keeps a single subscription when StartConnection runs
                // again before an earlier attempt has ended.
                Tizen.Network.WiFi.WiFiManager.ConnectionStateChanged -= OnConnectionChangedCallback;
                Tizen.Network.WiFi.WiFiManager.ConnectionStateChanged += OnConnectionChangedCallback;
            }
            catch (NotSupportedException e)
            {
                FSLogger.Error("[CobaNS]System Not Supported: " + e.Message);
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }
            FSLogger.Error("[CobaNS]RegisterUpdateHandler end");
        }

        /// <summary>
        /// Only asks the network settings component to refresh through UpdateAll; no field of this
        /// class is changed here.
        /// </summary>
        private void ResetConnectingState()
        {
            FSLogger.Error("[CobaNS] ResetConnectingState Start");
            CompSettingNetwork.GetInstance().UpdateAll();
            FSLogger.Error("[CobaNS] ResetConnectingState End");
        }

        public void ShowConnectionFailedPopup()
        {
            FSLogger.Error("[CobaNS]ShowConnectionFailedPopup");
            // The handler and the pending name are cleared before the toast, so later events are
            // not treated as this attempt's outcome.
            DeRegisterLocalConnectionCB();
            NetworkCommon.SetConnectingAP("");
            BPIFactory.GetInstance().ShowToastPopup(new ToastPopup(ResourceSettingHelper.Text("TV_SID_CARE_UNABLE_CONNECT_NW_NW_SETTINGS_AGAIN"), ToastPopup.Type.NORMAL, ToastPopup.Position.BOTTOM_LEFT, ToastTimeOut));
        }

        

        private void OnConnectionChangedCallback(object sender, global::System.EventArgs e)
        {
            FSLogger.Error("[CobaNS]OnConnectionChangedCallback start");
            // The handler expects WiFi ConnectionStateChangedEventArgs; the cast assumes the event
            // always supplies that type.
            Tizen.Network.WiFi.ConnectionStateChangedEventArgs eArgs = (Tizen.Network.WiFi.ConnectionStateChangedEventArgs)e;
            Tizen.Network.WiFi.WiFiConnectionState state = eArgs.State;
            Tizen.Network.WiFi.WiFiAP ap = eArgs.AP;
            // Stays empty when the event carries no AP, so such events can only match an empty
            // pending name.
            string curAPName = "";
            if (ap != null)
            {
                curAPName = ap.NetworkInformation.Essid;
            }
            FSLogger.Error($"[CobaNS]State: {state}, APName : {curAPName}");
            string pConnectingAPName = NetworkCommon.GetConnectingAP();
            FSLogger.Error("[CobaNS]pConnectingAPName: " + pConnectingAPName);

            // Association and Configuration are intermediate states, so only other states end the
            // attempt, and only for the AP that is still pending; an empty pending name means no
            // attempt is in progress.
            if (((state != Tizen.Network.WiFi.WiFiConnectionState.Association) &&
                    (state != Tizen.Network.WiFi.WiFiConnectionState.Configuration)) &&
                    pConnectingAPName != "" && pConnectingAPName == curAPName)
            {
                FSLogger.Error("[CobaNS]ResetConnectingAP");
                NetworkCommon.SetConnectingAP("");
                NSNetworkUtil.SetConnectedAPName();
                DeRegisterLocalConnectionCB();
                CompSettingNetwork.GetInstance().UpdateElements();

                // Disconnected or Failure for the pending AP ends in the toast; the early return
                // skips the later blocks, which would otherwise refresh the UI again.
                if (state == Tizen.Network.WiFi.WiFiConnectionState.Disconnected
                        || state == Tizen.Network.WiFi.WiFiConnectionState.Failure)
                {
                    ResetConnectingState();
                    ShowConnectionFailedPopup();
                    return;
                }
            }

            // Uses the pending name read at the start of the callback. When no AP is pending and
            // the event carries none, both names are empty and this still matches.
            if (state == Tizen.Network.WiFi.WiFiConnectionState.Configuration && pConnectingAPName == curAPName)
            {
                FSLogger.Error("[CobaNS]Current AP Configuration Case");
                NSNetworkUtil.SetConnectedAPName();
            }

            // A drop or failure of a different AP, such as the one in use before the switch,
            // resets the stored connected name without showing the toast.
            if ((state == Tizen.Network.WiFi.WiFiConnectionState.Disconnected
                    || state == Tizen.Network.WiFi.WiFiConnectionState.Failure)
                    && pConnectingAPName != curAPName)
            {
                FSLogger.Error("[CobaNS]Previous AP Disconnected or failure Case");
                NSNetworkUtil.ReSetConnectedAPName();
                ResetConnectingState();
            }
            // Example: a Connected event for pending "HomeNet" first clears the pending name and
            // calls UpdateElements in the block above, skips the two blocks before this one, then
            // reaches this call, which triggers UpdateAll as well.
            if ((state != Tizen.Network.WiFi.WiFiConnectionState.Failure)
                    && (state != Tizen.Network.WiFi.WiFiConnectionState.Disconnected))
            {
                FSLogger.Error("[CobaNS]Going To UpdateCurrentItemWithRecheckOnlineState");
                UpdateCurrentItemWithRecheckOnlineState();
            }
        }

        /// <summary>
        /// Logs the current online flag and then performs the same refresh as ResetConnectingState;
        /// flagOnline itself is not rechecked here.
        /// </summary>
        private void UpdateCurrentItemWithRecheckOnlineState()
        {
            FSLogger.Error($"[CobaNS]UpdateCurrentItemWithRecheckOnlineState flagOnline: {flagOnline}");
            ResetConnectingState();
        }

        private void OnGetOnlineState(object sender, IsOnlineAsyncStateChangedEventArgs e)
        {

            // A result of 0 means online; any other value is stored as offline in flagOnline.
            var onlineResult = e.Result == 0 ? true : false;
            FSLogger.Error($"[CobaNS]OnGetOnlinState: {e.Result}, 0 is online");
            if (flagOnline != onlineResult)
                flagOnline = onlineResult;

            var status = NSNetworkUtil.CurrentNetworkStatus(flagOnline);
            ResetConnectingState();
        }

        #endregion

        #region DoConnection

        /*Function to connect to specific AP*/
        public async Task ScanAndConnectSpecificAP(string WiFiName)
        {
            try
            {
                bool bIsAPFound = false;
                Tizen.Network.WiFi.WiFiAP foundItem = null;

                FSLogger.Info($"[CobaNS] Handle Created, connection for " + WiFiName + "Frequency" + Frequency.ToString());
                // Scans only the frequency stored by StartConnection and needs the specific handle
                // that ConnectAPInternal creates before this call.
                await Tizen.Network.WiFi.WiFiManager.StartMultiScan(Frequency);
                FSLogger.Info($"[CobaNS] SpecificScan", "Scanned");
                staticAPlist = Tizen.Network.WiFi.WiFiManager.GetFoundAPs();
                foreach (Tizen.Network.WiFi.WiFiAP item in staticAPlist)
                {
                    FSLogger.Info($"[CobaNS] AP  Essid:-" + item.NetworkInformation.Essid.ToString());
                    // Exact, case-sensitive ESSID comparison; the first match in scan order is
                    // used and the loop stops there.
                    if (item.NetworkInformation.Essid.ToString() == WiFiName)
                    {
                        bIsAPFound = true;
                        FSLogger.Info($"[CobaNS] Connect to " + item.NetworkInformation.Essid.ToString());
                        foundItem = item;
                        // Set when the network is seen, before ConnectAsync; if the connect call
                        // then throws, the catch clears it so ConnectAPInternal falls back.
                        FoundResult = true;
                        FSLogger.Info($"[CobaNS] TUnit.NetworkTC", "Connected");
                        break;
                    }
                }

                // If no ESSID matches and nothing throws, this method neither connects nor shows a
                // toast; ConnectAPInternal falls back to ConnectAP.
                if (bIsAPFound)
                {
                    await foundItem.ConnectAsync();
                    FSLogger.Info($"[CobaNS] SpecificAP", "Connected");
                }

            }
            catch (Exception e)
            {
                // On an exception the toast is shown here and FoundResult is cleared, so the
                // named scan still runs and clears the pending connection if it fails too.
                FSLogger.Error("[CobaNS] Exception occured" + e?.ToString());
                FoundResult = false;
                ShowConnectionFailedPopup();
                CompSettingNetwork.GetInstance().UpdateAll();
            }
        }

        /*Function to connect any AP with or without password*/
        public async Task ConnectAP(string WiFiName, string pass)
        {
            try
            {
                bool bIsAPFound = false;
                FSLogger.Info($"[CobaNS] Going to connect :- " + WiFiName);
                // A scan by network name, which can find an AP the single-frequency scan missed.
                await Tizen.Network.WiFi.WiFiManager.ScanSpecificAPAsync(WiFiName);
                FSLogger.Info($"[CobaNS] ScanAsync", "Scanned");
                staticAPlist = Tizen.Network.WiFi.WiFiManager.GetFoundSpecificAPs();
                FSLogger.Info($"[CobaNS] GetFoundAPs", "Found");

                Tizen.Network.WiFi.WiFiAP foundItem = null;

                foreach (Tizen.Network.WiFi.WiFiAP item in staticAPlist)
                {
                    FSLogger.Info($"[CobaNS] AP  Essid:-" + item.NetworkInformation.Essid.ToString());
                    if (item.NetworkInformation.Essid.ToString() == WiFiName)
                    {
                        bIsAPFound = true;
                        FSLogger.Info($"[CobaNS] Connect to " + item.NetworkInformation.Essid);
                        foundItem = item;
                        FSLogger.Info($"[CobaNS] TUnit.NetworkTC", "Connected");
                        break;
                    }
                }

                if (bIsAPFound)
                {
                    await foundItem.ConnectAsync();
                    FSLogger.Info($"[CobaNS] TUnit.NetworkTC", "Connected");
                    // Set only after ConnectAsync returns; if it throws, the catch below runs the
                    // failure path instead.
                    FoundResult = true;
                }
                else
                {
                    // Not finding the name ends the attempt without any state event, so the
                    // pending name, the handler and the UI are reset here and the toast is shown
                    // directly.
                    NetworkCommon.SetConnectingAP("");
                    DeRegisterLocalConnectionCB();
                    ResetConnectingState();
                    ShowConnectionFailedPopup();
                }
            }
            catch (Exception e)
            {
                FSLogger.Error("[CobaNS] Exception occured" + e?.ToString());
                NetworkCommon.SetConnectingAP("");
                DeRegisterLocalConnectionCB();
                ResetConnectingState();
                ShowConnectionFailedPopup();
            }
        }

        /// <summary>
        /// Runs the two strategies in order: the multi-scan on the specific handle, then the scan
        /// by name if the first did not see the AP.
        /// </summary>
        public async void ConnectAPInternal()
        {
            FoundResult = false;
            Tizen.Network.WiFi.WiFiManager.CreateSpecificHandle();
            await ScanAndConnectSpecificAP(APName);
            // ScanAndConnectSpecificAP catches its own exceptions, so the handle is destroyed even
            // when that scan or the connect fails.
            Tizen.Network.WiFi.WiFiManager.DestroySpecificHandle();


            if (false == FoundResult)
            {
                await ConnectAP(APName, "");
            }
        }
        #endregion

    }
}
