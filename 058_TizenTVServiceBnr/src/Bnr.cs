/*
 * Wraps a native backup-and-restore library for managed callers. Each public static method of Bnr
 * first runs a privilege check, then calls the matching P/Invoke in Interop.BnrApi and casts the
 * native IntPtr result to ErrorCode. Native callbacks arrive at private static trampolines, which
 * forward them to the caller's delegate held in a static field. Because those static fields are
 * shared, only one response, one trigger and one init delegate is held at a time: Subscribe stores
 * the delegates before registering, and Unsubscribe clears them after deregistering.
 * PrivilegeInspector.Check throws unconditionally, so as shown every public method ends with that
 * exception.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.IO;
using System.Runtime;
using Tizen.TV.Security;
using Tizen.TV.Security.Privilege;


namespace Tizen.TV.Service.Bnr
{
    public class Bnr
    {
        private const string Tag = "BNR_CS";
        /// <summary>
        /// Created by the static initializer on first use of Bnr, so the Cynara setup and label
        /// read in its constructor run once per process; an exception there surfaces as a
        /// TypeInitializationException on that first use.
        /// </summary>
        private static PrivilegeInspector Inspector = new PrivilegeInspector();

        /// <summary>
        /// Codes the native side passes to the response callback; after 101 the success codes rise
        /// by one, so DONE_RESTORE is 102, DONE_LIST_DEVICES 103 and DONE_DELETE_DEVICE 104, while
        /// errors occupy 500 to 504.
        /// </summary>
        public enum ResponseCode
        {
            BNR_RSP_NONE = 0,
            BNR_RSP_DONE_BACKUP = 101,
            BNR_RSP_DONE_RESTORE,
            BNR_RSP_DONE_LIST_DEVICES,
            BNR_RSP_DONE_DELETE_DEVICE,
            BNR_RSP_ERROR_GENERAL = 500,
            BNR_RSP_ERROR_SSO_NOT_LOGIN = 501,
            BNR_RSP_ERROR_INVALID_PARAMETER = 502,
            BNR_RSP_ERROR_TIMEOUT = 503,
            BNR_RSP_ERROR_DUPLICATED = 504
        };

        /// <summary>
        /// Values delivered to the trigger callback, telling the subscriber whether a backup (1) or
        /// a restore (2) was requested.
        /// </summary>
        public enum TriggerCode
        {
            BNR_TRG_NONE = 0,
            BNR_TRG_BACKUP = 1,
            BNR_TRG_RESTORE  = 2
        };

        /// <summary>
        /// Results of the public methods, cast straight from the native integer; a native value
        /// outside 0 to 7 still casts but matches no name.
        /// </summary>
        public enum ErrorCode
        {
            BNR_ERROR_SUCCESS = 0,
            BNR_ERROR_ERROR = 1,
            BNR_ERROR_NOT_INITIALIZED = 2,
            BNR_ERROR_NOT_SUPPORTED = 3,
            BNR_ERROR_SSO_NOT_LOGIN = 4,
            BNR_ERROR_INVALID_PARAMETER = 5,
            BNR_ERROR_BACKUP_UNAVAILABLE = 6,
            BNR_ERROR_UNKNOWN = 7,
            /// <summary>
            /// OK, None and BNR_ERROR_SUCCESS share 0 and Unknown shares 7, so comparisons work
            /// with any alias, but ToString on such a value may print any one of the aliased names.
            /// </summary>
            OK = BNR_ERROR_SUCCESS, // the name CoBA Core (061) uses
            // Names the settings menu (033) uses.
            None = BNR_ERROR_SUCCESS,
            Unknown = BNR_ERROR_UNKNOWN,
        };

        [Description("@So:libcapi-convergence-bnr.so@Function : get_size_of_bnr_resp_data_s")]
        public struct ResponseData
        {
            /// <summary>
            /// Filled from native memory by Marshal.PtrToStructure in BnrCallback, so field order
            /// and types must match the native struct layout.
            /// </summary>
            public string jsonrsp;
            public string filepath;
        };

        /// <summary>
        /// respdata refers to a local copy built in BnrCallback, so changes the subscriber makes to
        /// it do not reach the native struct.
        /// </summary>
        public delegate void ResponseCallback(Bnr.ResponseCode response, ref Bnr.ResponseData respdata, IntPtr userdata); // response callback signature
        public delegate void TriggerCallback(Bnr.TriggerCode trigger);
        public delegate void InitCallback(Bnr.ErrorCode errorCode, IntPtr userdata);
        private const string PrivilegePlatform = "http://tizen.org/privilege/internal/default/platform";
        /// <summary>
        /// Subscriber delegates the trampolines forward to; each new Subscribe or InitializeAsync
        /// call replaces the previous one.
        /// </summary>
        private static Bnr.ResponseCallback RefResponseCallback = null;// response callback handler
        private static Bnr.TriggerCallback RefTriggerCallback = null;
        private static Bnr.InitCallback RefInitCallback = null;
        /// <summary>
        /// These fields keep the delegates handed to native code reachable; without them the
        /// garbage collector could collect a delegate whose function pointer the native library
        /// still holds.
        /// </summary>
        private static Interop.BnrApi.BNRCB_fn RefBnrCallback = null; // Ref response callback handler
        private static Interop.BnrApi.BNRTRGCB_fn RefBnrTriggerCallback = null;
        private static Interop.BnrApi.bnr_init_callback RefBnrInitCallback = null;

        /// <summary>
        /// Converts the respdata pointer into a ResponseData and passes it to the subscriber
        /// together with the unchanged response code and userdata. If no subscriber is stored it
        /// logs and returns, so a native call arriving after UnsubscribeResponse is dropped.
        /// </summary>
        static void BnrCallback(Bnr.ResponseCode response, IntPtr respdata, IntPtr userdata)
        {
            if (RefResponseCallback == null)
            {
                Log.Error(Tag, "Unexpected Error :: Callback is not registered. Abort.");
                return;
            }

            Bnr.ResponseData plugBnrRspData = (Bnr.ResponseData)Marshal.PtrToStructure(respdata, typeof(Bnr.ResponseData));
            Log.Info(Tag, ">>> CSAPI callback called.");
            RefResponseCallback(response, ref plugBnrRspData, userdata);
            return;
        }

        /// <summary>
        /// Forwards only the trigger code; the native userdata pointer is not passed on because
        /// TriggerCallback has no parameter for it.
        /// </summary>
        static void BnrTriggerCallback(Bnr.TriggerCode trigger, IntPtr userdata)
        {
            if (RefTriggerCallback == null)
            {
                Log.Error(Tag, "Unexpected Error :: Callback is not registered. Abort.");
                return;
            }

            Log.Info(Tag, ">>> CSAPI trigger callback called.");
            RefTriggerCallback(trigger);
            return;
        }

        /// <summary>
        /// Forwards the init result and userdata unchanged to the delegate given to
        /// InitializeAsync.
        /// </summary>
        static void BnrInitCallback(Bnr.ErrorCode errorCode, IntPtr userdata)
        {
            if (RefInitCallback == null)
            {
                Log.Error(Tag, "Unexpected Error :: BNR Init Callback is not registered. Abort.");
                return;
            }

            Log.Info(Tag, ">>> CSAPI BNR Init callback called.");
            RefInitCallback(errorCode, userdata);
            return;
        }

        /// <summary>
        /// The native result goes through IntPtr.ToInt32, which in a 64-bit process throws
        /// OverflowException if the value does not fit in an int.
        /// </summary>
        public static Bnr.ErrorCode Initialize(string cid, string appname)
        {
            Inspector.Check(PrivilegePlatform);

            Log.Info(Tag, "Initialize is invoked!");

            IntPtr retptr = Interop.BnrApi.bnr_init(cid, appname);

            Bnr.ErrorCode ret = (Bnr.ErrorCode)retptr.ToInt32();

            return ret;
        }

        /// <summary>
        /// Both the trampoline and the caller's delegate are stored before bnr_init_async runs, so
        /// a completion delivered during or right after that call finds them set.
        /// </summary>
        public static Bnr.ErrorCode InitializeAsync(string cid, string appname, IntPtr userdata, Bnr.InitCallback callback)
        {
            Inspector.Check(PrivilegePlatform);

            Log.Info(Tag, "InitializeAsync is invoked");

            RefBnrInitCallback = new Interop.BnrApi.bnr_init_callback(BnrInitCallback);

            RefInitCallback = callback;

            IntPtr retptr = Interop.BnrApi.bnr_init_async(cid, appname, userdata, RefBnrInitCallback);

            Bnr.ErrorCode ret = (Bnr.ErrorCode)retptr.ToInt32();

            return ret;
        }
        /// <summary>
        /// Only calls the native deinit for cid; registered response and trigger delegates stay
        /// stored until their Unsubscribe methods run.
        /// </summary>
        public static Bnr.ErrorCode Finalize(string cid)
        {
            Inspector.Check(PrivilegePlatform);

            Log.Info(Tag, "Finalize is invoked!");

            IntPtr retptr = Interop.BnrApi.bnr_deinit(cid);

            Bnr.ErrorCode ret = (Bnr.ErrorCode)retptr.ToInt32();

            return ret;
        }

        /// <summary>
        /// Only jsonschema is checked for null, and only after the privilege check; cid and
        /// filepath go to native code as given.
        /// </summary>
        public static Bnr.ErrorCode Backup(string cid, string jsonschema, string filepath)
        {
            Inspector.Check(PrivilegePlatform);

            Log.Info(Tag, "Backup is invoked!");

            if (jsonschema == null)
            {
                string message = "Input value is null";
                throw new ArgumentException(message);
            }

            IntPtr retptr = Interop.BnrApi.bnr_backup(cid, jsonschema, filepath);

            Bnr.ErrorCode ret = (Bnr.ErrorCode)retptr.ToInt32();

            return ret;
        }

        public static Bnr.ErrorCode Restore(string cid, string folderpath)
        {
            Inspector.Check(PrivilegePlatform);

            Log.Info(Tag, "Restore is invoked!");

            IntPtr retptr = Interop.BnrApi.bnr_restore(cid, folderpath);

            Bnr.ErrorCode ret = (Bnr.ErrorCode)retptr.ToInt32();

            return ret;
        }

        /// <summary>
        /// ReportSuccess and ReportFailure differ only in the native entry point they call for cid.
        /// </summary>
        public static Bnr.ErrorCode ReportSuccess(string cid)
        {
            Inspector.Check(PrivilegePlatform);

            Log.Info(Tag, "ReportSuccess is invoked!");

            IntPtr retptr = Interop.BnrApi.bnr_report_success(cid);

            Bnr.ErrorCode ret = (Bnr.ErrorCode)retptr.ToInt32();

            return ret;
        }

        public static Bnr.ErrorCode ReportFailure(string cid)
        {
            Inspector.Check(PrivilegePlatform);

            Log.Info(Tag, "ReportFailure is invoked!");

            IntPtr retptr = Interop.BnrApi.bnr_report_failure(cid);

            Bnr.ErrorCode ret = (Bnr.ErrorCode)retptr.ToInt32();

            return ret;
        }

        /// <summary>
        /// handler is written by the native register call and logged after it, so the logged value
        /// is the one to pass to UnsubscribeResponse. A second call replaces the stored delegate,
        /// so native responses for an earlier registration then reach the new subscriber.
        /// </summary>
        public static Bnr.ErrorCode SubscribeResponse(string cid, Bnr.ResponseCallback callback, IntPtr userdata, ref int handler)
        {

            Inspector.Check(PrivilegePlatform);

            RefBnrCallback = new Interop.BnrApi.BNRCB_fn(BnrCallback);

            RefResponseCallback = callback;

            IntPtr retptr = Interop.BnrApi.bnr_callback_register(cid, RefBnrCallback, userdata, ref handler);

            Log.Info(Tag, "SubscribeResponse is invoked! -> " + handler.ToString());

            Bnr.ErrorCode ret = (Bnr.ErrorCode)retptr.ToInt32();

            return ret;
        }

        /// <summary>
        /// Clears the stored delegates whatever handler is given and whatever the native result, so
        /// deregistering any one handler stops forwarding for all of them.
        /// </summary>
        public static Bnr.ErrorCode UnsubscribeResponse(int handler)
        {
            Inspector.Check(PrivilegePlatform);

            Log.Info(Tag, "UnsubscribeResponse is invoked! -> " + handler.ToString());

            IntPtr retptr = Interop.BnrApi.bnr_callback_deregister(handler);

            RefResponseCallback = null;

            RefBnrCallback = null;

            Bnr.ErrorCode ret = (Bnr.ErrorCode)retptr.ToInt32();

            return ret;
        }

        /// <summary>
        /// Mirrors SubscribeResponse for triggers; userdata reaches the native registration but
        /// BnrTriggerCallback does not forward it.
        /// </summary>
        public static Bnr.ErrorCode SubscribeTrigger(string cid, Bnr.TriggerCallback callback, IntPtr userdata, ref int handler)
        {

            Inspector.Check(PrivilegePlatform);

            RefBnrTriggerCallback = new Interop.BnrApi.BNRTRGCB_fn(BnrTriggerCallback);

            RefTriggerCallback = callback;

            IntPtr retptr = Interop.BnrApi.bnr_trigger_callback_register(cid, RefBnrTriggerCallback, userdata, ref handler);

            Log.Info(Tag, "SubscribeTrigger is invoked! -> " + handler.ToString());

            Bnr.ErrorCode ret = (Bnr.ErrorCode)retptr.ToInt32();

            return ret;
        }

        /// <summary>
        /// Clears the trigger delegates regardless of which handler is passed or what the native
        /// call returns.
        /// </summary>
        public static Bnr.ErrorCode UnsubscribeTrigger(int handler)
        {
            Inspector.Check(PrivilegePlatform);

            Log.Info(Tag, "UnsubscribeResponse is invoked! -> " + handler.ToString());

            IntPtr retptr = Interop.BnrApi.bnr_trigger_callback_deregister(handler);

            RefTriggerCallback = null;

            RefBnrTriggerCallback = null;

            Bnr.ErrorCode ret = (Bnr.ErrorCode)retptr.ToInt32();

            return ret;
        }

        /// <summary>
        /// Cynara-based checker; Initialize records the process's current security label and uid,
        /// with an empty client session, and sets OnInitialized.
        /// </summary>
        private class PrivilegeInspector
        {
            private string smackLabel;
            private string uid;
            private string clientSession;
            private const string Tag = "BNR_CS_INSPECTOR";
            private bool OnInitialized;
            public PrivilegeInspector()
            {
                OnInitialized = false;
                Initialize();
            }

            public void Initialize()
            {
                // A nonzero result is only logged; the label and uid are still read and
                // OnInitialized still becomes true.
                if (Cynara.CynaraInitialize(false) != 0)
                {
                    Log.Error(Tag, "Failed to initialize cynara structre");
                }

                smackLabel = System.IO.File.ReadAllText("/proc/self/attr/current");
                uid = Cynara.GetUid();
                clientSession = "";
                OnInitialized = true;

                Log.Info(Tag, "Consturtor Insepctor");
            }
            /// <summary>
            /// Clears OnInitialized before CynaraFinish, so the flag is already false while Cynara
            /// shuts down.
            /// </summary>
            public void Release()
            {
                OnInitialized = false;
                Cynara.CynaraFinish();
            }
            /// <summary>
            /// Throws PlatformNotSupportedException for every privilegeUrl, so no caller continues
            /// past it; the stored label, uid and session are not consulted here.
            /// </summary>
            public void Check(string privilegeUrl)
            {
                throw new PlatformNotSupportedException("NOT supported on emulator");
            }
        }
    }

    internal static class Interop
    {
        internal static class BnrApi
        {
            /// <summary>
            /// Absolute path shared by every DllImport below, so the library is loaded from that
            /// exact location.
            /// </summary>
            const string LibPath = "/usr/lib/libcapi-convergence-bnr.so";
            /// <summary>
            /// Native-facing signatures of the trampolines; parameter order and types must match
            /// the callbacks the native library invokes.
            /// </summary>
            public delegate void BNRCB_fn(Bnr.ResponseCode response, IntPtr respdata,  IntPtr userdata); // Callback func
            public delegate void BNRTRGCB_fn(Bnr.TriggerCode trigger,  IntPtr userdata); // Callback func

            public delegate void bnr_init_callback(Bnr.ErrorCode errorCode, IntPtr userdata);

            /// <summary>
            /// Each entry point returns a pointer-sized status that Bnr converts with ToInt32 and
            /// casts to ErrorCode; string arguments use default marshaling.
            /// </summary>
            [DllImport(LibPath, EntryPoint = "bnr_init"), ]
            internal static extern IntPtr bnr_init(string cid, string appname);

            [DllImport(LibPath, EntryPoint = "bnr_init_async")]
            internal static extern IntPtr bnr_init_async(string cid, string appname, IntPtr userdata, bnr_init_callback callback);

            [DllImport(LibPath, EntryPoint = "bnr_deinit")]
            internal static extern IntPtr bnr_deinit(string cid);

            [DllImport(LibPath, EntryPoint = "bnr_backup")]
            internal static extern IntPtr bnr_backup(string cid, string jsonschema, string filepath);

            [DllImport(LibPath, EntryPoint = "bnr_restore"), ]
            internal static extern IntPtr bnr_restore(string cid, string folderpath);

            [DllImport(LibPath, EntryPoint = "bnr_report_success")]
            internal static extern IntPtr bnr_report_success(string cid);

            [DllImport(LibPath, EntryPoint = "bnr_report_failure")]
            internal static extern IntPtr bnr_report_failure(string cid);

            [DllImport(LibPath, EntryPoint = "bnr_callback_register")]
            internal static extern IntPtr bnr_callback_register(string cid, BNRCB_fn fn, IntPtr userdata, ref int handler);

            [DllImport(LibPath, EntryPoint = "bnr_callback_deregister")]
            internal static extern IntPtr bnr_callback_deregister(int handler);

            [DllImport(LibPath, EntryPoint = "bnr_trigger_callback_register")]
            internal static extern IntPtr bnr_trigger_callback_register(string cid, BNRTRGCB_fn fn, IntPtr userdata, ref int handler);

            [DllImport(LibPath, EntryPoint = "bnr_trigger_callback_deregister")]
            internal static extern IntPtr bnr_trigger_callback_deregister(int handler);
        }
    }
}
