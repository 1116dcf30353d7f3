/*
 * Drives the AVOC home setting (Avocd.AvocSetNewHome) as the home UI enters and leaves
 * full-screen, and reapplies the TV resolution afterwards. ResigterEventForAvoc either turns the
 * setting on at once or subscribes this object to fullscreen_appid changes, and OnChange later
 * either turns it on or hands off to AvocSettingOffByAppId. ExitFullHome and ExitStandbyFullHome
 * turn the setting off on a background task while waitingCheckResolution is set. ReapplyResolution
 * polls that flag before it calls TVServiceController. The flags vconfCallbackRegistered,
 * avocState, isAvocSetting and needUnmute are shared by all these paths and record listener
 * registration and pending work.
 */
using System;
using System.Threading.Tasks;

using Tizen.TV.Broadcast.TVService;
using Tizen.TV.Broadcast.TVService.API.Interface;

using Tizen.TV.Service.CoBA;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.ViewPlugin.Common;

using Tizen.TV.Service.ViewPlugin.Page;
using Tizen.TV.System;
using Tizen.TV.System.Avoc;
using Tizen.TV.System.Boost;
using Source = Tizen.TV.Broadcast.TVService.Types.Source;
using Profile = Tizen.TV.Broadcast.TVService.Types.Profile;
using JsonMap = Tizen.TV.Service.CoBA.Common.JsonMap;
using static Tizen.TV.System.Boost.BoostManager;
namespace Tizen.Tv.App.CoBA.Edenview.NUI
{
    internal partial class FSAVMuteControl : Singleton<FSAVMuteControl>, IConfigStrListener
    {
        /// <summary>
        /// Created on first use by IgnoreAvocNewHomeOff and reused afterwards.
        /// </summary>
        private FSPowerManager pm = null;

        private bool vconfCallbackRegistered = false;
        /// <summary>
        /// Holds the panel-mute result saved when the listener is registered. While it is true, the
        /// next fullscreen app change turns the home setting on, whatever the show mode or app id.
        /// </summary>
        private bool needUnmute = false;
        /// <summary>
        /// Set true once the on request is queued and false when the off path runs;
        /// ResigterEventForAvoc does nothing while it is true.
        /// </summary>
        private bool avocState = false;

        private string m_currentSource = null;

        /// <summary>
        /// True while the off step waits for the fullscreen app to move away from the app id
        /// handled in the first case of AvocSettingOffByAppId; OnChange then runs the off step
        /// again for the new app.
        /// </summary>
        private bool isAvocSetting = false;

        internal string CurrentSource
        {
            get
            {
                try
                {
                    // The source is queried only while nothing is cached, and it is cached only
                    // when GetCurrentSourceInfo returns 1. On any other result it stays null and
                    // the next read queries again. Exceptions are logged, and the cached value,
                    // possibly null, is returned.
                    if (m_currentSource == null)
                    {
                        using (ISourceControl source = TVServiceAPI.Instance().CreateSourceControl(Profile.Default, 0))
                        {
                            Source currentSource = Source.AppMax;
                            if (source.GetCurrentSourceInfo(ref currentSource) == 1)
                            {
                                m_currentSource = currentSource.ToString();
                            }

                            FSLogger.InfoC("current_source : %s1", m_currentSource);
                        }
                    }
                }
                catch (Exception e)
                {
                    FSLogger.ErrorC(e.Message);
                }

                return m_currentSource;
            }
            set
            {
                // Setting null makes the next read query the service again.
                m_currentSource = value;
            }
        }

        /// <summary>
        /// Called on fullscreen_appid changes while this object is registered; other keys are
        /// ignored.
        /// </summary>
        public void OnChange(FSConfigAdapter.StrKey key, string changedValue)
        {
            if (key == FSConfigAdapter.StrKey.fullscrreen_appid)
            {
                FSLogger.InfoC("fullscreen_app:%s1, needUnmute:%s2", changedValue, needUnmute ? "T" : "F");

                // A pending off step takes priority: the listener is dropped and the off decision
                // is made again against the new app id.
                if (isAvocSetting)
                {
                    isAvocSetting = false;
                    UnresigterEventForAvoc();
                    AvocSettingOffByAppId();
                }
                else
                {
                    // && binds tighter than ||, so needUnmute alone is enough; otherwise the home
                    // UI must be full-screen and the new app must be this package. needUnmute is
                    // cleared afterwards, so it is used once.
                    if (CurrentState.GetShowModeState(CurrentState.CurrentMode) == ShowModeState.Full && changedValue == Globals.PACKAGE_ID || needUnmute)
                    {
                        UnresigterEventForAvoc();
                        AvocSettingForHome(1);
                        needUnmute = false;
                    }
                }
            }
        }

        internal void AvocSettingByColdboot()
        {
            AvocSettingForHome(1);
        }

        //////////////////////////////////////////// ASVOC_SETTING ////////////////////////////////////////////
        internal global::System.Action PanelMute = null;

        /// <summary>
        /// The branch depends on the current fullscreen app id. For the first id nothing is sent
        /// yet, and the listener is registered so that OnChange retries on the next change. For the
        /// viewer id the off call is skipped. Any other id gets AvocSetNewHome(0) at once.
        /// </summary>
        private void AvocSettingOffByAppId()
        {
            FSConfigAdapter.GetInstance().GetConfigStr(FSConfigAdapter.StrKey.fullscrreen_appid, out var val);
            FSLogger.InfoC("FullscreenAppId : %s1", val);
            switch (val)
            {
                case "com.quavilor.tv.csfs":
                    isAvocSetting = true;
                    FSConfigAdapter.GetInstance().RegisterConfigStrChanged(FSConfigAdapter.StrKey.fullscrreen_appid, this);
                    vconfCallbackRegistered = true;
                    break;
                case "org.tizen.tv-viewer":
                    FSLogger.InfoC("NO AvocSetNewHome(0)");
                    break;
                default:
                    FSLogger.InfoC("AvocSetNewHome(0)");
                    Avocd.AvocSetNewHome(0);
                    break;
            }
        }

        /// <summary>
        /// When this package is the fullscreen app, or isStandby is set, the home setting is turned
        /// on directly with no listener; otherwise the listener is registered once and OnChange
        /// finishes the work.
        /// </summary>
        internal void ResigterEventForAvoc(bool checkPanelMute = false, bool isStandby = false)
        {
            if (avocState)
            {
                FSLogger.ErrorC("AVOC already set.");
                return;
            }

            bool unMute = false;
            if (checkPanelMute)
            {
                // PanelMute setting
                unMute = TVServiceController.GetInstance().TrySetPanelMuteOnResume();
            }

            FSConfigAdapter.GetInstance().GetConfigStr(FSConfigAdapter.StrKey.fullscrreen_appid, out var val);
            if (val == Globals.PACKAGE_ID || isStandby)
            {
                AvocSettingForHome(1);
                return;
            }

            if (vconfCallbackRegistered == false)
            {
                FSLogger.InfoC("register fullscreen_appid callback for Avoc");

                // register app change event for AVOC mute
                FSConfigAdapter.GetInstance().RegisterConfigStrChanged(FSConfigAdapter.StrKey.fullscrreen_appid, this);
                vconfCallbackRegistered = true;
                // unMute is kept only when the listener is newly registered here; if it was
                // already registered, the TrySetPanelMuteOnResume result is dropped.
                needUnmute = unMute;
            }
        }

        private void UnresigterEventForAvoc()
        {
            if (vconfCallbackRegistered == true)
            {
                FSLogger.InfoC("unregister fullscreen_appid callback for Avoc");

                FSConfigAdapter.GetInstance().UnregisterConfigStrChanged(FSConfigAdapter.StrKey.fullscrreen_appid, this);
                vconfCallbackRegistered = false;
            }
        }

        /// <summary>
        /// With onoff 1, AvocSetNewHome(1) is queued on a background task when the home UI is
        /// full-screen or force is set. With onoff 0, the listener is always dropped first, then
        /// the off step runs if forced, or if not full-screen and IgnoreAvocNewHomeOff is false.
        /// Any other onoff does nothing.
        /// </summary>
        private void AvocSettingForHome(int onoff, bool force = false)
        {
            try
            {
                FSLogger.ErrorC("AvocSettingForHome - %d1, %s1, %s2", onoff, FSLogger.GetEnumName(CurrentState.CurrentMode), force ? "T" : "F");
                if (onoff == 1)
                {
                    if (CurrentState.GetShowModeState(CurrentState.CurrentMode) == ShowModeState.Full || force)
                    {
                        // Fullscreen 진입후 AVOC mute
                        avocState = true;
                        // avocState was set just above, before the task runs, so a
                        // ResigterEventForAvoc call arriving in the meantime already sees it set.
                        FSParallelThread.Task(obj =>
                        {
                            FSLogger.InfoC("call AvocSetNewHome(1)");
                            Avocd.AvocSetNewHome(onoff);
                            return null;
                        }, null, false, 5000);
                    }
                }
                else if (onoff == 0)
                {
                    UnresigterEventForAvoc();

                    if (force || !IgnoreAvocNewHomeOff() && (CurrentState.GetShowModeState(CurrentState.CurrentMode) != ShowModeState.Full))
                    {
                        avocState = false;
                        AvocSettingOffByAppId();
                    }
                }
            }
            catch (Exception ae)
            {
                FSLogger.Exception(ae);
            }
        }

        /// <summary>
        /// Returns true only when the power state is Running, Platform_Active_BootUpdateRequired is
        /// 1, and either TV_BootupType is 0 or the last_service_app_booting vconf string is null or
        /// empty. Example: UpdateRequired 1, BootupType 2 and an empty string give true;
        /// UpdateRequired 0 gives false whatever the other values.
        /// </summary>
        private bool IgnoreAvocNewHomeOff()
        {
            if (pm == null)
            {
                pm = new FSPowerManager();
            }

            if (pm.PowerState() == FSPowerManager.State.Running)
            {
                FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.Platform_Active_BootUpdateRequired, out var UpdateRequired);
                FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.TV_BootupType, out var BootupType);
                var lastServiceAppBooting = Vconf.GetString("db/volt/last_service_app_booting");
                if (UpdateRequired == 1 && (BootupType == 0 || string.IsNullOrEmpty(lastServiceAppBooting)))
                {
                    return true;
                }
            }
            return false;
        }

        internal void ExitStandbyFullHome()
        {
            AvocSettingForHome(0, true);
        }

        /// <summary>
        /// With pause, a still-registered listener is dropped and the home setting is turned on
        /// first, unless an off step is pending for the fullscreen app. The off call then runs on a
        /// background task, forced when pause is true and conditional otherwise.
        /// </summary>
        internal void ExitFullHome(bool pause = true)
        {
            if (pause)
            {
                if (vconfCallbackRegistered)
                {
                    UnresigterEventForAvoc();
                    if (!isAvocSetting)
                    {
                        AvocSettingForHome(1);
                    }
                }
            }

            // Set before the task starts, so that ReapplyResolution, which polls this flag, waits
            // for the off step to finish.
            waitingCheckResolution = true;
            FSParallelThread.Task(obj =>
            {
                if (pause)
                    AvocSettingForHome(0, true);
                else
                    AvocSettingForHome(0);
                waitingCheckResolution = false;
                return null;
            }, null, false, 5000);
        }

        private bool waitingCheckResolution = false;
        private bool needCallResolution = false;
        /// <summary>
        /// Poll limit for ReapplyResolution in 100 ms steps: about 10 s normally and about 50 s in
        /// debug mode.
        /// </summary>
        private readonly int WaitCount = FSSystemProperty.IsDebugMode ? 500 : 100;

        /// <summary>
        /// Runs on the thread pool and polls waitingCheckResolution every 100 ms. With WaitCount
        /// 100, the loop leaves with count 101 once the limit passes, which count &gt; WaitCount
        /// detects. The resolution is then reapplied if needCallResolution is set, or if toSystem
        /// is false and TVServiceController holds a source other than AppMax.
        /// </summary>
        internal void ReapplyResolution(bool toSystem = false)
        {
            Task.Run(() =>
            {
                int count = 0;
                while (waitingCheckResolution && count <= WaitCount)
                {
                    Task.Delay(100).Wait();
                    count++;
                }

                if (count > WaitCount)
                {
                    FSLogger.ErrorC("[PanelMute Issue] System is too slow...");
                }

                FSLogger.ErrorC("needCallResolution = %s1 (wait:%d1), CurrentSource=%s2", count, needCallResolution ? "T" : "F", TVServiceController.GetInstance().CurrentSource.ToString());
                if (needCallResolution
                    || (!toSystem && TVServiceController.GetInstance().CurrentSource != Source.AppMax))
                {
                    TVServiceController.GetInstance().ReapplyResolution();
                    // Resetting to AppMax means a second call does not reapply again unless the
                    // source changes in between.
                    TVServiceController.GetInstance().CurrentSource = Source.AppMax;
                }
                needCallResolution = false;
            });
        }
    }
}
