/*
 * Wraps one broadcast service record (ServiceData) as a bindable channel-list item. Channel name,
 * number, logo and program title are fetched on first read and kept in fields, and setters raise
 * PropertyChanged only when the value differs. Those notifications are posted to the main thread,
 * and only while the static EnableDataChangeNotification switch is on. Present-program data comes
 * from one HCProgramAPI shared by all items; a read that finds it missing asks ChannelDataFetcher
 * for it and returns an empty default for now. Lock, name and origin-major changes are written
 * into ServiceData, and some of them are saved through a TV service created for each call.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Runtime.CompilerServices;
using Tizen.TV.App.ChannelList.Common;
using Tizen.TV.Application.Utility;
using Tizen.TV.Broadcast.ItvsHybridInfo;
using Tizen.TV.Broadcast.TVService;
using Tizen.TV.Broadcast.TVService.API.Interface;
using Tizen.TV.Broadcast.TVService.Types;

namespace Tizen.TV.App.ChannelList.Common
{
    /// <summary>
    /// The debugger shows ToString, which returns the DebugDisplay text.
    /// </summary>
    [DebuggerDisplay("{ToString()}")]
    public class ChannelItemData : INotifyPropertyChanged, ICloneable
    {
        private bool isChecked = false;
        private bool isSelected = false;
        /// <summary>
        /// A null value means the title has not been fetched yet. FetchTitle returns an empty
        /// string on failure; the Title getter keeps an empty value, but FetchUIRelatedData fetches
        /// again while it is empty.
        /// </summary>
        private string programName = null;
        private ProgramInfo programInfo = null;
        /// <summary>
        /// A null value means the name has not been fetched yet; the ChannelName getter fills it on
        /// first read.
        /// </summary>
        protected string serviceName = null;
        /// <summary>
        /// This holds only a logo that was set explicitly. Values that MainIcon takes from the
        /// cache or the default icon are returned without being stored here.
        /// </summary>
        private string logoURL = null;
        /// <summary>
        /// A null value means the number has not been fetched yet. An empty string from
        /// FetchChannelNumber counts as fetched and is not requested again.
        /// </summary>
        private string channelNumber = null;
        /// <summary>
        /// Getters treat a null value as "no data" and return defaults. Dispose disposes this
        /// object and sets it to null.
        /// </summary>
        protected ServiceData data = null;

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Reads fields directly, not properties, so showing an item in a log or debugger never
        /// starts a lazy fetch or a ChannelDataFetcher request.
        /// </summary>
        private string DebugDisplay => $"[ChannelItemData: {(IsSelected ? "(*)" : "")} {channelType}, {channelNumber} {serviceName}, id:{serviceId}]";

        public override string ToString()
        {
            return DebugDisplay;
        }

        /// <summary>
        /// Null until FetchProgramData stores a present-program record. ProgramData() reads it, and
        /// every program-related getter goes through that check.
        /// </summary>
        private IHCProgram programData = null;
        /// <summary>
        /// Holds the last percentage computed by Progress. UpdateProgramProgress compares against
        /// it to decide whether to notify. The not-started branch of Progress does not assign it,
        /// so that branch returns the previously stored value.
        /// </summary>
        private uint programProgress = 0;
        /// <summary>
        /// Static, so every item shares one program API instance.
        /// </summary>
        static HCProgramAPI hcProgramApi = new HCProgramAPI();

        private bool activeItemForReorder = false;
        private ulong serviceId = 0;

        /// <summary>
        /// Unknown means the PVR state has not been queried yet; the Recording getter queries it
        /// once.
        /// </summary>
        private RecordingMode recordingMode = RecordingMode.Unknown;

        /// <summary>
        /// Set once in the public constructor. IsVirtualChannel, IsAnalogChannel, IsDigital and the
        /// number format all depend on it.
        /// </summary>
        private ChannelType channelType = ChannelType.UNCHECKED;
        /// <summary>
        /// Only stored here. UpdateProgramInfo clears it before requesting a forced fetch.
        /// </summary>
        private bool fetchRequestSent = false;
        /// <summary>
        /// Set by UpdateProgramInfo. FetchProgramInfo refreshes program icons only while it is
        /// true.
        /// </summary>
        private bool HandleProgramIcons = false;

        /// <summary>
        /// Holds the major number read at construction. UpdateOriginMajor brings it in line with
        /// the current Major.
        /// </summary>
        protected ushort originMajor;

        /// <summary>
        /// Leaves data null and serviceId 0, so every data-null branch applies until a subclass
        /// fills these fields.
        /// </summary>
        protected ChannelItemData() { }

        /// <summary>
        /// Caches id, channel type and major now. Everything else is fetched on demand.
        /// </summary>
        public ChannelItemData(ServiceData d)
        {
            data = d;
            serviceId = d.GetServiceId();
            channelType = (ChannelType)d.Get(ServiceDataTag.CHANNEL_TYPE);
            originMajor = (ushort)d.GetMajor();
        }

        /// <summary>
        /// Builds the copy around the same ServiceData reference and copies the four cached text
        /// fields. Selection, check state, program data, icons, recording mode and event
        /// subscribers are not carried over. originMajor is read again from data, so a copy made
        /// after a Major change gets the new major as its origin.
        /// </summary>
        public object Clone()
        {
            ChannelItemData n = new ChannelItemData(data);
            n.programName = programName;
            n.serviceName = serviceName;
            n.logoURL = logoURL;
            n.channelNumber = channelNumber;
            return n;
        }

        /// <summary>
        /// One switch for all instances. While it is false, NotifyPropertyChanged only logs and
        /// drops the change.
        /// </summary>
        public static bool EnableDataChangeNotification = false;

        internal static void BeginInvokeOnMainThread(Action action)
        {
            // Queues the action for the main loop and returns at once, without waiting for it to
            // run.
            Tizen.Applications.CoreApplication.Post(action);
        }

        /// <summary>
        /// Notification of property changed, dispatched on the main thread
        /// </summary>
        /// <param name="propertyName"></param>
        public void NotifyPropertyChanged([CallerMemberName] string propertyName = "")
        {
            // With CallerMemberName, a call from a setter passes that property's name. The name is
            // captured when the action is posted, but handlers run later on the main thread and
            // may see values newer than at call time. A handler exception is logged as fatal and
            // not rethrown.
            if (!EnableDataChangeNotification)
            {
                Logger.Info("Notification not enabled, ignoring");
            }
            else
            {
                BeginInvokeOnMainThread(() =>
                {
                    try
                    {
                        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
                    }
                    catch (Exception e)
                    {
                        Logger.Fatal("Exception on PropertyChange invoke: " + e);
                    }
                });
            }
        }

        /// <summary>
        /// Logs every assignment but notifies only when the value really changes.
        /// </summary>
        public bool IsSelected
        {
            get
            {
                return isSelected;
            }
            set
            {
                // The comparison must happen before the assignment, or it would always report no
                // change.
                bool changed = !(isSelected == value);
                Logger.Debug($"isSelected {isSelected} -> {value} for channel = {this} selectionChanged = {changed}, {GetHashCode()}");
                isSelected = value;
                if (changed)
                {
                    NotifyPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Simply the inverse of IsRemembered, so an item with null data counts as disabled.
        /// </summary>
        public virtual bool IsDisabled
        {
            get
            {
                bool ret = !IsRemembered;
                Logger.Debug($"disabled={ret}");
                return ret;
            }
        }

        public bool IsChecked
        {
            get => isChecked;
            set
            {
                Logger.Debug($"{value}");
                // Assigning the same value is a no-op, with no notification.
                if (isChecked != value)
                {
                    Logger.Debug("");
                    isChecked = value;
                    NotifyPropertyChanged();
                }
            }
        }

        /// <summary>
        /// The private setter is used only by Dispose.
        /// </summary>
        public ServiceData ServiceData { get => data; private set => data = value; }

        /// <summary>
        /// Returns the id cached by the constructor, so it stays readable after Dispose clears
        /// data.
        /// </summary>
        public virtual ulong ServiceId => serviceId;

        /// <summary>
        /// Loads program data first so that FetchTitle sees the fresh record. With force=false,
        /// only a missing title or logo is fetched; with force=true, both are fetched again.
        /// </summary>
        public void FetchUIRelatedData(bool force)
        {
            Logger.Debug($"start [{ServiceId}], force:{force}");
            FetchProgramData(force);

            // An empty title (a failed fetch) is retried on every call, not only when forced.
            if (string.IsNullOrEmpty(this.programName) || force)
            {
                var tmpTitle = FetchTitle();
                if (this.programName != tmpTitle)
                {
                    this.Title = tmpTitle;
                }
            }
            Logger.Debug($"title: '{this.programName}'");

            if (this.logoURL == null || force)
            {
                var tmpLogo = FetchMainIcon();
                // An empty logo result keeps the current logo. A null result still differs from an
                // existing logo, so a forced fetch that returns null clears it.
                if ((this.logoURL != tmpLogo) && (String.Empty != tmpLogo))
                {
                    Logger.Debug("Set " + tmpLogo + " as MainIcon");
                    this.MainIcon = tmpLogo;
                    // Storing the logo by service id lets the MainIcon getter of any item for this
                    // service find it without fetching.
                    ChannelCache.SetMainIcon(this.serviceId, this.MainIcon);
                }
            }
            Logger.Debug($"icon: '{this.logoURL}'");
            Logger.Debug($"end [{this}]");
        }

        /// <summary>
        /// Not cached here; each call asks ChannelUtils again. The ChannelName getter does the
        /// caching.
        /// </summary>
        public string FetchChannelName()
        {
            Logger.Debug("GetMultilanguageServiceName");
            string retVal = ChannelUtils.GetMultilanguageServiceName(data);
            Logger.Debug("GetMultilanguageServiceName end");
            return retVal;
        }

        public virtual string ChannelName
        {
            get
            {
                Logger.Debug("");
                // A null result from FetchChannelName leaves the cache empty, so the next read
                // fetches again.
                if (serviceName != null)
                {
                    Logger.Debug("already have ChannelName");
                }
                else
                {
                    Logger.Debug($"Fetching ChannelName for {ServiceId}");
                    serviceName = FetchChannelName();
                    Logger.Debug($"ChannelName for {ServiceId} is {serviceName}");
                }
                return serviceName;
            }
            set
            {
                if (serviceName != value)
                {
                    serviceName = value;
                    NotifyPropertyChanged();
                }
            }
        }

        /// <summary>
        /// When program data is not loaded, ProgramData() queues a background fetch and this
        /// returns an empty string at once.
        /// </summary>
        public string FetchTitle()
        {
            string titleName = "";
            if (ProgramData() == null)
            {
                Logger.Error("Fail to get programData");
                return titleName;
            }

            // Uses the field directly, because ProgramData() has just confirmed it is not null.
            titleName = programData.Title();
            Logger.Fatal("programName = '" + titleName + "'");
            return titleName;
        }

        public string Title
        {
            get
            {
                // Only null triggers a fetch here; an empty title from an earlier failure is
                // returned as it is.
                if (programName != null)
                {
                    Logger.Debug("already have Title");
                }
                else
                {
                    Logger.Debug($"Fetching Title for {ServiceId}");
                    programName = FetchTitle();
                    Logger.Debug($"Title for {ServiceId} is {programName}");
                }
                return programName;
            }
            set
            {
                if (programName != value)
                {
                    programName = value;
                    NotifyPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Compares by reference, so a new ProgramInfo with equal contents still raises a
        /// notification.
        /// </summary>
        public ProgramInfo ProgramIcons
        {
            get
            {
                return programInfo;
            }
            set
            {
                if (programInfo != value)
                {
                    programInfo = value;
                    NotifyPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Not cached; each read asks the current program record again. Returns an empty string
        /// while program data is missing.
        /// </summary>
        public string ProgramDetailInfo
        {
            get
            {
                if (ProgramData() == null)
                {
                    Logger.Error("Fail to get programData");
                    return "";
                }

                string programDetail = programData.Detail();
                Logger.Debug($"programDetail = '{programDetail}'");
                return programDetail;
            }
        }

        /// <summary>
        /// Returns null when program data is missing or the start time is 0. Otherwise the end is
        /// start plus duration: start 3600 is 1970-01-01 01:00 UTC, and a duration of 1800 ends it
        /// at 01:30.
        /// </summary>
        public string ProgramTimeInfo
        {
            get
            {
                if (ProgramData() == null)
                {
                    Logger.Error("Fail to get programData");
                    return null;
                }

                // ProgramStartTime calls ProgramData() again; that is harmless, since the record
                // was just confirmed present.
                if (ProgramStartTime == 0) // no programs
                {
                    Logger.Error("No program start time");
                    return null;
                }

                DateTime timeStart = GetDTCTime(ProgramStartTime);
                DateTime timeEnd = timeStart.AddSeconds(ProgramDuration);
                string displayPgmTime = Tizen.TV.App.Utility.Utils.GetStartAndEndTimeString(timeStart, timeEnd);

                return displayPgmTime;
            }
        }

        /// <summary>
        /// Returns an empty string when there is no data. The text layout comes from TVSUtil, based
        /// on the channel type plus major and minor.
        /// </summary>
        public string FetchChannelNumber()
        {
            if (data == null)
            {
                Logger.Error("data is null");
                return "";
            }
            // The major and minor values are cut to ushort before formatting.
            var channelNumber = TVSUtil.GetChannelNumber(channelType, (ushort)(data.GetMajor()), (ushort)(data.GetMinor()));
            Logger.Debug("GetChannelNumber: " + channelNumber);
            return channelNumber;
        }

        public virtual string ChannelNumber
        {
            get
            {
                // An empty string is not null, so a failed fetch is cached and not retried.
                if (channelNumber != null)
                {
                    return channelNumber;
                }
                Logger.Debug($"Fetching ChannelNumber for {ServiceId}");
                channelNumber = FetchChannelNumber();
                Logger.Debug($"ChannelNumber for {ServiceId} is {channelNumber}");
                return channelNumber;
            }
            set
            {
                if (channelNumber != value)
                {
                    channelNumber = value;
                    NotifyPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Given in seconds, because ProgramTimeInfo and Progress pass it to AddSeconds. It is 0
        /// while program data is missing.
        /// </summary>
        public long ProgramDuration
        {
            get
            {
                if (ProgramData() == null)
                {
                    Logger.Error("Fail to get programData");
                    return 0;
                }

                return programData.Duration();
            }
        }

        /// <summary>
        /// Read as seconds since the Unix epoch by GetDTCTime. It is 0 when program data is
        /// missing, and ProgramTimeInfo treats 0 as "no program".
        /// </summary>
        public ulong ProgramStartTime
        {
            get
            {
                if (ProgramData() == null)
                {
                    Logger.Error("Fail to get programData");
                    return 0;
                }

                return programData.StartTime();
            }
        }

        /// <summary>
        /// The getter returns 0 without data. The setter writes into ServiceData and then replaces
        /// the cached ChannelNumber with the bare major digits: setting 12 makes it "12", with no
        /// minor part. That raises one notification for ChannelNumber and one for Major. Nothing is
        /// saved to the TV service here.
        /// </summary>
        public virtual ushort Major { get => (ushort)(data == null ? 0 : data.GetMajor()); set {
            if (data != null && Major != value)
            {
                data.SetMajor(value);
                ChannelNumber = value.ToString();
                NotifyPropertyChanged();
            }
            }
        }
        
        /// <summary>
        /// Read-only; only the constructor and UpdateOriginMajor change it.
        /// </summary>
        public ushort OriginMajor { get => originMajor; }

        public virtual ushort Minor
        {
            get
            {
                // Returns 0 when there is no data, like Major.
                return (ushort)(data == null ? 0 : data.GetMinor());
            }
        }

        public string FetchMainIcon()
        {
            // The result can be empty or null. FetchUIRelatedData ignores an empty result and lets
            // a null result clear the logo.
            var tmpLogo = TVSUtil.GetChannelLogo(ServiceId, IsVirtualChannel);
            Logger.Debug("tmpLogo: " + tmpLogo);
            return tmpLogo;
        }

        /// <summary>
        /// This should not be called directly - use MainIcon property instead
        /// </summary>
        /// <param name="isVirtualChannel"></param>
        protected string GetDefaultIcon(bool isVirtualChannel)
        {
            // The choice follows the IsVirtualChannel property: other channels get the standard
            // default icon resource, and VIRTUAL_MAIN channels get the alternate default icon
            // resource.
            if (!IsVirtualChannel)
            {
                return CLResourceUtility.GetResourcePath(CLResourceUtility.Resources.ChannelDefaultIcon);
            }
            else
            {
                return CLResourceUtility.GetResourcePath(CLResourceUtility.Resources.ChannelDefaultTVPlusIcon);
            }
        }

        /// <summary>
        /// The stored value can arrive boxed as int or as ushort. A non-negative int is cast to
        /// ushort without overflow checks, so 70000 becomes 4464. A negative int, any other type,
        /// or a missing ServiceData gives 0.
        /// </summary>
        public ushort LockedTimeStart
        {
            get
            {
                if (data == null)
                {
                    Logger.Error("data is null");
                    return 0;
                }

                {
                    // This block only logs the raw value and its runtime type; the switch below
                    // reads the tag again.
                    var log = data.Get(ServiceDataTag.LOCKED_TIME_START);
                    Logger.Debug($"type: {log.GetType().FullName} val: {log}");
                }
                Logger.Info("");

                switch (data.Get(ServiceDataTag.LOCKED_TIME_START))
                {
                    case int intValue:
                        {
                            var res = intValue;
                            Logger.Info($"res: {res}");
                            // A negative int falls through to the break and the final return of 0.
                            if (res >= 0) return (ushort)res;
                        }
                        break;
                    case ushort ushortValue:
                        {
                            var res = ushortValue;
                            Logger.Info($"res: {res}");
                            return res;
                        }
                    default:
                        {
                            {
                                Logger.Error("unsuccessful cast");
                                var log = data.Get(ServiceDataTag.LOCKED_TIME_START);
                                Logger.Error($"unsuccessful cast {log} {log.GetType().FullName}");
                            }
                        }
                        break;
                }

                Logger.Info("");
                return 0;
            }
        }

        /// <summary>
        /// Follows the same rules as LockedTimeStart, applied to the end-time tag.
        /// </summary>
        public ushort LockedTimeEnd
        {
            get
            {
                if (data == null)
                {
                    Logger.Error("data is null");
                    return 0;
                }


                {
                    var log = data.Get(ServiceDataTag.LOCKED_TIME_END);
                    Logger.Debug($"type: {log.GetType().FullName} val: {log}");
                }
                Logger.Info("");
                switch (data.Get(ServiceDataTag.LOCKED_TIME_END))
                {
                    case int intValue:
                        {
                            var res = intValue;
                            Logger.Info($"res: {res}");
                            // A negative int falls through to the final return of 0.
                            if (res >= 0) return (ushort)res;
                        }
                        break;
                    case ushort ushortValue:
                        {
                            var res = ushortValue;
                            Logger.Info($"res: {res}");
                            return res;
                        }
                    default:
                        {
                            {
                                Logger.Error("unsuccessful cast");
                                var log = data.Get(ServiceDataTag.LOCKED_TIME_END);
                                Logger.Error($"unsuccessful cast {log} {log.GetType().FullName}");
                            }
                        }
                        break;
                }

                Logger.Info("");
                return 0;
            }
        }

        /// <summary>
        /// MainIcon may itself fall back to the default path, so this returns true while no logo is
        /// set and the cache has none for this service.
        /// </summary>
        public bool IsDefaultIcon()
        {
            return MainIcon == GetDefaultIcon(IsVirtualChannel);
        }

        /// <summary>
        /// Lookup order is the explicit logo, then ChannelCache, then a non-forced fetch request
        /// with the default icon returned meanwhile. The cache and default values are not stored in
        /// logoURL, so until a logo is set, each read checks the cache again and can queue another
        /// fetch.
        /// </summary>
        public virtual string MainIcon
        {
            get
            {
                if (logoURL != null)
                {
                    return logoURL;
                }

                {
                    string cachedLogoURL = ChannelCache.GetMainIcon(serviceId);
                    if (!String.IsNullOrEmpty(cachedLogoURL))
                    {
                        Logger.Debug("Found icon in cache");
                        return cachedLogoURL;
                    }
                }
                Logger.Debug("Not found in cache");

                // Non-forced, so the fetch runs in the background while this getter returns the
                // default icon now.
                ChannelDataFetcher.FetchData(this, false);

                {
                    var tmpLogoURL = GetDefaultIcon(IsVirtualChannel);
                    Logger.Fatal("logoURL: " + tmpLogoURL);
                    return tmpLogoURL;
                }
            }
            set
            {
                if (logoURL != value)
                {
                    Logger.Debug("MainIcon changed to " + value);
                    logoURL = value;
                    NotifyPropertyChanged();
                }
            }
        }

        public virtual bool IsFavorite
        {
            get
            {
                Logger.Fatal("s");
                // Any positive stored value counts as favorite; missing data gives 0, which is
                // false.
                int r = data == null ? (int)default! : (int)data.Get(ServiceDataTag.IS_FAVORITE);
                Logger.Fatal("e r=" + r);
                return r > 0;
            }
        }

        public virtual DynamicStatus DynamicStatus
        {
            get
            {
                // Returns Normal when there is no data; otherwise it casts the stored tag value.
                return data == null ? DynamicStatus.Normal : (DynamicStatus)data.Get(ServiceDataTag.DYNAMIC_STATUS);
            }
        }

        /// <summary>
        /// Lock for specific channel
        /// </summary>
        /// <returns></returns>
        public bool IsLocked
        {
            get
            {
                // Any mode other than the enum's default value counts as locked, including
                // time-locked. Missing data counts as unlocked.
                return data != null && data.GetLockedMode() != default(LockedMode);
            }
        }

        /// <summary>
        /// Get Locked Mode
        /// </summary>
		public LockedMode LockedMode
        {
            get
            {
                // Returns Unlocked when there is no data.
                return data == null ? LockedMode.Unlocked : data.GetLockedMode();
            }
            set
            {
                // Changes only the in-memory ServiceData and does nothing when there is none.
                // Nothing is saved to the TV service here.
                data?.SetLockedMode(value);
            }
        }

        /// <summary>
        /// Writes the time range and lock mode into a second ServiceData from
        /// ChannelUtils.GetAdditionalServiceData and saves that record. Only the lock mode is
        /// copied into this item's own data; its stored start and end times stay as they were.
        /// </summary>
        public void SetTimeLockedJustForTest(ushort startTime, ushort endTime)
        {
            Logger.Debug($"startTime: {startTime} endTime:  {endTime}");

            ServiceData tmpData = ChannelUtils.GetAdditionalServiceData(ServiceId);
            if (tmpData == null)
            {
                Logger.Error("serviceData is null");
                return;
            }

            // Stored as int, so LockedTimeStart and LockedTimeEnd read them back through their int
            // branch.
            tmpData.Set(ServiceDataTag.LOCKED_TIME_START, (int)startTime);
            tmpData.Set(ServiceDataTag.LOCKED_TIME_END, (int)endTime);
            tmpData.SetLockedMode(LockedMode.TimeLocked);

            data.SetLockedMode(LockedMode.TimeLocked);

            {
                // Should save data using TVS API
                tmpData.Set(ServiceDataTag.SERVICE_MODIFIED, true);

                List<ServiceData> serviceDataList = new List<ServiceData>();
                serviceDataList.Add(tmpData);

                // Creates a service for this call only, and the using block disposes it. If
                // creation returns null, the record is not saved, but the changes already made in
                // memory remain.
                using (IService svc = TVServiceAPI.Instance().CreateService())
                {
                    Logger.Debug("");
                    if (svc == null)
                    {
                        Logger.Error("Create Service failed");
                        return;
                    }

                    // A positive count counts as success. The outcome is only logged; the caller
                    // gets no result.
                    if (svc.UpdateServiceList(serviceDataList) > 0)
                    {
                        Logger.Info("update services successfully.");
                    }
                    else
                    {
                        Logger.Error("fail to update services");
                    }
                }
            }
        }

        /// <summary>
        /// Does nothing when data is null. Otherwise it writes the range and mode into this item's
        /// own ServiceData, marks it modified and saves it through a new TV service.
        /// </summary>
        public void SetTimeLocked(ushort startTime, ushort endTime)
        {
            if (data == null) return;

            Logger.Debug($"startTime: {startTime} endTime:  {endTime}");

            // Stored as int to match the int branch of the LockedTimeStart and LockedTimeEnd
            // getters.
            data.Set(ServiceDataTag.LOCKED_TIME_START, (int)startTime);
            data.Set(ServiceDataTag.LOCKED_TIME_END, (int)endTime);
            data.SetLockedMode(LockedMode.TimeLocked);

            {
                // Should save data using TVS API
                data.Set(ServiceDataTag.SERVICE_MODIFIED, true);

                List<ServiceData> serviceDataList = new List<ServiceData>();
                serviceDataList.Add(this.data);

                using (IService svc = TVServiceAPI.Instance().CreateService())
                {
                    Logger.Debug("");
                    if (svc == null)
                    {
                        Logger.Error("Create Service failed");
                        return;
                    }

                    // The save result is only logged, so a failed save leaves the in-memory lock
                    // in place with no error returned.
                    if (svc.UpdateServiceList(serviceDataList) > 0)
                    {
                        Logger.Info("update services successfully.");
                    }
                    else
                    {
                        Logger.Error("fail to update services");
                    }
                }
            }
        }

        public virtual bool IsScrambled
        {
            get
            {
                // Only a stored value of exactly 1 counts as scrambled; missing data gives 0.
                int scrambled = data == null ? (int)default! : (int)data.Get(ServiceDataTag.IS_SCRAMBLED);
                return scrambled == 1;
            }
        }

        public virtual bool IsInsecure
        {
            get
            {
                // When the ATSC 3.0 certificate feature is off, every channel reports not
                // insecure, without reading its data.
                if (!TVSCache.IsATSC3CertificateSupported)
                {
                    return false;
                }
                var carriesATSC3 = (int)data.Get(ServiceDataTag.DOES_STREAM_CARRY_EMBEDDED_A3) == 1;
                var unsafeChannelNumber = (int)data.Get(ServiceDataTag.A3_PRIVATE_VIDEO_IS_UNSAFE_NUMBER) == 1;
                // True only when the stream carries embedded A3 and the unsafe-number flag is not
                // 1.
                return carriesATSC3 && !unsafeChannelNumber;
            }
        }

        public bool IsRemembered
        {
            get
            {
                // Only a stored value of exactly 1 counts as remembered; missing data is false.
                bool retVal = (data != null) && ((int)data.Get(ServiceDataTag.IS_REMEMBERED) == 1);
                Logger.Debug($"isRemembered={retVal}");
                return retVal;
            }
        }

        public virtual RecordingMode Recording
        {
            get
            {
                // Asks PVRState once. Later changes arrive only through the setter, and assigning
                // Unknown makes the next read query again.
                if (recordingMode == RecordingMode.Unknown)
                {
                    recordingMode = PVRState.Instance.IsRecordingOrTimeShift(this.ServiceId);
                }

                return recordingMode;
            }
            set
            {
                // Notifies on every assignment, even when the value is unchanged.
                this.recordingMode = value;
                this.NotifyPropertyChanged();
            }
        }

        public bool IsVirtualChannel
        {
            get
            {
                // Only VIRTUAL_MAIN counts as virtual. That choice affects the default icon, the
                // logo lookup and which clock Progress uses.
                return channelType == ChannelType.VIRTUAL_MAIN;
            }
        }

        /// <summary>
        /// Treats the value as seconds since 1970-01-01 UTC and returns a UTC DateTime, so 86400
        /// gives 1970-01-02 00:00 UTC. A value beyond DateTime's range makes AddSeconds throw.
        /// </summary>
        public static DateTime GetDTCTime(ulong seconds)
        {
            DateTime unixStart = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
            return unixStart.AddSeconds(seconds);
        }

        public ChannelType ChannelType => channelType;

        public bool IsATSC3Channel
        {
            get
            {
                // Uses the same embedded-A3 flag as IsInsecure; missing data is false.
                return data == null ? false : (int)data.Get(ServiceDataTag.DOES_STREAM_CARRY_EMBEDDED_A3) == 1;
            }
        }

        public virtual bool IsAnalogChannel
        {
            get
            {
                // VIRTUAL_SUB is counted as analog along with ANALOG.
                switch (this.ChannelType)
                {
                    case ChannelType.ANALOG:
                    case ChannelType.VIRTUAL_SUB:
                        return true;
                }
                return false;
            }
        }

        public virtual bool IsDigital
        {
            get
            {
                // Only the three listed types are digital; every other type, including the virtual
                // ones, is not.
                switch (this.ChannelType)
                {
                    case ChannelType.DIGITAL_DTV:
                    case ChannelType.RECORDED_DIGITAL_DTV:
                    case ChannelType.DIGITAL_DATA:
                        return true;
                }
                return false;
            }
        }

        public virtual bool IsRealChannel
        {
            get
            {
                // The only case is default, so the base class reports every type as real;
                // subclasses can override this.
                switch (this.ChannelType)
                {
                    default:
                        return true;
                }
            }
        }

        /// <summary>
        /// A plain flag with no notification, so bound views do not see changes to it.
        /// </summary>
        public bool ActiveItemForReorder
        {
            get
            {
                return activeItemForReorder;
            }
            set
            {
                activeItemForReorder = value;
            }
        }

        /// <summary>
        /// Returns the elapsed share of the present program as a whole percentage and stores it in
        /// programProgress. Virtual channels compare against wall-clock time converted to local
        /// time; others use TimeUtil.CurrentTime. The program start is converted to local time as
        /// well, so both sides match.
        /// </summary>
        public uint Progress
        {
            get
            {
                if (ProgramData() == null)
                {
                    Logger.Error("programData is null");
                    return 0;
                }

                long progDuration = programData.Duration();
                // Guards the division below; a zero or negative duration reports 0.
                if (progDuration <= 0)
                {
                    Logger.Debug($"programData.UtcDuration({progDuration}) <=0");
                    return 0;
                }

                Logger.Performance("[BEGIN] ");

                // Serves only as an initial value; if reading the clock throws, the getter returns
                // 0 before using it.
                DateTime currTime = DateTime.MaxValue;

                try
                {
                    if (IsVirtualChannel)
                    {
                        Logger.Debug("realtime");
                        currTime = TimeUtil.ConvertToLocalTime(DateTime.UtcNow);
                    }
                    else
                    {
                        Logger.Debug("TVS time");
                        currTime = TimeUtil.CurrentTime;
                    }
                }
                catch (Exception e)
                {
                    Logger.Error("Exception: " + e.Message);
                    return 0;
                }

                Logger.Debug($"startTime={programData.StartTime()}");
                DateTime programStartTime = GetDTCTime(programData.StartTime());
                Logger.Debug($"DateTime(startTime)={programStartTime}");
                DateTime localStartTime = TimeUtil.ConvertToLocalTime(programStartTime);
                Logger.Debug($" ConvertToLocalTime(startTime)={localStartTime}");

                // Example: start 10:00, duration 3600 s, now 10:15 gives 900 / 3600 × 100 = 25.
                // Now 11:30 gives 100. Now 09:50 leaves programProgress as it was.
                if (localStartTime > currTime)
                {
                    Logger.Debug($"prog did not started yet: currTime[{currTime}], progStartTime[{localStartTime}]");
                }
                else if (localStartTime.AddSeconds(progDuration) < currTime)
                {
                    Logger.Debug($"prog already finished: currTime[{currTime}], progStartTime[{localStartTime}], duration[{programData.Duration()}]");
                    programProgress = 100;
                }
                else
                {
                    double timePgmStart = (currTime - localStartTime).TotalSeconds;
                    float tempPercent = (float)timePgmStart / progDuration * 100;
                    Logger.Debug("float=" + tempPercent);
                    // Math.Round rounds to even at the midpoint, so 12.5 becomes 12 and 13.5
                    // becomes 14.
                    programProgress = Convert.ToUInt32(Math.Round(tempPercent));
                    Logger.Debug($"currTime[{currTime}], progStartTime[{localStartTime}], duration[{programData.Duration()}], playingPercent[{programProgress}]");
                }

                Logger.Performance($"[END] ({programProgress}%)");
                return programProgress;
            }
        }

        public bool FetchRequestSent
        {
            get => fetchRequestSent;
            set => fetchRequestSent = value;
        }

        public void UpdateOriginMajor()
        {
            // Skipped in remote channel mode. Otherwise it marks the record modified but does not
            // save it; a later UpdateServiceList call would carry the change.
            if (!TVSUtil.IsRemoteChannelMode() && originMajor != Major)
            {
                originMajor = Major;
                data?.Set(ServiceDataTag.SERVICE_MODIFIED, true);
            }
        }

        public string GetMajorDisplay()
        {
            // Formatting is left to TVSUtil, using the current Major.
            return TVSUtil.GetMajorDisplay(Major);
        }

        public void FetchProgramData(bool force = false)
        {
            // The call is synchronous. Item2 is stored even when it is null, so a forced refresh
            // can clear program data that was present; Item1 is only logged.
            if ((programData == null) || force)
            {
                Logger.Debug($"GetPresentProgram for {ServiceId}");
                var ret = hcProgramApi.GetPresentProgram(ServiceId);
                Logger.Debug($"GetPresentProgram end {ServiceId}, ret: {ret.Item1}");
                programData = ret.Item2;
            }
        }

        /// <summary>
        /// Returns the cached record, or queues a non-forced fetch and returns null. Callers treat
        /// null as "not available yet" and return their defaults.
        /// </summary>
        private IHCProgram ProgramData()
        {
            if (programData != null)
            {
                return programData;
            }

            ChannelDataFetcher.FetchData(this, false);

            return null;
        }

        /// <summary>
        /// Includes icon refresh by default.
        /// </summary>
        public void UpdateProgramInfo() => UpdateProgramInfo(true);

        public void UpdateProgramInfo(bool withIcons)
        {
            Logger.Debug($"Fetching Program info START {this}");
            // The flag must be set before the fetch request, because FetchProgramInfo reads it
            // when the fetched data is applied.
            this.HandleProgramIcons = withIcons;
            this.FetchRequestSent = false;
            ChannelDataFetcher.FetchData(this, true);
            Logger.Debug($"Fetching Program info END {this}");
        }

        /// <summary>
        /// Takes a snapshot of the time and detail text, forces a full refresh, then notifies only
        /// the values that changed. The title needs no check here, because the Title setter inside
        /// FetchUIRelatedData already notifies when it changes.
        /// </summary>
        public void FetchProgramInfo()
        {
            Logger.Debug($"Fetching Program info START {this}");

            // If program data is still missing, reading ProgramTimeInfo queues another non-forced
            // fetch and gives null.
            string prevProgramTime = ProgramTimeInfo;
            string prevProgramTitle = programData?.Title();
            string prevProgramDetail = programData?.Detail();

            FetchUIRelatedData(true);

            string newProgramTime = ProgramTimeInfo;
            string newProgramTitle = programData?.Title();
            string newProgramDetail = programData?.Detail();

            // changes to UI if we really got new data
            if (prevProgramTime != newProgramTime)
            {
                Logger.Debug($"Program times changed, '{prevProgramTime}' -> '{newProgramTime}'");
                NotifyPropertyChanged(nameof(ProgramTimeInfo));
                // Progress depends on the program times, so a time change also tells views to read
                // the bar again.
                NotifyPropertyChanged(nameof(Progress));
            }

            if (prevProgramDetail != newProgramDetail)
            {
                Logger.Debug($"Program details changed, old: '{prevProgramDetail}'");
                Logger.Debug($"Program details changed, new: '{newProgramDetail}'");
                NotifyPropertyChanged(nameof(ProgramDetailInfo));
            }

            // Icons are refreshed only when the last UpdateProgramInfo call asked for them.
            if (HandleProgramIcons)
            {
                UpdateProgramIcons();
            }

            Logger.Debug($"Fetching Program info END {this}");
        }

        public void UpdateProgramIcons()
        {
            Logger.Debug("");
            var prevInfo = programInfo;
            var newInfo = TVSUtil.GetCurrentProgramInfo(ServiceId);
            // Compares by reference. The joined icon lists exist only for logging; ProgramIcons
            // then raises the notification.
            if (prevInfo != newInfo)
            {
                var prevState = prevInfo == null ? "" : string.Join(",", prevInfo.icons.Select((icon) => icon.ToString()));
                var newState = newInfo == null ? "" : string.Join(",", newInfo.icons.Select((icon) => icon.ToString()));
                Logger.Debug($"Program icons changed, old: '{prevState}'");
                Logger.Debug($"Program icons changed, new: '{newState}'");
                ProgramIcons = newInfo;
            }
        }

        public void UpdateProgramProgress()
        {
            Logger.Debug("");
            var prevProgress = programProgress;
            // Reading Progress also overwrites programProgress, so the earlier value has to be
            // captured first.
            var newProgress = Progress;
            if (prevProgress != newProgress)
            {
                Logger.Debug($"progress changed {prevProgress}%->{newProgress}% {this}");
                NotifyPropertyChanged(nameof(Progress));
            }
        }

        public void UpdateServiceName(string serviceName)
        {
            Logger.Debug($"serviceName: {serviceName}");
            // Does nothing without data. The cached serviceName is not updated here, so
            // ChannelName keeps returning the old text until it is set or fetched again.
            if (data == null) return;

            // remove surrounding whitespace characters
            data.Set(ServiceDataTag.SERVICE_NAME, serviceName.Trim());

            // Should save data using TVS API
            data.Set(ServiceDataTag.SERVICE_MODIFIED, true);

            // Saves only this item's record, through a service created for this call. The result
            // is only logged.
            List<ServiceData> serviceDataList = new List<ServiceData> { data };

            using (IService svc = TVServiceAPI.Instance().CreateService())
            {
                Logger.Debug("");
                if (svc == null)
                {
                    Logger.Error("Create Service failed");
                    return;
                }

                if (svc.UpdateServiceList(serviceDataList) > 0)
                {
                    Logger.Info("update services successfully.");
                }
                else
                {
                    Logger.Error("fail to update services");
                }
            }
        }

        /// <summary>
        /// Disposes the wrapped ServiceData and clears it. Afterwards data-based getters return
        /// their defaults, while ServiceId still returns the cached id.
        /// </summary>
        internal void Dispose()
        {
            Logger.Debug("");

            this.ServiceData?.Dispose();
            this.ServiceData = null;
        }
    }
}
