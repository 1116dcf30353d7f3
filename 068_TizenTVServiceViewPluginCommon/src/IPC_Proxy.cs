/*
 * Keeps one IPC connection to a stub application on port "DGB_STUB" and forwards plugin events to
 * it, buffering them while the link is down. Each public send method first asks CheckAndTryConnect
 * whether the proxy is Connected. If it is not, that call may start an asynchronous connect on
 * FSParallelThread, and the event is then queued or dropped: BPI, OnMove and composite events go
 * into lists, while OnSelected and OnMenuSelected keep only the latest bundle. When the Proxy
 * raises Connected, OnConnected drains the buffers in a fixed order and stops at the first failed
 * send. stateLock guards the state and all buffered events, proxyLock guards the Proxy instance,
 * and a 30-second timer returns a stalled Connecting state to Disconnected.
 */
using System;
using System.Collections.Generic;
using Tizen.Applications;
using Tizen.TV.System;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Common.CustomIPC.Proxy;
namespace Tizen.TV.Service.ViewPlugin.Common
{
    /// <summary> IPC connection proxy for plugin</summary>
    internal class IPC_Proxy
    {
        /// <summary>
        /// Replaced on every connect attempt by the background task in CheckAndTryConnect and read
        /// by SendToBP; both places touch it only under proxyLock.
        /// </summary>
        private Proxy proxy = null;
        private string port = "DGB_STUB";

        /// <summary>
        /// stub app id
        /// </summary>
        internal string stubAppID = null;
        /// <summary>
        /// Serializes sends with the swap of proxy, so SendToBP never uses an instance while the
        /// connect task is disposing or replacing it.
        /// </summary>
        object proxyLock = new object();
        /* for proxy state management */
        enum State
        {
            Disconnected,
            Connected,
            Connecting,
        };
        /// <summary>
        /// Goes Disconnected to Connecting in the connect task and Connecting to Connected in
        /// OnConnected. It returns to Disconnected on a send error, a disconnect, a rejection, a
        /// connect exception or timer expiry; only Disconnected lets a new connect start.
        /// </summary>
        private State state = State.Disconnected;
        /// <summary>
        /// Guards state, the three event lists and the two stored selection bundles. Monitor locks
        /// are reentrant, so SendToBP may take it again while a SendStored method already holds it.
        /// </summary>
        object stateLock = new object();
        /* for handling disconnected scenario */
        class StoredBPIEvent
        {
            public string type = "";
            public Bundle bundle = null;

            /// <summary>
            /// Keeps the command name for replay; a null bundle leaves the field null, otherwise a
            /// new Bundle is built over the caller's SafeBundleHandle.
            /// </summary>
            public StoredBPIEvent(string type, Bundle bundle)
            {
                this.type = type;
                if (bundle != null) this.bundle = new Bundle(bundle.SafeBundleHandle);
            }
        };
        class StoredCompEvent
        {
            public Bundle bundle = null;

            public StoredCompEvent(Bundle bundle)
            {
                if (bundle != null) this.bundle = new Bundle(bundle.SafeBundleHandle);
            }
        };
        class StoredOnMoveEvent
        {
            public Bundle bundle = null;

            public StoredOnMoveEvent(Bundle bundle)
            {
                if (bundle != null) this.bundle = new Bundle(bundle.SafeBundleHandle);
            }
        };
        /// <summary>
        /// The lists are FIFO: new events are appended, a send that failed is put back at index 0,
        /// and the SendStored methods take from index 0.
        /// </summary>
        private List<StoredBPIEvent> storedBPIEvents = new List<StoredBPIEvent>();
        private List<StoredCompEvent> storedCompEvents = new List<StoredCompEvent>();
        private List<StoredOnMoveEvent> storedOnMoveEvents = new List<StoredOnMoveEvent>();
        /// <summary>
        /// Only the latest OnSelected and OnMenuSelected bundles are kept while disconnected; each
        /// new one disposes the previous.
        /// </summary>
        private Bundle storedOnSelected = null;
        private Bundle storedOnMenuSelected = null;
        private global::System.Timers.Timer connectTimer = null;
        /// <summary>
        /// Used as a System.Timers.Timer interval in milliseconds, so a connect attempt may stay
        /// Connecting for 30 seconds before CbTimerElapsed resets it.
        /// </summary>
        private readonly double CONNECT_TIMEOUT = 30000;

        /// <summary>
        /// Decremented on each exception in the connect task and not restored in this class;
        /// starting at 3, it allows two scheduled retries over the object's lifetime.
        /// </summary>
        int connectRetry = 3;

        public IPC_Proxy(string stubAppID)
        {
            this.stubAppID = stubAppID;
        }
        public void NotifyBPIEvent(IPCEvent ipcEvent, Bundle bundle)
        {
            FSLogger.DebugC($"{stubAppID}, Event: {FSLogger.GetEnumName(ipcEvent)}");
            bool isBPIEvent = true;

            // Events for a stub other than the one IPCManager currently tracks are still sent when
            // already connected, but they neither start a connection nor get buffered. Stub IDs
            // containing "sidebar" are always treated as the current one.
            if (!stubAppID.Contains("sidebar") && Singleton<IPCManager>.GetInstance().stubAppID != stubAppID)
            {
                isBPIEvent = false;
                FSLogger.DebugC($"current stub app : {Singleton<IPCManager>.GetInstance().stubAppID} vs {stubAppID}");
            }

            string cmd = ipcEvent.ToString();

            // Connection check
            if (!CheckAndTryConnect(isBPIEvent))
            {
                // Only OnBPIEvent is buffered; any other IPCEvent that arrives while disconnected
                // is dropped.
                if (ipcEvent == IPCEvent.OnBPIEvent && isBPIEvent)
                {   // Store/connected by plugin BPI event
                    StoredBPIEvent storedBPIEvent = new StoredBPIEvent(cmd, bundle);
                    lock (stateLock)
                    {
                        FSLogger.DebugC($"Store: {cmd}");
                        storedBPIEvents.Add(storedBPIEvent);
                    }
                }
            }
            else
            {   // Send
                SendToBP(bundle, cmd);
            }
        }
        public void Send(string command, Bundle bundle)
        {
            FSLogger.DebugC($"{stubAppID}, command: {command}");
            // Only these two commands are buffered when disconnected; any other command sent
            // through here is dropped until a connection exists.
            bool isOnSelected = (command == IPCEvent.OnSelected.ToString()) ? true : false;
            bool isOnMenuSelected = (command == IPCEvent.OnMenuSelected.ToString()) ? true : false;
            // Connection check
            if (!CheckAndTryConnect())
            {
                if (isOnSelected)
                {
                    lock (stateLock)
                    {
                        FSLogger.DebugC($"Store: {command}");
                        // Clear previous selected event
                        storedOnSelected?.Dispose();
                        storedOnSelected = null;
                        // Store on-selected event
                        storedOnSelected = new Bundle(bundle.SafeBundleHandle);
                    }
                }
                if (isOnMenuSelected)
                {
                    lock (stateLock)
                    {
                        FSLogger.DebugC($"Store: {command}");
                        // Clear previous selected event
                        storedOnMenuSelected?.Dispose();
                        storedOnMenuSelected = null;
                        // Store on-menu-selected event
                        storedOnMenuSelected = new Bundle(bundle.SafeBundleHandle);
                    }
                }
            }
            else
            {
                if (isOnSelected)
                {
                    FSLogger.DebugC($"ResourceSetCpuInheritance: {stubAppID}");
                    // Called only on the direct path; the replay in SendStoredOnSelected passes
                    // 500 instead of 1000 and can be turned off by config.
                    Tizen.System.Resource.ResourceSetCpuInheritance(0, stubAppID, 1000);
                }
                SendToBP(bundle, command);
            }
        }
        public void SendOnMove(Bundle bundle)
        {
            FSLogger.DebugC($"{stubAppID}");
            // Connection check
            if (!CheckAndTryConnect())
            {
                // OnMove events are queued in arrival order and replayed by SendStoredOnMoveEvents
                // right after the BPI events.
                StoredOnMoveEvent storedOnMoveEvent = new StoredOnMoveEvent(bundle);
                lock (stateLock)
                {
                    FSLogger.DebugC($"Store");
                    storedOnMoveEvents.Add(storedOnMoveEvent);
                }
            }
            else
            {
                SendToBP(bundle, IPCEvent.OnMove.ToString());
            }
        }

        public void SendCompEvent(Bundle bundle)
        {
            FSLogger.DebugC($"{stubAppID}");
            // Connection check
            if (!CheckAndTryConnect())
            {
                StoredCompEvent storedCompEvent = new StoredCompEvent(bundle);
                lock (stateLock)
                {
                    FSLogger.DebugC($"Store: SendCompEvent");
                    storedCompEvents.Add(storedCompEvent);
                }
            }
            else
            {
                // Composite events use the proxy's SendAsyncByThread path, which the thread flag
                // in SendToBP selects.
                SendToBP(bundle, "OnCompEvents", true);
            }
        }
        /// <summary>
        /// Sends under proxyLock and returns true once the proxy call returns without throwing. A
        /// throw that took at least 10000000 FSLogger.CurrentTime units counts as a timeout and is
        /// retried. With retryCount 2, two timeouts in a row leave the loop and return false, with
        /// the event not stored and the state unchanged. A quicker throw marks the link
        /// Disconnected, puts the event back at the head of its queue, starts a reconnect and
        /// returns false.
        /// </summary>
        internal bool SendToBP(Bundle bundle, string command, bool thread = false)
        {
            int retryCount = 2;
            while (retryCount > 0)
            {
                long timeStart = FSLogger.CurrentTime();
                try
                {
                    lock (proxyLock)
                    {
                        if (thread)
                        {
                            proxy.SendAsyncByThread(command, bundle);
                        }
                        else
                        {
                            proxy.SendAsync(command, bundle);
                        }
                    }
                    return true;
                }
                catch (Exception)
                {
                    long timeElapsed = FSLogger.CurrentTime() - timeStart;
                    if (timeElapsed >= 10000000)
                    {   /* Time out [10sec] */
                        FSLogger.ErrorC($"Timeout : {retryCount}");
                        retryCount--;
                        continue;
                    }
                    else
                    {
                        FSLogger.ErrorC($"Send Error: {command}");
                        lock (stateLock)
                        {
                            // Marking Disconnected lets the CheckAndTryConnect call below start a
                            // new connection instead of seeing Connected.
                            state = State.Disconnected;
                            // Store pending command
                            if (thread)
                            {
                                // Thread sends are only composite events, so they return to
                                // storedCompEvents at the head.
                                StoredCompEvent storedCompEvent = new StoredCompEvent(bundle);
                                storedCompEvents.Insert(0, storedCompEvent);
                            }
                            else if (command != IPCEvent.OnSelected.ToString() && command != IPCEvent.OnMenuSelected.ToString())
                            {
                                // Every other command, OnMove included, returns to storedBPIEvents
                                // with its name. OnSelected and OnMenuSelected are not re-queued;
                                // on the replay path their bundles stay in the stored fields,
                                // which are cleared only after a successful send.
                                StoredBPIEvent storedBPIEvent = new StoredBPIEvent(command, bundle);
                                storedBPIEvents.Insert(0, storedBPIEvent);
                            }
                        }
                        /* Re-connect */
                        CheckAndTryConnect();
                        // A false result makes the SendStored loop stop; the reconnect's
                        // OnConnected resumes from the re-queued event.
                        return false;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Returns true only when the state is already Connected; every other path returns false,
        /// including the one that starts a connection. On a smart monitor it returns false while
        /// home_sidebar_ready reads 0, even if Connected, and no connect starts while
        /// smarthub_reset_state reads 0. With needConnect false it only reports the state.
        /// </summary>
        bool CheckAndTryConnect(bool needConnect = true)
        {
            int visible;
            bool needToolPaletteCheck = false;
            if (FSSystemProperty.IsSmartMonitor)
            {
                Vconf.GetInt("memory/eden/home_sidebar_ready", out visible);
                if (visible == 0)
                {
                    return false;
                }
            }

            lock (stateLock)
            {
                FSLogger.DebugC($"DGB IPCProxy connected: {stubAppID}, {FSLogger.GetEnumName(state)}");
                if (state == State.Connecting)
                {   /* Do not try connect */
                    return false;
                }
                else if (state == State.Connected)
                {   /* No need to try connect */
                    return true;
                }
            }

            if (!needConnect)
            {
                return false;
            }

            Vconf.GetInt("memory/volt/smarthub_reset_state", out visible);
            if(visible == 0)
            {
                return false;
            }

            /* Do [re-]connect */
            FSParallelThread.Task(o => {
            try
            {
                lock (stateLock)
                {
                    /* Limit concurrent connections */
                    if (state != State.Disconnected)
                    {
                        // Another task has already moved the state on, so only one connect runs at
                        // a time.
                        return null;
                    }
                    state = State.Connecting;

                    // The timer is created once and restarted for each attempt, so the 30-second
                    // window always counts from the latest attempt.
                    if (connectTimer == null)
                    {
                        connectTimer = new global::System.Timers.Timer();
                        connectTimer.Interval = CONNECT_TIMEOUT;
                        connectTimer.Elapsed += new global::System.Timers.ElapsedEventHandler(CbTimerElapsed);
                    }
                    connectTimer.Stop();// Stop timer.
                    connectTimer.Start();
                }

                lock (proxyLock)
                {
                    // Unhooks and disposes the previous proxy before the new one is made, so its
                    // events no longer reach this object's handlers.
                    Dispose();
                    proxy = new Proxy(stubAppID, port);
                    proxy.Connected += OnConnected;
                    proxy.Disconnected += OnDisconnected;
                    proxy.Rejected += OnRejected;
                        proxy.Connect();
                }
            }
            catch (Exception)
            {
                lock (stateLock)
                {
                    state = State.Disconnected;
                }
                    // Each retry calls CheckAndTryConnect again, which can schedule another task
                    // because the state was just set back to Disconnected.
                    connectRetry--;
                    if (connectRetry > 0)
                    {
                        CheckAndTryConnect();
                    }
                }
            return null;}, null, false, 5000);
            // The connect result is not awaited; callers treat false as a cue to buffer, and
            // OnConnected flushes the buffer later.
            return false;
        }
        /// <summary>
        /// Each event is removed before it is sent, so a failure that re-queues it at index 0 does
        /// not duplicate it; the loop stops at the first failed send and leaves the rest queued.
        /// The whole drain runs under stateLock, so events stored from other threads wait until it
        /// ends.
        /// </summary>
        private bool SendStoredBPIEvents()
        {
            lock (stateLock)
            {
                while (storedBPIEvents != null && storedBPIEvents.Count > 0)
                {
                    StoredBPIEvent storedBPIEvent = storedBPIEvents[0];
                    storedBPIEvents.RemoveAt(0);
                    FSLogger.DebugC($"Send BPI Store: {storedBPIEvent.type}");
                    bool retCode = SendToBP(storedBPIEvent.bundle, storedBPIEvent.type);

                    storedBPIEvent.bundle.Dispose();

                    if (!retCode)
                    {   /* Fail to send already stored BPI event */
                        return false;
                    }
                }
                return true;
            }
        }

        /// <summary>
        /// Same removal, replay and stop-on-failure as SendStoredBPIEvents, sent with the OnMove
        /// command; a failed OnMove is re-queued by SendToBP into storedBPIEvents, not this list.
        /// </summary>
        private bool SendStoredOnMoveEvents()
        {
            lock (stateLock)
            {
                while (storedOnMoveEvents != null && storedOnMoveEvents.Count > 0)
                {
                    StoredOnMoveEvent storedOnMoveEvent = storedOnMoveEvents[0];
                    storedOnMoveEvents.RemoveAt(0);
                    FSLogger.DebugC($"Send BPI Store: OnMove");
                    bool retCode = SendToBP(storedOnMoveEvent.bundle, IPCEvent.OnMove.ToString());

                    storedOnMoveEvent.bundle.Dispose();

                    if (!retCode)
                    {   /* Fail to send already stored BPI event */
                        return false;
                    }
                }
                return true;
            }
        }

        /// <summary>
        /// Replays with thread true, so SendToBP uses SendAsyncByThread and puts a failed event
        /// back at the head of this same list.
        /// </summary>
        private bool SendStoredCompEvents()
        {
            lock (stateLock)
            {
                while (storedCompEvents != null && storedCompEvents.Count > 0)
                {
                    StoredCompEvent storedCompEvent = storedCompEvents[0];
                    storedCompEvents.RemoveAt(0);
                    FSLogger.DebugC($"Send BPI Store: OnCompEvents");
                    bool retCode = SendToBP(storedCompEvent.bundle, "OnCompEvents", true);

                    storedCompEvent.bundle.Dispose();

                    if (!retCode)
                    {   /* Fail to send already stored BPI event */
                        return false;
                    }
                }
                return true;
            }
        }

        /// <summary>
        /// When ENABLE_APP_BOOST_BY reads 0, the stored OnSelected is discarded without being sent.
        /// Otherwise it is sent and disposed only on success, so a failed send leaves it for the
        /// next OnConnected.
        /// </summary>
        private bool SendStoredOnSelected()
        {
            lock (stateLock)
            {
                if (storedOnSelected == null)
                {
                    return true;
                }
                int isCpuBoost;
                FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.ENABLE_APP_BOOST_BY, out isCpuBoost);
                if(isCpuBoost == 0)
                {
                    storedOnSelected.Dispose();
                    storedOnSelected = null;
                    return true;
                }

                FSLogger.DebugC($"ResourceSetCpuInheritance: {stubAppID}");
                Tizen.System.Resource.ResourceSetCpuInheritance(0, stubAppID, 500);
                if (SendToBP(storedOnSelected, IPCEvent.OnSelected.ToString()))
                {
                    storedOnSelected.Dispose();
                    storedOnSelected = null;
                    return true;
                }

                return false;
            }
        }
        /// <summary>
        /// Mirrors SendStoredOnSelected for the stored OnMenuSelected bundle, including discarding
        /// it when ENABLE_APP_BOOST_BY is 0.
        /// </summary>
        private bool SendStoredOnMenuSelected()
        {
            lock (stateLock)
            {
                if (storedOnMenuSelected == null)
                {
                    return true;
                }
                int isCpuBoost;
                FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.ENABLE_APP_BOOST_BY, out isCpuBoost);
                if (isCpuBoost == 0)
                {
                    storedOnMenuSelected.Dispose();
                    storedOnMenuSelected = null;
                    return true;
                }

                FSLogger.DebugC($"ResourceSetCpuInheritance: {stubAppID}");
                Tizen.System.Resource.ResourceSetCpuInheritance(0, stubAppID, 500);
                if (SendToBP(storedOnMenuSelected, IPCEvent.OnMenuSelected.ToString()))
                {
                    storedOnMenuSelected.Dispose();
                    storedOnMenuSelected = null;
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// Flushes in the order BPI, OnMove, OnSelected, OnMenuSelected, then composite events. The
        /// first failure ends the flush because SendToBP has already set Disconnected and started a
        /// reconnect, whose OnConnected continues. connectTimer is non-null here because it is
        /// created before Connect is called; exceptions are logged, not rethrown.
        /// </summary>
        private void OnConnected(object sender, EventArgs e)
        {
            FSLogger.DebugC($"DGP IPCProxy OnConnected {stubAppID}");
            lock (stateLock)
            {
                state = State.Connected;
                connectTimer.Stop();// Stop timer.
            }
            try
            {
                if (!SendStoredBPIEvents())
                {
                    return;
                }
                if (!SendStoredOnMoveEvents())
                {
                    return;
                }
                if (!SendStoredOnSelected())
                {
                    return;
                }
                if (!SendStoredOnMenuSelected())
                {
                    return;
                }
                if (!SendStoredCompEvents())
                {
                    return;
                }
            }
            catch(Exception exc)
            {
                FSLogger.Exception(exc);
            }
        }
        /// <summary>
        /// Stops the timeout and hands the reaction to IPCManager.IPCDisconnected instead of
        /// calling CheckAndTryConnect here.
        /// </summary>
        private void OnDisconnected(object sender, EventArgs e)
        {
            FSLogger.DebugC($"DGP IPCProxy OnDisconnected {stubAppID}");
            lock (stateLock)
            {
                state = State.Disconnected;
                connectTimer.Stop();// Stop timer.
            }
            // IPC reset by re-try connect
            Singleton<IPCManager>.GetInstance().IPCDisconnected(stubAppID);
        }
        /// <summary>
        /// A rejection that arrives while Connected only resets the state; in any other state it
        /// triggers a new connect attempt.
        /// </summary>
        private void OnRejected(object sender, EventArgs e)
        {
            FSLogger.ErrorC($"DGP IPCProxy OnRejected {stubAppID}");
            bool needConnect = false;
            lock (stateLock)
            {
                needConnect = (state == State.Connected) ? false : true;// In some cases, the disconnect event is sent first before the reject event reaches here.
                state = State.Disconnected;
                connectTimer.Stop();// Stop timer.
            }
            if (needConnect)
            {
                CheckAndTryConnect();
            }
        }
        /// <summary>
        /// Private and called only by the connect task while it holds proxyLock, just before a new
        /// proxy is assigned.
        /// </summary>
        void Dispose()
        {
            if (proxy != null)
            {
                proxy.Connected -= OnConnected;
                proxy.Disconnected -= OnDisconnected;
                proxy.Rejected -= OnRejected;
                proxy.Dispose();
            }
            proxy = null;
        }
        /// <summary>
        /// Only a Connecting state is reset, so a later send can start a fresh attempt; a Connected
        /// or Disconnected state is left alone.
        /// </summary>
        private void CbTimerElapsed(Object source, global::System.Timers.ElapsedEventArgs e)
        {
            FSLogger.ErrorC($"Connection Timeout");
            lock (stateLock)
            {
                if (state == State.Connecting)
                {
                    state = State.Disconnected;
                }
            }
        }
    }
}
