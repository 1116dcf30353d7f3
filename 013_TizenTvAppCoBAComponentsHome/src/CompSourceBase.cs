/*
 * Represents one input source as a home-screen component. It keeps a SourceInfo snapshot looked up
 * by instance ID, subscribes to SourceManager list changes in Run and unsubscribes in OnExit. When
 * the source changes, it pushes the new data to the current CompSourceElementBase and redraws.
 * Selection changes the source either before or after the base navigation, or hands off to a
 * multi-screen launch instead. Add-to-home opens the launcher switch page, then sends an
 * AppControl launch request with retries. Multi-screen-layer support is decided from the parent's
 * instance ID, or from UserData for virtual parentless instances, and gates focus, selection and
 * config listening.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Tizen.Applications;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Core.Manager;
using Tizen.TV.Service.CoBA.Core.Util;
using static Tizen.TV.Service.CoBA.Common.FSConfigAdapter;
using Tizen.Applications.Exceptions;
using Tizen.TV.Broadcast.TVService;
using Core = Tizen.TV.Service.CoBA.Core;

namespace Tizen.Tv.App.CoBA.Components.Home
{
    public class CompSourceBase : Component, IMenuEnabler, IMenuDelegator, IConfigIntListener
    {
        /// <summary>
        /// Static, so one lock and one added-to-home ID are shared by every source component in the
        /// process.
        /// </summary>
        private static object lockForAddToHome = new object();
        /// <summary>
        /// Backing field for AddedToHomeSourceID; AddToHome resets it to null on each call before
        /// launching anything.
        /// </summary>
        private static string addedToHomeSourceID = null;
        public SourceInfo SourceInfo { get; private set; } = null;
        /// <summary>
        /// Holds the exact delegate passed to RegisterEventHandler so OnExit can unregister the
        /// same instance; null means nothing is registered.
        /// </summary>
        protected SourceManager.SourceListChangedEvent delegateSourceListChangedEvent = null;
        /// <summary>
        /// Created in the constructor and set to null in OnExit; after that AddToHome returns
        /// false, and IsDuplicatedChild skips the app-list check.
        /// </summary>
        protected AppListManager alm = null;
        /// <summary>
        /// True means DoSourceChange runs before base.OnSelected navigates; false means it runs
        /// after navigation.
        /// </summary>
        protected bool SourceChangeFirstMode { get; set; } = true;
        /// <summary>
        /// Set by InitializeMSLayer; it switches WantToFocus, OnSelected routing, the NotDuplicated
        /// menu rule and the HomeMultiviewSupport listener.
        /// </summary>
        protected bool IsSupportMSLayer { get; set; } = false;

        public CompSourceBase(Component parent, string classId, string instanceId, SourceInfo sourceInfo)
                : base(parent, classId, instanceId)
        {
            // Must exist before IsDuplicated is called below, because IsDuplicatedChild consults
            // it.
            alm = new AppListManager(null);
            UpdateSourceInfo(sourceInfo);

            // Only logs, construction continues; with the base IsDuplicated, which returns true
            // for every non-original component, this fires for every non-original component.
            if (IsDuplicated() && !IsOriginalComponent())
            {
                FSLogger.InfoC("Duplicated : [" + ID + "]");
            }

            // Runs after the base constructor so Parent is available for the feature lookup, which
            // may also hide this component.
            InitializeMSLayer();
        }
        // Virtual
        public CompSourceBase(Component parent, string classId, string instanceId) : base(parent, classId, instanceId)
        {

        }

        /// <summary>
        /// Undoes what Run set up, in reverse: clears the shared selection flag, exits the current
        /// element and the base, then drops handlers and the app-list manager.
        /// </summary>
        public override void OnExit()
        {
            // OnSelected returns early while this shared flag is true, so leaving must clear it or
            // the next selection would be ignored.
            SourceData.GetInstance().IsSelectedMSLayer = false;
            (CurrentElement as CompSourceElementBase)?.OnExit();
            base.OnExit();
            FSLogger.InfoC($"[{ID} (parent: {Parent?.ID})]");

            FinalizeMSLayer();

            // Skips unregistering when Run never registered, and nulls the field so a second
            // OnExit does nothing.
            if (delegateSourceListChangedEvent != null)
            {
                Core.Manager.SourceManager.GetInstance().UnregisterEventHandler(delegateSourceListChangedEvent);
                delegateSourceListChangedEvent = null;
            }

            // Mirrors the registration in Run, which is also conditioned on IsSupportMSLayer.
            if (IsSupportMSLayer)
            {
                FSConfigAdapter.GetInstance().UnregisterConfigIntChanged(IntKey.HomeMultiviewSupport, this);
            }
            alm = null;
        }

        /// <summary>
        /// Reflection factory: returns null when SourceManager has no SourceInfo for instanceId.
        /// Activator passes (parent, instanceId, sourceInfo), so sourceType needs a public
        /// constructor with those three parameters.
        /// </summary>
        public static Component CreateSourceInstance(Type sourceType, Component parent, string instanceId)
        {
            SourceInfo sourceInfo;
            SourceManager.GetInstance().GetSourceInfo(instanceId, out sourceInfo);

            if (sourceInfo == null)
            {
                FSLogger.ErrorC("Unavailable Instance ID : [" + instanceId + "]");
                return null;
            }

            // The "as" cast yields null if the created object is not a Component.
            return Activator.CreateInstance(sourceType, parent, instanceId, sourceInfo) as Component;
        }

        public override void Run(int syncCount = 0)
        {
            // Base Run goes first; the source-list registration and element event registration
            // follow it.
            base.Run(syncCount);

            delegateSourceListChangedEvent = new SourceManager.SourceListChangedEvent(OnSourceListChangedEvent);
            SourceManager.GetInstance().RegisterEventHandler(delegateSourceListChangedEvent, false);

            // For virtual parentless instances, IsSupportMSLayer is computed here from UserData,
            // so the listener check just below sees the right value.
            if (IsVirtual && Parent == null)
            {
                FSLogger.ErrorC(ID + " is created by NotFoundEntityHandler!!!");
                InitializeMSLayer();
            }

            if (IsSupportMSLayer)
            {
                FSConfigAdapter.GetInstance().RegisterConfigIntChanged(IntKey.HomeMultiviewSupport, this);
            }

            // Re-reads SourceManager's current info for this instance and replaces the snapshot
            // only when it differs; Android launcher sources keep their snapshot.
            if (SourceInfo != null && SourceInfo.SourceType != SourceType.ANDROID_LAUNCHER)
            {
                SourceInfo info;
                SourceManager.GetInstance().GetSourceInfo(InstanceID, out info);
                if (info != null && SourceInfo.Equals(info) == false)
                {
                    FSLogger.ErrorC("Update SourceInfo (" + ID + ")");
                    UpdateSourceInfo(info, true);
                    UpdateItem();
                }
            }

            // The current element registers its own events on every Run.
            var currentSourceElement = CurrentElement as CompSourceElementBase;
            if (currentSourceElement != null)
            {
                currentSourceElement.RegisterEvent();
            }
        }

        public override bool WantToFocus(ref int priority)
        {
            // In multi-screen-layer mode the wish to focus comes from the preview manager for the
            // Source layer, always at priority 0.
            if (IsSupportMSLayer)
            {
                priority = 0;
                return Tizen.TV.ScreenOnScreen.MVPreviewData.MVPreviewWantToFocusManager.GetValue
                       (Tizen.TV.ScreenOnScreen.MVPreviewData.PreviewLayerType.Source);
            }
            else
            {
                string currentSourceId;
                Core.Manager.CurrentSourceInfo.Status status;
                CurrentSourceInfo.GetCurrentSource(out currentSourceId, out status);

                // Example: current source "TV" with status ReadyForThumbnail on the "TV" instance
                // gives priority 10 and true; any other matching ID needs status FocusMonitoring.
                if (!string.IsNullOrEmpty(currentSourceId) && currentSourceId.Equals(InstanceID))
                {
                    if (status == Core.Manager.CurrentSourceInfo.Status.FocusMonitoring
                        || (currentSourceId.Equals("TV") && status == Core.Manager.CurrentSourceInfo.Status.ReadyForThumbnail))
                    {
                        priority = 10;
                        return true;
                    }
                }

                return base.WantToFocus(ref priority);
            }
        }

        public override void OnSelected(Element element)
        {
            FSLogger.InfoC($"[{ID}] OnSelected!!!");

            // If the class ID is in the disclaimer list and the dialog is shown, selection stops
            // after logging: no source change, navigation or KPI.
            if (Globals.needToCheckDisclaimerSourceList.Any(id => (id == ClassID))
                && Core.Util.Message.Show(Core.Util.Message.Type.DisclaimerDlg))
            {
                FSLogger.ErrorC($"[{ID}] Show DisclaimerWarning");
            }
            else
            {
                // Blocks repeat selection while the shared flag is set; OnUnfocused and OnExit
                // clear it.
                if (SourceData.GetInstance().IsSelectedMSLayer)
                {
                    FSLogger.ErrorC($"[{ID}] is already selected once. Return");
                    return;
                }

                // Only for sources outside the default list: when the config value is 0 and this
                // component supports the multi-screen layer, a successful multi-screen launch ends
                // selection without a source change or navigation.
                if (!Globals.defaultSourceList.Any(id => (id == ID)))
                {
                    int allowBroadcast = -1;
                    FSConfigAdapter.GetInstance().GetConfigInt(IntKey.ConfigContext_MultivewBroadcastSupport, out allowBroadcast);
                    if (allowBroadcast == 0 && IsSupportMSLayer)
                    {
                        if (CompSourceMultiviewCommon.LaunchMultiScreenForSero(InstanceID))
                        {
                            return;
                        }
                    }
                }

                // The two checks on SourceChangeFirstMode are exclusive, so DoSourceChange runs
                // exactly once, either before or after base.OnSelected.
                if (SourceChangeFirstMode)
                {
                    FSLogger.DebugC("SourceChangeFirstMode:" + (SourceChangeFirstMode ? "T" : "F"));
                    DoSourceChange();
                }

                // Go to SourceLayer
                base.OnSelected(element);

                if (!SourceChangeFirstMode)
                {
                    FSLogger.DebugC("SourceChangeFirstMode:" + (SourceChangeFirstMode ? "T" : "F"));
                    DoSourceChange();
                }

                // Reported only after the source change and navigation have both run.
                KPIManager.SendSelect(this);
            }
        }

        public override void OnFocused(Element element)
        {
            base.OnFocused(element);
            // Refreshes the menu on each focus so enabler-driven entries match the current state.
            UpdateMenu();
        }

        public override void OnUnfocused(Element element)
        {
            // Clearing the shared flag on unfocus allows the next OnSelected to proceed.
            SourceData.GetInstance().IsSelectedMSLayer = false;
            base.OnUnfocused(element);
        }

        public override string ContentInfo()
        {
            // Original components report the fixed "SOURCE"; others report the element title, or
            // the source type name when there is no element.
            if (IsOriginalComponent())
            {
                return "SOURCE";
            }
            CompSourceElementBase element = this.CurrentElement as CompSourceElementBase;
            return element != null ? element.title : SourceInfo.SourceType.ToString();
        }

        public override string ContentType()
        {
            return "source";
        }

        public override string AcceleratorSectionInfo()
        {
            // The section title comes from the grandparent when it is a CompSource; otherwise it
            // falls back to "Sources".
            if (Parent == null || Parent.Parent == null)
            {
                return "Sources";
            }

            var sourceLayer = Parent.Parent as CompSource;

            return sourceLayer != null ? sourceLayer.Title() : "Sources";
        }

        public override string AcceleratorInfo()
        {
            CompSourceElementBase element = this.CurrentElement as CompSourceElementBase;
            return element != null ? element.title : SourceInfo.SourceType.ToString();
        }

        public override string AcceleratorType()
        {
            return "source";
        }

        public override string VoiceName()
        {
            CompSourceElementBase element = this.CurrentElement as CompSourceElementBase;
            // Uses rawTitle, not the title used for content and accelerator info.
            return element != null ? element.rawTitle : SourceInfo.SourceType.ToString();
        }

        /// <summary>
        /// Only HomeMultiviewSupport is registered, in Run; its change triggers a full UpdateAll.
        /// </summary>
        public void OnChange(IntKey key, int changedValue)
        {
            FSLogger.InfoC("Vconf Changed [" + FSLogger.GetEnumName(key) + "] => [" + changedValue + "]");
            switch (key)
            {
                case IntKey.HomeMultiviewSupport:
                    UpdateAll();
                    break;
                default:
                    break;
            }
        }

        public virtual bool CheckMenuEnabler(MenuEnablerType type)
        {
            // Maps each menu enabler type to a check; unlisted types give false.
            switch (type)
            {
                case MenuEnablerType.MbrAbility: return HasMbrAbility();
                case MenuEnablerType.NotDuplicated:
                    // Any one of these conditions disables the menu whatever the duplicate state,
                    // including multi-screen-layer support and a required login that has not
                    // happened.
                    if (CompSourceCommon.IsSupportAoT || FSSystemProperty.IsSignage || IsMaintenanceMode() || IsSupportMSLayer
                        || !Singleton<Disclaimer>.GetInstance().IsDisclaimerAgreeDefault()
                        || (!SsoUtil.IsLogin() && SsoUtil.CheckEnforceLogin()))
                    {
                        return false;
                    }
                    return !IsDuplicated();
                case MenuEnablerType.Editable:
                    // Editing is disabled while any multiview, multiview setup or multi-HDMI mode
                    // is on.
                    if (CompSourceMultiviewCommon.IsMultiViewOn || CompSourceMultiviewCommon.IsMultiViewSetupOn
                        || CompSourceMultiviewCommon.IsMultiHdmiOn)
                    {
                        return false;
                    }
                    return IsEditable();
                case MenuEnablerType.OriginalComponent: return IsOriginalComponent();
                case MenuEnablerType.AnynetPlus: return IsAnynetPlusMenuSupported();
                case MenuEnablerType.Usb: return IsUsb();
                case MenuEnablerType.SetUpTVAvailable: return IsSetUpTVAvailable();
                case MenuEnablerType.SetUpUsbInputPortSupport: return IsUsbInputPortSetUp();
                // HDD format needs both a USB source and manual HDD format support.
                case MenuEnablerType.HDDFormatSupport: return IsUsb() && CompSourceCommon.IsManualHDDFormatSupport;
                default: break;
            }

            return false;
        }

        public virtual bool HasMbrAbility()
        {
            return false;
        }

        public virtual bool IsDuplicated()
        {
            // Original components check both their own ID and the live-TV-class ID built from the
            // same instance ID; every non-original counts as duplicated.
            if (IsOriginalComponent())
            {
                string liveTVSourceID = Component.ComponentID(Globals.LIVETV_CLASSID, InstanceID);

                return (this.IsDuplicatedChild(ID) || this.IsDuplicatedChild(liveTVSourceID));
            }
            return true;
        }

        public virtual bool IsMaintenanceMode()
        {
            int maintenanceMode;
            // Reads the maintenance_mode vconf key; only the value 1 counts as maintenance mode.
            Tizen.TV.System.Vconf.GetInt("db/menu/maintenance_mode", out maintenanceMode);
            return maintenanceMode == 1;
        }

        public virtual bool IsEditable()
        {
            return false;
        }

        public virtual bool IsOriginalComponent()
        {
            // Without a parent, sidebar mode decides; with a parent, its class ID must equal the
            // source-layer class ID.
            if (this.Parent == null)
            {
                return CompSourceCommon.IsSidebarMode;
            }

            return (this.Parent as Entity).ClassID == Globals.CLASS_ID_SOURCE_LAYER;
        }

        public virtual bool IsAnynetPlusMenuSupported()
        {
            return false;
        }

        public virtual bool IsUsb()
        {
            return false;
        }

        public virtual bool IsSetUpTVAvailable()
        {
            return false;
        }

        public virtual bool IsUsbInputPortSetUp()
        {
            return false;
        }

        public virtual void DelegateAddToHome()
        {
            FSLogger.InfoC($"[{ID}] DelegateAddToHome() called!!!");

            // Only original components can add to home; live-TV-capable types connected to a cable
            // box register the live-TV component ID instead of their own.
            if (IsOriginalComponent())
            {
                string id = ID;
                if (Globals.liveTVSupportSourceTypes.Any(type => (type == SourceInfo.SourceType)) &&
                    SourceManager.GetInstance().IsLiveTVCableBox(SourceInfo))
                {
                    id = ComponentID(Globals.LIVETV_CLASSID, InstanceID);
                }

                AddToHome(id);
            }
        }

        protected bool AddToHome(string componentID)
        {
            // Reset first so a stale ID from an earlier add-to-home is never seen.
            AddedToHomeSourceID = null;

            if (alm == null)
            {
                FSLogger.ErrorC("[" + componentID + "] ==> alm is null!!!");
                return false;
            }

            // A null SourceInfo passes null as the category name.
            string categoryID = Singleton<SourceCategoryInfoManager>.GetInstance().GetCategoryID(SourceInfo?.SourceCategory.ToString());
            LaunchSwitchPage(categoryID);
            try
            {
                Dictionary<String, String> payload = new Dictionary<String, String>();
                payload.Add(Globals.ADDTOHOME_TYPE, Globals.ADDTOHOME_TYPE_SOURCE);
                payload.Add(Globals.ADDTOHOME_ID, componentID);
                payload.Add(Globals.ADDTOHOME_FROM, AddToHomeManager.AddToHomeFrom.INFOCARD.ToString());

                // LaunchCategory catches its own launch exceptions, so true is returned even when
                // every attempt fails; this catch covers building the payload.
                LaunchCategory(Globals.ADDTOHOME_RETRY_COUNT, payload);
                return true;
            }
            catch (Exception e)
            {
                FSLogger.ErrorC("[" + componentID + "] ==> Exception: " + e.Message);
                return false;
            }
        }

        /// <summary>
        /// Start the switch app
        /// </summary>
        internal static void LaunchSwitchPage(string switchPage)
        {
            // The payload carries one "switch_page" entry; the target package name comes from the
            // InstalledLauncherPackage config string.
            Dictionary<string, string> payload = null;

            payload = new Dictionary<string, string>();
            payload.Add("switch_page", switchPage);

            string launchApp;
            FSConfigAdapter.GetInstance().GetConfigStr(StrKey.InstalledLauncherPackage, out launchApp);
            AppLauncher.LaunchApp(launchApp, payload, false);
        }

        /// <summary>
        /// app launch
        /// </summary>
        internal void LaunchCategory(int tryTimes, Dictionary<string, string> payload)
        {
            // do-while, so at least one attempt is made even when tryTimes is 0 or less. Success
            // sets tryTimes to 0. Rejected, timeout and app-not-found errors keep the remaining
            // count; any other error stops. Example: tryTimes 3 with two timeouts then success
            // makes three attempts.
            do
            {
                try
                {
                    // If app is not run, retry helps to send launch request again, cause of timeout, temporary failure in system
                    tryTimes--;

                    var appControl = new AppControl();
                    // The target app ID is resolved from the source category on each attempt.
                    var appId = Singleton<SourceCategoryInfoManager>.GetInstance().GetProcessName(SourceInfo?.SourceCategory.ToString());
                    appControl.ApplicationId = appId;
                    foreach (var pair in payload)
                    {
                        appControl.ExtraData.Add(pair.Key, pair.Value);
                    }

                    AppControl.SendLaunchRequest(appControl);
                    tryTimes = 0;
                }
                catch (Exception e)
                {
                    if (e is LaunchRejectedException || e is TimeoutException || e is AppNotFoundException)
                    {
                        FSLogger.InfoC("Remain retry(" + tryTimes + "), Launch Fail: " + e.Message);
                    }
                    else
                    {
                        // No need to retry, so retry count 0
                        tryTimes = 0;
                        FSLogger.InfoC("Launch Error: " + e.Message);
                    }
                }
            }
            while (tryTimes > 0);
        }

        /// <summary>
        /// This functino is to make sure HOME got ADD_TO_HOME event from Infocard before LoginMiniForAddToHome. 
        /// Infocard sends PAUSED->RECV(ADD_TO_HOME)->RESUMED to Home
        /// </summary>
        public static string AddedToHomeSourceID
        {
            get
            {
                // Reads and writes take the same lock so threads see a consistent value.
                lock (lockForAddToHome)
                {
                    return addedToHomeSourceID;
                }
            }
            set
            {
                lock (lockForAddToHome)
                {
                    addedToHomeSourceID = value;
                }
            }
        }

        #region AccessoryMenu
        /// <summary>
        /// Calling this on a class that does not override it throws NotImplementedException
        /// carrying the component ID.
        /// </summary>
        public virtual void DelegateGetDetailInformation(out ResourceSource.UsbDetailInfo viewInfo)
        {
            throw new NotImplementedException("[" + ID + "]");
        }

        /// <summary>
        /// Same as above: without an override it throws with the component ID.
        /// </summary>
        public virtual void DelegateGetPayloadForHddFormat(out Dictionary<string, string> payload)
        {
            throw new NotImplementedException("[" + ID + "]");
        }

        public virtual void DelegateGetPayloadForEditMenu(out Dictionary<string, string> payload)
        {
            CompSourceCommon.GetPayloadForEditMenu(this.InstanceID, out payload);
        }

        public virtual void DelegateGetPayloadForSetUpTVMenu(out Dictionary<string, string> payload)
        {
            // With no SourceInfo, the exception is only logged and payload comes back null, so
            // callers must check it.
            if (SourceInfo == null)
            {
                FSLogger.Exception(new InvalidOperationException("[" + ID + "] SourceInfo is NULL!"));
                payload = null;
                return;
            }

            // Writes the device type and brand config before the PROVIDER_SETUP payload is
            // returned.
            SetBrandName(SourceInfo.SourceType);

            payload = new Dictionary<string, string>() { { "type", "PROVIDER_SETUP" } };
        }

        protected void SetBrandName(SourceType sourceType)
        {
            try
            {
                // Stores the SourceType enum as its integer value.
                FSConfigAdapter.GetInstance().SetConfigInt(IntKey.SourceConnectedDeviceType, Convert.ToInt32(sourceType));

                List<String> manufactorNameCandidates;
                SourceManager.GetInstance().GetBrandNameForSTB(sourceType, out manufactorNameCandidates);

                if (manufactorNameCandidates != null)
                {
                    // Takes candidate 0 if present and non-null, else candidate 1 if non-null.
                    // Example: [null, "X"] sets "X"; an empty list leaves SourceProviderList
                    // untouched.
                    if (manufactorNameCandidates.Count > 0 && manufactorNameCandidates[0] != null)
                    {
                        FSLogger.InfoC("[" + ID + "] Set 1st BrandName : " + manufactorNameCandidates[0]);
                        FSConfigAdapter.GetInstance().SetConfigStr(StrKey.SourceProviderList, manufactorNameCandidates[0]);
                    }
                    else if (manufactorNameCandidates.Count > 1 && manufactorNameCandidates[1] != null)
                    {
                        FSLogger.InfoC("[" + ID + "] Set 2nd BrandName : " + manufactorNameCandidates[1]);
                        FSConfigAdapter.GetInstance().SetConfigStr(StrKey.SourceProviderList, manufactorNameCandidates[1]);
                    }
                }
            }
            catch (Exception e)
            {
                // Failures are logged and swallowed, so the payload is still returned.
                FSLogger.Exception(e);
            }
        }
        #endregion // AccessoryMenu

        #region Event Handler
        /// <summary>
        /// The registered delegate stays fixed while subclasses override
        /// HandleSourceListChangedEvent.
        /// </summary>
        private void OnSourceListChangedEvent(object sender, SourceListChangedEventArgs e)
        {
            HandleSourceListChangedEvent(sender, e);
        }

        public virtual void HandleSourceListChangedEvent(object sender, SourceListChangedEventArgs e)
        {
            string id = InstanceID;
            // Flags are all computed before any step below changes InstanceID.
            bool bModified = e.modifiedList.Contains(InstanceID);
            bool bMBRModified = e.mbrChangedList.Keys.Contains(InstanceID);
            bool bDLNASourceAdded = false;
            bool bNeedUIUpdate = e.addedList.Contains(InstanceID) && InstanceID.StartsWith("DLNA");
            // Compares power state against the event's entry for this instance ID, only when
            // NoHdmiIdent applies and the instance is in the modified list.
            bool bNoHDMIPowerModified = CompSourceCommon.IsNoHdmiIdent && e.modifiedList.Contains(InstanceID) && !(this.SourceInfo.PowerState == e.sourceInfoList[id].PowerState);

            // A changed MBR maps the old instance ID to a new one; id switches to the new ID and
            // the source is treated as modified.
            if (bMBRModified)
            {
                bModified = true;

                id = e.mbrChangedList[InstanceID];

                FSLogger.InfoC("[" + ID + "] MBR Changed Source - Old:[" + InstanceID + "] -> New:[" + id + "]");

                // Original components are kept in place with the new InstanceID. The sidebar cache
                // entry stored under the old ID is replaced by one keyed by ID read after the
                // reassignment, carrying the new connection state.
                if (IsOriginalComponent())
                {
                    // Update Source Cache for sidebar, because new instance id doesn't exist in hierarchy
                    string sourceId = ID;
                    InstanceID = id;
                    SourceData.GetInstance().ReplaceSourceCacheItem(sourceId, new KeyValuePair<string, Tuple<string, bool>>(ID,
                        new Tuple<string, bool>(ID, e.sourceInfoList[id].ConnectionState)));
                }
                else
                {
                    // Other components are renamed through a fresh AppListManager, and a reload is
                    // scheduled at the end.
                    new AppListManager(null).RenameComponent(ID, CompSourceCommon.GenerateComponentID(SourceInfo.SourceType, id));
                    bDLNASourceAdded = true;
                }
            }

            if (bModified)
            {
                FSLogger.InfoC("[" + ID + "] Modified Source : " + id);

                UpdateCurrentSourceMonitor(id);

                // Specialized update
                switch (SourceInfo.SourceType)
                {
                    case SourceType.HDMI:
                    case SourceType.HDMI1:
                    case SourceType.HDMI2:
                    case SourceType.HDMI3:
                        SourceInfo info;
                        SourceManager.GetInstance().GetSourceInfo(InstanceID, out info);
                        if (info != null)
                        {
                            UpdateSourceInfo(info, true);
                        }
                        break;
                    default:
                        UpdateSourceInfo(e.sourceInfoList[id], true);
                        break;
                }
                UpdateItem();
            }

            // A newly added instance whose ID starts with "DLNA" is refreshed even if it is not in
            // the modified list.
            if (bNeedUIUpdate)
            {
                FSLogger.ErrorC("update DLNA : " + InstanceID);
                UpdateSourceInfo(e.sourceInfoList[id], true);
                UpdateItem();
            }

            if (bNoHDMIPowerModified)
            {
                FSLogger.ErrorC("update Power State : " + InstanceID);
                UpdateSourceInfo(e.sourceInfoList[id], true);
                UpdateMenu();
            }

            // The reload is sent through FSEventManager rather than run inside the handler.
            if (bDLNASourceAdded)
            {
                FSLogger.InfoC("[" + ID + "] >>>>> Reload");
                FSEventManager.Send<FSEventManager.Object>(OnReload, new FSEventManager.Object(null));
            }
        }

        protected void OnReload(FSEventManager.Object context)
        {
            FSLogger.InfoC("[" + ID + "]");
            m_control?.Load();
        }
        #endregion Event Handler

        public virtual void UpdateSourceInfo(SourceInfo sourceInfo, bool updateElement = false)
        {
            // A null sourceInfo is ignored and the previous snapshot kept; with updateElement, the
            // current element refreshes its menu and content.
            if (sourceInfo != null)
            {
                SourceInfo = sourceInfo;

                if (updateElement)
                {
                    var currentElement = CurrentElement as CompSourceElementBase;
                    if (currentElement != null)
                    {
                        currentElement.UpdateMenu();
                        currentElement.Update();
                    }
                }
            }
        }
        public virtual void DoSourceChange()
        {
            // Throws when SourceInfo is null; otherwise it asks for the change by InstanceID with
            // the multi-screen-layer flag.
            if (SourceInfo == null)
            {
                throw new Exception("[" + ID + "] Invalid Source Info");
            }
            CompSourceCommon.ChangeSource(InstanceID,null,null,IsSupportMSLayer);
        }

        protected virtual bool IsGameConsole()
        {
            return false;
        }

        protected bool IsDuplicatedChild(string childID)
        {
            // Outside sidebar mode, a component already known to the app list counts as a
            // duplicate.
            if (CompSourceCommon.IsSidebarMode == false)
            {
                if (alm != null && alm.CheckComponent(childID))
                {
                    return true;
                }
            }

            string pivotKey;
            string pivotValue;
            // Splits the component ID into key and value; the source is a duplicate if any
            // launcher source list entry equals the value.
            Component.SeperateComponentID(childID, out pivotKey, out pivotValue);

            List<string> others = CompSourceCommon.GetLauncherSourceLists(pivotValue);
            foreach (string other in others)
            {
                if (string.Equals(other, pivotValue))
                {
                    FSLogger.ErrorC(childID + " is in other app");
                    return true;
                }
            }

            return false;
        }

        public void UpdateMenu()
        {
            FSLogger.InfoC("[" + ID + "] Update Menu");
            var currentElement = CurrentElement as CompSourceElementBase;
            if (currentElement != null)
            {
                // UpdateItem runs only when the element reports that its menu changed.
                if (currentElement.UpdateMenu())
                {
                    UpdateItem();
                }
            }
        }

        protected virtual void UpdateCurrentSourceMonitor(string sourceID)
        {
            var currentElement = CurrentElement as CompSourceElementBase;
            if (currentElement != null)
            {
                // Passes the possibly MBR-renamed source ID to the element's current-source
                // monitor.
                currentElement.UpdateCurrentSourceMonitorSourceID(sourceID);
            }
        }

        #region MSLayer
        void InitializeMSLayer()
        {
            // Virtual parentless instances take the component ID from UserData and test the
            // feature on its pivot value; without UserData, IsSupportMSLayer stays false.
            if (IsVirtual && Parent == null)
            {
                FSLogger.ErrorC("Intance created by NotFoundEntityHandler. % s1" + ID);
                string instanceId = this.UserData()?.ToString();
                if (instanceId == null)
                {
                    return;
                }
                else
                {
                    FSLogger.ErrorC("[Virtual] " + ID + " (p: " + instanceId + ")");

                    string pivotKey;
                    string pivotValue;

                    Component.SeperateComponentID(instanceId, out pivotKey, out pivotValue);
                    IsSupportMSLayer = CompSourceMultiviewCommon.HasSupportFeature(pivotValue, Globals.SUPPORT_FEATURE_MULTISCREEN_LAYER);
                }
            }
            else
            {
                // Otherwise the parent's instance ID decides; supported components are hidden
                // unless this package is the multi-screen app.
                IsSupportMSLayer = CompSourceMultiviewCommon.HasSupportFeature(Parent?.InstanceID, Globals.SUPPORT_FEATURE_MULTISCREEN_LAYER);
                if (IsSupportMSLayer && DB.PACKAGE_NAME != Globals.APP_ID_MULTISCREEN)
                {
                    Visible = false;
                }
            }
        }

        void FinalizeMSLayer()
        {
        }
        #endregion
    }
}
