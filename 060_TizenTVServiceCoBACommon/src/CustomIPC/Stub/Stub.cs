/*
 * Hosts the server side of an RPC port. Listen waits for the system to be ready, records a
 * ServiceBase subtype and starts listening once. Each connecting client gets its own instance of
 * that type, keyed by its instance string. OnReceivedEvent routes every incoming parcel to the
 * matching instance by method id: listener registration, synchronous calls that send a reply, and
 * asynchronous calls run inline or on a worker task. Disconnect, termination and Dispose call
 * OnTerminate on the affected services and drop them. The list is null after Dispose, which makes
 * the event handlers return early.
 */
namespace Tizen.TV.Service.CoBA.Common.CustomIPC.Stub
{
    using global::System;
    using global::System.Collections.Generic;
    using global::System.IO;
    using global::System.Threading;
    using Tizen.Applications;
    using Tizen.Applications.RPCPort;
    using Tizen.TV.System.SysEvent;

    public sealed class Stub : StubBase, IStub
    {
        private bool disposed = false;
        /// <summary>
        /// Set by Listen. OnConnectedEvent instantiates it for each new client.
        /// </summary>
        private Type serviceType;
        private List<ServiceBase> serviceList = new List<ServiceBase>();
        private object autolock = new object();
        /// <summary>
        /// Guarded by autolock. It is set after base.Listen succeeds and reset on termination, so
        /// Listen can start again.
        /// </summary>
        private bool listen = false;

        /// <summary>
        /// Returns false when the instance has no service, when the parcel cannot be read, when the
        /// method id is unknown, or when any handler throws. It returns true after a request has
        /// been dispatched.
        /// </summary>
        protected override bool OnReceivedEvent(string sender, string instance, Port port)
        {
            if (serviceList == null) return false;

            ServiceBase service = null;
            try
            {
                foreach (ServiceBase item in serviceList)
                {
                    if (item.Instance.Equals(instance))
                    {
                        service = item;
                        break;
                    }
                }

                if (service == null)
                {
                    FSLogger.Error("No service");
                    return false;
                }
            }
            catch (Exception e)
            {
                FSLogger.Error(e);
                return false;
            }

            Parcel received_p = null;
            try
            {
                received_p = new Parcel(port);
            }
            catch (Exception e)
            {
                FSLogger.Error(e);
                return false;
            }

            int methodID = 0;
            try
            {
                // The method id is read here, so each ParcelUtil.ParseParcel call below starts at
                // the next field.
                methodID = received_p.ReadInt();
                FSLogger.Debug("methodID: {0}", ((MethodId)methodID).ToString());
                switch ((MethodId)methodID)
                {
                    case MethodId.RegisterListener:
                        // A new listener object is built for each request, bound to this client's
                        // callback port. The object handed to UnregisterListener is therefore not
                        // the one passed earlier to RegisterListener; only its parsed fields carry
                        // over.
                        IPCListener l = new IPCListener(GetPort(Port.Type.Callback, instance),
                                                        new WeakReference(service));
                        ParcelUtil.ParseParcel(received_p, l);
                        service.RegisterListener(l);
                        break;
                    case MethodId.UnregisterListener:
                        IPCListener l1 = new IPCListener(GetPort(Port.Type.Callback, instance),
                                                         new WeakReference(service));
                        ParcelUtil.ParseParcel(received_p, l1);
                        service.UnregisterListener(l1);
                        break;
                    case MethodId.SendSync:
                        string functionIndex;
                        Bundle args;
                        ParcelUtil.ParseParcel(received_p, out functionIndex, out args);

                        FunctionDelegate fd;
                        service.GetFunction(functionIndex, out fd);
                        FSLogger.Debug("functionID : {0}", functionIndex);
                        // The result is null when no handler matches or when the handler returns
                        // null. MakeParcel then sends the no-param marker, so the caller still
                        // gets a reply.
                        Bundle result = fd?.Invoke(args);

                        // Make Return data
                        using (Parcel parcel = new Parcel())
                        {
                            // The reply goes back on the same port the request arrived on, tagged
                            // NoMethodID and echoing the function id.
                            ParcelUtil.MakeParcel(parcel, (int)MethodId.NoMethodID, functionIndex, result);
                            FSLogger.Debug("Send Return");
                            parcel.Send(port);
                        }
                        break;
                    case MethodId.SendAsync:
                        string functionIndex1;
                        Bundle args1;
                        ParcelUtil.ParseParcel(received_p, out functionIndex1, out args1);
                        FSLogger.Debug("functionID : {0}", functionIndex1);

                        FunctionDelegate fd1;
                        service.GetFunction(functionIndex1, out fd1);
                        fd1?.Invoke(args1);
                        break;
                    case MethodId.SendAsyncByThread:
                        // Parsing and the handler both run on a worker task, so this event thread
                        // returns without waiting. The task disposes the received parcel itself
                        // when it finishes.
                        FSParallelThread.Task(obj =>
                        {
                            string functionIndex2;
                            Bundle args2;
                            ParcelUtil.ParseParcel(received_p, out functionIndex2, out args2);
                            FSLogger.Debug("SendThreadHandle functionID : {0}", functionIndex2);

                            FunctionDelegate fd2;
                            service.GetFunction(functionIndex2, out fd2);

                            fd2?.Invoke(args2);

                            received_p.Dispose();
                            return null;
                        }, null, false, 5000);
                        break;
                    default:
                        return false;
                }
            }
            catch (Exception e)
            {
                FSLogger.Error(e);
                return false;
            }
            finally
            {
                // The threaded case is skipped because its task still has to read the parcel.
                // Disposing it here would pull the data out from under it.
                if (methodID != (int)MethodId.SendAsyncByThread)
                {
                    received_p.Dispose();
                }
            }

            return true;
        }

        protected override void OnConnectedEvent(string sender, string instance)
        {
            if (serviceList == null) return;

            // A new instance is created for each connection, using the type recorded by Listen.
            ServiceBase service = Activator.CreateInstance(serviceType) as ServiceBase;
            if (service == null)
            {
                FSLogger.Exception(new Exception("Fail to create serviceType " + serviceType.ToString()));
                return;
            }

            // Sender and Instance are set before the service is added, because OnReceivedEvent and
            // OnDisconnectedEvent match services by Instance.
            service.Sender = sender;
            service.Instance = instance;

            FSLogger.Error("OnConnectedEvent sender: {0} instance: {1}", sender, instance);
            serviceList.Add(service);
            service.OnConnected();
        }

        protected override void OnDisconnectedEvent(string sender, string instance)
        {
            FSLogger.Error("");
            if (serviceList == null) return;

            foreach (ServiceBase item in serviceList)
            {
                if (item.Instance.Equals(instance))
                {
                    item.OnTerminate();
                    serviceList.Remove(item);
                    // Stops right after the removal. Continuing a foreach over a List that has
                    // just changed would throw on the next iteration.
                    break;
                }
            }
        }

        protected override void OnTerminatedEvent()
        {
            FSLogger.Error("");
            if (serviceList == null) return;

            // Every connected service is told to terminate. Clearing the list and resetting listen
            // then lets a later Listen call start over.
            foreach (ServiceBase item in serviceList)
            {
                item.OnTerminate();
            }

            serviceList.Clear();
            lock (autolock)
            {
                listen = false;
            }
        }

        public Stub(string portName) : base(portName)
        {
            FSPrivilegeUtil.PrivilegeChecker();

            FSLogger.Debug("Create Stub, portName: {0}", portName);
        }

        ~Stub()
        {
            FSLogger.Debug("");
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);

            GC.SuppressFinalize(this);
        }

        private void Dispose(bool disposing)
        {
            FSLogger.Debug("");
            if (disposed) return;

            if (disposing)
            {
                serviceType = null;
                // Each service is terminated and then disposed, which empties its function table
                // before the list is dropped.
                foreach (ServiceBase service in serviceList)
                {
                    service.OnTerminate();
                    service.Dispose();
                }
                serviceList.Clear();
                // Becomes null so the event handlers and Listen-created services stop touching the
                // list after disposal.
                serviceList = null;
                base.Dispose();
            }

            disposed = true;
        }

        /// <summary>
        /// Returns at once if listening has already started. Otherwise it blocks the caller until a
        /// marker file exists, polling every 100 ms. After that it tries the system D-Bus up to
        /// three times with a 10 s wait each, and listens on the first ready result.
        /// </summary>
        public void Listen(Type type)
        {
            FSLogger.Debug("");
            lock (autolock)
            {
                if (listen)
                {
                    return;
                }
            }

            try
            {
                // A type that does not derive from ServiceBase raises an ArgumentException, which
                // the catch right below logs.
                if (!typeof(ServiceBase).IsAssignableFrom(type))
                {
                    FSLogger.Error("Not Vaild type");
                    throw new ArgumentException("Invalid type");
                }
            }
            catch (Exception e)
            {
                FSLogger.Error(e);
            }

            while (true)
            {
                if (File.Exists("/run/.amd_ready"))
                {
                    break;
                }

                Thread.Sleep(100);
                FSLogger.Debug("Waiting for amd_ready...");
            }

            try
            {
                serviceType = type;

                int tryCount = 3;
                while (tryCount > 0)
                {
                    int ret = SysEvent.WaitDbusReady(SysEvent.BusType.System, 10000);
                    FSLogger.Debug("ret: {0}, retry: {1}", ret, tryCount);
                    // A return of 1 counts as ready. Only the third failed attempt logs an
                    // exception; earlier failures just retry.
                    if (ret != 1)
                    {
                        if (tryCount == 1)
                        {
                            Exception ex = new Exception("Dbus is not ready!!");
                            FSLogger.Exception(ex);
                        }
                    }
                    else
                    {
                        lock (autolock)
                        {
                            // The flag is checked again under the lock, because another caller may
                            // have started listening during the waits above.
                            if (listen)
                            {
                                return;
                            }

                            base.Listen();
                            listen = true;
                        }

                        break;
                    }

                    --tryCount;
                }
            }
            catch (Exception e)
            {
                FSLogger.Error(e);
            }
        }

        public bool IsListening()
        {
            lock (autolock)
            {
                return listen;
            }
        }

        public IEnumerable<ServiceBase> GetServices()
        {
            // Returns the live list rather than a copy, so it changes as clients connect and
            // disconnect, and it is null after Dispose.
            return serviceList;
        }
    }
}
