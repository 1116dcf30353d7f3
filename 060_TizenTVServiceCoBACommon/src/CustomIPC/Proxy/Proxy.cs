/*
 * Client side of an RPC port link. Connect starts a connection to an app's port, and the `online`
 * flag follows the connect, disconnect and reject events; every send method refuses to run while
 * it is false. Outgoing calls are parcels tagged with a MethodId and written to `Port` under
 * `autolock`. SendSync then reads from `Port` until a Result parcel arrives. Registered listeners
 * are kept locally by ListenerId. Parcels arriving on `CallbackPort` are sent to the entry whose
 * delegateId and ListenerId both match.
 */
using System;
using System.Collections.Generic;
using Tizen.Applications;
using Tizen.Applications.RPCPort;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.CoBA.Common.CustomIPC.Proxy
{
    internal interface IProxy
    {
        void Connect();
        void RegisterListener(IPCListener listener);
        void UnregisterListener(IPCListener listener);
        Bundle SendSync(string functionID, Bundle param);
        void SendAsync(string functionID, Bundle param);
    }

    public sealed class Proxy : ProxyBase, IProxy
    {
        private string appID = null;
        private string portName = null;
        /// <summary>
        /// Set true only by OnConnectedEvent and false by disconnect or reject, so after Connect
        /// returns, sends still throw NotConnectedSocketException until the Connected event has
        /// fired.
        /// </summary>
        private bool online = false;
        /// <summary>
        /// Serializes writes to `Port`, so parcels from different threads never interleave. In
        /// SendSync it also keeps each send paired with its own reply. Dispose sets it to null, and
        /// a later `lock` on it then throws.
        /// </summary>
        private Object autolock = new Object();
        private bool disposed = false;
        /// <summary>
        /// Keyed by ListenerId and guarded by `listenerLock`; Dispose sets it to null, and later
        /// lookups and removals skip it.
        /// </summary>
        private Dictionary<string, CallbackBase> listenerList = new Dictionary<string, CallbackBase>();
        private readonly Object listenerLock = new Object();
        public event EventHandler Connected;
        public event EventHandler Disconnected;
        public event EventHandler Rejected;
        /// <summary>
        /// Runs the privilege check first, so a failing check stops construction. It only stores
        /// the target and does not connect.
        /// </summary>
        public Proxy(string appId, string port)
        {
            FSPrivilegeUtil.PrivilegeChecker();
            FSLogger.Error($"Create Proxy, appID: {appId}, port: {port}");
            this.appID = appId;
            this.portName = port;
        }

        /// <summary>
        /// Calls Dispose(false), which only marks the object disposed and leaves managed state
        /// alone.
        /// </summary>
        ~Proxy()
        {
            FSLogger.Debug("");
            Dispose(false);
        }

        public new void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The `disposed` flag makes repeated calls do nothing. Only the `disposing` path clears
        /// listeners, drops event subscribers, nulls `autolock` and disposes the base.
        /// </summary>
        private void Dispose(bool disposing)
        {
            FSLogger.Debug("");

            if (disposed)
            {
                return;
            }

            if (disposing)
            {
                // Free managed resources.
                lock (listenerLock)
                {
                    if (listenerList != null)
                    {
                        listenerList.Clear();
                        listenerList = null;
                    }
                }

                Connected = null;
                Disconnected = null;
                Rejected = null;
                autolock = null;
                base.Dispose();
            }

            disposed = true;
        }

        /// <summary>
        /// Returns once the connect request is made; a failure is logged and thrown again to the
        /// caller.
        /// </summary>
        public void Connect()
        {
            try
            {
                base.Connect(appID, portName);
            }
            catch (Exception e)
            {
                FSLogger.Error(e);
                throw e;
            }
        }

        /// <summary>
        /// A missing id or an already disposed list is ignored.
        /// </summary>
        private void DisposeCallback(string id)
        {
            lock (listenerLock)
            {
                if (listenerList != null)
                {
                    if (listenerList.ContainsKey(id))
                    {
                        listenerList.Remove(id);
                    }
                }
            }
        }
        /// <summary>
        /// The local entry is added before the parcel is sent, so a callback that arrives right
        /// after the send can already find it. A duplicate ListenerId throws ArgumentException, and
        /// then nothing is sent.
        /// </summary>
        public void RegisterListener(IPCListener listener)
        {
            if (!online)
            {
                throw new NotConnectedSocketException();
            }

            using (Parcel parcel = new Parcel())
            {

                ParcelUtil.MakeParcel((int)MethodId.RegisterListener, parcel, listener);

                FSLogger.Debug($"id = {listener.ListenerId}");

                lock (listenerLock)
                {
                    if (listenerList != null)
                    {
                        if (!listenerList.ContainsKey(listener.ListenerId))
                        {
                            listenerList.Add(listener.ListenerId, listener);
                        }
                        else
                        {
                            throw new ArgumentException("Same listener already exist");
                        }
                    }
                }

                lock (autolock)
                {
                    parcel.Send(this.Port);
                }
            }


        }
        /// <summary>
        /// Sends first and removes the local entry afterwards; if the send throws, the entry stays
        /// registered.
        /// </summary>
        public void UnregisterListener(IPCListener listener)
        {
            if (!online)
            {
                throw new NotConnectedSocketException();
            }

            using (Parcel parcel = new Parcel())
            {
                ParcelUtil.MakeParcel((int)MethodId.UnregisterListener, parcel, listener);

                FSLogger.Debug($"id = {listener.ListenerId}");

                lock (autolock)
                {
                    parcel.Send(this.Port);
                }
            }

            DisposeCallback(listener.ListenerId);

        }
        /// <summary>
        /// Send and reply read share one `autolock` section; otherwise another thread's parcel
        /// could be written between them. The reply holds a string, which is discarded, and the
        /// returned Bundle.
        /// </summary>
        public Bundle SendSync(string functionID, Bundle param)
        {
            if (!online)
            {
                throw new NotConnectedSocketException();
            }

            using (Parcel parcel = new Parcel())
            {
                try
                {
                    ParcelUtil.MakeParcel(parcel, (int)MethodId.SendSync, functionID, param);
                    Parcel ret_parcel;
                    lock (autolock)
                    {
                        parcel.Send(this.Port);
                        // Blocks until a Result parcel arrives and drops any other parcel read
                        // before it.
                        ConsumeCommand(out ret_parcel, this.Port);
                    }
                    if (ret_parcel == null)
                    {
                        throw new InvalidProtocolException();
                    }

                    Bundle outbundle;
                    string outRet;
                    ParcelUtil.ParseParcel(ret_parcel, out outRet, out outbundle);
                    ret_parcel.Dispose();
                    return outbundle;
                }
                catch (Exception e)
                {
                    FSLogger.Error(e);
                    throw e;
                }
            }
        }
        /// <summary>
        /// Fire-and-forget: nothing is read back. The build step and the send step each run inside
        /// a CheckDeadlock scope labelled with the step and this method's name.
        /// </summary>
        public void SendAsync(string functionID, Bundle param)
        {
            if (!online)
            {
                throw new NotConnectedSocketException();
            }

            using (Parcel parcel = new Parcel())
            {
                using (new CheckDeadlock("MakeParcel", "SendAsync"))
                {
                    ParcelUtil.MakeParcel(parcel, (int)MethodId.SendAsync, functionID, param);
                }

                using (new CheckDeadlock("SendAsync", "SendAsync"))
                {
                    lock (autolock)
                    {
                        parcel.Send(this.Port);
                    }
                }
            }
        }
        /// <summary>
        /// Same as SendAsync, except the parcel carries MethodId.SendAsyncByThread.
        /// </summary>
        public void SendAsyncByThread(string functionID, Bundle param)
        {
            if (!online)
            {
                throw new NotConnectedSocketException();
            }

            using (Parcel parcel = new Parcel())
            {
                using (new CheckDeadlock("MakeParcel", "SendAsyncByThread"))
                {
                    ParcelUtil.MakeParcel(parcel, (int)MethodId.SendAsyncByThread, functionID, param);
                }

                using (new CheckDeadlock("SendAsyncByThread", "SendAsyncByThread"))
                {
                    lock (autolock)
                    {
                        parcel.Send(this.Port);
                    }
                }
            }

        }
        /// <summary>
        /// The only place `online` becomes true.
        /// </summary>
        protected override void OnConnectedEvent(string endPoint, string portName, Port port)
        {
            this.online = true;
            FSLogger.Error("");
            Connected?.Invoke(this, null);
        }
        protected override void OnDisconnectedEvent(string endPoint, string portName)
        {
            FSLogger.Error("");
            this.online = false;
            Disconnected?.Invoke(this, null);
        }
        protected override void OnRejectedEvent(string endPoint, string portName)
        {
            FSLogger.Debug("");
            this.online = false;
            Rejected?.Invoke(this, null);
        }

        /// <summary>
        /// Fields are read in this order: delegate id, once flag, listener id, bundle. The sender
        /// must write them in the same order. The first entry whose delegateId and ListenerId both
        /// match is chosen; whether it is removed depends on that stored entry's own `once` flag.
        /// </summary>
        private void ProcessReceivedEvent(Parcel parcel)
        {
            if (listenerList == null)
            {
                return;
            }
            int delegateId = parcel.ReadInt();
            bool once = parcel.ReadBool();
            string id = parcel.ReadString();
            Bundle eventResult = parcel.ReadBundle();

            string removeKey = null;
            CallbackBase target = null;

            FSLogger.Debug($"ListenerId: {id}");

            lock (listenerLock)
            {
                foreach (KeyValuePair<string, CallbackBase> iter in listenerList ?? new Dictionary<string, CallbackBase>())
                {
                    if (iter.Value.delegateId == delegateId)
                    {
                        if (iter.Value.ListenerId == id)
                        {
                            target = iter.Value;
                            if (iter.Value.once)
                                removeKey = iter.Key;
                            break;
                        }
                    }
                }

                if (removeKey != null)
                {
                    listenerList.Remove(removeKey);
                }
            }

            // Called outside the lock, so a listener that registers or unregisters from another
            // thread while it runs cannot deadlock with it.
            target?.OnReceivedEvent(eventResult);

            parcel.Dispose();
            eventResult.Dispose();
        }

        /// <summary>
        /// Reads the incoming parcel from `CallbackPort`. Only Callback parcels are handled; other
        /// method ids are dropped. An InvalidIOException while reading is swallowed.
        /// </summary>
        protected override void OnReceivedEvent(string endPoint, string portName)
        {
            try
            {

                Parcel parcel = new Parcel(this.CallbackPort);
                using (parcel)
                {
                    int methodId = parcel.ReadInt();
                    switch ((MethodId)methodId)
                    {
                        case MethodId.Callback:
                            {
                                ProcessReceivedEvent(parcel);
                                break;
                            }
                    }
                }
            }
            catch (InvalidIOException)
            {
            }
        }

        /// <summary>
        /// Reads parcels from `port` in a loop. It returns the first one tagged Result (0) and
        /// disposes the rest; the caller owns and must dispose the returned parcel.
        /// </summary>
        void ConsumeCommand(out Parcel parcel, Port port)
        {
            while (true)
            {
                Parcel result_parcel = new Parcel(port);
                int methodId = result_parcel.ReadInt();
                switch ((MethodId)methodId)
                {
                    case MethodId.Result:
                        {
                            parcel = result_parcel;
                            return;
                        }
                    default:
                        {
                            result_parcel.Dispose();
                            break;
                        }

                }
            }
        }

    }
}
