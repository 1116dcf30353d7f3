/*
 * Connects the TV setup wizard to a companion mobile app. Connection state comes from two sources:
 * JSON in a vconf key written during easy setup, and messages on the "oobe" channel of
 * MobileConnectionManager. Each incoming channel message is parsed by its "step" field and sent to
 * a handler, which either answers the mobile directly or passes the message to a registered wizard
 * page, keyed by page name. The manager tracks a connection status. A 120-second timer moves the
 * status to Delaying when the mobile falls silent. A 500 ms timer delays some messages that arrive
 * while a dropped link is being re-established.
 */
using System;
using System.Runtime.InteropServices;
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.TV.System;
using Tizen.TV.Application.Window;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.Wizard.Core.Utils;
using Tizen.TV.Service.Wizard.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Linq;



namespace Tizen.TV.Service.Wizard.Core
{
    /// <summary>
    /// Single shared instance reached through Singleton. Initialize must run before events arrive
    /// and Destroy at teardown. Pages register through RegisterPageForMobile. The native page list
    /// must be set through RegisterNativePageList before a getPageList reply can be built.
    /// </summary>
    class WizardMobileConnectManager : Singleton<WizardMobileConnectManager>, IMobileConnectionListner
    {
        /// <summary>
        /// Watched together with the easy-setup key; a change here reaches ChangeHandler but causes
        /// no action, because only the easy-setup key is acted on there.
        /// </summary>
        private const string NETWORK_STATUS_VCONF = "db/wizard/network_setting_status";
        /// <summary>
        /// Written as 2 when a mobile session becomes active and as 0 when it ends or the manager
        /// is destroyed.
        /// </summary>
        private const string WIZARD_SETTING_BY_MOBILE = "db/wizard/setting_by_mobile";
        /// <summary>
        /// Holds a JSON string with at least "page" and "mobilename" fields, read by ChangeHandler,
        /// OnDelayingTimer, CloudConnectionChanged and ProcessExitRequest.
        /// </summary>
        private const string EASY_SETUP_STATUS_VCONF = "db/easysetup/mobile_oobe";
        /// <summary>
        /// The channel handler is registered only once this key reads IOT_THING_STATUS_READY,
        /// either at once or later through IOTStatusChangedHandler.
        /// </summary>
        private const string IOT_THING_STATUS = "memory/iot/thing/thing_status";
        private const int IOT_THING_STATUS_READY = 1;
        private const string CHANNEL = "oobe";
        private const string TV_NAME_VCONF = "db/menu/network/devicename/tv_name";
        /// <summary>
        /// One-shot 120000 ms timer, created by ResetDelayingTimer and null while not running; its
        /// expiry moves an active connection to Delaying.
        /// </summary>
        private Timer TimeoutDelaying = null;
        private const int WIZARD_DELAYING_TIME = 120000;
        /// <summary>
        /// One-shot 500 ms timer that replays the stored Step and ReceivedData through
        /// OnMessageTimer; null when nothing is pending.
        /// </summary>
        private Timer MessageDelaying = null;
        private const int WIZARD_MESSAGE_TIME = 500;

        /// <summary>
        /// Current link state. Any value other than Unconnected counts as connected for
        /// IsMobileConnected and for the handling in OnMobileConnectionEvent.
        /// </summary>
        private MobileConnectionStatuses Status = MobileConnectionStatuses.Unconnected;
        /// <summary>
        /// Set once the mobile has really begun a session: by easy setup "setting", or by
        /// Initialize in MobileInitial mode. Cleared on disconnect or exit. Unlike Status, it
        /// survives a lost cloud link, so later messages can restore IoTCloud status.
        /// </summary>
        private bool RealConnected = false;
        private string InitializeStep;
        /// <summary>
        /// featureVersion string from the last initialize request, echoed in replies and in the
        /// TV-side exit message; empty until the first initialize.
        /// </summary>
        private string Version = "";
        /// <summary>
        /// Numeric version from the last initialize request, used as the version of the exit
        /// message sent by SetUnConnectedByTV.
        /// </summary>
        private double OriVersion = 0;
        private string CurrentPageName = "";
        /// <summary>
        /// Set when a channel message arrives while the link had been Unconnected or Delaying. For
        /// that one message, notifyPageChanged and exit handling is delayed through the message
        /// timer.
        /// </summary>
        private bool IsExceptionCase = false;
        /// <summary>
        /// Step and ReceivedData hold the single delayed message; a newer delayed message
        /// overwrites an older one before the timer fires.
        /// </summary>
        private string Step = "";
        private string ReceivedData = "";
        /// <summary>
        /// Pages the TV can show for the mobile: registered pages that report activity for mobile,
        /// plus names the TV does not know at all (mobile-only pages). Rebuilt on each getPageList
        /// request.
        /// </summary>
        private List<string> VisiblePageList = null;
        /// <summary>
        /// Page names in the order the mobile listed them; this order decides the order of the
        /// getPageList reply.
        /// </summary>
        private List<string> MobilePageList = null;
        /// <summary>
        /// Registered wizard pages keyed by page name; each key is also the "step" or target value
        /// used to route mobile messages to that page.
        /// </summary>
        private Dictionary<string, IWizardMobilePage> pagelist = new Dictionary<string, IWizardMobilePage>();

        /// <summary>
        /// Names of pages handled by native code. Requests for these are left unanswered here, so
        /// the native side can reply.
        /// </summary>
        private List<string> NativePageList = null;

        /// <summary>
        /// seqNum and version saved from the initialize request, so a getPageList reply sent later
        /// through SendGetPageList still carries the request's values.
        /// </summary>
        private int InitializeSeqNum = 0;
        private double InitializeVersion = 0;

        public WizardMobileConnectManager()
        {
        }

        /// <summary>
        /// Adds each page under its key; Dictionary.Add is used, so keys must be new to pagelist.
        /// </summary>
        public void RegisterPageForMobile(Dictionary<string, IWizardMobilePage> pages)
        {
            FSLogger.Info("RegisterPageForMobile");
            foreach (var item in pages)
            {
                if (pagelist.ContainsKey(item.Key))
                {
                    FSLogger.Info("already contained :" + item.Key);
                }
                FSLogger.Info("key:" + item.Key + ", PageName:" + item.Value.PageName);
                pagelist.Add(item.Key, item.Value);
            }
        }

        /// <summary>
        /// Removes only keys that are present; missing keys are skipped silently.
        /// </summary>
        public void UnRegisterPageForMobile(Dictionary<string, IWizardMobilePage> pages)
        {
            FSLogger.Info("RegisterPageForMobile");
            foreach (var item in pages)
            {
                FSLogger.Info("item.Key :" + item.Key);
                if (pagelist.ContainsKey(item.Key))
                {
                    FSLogger.Info("contained :" + item.Key);
                    pagelist.Remove(item.Key);
                }
            }
        }

        /// <summary>
        /// Replaces any earlier list entirely, so the list always matches the last call.
        /// </summary>
        public void RegisterNativePageList(List<string> pages)
        {
            if (NativePageList == null)
            {
                NativePageList = new List<string>();
                NativePageList.AddRange(pages);
            }
            else
            {
                NativePageList.Clear();
                NativePageList.AddRange(pages);
            }

        }

        /// <summary>
        /// If the IoT thing is ready, registers this instance as the "oobe" channel listener at
        /// once. Otherwise it watches IOT_THING_STATUS, and IOTStatusChangedHandler registers
        /// later. Exceptions are only logged.
        /// </summary>
        private void InitializeIOTThing()
        {
            try
            {
                int iotStatus;
                Vconf.GetInt(IOT_THING_STATUS, out iotStatus);
                FSLogger.Info($"iotStatus:{iotStatus}");
                if (iotStatus == IOT_THING_STATUS_READY)
                {
                    Singleton<MobileConnectionManager>.GetInstance().RegisterMobileConnectionHandler(this, MobileConnectionType.CHANNEL_MODE, CHANNEL);
                }
                else
                {
                    Vconf.NotifyKeyChanged(IOT_THING_STATUS, IOTStatusChangedHandler, IntPtr.Zero);
                }
            }
            catch (Exception e)
            {
                FSLogger.Info($"Exception is occurred:{e}");
            }
        }

        /// <summary>
        /// Starts watching the easy-setup and network keys. In MobileInitial mode it also arms the
        /// mobile session right away, because that mode starts from the mobile.
        /// </summary>
        public void Initialize()
        {
            FSLogger.Info("Initialize");

            // Reset so a manager that was initialized before starts from a disconnected state.
            Status = MobileConnectionStatuses.Unconnected;

            if (Singleton<WizardContext>.GetInstance().WizardType == SetupTypes.MobileInitial)
            {
                InitializeIOTThing();
            }
            Vconf.NotifyKeyChanged(EASY_SETUP_STATUS_VCONF, new Vconf.VconfCallBack(ChangeHandler), IntPtr.Zero);

            Vconf.NotifyKeyChanged(NETWORK_STATUS_VCONF, new Vconf.VconfCallBack(ChangeHandler), IntPtr.Zero);

            // In MobileInitial mode Status stays Unconnected while RealConnected becomes true. The
            // first channel message therefore takes the promotion path in OnMobileConnectionEvent:
            // it moves to IoTCloud and marks the exception case.
            if (Singleton<WizardContext>.GetInstance().WizardType == SetupTypes.MobileInitial)
            {
                Status = MobileConnectionStatuses.Unconnected;
                RealConnected = true;
                Vconf.SetInt(WIZARD_SETTING_BY_MOBILE, 2);
                // Starts the 120 s inactivity timer, so a mobile that never sends anything is
                // later reported as delaying.
                ResetDelayingTimer();
                foreach (var item in pagelist)
                {
                    item.Value.OnMobileConnected(MobileConnectionStatuses.Unconnected);
                }
            }
        }

        /// <summary>
        /// Unregisters the channel handler, clears pages and state, resets the setting flag to 0,
        /// stops watching every vconf key and disposes both timers. All of it runs in one try
        /// block, so an exception stops the remaining steps and is only logged.
        /// </summary>
        public void Destroy()
        {
            try
            {
                Singleton<MobileConnectionManager>.GetInstance().UnregisterMobileConnectionHandler(this, MobileConnectionType.CHANNEL_MODE, CHANNEL);
                if (pagelist != null)
                {
                    pagelist.Clear();
                }
                Status = MobileConnectionStatuses.Unconnected;
                Vconf.SetInt(WIZARD_SETTING_BY_MOBILE, 0);
                Vconf.IgnoreKeyChanged(EASY_SETUP_STATUS_VCONF, new Vconf.VconfCallBack(ChangeHandler));
                Vconf.IgnoreKeyChanged(NETWORK_STATUS_VCONF, new Vconf.VconfCallBack(ChangeHandler));
                Vconf.IgnoreKeyChanged(IOT_THING_STATUS, new Vconf.VconfCallBack(IOTStatusChangedHandler));
                TimeoutDelaying.Stop();
                TimeoutDelaying.Dispose();
                TimeoutDelaying = null;
                MessageDelaying.Stop();
                MessageDelaying.Dispose();
                MessageDelaying = null;
            }
            catch (Exception e)
            {
                FSLogger.Error("Exception:" + e.Message);
            }
        }

        /// <summary>
        /// True for any status other than Unconnected, including Delaying.
        /// </summary>
        public bool IsMobileConnected()
        {
            FSLogger.Info($"IsMobileConnected:{Status}");
            return (Status != MobileConnectionStatuses.Unconnected);
        }

        /// <summary>
        /// Returns the featureVersion from the last initialize request, or an empty string before
        /// one has arrived.
        /// </summary>
        public string GetMobileVersion()
        {
            FSLogger.Info("GetMobileVersion:[" + Version + "]");
            return Version;
        }

        /// <summary>
        /// Ends the mobile session from the TV side. RealConnected is cleared first, even when
        /// already Unconnected, so later channel messages are dropped rather than reviving the
        /// session.
        /// </summary>
        public void SetUnConnectedByTV()
        {
            RealConnected = false;
            if (Status == MobileConnectionStatuses.Unconnected)
            {
                return;
            }
            // The exit message goes to the mobile only for cloud-channel sessions (IoTCloud or
            // Delaying); an EasySetup session is ended locally without sending anything.
            if ((Status == MobileConnectionStatuses.IoTCloud) || (Status == MobileConnectionStatuses.Delaying))
            {
                ExitRequestData exitRequestData = new ExitRequestData();
                exitRequestData.version = OriVersion;
                exitRequestData.featureVersion = Version;
                exitRequestData.step = "exit";
                // The fixed seqNum 3 and the "exit" step and action form the exit message the TV
                // sends.
                exitRequestData.seqNum = 3;
                exitRequestData.submit = new ExitRequestData.Submit();
                exitRequestData.submit.action = "exit";
                string data = JsonConvert.SerializeObject(exitRequestData);
                FSLogger.Info("exitRequestData:" + data);
                Singleton<MobileConnectionManager>.GetInstance().Send(MobileConnectionType.CHANNEL_MODE, data, CHANNEL);
            }
            Status = MobileConnectionStatuses.Unconnected;
            Vconf.SetInt(WIZARD_SETTING_BY_MOBILE, 0);
            Screensaver.ResetTimeout();
            // Pages get an empty mobile name here, since the TV side ended the session and no
            // vconf name is read.
            foreach (var item in pagelist)
            {
                item.Value.OnMobileUnConnected("", MobileUnConntionReasons.TVBackKey);
            }
        }

        public void SetTVCurrentPage(string name)
        {
            CurrentPageName = name;
        }

        public string GetTVCurrentPageName()
        {
            return CurrentPageName;
        }

        /// <summary>
        /// Runs on each change of IOT_THING_STATUS. Once the value reaches ready, it registers the
        /// channel handler and stops watching the key, so registration happens only once per watch.
        /// </summary>
        private void IOTStatusChangedHandler(IntPtr node, IntPtr userData)
        {
            try
            {
                int iotStatus;
                Vconf.GetInt(IOT_THING_STATUS, out iotStatus);

                FSLogger.Info($"iotStatus:{iotStatus}");

                if (iotStatus == IOT_THING_STATUS_READY)
                {
                    Singleton<MobileConnectionManager>.GetInstance().RegisterMobileConnectionHandler(this, MobileConnectionType.CHANNEL_MODE, CHANNEL);
                    Vconf.IgnoreKeyChanged(IOT_THING_STATUS, IOTStatusChangedHandler);
                }
            }
            catch (Exception e)
            {
                FSLogger.Info($"Exception is occurred:{e}");
            }
        }

        /// <summary>
        /// Handles changes of the easy-setup and network keys. The key name is read from the native
        /// key node, because both keys share this callback.
        /// </summary>
        private void ChangeHandler(IntPtr key, IntPtr data)
        {
            try
            {
                FSLogger.Info("ChangeHandler");
                VconfKeyNode vconfKeyNode = Marshal.PtrToStructure<VconfKeyNode>(key);
                string _keyname = Marshal.PtrToStringAnsi(vconfKeyNode.keyname);
                FSLogger.Info("keyname: " + _keyname);
                // While the cloud channel carries the session, easy-setup changes are ignored, so
                // they cannot override the IoTCloud state.
                if (Status == MobileConnectionStatuses.IoTCloud)
                {
                    FSLogger.Info("CONNECTED_IOT_CLOUD");
                    return;
                }

                if (_keyname == EASY_SETUP_STATUS_VCONF)
                {
                    string easySetupStr = Vconf.GetString(EASY_SETUP_STATUS_VCONF);
                    FSLogger.Info("string = " + easySetupStr);
                    // A value that is not JSON, or lacks "page" or "mobilename", throws here or on
                    // the next lines, and the exception is caught below.
                    JObject easySetupJsonData = JObject.Parse(easySetupStr);
                    string page = easySetupJsonData["page"].ToString();
                    string mobileName = easySetupJsonData["mobilename"].ToString();
                    FSLogger.Info("page:" + page);
                    // "setting" and "disconnect" are first sent, as the raw JSON, only to the page
                    // keyed "wizard-error". The status change for each follows further down.
                    if ((page == "setting") || (page == "disconnect"))
                    {
                        Screensaver.ResetTimeout();
                        foreach (var item in pagelist)
                        {
                            if (item.Key == "wizard-error")
                            {
                                item.Value.OnMessageFromMobile(easySetupStr);
                                break;
                            }
                        }
                    }
                    else if ((page == "complete") || (page == "exit"))
                    {
                        foreach (var item in pagelist)
                        {
                            if (item.Key == "wizard-progress")
                            {
                                item.Value.OnMessageFromMobile(easySetupStr);
                                break;
                            }
                        }
                    }
                    else if (page == "connecting")
                    {
                        FSLogger.Info("db/easysetup/mobile_oobe is connecting.");
                        if ((Singleton<WizardContext>.GetInstance().WizardType == SetupTypes.OOBE) && (Singleton<WizardContext>.GetInstance().CurrentPageName == "mobile-promotion"))
                        {
                            Screensaver.ResetTimeout();
                            WizardPageControl.GotoSpecificPage("mobile-promotion");
                        }
                        return;
                    }


                    // Any other page value falls through both branches below and has no effect
                    // beyond the forwarding above.
                    if (page == "setting")
                    {
                        Status = MobileConnectionStatuses.EasySetup;
                        RealConnected = true;
                        foreach (var item in pagelist)
                        {
                            item.Value.OnMobileConnected(MobileConnectionStatuses.EasySetup);
                        }
                        // In OOBE, easy setup is followed by the IoT channel; this starts its
                        // registration, at once or once the IoT thing becomes ready.
                        if (Singleton<WizardContext>.GetInstance().WizardType == SetupTypes.OOBE)
                        {
                            InitializeIOTThing();
                        }
                    }
                    else if (page == "disconnect")
                    {
                        Status = MobileConnectionStatuses.Unconnected;
                        RealConnected = false;
                        Vconf.SetInt(WIZARD_SETTING_BY_MOBILE, 0);
                        foreach (var item in pagelist)
                        {
                            item.Value.OnMobileUnConnected(mobileName, MobileUnConntionReasons.EasySetupPINFailed);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                FSLogger.Error("Exception:" + e.Message);
            }
        }

        /// <summary>
        /// Fires after 120000 ms with no channel message. If a session is active, it marks it
        /// Delaying and tells every page, with the mobile name taken from the easy-setup JSON.
        /// </summary>
        private void OnDelayingTimer()
        {
            FSLogger.Info("OnDelayingTimer");
            try
            {
                if (Status != MobileConnectionStatuses.Unconnected)
                {
                    Status = MobileConnectionStatuses.Delaying;
                    // The timer is disposed and nulled, so the next ResetDelayingTimer builds a
                    // fresh one instead of reusing this one.
                    TimeoutDelaying.Stop();
                    TimeoutDelaying.Dispose();
                    TimeoutDelaying = null;

                    string easySetupStr = Vconf.GetString(EASY_SETUP_STATUS_VCONF);
                    FSLogger.Info("easySetupStr:" + easySetupStr);
                    JObject easySetupJsonData = JObject.Parse(easySetupStr);
                    string mobileName = easySetupJsonData["mobilename"].ToString();
                    FSLogger.Info("mobileName:" + mobileName);
                    foreach (var item in pagelist)
                    {
                        item.Value.OnMobileDelaying(mobileName);
                    }
                }
            }
            catch (Exception e)
            {
                FSLogger.Error("Exception:" + e.Message);
            }
        }

        /// <summary>
        /// Runs the one stored message once the 500 ms delay ends. Only notifyPageChanged and exit
        /// are ever stored, so any other Step is logged as an error. The timer is then released,
        /// whether or not processing threw.
        /// </summary>
        private void OnMessageTimer()
        {
            FSLogger.Info("Step = " + Step + ", ReceivedData = " + ReceivedData);
            try
            {
                if (Step == "notifyPageChanged")
                {
                    NotifyPageChangedRequestData notifyPageChangedRequestData = JsonConvert.DeserializeObject<NotifyPageChangedRequestData>(ReceivedData);
                    if (notifyPageChangedRequestData != null)
                    {
                        ProcessNotifyPageChangedRequest(notifyPageChangedRequestData);
                    }
                }
                else if (Step == "exit")
                {
                    ExitRequestData exitRequestData = JsonConvert.DeserializeObject<ExitRequestData>(ReceivedData);
                    if (exitRequestData != null)
                    {
                        ProcessExitRequest(exitRequestData);
                    }
                }
                else
                {
                    FSLogger.Error("Error state!");
                }
            }
            catch (Exception e)
            {
                FSLogger.Error("Exception:" + e.Message);
            }
            if (MessageDelaying != null)
            {
                MessageDelaying.Stop();
                MessageDelaying.Dispose();
                MessageDelaying = null;
            }
        }

        /// <summary>
        /// Handles a "Connection" flag from the channel, for OOBE and MobileInitial wizards only.
        /// </summary>
        private void CloudConnectionChanged(bool connected)
        {
            FSLogger.Info($"connected:{connected}");
            if ((Singleton<WizardContext>.GetInstance().WizardType != SetupTypes.OOBE) &&
                (Singleton<WizardContext>.GetInstance().WizardType != SetupTypes.MobileInitial))
            {
                FSLogger.Error("this type wizard is NOT supported");
                return;
            }
            // On loss, Status becomes Unconnected but RealConnected stays set, so the next channel
            // message can promote the link back to IoTCloud. Pages are told the cloud failed, with
            // the mobile name read from the easy-setup JSON.
            if (!connected)
            {
                Status = MobileConnectionStatuses.Unconnected;
                Vconf.SetInt(WIZARD_SETTING_BY_MOBILE, 0);
                string easySetupStr = Vconf.GetString(EASY_SETUP_STATUS_VCONF);
                JObject easySetupJsonData = JObject.Parse(easySetupStr);
                if (easySetupJsonData == null)
                {
                    FSLogger.Error("<<WARN: NOT JSON TYPE MESSAGE>>");
                    return;
                }
                string mobileName = easySetupJsonData["mobilename"].ToString();
                FSLogger.Info("mobileName:" + mobileName);
                foreach (var item in pagelist)
                {
                    item.Value.OnMobileUnConnected(mobileName, MobileUnConntionReasons.IoTCloudFailed);
                }
            }
            else
            {
                // On connect, it moves to IoTCloud only when not already in IoTCloud or Delaying
                // and a real session was begun. For example, after easy setup "setting" (Status
                // EasySetup, RealConnected true), a TRUE flag moves to IoTCloud and starts the
                // delaying timer.
                if ((Status != MobileConnectionStatuses.IoTCloud) &&
                    (Status != MobileConnectionStatuses.Delaying) && (RealConnected == true))
                {
                    Status = MobileConnectionStatuses.IoTCloud;
                    Vconf.SetInt(WIZARD_SETTING_BY_MOBILE, 2);
                    ResetDelayingTimer();
                    foreach (var item in pagelist)
                    {
                        item.Value.OnMobileConnected(MobileConnectionStatuses.IoTCloud);
                    }
                }
            }
        }

        /// <summary>
        /// Entry point for every "oobe" channel message. A message with a "Connection" field is a
        /// link-state change. Anything else is a wizard step: the link status is refreshed first,
        /// then the message goes to the handler for its "step" value.
        /// </summary>
        public void OnMobileConnectionEvent(MobileConnectionType connectionType, string channelName, string data)
        {
            FSLogger.Info("data:" + data);
            try
            {
                JObject mobileData = JObject.Parse(data);
                if (mobileData == null)
                {
                    FSLogger.Error("mobileData is null");
                    return;
                }
                if (mobileData["Connection"] != null)
                {
                    string str = mobileData["Connection"].ToString();
                    if (!string.IsNullOrEmpty(str))
                    {
                        // Only the exact string "TRUE" counts as connected; any other non-empty
                        // value is treated as a disconnect.
                        CloudConnectionChanged(str.Equals("TRUE") ? true : false);
                    }
                }
                else
                {
                    // A step message while Unconnected is dropped if the session was ended.
                    // Otherwise, as after a lost cloud link or a MobileInitial start, it moves the
                    // link straight to IoTCloud and marks the exception case.
                    if (Status == MobileConnectionStatuses.Unconnected)
                    {
                        if (RealConnected == false)
                        {
                            FSLogger.Error("already mobile oobe exit.");
                            return;
                        }
                        Status = MobileConnectionStatuses.IoTCloud;
                        Vconf.SetInt(WIZARD_SETTING_BY_MOBILE, 2);
                        ResetDelayingTimer();
                        IsExceptionCase = true;
                        foreach (var item in pagelist)
                        {
                            item.Value.OnMobileConnected(MobileConnectionStatuses.IoTCloud);
                        }
                    }
                    else
                    {
                        // While connected, each message restarts the inactivity timer;
                        // ResetConnectStatus also moves a Delaying link back to IoTCloud.
                        ResetConnectStatus();
                    }
                    // A message with no "step" field throws here and is only logged by the catch
                    // below.
                    string step = mobileData["step"].ToString();
                    FSLogger.Info("step:" + step);
                    if (step.Equals("initialize"))
                    {
                        Screensaver.ResetTimeout();
                        InitializeRequestData initializeRequestData = JsonConvert.DeserializeObject<InitializeRequestData>(data);
                        if (initializeRequestData != null)
                        {
                            ProcessInitializeRequest(initializeRequestData);
                        }
                    }
                    else if (step.Equals("checkToSkip"))
                    {
                        CheckToSkipRequestData checkToSkipRequestData = JsonConvert.DeserializeObject<CheckToSkipRequestData>(data);
                        if (checkToSkipRequestData != null)
                        {
                            ProcessCheckToSkipRequest(checkToSkipRequestData);
                        }
                    }
                    else if (step.Equals("yourTvNamePage"))
                    {
                        YourTvNamePageRequestData yourTvNamePageRequestData = JsonConvert.DeserializeObject<YourTvNamePageRequestData>(data);
                        if (yourTvNamePageRequestData != null)
                        {
                            ProcessYourTvNamePageRequestData(yourTvNamePageRequestData);
                        }
                    }
                    else if (step.Equals("notifyPageChanged"))
                    {
                        NotifyPageChangedRequestData notifyPageChangedRequestData = JsonConvert.DeserializeObject<NotifyPageChangedRequestData>(data);
                        if (notifyPageChangedRequestData != null)
                        {
                            Screensaver.ResetTimeout();
                            // In the exception case the change is stored and run 500 ms later by
                            // OnMessageTimer, after pages were told of the reconnection, rather
                            // than at once.
                            if (IsExceptionCase)
                            {
                                Step = step;
                                ReceivedData = data;
                                ResetMessageTimer();
                            }
                            else
                            {
                                ProcessNotifyPageChangedRequest(notifyPageChangedRequestData);
                            }
                        }
                    }
                    else if (step.Equals("condition"))
                    {
                        ConditionRequestData conditionRequestData = JsonConvert.DeserializeObject<ConditionRequestData>(data);
                        if (conditionRequestData != null)
                        {
                            ProcessConditionRequest(conditionRequestData);
                        }
                    }
                    else if (step.Equals("exit"))
                    {
                        ExitRequestData exitRequestData = JsonConvert.DeserializeObject<ExitRequestData>(data);
                        if (exitRequestData != null)
                        {
                            Screensaver.ResetTimeout();
                            // Exit gets the same 500 ms delay in the exception case as
                            // notifyPageChanged above.
                            if (IsExceptionCase)
                            {
                                Step = step;
                                ReceivedData = data;
                                ResetMessageTimer();
                            }
                            else
                            {
                                ProcessExitRequest(exitRequestData);
                            }
                        }
                    }
                    else
                    {
                        // Any other step is treated as a page-specific message and routed by its
                        // step name to a registered page.
                        ProcessSendMessageRequest(data);
                    }
                    // Cleared after one message, so only the message that caused the reconnection
                    // can be delayed.
                    IsExceptionCase = false;
                }
            }
            catch (Exception e)
            {
                FSLogger.Error("Exception:" + e.Message);
            }
        }

        /// <summary>
        /// Saves the mobile's version and sequence data, then builds VisiblePageList from the
        /// mobile's page list. The reply is sent only when the native page list is already known;
        /// otherwise SendGetPageList must be called once it is registered.
        /// </summary>
        private void ProcessInitializeRequest(InitializeRequestData initializeRequestData)
        {
            try
            {
                FSLogger.Info("ProcessInitializeRequest");
                // These are saved even when the action is not getPageList, so Version and
                // OriVersion always reflect the latest initialize.
                OriVersion = initializeRequestData.version;
                Version = initializeRequestData.featureVersion;
                InitializeSeqNum = initializeRequestData.seqNum;
                InitializeStep = initializeRequestData.step;
                InitializeVersion = initializeRequestData.version;

                if (initializeRequestData.request.action != "getPageList")
                {
                    FSLogger.Info("action is NOT getPageList");
                    return;
                }

                if (VisiblePageList == null)
                {
                    VisiblePageList = new List<string>();
                }
                else
                {
                    VisiblePageList.Clear();
                }
                if (MobilePageList == null)
                {
                    MobilePageList = new List<string>();
                }
                else
                {
                    MobilePageList.Clear();
                }

                MobilePageList = initializeRequestData.request.data.list.ToList<string>();


                Dictionary<string, PageData> allPageList = Singleton<WizardAppManager>.GetInstance().AllPageList;

                // Each listed name is checked against the registered pages first; a registered
                // page counts only if it reports activity for mobile.
                foreach (string pageName in initializeRequestData.request.data.list)
                {
                    bool found = false;
                    foreach (var item in pagelist)
                    {
                        if (pageName.Equals(item.Key))
                        {
                            if (item.Value.WhetherActivityForMobile())
                            {
                                FSLogger.Info("VisiblePageList.Add:" + pageName);
                                VisiblePageList.Add(pageName);
                            }
                            found = true;
                            break;
                        }
                    }

                    // A name that no registered page has is looked up in WizardAppManager's full
                    // page list. Names unknown there too are mobile-only pages and are kept,
                    // except the SSO registration page that IsMobileOnlyPage excludes.
                    if (!found)
                    {
                        foreach (var item in allPageList)
                        {
                            if (pageName.Equals(item.Key))
                            {
                                FSLogger.Info("Found in allPageFromTV");
                                found = true;
                                break;
                            }
                        }
                        if (IsMobileOnlyPage(found, pageName))
                        {
                            FSLogger.Info("mobileOnlyPage:" + pageName);
                            VisiblePageList.Add(pageName);
                        }

                    }
                }

                if (NativePageList != null)
                {
                    SendGetPageList(NativePageList);
                }
            }
            catch (Exception e)
            {
                FSLogger.Info($"Exception is occurred:{e}");
            }
        }

        /// <summary>
        /// True only for a name that was not found on the TV side and is not
        /// "ug-sso-tv-registration-page". For example, found=false with "abc" gives true, and
        /// found=true gives false for any name.
        /// </summary>
        private bool IsMobileOnlyPage(bool found, string pageName)
        {
            FSLogger.Info($"found:{found}, pageName:{pageName}");
            if ((found == true) || (pageName == "ug-sso-tv-registration-page"))
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// Replies to getPageList with the pages the mobile listed that are also in VisiblePageList
        /// and in nativePageList, kept in the mobile's order. Does nothing until an initialize
        /// request has filled both lists.
        /// </summary>
        public void SendGetPageList(List<string> nativePageList)
        {
            if ((VisiblePageList == null) || (MobilePageList == null))
            {
                FSLogger.Error("Not get the nativePageList or MobilePageList!!");
                return;
            }

            FSLogger.Info("MobilePageList:" + String.Join(",", MobilePageList));
            FSLogger.Info("nativePageList:" + String.Join(",", nativePageList));
            FSLogger.Info("VisiblePageList:" + String.Join(",", VisiblePageList));

            List<string> pageList = new List<string>();

            // For example, mobile [a,b,c], visible [a,c] and native [a,b,c] give [a,c]: b is
            // skipped because it is not visible. The break after a match adds each mobile entry at
            // most once.
            foreach (string mobilePageItem in MobilePageList)
            {
                foreach (string tvPageItem in VisiblePageList)
                {
                    bool added = false;
                    foreach (string nativePageItem in nativePageList)
                    {
                        if (mobilePageItem.Equals(tvPageItem) && mobilePageItem.Equals(nativePageItem))
                        {
                            pageList.Add(mobilePageItem);
                            added = true;
                            break;
                        }
                    }
                    if (added)
                    {
                        break;
                    }
                }
            }

            // The reply reuses the seqNum, step and version saved from the initialize request,
            // plus device details gathered from the config and feature utilities.
            InitializeResponseData initializeResponseData = new InitializeResponseData();
            initializeResponseData.error = "0";
            initializeResponseData.featureVersion = Version;
            initializeResponseData.seqNum = InitializeSeqNum;
            initializeResponseData.step = InitializeStep;
            initializeResponseData.version = InitializeVersion;
            initializeResponseData.response = new InitializeResponseData.Response();
            initializeResponseData.response.action = "getPageList";
            initializeResponseData.response.data = new InitializeResponseData.Data();
            initializeResponseData.response.data.list = pageList.ToList<string>();
            initializeResponseData.response.data.modelid = WizardConfigUtil.GetModelID();
            // The ".utf8" suffix is removed from the language value before it is sent as locale.
            initializeResponseData.response.data.locale = WizardConfigUtil.GetCurrentLanguage().Replace(".utf8", "");
            initializeResponseData.response.data.firmcode = WizardConfigUtil.GetFirmCode();
            initializeResponseData.response.data.duid = WizardConfigUtil.GetDUID();
            initializeResponseData.response.data.mvpdAutoDetection = WizardFeatureUtil.IsSupportAutoDetection() ? "on" : "off";
            initializeResponseData.response.data.isSupportOC = (WizardFeatureUtil.GetTVModelType() != TV_MODEL_TYPE.TVMODEL_TYPE_OVERSEA) ? "yes" : "no";
            // ISDB is reported as "4"; any other standard is sent as its enum value in decimal.
            initializeResponseData.response.data.dtvStandardType = (WizardAntennaUtil.GetDTVStandard() == WizardAntennaUtil.TVStandardType.ISDB) ? "4" : ((int)WizardAntennaUtil.GetDTVStandard()).ToString();
            initializeResponseData.response.data.smartHubCountry = WizardConfigUtil.GetCountryCode();
            initializeResponseData.response.data.isSupportSC = ((WizardFeatureUtil.FlagSupportSmartControl()) ? "yes" : "no");
            initializeResponseData.response.data.isSupportIRBlaster = ((WizardFeatureUtil.FlagSupportIRBlasterForBuiltIn()) ? "yes" : "no");
            initializeResponseData.response.data.isEUType = WizardFeatureUtil.CheckDVB();
            initializeResponseData.response.data.isTunerlessSupport = WizardFeatureUtil.isTunerlessSupported();
            initializeResponseData.response.data.wizardVersion = GetWizardVersion();

            var responseData = JsonConvert.SerializeObject(initializeResponseData);
            FSLogger.Info("ResponseData:" + responseData);
            Singleton<MobileConnectionManager>.GetInstance().Send(MobileConnectionType.CHANNEL_MODE, responseData, CHANNEL);
        }

        /// <summary>
        /// Finds the first page in the request list, by index, that is a "dotnet"-style page and
        /// does not skip in the given direction, then sends that index through
        /// WizardInteractionManager. 999 is sent when no such page is found.
        /// </summary>
        public void SendSkipindexToNative(string data)
        {
            try
            {
                JObject mobileData = JObject.Parse(data);
                if (mobileData == null)
                {
                    FSLogger.Error("mobileData is null");
                    return;
                }
                CheckToSkipRequestData checkToSkipRequestData = JsonConvert.DeserializeObject<CheckToSkipRequestData>(data);

                int nextSkipIndex = 999;
                foreach (var currentPageData in checkToSkipRequestData.request.data.list.Select((value, index) => (value, index)))
                {
                    string pageStyle = "";
                    // Names missing from ValidPageStyleList, or with another style, are passed
                    // over without a check.
                    if (Singleton<WizardAppManager>.GetInstance().ValidPageStyleList.TryGetValue(currentPageData.value, out pageStyle))
                    {
                        if (pageStyle == "dotnet")
                        {
                            FSLogger.Info(currentPageData.value + " WhetherSkipForMobile");
                            WizardAppUtil wizardAppUtil = new WizardAppUtil();
                            // The pagelist indexer throws for a dotnet page that is not
                            // registered, and an unknown direction string throws in PageMovingDir.
                            // Either case reaches the catch below and sends no index.
                            if (!pagelist[currentPageData.value].WhetherSkipForMobile(wizardAppUtil.PageMovingDir[checkToSkipRequestData.request.data.direction]))
                            {
                                nextSkipIndex = currentPageData.index;
                                break;
                            }
                        }
                    }
                }
                Singleton<WizardInteractionManager>.GetInstance().SendSkipIndex(nextSkipIndex.ToString());
            }
            catch (Exception e)
            {
                FSLogger.Error("Exception:" + e.Message);
            }
        }

        /// <summary>
        /// Reads the whole version file and returns its text, preferring the copy under /opt when
        /// it exists. The read loop gathers partial reads until the file length is reached or Read
        /// returns 0.
        /// </summary>
        private string GetWizardVersion()
        {
            string file = "/usr/apps/com.quavilor.tv.wizard/version.txt";
            if (global::System.IO.File.Exists("/opt" + file))
            {
                file = "/opt" + file;
            }
            using (global::System.IO.FileStream fs = new global::System.IO.FileStream(file, global::System.IO.FileMode.Open, global::System.IO.FileAccess.Read))
            {
                byte[] versionBuff = new byte[fs.Length];
                int count = (int)fs.Length, i = 0;
                while (count > 0)
                {
                    int temp = fs.Read(versionBuff, i, count);
                    if (temp == 0)
                        break;

                    i += temp;
                    count -= temp;
                }
                // Every byte read is decoded, including a trailing newline if the file has one.
                string version = global::System.Text.Encoding.Default.GetString(versionBuff);
                FSLogger.Info("version:" + version);
                return version;
            }
        }

        /// <summary>
        /// Returns false, and logs an exception, when no native list has been registered yet.
        /// </summary>
        private bool HasNativePage(string nativePage)
        {
            if (NativePageList == null)
            {
                FSLogger.Exception(new Exception("NativePageList should be NOT null"));
                return false;
            }
            foreach (string temp in NativePageList)
            {
                if (temp == nativePage)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Walks the candidate pages in order and picks the first one the TV can show. A registered
        /// page qualifies when it does not skip in the given direction; a name unknown to pagelist
        /// qualifies as a mobile-only page. Native pages are passed over but noted.
        /// </summary>
        private void ProcessCheckToSkipRequest(CheckToSkipRequestData checkToSkipRequestData)
        {
            FSLogger.Info("ProcessCheckToSkipRequest");
            string nextPageName = "";
            bool isNative = false;
            foreach (string currentPageName in checkToSkipRequestData.request.data.list)
            {
                if (HasNativePage(currentPageName))
                {
                    isNative = true;
                }
                else
                {
                    // For example, with list [n (native), p (registered, skips), q (registered,
                    // does not skip)], n sets isNative, p is passed over, and q becomes
                    // nextPageName.
                    bool found = false;
                    bool isNew = true;
                    foreach (var item in pagelist)
                    {
                        if (item.Key == currentPageName)
                        {
                            found = true;
                            WizardAppUtil wizardAppUtil = new WizardAppUtil();
                            if (!item.Value.WhetherSkipForMobile(wizardAppUtil.PageMovingDir[checkToSkipRequestData.request.data.direction]))
                            {
                                nextPageName = item.Key;
                                isNew = false;
                                FSLogger.Info("nextPageName:" + nextPageName);
                                break;
                            }
                        }
                    }

                    // found is false only when the name is not registered, so a registered page
                    // that skips is never taken as mobile-only here.
                    if (IsMobileOnlyPage(found, currentPageName))
                    {
                        nextPageName = currentPageName;
                        FSLogger.Info("nextPageName:" + nextPageName);
                        break;
                    }

                    if (!isNew)
                    {
                        break;
                    }
                }
            }

            CheckToSkipResponseData checkToSkipResponseData = new CheckToSkipResponseData();
            checkToSkipResponseData.featureVersion = checkToSkipRequestData.featureVersion;
            checkToSkipResponseData.seqNum = checkToSkipRequestData.seqNum;
            checkToSkipResponseData.step = checkToSkipRequestData.step;
            checkToSkipResponseData.version = checkToSkipRequestData.version;

            // With no page found, no reply is sent if a native page was seen, so the native side
            // can answer. Otherwise error "1" is sent.
            if (string.IsNullOrEmpty(nextPageName))
            {
                if (isNative)
                {
                    FSLogger.Info("It should be treated by Native");
                    return;
                }
                checkToSkipResponseData.error = "1";
                checkToSkipResponseData.response = new CheckToSkipResponseData.Response();
                checkToSkipResponseData.response.action = "checkToSkip";
                checkToSkipResponseData.response.data = "Not Found. there is no next/prev page";
            }
            else
            {
                checkToSkipResponseData.error = "0";
                checkToSkipResponseData.response = new CheckToSkipResponseData.Response();
                checkToSkipResponseData.response.action = "checkToSkip";
                checkToSkipResponseData.response.data = nextPageName;
            }

            var data = JsonConvert.SerializeObject(checkToSkipResponseData);
            FSLogger.Info("ResponseData:" + data);
            Singleton<MobileConnectionManager>.GetInstance().Send(MobileConnectionType.CHANNEL_MODE, data, CHANNEL);
        }

        /// <summary>
        /// Tells every registered page the mobile moved from previousPage to currentPage, then
        /// replies OK. The direction string must be a key of PageMovingDir, or the lookup throws
        /// before any reply.
        /// </summary>
        private void ProcessNotifyPageChangedRequest(NotifyPageChangedRequestData notifyPageChangedRequestData)
        {
            FSLogger.Info("ProcessNotifyPageChangedRequest");
            if (notifyPageChangedRequestData.request.action != "notifyPageChanged")
            {
                FSLogger.Info("action is NOT notifyPageChanged");
                return;
            }

            // All pages receive the same call, whichever page is current, so each page decides for
            // itself whether the change concerns it.
            foreach (var item in pagelist)
            {
                WizardAppUtil wizardAppUtil = new WizardAppUtil();
                PageMovingDirections direction = wizardAppUtil.PageMovingDir[notifyPageChangedRequestData.request.data.direction];
                string currentPageName = notifyPageChangedRequestData.request.data.currentPage;
                string previousPageName = notifyPageChangedRequestData.request.data.previousPage;
                item.Value.OnStepChangedForMobile(currentPageName, previousPageName, direction);
            }

            NotifyPageChangedResponseData notifyPageChangedResponseData = new NotifyPageChangedResponseData();
            notifyPageChangedResponseData.featureVersion = notifyPageChangedRequestData.featureVersion;
            notifyPageChangedResponseData.seqNum = notifyPageChangedRequestData.seqNum;
            notifyPageChangedResponseData.step = notifyPageChangedRequestData.step;
            notifyPageChangedResponseData.version = notifyPageChangedRequestData.version;
            notifyPageChangedResponseData.error = "0";
            notifyPageChangedResponseData.response = new NotifyPageChangedResponseData.Response();
            notifyPageChangedResponseData.response.action = "notifyPageChanged";
            notifyPageChangedResponseData.response.status = "OK";
            notifyPageChangedResponseData.response.statusDiscription = "";

            var data = JsonConvert.SerializeObject(notifyPageChangedResponseData);
            FSLogger.Info("ResponseData:" + data);
            Singleton<MobileConnectionManager>.GetInstance().Send(MobileConnectionType.CHANNEL_MODE, data, CHANNEL);
        }

        /// <summary>
        /// Stores the mobile-supplied TV name in the TV name vconf key as is, then answers
        /// "setYourTvName" with OK.
        /// </summary>
        private void ProcessYourTvNamePageRequestData(YourTvNamePageRequestData yourTvNamePageRequestData)
        {
            Vconf.SetString(TV_NAME_VCONF, yourTvNamePageRequestData.submit.data.tvName);
            YourTvNamePageResponseData yourTvNamePageResponseData = new YourTvNamePageResponseData();
            yourTvNamePageResponseData.featureVersion = yourTvNamePageRequestData.featureVersion;
            yourTvNamePageResponseData.seqNum = yourTvNamePageRequestData.seqNum;
            yourTvNamePageResponseData.step = yourTvNamePageRequestData.step;
            yourTvNamePageResponseData.version = yourTvNamePageRequestData.version;
            yourTvNamePageResponseData.error = "0";
            yourTvNamePageResponseData.response = new YourTvNamePageResponseData.Response();
            yourTvNamePageResponseData.response.action = "setYourTvName";
            yourTvNamePageResponseData.response.status = "OK";
            yourTvNamePageResponseData.response.statusDescription = "";
            var data = JsonConvert.SerializeObject(yourTvNamePageResponseData);
            FSLogger.Info("ResponseData:" + data);
            Singleton<MobileConnectionManager>.GetInstance().Send(MobileConnectionType.CHANNEL_MODE, data, CHANNEL);
        }

        /// <summary>
        /// Sends the raw message to the registered page whose key equals its "step". If none
        /// matches and the step is a native page, nothing is sent. Otherwise the mobile gets a
        /// "notFoundPage" reply with error "1".
        /// </summary>
        private void ProcessSendMessageRequest(string data)
        {
            JObject mobileData = JObject.Parse(data);
            if (mobileData == null)
            {
                FSLogger.Error("jobject is null");
                return;
            }
            var step = mobileData["step"].ToString();
            bool found = false;
            foreach (var item in pagelist)
            {
                if (item.Key == step)
                {
                    FSLogger.Info("mobile to [" + step + "]");
                    item.Value.OnMessageFromMobile(data);
                    found = true;
                    break;
                }
            }
            if (!found)
            {
                if (HasNativePage(step))
                {
                    FSLogger.Info("It should be treated by Native");
                    return;
                }
                SendMessageResponseData sendMessageResponseData = new SendMessageResponseData();
                // The reply echoes the request's header fields; a missing field throws, and the
                // exception propagates to OnMobileConnectionEvent's catch.
                sendMessageResponseData.featureVersion = mobileData["featureVersion"].ToString();
                sendMessageResponseData.seqNum = mobileData["seqNum"].ToObject<int>();
                sendMessageResponseData.step = mobileData["step"].ToString();
                sendMessageResponseData.version = mobileData["version"].ToObject<int>();
                sendMessageResponseData.error = "1";
                sendMessageResponseData.response = new SendMessageResponseData.Response();
                sendMessageResponseData.response.action = "notFoundPage";
                var resultdata = JsonConvert.SerializeObject(sendMessageResponseData);
                FSLogger.Info("ResponseData:" + resultdata);
                Singleton<MobileConnectionManager>.GetInstance().Send(MobileConnectionType.CHANNEL_MODE, resultdata, CHANNEL);
            }
        }

        /// <summary>
        /// Answers a "condition" request. The wizard-framework and portland-complete targets are
        /// answered here; any other target is sent to the page of that name, left to native code,
        /// or answered FAIL.
        /// </summary>
        private void ProcessConditionRequest(ConditionRequestData conditionRequestData)
        {
            FSLogger.Info("ProcessConditionRequest");
            if (conditionRequestData.request.action != "condition")
            {
                FSLogger.Info("action is NOT condition");
                return;
            }

            ConditionResponseData conditionResponseData = new ConditionResponseData();
            conditionResponseData.featureVersion = conditionRequestData.featureVersion;
            conditionResponseData.seqNum = conditionRequestData.seqNum;
            conditionResponseData.step = conditionRequestData.step;
            conditionResponseData.version = conditionRequestData.version;
            conditionResponseData.response = new ConditionResponseData.Response();
            conditionResponseData.response.data = new ConditionResponseData.Data();
            conditionResponseData.response.action = "condition";
            if (conditionRequestData.request.data.target == "wizard-framework")
            {
                string result = "";
                // "restoreTotalNum" and any unknown checkItem leave result empty, yet the reply
                // still reports error "0" and status OK.
                if (conditionRequestData.request.data.checkItem == "restoreTotalNum")
                {
                    FSLogger.Error("not supported yet");
                }
                else if (conditionRequestData.request.data.checkItem == "chipSet")
                {
                    // chipSet is "1" when MBR is not supported and "0" when it is.
                    if (!WizardFeatureUtil.IsMBRSupported())
                    {
                        result = "1";
                    }
                    else
                    {
                        result = "0";
                    }
                }

                conditionResponseData.error = "0";
                conditionResponseData.response.status = "OK";
                conditionResponseData.response.statusDescription = "";
                conditionResponseData.response.data.target = "wizard-framework";
                conditionResponseData.response.data.checkResult = result;
                var data = JsonConvert.SerializeObject(conditionResponseData);
                FSLogger.Info("ResponseData:" + data);
                Singleton<MobileConnectionManager>.GetInstance().Send(MobileConnectionType.CHANNEL_MODE, data, CHANNEL);
            }
            else if (conditionRequestData.request.data.target == "wizard-portland-complete")
            {
                // The checkItem is only logged when it differs; the reply is the same fixed OK
                // with checkResult "0" either way.
                if (conditionRequestData.request.data.checkItem != "isSupoport")
                {
                    FSLogger.Error("wrong parameter for target or checkItem");
                }

                conditionResponseData.error = "0";
                conditionResponseData.response.data.target = "wizard-portland-complete";
                conditionResponseData.response.data.checkResult = "0";
                conditionResponseData.response.status = "OK";
                conditionResponseData.response.statusDescription = "success";
                var data = JsonConvert.SerializeObject(conditionResponseData);
                FSLogger.Info("ResponseData:" + data);
                Singleton<MobileConnectionManager>.GetInstance().Send(MobileConnectionType.CHANNEL_MODE, data, CHANNEL);
            }
            else
            {
                if (conditionRequestData.step != "condition")
                {
                    FSLogger.Info("step is NOT condition");
                    return;
                }

                bool found = false;

                foreach (var item in pagelist)
                {
                    if (item.Key == conditionRequestData.request.data.target)
                    {
                        // The whole request is serialized again and passed to the page, so the
                        // page must send its own reply.
                        var data = JsonConvert.SerializeObject(conditionRequestData);
                        item.Value.OnMessageFromMobile(data);
                        found = true;
                        break;
                    }
                }
                if (!found)
                {
                    if (HasNativePage(conditionRequestData.request.data.target))
                    {
                        FSLogger.Info("It should be treated by Native");
                        return;
                    }
                    // The FAIL reply keeps the target and checkResult fields unset, since the
                    // response data object was never filled in this branch.
                    conditionResponseData.error = "1";
                    conditionResponseData.response.status = "FAIL";
                    var data = JsonConvert.SerializeObject(conditionResponseData);
                    FSLogger.Info("ResponseData:" + data);
                    Singleton<MobileConnectionManager>.GetInstance().Send(MobileConnectionType.CHANNEL_MODE, data, CHANNEL);
                }
            }
        }

        /// <summary>
        /// Handles the mobile's exit: ends the session, tells pages the mobile backed out, and
        /// replies OK. Requests whose submit.action is not "exit" are ignored.
        /// </summary>
        private void ProcessExitRequest(ExitRequestData exitRequestData)
        {
            if (exitRequestData.submit.action != "exit")
            {
                return;
            }
            try
            {
                // State is cleared before the vconf JSON is read, so if that read fails the
                // session is still ended, but pages are not told and no reply is sent.
                Status = MobileConnectionStatuses.Unconnected;
                Vconf.SetInt(WIZARD_SETTING_BY_MOBILE, 0);
                RealConnected = false;
                string easySetupStr = Vconf.GetString(EASY_SETUP_STATUS_VCONF);
                JObject easySetupJsonData = JObject.Parse(easySetupStr);

                if (easySetupJsonData == null)
                {
                    FSLogger.Error("<<WARN: NOT JSON TYPE MESSAGE>>");
                    return;
                }
                string mobileName = easySetupJsonData["mobilename"].ToString();
                FSLogger.Info("mobileName:" + mobileName);
                foreach (var item in pagelist)
                {
                    item.Value.OnMobileUnConnected(mobileName, MobileUnConntionReasons.MobileBackKey);
                }
                ExitResponseData exitResponseData = new ExitResponseData();
                exitResponseData.featureVersion = exitRequestData.featureVersion;
                exitResponseData.seqNum = exitRequestData.seqNum;
                exitResponseData.step = exitRequestData.step;
                exitResponseData.version = exitRequestData.version;
                exitResponseData.error = "0";
                exitResponseData.response = new ExitResponseData.Response();
                exitResponseData.response.action = "exit";
                exitResponseData.response.status = "OK";
                exitResponseData.response.statusDescription = "";
                var data = JsonConvert.SerializeObject(exitResponseData);
                FSLogger.Info("ResponseData:" + data);
                Singleton<MobileConnectionManager>.GetInstance().Send(MobileConnectionType.CHANNEL_MODE, data, CHANNEL);
            }
            catch (Exception e)
            {
                FSLogger.Error("e:" + e.Message);
            }
        }

        /// <summary>
        /// Restarts the inactivity timer for an active link. A Delaying link returns to IoTCloud,
        /// pages are told it reconnected, and the current message is marked for delayed handling.
        /// </summary>
        private void ResetConnectStatus()
        {
            FSLogger.Info($"Status:{Status}");
            if (Status != MobileConnectionStatuses.Unconnected)
            {
                ResetDelayingTimer();

                if (Status == MobileConnectionStatuses.Delaying)
                {
                    IsExceptionCase = true;
                    Status = MobileConnectionStatuses.IoTCloud;
                    foreach (var item in pagelist)
                    {
                        item.Value.OnMobileConnected(MobileConnectionStatuses.IoTCloud);
                    }
                }
            }
        }

        /// <summary>
        /// Starts the one-shot 500 ms timer, or sets the interval again on a pending one, so a
        /// quick second delayed message is handled on that same timer rather than a second one.
        /// </summary>
        private void ResetMessageTimer()
        {
            FSLogger.Info("ResetMessageTimer");

            if (MessageDelaying == null)
            {
                MessageDelaying = new Timer(WIZARD_MESSAGE_TIME);
                MessageDelaying.Tick += (object source, Timer.TickEventArgs e) =>
                {
                    OnMessageTimer();
                    // Returning false from the tick handler stops the NUI timer after one tick.
                    return false;
                };
                MessageDelaying.Start();
            }
            else
            {
                MessageDelaying.Interval = WIZARD_MESSAGE_TIME;
            }
        }

        /// <summary>
        /// Same pattern as ResetMessageTimer, with the 120000 ms delaying interval; called on every
        /// message while connected, so the timer only fires after that long without traffic.
        /// </summary>
        private void ResetDelayingTimer()
        {
            FSLogger.Info("ResetDelayingTimer");

            if (TimeoutDelaying == null)
            {
                TimeoutDelaying = new Timer(WIZARD_DELAYING_TIME);
                TimeoutDelaying.Tick += (object source, Timer.TickEventArgs e) =>
                {
                    OnDelayingTimer();
                    return false;
                };
                TimeoutDelaying.Start();
            }
            else
            {
                TimeoutDelaying.Interval = WIZARD_DELAYING_TIME;
            }
        }

        /// <summary>
        /// Sends a message built by a page to the mobile as is on the "oobe" channel, with no state
        /// check.
        /// </summary>
        public void SendMessageToMobile(string data)
        {
            FSLogger.Info("data:" + data);
            Singleton<MobileConnectionManager>.GetInstance().Send(MobileConnectionType.CHANNEL_MODE, data, CHANNEL);
        }
    }
}
