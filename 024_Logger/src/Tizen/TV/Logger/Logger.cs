using System;
using static System.String;
using Tizen.TV.Logger;
using Tizen.TV.Security.Privilege;
using Tizen.TV.Application.Utility;
using System.IO;
using System.Collections.Generic;

namespace Tizen.TV.Logger
{
    /// <summary>
    /// This class contains all API functions related with logger.
    /// The user can use these functions to add a logging event, register callback and unregister callback.
    /// </summary>
    /// <example>
    /// <para>This API empowers TV's 3rd party apps to add logging events that will be provided to Tizen manufacturers. To learn what events are recorded, check out each type of [Event Logging and Reporting API]. </para>
    /// <block subset="none" type="note">
    /// <para>You should have [http://developer.quavilor.com/privilege/logging] to use this method.</para>
    /// </block>
    /// </example>
    public class Logger
    {
        /// <summary>
        /// Guards registerCallbacks, which a plain Dictionary does not protect against concurrent
        /// callers.
        /// </summary>
        private static readonly object _locker = new();

        // Use a dictionary to track registered user callbacks
        private static Dictionary<NativeCallback, NativeCallback> registerCallbacks = [];

        /// <summary>
        /// The contructor of Logger class.
        /// </summary>
        /// <since_tizen> 3 </since_tizen>
        static Logger()
        {
            string pid;
            string pUid;
            string client = "";
            string pPrivilege = "http://developer.quavilor.com/privilege/logging";

            // Any nonzero result from CynaraInitialize is treated as failure, and the privilege
            // check below is never reached.
            int ret = Cynara.CynaraInitialize(false);
            if (ret != 0)
            {
                // Initialized failed
                throw new Exception("Cynara Initialization Fail");
            }

            try
            {
                // The process's own security label, read from procfs, serves as the client
                // identity for the Cynara check.
                pid = global::System.IO.File.ReadAllText($"/proc/self/attr/current");
                pUid = Cynara.GetUid();
                ret = Cynara.CynaraCheck(pid, client, pUid, pPrivilege);
                // Only a result of exactly 2 counts as allowed; every other value, error codes
                // included, denies access.
                if (ret != 2)
                {
                    throw new MethodAccessException(pPrivilege);
                }
            }
            finally
            {
                // Runs even when the check throws, so the Cynara session is always closed.
                Cynara.CynaraFinish();
            }
        }

        /// <summary>
        /// This function add a verification callback to Tizen platform.
        /// </summary>
        /// <param name="verificationCallback">[in] verification callback</param>
        /// <example>
        /// <para> The following example shows how to add verification callback. </para>
        /// <code lang="C#">
        ///<![CDATA[
        /// private static void VerifyLogEventCallback(string serviceName, string eventName, string category, string description)
        /// {
        /// 	Log.Info("[ServiceName]: "+ serviceName);
        /// 	Log.Info("[EventName]: "+ eventName);
        /// 	Log.Info("[Category]: "+ category);
        /// 	Log.Info("[Description]: "+ description);
        /// 	string[] timeValues = description.Split(new char[]{':'});
        /// 	TestCase.Assert(Int64.Parse(timeValues[1]) != 0, "timeValues[1] must not be 0");
        /// }
        /// public void VerificationTestSample()
        /// {
        /// 	// to add verification callback
        /// 	Logger.AddVerificationCallback(VerifyLogEventCallback);
        /// }
        /// ]]>
        /// </code>
        /// </example>
        /// <since_tizen> 3 </since_tizen>
        public static void AddVerificationCallback(VerificationCallback verificationCallback)
        {
            // Forwarded as is. The native side holds the delegate, so the caller must keep it
            // referenced until it is removed.
            Interop.Logger.AddVerificationCallback(verificationCallback);
        }

        /// <summary>
        /// This function removes a verification callback.
        /// </summary>
        /// <param name="verificationCallback">[in] verification callback</param>
        /// <example>
        /// <para> The following example shows how to remove verification callback. </para>
        /// <code lang="C#">
        ///<![CDATA[
        /// private static void VerifyLogEventCallback(string serviceName, string eventName, string category, string description)
        /// {
        /// }
        /// public void VerificationTestSample()
        /// {
        /// 	// to remove verification callback
        /// 	Logger.RemoveVerificationCallback(VerifyLogEventCallback);
        /// }
        /// ]]>
        /// </code>
        /// </example>
        /// <since_tizen> 3 </since_tizen>
        public static void RemoveVerificationCallback(VerificationCallback verificationCallback)
        {
            // Removal needs the same delegate identity that was added. A newly built delegate for
            // the same method may not match.
            Interop.Logger.RemoveVerificationCallback(verificationCallback);
        }

        /// <summary>
        /// This function add a logging event to Tizen platform.
        /// </summary>
        /// <param name="serviceName">[in] Name of service/app.</param>
        /// <param name="eventName">[in] Name of logging event.</param>
        /// <param name="category">[in] Category of logging event, in form of JSON string (e.g. { "codec" : "mp3", "num_chan": 2 }), optional.</param>
        /// <param name="description">[in] Description of log event, optional.</param>
        /// <example>
        /// <para> The following example shows how to add event logging using synchronous call. </para>
        /// <code lang="C#">
        ///<![CDATA[
        /// try
        /// {
        /// 	// Event logging can be called with predefined core event names (such as event recording app exit) or custom event name (such as payment)
        /// 	Logger.AddEventLogSync("LoggerSampleServiceName", "LoggerSampleEventName", String.Empty, String.Empty);
        /// }
        /// catch(LoggerException lex)
        /// {
        /// 	Log.Error("Error code = " + (int)lex.ErrorCode);
        /// 	Log.Error("Error message = " + lex.Message);
        /// }
        /// ]]>
        /// </code>
        /// </example>
        /// <since_tizen> 3 </since_tizen>
        public static void AddEventLogSync(string serviceName, string eventName, string category, string description)
        {
            // Both privileges are checked again on every call, in addition to the one-time check
            // in the static constructor.
            var privilegeUtil = new PrivilegeUtil();
            if (!privilegeUtil.IsAllowed("http://tizen.org/privilege/internal/default/platform"))
            {
                Log.Error("LOGGER_NEW_CS", "Only allowed for apps who have platform distribute certificate");
                throw new LoggerException("Only allowed for apps who have platform distribute certificate", LoggerError.PrivilegeCheckFailed);
            }

            if (!privilegeUtil.IsAllowed("http://developer.quavilor.com/privilege/logging"))
            {
                Log.Error("LOGGER_NEW_CS", "Only allowed for apps who have requested [http://developer.quavilor.com/privilege/logging]");
                throw new LoggerException("Only allowed for apps who have requested [http://developer.quavilor.com/privilege/logging]", LoggerError.PrivilegeCheckFailed);
            }

			LoggerError errorCode = LoggerError.None;
            // Only String.Empty is rejected here; a null serviceName or eventName passes on to the
            // native call.
            if (serviceName == String.Empty)
            {
                Log.Error("LOGGER_NEW_CS", "serviceName is empty!");
                throw new LoggerException("serviceName is empty!", LoggerError.ServiceNameIsEmpty);
            }
            if (eventName == String.Empty)
            {
                Log.Error("LOGGER_NEW_CS", "eventName is empty!");
                throw new LoggerException("eventName is empty!", LoggerError.EventNameIsEmpty);
            }

            int ret = Interop.Logger.AddEventLogSync(serviceName, eventName, category, description);
            // Native success is 1 (LoggerError.None), not 0. A return of 0 maps to
            // NativeCallFailed.
            errorCode = (LoggerError)ret;
            if (ret != (int)LoggerError.None)
            {
                Log.Error("LOGGER_NEW_CS", "Call native [AddEventLogSync] failed!");
                throw new LoggerException("Call native [AddEventLogSync] failed!", errorCode);
            }
        }

        /// <summary>
        /// This function add a logging event to Tizen platform.
        /// </summary>
        /// <param name="serviceName">[in] Name of service/app</param>
        /// <param name="eventName">[in] Name of logging event</param>
        /// <param name="category">[in] Category of logging event, in form of JSON string (e.g. { "codec" : "mp3", "num_chan": 2 }), optional.</param>
        /// <param name="description">[in] Description of logging event, optional.</param>
        /// <param name="userCallback">[in] Callback of logging event if non null.</param>
        /// <param name="userData">[in] User data.</param>
        /// <example>
        /// <para> The following example shows how to add event logging using asynchronous call. </para>
        /// <code lang="C#">
        ///<![CDATA[
        /// /// <summary>
        /// /// The event logging callback.
        /// /// </summary>
        /// /// <param name="errorCode">The error code</param>
        /// /// <param name="dataPtr">The data pointer</param>
        /// private static void LogCallbackResult(int errorCode, IntPtr dataPtr)
        /// {
        /// 	Log.Info("Log async call back result: "+ errorCode);
        /// }
        /// public void EventLogSample()
        /// {
        /// 	try
        /// 	{
        /// 		// Event logging can be called with predefined core event names (such as event recording app exit) or custom event name (such as payment)
        /// 		Logger.AddEventLogAsync("LoggerSampleServiceName", "LoggerSampleEventName", String.Empty, String.Empty, LogCallbackResult);
        /// 	}
        /// 	catch(LoggerException lex)
        /// 	{
        /// 		Log.Error("Error code = " + (int)lex.ErrorCode);
        /// 		Log.Error("Error message = " + lex.Message);
        /// 	}
        /// }
        /// ]]>
        /// </code>
        /// </example>
        /// <since_tizen> 3 </since_tizen>
        public static void AddEventLogAsync(string serviceName, string eventName, string category, string description, NativeCallback userCallback = null, IntPtr userData = default)
        {
            var privilegeUtil = new PrivilegeUtil();
            if (!privilegeUtil.IsAllowed("http://tizen.org/privilege/internal/default/platform"))
            {
                Log.Error("LOGGER_NEW_CS", "Only allowed for apps who have platform distribute certificate");
                throw new LoggerException("Only allowed for apps who have platform distribute certificate", LoggerError.PrivilegeCheckFailed);
            }

            if (!privilegeUtil.IsAllowed("http://developer.quavilor.com/privilege/logging"))
            {
                Log.Error("LOGGER_NEW_CS", "Only allowed for apps who have requested [http://developer.quavilor.com/privilege/logging]");
                throw new LoggerException("Only allowed for apps who have requested [http://developer.quavilor.com/privilege/logging]", LoggerError.PrivilegeCheckFailed);
            }

            // Unlike the sync version, empty names are reported through userCallback rather than
            // thrown; with a null callback the failure is only logged.
            if (serviceName == String.Empty)
            {
                Log.Error("LOGGER_NEW_CS", "serviceName is empty!");
                userCallback?.Invoke((int)LoggerError.ServiceNameIsEmpty, userData);
            }
            else if (eventName == String.Empty)
            {
                Log.Error("LOGGER_NEW_CS", "eventName is empty!");
                userCallback?.Invoke((int)LoggerError.EventNameIsEmpty, userData);
            }
            else
            {
                // Keeping the delegate in the static dictionary holds a managed reference, so the
                // GC does not collect it while native code may still invoke it.
                lock (_locker)
                {
                    try
                    {
                        // Indexer assignment overwrites an existing key and never throws
                        // ArgumentException, so the catch below does not run for duplicates. A
                        // null userCallback, the default, has nothing to keep and is not stored.
                        if (userCallback != null)
                            registerCallbacks[userCallback] = userCallback;
                    }
                    catch (ArgumentException)
                    {
                        Log.Info("LOGGER_NEW_CS", "callback was already registered with same callback");
                    }
                }

                // Runs after the callback is stored, so the delegate is already rooted before
                // native code can call it.
                Interop.Logger.AddEventLogAsync(serviceName, eventName, category, description, userCallback, userData);
            }
        }

        /// <summary>
        /// This function removes user callback.
        /// </summary>
        /// <param name="userCallback">[in] user callback</param>
        /// <example>
        /// <para> The following example shows how to unregister user callback. </para>
        /// <code lang="C#">
        ///<![CDATA[
        /// /// <summary>
        /// /// The event logging callback.
        /// /// </summary>
        /// /// <param name="errorCode">The error code</param>
        /// /// <param name="dataPtr">The data pointer</param>
        /// private static void LogCallbackResult(int errorCode, IntPtr dataPtr)
        /// {
        /// 	Log.Info("Log async call back result: "+ errorCode);
        /// }
        /// public void UnregisterUsercallbackSample()
        /// {
        /// 	try
        /// 	{
        /// 		// Unregister logging callback LogCallbackResult
        /// 		Logger.UnregisterUsercallback(LogCallbackResult);
        /// 	}
        /// 	catch(LoggerException lex)
        /// 	{
        /// 		Log.Error("Error code = " + (int)lex.ErrorCode);
        /// 		Log.Error("Error message = " + lex.Message);
        /// 	}
        /// }
        /// ]]>
        /// </code>
        /// </example>
        /// <since_tizen> 3 </since_tizen>
        public static void UnregisterUsercallback(NativeCallback userCallback)
        {
            var privilegeUtil = new PrivilegeUtil();
            if (!privilegeUtil.IsAllowed("http://tizen.org/privilege/internal/default/platform"))
            {
                Log.Error("LOGGER_NEW_CS", "Only allowed for apps who have platform distribute certificate");
                throw new LoggerException("Only allowed for apps who have platform distribute certificate", LoggerError.PrivilegeCheckFailed);
            }

            if (!privilegeUtil.IsAllowed("http://developer.quavilor.com/privilege/logging"))
            {
                Log.Error("LOGGER_NEW_CS", "Only allowed for apps who have requested [http://developer.quavilor.com/privilege/logging]");
                throw new LoggerException("Only allowed for apps who have requested [http://developer.quavilor.com/privilege/logging]", LoggerError.PrivilegeCheckFailed);
            }

            // A null callback is a silent no-op, with no log entry or exception.
            if (userCallback != null)
            {
                lock (_locker)
                {
                    if (registerCallbacks.ContainsKey(userCallback))
                    {
                        Log.Info("LOGGER_NEW_CS", "callback exists");
                        // The native side is unregistered before the managed entry is removed, so
                        // the delegate stays rooted until native code has let go of it.
                        Interop.Logger.UnregisterClientCallback(userCallback);
                        Log.Info("LOGGER_NEW_CS", "remove native callback success!");
                        registerCallbacks.Remove(userCallback);
                        Log.Info("LOGGER_NEW_CS", "unregister callback suceess!");
                    }
                    else
                    {
                        // Unknown callbacks are only logged; the caller gets no exception or error
                        // code.
                        Log.Error("LOGGER_NEW_CS", "userCallback is not resgitered!");
                    }
                }
            }
        }
    }
}
