/*
 * Keeps the launcher's home tiles for live TV in step with the TV's state: the RF live TV tile,
 * the TV Plus tile and one tile per tvkey profile. The singleton's constructor registers it with
 * the reset handler, the service-list manager, the TVKey manager, config keys and a service
 * command, and the finalizer undoes each of these. Channel-count changes add or remove the RF
 * tile, placing it next to the TV Plus and provider-source tiles. Changes in the virtual service
 * count go through FSEventManager.Send to OnVirtualServiceEvent, which compares them with the
 * cached last count. RemovedByUserCache stops a tile the user removed from coming back, and
 * OnReset prepends a freshly built front list.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Xml.Serialization;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Core.Manager;
using Tizen.TV.Broadcast.Hybridcast.TVPlus;
using Tizen.TV.Broadcast.Hybridcast;

using static Tizen.TV.Service.CoBA.Common.FSConfigAdapter;
using Tizen.TV.Service.CoBA.BPI;
using System.Text.Json;

namespace Tizen.Tv.App.CoBA.Components.Home
{
    using CoBA = global::Tizen.TV.Service.CoBA;
    using Common = global::Tizen.TV.Service.CoBA.Common;
    using Core = global::Tizen.TV.Service.CoBA.Core;

    /// <summary>
    /// Built only through the Singleton base, since the constructor is private; all listener
    /// callbacks below act on the one shared AppListManager in alm.
    /// </summary>
    class LauncherAddToHomeHandler : CoBA.Common.Singleton<LauncherAddToHomeHandler>, IConfigBoolListener, IConfigIntListener, IServiceListChangedListener, CoBA.Core.IHandleService, ITVKeyStatusListener, IChangeApp, IReset, IAdditionalConfigStrListener
    {
        public static readonly string LIVETV_TV_ID = CoBA.Core.Component.ComponentID("s/livetv", "RF");
        public static readonly string LIVETV_TVPLUS_ID = CoBA.Core.Component.ComponentID("s/livetv", "TVPLUS");
        /// <summary>
        /// Tvkey tiles are found by this prefix, and the profile uuid is whatever follows it in the
        /// component ID.
        /// </summary>
        public static readonly string LIVETV_TVKEY_ID_PREFIX = CoBA.Core.Component.ComponentID("s/livetv", "TVKEY/");

        private static readonly string SERVICE_CMD_REMOVED_BY_USER = "removed_by_user";
        /// <summary>
        /// Help text handed to RegisterCommand alongside the command name; it describes the
        /// key/value form OnCommand accepts.
        /// </summary>
        private static readonly string SERVICE_CMD_DOXYGEN = "key: ComponentID, value:[" + LIVETV_TV_ID + "]";

        /// <summary>
        /// Handle returned by RegisterCommand; the finalizer passes it back to UnregisterCommand.
        /// </summary>
        private object serviceCommand = null;
        /// <summary>
        /// Set by OnChange(string, string) when a hotel clone starts; nothing in this class sets it
        /// back to false, so once set it blocks every later automatic RF add.
        /// </summary>
        private bool cloning = false;
        /// <summary>
        /// Config key watched only on B2B hotel TVs; an empty value is read as the start of
        /// cloning.
        /// </summary>
        private const string HOTEL_CLONE_RESULT = "db/hotel/clone_result";

		LauncherAddToHomeHandler()
        {
            // Registering for reset lets OnReset prepend this handler's front tiles to the reset
            // list.
            HandlerManager.GetInstance().AddResetListener(this);

            var serviceManager = Common.Singleton<Core.Manager.TVServiceManager>.GetInstance();
            serviceManager.RegisterServiceListChangedHandler(this);

            // alm must exist before the event is sent on the next lines, because
            // OnVirtualServiceEvent reads and changes alm.
            alm = new AppListManager(this);
            Common.Singleton<TVKeyManager>.GetInstance().RegisterEventHandler(this);

            FSConfigAdapter.GetInstance().RegisterConfigBoolChanged(FSConfigAdapter.BoolKey.NEW_HOME_REMOVED_BY_USER, this);
            FSConfigAdapter.GetInstance().RegisterConfigIntChanged(FSConfigAdapter.IntKey.NUM_OF_VIRTUAL_SERVICE, this);
            
            // On start, the virtual service count in config is compared with the last count
            // cached; a difference triggers the same path as a live change. For example, cache 0
            // and config 3 adds the TV Plus tile. With no cached value at all, the event only
            // stores the count.
            int count = 0;
            if (FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.NUM_OF_VIRTUAL_SERVICE, out count))
            {
                int? lastCountFromCache;
                Common.Singleton<VirtualServiceCache>.GetInstance().GetLastCount(out lastCountFromCache);
                if ( (!lastCountFromCache.HasValue) || (lastCountFromCache.Value != count) )
                {
                    CoBA.Common.FSEventManager.Send<CoBA.Common.FSEventManager.Object>(OnVirtualServiceEvent, new CoBA.Common.FSEventManager.Object(this, new object[] { count }));
                }
            }

            // The clone-result listener exists only on B2B hotel TVs, and the finalizer checks the
            // same property before unregistering it.
            if (FSSystemProperty.IsEdenForB2BTV)
            {
                FSConfigAdapter.GetInstance().RegisterConfigStrChanged(HOTEL_CLONE_RESULT, this);
            }
            serviceCommand = CoBA.Common.Singleton<CoBA.Core.ServiceManager>.GetInstance().RegisterCommand(SERVICE_CMD_REMOVED_BY_USER, SERVICE_CMD_DOXYGEN, this);

		}
		/// <summary>
		/// Mirrors the constructor: every registration made there is undone here, and the command
		/// is unregistered only if RegisterCommand returned a handle.
		/// </summary>
		~LauncherAddToHomeHandler()
		{
            if (serviceCommand != null)
            {
                CoBA.Common.Singleton<CoBA.Core.ServiceManager>.GetInstance().UnregisterCommand(serviceCommand);
            }
            if (FSSystemProperty.IsEdenForB2BTV)
            {
                FSConfigAdapter.GetInstance().UnregisterConfigStrChanged(HOTEL_CLONE_RESULT, this);
            }

            var serviceManager = Common.Singleton<Core.Manager.TVServiceManager>.GetInstance();
            serviceManager.UnregisterServiceListChangedHandler(this);
            Common.Singleton<TVKeyManager>.GetInstance().UnregisterEventHandler(this);
            FSConfigAdapter.GetInstance().UnregisterConfigBoolChanged(FSConfigAdapter.BoolKey.NEW_HOME_REMOVED_BY_USER, this);
            FSConfigAdapter.GetInstance().UnregisterConfigIntChanged(FSConfigAdapter.IntKey.NUM_OF_VIRTUAL_SERVICE, this);

            HandlerManager.GetInstance().RemoveResetListener(this);
        }

        #region IServiceListChangedListener
        /// <summary>
        /// Adds the RF tile when RF channels exist and removes it when none are left in the analog
        /// source's TV mode.
        /// </summary>
        public void OnServiceListChanged(ServiceListChangedEventArgs e)
        {
            FSLogger.InfoC("AddToHomeHandler - OnServiceListChangedEvent");
            int rfChannelCount = e.LiveTVServiceCount;
            FSLogger.DebugC("LiveTV(RF) Channel Count is %d1", rfChannelCount);
            // A positive count adds the tile unless it is already there, the user removed it, or a
            // hotel clone is running.
            if (rfChannelCount > 0)
            {
                if (alm.CheckComponent(LIVETV_TV_ID))
                {
                    return;
                }
                if (CoBA.Common.Singleton<RemovedByUserCache>.GetInstance().CheckRemovedByUser(LIVETV_TV_ID))
                {
                    return;
                }

                // While cloning, the clone interface and progress are read only for the log line,
                // and then the add is skipped.
                if (FSSystemProperty.IsEdenForB2BTV && cloning == true)
                {
                    string cloningIF;
                    FSConfigAdapter.GetInstance().GetConfigStr(FSConfigAdapter.StrKey.HOTEL_DEVICE_MGR_CLONE, out cloningIF);
                    int cloningProcess;
                    FSConfigAdapter.GetInstance().GetConfigInt("db/hotel/clone_progress", out cloningProcess);

                    FSLogger.ErrorC("[Skip add livetv] Cloning is in progress. %s1, %d1 %", cloningProcess, cloningIF);
                    return;
                }

                FSLogger.DebugC("Add LiveTV (%s1)", LIVETV_TV_ID);

                {
                    // The component order of the launcher decides where the RF tile goes; if the
                    // list can't be read, nothing is added.
                    List<string> comps = alm.Components();
                    if (comps == null)
                    {
                        return;
                    }

                    int indexTVPlus = comps.FindIndex(comp => comp == LIVETV_TVPLUS_ID);
                    int indexMeta = -1;
                    SourceType msoSource;
                    SourceManager.GetInstance().GetProviderSourceType(out msoSource);

                    FSLogger.DebugC("msoSource[%s1]", FSLogger.GetEnumName(msoSource));

                    string metaComp = null;
                    // Unknown and MAX mean there is no provider source. Otherwise the first
                    // component whose ID contains the source type's enum name is taken as the
                    // provider (meta) tile.
                    if (msoSource != SourceType.SOURCE_TYPE_UNKNOWN && msoSource != SourceType.SOURCE_TYPE_MAX)
                    {
                        indexMeta = comps.FindIndex(comp => comp.Contains(msoSource.ToString()));
                        metaComp = comps.Find(comp => comp.Contains(msoSource.ToString()));
                    }
                    FSLogger.DebugC("indexTVPlus[%d1], indexMeta[%d2], metaComp[%s1]", indexTVPlus, indexMeta, metaComp);
                    // comparedValue is the slot just before the earlier of the TV Plus and meta
                    // tiles. For example, TV Plus at 3 and meta at 5 gives 2; TV Plus alone at 0
                    // gives -1, so the check below is skipped.
                    int comparedValue = -1;
                    if (indexTVPlus < 0)
                    {
                        // if tvplus does not exist
                        comparedValue = indexMeta - 1;
                    }
                    else if (indexMeta < 0)
                    {
                        // if meta does not exist
                        comparedValue = indexTVPlus - 1;
                    }
                    else
                    {
                        comparedValue = (indexTVPlus < indexMeta ? indexTVPlus : indexMeta) - 1;
                    }

                    // When the tile in that slot is a built-in service (identified by its preview
                    // contentId), both indexes are shifted so they count from just after it. RF
                    // then lands in front of the built-in service. For example, [builtin, TVPlus]
                    // gives comparedValue 0 and indexTVPlus 0. A missing index stays negative
                    // after the shift.
                    if (comparedValue >= 0)
                    {
                        string previousComp = comps[comparedValue];
                        string classId, instanceId;
                        CoBA.Core.Component.SeperateComponentID(previousComp, out classId, out instanceId);

                        Core.PreviewManager preview = new Core.PreviewManager();
                        string contentId = "";
                        preview.Get(instanceId, "contentId", ref contentId);
                        if (contentId == "QUAVILOR_SERVICE1") // Do not consider comp_params for buildin service.
                        {
                            // livetv(RF) should be in front of buildin services.
                            indexTVPlus -= comparedValue + 1;
                            indexMeta -= comparedValue + 1;
                            FSLogger.DebugC("Modified :: ss1Index[%d1] indexTVPlus[%d2], indexMeta[%d3]", comparedValue, indexTVPlus, indexMeta);
                        }
                    }

                    // If TV Plus is first and meta follows at 1, RF goes after meta; if TV Plus is
                    // first otherwise, it goes after TV Plus; if meta is first, after meta. In
                    // every other case previous stays null and is passed on as is.
                    string previous = null;
                    if (indexTVPlus == 0)
                    {
                        if (indexMeta == 1)
                        {
                            previous = metaComp;
                        }
                        else
                        {
                            previous = LIVETV_TVPLUS_ID;
                        }
                    }
                    else if (indexMeta == 0)
                    {
                        previous = metaComp;
                    }
                    FSLogger.DebugC("previous[%s1]", previous);

                    // move is false here, while InsertCompToAppListManager defaults it to true.
                    InsertCompToAppListManager(previous, LIVETV_TV_ID, move: false);
                }
            }
            else
            {
                // A zero RF count alone doesn't remove the tile. The service count for the analog
                // source's TV mode is checked, and any channels there keep the tile. If that mode
                // can't be read, the tile is removed.
                int livetvChannelsOfLivetvTvMode = 0;
                Tizen.TV.Broadcast.TVService.Types.TvMode livetvTvMode;
                if (Common.Singleton<TVServiceManager>.GetInstance().GetTvModeForSourceChange(TVSourceType.TVSOURCE_TYPE_ANALOG, out livetvTvMode))
                {
                    livetvChannelsOfLivetvTvMode = Common.Singleton<TVServiceManager>.GetInstance().GetServiceCount(livetvTvMode.antennaMode, livetvTvMode.serviceMode);
                    FSLogger.Error("livetvChannelsOfLivetvTvMode: " + livetvChannelsOfLivetvTvMode);
                    if (livetvChannelsOfLivetvTvMode != 0)
                    {
                        return;
                    }
                }
                else
                {
                    FSLogger.Error("Failed to get livetv TvMode");
                }

                RemoveCompFromAppListManager(LIVETV_TV_ID);
            }
        }
        #endregion

        #region IReset
        /// <summary>
        /// Changes the caller's list in place: the IDs from MakeAddToHomeList are put in front of
        /// the existing ones, in their built order. On Android TV the list is left unchanged.
        /// </summary>
        public void OnReset(List<string> list)
        {
            FSLogger.ErrorC("OnReset Called");
            foreach (String id in list)
            {
                FSLogger.DebugC("  [B] ID:[%s1]", id);
            }

            if (CoBA.Common.FSSystemProperty.IsAndroidTV)
            {
                // do nothing since there is no TVPlus on ATV
            }
            else
            {
                List<string> frontSourceList;
                MakeAddToHomeList(out frontSourceList);
                // push front
                list.InsertRange(0, frontSourceList);

                foreach (String id in list)
                {
                    FSLogger.DebugC("  [A] ID:[%s1]", id);
                }
            }
        }
        #endregion
        #region IChangeApp
        /// <summary>
        /// When the RF tile is added again (IDs compared ignoring case), its removed-by-user flag
        /// is cleared, so channel scans may manage it again.
        /// </summary>
        public void OnAddApp(String id)
        {
            FSLogger.ErrorC("OnAddApp called!");
            if (id == null)
            {
                return;
            }
            FSLogger.ErrorC("id: %s1", id);
            if (String.Compare(id, LIVETV_TV_ID, CultureInfo.InvariantCulture, CompareOptions.IgnoreCase) == 0)
            {
                FSLogger.ErrorC("Set %s1 false", LIVETV_TV_ID);
                Common.Singleton<RemovedByUserCache>.GetInstance().UpdateCache(LIVETV_TV_ID, false);
            }
        }
        public void OnRemoveApp(String id)
        {
        }
        public void OnMoveApp(String id)
        {
        }
        #endregion IChangeApp
        #region FSConfigAdapter.IConfigListener
        /// <summary>
        /// Turning NEW_HOME_REMOVED_BY_USER on clears the RF removed-by-user flag; turning it off
        /// changes nothing here.
        /// </summary>
        public void OnChange(BoolKey key, bool changedValue)
        {
            FSLogger.InfoC("Config Changed : key[%s1] value[%s2]", FSLogger.GetEnumName(key), changedValue ? "T" : "F");
            switch (key)
            {
                case BoolKey.NEW_HOME_REMOVED_BY_USER:
                    {
                        if (changedValue == true)
                        {
                            Common.Singleton<RemovedByUserCache>.GetInstance().UpdateCache(LIVETV_TV_ID, false);
                        }
                    }
                    break;
            }
        }

        public void OnChange(IntKey key, int changedValue)
        {
            FSLogger.InfoC("Config Changed : key[%s1] value[%d1]", changedValue, FSLogger.GetEnumName(key));

            switch (key)
            {
                case IntKey.NUM_OF_VIRTUAL_SERVICE:
                    {
                        // Goes through the same Send path as the startup check in the constructor;
                        // OnVirtualServiceEvent compares the value with the cached last count.
                        Common.FSEventManager.Send<Common.FSEventManager.Object>(OnVirtualServiceEvent, new Common.FSEventManager.Object(this, new object[] { changedValue }));
                    }
                    break;
            }
        }

        /// <summary>
        /// An empty or null clone result marks the start of cloning. The listener is then
        /// unregistered, so later values of the key are not seen by this handler.
        /// </summary>
        public void OnChange(string key, string changedValue)
        {
            if (key == HOTEL_CLONE_RESULT)
            {
                if (string.IsNullOrEmpty(changedValue))
                {
                    FSLogger.ErrorC("Cloning start (%s1)", key);
                    cloning = true;
                    CoBA.Common.FSConfigAdapter.GetInstance().UnregisterConfigStrChanged(HOTEL_CLONE_RESULT, this);
                }
            }
        }
        #endregion FSConfigAdapter.IConfigListener

        #region IHandleService
        /// <summary>
        /// Handles the removed_by_user command, with the name compared ignoring case. Any value
        /// equal to the RF ID marks the RF tile as removed by the user, but only when the launcher
        /// holds at least one such component. The flag is set once per matching component, always
        /// to the same key and value.
        /// </summary>
        public void OnCommand(string command, Dictionary<string, string> values, CoBA.Core.ServiceManager.ReplyCallback callback)
        {
            if (String.Compare(command, SERVICE_CMD_REMOVED_BY_USER, CultureInfo.InvariantCulture, CompareOptions.IgnoreCase) != 0)
            {
                FSLogger.ErrorC("Invalid Command:[%s1]", command);
                return;
            }

            if (values == null || values.Count == 0)
            {
                FSLogger.ErrorC("Wrong KVP!!!");
                return;
            }

            foreach (KeyValuePair<string, string> kvp in values)
            {
                if (String.Compare(kvp.Value, LIVETV_TV_ID, CultureInfo.InvariantCulture, CompareOptions.IgnoreCase) == 0)
                {
                    List<Core.Component> rfComp = new List<Core.Component>();
                    alm.GetComponents(LIVETV_TV_ID, ref rfComp);
                    if (rfComp == null || rfComp.Count == 0)
                    {
                        return;
                    }
                    foreach (Core.Component comp in rfComp)
                    {
                        FSLogger.ErrorC("rfComp ID %s1", comp.ID);
                        Common.Singleton<RemovedByUserCache>.GetInstance().UpdateCache(LIVETV_TV_ID, true);
                    }
                }
            }
        }
        #endregion IHandleService

        /// <summary>
        /// Only sources that SourceManager counts as valid HDMI sources support auto-detection.
        /// </summary>
        private static bool IsAutoDetectionSupportSource(SourceType sourceType)
        {
            if (Core.Manager.SourceManager.GetInstance().IsValidHdmiSource(sourceType))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns false only during the PNP_SETUP settings context on TVs without OOBE
        /// auto-detection support; in every other case detected sources may be added.
        /// </summary>
        private bool NeedToAddDetectedSources()
        {
            string eventStr;
            FSConfigAdapter.GetInstance().GetConfigStr(FSConfigAdapter.StrKey.SETTINGS_CONTEXT, out eventStr);
            // Currently, Do not support auto detection for OOBE scenario
            if (!CoBA.Common.FSSystemProperty.IsAutoDetectionOOBESupport && eventStr == "PNP_SETUP")
            {
                CoBA.Common.FSLogger.InfoC("Auto Detection is not supported during OOBE. Do not add source tiles to launcher.");
                return false;
            }

            return true;
        }

        /// <summary>
        /// Keeps only configurable sources, keyed as SourceManager returns them. An empty result is
        /// returned as null, so callers must check for null, not just for an empty list.
        /// </summary>
        private void GetCurrentSourceList(out Dictionary<string, SourceInfo> sourceList)
        {
            sourceList = new Dictionary<string, SourceInfo>();

            Dictionary<string, SourceInfo> tempSourceList;
            SourceManager.GetInstance().GetCurrentSourceInfoList(out tempSourceList);
            List<string> keyList = new List<string>(tempSourceList.Keys);

            foreach (string key in keyList)
            {
                if (IsConfigurableSource(tempSourceList[key].SourceType))
                {
                    sourceList.Add(key, tempSourceList[key]);
                    SourceManager.PrintSourceInfo(tempSourceList[key]);
                }
            }

            if (sourceList.Count() == 0)
            {
                sourceList = null;
            }
        }

        /// <summary>
        /// By De Morgan, this returns true for a valid HDMI source, E_SOURCE_LIVETV, HOME, TV,
        /// APP_VIEW, DTV, ATV, CATV or CADTVROOT, and false for any other source type.
        /// </summary>
        private static bool IsConfigurableSource(SourceType sourceType)
        {
            if ( !( (IsAutoDetectionSupportSource(sourceType) == false && sourceType != SourceType.E_SOURCE_LIVETV) &&
                   sourceType != SourceType.HOME &&
                   sourceType != SourceType.TV &&
                   sourceType != SourceType.APP_VIEW &&
                   sourceType != SourceType.DTV &&
                   sourceType != SourceType.ATV &&
                   sourceType != SourceType.CATV )
                  || sourceType == SourceType.CADTVROOT )
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// The order of steps decides the result, because later Insert(0) calls push earlier
        /// entries back. Cable-box sources come first, with the meta STB at the head; RF is added
        /// at the head when there is no provider source. Then tvkey profiles go in front in their
        /// profile order, and finally TV Plus. Example: TV Plus, key A, key B, RF, STB. An
        /// exception leaves whatever was built up to that point.
        /// </summary>
        private void MakeAddToHomeList(out List<string> frontSourceList)
        {
            using (new CheckTime("MakeAddToHomeList"))
            {
                frontSourceList = new List<string>();

                try
                {
                    Dictionary<string, SourceInfo> sourceList = new Dictionary<string, SourceInfo>();

                    bool needToAddDetectedSources = NeedToAddDetectedSources();

                    GetCurrentSourceList(out sourceList);

                    if (sourceList != null)
                    {
                        // HDMI sources set up by a method other than PARTIAL are kept only when
                        // detected sources may be added; every other source is kept.
                        var checkedList = sourceList.Where(kvp =>
                        {
                            if (IsAutoDetectionSupportSource(kvp.Value.SourceType) && kvp.Value.SettingMethod != SourceSettingMethod.SOURCE_SETTING_PARTIAL)
                            {
                                CoBA.Common.FSLogger.DebugC("... Check %s1. (needToAddDetectedSources: %s2)", FSLogger.GetEnumName(kvp.Value.SourceType), needToAddDetectedSources ? "T" : "F");
                                return needToAddDetectedSources;
                            }
                            return true;
                        }
                        ).ToDictionary(kvp => kvp.Key, kvp => kvp.Value);
                        sourceList = checkedList;
                    }

                    SourceManager.GetInstance().GetProviderSourceType(out SourceType metaSource);

                    if (sourceList != null)
                    {
                        foreach (KeyValuePair<string, SourceInfo> iter in sourceList)
                        {
                            // Only sources that SourceManager sees as live TV cable boxes become
                            // tiles, each given an ID generated from its source info.
                            if (SourceManager.GetInstance().IsLiveTVCableBox(iter.Value))
                            {
                                string str = Core.Manager.SourceManager.GetInstance().GenerateSourceID(iter.Value);
                                if (metaSource == iter.Value.SourceType)
                                {
                                    CoBA.Common.FSLogger.InfoC("Add [%s1] at the head. (MetaSTB)", str);
                                    frontSourceList.Insert(0, CoBA.Core.Component.ComponentID("s/livetv", str));
                                }
                                else
                                {
                                    CoBA.Common.FSLogger.InfoC("Add [%s1] at the front", str);
                                    frontSourceList.Add(CoBA.Core.Component.ComponentID("s/livetv", str));
                                }
                            }
                        }
                    }

                    // RF is listed only on TVs with a tuner that have RF channels.
                    if (FSSystemProperty.NumberOfTuner != 0)
                    {
                        if (Common.Singleton<Core.Manager.TVServiceManager>.GetInstance().GetRFChannelCount() != 0)
                        {
                            if (metaSource == SourceType.SOURCE_TYPE_UNKNOWN)
                            {
                                CoBA.Common.FSLogger.InfoC("Add RF at the head (Meta RF)");
                                frontSourceList.Insert(0, LIVETV_TV_ID);
                            }
                            else
                            {
                                frontSourceList.Add(LIVETV_TV_ID);
                            }
                        }
                    }

                    TVKeyManager.TVKeyCacheData cacheData;
                    if (Common.Singleton<TVKeyManager>.GetInstance().GetTVKeyProfiles(out cacheData) == true && cacheData != null)
                    {
                        // Reversing first and then inserting each profile at index 0 leaves the
                        // profiles at the front in their original order. Reverse changes the list
                        // held in cacheData.
                        cacheData.profiles.Reverse();
                        foreach (Core.Manager.TVKeyManager.TVKeyProfileInfo profile in cacheData.profiles)
                        {
                            frontSourceList.Insert(0, CoBA.Core.Component.ComponentID("s/livetv", "TVKEY/" + profile.uuid));
                        }
                    }

                    int numOfVirtual = 0;
                    CoBA.Common.FSConfigAdapter.GetInstance().GetConfigInt(CoBA.Common.FSConfigAdapter.IntKey.NUM_OF_VIRTUAL_SERVICE, out numOfVirtual);
                    // TV Plus goes to the very head when virtual services exist. With none, it
                    // still goes there if TV Plus has been launched and SSO login is enforced but
                    // not done. Exceptions from that check are logged and don't end the list
                    // building.
                    if (numOfVirtual > 0)
                    {
                        CoBA.Common.FSLogger.InfoC("Add TVPlus at the head (numOfVirtual: %d1)", numOfVirtual);
                        frontSourceList.Insert(0, LIVETV_TVPLUS_ID);
                    }
                    else
                    {
                        try
                        {
                            ITVPlus tvplus_api = HybridcastAPIFactory.GetTVPlusAPI();
                            if (tvplus_api != null && tvplus_api.IsTVPlusLaunched())
                            {
                                if (SsoUtil.CheckEnforceLogin() && !SsoUtil.IsLogin())
                                {
                                    CoBA.Common.FSLogger.InfoC("[SSO Mandate] Add TVPlus at the head (numOfVirtual: %d1)", numOfVirtual);
                                    frontSourceList.Insert(0, LIVETV_TVPLUS_ID);
                                }
                            }
                        }
                        catch (Exception e)
                        {
                            FSLogger.Error(e);
                        }
                    }

                    foreach (string id in frontSourceList)
                    {
                        CoBA.Common.FSLogger.InfoC("  2Front ID:[%s1]", id);
                    }
                }
                catch (Exception e)
                {
                    CoBA.Common.FSLogger.ErrorC("Exception: %s1", e.Message);
                }
            }
        }

        /// <summary>
        /// The context param must be an object[] whose first item is a boxed int count. With no
        /// cached count, the value is only stored. If the count drops from above 0 to 0, the TV
        /// Plus tile is removed, unless SSO login is enforced and not done. If it rises from 0, the
        /// tile is added when missing. A change between two non-zero counts changes no tiles.
        /// </summary>
        private void OnVirtualServiceEvent(Common.FSEventManager.Object context)
        {
            int numOfvirtualServices;
            numOfvirtualServices = (int)(((object[])context.param))[0];

            int? lastCountFromCache;
            Common.Singleton<VirtualServiceCache>.GetInstance().GetLastCount(out lastCountFromCache);

            if (lastCountFromCache.HasValue)
            {
                CoBA.Common.FSLogger.InfoC("OnVirtualServiceEvent for MAIN Thread [NumOfVirtualService:%d1, previouseCountFromCache:%d2]", numOfvirtualServices, lastCountFromCache.Value);
                if (numOfvirtualServices == 0) // no more virtual service
                {
                    if (lastCountFromCache.Value > 0) // TVPlus was showed before
                    {
                        if (CoBA.Common.SsoUtil.CheckEnforceLogin() && !CoBA.Common.SsoUtil.IsLogin())
                        {
                            CoBA.Common.FSLogger.ErrorC("SSO Login status is false. DO NOT REMOVE TVPLUS! ");
                        }
                        else
                        {
                            CoBA.Common.FSLogger.DebugC("Virtual Service Count is 0 ===> remove TVPlus!");
                            RemoveCompFromAppListManager(LIVETV_TVPLUS_ID);
                        }
                    }
                }
                else // TVPlus exists
                {
                    if (lastCountFromCache.Value == 0)
                    {
                        if (!alm.CheckComponent(LIVETV_TVPLUS_ID))
                        {
                            CoBA.Common.FSLogger.DebugC("Virtual Service Count is %d1 ===> Add TVPlus (%s1)", numOfvirtualServices, LIVETV_TVPLUS_ID);
                            InsertCompToAppListManager(null, LIVETV_TVPLUS_ID, move: false);
                        }
                    }
                }
            }
            // The cache is updated in every case, so the next event compares against this count.
            Common.Singleton<VirtualServiceCache>.GetInstance().UpdateCache(numOfvirtualServices);
        }

        /// <summary>
        /// Does nothing when the component is already present; a null result from InsertComponent
        /// is only logged.
        /// </summary>
        private void InsertCompToAppListManager(string previous, string id, bool move = true, object userdata = null)
        {
            FSLogger.DebugC("InsertCompToAppListManager %s1", id);

            int visibleChildCount = alm.VisibleChildCount(AppListManager.Type.COMPONENT_LIST);
            if (alm.CheckComponent(id) == false)
            {
                if (alm.InsertComponent(previous, id, move, userdata) == null)
                {
                    FSLogger.ErrorC("Cannot add %s1 to Lacunter", id);
                }
            }
        }

        /// <summary>
        /// Removes the component only if the launcher holds it, so repeated calls are harmless.
        /// </summary>
        private void RemoveCompFromAppListManager(string id)
        {
            FSLogger.DebugC("RemoveCompFromAppListManager %s1", id);
            if (alm.CheckComponent(id))
            {
                alm.RemoveComponent(id);
            }
        }

        private AppListManager alm = null;

        #region TVKeyStatusListener
        /// <summary>
        /// Runs on any TVKey status change and ignores isEnabled. Each launcher tile whose ID
        /// contains the tvkey prefix is checked, and tiles whose profile data can no longer be
        /// found are removed.
        /// </summary>
        public void OnTVKeyStatusChanged(bool isEnabled)
        {
            List<string> lacunterTvKeyList = alm.Components()?.Where(id => id.Contains(LIVETV_TVKEY_ID_PREFIX))?.ToList();
            if (lacunterTvKeyList == null || lacunterTvKeyList.Count == 0)
            {
                FSLogger.DebugC("There is no tvkey launcehr tile. Skip to check");
                return;
            }

            TVKeyManager.TVKeyCacheData values;
            CoBA.Common.Singleton<TVKeyManager>.GetInstance().GetTVKeyProfiles(out values);

            foreach (string id in lacunterTvKeyList)
            {
                // The uuid is the text after the prefix, so this relies on the ID starting with
                // LIVETV_TVKEY_ID_PREFIX.
                string uuid = id.Substring(LIVETV_TVKEY_ID_PREFIX.Length);
                TVKeyManager.TVKeyProfileInfo profileInfo;
                if (CoBA.Common.Singleton<TVKeyManager>.GetInstance().GetTVKeyProfileData(uuid, out profileInfo) == true && profileInfo != null)
                {
                    FSLogger.InfoC("%s1 is installed tvkey profile", id);
                    continue;
                }
                else
                {
                    if (alm.CheckComponent(id))
                    {
                        FSLogger.ErrorC("%s1 is deleted tvkey profile", id);
                        alm.RemoveComponent(id);
                    }
                }
            }
        }
        #endregion TVKeyStatusListener
    }
}
