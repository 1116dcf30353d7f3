/*
 * Builds the sound output setting entry as a single SoundOutputElement made from the shared data
 * in SoundOutputUpdater. Run subscribes to many change sources, including config keys, vconf keys,
 * audio route, MBR, Bluetooth, USB sound and ACM events, and OnExit removes them. Most of these
 * handlers go through UpdateAllElements, which regenerates the shared data and replaces the
 * element. Completion of a speaker switch is detected by comparing the shared
 * SoundOutputUpdater.selectDelay with the delay constants, and ChangeSpeakerDone resets it to
 * zero. Two cache classes give the child component IDs: the menu and list layers, and one tile per
 * sound output entry.
 */
using System;
using System.Collections.Generic;
using System.Timers;
using System.Diagnostics;
using System.Runtime.InteropServices;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.BPI.Library;
using Tizen.TV.Service.CoBA.Core.Manager;
using Tizen.TV.Multimedia;
using Tizen.TV.System;
using Tizen.TV.System.Boost;
using Tizen.Tv.App.CoBA.Components;
using Tizen.TV.Connectivity.Datamgr;
using Tizen.TV.Accessory.Usbsound;
using Tizen.TV.Network.Speaker;
using Tizen.TV.Network.BluetoothDevice;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    /// <summary>
    /// Acts as the int and string config listener through the two key-typed OnChange overloads, as
    /// the MBR listener through OnMbrStateChanged, and as the enable listener through
    /// OnChange(string, bool); all of these are registered in RegisterUpdateHandler.
    /// </summary>
    public class CompSettingSoundOutput : CompSettingAcceleratorBase, IConfigIntListener, IConfigStrListener, IMbrStateChangedListener, IEnableListener
    {
        public static readonly string CLASS_ID = "s/setting.layer.soundoutput";
        private static readonly uint TIMER_DELAY = 2000;
        /// <summary>
        /// Vconf keys watched through OnVconfCallBack; each NotifyKeyChanged in
        /// RegisterUpdateHandler has a matching IgnoreKeyChanged in UnregisterUpdateHandler.
        /// </summary>
        public static readonly string EARJACK_VCONF = "memory/sysman/earjack";
        public static readonly string SYMPHONY_STATUS = "db/ssc/display_3dcollaboration_supported";
        public static readonly string SYSMAN_SPDIF = "memory/sysman/spdif";

        readonly int MULTI_ROOM_EXCEPT_LOADING_MAGIC_NUMBER = 1000;
        readonly int CONNECTION_SUPPORT_PUSH_DIRECT = 1;
        /// <summary>
        /// Event codes compared with NamServiceEvent.EventType after a cast to long; both failure
        /// codes and the success code end a pending speaker switch.
        /// </summary>
        readonly int SYMPHONY_CONNECTION_FAIL = 0x1020020;
        readonly int NETWORKSPK_CONNECTION_FAIL = 0x1020009;
        readonly int NETWORKSPK_CONNECTION_SUCCESS = 0x1020008;

        private Tizen.TV.Service.CoBA.BPI.Library.CSTimer timer = null;

        /// <summary>
        /// Delays in milliseconds for each kind of select; the value that the select sets in
        /// SoundOutputUpdater.selectDelay also tells which event will end the pending switch.
        /// </summary>
        readonly double IGNORE_SELECT_NORMAL_DELAY = 300.0;
        readonly double IGNORE_SELECT_RECEIVER_DELAY = 800.0;
        readonly double IGNORE_SELECT_BT_DELAY = 2000.0;
        readonly double IGNORE_SELECT_MULTIROOM_DELAY = 3000.0;

        private DateTime lastSelectTime = DateTime.UtcNow;

        /// <summary>
        /// True between OnFocused and OnUnfocused; OnSpeakerChanged uses it to rebuild directly
        /// instead of going through UpdateAllElements and its standby and quick-settings checks.
        /// </summary>
        private Boolean flagFocus = false;
        private BluetoothAudio bluetoothAudio = new BluetoothAudio();
        /// <summary>
        /// Starts as connected and is only overwritten by OnLastBTSpekaerConnectChanged.
        /// </summary>
        private ConnectingStatus btConntectionStatus = ConnectingStatus.BLUETOOTH_SPEAKER_CONNECTED;
        /// <summary>
        /// Guards the Bluetooth info subscriptions so that repeated register or unregister calls
        /// never add or remove a handler twice.
        /// </summary>
        private Boolean flagBTInfoHandlerRegister = false;

        public CompSettingSoundOutput(Component parent, string instanceId) : base(parent, CLASS_ID, instanceId)
        {
            // The shared data must be generated before GetCurrentData(false) below reads it to
            // build the first element.
            SoundOutputUpdater.GenerateData();
            SoundOutputUpdater.UpdateCurrentData();

            // The cache makes the menu layer and the list layer the children of this component.
            m_control = new ComponentControl(this, new CompSettingSoundOutputCache());

            Elements = new Element[] {
                new SoundOutputElement(this, SoundOutputUpdater.GetCurrentData(false)) };

            CurrentElement = Elements[0];

            // Sets the initial enabled state before any enable-change notification can arrive.
            UpdateEnable();
        }

        public override void Run(int syncCount = 0)
        {
            base.Run(syncCount);
            // Subscriptions start only after base.Run; every one of them must have a matching
            // removal in UnregisterUpdateHandler, or events from the static sources would keep
            // calling this component after OnExit.
            RegisterUpdateHandler();
        }

        public override void OnExit()
        {
            base.OnExit();
            UnregisterUpdateHandler();
        }

        public override void UpdateByOnShow()
        {
            FSLogger.Debug();
            // Refreshes the data before the base show logic runs, so the entry shows current
            // state.
            UpdateAllElements();
            base.UpdateByOnShow();
        }

        ~CompSettingSoundOutput() { }

        public override bool WantToMaintainLastFocus()
        {
            // Keeps the last focus only when SoundOutputCommon reports a return from the speaker
            // list.
            return SoundOutputCommon.CheckReturnFromSpeakerList();
        }

        public override string VoiceSelectCommandSid()
        {
            return "COM_BDP_SID_SOUND_MODE_TEXT";
        }

        public override void OnFocused(Element element)
        {
            base.OnFocused(element);
            flagFocus = true;
        }

        public override void OnUnfocused(Element element)
        {
            base.OnUnfocused(element);
            flagFocus = false;
        }

        private void RegisterUpdateHandler()
        {
            //For Updata Acm data
            FSConfigAdapter.GetInstance().RegisterConfigStrChanged(FSConfigAdapter.StrKey.STR_hmt_isResigned_State, this);
            FSConfigAdapter.GetInstance().RegisterConfigIntChanged(FSConfigAdapter.IntKey.INT_hmt_isConnected_Status, this);

            //For change language.
            FSConfigAdapter.GetInstance().RegisterConfigIntChanged(FSConfigAdapter.IntKey.INT_SETTING_LANGUAGE, this);

            //For entering StandBy Mode
            FSConfigAdapter.GetInstance().RegisterConfigIntChanged(FSConfigAdapter.IntKey.INT_SMART_TV_POWERMANAGER_POWERSTATE, this);

            Vconf.NotifyKeyChanged(SYMPHONY_STATUS, OnVconfCallBack, IntPtr.Zero);
            Vconf.NotifyKeyChanged("memory/org.tizen.bt-settings-external-controller/ext_bt_spk_name", OnVconfCallBack, IntPtr.Zero);
            Vconf.NotifyKeyChanged("memory/ssc/connected_external_model_info", OnVconfCallBack, IntPtr.Zero);
            Vconf.NotifyKeyChanged(EARJACK_VCONF, OnVconfCallBack, IntPtr.Zero);
            Vconf.NotifyKeyChanged(SYSMAN_SPDIF, OnVconfCallBack, IntPtr.Zero);

            Tizen.TV.Multimedia.Audio.speakerChanged += OnSpeakerChanged;
            Singleton<MbrManager>.GetInstance().RegisterEventHandler(this);

            this.bluetoothAudio.LastBluetoothSpeakerConnectingStatusChangedEventHandler +=
                OnLastBTSpekaerConnectChanged;
            // Registered here whatever the current Bluetooth status is; the flag keeps a later
            // connected event from subscribing again.
            RegisterBTInfoHandler();

            UsbSoundApi.UsbSoundStateChanged += OnUsbSoundStateChangeEvent;
            
            Singleton<CompSettingEnableChecker>.GetInstance().RegisterEnableChanged(CompSettingEnableChecker.SOUND_OUTPUT, this);

            SoundOutputCommon.ACMServiceReadyEvent += OnACMServiceReady;
            AcmApi.NamServiceNotify += OnNamServiceEvent;
        }

        /// <summary>
        /// Any of the three known codes ends the pending switch, for example a network speaker
        /// connection failure (0x1020009); other event types are only logged.
        /// </summary>
        private void OnNamServiceEvent(object sender, NamServiceEvent e)
        {
            FSLogger.Debug("OnNamServiceEvent, %d1", (long)e.EventType);
            if (((long)e.EventType == this.SYMPHONY_CONNECTION_FAIL) || ((long)e.EventType == this.NETWORKSPK_CONNECTION_FAIL))
            {
                ChangeSpeakerDone();
            }
            else if ((long)e.EventType == this.NETWORKSPK_CONNECTION_SUCCESS)
            {
                ChangeSpeakerDone();
            }
        }

        private void OnACMServiceReady()
        {
            FSLogger.Info();
            UpdateAllElements();
        }

        private void OnUsbSoundStateChangeEvent(object sender, UsbSoundStateChangeEvent e)
        {
            FSLogger.Info();
            UpdateAllElements();
        }
        private void OnBTSpekaerInfoChanged(object sender, BtSpkInfoChangedEventArgs e)
        {
            FSLogger.Info();
            UpdateAllElements();
        }

        private void OnLastBTSpekaerInfoChanged(object sender, LastBtSpkInfoChangedEventArgs e)
        {
            FSLogger.Info();
            UpdateAllElements();
        }

        /// <summary>
        /// On a connected status, a pending switch ends only if it was a Bluetooth select
        /// (selectDelay 2000.0), then the element is updated with false and the info handlers are
        /// attached. Any other status first detaches the info handlers, so speaker info changes are
        /// not followed until the next connected status, and then updates the element with true.
        /// </summary>
        private void OnLastBTSpekaerConnectChanged(object sender, LastBtSpkConnectingStatusChangedEventArgs e)
        {
            FSLogger.Info("BT Connect Status: " + FSLogger.GetEnumName(e.Status));
            btConntectionStatus = e.Status;

            if (btConntectionStatus == ConnectingStatus.BLUETOOTH_SPEAKER_CONNECTED)
            {
                if (SoundOutputUpdater.selectDelay == IGNORE_SELECT_BT_DELAY)
                {
                    ChangeSpeakerDone();
                }
                (CurrentElement as SoundOutputElement)?.Update(false);
                UpdateElements();
                UpdateItem();

                RegisterBTInfoHandler();
            }
            else
            {
                UnregisterBTInfoHandler();
                (CurrentElement as SoundOutputElement)?.Update(true);
                UpdateElements();
                UpdateItem();
            }
        }

        /// <summary>
        /// Mirrors RegisterUpdateHandler; the Bluetooth info handlers are removed through the
        /// flag-guarded helper, so calling this when they are not attached is harmless.
        /// </summary>
        private void UnregisterUpdateHandler()
        {
            UsbSoundApi.UsbSoundStateChanged -= OnUsbSoundStateChangeEvent;

            UnregisterBTInfoHandler();
            this.bluetoothAudio.LastBluetoothSpeakerConnectingStatusChangedEventHandler -= OnLastBTSpekaerConnectChanged;

            //For change language.
            FSConfigAdapter.GetInstance().UnregisterConfigIntChanged(FSConfigAdapter.IntKey.INT_SETTING_LANGUAGE, this);

            FSConfigAdapter.GetInstance().UnregisterConfigIntChanged(FSConfigAdapter.IntKey.INT_SMART_TV_POWERMANAGER_POWERSTATE, this);

            //For Updata Acm data
            FSConfigAdapter.GetInstance().UnregisterConfigIntChanged(FSConfigAdapter.IntKey.INT_hmt_isConnected_Status, this);

            FSConfigAdapter.GetInstance().UnregisterConfigStrChanged(FSConfigAdapter.StrKey.STR_hmt_isResigned_State, this);

            Vconf.IgnoreKeyChanged(SYMPHONY_STATUS, OnVconfCallBack);
            Vconf.IgnoreKeyChanged("memory/org.tizen.bt-settings-external-controller/ext_bt_spk_name", OnVconfCallBack);
            Vconf.IgnoreKeyChanged("memory/ssc/connected_external_model_info", OnVconfCallBack);
            Vconf.IgnoreKeyChanged(EARJACK_VCONF, OnVconfCallBack);
            Vconf.IgnoreKeyChanged(SYSMAN_SPDIF, OnVconfCallBack);

            Tizen.TV.Multimedia.Audio.speakerChanged -= OnSpeakerChanged;
            Singleton<MbrManager>.GetInstance().UnregisterEventHandler(this);

            Singleton<CompSettingEnableChecker>.GetInstance().UnregisterEnableChanged(CompSettingEnableChecker.SOUND_OUTPUT, this);

            SoundOutputCommon.ACMServiceReadyEvent -= OnACMServiceReady;
            AcmApi.NamServiceNotify -= OnNamServiceEvent;
        }

        private void RegisterBTInfoHandler()
        {
            if (!flagBTInfoHandlerRegister)
            {
                flagBTInfoHandlerRegister = true;
                this.bluetoothAudio.LastBluetoothSpeakerInfoChangedEventHandler += OnLastBTSpekaerInfoChanged;
                this.bluetoothAudio.BluetoothSpeakerInfoChangedEventHandler += OnBTSpekaerInfoChanged;
            }
        }

        private void UnregisterBTInfoHandler()
        {
            if (flagBTInfoHandlerRegister)
            {
                flagBTInfoHandlerRegister = false;
                this.bluetoothAudio.LastBluetoothSpeakerInfoChangedEventHandler -= OnLastBTSpekaerInfoChanged;
                this.bluetoothAudio.BluetoothSpeakerInfoChangedEventHandler -= OnBTSpekaerInfoChanged;
            }
        }

        private void OnSPDIFChanged(Tizen.TV.System.Information.SystemSettingsKey key, IntPtr userData)
        {
            FSLogger.Info();
            UpdateAllElements();
        }

        /// <summary>
        /// Only Disconnected and NotPaired events trigger a refresh; the other MBR events are only
        /// logged.
        /// </summary>
        public void OnMbrStateChanged(MbrStateChangedEventArgs eventArgs)
        {
            FSLogger.Debug("[" + base.InstanceID + "] " + FSLogger.GetEnumName(eventArgs.EventType) + "); "
                + FSLogger.GetEnumName(eventArgs.Source) + " "
                + FSLogger.GetEnumName(eventArgs.OldSource));
            if (eventArgs.EventType == MbrStateEvent.Disconnected || eventArgs.EventType == MbrStateEvent.NotPaired)
            {
                UpdateAllElements();
            }
        }

        /// <summary>
        /// The native node is marshaled only to log the key name, and every watched key gets the
        /// same full refresh. Exceptions are caught so that nothing propagates back into the native
        /// callback.
        /// </summary>
        private void OnVconfCallBack(IntPtr node, IntPtr userData)
        {
            try
            {
                VconfKeyNode keyNode = Marshal.PtrToStructure<VconfKeyNode>(node);
                string strNodeName = Marshal.PtrToStringAnsi(keyNode.keyname);

                FSLogger.Info("keyNode name: " + strNodeName);
                UpdateAllElements();
            }
            catch (Exception e)
            {
                FSLogger.Error("Err " + e.Message);
            }
        }

        private void OnSpeakerChanged(object sender, SpeakerSelectionChangeEvent e)
        {
            SoundTvOutputRoute changedSpeaker = e.Route;
            FSLogger.Error("OnSpeakerChanged flagFocus: " + (flagFocus ? "T" : "F")
                                  + ", changedSpeaker: " + FSLogger.GetEnumName(changedSpeaker));

            // Only normal (300.0) and receiver (800.0) selects are ended by a route change. For
            // example, after a Bluetooth select selectDelay stays at 2000.0 here, and the switch
            // ends later in OnLastBTSpekaerConnectChanged.
            if (SoundOutputUpdater.selectDelay == IGNORE_SELECT_NORMAL_DELAY || SoundOutputUpdater.selectDelay == IGNORE_SELECT_RECEIVER_DELAY)
            {
				ChangeSpeakerDone();
            }
            // While focused, the element is rebuilt without the standby and quick-settings checks
            // and without regenerating the data.
            if (flagFocus)
            {
                UpdataAllInformation(true);
            }
            else
                UpdateAllElements();
        }

        public void OnChange(FSConfigAdapter.IntKey key, int changedValue)
        {
            FSLogger.Debug("OnCommonConfigChanged key : " + FSLogger.GetEnumName(key)
                    + " /changedValue: " + changedValue);

            // Only the value 4 of the connected-status key ends a pending switch; every key
            // change, including this one, is followed by a refresh.
            if (key == FSConfigAdapter.IntKey.INT_hmt_isConnected_Status && changedValue == 4)
            {
                ChangeSpeakerDone();
            }
            UpdateAllElements();
        }

        public void OnChange(FSConfigAdapter.StrKey key, string changedValue)
        {
            FSLogger.Debug("OnCommonConfigChanged key : " + FSLogger.GetEnumName(key)
                    + " /changedValue: " + changedValue);
            UpdateAllElements();
        }

        /// <summary>
        /// Skips all work in standby or when quick settings are not shown, so changes during those
        /// times only appear on a later event or on UpdateByOnShow. Otherwise the shared data is
        /// regenerated in the same order as in the constructor before the element is rebuilt.
        /// </summary>
        private void UpdateAllElements()
        {
            FSLogger.Debug();
            if (IsStandByMode() == true)
            {
                FSLogger.Debug("Skip update stand by powerstate");
                return;
            }
            if (!CompSettingCommon.QuickSettingShowState())
            {
                return;
            }

            SoundOutputUpdater.GenerateData();
            SoundOutputUpdater.UpdateCurrentData();
            UpdataAllInformation();
        }

        /// <summary>
        /// Replaces the single element instead of updating it, then refreshes the enabled state,
        /// reloads the children so the tiles follow the new data, and redraws.
        /// </summary>
        private void UpdataAllInformation(Boolean forceUpdate = false)
        {
            using (new CheckTime("UpdataAllInformation"))
            {
                // Passes true here, where the constructor passes false.
                SoundOutputElementCommon.SoundOutputElementData data = SoundOutputUpdater.GetCurrentData(true);

                Elements = new Element[] {
                    new SoundOutputElement(this, data) };

                CurrentElement = Elements[0];

                UpdateEnable();
                ReloadChild();
                UpdateAll();
            }
        }

        /// <summary>
        /// Factory that creates a new instance for the given parent and instance ID.
        /// </summary>
        public static Component Alloc(Component parent, string instanceId)
        {
            return new CompSettingSoundOutput(parent, instanceId);
        }

        public override void OnSelected(Element element)
        {
            base.OnSelected(element);

            if (SoundOutputCommon.ShowDisableInfomation())
            {
                return;
            }
        }

        public override string AcceleratorInfo()
        {
            // Produces an ID such as "SO_" followed by the current SoundOutput value's string
            // form.
            return "SO_" + SoundOutputCommon.SoundOutput().ToString();
        }

        /// <summary>
        /// The checker recomputes its cached flag before reading it, so the flag used is current. A
        /// B2B menu OSD that is disabled only turns an enabled result off; it never enables the
        /// menu.
        /// </summary>
        public override void UpdateEnable()
        {
            Singleton<CompSettingEnableChecker>.GetInstance().UpdateMenuEnable(CompSettingEnableChecker.SOUND_OUTPUT);

            Singleton<CompSettingEnableChecker>.GetInstance().FlagMenuEnableCache(CompSettingEnableChecker.SOUND_OUTPUT, out var soundOutputEnable);
            if (soundOutputEnable)
            {
                if (CompSettingCommon.IsB2BMenuOSDDisabled()) { soundOutputEnable = false; }
            }
            SetEnableStatus(soundOutputEnable);
        }

        /// <summary>
        /// Pushed enable changes follow the same B2B override as UpdateEnable, so an enabled value
        /// is dropped to false while the menu OSD is disabled.
        /// </summary>
        public void OnChange(string key, bool changedValue)
        {
            FSLogger.Debug("key: " + key + ", changedValue: " + (changedValue ? "T" : "F"));
            if (changedValue == true)
            {
                if (CompSettingCommon.IsB2BMenuOSDDisabled()) { changedValue = false; }
            }
            SetEnableStatus(changedValue);
        }

		/// <summary>
		/// Marks a speaker switch as complete: the shared stop count is set, the current element
		/// picks it up, and the shared selectDelay returns to zero so later events do not finish
		/// the same switch twice and the speaker tiles no longer drop a select.
		/// </summary>
		private void ChangeSpeakerDone()
        {
            // The shared stop count is set before the current element reads it through
            // UpdateStopCount.
            SoundOutputElementCommon.SetStopCount();
            FSLogger.Debug("StopCount -> " + SoundOutputElementCommon.GetStopCount());
            (CurrentElement as SoundOutputElement)?.UpdateStopCount();
            SoundOutputUpdater.selectDelay = 0.0;
        }


        /// <summary>
        /// Child component list for this component: the menu layer first, then the list layer.
        /// </summary>
        public class CompSettingSoundOutputCache : ComponentCache
        {
            public override bool GetItems(out string[] items)
            {
                items = new List<string>
                {
                    CompSettingSoundOutputMenuLayer.CLASS_ID,
                    CompSettingSoundOutputLayer.CLASS_ID,
                }.ToArray();
                return true;
            }
        }
    }

    /// <summary>
    /// Builds one tile component ID per key of the shared sound output dictionary, in the order the
    /// dictionary enumerates its keys. An empty dictionary gives an empty array, and the method
    /// still returns true.
    /// </summary>
    public class CompSettingSoundOutputLayerCache : Tizen.TV.Service.CoBA.Core.ComponentCache
    {
        public override bool GetItems(out string[] items)
        {
            List<String> targetList = new List<String>();
            var dataDict = SoundOutputUpdater.GetSoundOutputDataDict();

            foreach (var key in dataDict.Keys)
            {
                string itemId = Component.ComponentID(CompSettingSoundOutputTile.CLASS_ID, key);
                FSLogger.Debug("SoundOutputData " + dataDict[key].soundOutputType.ToString());
                targetList.Add(itemId);
            }
            items = targetList.ToArray();

            return true;
        }
    }
}
