/*
 * Keeps a per-HDMI-port cache of SoundbarState objects and refreshes it on a background thread
 * whenever HDMI-CEC signals arrive or Update is called. After a refresh it notifies registered
 * callbacks with a bit mask of which flags changed for each source. Initialize runs on a parallel
 * task: it seeds one default entry per HDMI port, subscribes to CEC, marks the manager initialized
 * and triggers the first Update. Three locks split the shared state: cacheLock for the cache
 * dictionary, threadLock for the running worker and its rerun flag, and callbackLock for the
 * static callback list. Updates work on a copied dictionary and swap it in only when something
 * changed.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core.Manager;
using Tizen.TV.System;
using Tizen.TV.System.Hdmicec;
using Tizen.TV.System.Mbr;

namespace Tizen.Tv.App.CoBA.Components.Home;

public partial class SourceSoundbarManager : Singleton<SourceSoundbarManager> {
    /// <summary>
    /// Created lazily on first registration.
    /// </summary>
    private static List<SoundbarStateChangedCallback> callbackList;
    private static readonly object callbackLock = new();
    private object cacheLock = new();
    /// <summary>
    /// UpdateCache replaces this dictionary as a whole; readers take cacheLock and copy entries
    /// out.
    /// </summary>
    private Dictionary<SourceType, SoundbarState>? cache = new Dictionary<SourceType, SoundbarState>();

    private object threadLock = new();
    private Thread? cacheUpdateThread = null;
    /// <summary>
    /// Set when Update is called while a worker is running, so any number of such calls collapse
    /// into a single rerun.
    /// </summary>
    private bool updateAgain = false;

    /// <summary>
    /// Null until the initialization task starts, false while it runs, and true once CEC is
    /// subscribed; Update does nothing unless it is true.
    /// </summary>
    private bool ? initialized = null;

    /// <summary>
    /// Keeps the delegate handed to HdmiCec referenced while the subscriptions are in place.
    /// </summary>
    private cec_signal_handler_cb? cecCallback = null;

    /// <summary>
    /// Values combine per source; for example, SoundbarVisible | ShowAnynetPlusMenu is 5.
    /// </summary>
    [Flags]
    public enum SoundbarStateChanged {
        None = 0,
        SoundbarVisible = 1 << 0,
        ReceiverTitleFlag = 1 << 1,
        ShowAnynetPlusMenu = 1 << 2,
    }

    public delegate void SoundbarStateChangedCallback(Dictionary<SourceType, SoundbarStateChanged> changedList);

    private SourceSoundbarManager() {
        Initialize();
    }

    /// <summary>
    /// Releases the CEC subscriptions made in Initialize and closes the proxy opened there.
    /// </summary>
    ~SourceSoundbarManager() {
        FSLogger.InfoC("Unsubscribe CEC Callback");
        HdmiCec.CecUnsubscribeSignal(15);
        HdmiCec.CecUnsubscribeSignal(14);
        HdmiCec.CecCloseProxy();
        cecCallback = null;
    }

    public void RegisterCallback(SoundbarStateChangedCallback callback) {
        FSLogger.DebugC("");
        if (callback == null) {
            FSLogger.ErrorC("callback is null!");
            return;
        }
        lock (callbackLock) {
            if (callbackList == null) {
                callbackList = new();
            }
            // The same callback can be added twice, and it is then called twice per notification.
            callbackList.Add(callback);
        }
    }

    public void UnregisterCallback(SoundbarStateChangedCallback callback) {
        FSLogger.DebugC("");
        if (callback == null || callbackList == null) {
            FSLogger.ErrorC("callback or callbackList is null!");
            return;
        }
        lock (callbackLock) {
            // List.Remove drops only the first matching entry, so a callback added twice needs two
            // calls.
            callbackList.Remove(callback);
        }
    }

    public bool GetSoundbarState(SourceType sourceType, out SoundbarState state) {
        lock (cacheLock) {
            // Hands out a copy so callers cannot change the cached object; an unknown source gets
            // a default state and the method returns false.
            bool cached = cache.ContainsKey(sourceType);
            state = cached ? new(cache[sourceType]) : new(sourceType);
            return cached;
        }
    }

    public void Update() {
        if (initialized != true) {
            FSLogger.ErrorC("SourceSoundbarManager is not initialized.");
            return;
        }
        lock (threadLock) {
            // If a worker is already running, this only marks a rerun; UpdateCache checks the flag
            // when it finishes.
            if (cacheUpdateThread != null) {
                updateAgain = true;
                return;
            }
            cacheUpdateThread = new Thread(() => {
                UpdateCache();
            });
            // A background thread does not keep the process alive.
            cacheUpdateThread.IsBackground = true;
            cacheUpdateThread.Start();
        }
    }
}

// Thread Proc
public partial class SourceSoundbarManager {

    private void Initialize() {
        FSParallelThread.Task(delegate (object o) {
            // Marks initialization as in progress, so Update calls arriving now are ignored.
            initialized = false;
            FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.NUMBER_OF_HDMI, out int numberOfHdmi);
            FSLogger.DebugC("numberOfHdmi: %d1", numberOfHdmi);
            lock (cacheLock) {
                // Ports are numbered from 1; with zero ports the cache stays empty and updates
                // find nothing to report.
                for (int i = 1; i <= numberOfHdmi; i++) {
                    SourceType hdmiSourceType = SourceTypeConverter.GetHdmiSourceType(i);
                    cache.Add(hdmiSourceType, new SoundbarState(hdmiSourceType));
                }
            }
            FSLogger.InfoC("Subscribe CEC Callback");
            HdmiCec.CecInitProxy();
            // Stored in the field before subscribing, so one delegate instance serves both
            // signals.
            cecCallback = OnCecCallback;
            HdmiCec.CecSubscribeSignal(15, cecCallback, IntPtr.Zero);
            HdmiCec.CecSubscribeSignal(14, cecCallback, IntPtr.Zero);
            // Must be set before Update, which returns early unless initialized is true.
            initialized = true;
            Update();
            return (null);
        });
    }

    private void UpdateCache() {
        // Copy existing cache
        Dictionary<SourceType, SoundbarState> newCache = new();
        // Copies each state under the lock so the CEC and config queries below run without holding
        // cacheLock; readers keep seeing the old values meanwhile.
        lock (cacheLock) {
            foreach (var item in cache) {
                newCache.Add(item.Key, new(item.Value));
            }
        }

        Dictionary<SourceType, SoundbarStateChanged> changedList = new();
        UpdateSoundbarState(newCache, changedList);

        // The cache is replaced only when at least one flag changed; otherwise it already holds
        // equal values.
        if (changedList.Count > 0) {
            FSLogger.ErrorC("Updated");
            lock (cacheLock) {
                cache = new Dictionary<SourceType, SoundbarState>(newCache);
            }
            Notify(changedList);
        }

        bool retry = false;
        // The worker field is cleared in the same lock that reads updateAgain. A concurrent Update
        // therefore either sets the flag before this read or starts a new thread after it.
        lock (threadLock) {
            retry = updateAgain;
            updateAgain = false;
            cacheUpdateThread = null;
        }
        // The rerun goes through Update, which now finds no worker and starts a fresh thread.
        if (retry) {
            FSLogger.InfoC("Update Again");
            Update();
        }
    }

    private void Notify(Dictionary<SourceType, SoundbarStateChanged> changedList) {
        FSParallelThread.Task(delegate (object o) {
            List<SoundbarStateChangedCallback> snapshot;
            // Callbacks are copied under the lock, so registration changes during delivery do not
            // alter the list being walked.
            lock (callbackLock) {
                if (callbackList == null) {
                    return (null);
                }
                snapshot = new(callbackList);
            }
            foreach (var callback in snapshot) {
                // Every callback receives the same changedList dictionary through FSEventManager.
                FSEventManager.Send(delegate (FSEventManager.Object obj) {
                    callback(changedList);
                }, new FSEventManager.Object(null));
            }
            return (null);
        });
    }

    private void UpdateSoundbarState(Dictionary<SourceType, SoundbarState> newCache, Dictionary<SourceType, SoundbarStateChanged> changedList) {
        foreach (var item in newCache) {
            // The old flags are captured before UpdateReceiverFlags changes the copied state in
            // place.
            bool soundbarVisible = item.Value.SoundbarVisible;
            bool receiverTitleFlag = item.Value.ReceiverTitleFlag;
            bool showAnynetPlusMenu = item.Value.ShowAnynetPlusMenu;
            item.Value.UpdateReceiverFlags();
            bool visibleChanged = (soundbarVisible != item.Value.SoundbarVisible);
            bool titleChanged = (receiverTitleFlag != item.Value.ReceiverTitleFlag);
            bool menuChanged = (showAnynetPlusMenu != item.Value.ShowAnynetPlusMenu);

            // Flag transitions are logged only for connected sources.
            if (item.Value.IsConnected()) {
                FSLogger.DebugC("[%s1] SoundbarVisible [%s2 -> %s3]", s1: FSLogger.GetEnumName(item.Key), s2: soundbarVisible ? "T" : "F", s3: item.Value.SoundbarVisible ? "T" : "F");
                FSLogger.DebugC("[%s1] IsShowReceiverTitle [%s2 -> %s3]", s1: FSLogger.GetEnumName(item.Key), s2: receiverTitleFlag ? "T" : "F", s3: item.Value.ReceiverTitleFlag ? "T" : "F");
                FSLogger.DebugC("[%s1] isShowAnynetPlusMenu [%s2 -> %s3]", s1: FSLogger.GetEnumName(item.Key), s2: showAnynetPlusMenu ? "T" : "F", s3: item.Value.ShowAnynetPlusMenu ? "T" : "F");
            }

            // For example, visible going from true to false while the menu flag goes from false to
            // true gives SoundbarVisible | ShowAnynetPlusMenu. A source with no change is left out
            // of changedList.
            SoundbarStateChanged stateChanged = SoundbarStateChanged.None;
            if (visibleChanged) {
                stateChanged |= SoundbarStateChanged.SoundbarVisible;
            }
            if (titleChanged) {
                stateChanged |= SoundbarStateChanged.ReceiverTitleFlag;
            }
            if (menuChanged) {
                stateChanged |= SoundbarStateChanged.ShowAnynetPlusMenu;
            }
            if (stateChanged != SoundbarStateChanged.None) {
                changedList.Add(item.Key, stateChanged);
            }
        }
    }

    /// <summary>
    /// Any subscribed CEC signal triggers a full refresh of every cached source; the message and
    /// user data are not read.
    /// </summary>
    private void OnCecCallback(IntPtr signal_message, IntPtr user_data) {
        FSLogger.InfoC("OnCecCallback");
        Update();
    }
}
