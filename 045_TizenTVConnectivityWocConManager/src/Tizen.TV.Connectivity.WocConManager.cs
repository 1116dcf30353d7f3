/*
 * Wraps a native WOC connection-manager library behind a managed singleton. Woc and WocStatus are
 * thin wrappers around fixed-layout structs that are filled by copying native memory with
 * Marshal.PtrToStructure. The list properties walk a native array of WocMarshaled records,
 * stepping by their marshaled size, and then free the buffer. The WocConnMgr constructor registers
 * two native callbacks once, and those callbacks forward events to multicast delegates that
 * callers add to or remove from. If the first native registration throws, mSupported becomes false
 * and most public members log a warning and return early, an empty list or NotReady.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Tizen.TV.Connectivity.WocConManager
{
    /// <summary>
    /// This class represents a WOC.
    /// </summary>
    /// <since_tizen>9</since_tizen>
    public class Woc
    {
        /// <summary>
        /// Backing record for every property, initialized through the explicit struct constructor
        /// so the string properties return empty strings, not null, until the manager assigns a
        /// struct copied from native memory. Because WocMarshaled is a struct, each Woc holds its
        /// own copy.
        /// </summary>
        internal WocMarshaled marshaledWoc = new WocMarshaled();

        /// <summary>
        /// The ID of the WOC.
        /// </summary>
        /// <since_tizen>9</since_tizen>
        public string Id
        {
            get
            {
                return marshaledWoc.Id;
            }
            // Id and Name are the only settable fields. ConnectWoc, DisconnectWoc, RemoveWoc and
            // ControlLed read only Id, so a Woc built with just Id set is enough for those calls.
            set
            {
                marshaledWoc.Id = value;
            }
        }

        /// <summary>
        /// The name of the WOC.
        /// </summary>
        /// <since_tizen>9</since_tizen>
        public string Name
        {
            get
            {
                return marshaledWoc.Name;
            }
            set
            {
                marshaledWoc.Name = value;
            }
        }

        /// <summary>
        /// The display id of the WOC.
        /// </summary>
        /// <since_tizen>9</since_tizen>
        public string DisplayId
        {
            get
            {
                return marshaledWoc.DisplayId;
            }
        }

        /// <summary>
        /// The connection status of the WOC.
        /// </summary>
        /// <since_tizen>9</since_tizen>
        public int IsConnected
        {
            // Exposed as the raw 32-bit int copied from the native record, not converted to bool.
            // It is 0 until the Woc is filled from native data.
            get
            {
                return marshaledWoc.IsConnected;
            }
        }

        /// <summary>
        /// Pairable or not
        /// </summary>
        /// <since_tizen>9</since_tizen>
        public int Pairable
        {
            get
            {
                return marshaledWoc.Pairable;
            }
        }

        /// <summary>
        /// WOC type
        /// </summary>
        /// <since_tizen>9</since_tizen>
        public int WocType
        {
            get
            {
                return marshaledWoc.WocType;
            }
        }
    }

    /// <summary>
    /// This class represents the status of a WOC.
    /// </summary>
    /// <since_tizen>9</since_tizen>
    public class WocStatus
    {
        /// <summary>
        /// Filled only when GetWocStatus replaces this struct with a copy read from native memory.
        /// Until then, the strings are empty and DisplayRxRssi is 0.
        /// </summary>
        internal WocStatusMarshaled marshaledWocStatus = new WocStatusMarshaled();
        public string FirmwareVersion
        {
            get
            {
                return marshaledWocStatus.FirmwareVersion;
            }
        }

        public string Ipv4
        {
            get
            {
                return marshaledWocStatus.Ipv4;
            }
        }

        public string Ipv6
        {
            get
            {
                return marshaledWocStatus.Ipv6;
            }
        }

        public int DisplayRxRssi
        {
            get
            {
                return marshaledWocStatus.DisplayRxRssi;
            }
        }
    }

    /// <summary>
    /// Sequential Ansi layout makes the field order and sizes match the native record. That record
    /// holds inline character buffers of 20, 50 and 20 bytes, followed by three 32-bit ints at
    /// offsets 92, 96 and 100 after alignment. That gives a marshaled size of 104 bytes, which the
    /// list properties use as the array stride.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    internal struct WocMarshaled
    {
        /// <summary>
        /// ByValTStr reserves SizeConst bytes inline and includes the terminating null. When
        /// marshaling to native, a longer string is truncated to 19 characters. When reading from
        /// native, the text stops at the first null in the buffer.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 20)]
        public string Id;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 50)]
        public string Name;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 20)]
        public string DisplayId;
        [MarshalAs(UnmanagedType.I4)]
        public int IsConnected;
        public int Pairable;
        public int WocType;

        /// <summary>
        /// An explicit parameterless struct constructor, so new WocMarshaled() yields empty strings
        /// and zeros rather than null strings.
        /// </summary>
        public WocMarshaled()
        {
            Id = "";
            Name = "";
            DisplayId = "";
            IsConnected = 0;
            Pairable = 0;
            WocType = 0;
        }
    }

    /// <summary>
    /// Native layout is a 50-byte buffer, a 20-byte buffer, another 50-byte buffer, then a 32-bit
    /// int at offset 120. That gives a 124-byte record, which GetWocStatus reads from a single
    /// pointer.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    internal struct WocStatusMarshaled
    {
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 50)]
        public string FirmwareVersion;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 20)]
        public string Ipv4;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 50)]
        public string Ipv6;
        [MarshalAs(UnmanagedType.I4)]
        public int DisplayRxRssi;

        /// <summary>
        /// Same purpose as the WocMarshaled constructor: a managed WocStatus reports empty strings
        /// and 0 before native data is copied in.
        /// </summary>
        public WocStatusMarshaled()
        {
            FirmwareVersion = "";
            Ipv4 = "";
            Ipv6 = "";
            DisplayRxRssi = 0;
        }
    }

    /// <since_tizen>9</since_tizen>
    public sealed class WocConnMgr
    {
        private const string LogTag = "WOC_CMGR_CSAPI";
        private const string CSAPI_VERSION = "[24.11.1.1: Conn state API]";
        /// <summary>
        /// Lazy&lt;T&gt; with its default thread-safety mode runs the private constructor at most
        /// once, even if GetInstance is called concurrently. The native callbacks are therefore
        /// registered a single time per process.
        /// </summary>
        private static readonly Lazy<WocConnMgr> lazyInstance =
        new Lazy<WocConnMgr>(() => new WocConnMgr());
        /// <summary>
        /// Starts true and is cleared only in the constructor when the first native registration
        /// throws. Every gated member checks it before touching the interop layer.
        /// </summary>
        private bool mSupported = true;
        /// <summary>
        /// Multicast delegate of caller handlers for connection changes. A null value means there
        /// are no subscribers, and onNotify then returns without raising anything.
        /// </summary>
        private OnConnectionChanged mConnChangeCbList = null;
        private OnConnectionStateChanged mConnStateChangedCbList = null;
        /// <summary>
        /// These fields hold the delegates handed to native code. The delegates stay reachable for
        /// the singleton's lifetime, so the garbage collector cannot reclaim them while native code
        /// may still call their function pointers.
        /// </summary>
        private OnConnectionChangedMarshalled mConnChangedCbFromCLib = null;
        private OnConnStateChangedCwrapper mConnStateChangedCbFromCLib = null;

        private WocConnMgr()
        {
            Log.Info(LogTag, CSAPI_VERSION + " Constructor ");
            // The delegate must be stored in the field before registration. Native code then
            // receives a delegate that the field keeps alive.
            mConnChangedCbFromCLib = onNotify;
            // Any exception from the first registration marks the manager unsupported and returns
            // early. The connection-state callback is then never registered.
            try
            {
                Interop_LIB.WocConnMgr.RegisterWocConnectedNotification(mConnChangedCbFromCLib);
            }
            catch (Exception e)
            {
                mSupported = false;
                Log.Warn(LogTag, "Interop failed: " + e.Message);
                return;  // Do not go further for interop lib not supported
            }

            // Reads mConnStateChangedCbList when the callback fires, not when the lambda is
            // created. Handlers added later through RegisterConnectionStateChangedNotification are
            // therefore seen. The null check avoids invoking an empty delegate when nothing is
            // subscribed.
            mConnStateChangedCbFromCLib = (ConnectionState connState, IntPtr userData) =>
            {
                Log.Info(LogTag, "[conn state cb from Clib] connected : " + connState.ToString());
                if (null == mConnStateChangedCbList)
                {
                    Log.Warn(LogTag, "mConnStateChangedCbList list is null");
                    return; // prevent crash
                }
                else
                {
                    mConnStateChangedCbList(connState);
                }
            };
            // IntPtr.Zero is passed as user data, and the lambda ignores its userData argument.
            Interop_LIB.WocConnMgr.RegisterConnectionStateChangedCb(mConnStateChangedCbFromCLib, IntPtr.Zero);
        }

        /// <summary>
        /// Gets WocConnMgr's singleton instance.
        /// </summary>
        /// <returns>WocConnMgr object</returns>
        /// <since_tizen>9</since_tizen>
        public static WocConnMgr GetInstance()
        {
            // Accessing Value triggers the constructor on first use, including the native
            // registrations above.
            return lazyInstance.Value;
        }

        /// <summary>
        /// Managed signature for the native connection-state callback: a state value plus an opaque
        /// user-data pointer.
        /// </summary>
        internal delegate void OnConnStateChangedCwrapper(ConnectionState connState, IntPtr userData);

        /// <summary>
        /// Delegate to handle the connection status of a Woc with a specific ID.
        /// </summary>
        /// <since_tizen>9</since_tizen>
        public delegate void OnConnectionChanged(ref Woc woc, bool isConnected);
        /// <summary>
        /// Native counterpart of OnConnectionChanged. The native side passes a WocMarshaled record
        /// by reference, which onNotify wraps in a Woc before forwarding.
        /// </summary>
        internal delegate void OnConnectionChangedMarshalled(ref WocMarshaled woc, bool isConnected);

        /// <summary>
        /// Gets the Woc status.
        /// </summary>
        /// <since_tizen>9</since_tizen>
        public void GetWocStatus(Woc woc, ref WocStatus wocStatus)
        {
            // Returns without touching wocStatus when unsupported. The caller's object keeps
            // whatever values it already had.
            if (!mSupported)
            {
                Log.Warn(LogTag, "NOT_SUPPORTED");
                return;
            }
            Log.Info(LogTag, "GetWocStatus");

            Log.Info(LogTag, "calling interop GetWocStatus");
            // The native call returns a pointer to one WocStatusMarshaled record. It must be
            // copied before the Free call below releases it.
            IntPtr dataFromCLib = Interop_LIB.WocConnMgr.GetWocStatus();
            Log.Info(LogTag, "returned interop GetWocStatus");

            WocStatusMarshaled statusMarshaled = Marshal.PtrToStructure<WocStatusMarshaled>(dataFromCLib);
            // Writes into the caller's existing WocStatus object, so wocStatus must be a non-null
            // instance. A null reference here throws NullReferenceException.
            wocStatus.marshaledWocStatus = statusMarshaled;

            Log.Info(LogTag, "wocStatus.FirmwareVersion = " + wocStatus.FirmwareVersion);
            Log.Info(LogTag, "wocStatus.Ipv4 = " + wocStatus.Ipv4);
            Log.Info(LogTag, "wocStatus.Ipv6 = " + wocStatus.Ipv6);
            Log.Info(LogTag, "wocStatus.DisplayRxRssi = " + wocStatus.DisplayRxRssi.ToString());

            // Releases the native buffer only after the strings have been copied into managed
            // memory. The logged and stored values stay valid after the free.
            Interop_LIB.WocConnMgr.Free(dataFromCLib);

        }

        /// <summary>
        /// Starts Woc scanning.
        /// </summary>
        /// <param name="sec">Scanning timeout</param>
        /// <since_tizen>9</since_tizen>
        public void StartScan(uint sec)
        {
            if (!mSupported)
            {
                Log.Warn(LogTag, "NOT_SUPPORTED");
                return;
            }
            Log.Info(LogTag, CSAPI_VERSION);
            // The timeout in seconds is passed straight to the native scan.
            Interop_LIB.WocConnMgr.StartScan(sec);
        }

        /// <summary>
        /// Stops Woc scanning.
        /// </summary>
        /// <since_tizen>9</since_tizen>
        public void StopScan()
        {
            if (!mSupported)
            {
                Log.Warn(LogTag, "NOT_SUPPORTED");
                return;
            }
            Log.Info(LogTag, CSAPI_VERSION);
            Interop_LIB.WocConnMgr.StopScan();
        }

        /// <summary>
        /// Gets the list of discovered WOCs.
        /// </summary>
        /// <value>A list of Woc. You only need to input Woc.Id while calling the API.</value>
        /// <since_tizen>9</since_tizen>
        public List<Woc> DiscoveredWocs
        {
            get
            {
                // The list is created before the support check, so callers always get a list
                // object, empty when unsupported.
                Log.Info(LogTag, "DiscoveredWocs");
                List<Woc> wocs = new List<Woc>();
                if (!mSupported)
                {
                    Log.Warn(LogTag, "NOT_SUPPORTED");
                    return wocs;
                }

                Log.Info(LogTag, "calling interop GetDiscoveredWocs");
                int count;
                // Returns the start of a contiguous native array and writes the number of records
                // into count.
                IntPtr dataFromCLib = Interop_LIB.WocConnMgr.GetDiscoveredWocs(out count);
                Log.Info(LogTag, "returned interop GetDiscoveredWocs, count: " + count.ToString());

                IntPtr iter = dataFromCLib;
                // A count of zero or less skips the loop and yields an empty list, but the buffer
                // is still passed to Free afterward.
                for (int i = 0; i < count; i++)
                {
                    WocMarshaled wocMarshaled = Marshal.PtrToStructure<WocMarshaled>(iter);
                    Woc woc = new Woc();
                    woc.marshaledWoc = wocMarshaled;
                    wocs.Add(woc);
                    // Steps by the unmanaged record size, not the managed one. With a 104-byte
                    // stride and count 3, records are read at offsets 0, 104 and 208.
                    iter = IntPtr.Add(iter, Marshal.SizeOf<WocMarshaled>());

                    Log.Info(LogTag, "wocMarshaled.IsConnected = " + wocMarshaled.IsConnected.ToString());
                    Log.Info(LogTag, "wocMarshaled.Pairable = " + wocMarshaled.Pairable.ToString());
                    Log.Info(LogTag, "wocMarshaled.Id = " + wocMarshaled.Id);
                    Log.Info(LogTag, "wocMarshaled.Name = " + wocMarshaled.Name);
                }

                // Freed only after every record has been copied into its own Woc, so the returned
                // list does not depend on native memory.
                Interop_LIB.WocConnMgr.Free(dataFromCLib);
                return wocs;
            }
        }

        /// <summary>
        /// Gets the list of paired WOCs.
        /// </summary>
        /// <value>A list of Woc. You only need to input Woc.Id while calling the API.</value>
        /// <since_tizen>9</since_tizen>
        public List<Woc> PairedWocs
        {
            get
            {
                Log.Info(LogTag, "PairedWocs");
                List<Woc> wocs = new List<Woc>();
                if (!mSupported)
                {
                    Log.Warn(LogTag, "NOT_SUPPORTED");
                    return wocs;
                }

                Log.Info(LogTag, "calling interop GetPairedWocs");
                int count;
                // Same array-walk pattern as DiscoveredWocs, using the paired-device list from the
                // native library.
                IntPtr dataFromCLib = Interop_LIB.WocConnMgr.GetPairedWocs(out count);
                Log.Info(LogTag, "returned interop GetPairedWocs, count: " + count.ToString());

                IntPtr iter = dataFromCLib;
                for (int i = 0; i < count; i++)
                {
                    WocMarshaled wocMarshaled = Marshal.PtrToStructure<WocMarshaled>(iter);
                    Woc woc = new Woc();
                    woc.marshaledWoc = wocMarshaled;
                    wocs.Add(woc);
                    iter = IntPtr.Add(iter, Marshal.SizeOf<WocMarshaled>());
                    Log.Info(LogTag, "woc.Id = " + woc.Id);
                    Log.Info(LogTag, "woc.Name = " + woc.Name);
                }

                Interop_LIB.WocConnMgr.Free(dataFromCLib);
                return wocs;
            }
        }

        /// <summary>
        /// Gets the list of connected WOCs.
        /// </summary>
        /// <value>A list of Woc. You only need to input Woc.Id while calling the API.</value>
        /// <since_tizen>9</since_tizen>
        public List<Woc> ConnectedWocs
        {
            get
            {
                Log.Info(LogTag, "ConnectedWocs");
                List<Woc> wocs = new List<Woc>();
                if (!mSupported)
                {
                    Log.Warn(LogTag, "NOT_SUPPORTED");
                    return wocs;
                }

                Log.Info(LogTag, "calling interop GetConnectedWocs");
                int count;
                // Same array-walk pattern, using the connected-device list. Each Woc gets its own
                // copied record, including DisplayId.
                IntPtr dataFromCLib = Interop_LIB.WocConnMgr.GetConnectedWocs(out count);
                Log.Info(LogTag, "returned interop GetConnectedWocs, count: " + count.ToString());

                IntPtr iter = dataFromCLib;
                for (int i = 0; i < count; i++)
                {
                    WocMarshaled wocMarshaled = Marshal.PtrToStructure<WocMarshaled>(iter);
                    Woc woc = new Woc();
                    woc.marshaledWoc = wocMarshaled;
                    wocs.Add(woc);
                    iter = IntPtr.Add(iter, Marshal.SizeOf<WocMarshaled>());

                    Log.Info(LogTag, "woc.IsConnected = " + woc.IsConnected.ToString());
                    Log.Info(LogTag, "woc.Pairable = " + woc.Pairable.ToString());
                    Log.Info(LogTag, "woc.Id = " + woc.Id);
                    Log.Info(LogTag, "woc.Name = " + woc.Name);
                    Log.Info(LogTag, "woc.DisplayId = " + woc.DisplayId);
                }

                Interop_LIB.WocConnMgr.Free(dataFromCLib);
                return wocs;
            }
        }

        /// <summary>
        /// Gets the WOC connection state
        /// </summary>
        /// <since_tizen>9</since_tizen>
        public ConnectionState WocConnectionState
        {
            get
            {
                if (!mSupported)
                {
                    Log.Warn(LogTag, "NOT_SUPPORTED");
                    // NotReady is the value reported when the native library could not be
                    // registered.
                    return ConnectionState.NotReady;
                }

                Log.Info(LogTag, "calling interop GetWocConnectionStatus");
                int status = Interop_LIB.WocConnMgr.GetConnStatus();
                Log.Info(LogTag, "returned interop GetWocConnectionStatus, status: " + status.ToString());
                // The native int is cast directly to the enum. Values 0 to 7 map to the named
                // members, and any other value still casts without error but matches no name.
                return (ConnectionState)status;
            }
        }

        /// <summary>
        /// Connects with Woc.
        /// </summary>
        /// <param name="woc">Woc connected</param>
        /// <since_tizen>9</since_tizen>
        public void ConnectWoc(Woc woc)
        {
            if (!mSupported)
            {
                Log.Warn(LogTag, "NOT_SUPPORTED");
                return;
            }
            Log.Info(LogTag, CSAPI_VERSION + " " + woc.Id);
            // Only the Id string crosses to native code. Name and the read-only fields of the
            // passed Woc are ignored.
            Interop_LIB.WocConnMgr.ConnectWoc(woc.Id);
        }

        /// <summary>
        /// Disconnects with Woc.
        /// </summary>
        /// <param name="woc">Woc disconnected</param>
        /// <since_tizen>9</since_tizen>
        public void DisconnectWoc(Woc woc)
        {
            if (!mSupported)
            {
                Log.Warn(LogTag, "NOT_SUPPORTED");
                return;
            }
            Log.Info(LogTag, CSAPI_VERSION + " " + woc.Id);
            // Same pattern as ConnectWoc: only the Id is sent to the native disconnect.
            Interop_LIB.WocConnMgr.DisconnectWoc(woc.Id);
        }

        /// <summary>
        /// Removes Woc.
        /// </summary>
        /// <param name="woc">Woc removed</param>
        /// <since_tizen>9</since_tizen>
        public void RemoveWoc(Woc woc)
        {
            if (!mSupported)
            {
                Log.Warn(LogTag, "NOT_SUPPORTED");
                return;
            }
            Log.Info(LogTag, CSAPI_VERSION + " " + woc.Id);
            // Same pattern: only the Id is sent to the native remove.
            Interop_LIB.WocConnMgr.RemoveWoc(woc.Id);
        }

        /// <summary>
        /// Unlike the public operations, this member has no mSupported check and calls the interop
        /// layer directly.
        /// </summary>
        internal void ControlLed(Woc woc, bool on)
        {
            Log.Info(LogTag, " " + woc.Id + "on:" + on.ToString());
            Interop_LIB.WocConnMgr.ControlLed(woc.Id, on);
        }

        /// <summary>
        /// Native callback registered in the constructor. It copies the native record into a fresh
        /// Woc so handlers never see the native memory directly.
        /// </summary>
        private void onNotify(ref WocMarshaled connectedWoc, bool connected)
        {
            Log.Info(LogTag, "[cb from Clib] connected : " + connected.ToString());
            Log.Info(LogTag, "ID : " + connectedWoc.Id);
            Log.Info(LogTag, "NAME : " + connectedWoc.Name);

            // Nothing is raised when no handler is registered, but the event is still logged
            // above.
            if (null == mConnChangeCbList)
                return;

            Woc connectedWocTizen = new Woc();
            connectedWocTizen.marshaledWoc = connectedWoc;
            // Handlers receive the Woc by reference. A handler that replaces the reference changes
            // only this local, not any later handler's view, since all handlers share the same
            // variable in this multicast call.
            mConnChangeCbList(ref connectedWocTizen, connected);
        }

        /// <summary>
        /// Registers WOC connection state change notification.
        /// </summary>
        /// <param name="handler">Handler</param>
        /// <remarks>To avoid callback to fail, ensure that your handler is not nested i.e. handler should not have internal body to call another TVWoc API/tito API</remarks>
        /// <since_tizen>9</since_tizen>
        public void RegisterWocConnectedNotification(OnConnectionChanged handler)
        {
            if (!mSupported)
            {
                Log.Warn(LogTag, "NOT_SUPPORTED");
                return;
            }
            Log.Info(LogTag, CSAPI_VERSION);
            // A null handler clears every registered handler rather than being ignored. This gives
            // callers a way to drop all subscriptions at once.
            if (null == handler)
            {
                Log.Warn(LogTag, "handler is null, clearing callback list");
                mConnChangeCbList = null;
                return;
            }
            // Multicast addition: registering the same handler twice makes it run twice per event.
            mConnChangeCbList += handler;
        }

        /// <summary>
        /// Unregisters WOC connection state change notification.
        /// </summary>
        /// <param name="handler">Handler</param>
        /// <since_tizen>9</since_tizen>
        public void UnregisterWocConnectedNotification(OnConnectionChanged handler)
        {
            if (!mSupported)
            {
                Log.Warn(LogTag, "NOT_SUPPORTED");
                return;
            }
            Log.Info(LogTag, CSAPI_VERSION);
            // Multicast removal takes out the last matching occurrence. Removing a handler that is
            // not registered leaves the list unchanged. A null argument is passed straight to the
            // removal.
            mConnChangeCbList -= handler;
        }

        /// <summary>
        /// Delegate to handle the WOC connection/pair state change. Internal CS API data types are defined using this delegate.
        /// </summary>
        /// <since_tizen>9</since_tizen>
        public delegate void OnConnectionStateChanged(ConnectionState connState);

        /// <summary>
        /// Registers WOC connection state change notification.
        /// </summary>
        /// <param name="handler">Handler</param>
        /// <since_tizen>9</since_tizen>
        public void RegisterConnectionStateChangedNotification(OnConnectionStateChanged handler)
        {
            Log.Info(LogTag, "RegisterConnectionStateChangedNotification");
            // No mSupported check here. The handler joins the multicast that the constructor's
            // lambda invokes whenever the native library reports a state change.
            mConnStateChangedCbList += handler;
        }

        /// <summary>
        /// Unregisters WOC connection state change notification.
        /// </summary>
        /// <param name="handler">Handler</param>
        /// <since_tizen>9</since_tizen>
        public void UnregisterConnectionStateChangedNotification(OnConnectionStateChanged handler)
        {
            Log.Info(LogTag, "UnregisterConnectionStateChangedNotification");
            // Removes the last matching occurrence, if any. The list becomes null once the final
            // handler is removed, which the lambda's null check handles.
            mConnStateChangedCbList -= handler;
        }

        /// <summary>
        /// Delegate to indicate the WOC LED status.
        /// </summary>
        internal delegate void OnLedPowerChanged(ref Woc woc, bool on);
        /// <summary>
        /// No support check, and the handler is forwarded directly to the interop layer instead of
        /// being stored in a field of this class.
        /// </summary>
        internal void RegisterWocLedStatusNotification(OnLedPowerChanged handler)
        {
            Log.Info(LogTag, "LED");
            Interop_LIB.WocConnMgr.RegisterWocLedStatusNotification(handler);
        }
    }

    /// <summary>
    /// Connection state values.
    /// </summary>
    /// <since_tizen>9</since_tizen>
    public enum ConnectionState
    {
        /// <since_tizen>9</since_tizen>
        Unpaired = 0,
        /// <since_tizen>9</since_tizen>
        Pairing,
        /// <since_tizen>9</since_tizen>
        Connected,
        /// <since_tizen>9</since_tizen>
        Disconnected,
        /// <since_tizen>9</since_tizen>
        Scanning,
        /// <since_tizen>9</since_tizen>
        Connecting,
        /// <since_tizen>9</since_tizen>
        WaitingHardwareDetect,
        /// <since_tizen>9</since_tizen>
        NotReady,
    }
}
