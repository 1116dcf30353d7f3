/*
 * A selectable component parses its instance ID into a LiveTVParameter that names a source (RF,
 * AV, COMP, HDMI, TVKey, TVPlus, plus port and index data), and selecting it changes to that
 * source. Run subscribes to events that fit that source, and OnExit removes the same subscriptions
 * and stops the timer. Config, signal, TVKey and custom-key listeners may flip Visible and then
 * post OnReloadLayers. That method restarts one shared timer. OnTimer then re-reads the TVKey
 * profile and refreshes the elements and item. Source-list events refresh at once, without the
 * timer.
 */
using Tizen.TV.Broadcast.TVService.Types;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.BPI.Library;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Core.Manager;
using Tizen.TV.Service.CoBA.Core.Util;
using static Tizen.TV.Service.CoBA.Core.Manager.SourceManager;
using static Tizen.TV.Service.CoBA.Core.Vdb;

namespace Tizen.Tv.App.CoBA.Components.Home 
{
    public class CompLiveTV : Component,
                              ITimer,
                              ITVKeyStatusListener,
                              ITvsSignalListener,
                              IConfigBoolListener,
                              IChangeValue
    {
        /// <summary>
        /// Delay passed to the timer in OnReloadLayers, so every reload runs this long after the
        /// most recent trigger.
        /// </summary>
        private static readonly uint TimerDelay = 500;
        public const string CLASS_ID = "s/livetv";
        /// <summary>
        /// Custom Vdb key read at construction and in Run, and watched through OnChangeValue; the
        /// values "show" and "hide" drive the RF tile's visibility.
        /// </summary>
        private const string LIVETV_ENABLE = "livetv_enable";

        /// <summary>
        /// Created on the first reload request and reused afterwards; OnExit stops it and sets it
        /// back to null.
        /// </summary>
        private CSTimer timer = null;
        private LiveTVParameter param = null;
        public LiveTVParameter Param => param;
        public string TVKeyOperatorName { get; private set; } = null;
        public string TVKeyOperatorLogo { get; private set; } = null;
        public string TVKeyOperatorSourceLogo { get; private set; } = null;
        public TVKeyManager.TVKeyProfileInfo ProfileInfo { get; private set; } = null;
        /// <summary>
        /// Kept so that OnExit can unregister the same delegate instance that Run registered.
        /// </summary>
        private SourceListChangedEvent delegateSourceListChangedEvent = null;

        public CompLiveTV(Component parent, string instanceId) : base(parent, CLASS_ID, instanceId)
        {
            FSLogger.DebugC($"CompLiveTV v3.0 Constructor {CLASS_ID}/{instanceId}");

            // SetID must run before the element is built, because it fills param through
            // ParseInstanceID; the element and the source check below would otherwise see a null
            // param.
            SetID(InstanceID);

            Elements = new Element[] { new CompLiveTVElement(this, param) };
            CurrentElement = Elements[0];
            PriorityLoad = true;

            // Only RF tiles read the custom key here, so a "hide" value hides the tile before it
            // is first shown; any other value, or a missing key, leaves Visible unchanged.
            if (param.Source == ParamSource.RF)
            {
                string refreshType = Singleton<Vdb>.GetInstance().DataCustomKey(LIVETV_ENABLE)?.ToString();
                FSLogger.InfoC($"livetv_enable: {refreshType}");
                if (refreshType == "hide")
                {
                    Visible = false;
                }
            }
        }

        ~CompLiveTV()
        {
            FSLogger.DebugC($"CompLiveTV Destructor {ID}");
        }

        public override void OnExit()
        {
            base.OnExit();

            // Unregisters exactly what Run registered for each source kind, so a TVPlus source,
            // which Run never registers, has nothing to remove.
            if (param.Source == ParamSource.AV ||
                param.Source == ParamSource.COMP ||
                param.Source == ParamSource.HDMI)
            {
                SourceManager.GetInstance().UnregisterEventHandler(delegateSourceListChangedEvent);
                delegateSourceListChangedEvent = null;
            }
            else if (param.Source == ParamSource.RF)
            {
                FSConfigAdapter.GetInstance().UnregisterConfigBoolChanged(FSConfigAdapter.BoolKey.LIVETV, this);
                Singleton<TVSSignalSubscriber>.GetInstance().Unsubscribe(SignalType.ChannelChanged, this);
                Singleton<TVKeyManager>.GetInstance().UnregisterEventHandler(this);
                Singleton<Vdb>.GetInstance().UnregisterListener(LIVETV_ENABLE, this);
            }
            else if(param.Source == ParamSource.TVKey)
            {
                Singleton<TVKeyManager>.GetInstance().UnregisterEventHandler(this);
            }
            // Stop(true) cancels any reload still pending, and dropping the reference lets a later
            // OnReloadLayers build a fresh timer.
            timer?.Stop(true);
            timer = null;
        }

        public override void SetID(string instanceID)
        {
            base.SetID(instanceID);
            // The order matters: DetectBindService and SetMenuOption both branch on param, which
            // only ParseInstanceID sets.
            ParseInstanceID();
            DetectBindService();
            SetMenuOption();
        }

        public override void Run(int syncCount = 0)
        {
            base.Run(syncCount);
            FSLogger.DebugC("CompLiveTV Run Start");

            if (param.Source == ParamSource.AV ||
                param.Source == ParamSource.COMP ||
                param.Source == ParamSource.HDMI)
            {
                delegateSourceListChangedEvent = new SourceListChangedEvent(OnSourceListChangedEvent);
                SourceManager.GetInstance().RegisterEventHandler(delegateSourceListChangedEvent);
            }
            else if (param.Source == ParamSource.RF)
            {
                FSConfigAdapter.GetInstance().RegisterConfigBoolChanged(FSConfigAdapter.BoolKey.LIVETV, this);
                Singleton<TVSSignalSubscriber>.GetInstance().Subscribe(SignalType.ChannelChanged, this);
                Singleton<TVKeyManager>.GetInstance().RegisterEventHandler(this);
                // RF tiles listen on four channels: the LIVETV config flag, channel changes, TVKey
                // status and the livetv_enable custom key; each one can trigger a reload.
                Singleton<Vdb>.GetInstance().RegisterListener(LIVETV_ENABLE, this);

                string refreshType = Singleton<Vdb>.GetInstance().DataCustomKey(LIVETV_ENABLE)?.ToString();
                FSLogger.InfoC($"livetv_enable: {refreshType}, Visible: {(Visible ? "T" : "F")}");
                // The value may have changed between construction and Run, so it is checked again.
                // The update is posted through the event manager rather than done inline, and only
                // when the tile is still visible, which avoids a redundant refresh.
                if (refreshType == "hide" && Visible == true)
                {
                    Visible = false;
                    FSEventManager.Send(o => {
                                            UpdateElements();
                                            UpdateItem();
                                        },
                                        new FSEventManager.Object());
                }
            }
            else if(param.Source == ParamSource.TVKey)
            {
                Singleton<TVKeyManager>.GetInstance().RegisterEventHandler(this);
            }
        }

        private void ParseInstanceID()
        {
            // A new parameter object is built on every SetID, so values from an earlier ID do not
            // carry over.
            param = new LiveTVParameter();
            LiveTVParameter.ResolveSourceValue(InstanceID, ref param);
            DumpLiveTVParameter();
        }

        private void DumpLiveTVParameter()
        {
            FSLogger.DebugC($"[LiveTV Parameter: {ID}]");
            FSLogger.DebugC($"    - Source ({FSLogger.GetEnumName(param.Source)}), HdmiPort ({param.HdmiPort}/{param.MbrIndex})");

            if (param.Source == ParamSource.TVKey)
            {
                FSLogger.DebugC($"    - TVKeyID (uuid: {param.TVKeyID})");
            }
        }

        private void SetMenuOption()
        {
            if (param.Source == ParamSource.TVKey)
            {
                MenuOption = SubMenu.MenuEdit;
            }
        }

        private void DetectBindService()
        {
            // Clearing the profile fields for non-TVKey sources keeps them null, so they never
            // hold data from a previous TVKey ID.
            if(param.Source != ParamSource.TVKey)
            {
                ProfileInfo = null;
                TVKeyOperatorName = null;
                TVKeyOperatorLogo = null;
                TVKeyOperatorSourceLogo = null;
                return;
            }

            TVKeyManager.TVKeyProfileInfo profileInfo = null;
            // The tile counts as bound only when the lookup succeeds and also returns a non-null
            // profile. A new ProfileInfo is then built from the returned one, and the name and
            // logo paths are taken from it.
            if(Singleton<TVKeyManager>.GetInstance().GetTVKeyProfileData(param.TVKeyID, out profileInfo) && profileInfo != null)
            {
                ProfileInfo = new TVKeyManager.TVKeyProfileInfo(profileInfo);
                TVKeyOperatorName = ProfileInfo.name;
                TVKeyOperatorLogo = ProfileInfo.launcherLogoPath;
                TVKeyOperatorSourceLogo = ProfileInfo.sourceLogoPath;
                // Visibility follows the profile for TVKey tiles: shown when a profile is found,
                // hidden when none is.
                Visible = true;

                FSLogger.ErrorC($"[{InstanceID}] TVKeyOperatorName:{TVKeyOperatorName}, TVKeyOperatorLogo:{TVKeyOperatorLogo}, TVKeyOperatorSourceLogo:{TVKeyOperatorSourceLogo}");
            }
            else
            {
                ProfileInfo = null;
                TVKeyOperatorName = null;
                TVKeyOperatorLogo = null;
                TVKeyOperatorSourceLogo = null;
                Visible = false;

                FSLogger.ErrorC($"[{InstanceID}] No profile data. (Set Visible false)");
            }
        }

        public override void OnSelected(Element element)
        {
            base.OnSelected(element);
            // TV Plus needs a login. When Message.Show for NotLogin returns true, nothing is
            // launched; otherwise the component tunes to the last TV Plus channel and records the
            // launcher as caller in the KPI only if tuning succeeded.
            if (param.Source == ParamSource.TVPlus)
            {
                if (Message.Show(Message.Type.NotLogin))
                {
                    FSLogger.DebugC("No Login : TV Plus cannot be launch");
                }
                else
                {
                    switch (param.Source)
                    {
                        case ParamSource.TVPlus:
                            if (SLiveUtil.TuneToLastTVPlus())
                            {
                                LiveTVKPI.SetTVPlusCallerValue(LiveTVKPI.TVPlusCallerType.Launcher);
                            }
                            break;
                        default:
                            LaunchHelper.ChangeSource(param.Source, param.HdmiPort, param.MbrIndex, param.TVKeyID);
                            break;
                    }
                }
            }
            else
            {
                // Every other source goes straight to ChangeSource, with the port, index and TVKey
                // ID taken from param.
                LaunchHelper.ChangeSource(param.Source, param.HdmiPort, param.MbrIndex, param.TVKeyID);
            }
        }

        public override bool WantToFocus(ref int priority)
        {
            // The tile that matches the source currently on screen asks for focus with priority 2;
            // otherwise the base class decides.
            if(LiveTVUtil.IsCurrentSource(InstanceID, param.Source))
            {
                priority = 2;
                return true;
            }

            return base.WantToFocus(ref priority);
        }


        public void OnChange(FSConfigAdapter.BoolKey key, bool changedValue)
        {
            FSLogger.InfoC($"[{ID}] {FSLogger.GetEnumName(key)}, {(changedValue ? "T" : "F")}");
            // Only a switch of the LIVETV flag to false schedules a reload; a switch to true is
            // logged and ignored.
            if (key == FSConfigAdapter.BoolKey.LIVETV && changedValue == false)
            {
                FSEventManager.Send(OnReloadLayers, new FSEventManager.Object());
            }
        }

        public void OnTvsSignalReceived(SignalType type)
        {
            FSLogger.InfoC($"[{ID}] [TVS Signal Received] {FSLogger.GetEnumName(type)}");
            if (type == SignalType.ChannelChanged)
            {
                // Channel changes during a channel search are skipped, so a scan does not cause a
                // stream of tile reloads.
                if (!Singleton<TVServiceManager>.GetInstance().IsChannelSearchRunning())
                {
                    FSEventManager.Send(OnReloadLayers, new FSEventManager.Object());
                }
                else
                {
                    FSLogger.InfoC("channelSearchRunning. Don't update livetv");
                }
            }
        }

        private void OnSourceListChangedEvent(object sender, SourceListChangedEventArgs e)
        {
            FSLogger.DebugC($"[{InstanceID}][Event Received]");

            // The tile refreshes at once, without the timer, when its ID is in the modified list
            // or appears as a key in mbrChangedList; the loop stops at the first matching key.
            if (e.modifiedList.Contains(InstanceID))
            {
                FSLogger.DebugC($"{InstanceID} is modified");
                UpdateElements();
                UpdateItem();
            }
            else
            {
                foreach (var mbrKeyList in e.mbrChangedList)
                {
                    FSLogger.DebugC($"{mbrKeyList.Key} -> {mbrKeyList.Value}");
                    if (mbrKeyList.Key == InstanceID)
                    {
                        UpdateElements();
                        UpdateItem();
                        break;
                    }
                }
            }
        }

        public void OnTVKeyStatusChanged(bool isEnabled)
        {
            FSLogger.DebugC($"OnTVKeyStatusChanged {(isEnabled?"T":"F")}");

            // isEnabled is only logged. TVKey tiles always reload, and RF tiles take their
            // visibility from the TVKey cache.
            if (param.Source == ParamSource.TVKey)
            {
                FSEventManager.Send(OnReloadLayers, new FSEventManager.Object());
            }
            else if (param.Source == ParamSource.RF)
            {
                TVKeyManager.TVKeyCacheData cacheData;
                Singleton<TVKeyManager>.GetInstance().GetTVKeyProfiles(out cacheData);

                // With no cache data the RF tile defaults to visible; when cache data exists, its
                // LiveTVEnable flag decides.
                bool refreshTile = true;
                if(cacheData != null)
                {
                    FSLogger.ErrorC($"cacheData.LiveTVEnable -> {(cacheData.LiveTVEnable ? "T" : "F")}");
                    refreshTile = cacheData.LiveTVEnable;
                }
                
                // A reload is scheduled only when visibility actually changes, so repeated status
                // events with the same value do nothing.
                if(Visible != refreshTile)
                {
                    FSLogger.ErrorC($"LiveTV tile visible state is updated by TVKEY!!! {(Visible ? "T" : "F")} -> {(refreshTile ? "T" : "F")}");
                    Visible = refreshTile;
                    FSEventManager.Send(OnReloadLayers, new FSEventManager.Object());
                }
            }
        }

        public void OnChangeValue(StringKey key, string value)
        {
            
        }

        public void OnChangeValue(IntegerKey key, int value)
        {

        }

        public void OnChangeValue(string key, object value)
        {
            if (key == LIVETV_ENABLE)
            {
                FSLogger.ErrorC($"key: {key}, value: {value?.ToString()}, CurVisilbe: {(Visible ? "T" : "F")}");

                // Visible flips only when the value disagrees with the current state. For example,
                // "hide" while visible sets Visible to false and schedules a reload, while "hide"
                // while hidden, or any value other than "show" or "hide", leaves everything
                // unchanged.
                if( (value?.ToString() == "show" && !Visible) || 
                    (value?.ToString() == "hide" && Visible) )
                {
                    Visible = !Visible;
                    FSEventManager.Send(OnReloadLayers, new FSEventManager.Object());
                }
            }
        }

        private void OnReloadLayers(FSEventManager.Object obj)
        {
            try
            {
                // Each call creates the timer once or else stops and restarts it, so several
                // triggers that arrive before it fires lead to a single reload. If creating the
                // timer throws, the error is logged and no reload happens.
                if (timer == null)
                {
                    timer = BPIFactory.GetInstance().GetLibrary().GetTimer(TimerDelay);
                    timer.SetHandler(this);
                }
                else
                {
                    timer.Stop(true);
                }
                timer.Start();
            }
            catch (global::System.Exception ex)
            {
                FSLogger.ErrorC($"Can't create timer {ex.Message}");
            }
        }

        public override string ContentType()
        {
            return LiveTVKPI.ContentType(param.Source);
        }

        public override string ContentInfo()
        {
            return LiveTVKPI.ContentInfo(param.Source, param.HdmiPort, param.MbrIndex);
        }

        public override string VoiceName()
        {
            return LiveTVUtil.GetVoiceName(param.Source, param.HdmiPort, param.MbrIndex);
        }

        /// <summary>
        /// Factory entry that builds a tile for the given parent and instance ID.
        /// </summary>
        public static Component Alloc(Component parent, string instanceId)
        {
            return new CompLiveTV(parent, instanceId);
        }

        public bool OnTimer()
        {
            // CheckTime wraps the whole reload, and each Check call marks the end of one step:
            // profile detection, element update and item update.
            using (CheckTime checkTime = new CheckTime("Reload LiveTV:" + ID))
            {
                // The component may already be invalid when the delayed timer fires; in that case
                // it is only logged and no update is made.
                if (Valid == false)
                {
                    FSLogger.ErrorC($"{ID} is not valid component!");
                    return false;
                }

                // The profile is read again before UpdateElements, so the elements see the current
                // operator name, logos and visibility.
                DetectBindService();
                checkTime.Check();

                UpdateElements();
                checkTime.Check();
                UpdateItem();
                checkTime.Check();
            }
            // OnTimer returns false on both paths, and each new reload request restarts the timer
            // through OnReloadLayers.
            return false;
        }
    }
}
