/*
 * Represents one saved Wi-Fi access point as a settings menu row and runs the connection attempt
 * that starts when the row is selected. OnSelected records the AP as the connecting AP in
 * NetworkCommon, subscribes to WiFiManager connection-state events, and refreshes the parent
 * NetworkElement so the row's Update shows it as Connecting. ConnectAPInternal then tries a
 * frequency-limited scan-and-connect, and falls back to a scan for that one name.
 * OnConnectionChangedCallback clears the connecting marker, updates the connected-AP name and
 * unsubscribes when the attempt ends. ConnTimer ends a pending attempt the same way from a timer.
 */
namespace Tizen.Tv.App.CoBA.Components.Setting
{
  using global::System;
  using global::System.Collections.Generic;
  using global::System.Diagnostics;
  using global::System.Globalization;
  using global::System.Threading;
  using Newtonsoft.Json.Linq;
  using Tizen.Network.Connection;
  using Tizen.Network.WiFi;
  using Tizen.TV.Network.TVConnection;
  using Tizen.TV.Service.CoBA.BPI;
  using Tizen.TV.Service.CoBA.BPI.Library;
  using ITimer = Tizen.TV.Service.CoBA.BPI.Library.ITimer;
  using Tizen.TV.Service.CoBA.Common;
  using Tizen.TV.Service.CoBA.Core;

  /// <summary>
  /// Class for Common menu item
  /// </summary>
  public sealed class SavedAPListMenuItem : CommonMenuItem
  {
    /// <summary>
    /// Variable of type Element
    /// </summary>
    public Element parent;
    /// <summary>
    /// Holds the AP name, which is used as the row ID, as the Title and as the ESSID matched during
    /// scans.
    /// </summary>
    private string name = "";
    /// <summary>
    /// Frequency passed to StartMultiScan; the constructor always replaces the -1 default.
    /// </summary>
    private int Frequency = -1;
    /// <summary>
    /// Set by ScanAndConnectSpecificAP when a matching ESSID is found; ConnectAPInternal reads it
    /// to decide whether to fall back to ConnectAP.
    /// </summary>
    private bool FoundResult = false;
    private bool m_bIsConnectingState = false;

    /// <summary>
    /// value of timeout
    /// </summary>
    public static uint ToastTimeOut = uint.Parse("6000", NumberStyles.Any, CultureInfo.InvariantCulture);

    /// <summary>
    /// Starts true and is changed only by OnGetOnlineState.
    /// </summary>
    private bool flagOnline = true;
    /// <summary>
    /// Static, so it is shared by every row; each scan overwrites it with that scan's results.
    /// </summary>
    private static IEnumerable<WiFiAP> staticAPlist = null;
    private bool key_blocked = false;

    /// <summary>
    /// Constructor of class SavedAPListMenuItem
    /// </summary>
    /// <param name="parent">Argument of type Element</param>
    /// <param name="enable">Argument of type bool</param>
    /// <param name="Name">Argument of type string</param>
    /// <param name="Freq">Argument of type int</param>
    public SavedAPListMenuItem(Element parent, bool enable, string Name, int Freq)
    {
      this.parent = parent;
      this.Frequency = Freq;
      FSLogger.Error("[CobaNS]APName = " + Name + " , frequency = " + Freq);
      // ID and name both come from the AP name, so the row is found by its ESSID.
      ID = Name;
      name = Name;
      Enable = enable;
    }

    /// <summary>
    /// ShowConnectionFailedPopup method
    /// </summary>
    public void ShowConnectionFailedPopup()
    {
      FSLogger.Error("[CobaNS]ShowConnectionFailedPopup");
      // The toast uses ToastTimeOut, which is parsed from the string "6000".
      BPIFactory.GetInstance().ShowToastPopup(new ToastPopup(ResourceSettingHelper.Text("TV_SID_CARE_UNABLE_CONNECT_NW_NW_SETTINGS_AGAIN"), ToastPopup.Type.Normal, ToastPopup.Position.Bottom, ToastTimeOut));
    }

    /// <summary>
    /// update method
    /// </summary>
    public override void Update()
    {
      Title = name;
      string connectedAP = NSNetworkUtil.GetConnectedAPName();
      string connectingAP = NetworkCommon.GetConnectingAP();
      FSLogger.Error("*************************************************************************************");
      FSLogger.Error($"[CobaNS] Update {Title}, connectedAP = {connectedAP}, connectingAP = {connectingAP}");

      JObject rImg = new JObject();
      rImg["focused_icon"] = null;
      rImg["menu_depth"] = 2;
      // Connected is checked first, so an AP that is both connected and marked as connecting shows
      // as Connected.
      if (Title == connectedAP)
      {
        rImg["menu_state"] = "Connected";
        rImg["select_loading_time"] = 0;
      }
      else if (Title == connectingAP)
      {
        rImg["menu_state"] = "Connecting";
        rImg["select_loading_time"] = 29;
        FSLogger.Error("select_loading_time connecting 23");
      }
      else
      {
        rImg["menu_state"] = "Disconnected";
        rImg["select_loading_time"] = 30;
      }

      // TitleImage carries the state as JSON text, e.g. menu_depth 2, menu_state "Connected",
      // select_loading_time 0 for the connected AP.
      TitleImage = rImg.ToString();
    }

    /// <summary>
    /// VoiceMenuCommandSid method
    /// </summary>
    /// <returns>Returns string value</returns>
    public string VoiceMenuCommandSid()
    {
      return "COM_TV_SID_NETWORK_SETTINGS";
    }

    /// <summary>
    /// DeRegisterLocalConnectionCB method
    /// </summary>
    public void DeRegisterLocalConnectionCB()
    {
      FSLogger.Debug("[CobaNS]UnregisterUpdateHandler start");
      try
      {
        // Errors are logged and not rethrown, so callers go on with the rest of their cleanup.
        WiFiManager.ConnectionStateChanged -= this.OnConnectionChangedCallback;
      }
      catch (NotSupportedException e)
      {
        FSLogger.Error("[CobaNS]System Not Supported: " + e.Message);
      }
      catch (Exception exception)
      {
        FSLogger.Exception(exception);
      }

      FSLogger.Debug("[CobaNS]UnregisterUpdateHandler end");
    }

    private void RegisterLocalConnectionCB()
    {
      FSLogger.Debug("[CobaNS]RegisterUpdateHandler start");
      try
      {
        // Called from OnSelected before the attempt starts, so the attempt's state changes reach
        // OnConnectionChangedCallback; that callback, ConnectAP's failure path or ConnTimer
        // removes the handler again.
        WiFiManager.ConnectionStateChanged += this.OnConnectionChangedCallback;
      }
      catch (NotSupportedException e)
      {
        FSLogger.Error("[CobaNS]System Not Supported: " + e.Message);
      }
      catch (Exception exception)
      {
        FSLogger.Exception(exception);
      }

      FSLogger.Error("[CobaNS]RegisterUpdateHandler end");
    }

    private void ResetConnectingState()
    {
      FSLogger.Error($"[CobaNS] ResetConnectingState Start");

      // Assumes the parent is a NetworkElement; any other type throws InvalidCastException.
      NetworkElement elm = (NetworkElement)parent;
      elm.UpdateElement();
      FSLogger.Error($"[CobaNS] ResetConnectingState End");
    }

    private void OnConnectionChangedCallback(object sender, EventArgs e)
    {
      FSLogger.Error("[CobaNS]OnConnectionChangedCallback start");
      ConnectionStateChangedEventArgs cbInfo = (ConnectionStateChangedEventArgs)e;
      WiFiConnectionState state = cbInfo.State;
      WiFiAP ap = cbInfo.AP;

      string APName = "";
      // With no AP the name stays empty, so it never matches a non-empty connecting AP name.
      if (ap != null)
      {
        APName = ap.NetworkInformation.Essid;
      }

      FSLogger.Error($"[CobaNS]State: {state}, APName : {APName}");

      string pConnectingAPName = NetworkCommon.GetConnectingAP();
      FSLogger.Error("[CobaNS]pConnectingAPName: " + pConnectingAPName);
      // The state is final (neither Association nor Configuration) for the AP being connected: the
      // marker is cleared, the connected name is refreshed and the handler removed. For
      // Disconnected or Failure the row is refreshed, a toast is shown and the method returns. A
      // Connected state falls through to the checks below.
      if ((state != WiFiConnectionState.Association) && (state != WiFiConnectionState.Configuration) && (pConnectingAPName != "" && pConnectingAPName == APName))
      {
        FSLogger.Error("[CobaNS]ResetConnectingAP");
        NetworkCommon.SetConnectingAP("");
        NSNetworkUtil.SetConnectedAPName();
        DeRegisterLocalConnectionCB();

        NetworkElement elm = (NetworkElement)parent;
        if ((state == WiFiConnectionState.Disconnected) || (state == WiFiConnectionState.Failure))
        {
          ResetConnectingState();
          ShowConnectionFailedPopup();
          return;
        }
      }

      // During Configuration of the AP being connected, the connected name is recorded before the
      // connection completes.
      if (state == WiFiConnectionState.Configuration && pConnectingAPName == APName)
      {
        FSLogger.Error("[CobaNS]Current AP Configuration Case");
        NSNetworkUtil.SetConnectedAPName();
      }

      // A different AP dropped, e.g. the previous one while switching: the connected name is reset
      // and the row refreshed, with no toast.
      if ((state == WiFiConnectionState.Disconnected || state == WiFiConnectionState.Failure) && pConnectingAPName != APName)
      {
        FSLogger.Error("[CobaNS]Previous AP Disconnected or failure Case");

        NSNetworkUtil.ReSetConnectedAPName();
        ResetConnectingState();
      }

      // Association, Configuration, Connected and any other non-failure state only refresh the
      // row.
      if ((state != WiFiConnectionState.Failure) && (state != WiFiConnectionState.Disconnected))
      {
        FSLogger.Error("[CobaNS]Going To UpdateCurrentItemWithRecheckOnlineState");
        UpdateCurrentItemWithRecheckOnlineState();
      }
    }

    private void UpdateCurrentItemWithRecheckOnlineState()
    {
      FSLogger.Error($"[CobaNS]UpdateCurrentItemWithRecheckOnlineState flagOnline: {flagOnline}");

      // Refreshes by re-running the parent's UpdateElement through ResetConnectingState.
      ResetConnectingState();
    }

    private void OnGetOnlineState(object sender, IsOnlineAsyncStateChangedEventArgs e)
    {
      // A Result of 0 means online; any other value means offline.
      bool isonline = (e.Result == 0) ? true : false;
      FSLogger.Error($"[CobaNS]OnGetOnlinState: {e.Result}, 0 is online");
      if (flagOnline != isonline)
        flagOnline = isonline;

      NSNetworkUtil.EStatus cnStatus = NSNetworkUtil.CurrentNetworkStatus(flagOnline);
      ResetConnectingState();
    }

    /// <summary>
    /// check the perticular AP from scanresults
    /// </summary>
    public async global::System.Threading.Tasks.Task ScanAndConnectSpecificAP(string WiFiName)
    {
      try
      {
        bool bIsAPFound = false;
        WiFiAP foundItem = null;
        FSLogger.Info("[CobaNS] Handle Created");
        // Needs the handle from WiFiManager.CreateSpecificHandle, which ConnectAPInternal creates
        // before this call.
        await WiFiManager.StartMultiScan(Frequency);
        FSLogger.Info("[CobaNS] SpecificScan", "Scanned");
        staticAPlist = WiFiManager.GetFoundAPs();
        foreach (WiFiAP item in staticAPlist)
        {
          FSLogger.Info("[CobaNS] AP  Essid:-" + item.NetworkInformation.Essid.ToString());

          // Exact, case-sensitive ESSID match; the first match wins.
          if (item.NetworkInformation.Essid.ToString() == WiFiName)
          {
            bIsAPFound = true;
            FSLogger.Info("[CobaNS] Connect to " + item.NetworkInformation.Essid.ToString());
            foundItem = item;
            // Set before ConnectAsync; if ConnectAsync throws, the catch sets it back to false, so
            // ConnectAPInternal still falls back to ConnectAP.
            FoundResult = true;
            FSLogger.Info("[CobaNS] TUnit.NetworkTC", "Connected");
            break;
          }
        }

        if (bIsAPFound)
        {
          await foundItem.ConnectAsync();
          FSLogger.Info("[CobaNS] SpecificAP", "Connected");
        }
      }
      catch (Exception exception)
      {
        // Exceptions are handled here, so the caller continues and destroys the specific handle
        // afterwards.
        FSLogger.Error("[CobaNS] Exception occured" + exception?.ToString());
        FoundResult = false;
        ShowConnectionFailedPopup();
      }
    }

    /// <summary>
    /// Connect Wifi
    /// </summary>
    /// <param name="WiFiName">Argument of type string to connect AP</param>
    /// <param name="pass">Argument of type string to connect AP</param>
    public async global::System.Threading.Tasks.Task ConnectAP(string WiFiName, string pass)
    {
      try
      {
        bool bIsAPFound = false;

        FSLogger.Info("[CobaNS] Going to connect :- " + WiFiName);
        // Scans for the given name only, and the results are read back with GetFoundSpecificAPs.
        await WiFiManager.ScanSpecificAPAsync(WiFiName);

        FSLogger.Info("[CobaNS] ScanAsync", "Scanned");
        staticAPlist = WiFiManager.GetFoundSpecificAPs();

        FSLogger.Info("[CobaNS] GetFoundAPs", "Found");

        WiFiAP foundItem = null;
        foreach (WiFiAP item in staticAPlist)
        {
          FSLogger.Info("[CobaNS] AP  Essid:-" + item.NetworkInformation.Essid.ToString());

          if (item.NetworkInformation.Essid.ToString() == WiFiName)
          {
            bIsAPFound = true;

            FSLogger.Info("[CobaNS] Connect to " + item.NetworkInformation.Essid.ToString());
            foundItem = item;
            FSLogger.Info("[CobaNS] TUnit.NetworkTC", "Connected");
            break;
          }
        }

        if (bIsAPFound)
        {
          await foundItem.ConnectAsync();
          FSLogger.Info("[CobaNS] TUnit.NetworkTC", "Connected");
          // Set only after ConnectAsync returns without an exception.
          FoundResult = true;
        }
        else
        {
          // No match: undoes what OnSelected set up by clearing the marker, removing the handler
          // and refreshing the row, then shows a toast.
          NetworkCommon.SetConnectingAP("");
          DeRegisterLocalConnectionCB();
          NetworkElement elm = (NetworkElement)parent;
          ResetConnectingState();
          ShowConnectionFailedPopup();
        }
      }
      catch (Exception e)
      {
        // Any exception, including one from ConnectAsync, gets the same cleanup as the no-match
        // case.
        FSLogger.Error("[CobaNS] Exception occured" + e?.ToString());

        NetworkCommon.SetConnectingAP("");
        DeRegisterLocalConnectionCB();
        NetworkElement elm = (NetworkElement)parent;
        ResetConnectingState();
        ShowConnectionFailedPopup();
      }
    }

    /// <summary>
    /// ConnectAPInternal method
    /// </summary>
    public async void ConnectAPInternal()
    {
      // Cleared so that only this attempt's scan decides whether the fallback runs.
      FoundResult = false;
      // Created before the frequency-limited scan and destroyed after it, before the fallback
      // ConnectAP runs.
      WiFiManager.CreateSpecificHandle();
      await ScanAndConnectSpecificAP(this.name);
      WiFiManager.DestroySpecificHandle();

      if (!FoundResult)
      {
        await ConnectAP(this.name, "");
      }
    }

    /// <summary>
    /// OnSelected method
    /// </summary>
    public override void OnSelected()
    {
      FSLogger.Error("[CobaNS]OnSelected Item:: " + name);

      String connectedAP = NSNetworkUtil.GetConnectedAPName();
      // Selecting the AP that is already connected does nothing beyond logging.
      if (name == connectedAP)
      {
        FSLogger.Error("[CobaNS]OnSelected Item:: " + name + ", connectedAP " + connectedAP);
      }
      else
      {
        String connectingAP = NetworkCommon.GetConnectingAP();
        // While any AP is being connected, selections are ignored, so only one attempt runs at a
        // time.
        if (connectingAP != "")
        {
          FSLogger.Error("[CobaNS]OnSelected Item:: " + name + ", connectingAP " + connectingAP);
        }
        else
        {
          base.OnSelected();
          NetworkCommon.SetAPListClicked(true);
          // Set before UpdateElement so this row's Update shows Connecting with
          // select_loading_time 29.
          NetworkCommon.SetConnectingAP(name);
          NetworkElement elm = (NetworkElement)parent;

          // Subscribing before the attempt means no early state change is missed.
          RegisterLocalConnectionCB();

          elm.UpdateElement();
          FSLogger.Error("[CobaNS]Before connect");

          // Not awaited, so OnSelected returns at the first incomplete await and "After connect"
          // is logged before the attempt ends.
          ConnectAPInternal();
          FSLogger.Error("[CobaNS]After connect");
        }
      }
    }
  }

  /// <summary>
  /// Class ConnTimer
  /// </summary>
  public class ConnTimer : ITimer
  {
    /// <summary>
    /// The row whose pending attempt this timer ends.
    /// </summary>
    private SavedAPListMenuItem SavedAP = null;

    /// <summary>
    /// Constructor of class ConnTimer
    /// </summary>
    /// <param name="savedAp">Argument of type SavedAPListMenuItem</param>
    public ConnTimer(SavedAPListMenuItem savedAp)
    {
      SavedAP = savedAp;
      FSLogger.Error("[CobaNS]ConnTimer Constructor");
    }

    /// <summary>
    /// OnTimer method
    /// </summary>
    /// <returns>Returns bool value</returns>
    public bool OnTimer()
    {
      FSLogger.Error("[CobaNS]ConnTimer OnTimer");
      // Clears the connecting marker whatever AP it names, then removes the handler, shows the
      // failure toast and refreshes the list.
      NetworkCommon.SetConnectingAP("");

      SavedAP.DeRegisterLocalConnectionCB();
      SavedAP.ShowConnectionFailedPopup();

      NetworkElement elm = (NetworkElement)SavedAP.parent;
      elm.UpdateElement();
      return false;
    }
  }
}
