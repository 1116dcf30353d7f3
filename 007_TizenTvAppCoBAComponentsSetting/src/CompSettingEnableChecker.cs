/*
 * Keeps a cached enable flag for a fixed set of settings menu IDs and passes changes on to weakly
 * held listeners. Queries to the Settings service fail fast, returning false, until the service
 * reports ready. WaitSettingServiceReady polls in the background and raises
 * SettingsServiceReadyDoneEvent once the service is ready. FlagMenuEnable reads the live state and
 * feeds it to NotifyKeyChanged, which updates the cache and hands the ID to FSEventManager with
 * OnNotifyKeyChanged as the handler; that handler calls OnChange on each live listener.
 * UpdateMenuEnable runs the same refresh on a parallel thread. The cache and the listener table
 * share one key set, built in the constructor, so IDs outside it are rejected.
 */
using System;
using System.Collections.Generic;
using Tizen.TV.Service.Settings;
using Tizen.TV.Service.CoBA.Common;
using System.Threading.Tasks;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    public sealed class CompSettingEnableChecker : Singleton<CompSettingEnableChecker>
    {
        public delegate void SettingsServiceReadyDone();
        public event SettingsServiceReadyDone SettingsServiceReadyDoneEvent;

        /// <summary>
        /// Timeout in milliseconds (30 s). Going past it only logs an error on each later
        /// iteration; the polling loop keeps running until the service is ready.
        /// </summary>
        private static readonly int SERVICE_READY_TIME_OUT = 30 * 1000;
        /// <summary>
        /// Keeps a second polling loop from starting. The async method sets it before its first
        /// await, so a repeated call that arrives straight away already sees true.
        /// </summary>
        private bool isWaitingSettingServiceReady = false;

        /// <summary>
        /// Menu IDs sent to Settings.GetItemPathVisible and GetItemPathEnable; the ones listed in
        /// InitilizeKey are also the only keys the cache and listener table accept.
        /// </summary>
        public static readonly string PICTURE_EXPERT_SETTING = "expert-settings";
        public static readonly string PICTURE_MODE_MENU_ID = "picturemode";
        public static readonly string SOUND_MODE_MENU_ID = "sound-mode";
        public static readonly string EXTERNAL_SOUND_MODE_MENU_ID = "external-sound-mode";
        public static readonly string CAPTION_MENU_ID = "caption";
        public static readonly string SUBTITLE_MENU_ID = "subtitle";
        public static readonly string PIP_MENU_ID = "pip";
        public static readonly string NETWORK_MENU_ID = "network";
        public static readonly string AUDIO_LANGUAGE_DVB_MENU_ID = "audio-language-dvb-entry";
        public static readonly string AUDIO_LANGUAGE_ISDB_MENU_ID = "audio-language-isdb";
        public static readonly string AUDIO_LANGUAGE_ATSC_MENU_ID = "digital-mts";
        public static readonly string GAME_MODE = "game-mode";
        public static readonly string AUDIO_FORMAT = "audio-format";
        public static readonly string OFF_TIMER = "offtimer";
        public static readonly string SLEEP_TIMER = "sleeptimer";
        public static readonly string PICTURE_SIZE_MENU_ID = "picturesize-mode";
        public static readonly string PICTURE_SIZE_VIDEO = "picturesize-mode-video";
        public static readonly string PICTURE_SIZE_MYCONTENTS_VIDEO = "picturesize-mode-mycontent-video";
        public static readonly string PICTURE_SIZE_PHOTO = "219picture_size-photo";
        public static readonly string PICTURE_SIZE_MYCONTENTS_PHOTO = "219picture_size-mycontent-photo";
        public static readonly string EXTENAL_EQUALIZER = "wooferequalizer";
        public static readonly string TV_EQUALIZER = "equalizer";
        public static readonly string AUTO_MOTION = "picture-clarity-settings";
        public static readonly string COLOR_SPACE = "color-space";
        public static readonly string COLOR_TONE = "color-tone";
        public static readonly string CONTRAST_ENHANCER = "dynamic-contrast";
        public static readonly string BRIGHTNESS = "brightness";
        public static readonly string BRIGHTNESS_AUTO = "brightness-auto";
        public static readonly string CONTRAST = "contrast";
        public static readonly string CONTRAST_AUTO = "contrast-auto";
        public static readonly string SHARPNESS = "sharpness";
        public static readonly string COLOR = "color";
        public static readonly string COLOR_AUTO = "color-auto";
        public static readonly string TINT = "tint";
        public static readonly string SOUND_OUTPUT = "soundoutput";
        public static readonly string ENERGY_SAVING_SOLUTION = "energy-saving-solution";

        /// <summary>
        /// Last known enable state per menu ID, with every entry starting at true. It stays null
        /// until InitilizeKey runs, and its key set never grows afterwards.
        /// </summary>
        private Dictionary<string, global::System.Boolean> menuItemKey = null;
        /// <summary>
        /// Listener lists per menu ID. Each key starts with a null list, which is created on first
        /// registration; weak references mean registering does not keep a listener alive.
        /// </summary>
        private Dictionary<string, List<WeakReference<IEnableListener>>> keyNotifier = new Dictionary<string, List<WeakReference<IEnableListener>>>();

        /// <summary>
        /// Number of queued or running refreshes per menu ID for UpdateMenuEnable; it also serves
        /// as the lock object for those refreshes.
        /// </summary>
        Dictionary<String, int> enableMenuCount = new Dictionary<String, int>();

        public CompSettingEnableChecker()
        {
            // Must run before any lookup, since both FlagMenuEnableCache and NotifyKeyChanged
            // index menuItemKey.
            this.InitilizeKey();
        }

        public bool IsReady()
        {
            return Settings.FlagServiceReady();
        }

        /// <summary>
        /// Returns at once; callers learn of readiness through SettingsServiceReadyDoneEvent, not
        /// through a return value.
        /// </summary>
        public void WaitSettingServiceReady()
        {
            FSLogger.DebugC("isWaiting: %s1", s1: isWaitingSettingServiceReady ? "T" : "F");

            if (!isWaitingSettingServiceReady)
            {
                WaitSettingServiceReadyAsync();
            }
        }

        /// <summary>
        /// Waits one second before each check, so the event fires at least 1 s after the call even
        /// when the service is already ready. Example: the service becomes ready at 2.5 s; checks
        /// run at 1000, 2000 and 3000 ms, and the event fires after the third. As an async void
        /// method it catches all exceptions itself.
        /// </summary>
        private async void WaitSettingServiceReadyAsync()
        {
            try
            {
                isWaitingSettingServiceReady = true;
                int waitTime = 0;
                bool isServiceReady = false;

                while (!isServiceReady)
                {
                    await Task.Delay(1000);

                    waitTime += 1000;
                    isServiceReady = Settings.FlagServiceReady();

                    FSLogger.DebugC("Waiting Setting Service Ready: %d1", d1: waitTime);
                    if (waitTime > SERVICE_READY_TIME_OUT)
                    {
                        FSLogger.ErrorC("Settings Service Ready WaitTime too long!");
                    }
                }

                // Raised only when the loop ends because the service is ready; an exception skips
                // it.
                SettingsServiceReadyDoneEvent?.Invoke();
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }

            // Cleared on both the success path and the exception path, so a later
            // WaitSettingServiceReady call can start a new loop.
            isWaitingSettingServiceReady = false;
        }

        /// <summary>
        /// The return value says whether the query succeeded, and menuVisible holds the result.
        /// When the service is not ready, menuVisible stays true. Unlike FlagMenuEnable, this
        /// method does not touch the cache or notify anyone.
        /// </summary>
        public bool FlagMenuVisible(string menuId, out bool menuVisible)
        {
            FSLogger.DebugC("menuId : %s1", s1: menuId);

            menuVisible = true;

            if (!IsReady())
            {
                FSLogger.DebugC("Settings Service is not ready");
                return false;
            }

            // The using block disposes CheckDeadlock on every exit, including the early returns
            // inside it.
            using (var deadlock = new CheckDeadlock("FlagMenuVisible ID: " + menuId))
            {
                FSLogger.DebugC("menuId : %s1", s1: menuId);
                try
                {
                    if (!Settings.GetItemPathVisible(menuId, out menuVisible))
                    {
                        FSLogger.ErrorC("Settings.GetItemPathVisible return false");
                        return false;
                    }
                }
                catch
                {
                    FSLogger.ErrorC("Settings.GetItemPathVisible got exception return false");
                    return false;
                }
            }

            FSLogger.DebugC("menuId : %s1 /visible : %s2", s1: menuId, s2: menuVisible ? "T" : "F");
            return true;
        }

        /// <summary>
        /// Same contract as FlagMenuVisible, except that a successful read is also pushed into the
        /// cache through NotifyKeyChanged, which may notify listeners. Failed reads leave the cache
        /// unchanged.
        /// </summary>
        public bool FlagMenuEnable(string menuId, out bool menuEnable)
        {
            FSLogger.DebugC("menuId : %s1", s1: menuId);

            menuEnable = true;
            if (!IsReady())
            {
                FSLogger.DebugC("Settings Service is not ready");
                return false;
            }

            using (var deadlock = new CheckDeadlock("FlagMenuEnable ID: " + menuId))
            {
                try
                {
                    if (!Settings.GetItemPathEnable(menuId, out menuEnable))
                    {
                        FSLogger.ErrorC("Settings.GetItemPathEnable return false");
                        return false;
                    }
                }
                catch
                {
                    FSLogger.ErrorC("Settings.GetItemPathEnable got exception return false");
                    return false;
                }
            }

            FSLogger.DebugC("menuId : %s1 /enable : %s2", s1: menuId, s2: menuEnable ? "T" : "F");
            NotifyKeyChanged(menuId, menuEnable);
            return true;
        }

        /// <summary>
        /// Reads only the cache and never calls the Settings service. For an unknown ID it logs the
        /// thrown exception and reports true.
        /// </summary>
        public void FlagMenuEnableCache(string menuId, out bool menuEnable)
        {
            try
            {
                if (!menuItemKey.ContainsKey(menuId))
                    throw new Exception("Wrong ID: " + menuId);
                menuEnable = menuItemKey[menuId];
                FSLogger.DebugC("menuId : %s1, menuEnable : %s2", s1: menuId, s2: menuEnable ? "T" : "F");
            } catch (Exception e)
            {
                menuEnable = true;
                FSLogger.Exception(e);
            }
        }

        /// <summary>
        /// Merges repeated refresh requests per ID: at most two may be pending. Example: the first
        /// call sets the count to 1 and queues a task, and a second call sets it to 2 and queues
        /// another. A third call made while both are pending returns without queuing; each finished
        /// task decrements the count.
        /// </summary>
        public void UpdateMenuEnable(string menuId)
        {

            try
            {
                lock (enableMenuCount)
                {
                    if (enableMenuCount.TryGetValue(menuId, out int Count))
                    {
                        if (Count >= 2)
                        {
                            FSLogger.DebugC("queue already exist ignore it menuId: %s1", s1: menuId);
                            return;
                        }

                        enableMenuCount[menuId]++;
                    } else
                    {
                        enableMenuCount.Add(menuId, 1);
                    }

                    FSLogger.DebugC("menuId: %s1, count; %d1", d1: enableMenuCount[menuId], s1: menuId);
                }

                // Make async run
                FSParallelThread.Task((state) =>
                {
                    lock (enableMenuCount)
                    {
                        FSLogger.DebugC("FSParallelThread start menuId: %s1, count; %d1", d1: enableMenuCount[menuId], s1: menuId);

                        // When FlagMenuEnable succeeds it has already updated the cache, so the
                        // next NotifyKeyChanged hits the same-status skip. When it fails, that
                        // call still pushes whatever menuEnable holds, which is true if the
                        // service was not ready.
                        FlagMenuEnable(menuId, out bool menuEnable);
                        NotifyKeyChanged(menuId, menuEnable);

                        // The count is clamped at zero so it never goes negative.
                        enableMenuCount[menuId]--;
                        if (enableMenuCount[menuId] < 0)
                        {
                            enableMenuCount[menuId] = 0;
                        }

                        FSLogger.DebugC("FSParallelThread end menuId: %s1, count; %d1", d1: enableMenuCount[menuId], s1: menuId);
                    }

                    return null;
                }, null, false, 5000);
            } catch (Exception e)
            {
                FSLogger.Exception(e);
            }
        }

        /// <summary>
        /// Compare-and-set on the cache: listeners are notified only when the stored value actually
        /// changes. An unknown ID throws inside the try and is only logged, so it never notifies.
        /// </summary>
        private void NotifyKeyChanged(string menuId, global::System.Boolean menuEnable)
        {
            try
            {
                if (!menuItemKey.ContainsKey(menuId))
                    throw new Exception("Wrong ID: " + menuId);

                if (menuItemKey[menuId] == menuEnable)
                {
                    FSLogger.DebugC("Same Status Skip!!");
                    return;
                }

                menuItemKey[menuId] = menuEnable;
                // The menu ID travels in the event object, and OnNotifyKeyChanged reads it back as
                // the first element of param.
                FSEventManager.Send<FSEventManager.Object>(OnNotifyKeyChanged, new FSEventManager.Object(this, menuId));
            } catch (Exception e)
            {
                FSLogger.Exception(e);
            }
        }

        /// <summary>
        /// Only keys created by InitilizeKey are accepted. Duplicates are not checked, so a handler
        /// registered twice receives OnChange twice per change.
        /// </summary>
        public bool RegisterEnableChanged(string key, IEnableListener handler)
        {
            FSLogger.DebugC("RegisterConfigBoolChanged key: %s1", s1: key);

            if (!keyNotifier.ContainsKey(key))
            {
                FSLogger.ErrorC("notifier does not contain key!!");
                return false;
            }

            if (keyNotifier[key] == null)
            {
                keyNotifier[key] = new List<WeakReference<IEnableListener>>();
            }

            keyNotifier[key].Add(new WeakReference<IEnableListener>(handler));
            return true;
        }

        public bool UnregisterEnableChanged(string key, IEnableListener handler)
        {
            FSLogger.DebugC("UnregisterConfigBoolChanged key: %s1", s1: key);

            if (!keyNotifier.ContainsKey(key))
            {
                FSLogger.ErrorC("notifier does not contain key!!");
                return false;
            }

            if (keyNotifier[key] == null)
            {
                FSLogger.DebugC("boolKeyNotifier already null!!");
                return false;
            }

            // First removes entries whose Ext.Get result equals handler, then removes entries for
            // which Ext.Get yields null, pruning collected listeners along the way.
            keyNotifier[key].RemoveAll(item => Ext.Get<IEnableListener>(item) == handler);
            keyNotifier[key].RemoveAll(item => Ext.Get<IEnableListener>(item) == null);
            return true;
        }

        /// <summary>
        /// Copies live targets into a local list before calling any of them, so the weak-reference
        /// list is not iterated during callbacks. Values are read from the cache at dispatch time,
        /// so listeners see the latest state even if it changed after the event was sent. An
        /// exception from one listener stops the calls to the ones after it.
        /// </summary>
        private void OnNotifyKeyChanged(FSEventManager.Object context)
        {
            try
            {
                var updatekey = (string)((object[])context.param)[0];

                FSLogger.DebugC("OnNotifyKeyChanged key: %s1 / value: %s2", s1: updatekey, s2: menuItemKey[updatekey] ? "T" : "F");

                if (keyNotifier[updatekey] == null)
                {
                    FSLogger.DebugC("Notifier List is null");
                    return;
                }

                var keyList = new List<IEnableListener>();
                foreach (var weakRef in keyNotifier[updatekey])
                {
                    IEnableListener key = null;
                    weakRef.TryGetTarget(out key);
                    if (key != null)
                        keyList.Add(key);
                }

                foreach (var obj in keyList)
                {
                    // Wraps each callback in CheckTime, labelled with the listener's type name and
                    // module.
                    using (new CheckTime("NotifyKeyChanged : " + obj.GetType().Name + "/ " + obj.GetType().Module))
                    {
                        obj.OnChange(updatekey, menuItemKey[updatekey]);
                    }
                }
            } catch (Exception e)
            {
                FSLogger.Exception(e);
            }
        }

        /// <summary>
        /// Every ID here starts enabled and gets an empty listener slot. An ID not added here fails
        /// with "Wrong ID" in the cache and notify paths, and registration for it returns false.
        /// Adding the same ID twice would make Dictionary.Add throw inside the constructor.
        /// </summary>
        private void InitilizeKey()
        {
            menuItemKey = new Dictionary<string, bool>();
            menuItemKey.Add(PICTURE_EXPERT_SETTING, true);
            menuItemKey.Add(PICTURE_MODE_MENU_ID, true);
            menuItemKey.Add(SOUND_MODE_MENU_ID, true);
            menuItemKey.Add(EXTERNAL_SOUND_MODE_MENU_ID, true);
            menuItemKey.Add(CAPTION_MENU_ID, true);
            menuItemKey.Add(SUBTITLE_MENU_ID, true);
            menuItemKey.Add(PIP_MENU_ID, true);
            menuItemKey.Add(NETWORK_MENU_ID, true);
            menuItemKey.Add(AUDIO_LANGUAGE_DVB_MENU_ID, true);
            menuItemKey.Add(AUDIO_LANGUAGE_ISDB_MENU_ID, true);
            menuItemKey.Add(AUDIO_LANGUAGE_ATSC_MENU_ID, true);
            menuItemKey.Add(GAME_MODE, true);
            menuItemKey.Add(AUDIO_FORMAT, true);
            menuItemKey.Add(OFF_TIMER, true);
            menuItemKey.Add(SLEEP_TIMER, true);
            menuItemKey.Add(PICTURE_SIZE_MENU_ID, true);
            menuItemKey.Add(PICTURE_SIZE_VIDEO, true);
            menuItemKey.Add(PICTURE_SIZE_MYCONTENTS_VIDEO, true);
            menuItemKey.Add(PICTURE_SIZE_PHOTO, true);
            menuItemKey.Add(PICTURE_SIZE_MYCONTENTS_PHOTO, true);
            menuItemKey.Add(EXTENAL_EQUALIZER, true);
            menuItemKey.Add(TV_EQUALIZER, true);
            menuItemKey.Add(AUTO_MOTION, true);
            menuItemKey.Add(COLOR_SPACE, true);
            menuItemKey.Add(COLOR_TONE, true);
            menuItemKey.Add(CONTRAST_ENHANCER, true);
            menuItemKey.Add(BRIGHTNESS, true);
            menuItemKey.Add(BRIGHTNESS_AUTO, true);
            menuItemKey.Add(CONTRAST, true);
            menuItemKey.Add(CONTRAST_AUTO, true);
            menuItemKey.Add(SHARPNESS, true);
            menuItemKey.Add(COLOR, true);
            menuItemKey.Add(COLOR_AUTO, true);
            menuItemKey.Add(TINT, true);
            menuItemKey.Add(SOUND_OUTPUT, true);
            menuItemKey.Add(ENERGY_SAVING_SOLUTION, true);

            foreach (KeyValuePair<string, bool> entry in menuItemKey)
            {
                keyNotifier.Add(entry.Key, null);
            }
        }
    }
}
