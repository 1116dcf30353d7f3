/*
 * Declares raw P/Invoke bindings to the native au_gbinder_* entry points. Managed code uses them
 * to build binder clients, requests and replies, read and write parcel data, register services and
 * drive fast message queues. Native objects cross the boundary only as IntPtr handles, which come
 * from New, read and transact calls. The garbage collector does not track IntPtr values, so
 * lifetimes depend on explicit calls such as GBinderClientUnref, GBinderRemoteReplyUnref and
 * GBinderBridgeFree. Reader and writer state travels as ref GBinderReader and ref GBinderWriter
 * arguments. Callbacks use delegate types imported from GBinderUtils through using static.
 */
using System.Runtime.InteropServices;
using System;
using static Tizen.TV.Android.Utils.GBinderUtils;

internal static partial class Interop
{
    /// <summary>
    /// C# member names do not always match the native symbol; for example,
    /// GBinderRemoteReplyReadint binds au_gbinder_remote_reply_read_int32. Only EntryPoint decides
    /// which export is called, so a member can be renamed freely, but its EntryPoint must match the
    /// library export exactly.
    /// </summary>
    internal static class GBinder
    {
        /// <summary>
        /// Returns a client handle of the kind that GBinderClientRef, GBinderClientUnref,
        /// GBinderClientNewRequest and the transact calls take. iface is marshaled as a temporary
        /// UTF-8 copy, so the native side gets a pointer that is valid only during this call.
        /// </summary>
        [DllImport(Libraries.ConfigManager, EntryPoint = "au_gbinder_client_new")]
        internal static extern IntPtr GBinderClientNew(IntPtr remoteObject, string iface);

        /// <summary>
        /// status goes by ref so the native side can write a result code into the caller's int. The
        /// returned IntPtr is the reply handle that GBinderRemoteReplyInitReader and
        /// GBinderRemoteReplyUnref take.
        /// </summary>
        [DllImport(Libraries.ConfigManager, EntryPoint = "au_gbinder_client_transact_sync_reply")]
        internal static extern IntPtr GBinderClientTransactSyncReply(IntPtr client, uint code, IntPtr localRequest, ref int status);

        /// <summary>
        /// The request handle returned here feeds GBinderLocalRequestInitWriter or the
        /// GBinderLocalRequestAppend* calls before a transact call. GBinderLocalRequestUnref takes
        /// it back. GBinderClientNewRequest2 is the variant that also takes a transaction code.
        /// </summary>
        [DllImport(Libraries.ConfigManager, EntryPoint = "au_gbinder_client_new_request")]
        internal static extern IntPtr GBinderClientNewRequest(IntPtr client);

        /// <summary>
        /// Takes a local object handle, the same kind GBinderLocalObjectRef and
        /// GBinderLocalObjectUnref take. It returns void, so there is no status to check.
        /// </summary>
        [DllImport(Libraries.ConfigManager, EntryPoint = "au_gbinder_local_object_drop")]
        internal static extern void GBinderLocalObjectDrop(IntPtr obj);

        /// <summary>
        /// Builds a reply from a local object handle. Every GBinderLocalReplyAppend* call takes
        /// that reply as its first argument and is declared to return an IntPtr.
        /// </summary>
        [DllImport(Libraries.ConfigManager, EntryPoint = "au_gbinder_local_object_new_reply")]
        internal static extern IntPtr GBinderLocalObjectNewReply(IntPtr obj);

        /// <summary>
        /// bool uses default P/Invoke marshaling: a 4-byte integer, with 1 for true and 0 for
        /// false. Every bool parameter and return value in GBinder follows this rule, since none
        /// carries a MarshalAs attribute.
        /// </summary>
        [DllImport(Libraries.ConfigManager, EntryPoint = "au_gbinder_local_reply_append_bool")]
        internal static extern IntPtr GBinderLocalReplyAppendBool(IntPtr reply, bool value);

        /// <summary>
        /// The value is a uint, so a negative int needs an unchecked cast that keeps its 32 bits.
        /// For example, unchecked((uint)-1) is 4294967295, and the bit pattern is unchanged.
        /// </summary>
        [DllImport(Libraries.ConfigManager, EntryPoint = "au_gbinder_local_reply_append_int32")]
        internal static extern IntPtr GBinderLocalReplyAppendInt32(IntPtr reply, uint value);

        /// <summary>
        /// Takes a request handle of the kind GBinderClientNewRequest and GBinderClientNewRequest2
        /// return; GBinderLocalRequestRef takes the same kind.
        /// </summary>
        [DllImport(Libraries.ConfigManager, EntryPoint = "au_gbinder_local_request_unref")]
        internal static extern void GBinderLocalRequestUnref(IntPtr request);
        
        /// <summary>
        /// The writer goes by ref, so the native side can set up the caller's GBinderWriter
        /// variable. The GBinderWriterAppend* calls then take that same variable by ref.
        /// </summary>
        [DllImport(Libraries.ConfigManager, EntryPoint = "au_gbinder_local_request_init_writer")]
        internal static extern void GBinderLocalRequestInitWriter(IntPtr local_request, ref GBinderWriter writer);

        /// <summary>
        /// Appends a local object handle to a request and returns an IntPtr, like the other
        /// GBinderLocalRequestAppend* calls. GBinderWriterAppendLocalObject is the writer-based
        /// form.
        /// </summary>
        [DllImport(Libraries.ConfigManager, EntryPoint = "au_gbinder_local_request_append_local_object")]
        internal static extern IntPtr GBinderLocalRequestAppendLocalObject(IntPtr request, IntPtr obj);

        /// <summary>
        /// value goes by ref so native code writes into the caller's int, and the bool result comes
        /// back separately. Every numeric GBinderReaderRead* call has this same shape, with a ref
        /// argument of the matching C# type.
        /// </summary>
        [DllImport(Libraries.ConfigManager, EntryPoint = "au_gbinder_reader_read_int32")]
        internal static extern bool GBinderReaderReadInt32(ref GBinderReader reader, ref int value);

        /// <summary>
        /// The string return type makes the marshaler build a managed string from the returned
        /// native pointer. GBinderReaderReadString8, GBinderRemoteReplyReadString16 and
        /// GBinderRemoteRequestReadString16 instead return a raw IntPtr that the caller converts
        /// itself.
        /// </summary>
        [DllImport(Libraries.ConfigManager, EntryPoint = "au_gbinder_reader_read_string16")]
        internal static extern string GBinderReaderReadString16(ref GBinderReader reader);

        /// <summary>
        /// Returns a remote object handle as an IntPtr. GBinderRemoteObjectUnref takes the same
        /// kind of handle.
        /// </summary>
        [DllImport(Libraries.ConfigManager, EntryPoint = "au_gbinder_remote_object_ref")]
        internal static extern IntPtr GBinderRemoteObjectRef(IntPtr obj);

        [DllImport(Libraries.ConfigManager, EntryPoint = "au_gbinder_remote_object_unref")]
        internal static extern void GBinderRemoteObjectUnref(IntPtr obj);

        /// <summary>
        /// deathCb becomes a native function pointer, so the delegate must stay referenced until
        /// GBinderRemoteObjectRemoveHandler has taken the returned ulong id. userData passes
        /// through as an opaque IntPtr. To carry a managed object, pass GCHandle.ToIntPtr of an
        /// allocated GCHandle and free that handle only after removal.
        /// </summary>
        [DllImport(Libraries.ConfigManager, EntryPoint = "au_gbinder_remote_object_add_death_handler")]
        internal static extern ulong GBinderRemoteObjectAddDeathHandler(IntPtr remoteObject, DeathHandler deathCb, IntPtr userData);

        [DllImport(Libraries.ConfigManager, EntryPoint = "au_gbinder_remote_object_remove_handler")]
        internal static extern void GBinderRemoteObjectRemoveHandler(IntPtr remoteObject, ulong handlerId);

        /// <summary>
        /// Takes reply handles such as the one GBinderClientTransactSyncReply returns.
        /// GBinderRemoteReplyRef takes the same kind.
        /// </summary>
        [DllImport(Libraries.ConfigManager, EntryPoint = "au_gbinder_remote_reply_unref")]
        internal static extern void GBinderRemoteReplyUnref(IntPtr remoteReply);

        /// <summary>
        /// The reader goes by ref, so the native side can set up the caller's GBinderReader
        /// variable from the reply handle. The GBinderReaderRead* calls then take that same
        /// variable by ref.
        /// </summary>
        [DllImport(Libraries.ConfigManager, EntryPoint = "au_gbinder_remote_reply_init_reader")]
        internal static extern void GBinderRemoteReplyInitReader(IntPtr reply, ref GBinderReader reader);
        
        /// <summary>
        /// Same shape as GBinderRemoteReplyInitReader, but it takes an incoming request handle
        /// instead of a reply.
        /// </summary>
        [DllImport(Libraries.ConfigManager, EntryPoint = "au_gbinder_remote_request_init_reader")]
        internal static extern void GBinderRemoteRequestInitReader(IntPtr req, ref GBinderReader reader);
        
        /// <summary>
        /// dev is marshaled as a temporary UTF-8 string. The returned service manager handle is
        /// what every other GBinderServicemanager* call takes as its first argument, including
        /// GBinderServicemanagerRef and GBinderServicemanagerUnref.
        /// </summary>
        [DllImport(Libraries.ConfigManager, EntryPoint = "au_gbinder_servicemanager_new")]
        internal static extern IntPtr GBinderServicemanagerNew(string dev);

        /// <summary>
        /// The callback becomes a native function pointer. Keep the delegate referenced for as long
        /// as the returned local object can receive transactions, because nothing in this
        /// declaration keeps it alive.
        /// </summary>
        [DllImport(Libraries.ConfigManager, EntryPoint = "au_gbinder_servicemanager_new_local_object")]
        internal static extern IntPtr GBinderServicemanagerNewLocalObject(
            IntPtr serviceManager, string localInterfaceName, GBinderLocalTransactFunc callback, IntPtr userData);

        /// <summary>
        /// name is a temporary UTF-8 copy, and status goes by ref so the native side can write a
        /// result code into the caller's int.
        /// </summary>
        [DllImport(Libraries.ConfigManager, EntryPoint = "au_gbinder_servicemanager_get_service_sync")]
        internal static extern IntPtr GBinderServicemanagerGetServiceSync(IntPtr sm, string name, ref int status);

        /// <summary>
        /// Writer-based int append with the same uint rule as the reply append: a negative int
        /// needs unchecked((uint)value), so -2 becomes 4294967294.
        /// </summary>
        [DllImport(Libraries.ConfigManager, EntryPoint = "au_gbinder_writer_append_int32")]
        internal static extern void GBinderWriterAppendInt32(ref GBinderWriter writer, uint value);

        /// <summary>
        /// The parameter is named utf8, and the string is marshaled with the default ANSI charset,
        /// which .NET on Linux encodes as UTF-8. For example, "é" becomes the two bytes 0xC3 0xA9.
        /// </summary>
        [DllImport(Libraries.ConfigManager, EntryPoint = "au_gbinder_writer_append_string16")]
        internal static extern void GBinderWriterAppendString16(ref GBinderWriter writer, string utf8);

        /// <summary>
        /// Takes the client handle kind returned by GBinderClientNew, GBinderClientNew2 and
        /// GBinderClientRef.
        /// </summary>
        [DllImport(Libraries.ConfigManager, EntryPoint = "au_gbinder_client_unref")]
        internal static extern void GBinderClientUnref(IntPtr client);

        [DllImport(Libraries.ConfigManager, EntryPoint = "au_gbinder_servicemanager_unref")]
        internal static extern void GBinderServicemanagerUnref(IntPtr sm);

        /// <summary>
        /// The bool result is marshaled from a 4-byte integer, and any nonzero native value reads
        /// as true.
        /// </summary>
        [DllImport(Libraries.ConfigManager, EntryPoint = "au_gbinder_remote_object_is_dead")]
        internal static extern bool GBinderRemoteObjectIsDead(IntPtr obj);

        /// <summary>
        /// Returns a ulong id that GBinderServicemanagerRemoveHandler takes along with the same
        /// service manager handle. func must stay referenced until that removal. name is a
        /// temporary UTF-8 copy.
        /// </summary>
        [DllImport(Libraries.ConfigManager, EntryPoint = "au_gbinder_servicemanager_add_registration_handler")]
        internal static extern ulong GBinderServicemanagerAddRegistrationHandler(IntPtr self, string name, GBinderServicemanagerRegistrationFunc func, IntPtr data);

        [DllImport(Libraries.ConfigManager, EntryPoint = "au_gbinder_servicemanager_remove_handler")]
        internal static extern void GBinderServicemanagerRemoveHandler(IntPtr sm, ulong id);

        /// <summary>
        /// func and destroy are both delegates marshaled to native function pointers, and both must
        /// stay referenced for as long as native code may call either one. The returned ulong id is
        /// the value GBinderClientCancel takes with the same client. flag is a separate uint from
        /// code, so swapping the two arguments still compiles.
        /// </summary>
        [DllImport(Libraries.ConfigManager, EntryPoint = "au_gbinder_client_transact")]
        internal static extern ulong GBinderClientTransact(IntPtr client, uint code, uint flag, IntPtr req, GBinderClientReplyFunc func, GDestroyNotify destroy, IntPtr userData);

        /// <summary>
        /// Takes local object handles such as those from GBinderLocalObjectNew,
        /// GBinderServicemanagerNewLocalObject, GBinderServicemanagerNewLocalObject2 and
        /// GBinderLocalObjectRef.
        /// </summary>
        [DllImport(Libraries.ConfigManager, EntryPoint = "au_gbinder_local_object_unref")]
        internal static extern void GBinderLocalObjectUnref(IntPtr obj);

        /// <summary>
        /// Returns the object as a raw IntPtr with no managed wrapper.
        /// GBinderReaderReadNullableObject is the variant that reports through a bool and writes
        /// the handle into a ref IntPtr.
        /// </summary>
        [DllImport(Libraries.ConfigManager, EntryPoint = "au_gbinder_reader_read_object")]
        internal static extern IntPtr GBinderReaderReadObject(ref GBinderReader reader);

        [DllImport(Libraries.ConfigManager, EntryPoint = "au_gbinder_writer_append_local_object")]
        internal static extern void GBinderWriterAppendLocalObject(ref GBinderWriter writer, IntPtr obj);

        /// <summary>
        /// The sender pid comes back as an int, while GBinderRemoteRequestSenderEuid gives the euid
        /// as a uint. Both take an incoming request handle.
        /// </summary>
        [DllImport(Libraries.ConfigManager, EntryPoint = "au_gbinder_remote_request_sender_pid")]
        internal static extern int GBinderRemoteRequestSenderPid(IntPtr req);

        /// <summary>
        /// Declared to return string, so the marshaler converts the native pointer.
        /// GBinderClientInterface and GBinderClientInterface2 return a raw IntPtr instead.
        /// </summary>
        [DllImport(Libraries.ConfigManager, EntryPoint = "au_gbinder_remote_request_interface")]
        internal static extern string GBinderRemoteRequestInterface(IntPtr req);

        /// <summary>
        /// Writer setup for a reply handle, mirroring GBinderLocalRequestInitWriter. The same
        /// GBinderWriter variable then goes by ref to the GBinderWriterAppend* calls.
        /// </summary>
        [DllImport(Libraries.ConfigManager, EntryPoint = "au_gbinder_local_reply_init_writer")]
        internal static extern void GBinderLocalReplyInitWriter(IntPtr reply, ref GBinderWriter writer);

        [DllImport(Libraries.ConfigManager, EntryPoint = "au_gbinder_local_reply_append_string16")]
        internal static extern IntPtr GBinderLocalReplyAppendString16(IntPtr reply, string utf8);

        /// <summary>
        /// Request-level int append that takes a uint, like GBinderLocalReplyAppendInt32. An int
        /// such as -5 must be passed as unchecked((uint)-5), which is 4294967291.
        /// </summary>
        [DllImport(Libraries.ConfigManager, EntryPoint = "au_gbinder_local_request_append_int32")]
        internal static extern IntPtr GBinderLocalRequestAppendInt32(IntPtr req, uint value);

        [DllImport(Libraries.ConfigManager, EntryPoint = "au_gbinder_local_request_append_string16")]
        internal static extern IntPtr GBinderLocalRequestAppendString16(IntPtr req, string utf8);

        /// <summary>
        /// Callback-based counterpart of GBinderServicemanagerGetServiceSync. func must stay
        /// referenced while native code may call it, and the returned ulong id is what
        /// GBinderServicemanagerCancel takes.
        /// </summary>
        [DllImport(Libraries.ConfigManager, EntryPoint = "au_gbinder_servicemanager_get_service")]
        internal static extern ulong GBinderServicemanagerGetService(IntPtr sm, string name, GBinderServicemanagerGetServiceSyncFunc func, IntPtr userData);

        /// <summary>
        /// name is a managed string here, while GBinderServicemanagerAddServiceSync takes the name
        /// as a raw IntPtr that the caller allocates. func follows the same delegate lifetime rule
        /// as in GBinderServicemanagerGetService.
        /// </summary>
        [DllImport(Libraries.ConfigManager, EntryPoint = "au_gbinder_servicemanager_add_service")]
        internal static extern ulong GBinderServicemanagerAddService(IntPtr sm, string name, IntPtr obj, GBinderServicemanagerAddServiceFunc func, IntPtr userData);

        /// <summary>
        /// The wait limit is a 64-bit long in the unit its name states. A TimeSpan converts with
        /// (long)timeout.TotalMilliseconds; for example, 2.5 seconds gives 2500.
        /// </summary>
        [DllImport(Libraries.ConfigManager, EntryPoint = "au_gbinder_servicemanager_wait")]
        internal static extern bool GBinderServicemanagerWait(IntPtr sm, long max_wait_ms);

        [DllImport(Libraries.ConfigManager, EntryPoint = "au_gbinder_remote_object_ipc")]
        internal static extern IntPtr GBinderRemoteObjectIpc(IntPtr obj);
        
        [DllImport(Libraries.ConfigManager, EntryPoint = "au_gbinder_reader_read_bool")]
        internal static extern bool GBinderReaderReadBool(ref GBinderReader reader, ref bool value);
        
        /// <summary>
        /// Returns an int status instead of a reply handle, so afterwards there is nothing to read
        /// and nothing to pass to GBinderRemoteReplyUnref.
        /// </summary>
        [DllImport(Libraries.ConfigManager, EntryPoint = "au_gbinder_client_transact_sync_oneway")]
        internal static extern int GBinderClientTransactSyncOneway(IntPtr client, uint code, IntPtr req);

        [DllImport(Libraries.ConfigManager, EntryPoint = "au_gbinder_client_ref")]
        internal static extern IntPtr GBinderClientRef(IntPtr client);

        [DllImport(Libraries.ConfigManager, EntryPoint = "au_gbinder_client_interface")]
        internal static extern IntPtr GBinderClientInterface(IntPtr client);

        [DllImport(Libraries.ConfigManager, EntryPoint = "au_gbinder_client_interface2")]
        internal static extern IntPtr GBinderClientInterface2(IntPtr client, uint code);

        /// <summary>
        /// ifaces and count go through as a raw pointer and a uint with no marshaling, so the
        /// caller builds that memory itself. GBinderClientNew is the form that takes a single
        /// string.
        /// </summary>
        [DllImport(Libraries.ConfigManager, EntryPoint = "au_gbinder_client_new2")]
        internal static extern IntPtr GBinderClientNew2(IntPtr remoteObject, IntPtr ifaces, uint count);

        [DllImport(Libraries.ConfigManager, EntryPoint = "au_gbinder_client_rpc_header")]
        internal static extern IntPtr GBinderClientRpcHeader(IntPtr client, uint code);

        [DllImport(Libraries.ConfigManager, EntryPoint = "au_gbinder_client_new_request2")]
        internal static extern IntPtr GBinderClientNewRequest2(IntPtr client, uint code);

        /// <summary>
        /// Takes a client and the ulong id returned by GBinderClientTransact on that client.
        /// </summary>
        [DllImport(Libraries.ConfigManager, EntryPoint = "au_gbinder_client_cancel")]
        internal static extern void GBinderClientCancel(IntPtr client, ulong id);

        /// <summary>
        /// handler follows the same lifetime rule as the other delegates here: keep it referenced
        /// while the returned local object exists. ifaces is a raw pointer that the caller
        /// prepares.
        /// </summary>
        [DllImport(Libraries.ConfigManager, EntryPoint = "au_gbinder_local_object_new")]
        internal static extern IntPtr GBinderLocalObjectNew(IntPtr ipc, IntPtr ifaces, GBinderLocalTransactFunc handler, IntPtr userData);

        [DllImport(Libraries.ConfigManager, EntryPoint = "au_gbinder_local_object_ref")]
        internal static extern IntPtr GBinderLocalObjectRef(IntPtr obj);

        /// <summary>
        /// Takes a managed string and marshals a temporary UTF-8 copy, unlike
        /// GBinderLocalReplyAppendString8, which takes an IntPtr.
        /// </summary>
        [DllImport(Libraries.ConfigManager, EntryPoint = "au_gbinder_local_request_append_string8")]
        internal static extern IntPtr GBinderLocalRequestAppendString8(IntPtr request, string str);

        [DllImport(Libraries.ConfigManager, EntryPoint = "au_gbinder_local_request_append_double")]
        internal static extern IntPtr GBinderLocalRequestAppendDouble(IntPtr request, double value);

        [DllImport(Libraries.ConfigManager, EntryPoint = "au_gbinder_local_request_ref")]
        internal static extern IntPtr GBinderLocalRequestRef(IntPtr request);

        /// <summary>
        /// destroy is a delegate marshaled to a function pointer, so it must stay referenced until
        /// native code has called it.
        /// </summary>
        [DllImport(Libraries.ConfigManager, EntryPoint = "au_gbinder_local_request_cleanup")]
        internal static extern void GBinderLocalRequestCleanup(IntPtr request, GDestroyNotify destroy, IntPtr pointer);

        [DllImport(Libraries.ConfigManager, EntryPoint = "au_gbinder_local_request_append_bool")]
        internal static extern IntPtr GBinderLocalRequestAppendBool(IntPtr request, bool value);

        /// <summary>
        /// Request appends take a signed long directly, whereas GBinderLocalReplyAppendInt64 and
        /// GBinderWriterAppendInt64 take a ulong and need an unchecked cast for negative values.
        /// </summary>
        [DllImport(Libraries.ConfigManager, EntryPoint = "au_gbinder_local_request_append_int64")]
        internal static extern IntPtr GBinderLocalRequestAppendInt64(IntPtr request, long value);

        [DllImport(Libraries.ConfigManager, EntryPoint = "au_gbinder_local_request_append_float")]
        internal static extern IntPtr GBinderLocalRequestAppendFloat(IntPtr request, float value);

        /// <summary>
        /// str is a raw IntPtr, so the caller allocates the native string, for example with
        /// Marshal.StringToCoTaskMemUTF8, and frees it only once native code no longer reads it.
        /// The declaration does no conversion.
        /// </summary>
        [DllImport(Libraries.ConfigManager, EntryPoint = "au_gbinder_local_request_append_hidl_string")]
        internal static extern IntPtr GBinderLocalRequestAppendHidlString(IntPtr request, IntPtr str);

        /// <summary>
        /// strv and count go through unchanged. count is a ulong here, while
        /// GBinderLocalReplyAppendHidlStringVec takes a signed long, so callers cast differently
        /// for the two.
        /// </summary>
        [DllImport(Libraries.ConfigManager, EntryPoint = "au_gbinder_local_request_append_hidl_string_vec")]
        internal static extern IntPtr GBinderLocalRequestAppendHidlStringVec(IntPtr request, IntPtr strv, ulong count);

        [DllImport(Libraries.ConfigManager, EntryPoint = "au_gbinder_local_request_append_remote_object")]
        internal static extern IntPtr GBinderLocalRequestAppendRemoteObject(IntPtr request, IntPtr obj);

        [DllImport(Libraries.ConfigManager, EntryPoint = "au_gbinder_remote_reply_ref")]
        internal static extern IntPtr GBinderRemoteReplyRef(IntPtr reply);

        /// <summary>
        /// Binds au_gbinder_remote_reply_read_int32 despite its C# name. It writes into a ref int
        /// and reports through the bool result.
        /// </summary>
        [DllImport(Libraries.ConfigManager, EntryPoint = "au_gbinder_remote_reply_read_int32")]
        internal static extern bool GBinderRemoteReplyReadint(IntPtr reply, ref int value);

        /// <summary>
        /// Returns a raw IntPtr rather than a string as GBinderReaderReadString16 does, so the
        /// caller converts the text itself with Marshal.
        /// </summary>
        [DllImport(Libraries.ConfigManager, EntryPoint = "au_gbinder_remote_reply_read_string16")]
        internal static extern IntPtr GBinderRemoteReplyReadString16(IntPtr reply);

        [DllImport(Libraries.ConfigManager, EntryPoint = "au_gbinder_remote_reply_copy_to_local")]
        internal static extern IntPtr GBinderRemoteReplyCopyToLocal(IntPtr reply);

        [DllImport(Libraries.ConfigManager, EntryPoint = "au_gbinder_remote_reply_read_uint32")]
        internal static extern bool GBinderRemoteReplyReadUint32(IntPtr reply, ref uint value);

        /// <summary>
        /// Reply reads come in int32, uint32, int64 and uint64 forms. Each writes through a ref
        /// argument of the matching C# type and returns a bool.
        /// </summary>
        [DllImport(Libraries.ConfigManager, EntryPoint = "au_gbinder_remote_reply_read_int64")]
        internal static extern bool GBinderRemoteReplyReadInt64(IntPtr reply, ref long value);

        [DllImport(Libraries.ConfigManager, EntryPoint = "au_gbinder_remote_reply_read_uint64")]
        internal static extern bool GBinderRemoteReplyReadUint64(IntPtr reply, ref ulong value);

        [DllImport(Libraries.ConfigManager, EntryPoint = "au_gbinder_remote_reply_read_string8")]
        internal static extern IntPtr GBinderRemoteReplyReadString8(IntPtr reply);

        [DllImport(Libraries.ConfigManager, EntryPoint = "au_gbinder_remote_reply_read_object")]
        internal static extern IntPtr GBinderRemoteReplyReadObject(IntPtr reply);

        [DllImport(Libraries.ConfigManager, EntryPoint = "au_gbinder_remote_request_ref")]
        internal static extern IntPtr GBinderRemoteRequestRef(IntPtr req);

        [DllImport(Libraries.ConfigManager, EntryPoint = "au_gbinder_remote_request_unref")]
        internal static extern void GBinderRemoteRequestUnref(IntPtr req);

        /// <summary>
        /// The euid is a uint, unlike the int pid from GBinderRemoteRequestSenderPid.
        /// </summary>
        [DllImport(Libraries.ConfigManager, EntryPoint = "au_gbinder_remote_request_sender_euid")]
        internal static extern uint GBinderRemoteRequestSenderEuid(IntPtr req);

        [DllImport(Libraries.ConfigManager, EntryPoint = "au_gbinder_remote_request_block")]
        internal static extern void GBinderRemoteRequestBlock(IntPtr req);

        /// <summary>
        /// Takes the request, a reply handle such as one from GBinderLocalObjectNewReply, and an
        /// int status as three separate arguments. It returns void, so completion reports no
        /// result.
        /// </summary>
        [DllImport(Libraries.ConfigManager, EntryPoint = "au_gbinder_remote_request_complete")]
        internal static extern void GBinderRemoteRequestComplete(IntPtr req, IntPtr reply, int status);

        /// <summary>
        /// Binds au_gbinder_remote_request_read_int32. Like the reply reads, value goes by ref and
        /// the bool comes back separately.
        /// </summary>
        [DllImport(Libraries.ConfigManager, EntryPoint = "au_gbinder_remote_request_read_int32")]
        internal static extern bool GBinderRemoteRequestReadint(IntPtr req, ref int value);

        [DllImport(Libraries.ConfigManager, EntryPoint = "au_gbinder_remote_request_read_uint32")]
        internal static extern bool GBinderRemoteRequestReadUint32(IntPtr req, ref uint value);

        [DllImport(Libraries.ConfigManager, EntryPoint = "au_gbinder_remote_request_read_string8")]
        internal static extern IntPtr GBinderRemoteRequestReadString8(IntPtr req);

        [DllImport(Libraries.ConfigManager, EntryPoint = "au_gbinder_remote_request_read_string16")]
        internal static extern IntPtr GBinderRemoteRequestReadString16(IntPtr req);

        [DllImport(Libraries.ConfigManager, EntryPoint = "au_gbinder_remote_request_read_object")]
        internal static extern IntPtr GBinderRemoteRequestReadObject(IntPtr self);

        [DllImport(Libraries.ConfigManager, EntryPoint = "au_gbinder_remote_request_copy_to_local")]
        internal static extern IntPtr GBinderRemoteRequestCopyToLocal(IntPtr req);

        [DllImport(Libraries.ConfigManager, EntryPoint = "au_gbinder_remote_request_read_int64")]
        internal static extern bool GBinderRemoteRequestReadInt64(IntPtr req, ref long value);

        [DllImport(Libraries.ConfigManager, EntryPoint = "au_gbinder_remote_request_read_uint64")]
        internal static extern bool GBinderRemoteRequestReadUint64(IntPtr req, ref ulong value);

        /// <summary>
        /// name, ifaces, src and dest are all raw IntPtr, so even the name must be placed in native
        /// memory by the caller. GBinderBridgeNew2 takes a second name, and GBinderBridgeFree takes
        /// the returned bridge.
        /// </summary>
        [DllImport(Libraries.ConfigManager, EntryPoint = "au_gbinder_bridge_new")]
        internal static extern IntPtr GBinderBridgeNew(IntPtr name, IntPtr ifaces, IntPtr src, IntPtr dest);

        [DllImport(Libraries.ConfigManager, EntryPoint = "au_gbinder_bridge_new2")]
        internal static extern IntPtr GBinderBridgeNew2(IntPtr src_name, IntPtr dest_name, IntPtr ifaces, IntPtr src, IntPtr dest);

        [DllImport(Libraries.ConfigManager, EntryPoint = "au_gbinder_bridge_free")]
        internal static extern void GBinderBridgeFree(IntPtr bridge);

        [DllImport(Libraries.ConfigManager, EntryPoint = "au_gbinder_buffer_free")]
        internal static extern void GBinderBufferFree(IntPtr buf);

        /// <summary>
        /// Takes an opaque loop pointer and returns void, so no status reports whether it was
        /// accepted.
        /// </summary>
        [DllImport(Libraries.ConfigManager, EntryPoint = "au_gbinder_eventloop_set")]
        internal static extern void GBinderEventloopSet(IntPtr loop);

        /// <summary>
        /// Sizes and item counts are 64-bit ulong values, fd is a plain int descriptor, and type
        /// and flags use the GBinderFmqType and GBinderFmqFlags types from GBinderUtils.
        /// </summary>
        [DllImport(Libraries.ConfigManager, EntryPoint = "au_gbinder_fmq_new")]
        internal static extern IntPtr GBinderFmqNew(ulong item_size, ulong max_num_items, GBinderFmqType type, GBinderFmqFlags flags, int fd, ulong buffer_size);

        [DllImport(Libraries.ConfigManager, EntryPoint = "au_gbinder_fmq_ref")]
        internal static extern IntPtr GBinderFmqRef(IntPtr fmq);

        [DllImport(Libraries.ConfigManager, EntryPoint = "au_gbinder_fmq_unref")]
        internal static extern void GBinderFmqUnref(IntPtr fmq);

        /// <summary>
        /// The available counts come back as ulong. Before casting one to int for int-based APIs,
        /// check that it does not exceed int.MaxValue (2147483647).
        /// </summary>
        [DllImport(Libraries.ConfigManager, EntryPoint = "au_gbinder_fmq_available_to_read")]
        internal static extern ulong GBinderFmqAvailableToRead(IntPtr fmq);

        [DllImport(Libraries.ConfigManager, EntryPoint = "au_gbinder_fmq_available_to_write")]
        internal static extern ulong GBinderFmqAvailableToWrite(IntPtr fmq);

        [DllImport(Libraries.ConfigManager, EntryPoint = "au_gbinder_fmq_available_to_read_contiguous")]
        internal static extern ulong GBinderFmqAvailableToReadContiquous(IntPtr fmq);

        [DllImport(Libraries.ConfigManager, EntryPoint = "au_gbinder_fmq_available_to_write_contiguous")]
        internal static extern ulong GBinderFmqAvailableToWriteContiquous(IntPtr fmq);

        /// <summary>
        /// Returns a raw pointer. GBinderFmqEndRead takes the same fmq handle and a ulong item
        /// count of the same type, and GBinderFmqBeginWrite with GBinderFmqEndWrite form the
        /// matching pair for writes.
        /// </summary>
        [DllImport(Libraries.ConfigManager, EntryPoint = "au_gbinder_fmq_begin_read")]
        internal static extern IntPtr GBinderFmqBeginRead(IntPtr fmq, ulong items);

        [DllImport(Libraries.ConfigManager, EntryPoint = "au_gbinder_fmq_begin_write")]
        internal static extern IntPtr GBinderFmqBeginWrite(IntPtr fmq, ulong items);

        [DllImport(Libraries.ConfigManager, EntryPoint = "au_gbinder_fmq_end_read")]
        internal static extern void GBinderFmqEndRead(IntPtr fmq, ulong items);

        [DllImport(Libraries.ConfigManager, EntryPoint = "au_gbinder_fmq_end_write")]
        internal static extern void GBinderFmqEndWrite(IntPtr fmq, ulong items);

        /// <summary>
        /// data is a raw pointer, so managed memory must be pinned for the call, with fixed or a
        /// pinned GCHandle, or must come from an unmanaged allocation.
        /// </summary>
        [DllImport(Libraries.ConfigManager, EntryPoint = "au_gbinder_fmq_read")]
        internal static extern bool GBinderFmqRead(IntPtr fmq, IntPtr data, ulong items);

        [DllImport(Libraries.ConfigManager, EntryPoint = "au_gbinder_fmq_write")]
        internal static extern bool GBinderFmqWrite(IntPtr fmq, IntPtr data, ulong items);

        /// <summary>
        /// state goes by ref so native code can write bits back into the caller's uint. bit_mask is
        /// a uint, so a mask of bits 0 and 2 is 0b101, which is 5.
        /// </summary>
        [DllImport(Libraries.ConfigManager, EntryPoint = "au_gbinder_fmq_wait_timeout")]
        internal static extern int GBinderFmqWaitTimeout(IntPtr fmq, uint bit_mask, ref uint state, int timeout_ms);

        [DllImport(Libraries.ConfigManager, EntryPoint = "au_gbinder_fmq_wake")]
        internal static extern int GBinderFmqWake(IntPtr fmq, uint bit_mask);

        /// <summary>
        /// sm, obj and name are all IntPtr, so the caller supplies the name as a native string.
        /// GBinderServiceNameRef and GBinderServiceNameUnref take the returned handle.
        /// </summary>
        [DllImport(Libraries.ConfigManager, EntryPoint = "au_gbinder_servicename_new")]
        internal static extern IntPtr GBinderServiceNameNew(IntPtr sm, IntPtr obj, IntPtr name);

        [DllImport(Libraries.ConfigManager, EntryPoint = "au_gbinder_servicename_ref")]
        internal static extern IntPtr GBinderServiceNameRef(IntPtr name);

        [DllImport(Libraries.ConfigManager, EntryPoint = "au_gbinder_servicename_unref")]
        internal static extern void GBinderServiceNameUnref(IntPtr name);

        /// <summary>
        /// str is a raw IntPtr, unlike the managed string that GBinderLocalReplyAppendString16
        /// takes.
        /// </summary>
        [DllImport(Libraries.ConfigManager, EntryPoint = "au_gbinder_local_reply_append_string8")]
        internal static extern IntPtr GBinderLocalReplyAppendString8(IntPtr reply, IntPtr str);

        [DllImport(Libraries.ConfigManager, EntryPoint = "au_gbinder_local_reply_append_double")]
        internal static extern IntPtr GBinderLocalReplyAppendDouble(IntPtr reply, Double value);

        [DllImport(Libraries.ConfigManager, EntryPoint = "au_gbinder_local_reply_append_local_object")]
        internal static extern IntPtr GBinderLocalReplyAppendLocalObject(IntPtr reply, IntPtr obj);

        [DllImport(Libraries.ConfigManager, EntryPoint = "au_gbinder_local_reply_ref")]
        internal static extern IntPtr GBinderLocalReplyRef(IntPtr reply);

        [DllImport(Libraries.ConfigManager, EntryPoint = "au_gbinder_local_reply_unref")]
        internal static extern void GBinderLocalReplyUnref(IntPtr reply);

        [DllImport(Libraries.ConfigManager, EntryPoint = "au_gbinder_local_reply_cleanup")]
        internal static extern void GBinderLocalReplyCleanup(IntPtr reply, GDestroyNotify destroy, IntPtr pointer);

        /// <summary>
        /// Takes a ulong, so a signed long needs unchecked((ulong)value). For example, -2 becomes
        /// 18446744073709551614 with the same 64 bits.
        /// </summary>
        [DllImport(Libraries.ConfigManager, EntryPoint = "au_gbinder_local_reply_append_int64")]
        internal static extern IntPtr GBinderLocalReplyAppendInt64(IntPtr reply, ulong value);

        [DllImport(Libraries.ConfigManager, EntryPoint = "au_gbinder_local_reply_append_float")]
        internal static extern IntPtr GBinderLocalReplyAppendFloat(IntPtr reply, float value);

        [DllImport(Libraries.ConfigManager, EntryPoint = "au_gbinder_local_reply_append_hidl_string")]
        internal static extern IntPtr GBinderLocalReplyAppendHidlString(IntPtr reply, IntPtr str);

        [DllImport(Libraries.ConfigManager, EntryPoint = "au_gbinder_local_reply_append_hidl_string_vec")]
        internal static extern IntPtr GBinderLocalReplyAppendHidlStringVec(IntPtr reply, IntPtr strv, long count);

        [DllImport(Libraries.ConfigManager, EntryPoint = "au_gbinder_local_reply_append_remote_object")]
        internal static extern IntPtr GBinderLocalReplyAppendRemoteObject(IntPtr reply, IntPtr obj);

        /// <summary>
        /// The descriptor goes across as a plain int.
        /// </summary>
        [DllImport(Libraries.ConfigManager, EntryPoint = "au_gbinder_local_reply_append_fd")]
        internal static extern IntPtr GBinderLocalReplyAppendFd(IntPtr reply, int fd);

        [DllImport(Libraries.ConfigManager, EntryPoint = "au_gbinder_reader_read_string8")]
        internal static extern IntPtr GBinderReaderReadString8(ref GBinderReader reader);

        [DllImport(Libraries.ConfigManager, EntryPoint = "au_gbinder_reader_read_double")]
        internal static extern bool GBinderReaderReadDouble(ref GBinderReader reader, ref Double value);

        [DllImport(Libraries.ConfigManager, EntryPoint = "au_gbinder_reader_read_uint32")]
        internal static extern bool GBinderReaderReadUint32(ref GBinderReader reader, ref uint value);

        /// <summary>
        /// GBinderReaderReadFd and GBinderReaderReadDupFd bind separate entry points, and both
        /// return a plain int descriptor.
        /// </summary>
        [DllImport(Libraries.ConfigManager, EntryPoint = "au_gbinder_reader_read_fd")]
        internal static extern int GBinderReaderReadFd(ref GBinderReader reader);

        [DllImport(Libraries.ConfigManager, EntryPoint = "au_gbinder_reader_read_dup_fd")]
        internal static extern int GBinderReaderReadDupFd(ref GBinderReader reader);

        [DllImport(Libraries.ConfigManager, EntryPoint = "au_gbinder_reader_at_end")]
        internal static extern bool GBinderReaderAtEnd(ref GBinderReader reader);

        [DllImport(Libraries.ConfigManager, EntryPoint = "au_gbinder_reader_read_float")]
        internal static extern bool GBinderReaderReadFloat(ref GBinderReader reader, ref float value);

        /// <summary>
        /// size is a ulong and the result is a raw IntPtr with no managed copy.
        /// </summary>
        [DllImport(Libraries.ConfigManager, EntryPoint = "au_gbinder_reader_read_hidl_struct1")]
        internal static extern IntPtr GBinderReaderReadHidlStruct1(ref GBinderReader reader, ulong size);

        /// <summary>
        /// count and elemsize both go by ref, so one call can write both values back along with the
        /// returned raw pointer.
        /// </summary>
        [DllImport(Libraries.ConfigManager, EntryPoint = "au_gbinder_reader_read_hidl_vec")]
        internal static extern IntPtr GBinderReaderReadHidlVec(ref GBinderReader reader, ref ulong count, ref ulong elemsize);

        /// <summary>
        /// len goes by ref and is a ulong. Before copying with Marshal.Copy, which takes an int
        /// length, check that it does not exceed int.MaxValue (2147483647).
        /// </summary>
        [DllImport(Libraries.ConfigManager, EntryPoint = "au_gbinder_reader_read_byte_array")]
        internal static extern IntPtr GBinderReaderReadByteArray(ref GBinderReader reader, ref ulong len);

        [DllImport(Libraries.ConfigManager, EntryPoint = "au_gbinder_reader_bytes_read")]
        internal static extern ulong GBinderReaderBytesRead(ref GBinderReader reader);

        [DllImport(Libraries.ConfigManager, EntryPoint = "au_gbinder_reader_bytes_remaining")]
        internal static extern ulong GBinderReaderBytesRemaining(ref GBinderReader reader);

        /// <summary>
        /// Binds au_gbinder_reader_read_int8 and writes a signed byte through ref SByte, while
        /// GBinderReaderReadUint8 writes an unsigned byte.
        /// </summary>
        [DllImport(Libraries.ConfigManager, EntryPoint = "au_gbinder_reader_read_int8")]
        internal static extern bool GBinderReaderReadCharInt(ref GBinderReader reader, ref SByte value);

        [DllImport(Libraries.ConfigManager, EntryPoint = "au_gbinder_reader_read_uint8")]
        internal static extern bool GBinderReaderReadUint8(ref GBinderReader reader, ref byte value);

        [DllImport(Libraries.ConfigManager, EntryPoint = "au_gbinder_reader_read_int16")]
        internal static extern bool GBinderReaderReadInt16(ref GBinderReader reader, ref short value);

        [DllImport(Libraries.ConfigManager, EntryPoint = "au_gbinder_reader_read_uint16")]
        internal static extern bool GBinderReaderReadUint16(ref GBinderReader reader, ref ushort value);

        [DllImport(Libraries.ConfigManager, EntryPoint = "au_gbinder_reader_read_int64")]
        internal static extern bool GBinderReaderReadInt64(ref GBinderReader reader, ref long value);

        [DllImport(Libraries.ConfigManager, EntryPoint = "au_gbinder_reader_read_uint64")]
        internal static extern bool GBinderReaderReadUint64(ref GBinderReader reader, ref ulong value);

        /// <summary>
        /// The handle is written through the ref IntPtr, and the bool result comes back separately.
        /// </summary>
        [DllImport(Libraries.ConfigManager, EntryPoint = "au_gbinder_reader_read_nullable_object")]
        internal static extern bool GBinderReaderReadNullableObject(ref GBinderReader reader, ref IntPtr obj);

        [DllImport(Libraries.ConfigManager, EntryPoint = "au_gbinder_reader_read_buffer")]
        internal static extern IntPtr GBinderReaderReadBuffer(ref GBinderReader reader);

        [DllImport(Libraries.ConfigManager, EntryPoint = "au_gbinder_reader_read_hidl_vec1")]
        internal static extern IntPtr GBinderReaderReadHidlVec1(ref GBinderReader reader, ref ulong count, uint expectedElemsize);

        [DllImport(Libraries.ConfigManager, EntryPoint = "au_gbinder_reader_read_hidl_string")]
        internal static extern IntPtr GBinderReaderReadHidlString(ref GBinderReader reader);

        [DllImport(Libraries.ConfigManager, EntryPoint = "au_gbinder_reader_read_hidl_string_c")]
        internal static extern IntPtr GBinderReaderReadHidlStringC(ref GBinderReader reader);

        [DllImport(Libraries.ConfigManager, EntryPoint = "au_gbinder_reader_read_hidl_string_vec")]
        internal static extern IntPtr GBinderReaderReadHidlStringVec(ref GBinderReader reader);

        [DllImport(Libraries.ConfigManager, EntryPoint = "au_gbinder_reader_skip_buffer")]
        internal static extern bool GBinderReaderSkipBuffer(ref GBinderReader reader);

        [DllImport(Libraries.ConfigManager, EntryPoint = "au_gbinder_reader_read_nullable_string16")]
        internal static extern bool GBinderReaderReadNullableString16(ref GBinderReader reader, ref IntPtr outChar);

        /// <summary>
        /// outChar and len both go by ref, so one call can return a pointer and a ulong length
        /// together.
        /// </summary>
        [DllImport(Libraries.ConfigManager, EntryPoint = "au_gbinder_reader_read_nullable_string16_utf16")]
        internal static extern bool GBinderReaderReadNullableString16Utf16(ref GBinderReader reader, ref IntPtr outChar, ref ulong len);

        /// <summary>
        /// len is a ulong. Before passing it to any Marshal API that takes an int length, check
        /// that it does not exceed int.MaxValue (2147483647).
        /// </summary>
        [DllImport(Libraries.ConfigManager, EntryPoint = "au_gbinder_reader_read_string16_utf16")]
        internal static extern IntPtr GBinderReaderReadString16Utf16(ref GBinderReader reader, ref ulong len);

        [DllImport(Libraries.ConfigManager, EntryPoint = "au_gbinder_reader_skip_string16")]
        internal static extern bool GBinderReaderSkipString16(ref GBinderReader reader);

        [DllImport(Libraries.ConfigManager, EntryPoint = "au_gbinder_reader_get_data")]
        internal static extern IntPtr GBinderReaderGetData(ref GBinderReader reader, ref ulong size);

        /// <summary>
        /// Both readers go by ref, with dest first and src second.
        /// </summary>
        [DllImport(Libraries.ConfigManager, EntryPoint = "au_gbinder_reader_copy")]
        internal static extern IntPtr GBinderReaderCopy(ref GBinderReader dest, ref GBinderReader src);

        /// <summary>
        /// Takes an IntPtr, while GBinderWriterAppendString16 takes a managed string that the
        /// marshaler converts.
        /// </summary>
        [DllImport(Libraries.ConfigManager, EntryPoint = "au_gbinder_writer_append_string8")]
        internal static extern void GBinderWriterAppendString8(ref GBinderWriter writer, IntPtr str);

        /// <summary>
        /// Takes a byte, so a signed sbyte such as -1 passes as unchecked((byte)-1), which is 255.
        /// </summary>
        [DllImport(Libraries.ConfigManager, EntryPoint = "au_gbinder_writer_append_int8")]
        internal static extern void GBinderWriterAppendInt8(ref GBinderWriter writer, byte value);

        [DllImport(Libraries.ConfigManager, EntryPoint = "au_gbinder_writer_append_int64")]
        internal static extern void GBinderWriterAppendInt64(ref GBinderWriter writer, ulong value);

        [DllImport(Libraries.ConfigManager, EntryPoint = "au_gbinder_writer_append_float")]
        internal static extern void GBinderWriterAppendFloat(ref GBinderWriter writer, float value);

        [DllImport(Libraries.ConfigManager, EntryPoint = "au_gbinder_writer_append_double")]
        internal static extern void GBinderWriterAppendDouble(ref GBinderWriter writer, double value);

        [DllImport(Libraries.ConfigManager, EntryPoint = "au_gbinder_writer_append_bool")]
        internal static extern void GBinderWriterAppendBool(ref GBinderWriter writer, bool value);

        /// <summary>
        /// Takes a ushort, so a short such as -1 passes as unchecked((ushort)-1), which is 65535.
        /// </summary>
        [DllImport(Libraries.ConfigManager, EntryPoint = "au_gbinder_writer_append_int16")]
        internal static extern void GBinderWriterAppendInt16(ref GBinderWriter writer, ushort value);

        /// <summary>
        /// The text goes as a raw pointer plus a ulong byte count. For example, "é" as UTF-8 is 2
        /// bytes, not 1 character.
        /// </summary>
        [DllImport(Libraries.ConfigManager, EntryPoint = "au_gbinder_writer_append_string16_len")]
        internal static extern void GBinderWriterAppendString16Len(ref GBinderWriter writer, IntPtr utf8, ulong num_bytes);

        [DllImport(Libraries.ConfigManager, EntryPoint = "au_gbinder_writer_append_string16_utf16")]
        internal static extern void GBinderWriterAppendString16Utf16(ref GBinderWriter writer, IntPtr utf16, ulong length);

        [DllImport(Libraries.ConfigManager, EntryPoint = "au_gbinder_writer_append_string8_len")]
        internal static extern void GBinderWriterAppendString8Len(ref GBinderWriter writer, IntPtr str, ulong len);

        [DllImport(Libraries.ConfigManager, EntryPoint = "au_gbinder_writer_append_bytes")]
        internal static extern void GBinderWriterAppendBytes(ref GBinderWriter writer, IntPtr data, ulong size);

        [DllImport(Libraries.ConfigManager, EntryPoint = "au_gbinder_writer_append_fd")]
        internal static extern void GBinderWriterAppendFd(ref GBinderWriter writer, int fd);

        /// <summary>
        /// Returns a uint, as GBinderWriterAppendBufferObject does. parent is a separate raw
        /// pointer.
        /// </summary>
        [DllImport(Libraries.ConfigManager, EntryPoint = "au_gbinder_writer_append_buffer_object_with_parent")]
        internal static extern uint GBinderWriterAppendBufferObjectWithParent(ref GBinderWriter writer, IntPtr buf, ulong len, IntPtr parent);

        [DllImport(Libraries.ConfigManager, EntryPoint = "au_gbinder_writer_append_buffer_object")]
        internal static extern uint GBinderWriterAppendBufferObject(ref GBinderWriter writer, IntPtr buf, ulong len);

        [DllImport(Libraries.ConfigManager, EntryPoint = "au_gbinder_writer_append_hidl_vec")]
        internal static extern void GBinderWriterAppendHidlVec(ref GBinderWriter writer, IntPtr basePtr, uint count, uint elemsize);

        [DllImport(Libraries.ConfigManager, EntryPoint = "au_gbinder_writer_append_hidl_string")]
        internal static extern void GBinderWriterAppendHidlString(ref GBinderWriter writer, IntPtr str);

        [DllImport(Libraries.ConfigManager, EntryPoint = "au_gbinder_writer_append_hidl_string_copy")]
        internal static extern void GBinderWriterAppendHidlStringCopy(ref GBinderWriter writer, IntPtr str);

        [DllImport(Libraries.ConfigManager, EntryPoint = "au_gbinder_writer_append_hidl_string_vec")]
        internal static extern void GBinderWriterAppendHidlStringVec(ref GBinderWriter writer, IntPtr strv, ulong count);

        [DllImport(Libraries.ConfigManager, EntryPoint = "au_gbinder_writer_append_remote_object")]
        internal static extern void GBinderWriterAppendRemoteObject(ref GBinderWriter writer, IntPtr obj);

        /// <summary>
        /// len is a signed int, unlike the ulong size in GBinderWriterAppendBytes.
        /// </summary>
        [DllImport(Libraries.ConfigManager, EntryPoint = "au_gbinder_writer_append_byte_array")]
        internal static extern void GBinderWriterAppendByteArray(ref GBinderWriter writer, IntPtr byte_array, int len);

        [DllImport(Libraries.ConfigManager, EntryPoint = "au_gbinder_writer_append_fmq_descriptor")]
        internal static extern void GBinderWriterAppendFmqDescriptor(ref GBinderWriter writer, IntPtr queue);

        /// <summary>
        /// size goes by ref, so the byte count comes back with the returned pointer.
        /// GBinderReaderGetData has the same shape.
        /// </summary>
        [DllImport(Libraries.ConfigManager, EntryPoint = "au_gbinder_writer_get_data")]
        internal static extern IntPtr GBinderWriterGetData(ref GBinderWriter writer, ref ulong size);

        [DllImport(Libraries.ConfigManager, EntryPoint = "au_gbinder_writer_bytes_written")]
        internal static extern ulong GBinderWriterBytesWritten(ref GBinderWriter writer);

        /// <summary>
        /// offset is a ulong, the same type GBinderWriterBytesWritten returns. value is a signed
        /// int, unlike the uint in GBinderWriterAppendInt32.
        /// </summary>
        [DllImport(Libraries.ConfigManager, EntryPoint = "au_gbinder_writer_overwrite_int32")]
        internal static extern void GBinderWriterOverwriteint(ref GBinderWriter writer, ulong offset, int value);

        /// <summary>
        /// GBinderWriterMalloc and GBinderWriterMalloc0 take the writer by ref and a ulong size,
        /// and they return raw pointers that involve no managed memory.
        /// </summary>
        [DllImport(Libraries.ConfigManager, EntryPoint = "au_gbinder_writer_malloc")]
        internal static extern IntPtr GBinderWriterMalloc(ref GBinderWriter writer, ulong size);

        [DllImport(Libraries.ConfigManager, EntryPoint = "au_gbinder_writer_malloc0")]
        internal static extern IntPtr GBinderWriterMalloc0(ref GBinderWriter writer, ulong size);
        
        /// <summary>
        /// destroy is a delegate marshaled to a function pointer, so it must stay referenced until
        /// native code has called it.
        /// </summary>
        [DllImport(Libraries.ConfigManager, EntryPoint = "au_gbinder_writer_add_cleanup")]
        internal static extern void GBinderWriterAddCleanup(ref GBinderWriter writer, GDestroyNotify destroy, IntPtr data);

        [DllImport(Libraries.ConfigManager, EntryPoint = "au_gbinder_writer_memdup")]
        internal static extern IntPtr GBinderWriterMemdup(ref GBinderWriter writer, IntPtr buf, ulong size);

        [DllImport(Libraries.ConfigManager, EntryPoint = "au_gbinder_writer_strdup")]
        internal static extern IntPtr GBinderWriterStrdup(ref GBinderWriter writer, IntPtr str);

        [DllImport(Libraries.ConfigManager, EntryPoint = "au_gbinder_servicemanager_ref")]
        internal static extern IntPtr GBinderServicemanagerRef(IntPtr sm);

        /// <summary>
        /// name and obj are raw IntPtr and the result is an int status. This differs from the
        /// callback-based GBinderServicemanagerAddService, which takes a managed string name.
        /// </summary>
        [DllImport(Libraries.ConfigManager, EntryPoint = "au_gbinder_servicemanager_add_service_sync")]
        internal static extern int GBinderServicemanagerAddServiceSync(IntPtr sm, IntPtr name, IntPtr obj);

        [DllImport(Libraries.ConfigManager, EntryPoint = "au_gbinder_servicemanager_device")]
        internal static extern IntPtr GBinderServicemanagerDevice(IntPtr sm);

        [DllImport(Libraries.ConfigManager, EntryPoint = "au_gbinder_servicemanager_is_present")]
        internal static extern bool GBinderServicemanagerIsPresent(IntPtr sm);

        /// <summary>
        /// func must stay referenced while the listing can still call back.
        /// GBinderServicemanagerListSync returns an IntPtr instead of using a callback.
        /// </summary>
        [DllImport(Libraries.ConfigManager, EntryPoint = "au_gbinder_servicemanager_list")]
        internal static extern bool GBinderServicemanagerList(IntPtr sm, GBinderServicemanagerListFunc func, IntPtr user_data);

        [DllImport(Libraries.ConfigManager, EntryPoint = "au_gbinder_servicemanager_list_sync")]
        internal static extern IntPtr GBinderServicemanagerListSync(IntPtr sm);

        /// <summary>
        /// Returns a ulong id of the type that GBinderServicemanagerRemoveHandler and
        /// GBinderServicemanagerRemoveHandlers take.
        /// </summary>
        [DllImport(Libraries.ConfigManager, EntryPoint = "au_gbinder_servicemanager_add_presence_handler")]
        internal static extern ulong GBinderServicemanagerAddPresenceHandler(IntPtr sm, GBinderServicemanagerFunc func, IntPtr user_data);

        /// <summary>
        /// ids goes by ref, which passes the address of a single ulong. To pass several ids, call
        /// with ref ids[0] of a ulong array, whose blittable elements are contiguous; for example,
        /// ids = { 7, 9 } with count 2.
        /// </summary>
        [DllImport(Libraries.ConfigManager, EntryPoint = "au_gbinder_servicemanager_remove_handlers")]
        internal static extern void GBinderServicemanagerRemoveHandlers(IntPtr sm, ref ulong ids, uint count);

        [DllImport(Libraries.ConfigManager, EntryPoint = "au_gbinder_servicemanager_new_local_object2")]
        internal static extern IntPtr GBinderServicemanagerNewLocalObject2(IntPtr sm, IntPtr ifaces, GBinderLocalTransactFunc handler, IntPtr user_data);

        /// <summary>
        /// Takes a ulong id such as the one GBinderServicemanagerGetService or
        /// GBinderServicemanagerAddService returns.
        /// </summary>
        [DllImport(Libraries.ConfigManager, EntryPoint = "au_gbinder_servicemanager_cancel")]
        internal static extern void GBinderServicemanagerCancel(IntPtr sm, ulong id);
    }
}
