using System;
using System.Collections.Generic;
using Tizen.TV.Security.CA.Interop;
using Tizen;
using System.IO;

namespace Tizen.TV.Security.CA
{
    /// <summary>
    /// API is a wrapper around the C++ APIs avaialble @ tizen.org\native\capi
    /// <see cref="http://tizen.org/privilege/internal/default/platform"/>
    /// </summary>
    /// <since_tizen> 9 </since_tizen>

    public static class API
    {
        /// <summary>
        /// Each accessor builds its instance lazily under instances_sync, so at most one General,
        /// OperatorProfile and OperatorApplications exists per process.
        /// </summary>
        static private General general_instance = null;
        static private OperatorProfile op_instance = null;
        static private OperatorApplications oa_instance = null;
        /// <summary>
        /// Keyed by the delegate itself. Delegate equality compares target and method, so two
        /// separately created delegates for the same method on the same object map to one
        /// subscriber.
        /// </summary>
        static private Dictionary<SignalSubscriber.SignalCallback, SignalSubscriber> sig_instances = new Dictionary<SignalSubscriber.SignalCallback, SignalSubscriber>();
        static private object instances_sync = new object();

        /// <summary>
        /// Runs once, before the first use of API. A MethodAccessException thrown here reaches
        /// callers wrapped in TypeInitializationException, and API stays unusable for the rest of
        /// the process.
        /// </summary>
        static API()
        {
            CAPrivilegeCheck privilege_check = new CAPrivilegeCheck();
        }

        /// <summary>
        /// This method is used to initialize General interface functionality of this API.
        /// </summary>
        /// <returns>General interface object.</returns>
        /// <since_tizen> 9 </since_tizen>
        /// <feature>http://tizen.org/feature/tv.operator</feature>
        /// <privilege>http://tizen.org/privilege/internal/default/platform</privilege>
        /// <exception cref="MethodAccessException">Thrown when application doesn't have privilege to access.</exception>
        static public General GetGeneral()
        {
            // The lock keeps two threads from each creating an instance when both see null at
            // once. Creating General also runs General's own static privilege check.
            lock(instances_sync)
            {
                if (general_instance == null)
                {
                    general_instance = new General();
                    Log.Info("Tizen.TV.Security.CA", "General instance obtained");
                }
            }
            // Read outside the lock. This is only reached after the field has been set inside it,
            // and the field is never reset.
            return general_instance;
        }

        /// <summary>
        /// This method is used to initialize OperatorProfile interface functionality of this API.
        /// </summary>
        /// <returns>OperatorProfile interface object.</returns>
        /// <since_tizen> 9 </since_tizen>
        /// <feature>http://tizen.org/feature/tv.operator</feature>
        /// <privilege>http://tizen.org/privilege/internal/default/platform</privilege>
        /// <exception cref="MethodAccessException">Thrown when application doesn't have privilege to access.</exception>
        static public OperatorProfile GetOperatorProfile()
        {
            // Same pattern as GetGeneral. The first creation runs OperatorProfile's static
            // privilege check.
            lock (instances_sync)
            {
                if (op_instance == null)
                {
                    op_instance = new OperatorProfile();
                    Log.Info("Tizen.TV.Security.CA", "Operator Profile instance obtained");
                }
            }
            return op_instance;
        }

        /// <summary>
        /// This method is used to initialize OperatorApplications interface functionality of this API.
        /// </summary>
        /// <returns>OperatorApplications interface object.</returns>
        /// <since_tizen> 9 </since_tizen>
        /// <feature>http://tizen.org/feature/tv.operator</feature>
        /// <privilege>http://tizen.org/privilege/internal/default/platform</privilege>
        /// <exception cref="MethodAccessException">Thrown when application doesn't have privilege to access.</exception>
        static public OperatorApplications GetOperatorApplications()
        {
            // Same pattern as GetGeneral. The first creation runs OperatorApplications' static
            // privilege check.
            lock (instances_sync)
            {
                if (oa_instance == null)
                {
                    oa_instance = new OperatorApplications();
                    Log.Info("Tizen.TV.Security.CA", "Operator Applications instance obtained");
                }
            }
            return oa_instance;
        }

        /// <summary>
        /// This method is used to initialize a Signal Subscriber for receiving and handling signals.
        /// </summary>
        /// <remarks>
        /// For a single callback instance there will be only one <see cref="SignalSubscriber"/> instance created,
        /// eg trying to create multiple signal subscribers with a same callback instance will return previously created subscriber.
        /// </remarks>
        /// <returns>Signal Subscriber.</returns>
        /// <since_tizen> 9 </since_tizen>
        /// <feature>http://tizen.org/feature/tv.operator</feature>
        /// <privilege>http://tizen.org/privilege/internal/default/platform</privilege>
        /// <exception cref="MethodAccessException">Thrown when application doesn't have privilege to access.</exception>
        static public SignalSubscriber GetSignalSubscriber(SignalSubscriber.SignalCallback callback)
        {
            // A null callback makes the dictionary throw ArgumentNullException.
            SignalSubscriber subscriber = null;
            lock(instances_sync)
            {
                // A repeated call with an equal callback skips creation and returns the existing
                // subscriber instead of registering a second one.
                if(!sig_instances.ContainsKey (callback))
                {
                    sig_instances.Add(callback, new SignalSubscriber(callback));
                    Log.Info("Tizen.TV.Security.CA", "Signal Subscriber callback added");
                }
                // Looked up again inside the lock, so a concurrent release cannot remove the entry
                // between Add and the lookup.
                subscriber = sig_instances[callback];
            }
            return subscriber;
        }

        /// <summary>
        /// This method is used to Cleanup signal subscriber.
        /// </summary>
        /// <remarks>
        /// This method must be called to get rid of signal subscriber previously initialized by <see cref="GetSignalSubscriber"/>
        /// </remarks>
        /// <param name="callback">This is a subscriber callback registered as a argument to method <see cref="GetSignalSubscriber"/>.</param>
        /// <returns>Returns true on success, false on failure.</returns>
        /// <since_tizen> 9 </since_tizen>
        /// <feature>http://tizen.org/feature/tv.operator</feature>
        /// <privilege>http://tizen.org/privilege/internal/default/platform</privilege>
        static public bool ReleaseSignalSubscriber(SignalSubscriber.SignalCallback callback)
        {
            bool ret = false;
            lock (instances_sync)
            {
                // A callback that was never registered, or was already released, leaves the
                // dictionary untouched and returns false.
                if(sig_instances.ContainsKey(callback))
                {
                    // The subscriber is disposed before its entry is removed, so every disposed
                    // subscriber is also unreachable through GetSignalSubscriber.
                    sig_instances[callback].Dispose();
                    sig_instances.Remove(callback);
                    ret = true;
                    Log.Info("Tizen.TV.Security.CA", "Signal Subscriber removed");
                }
            }
            return ret;
        }

        /// <summary>
        /// Runs the platform privilege check through Cynara. It is constructed only from static
        /// constructors, so the check happens once per type.
        /// </summary>
        internal class CAPrivilegeCheck
        {
            public CAPrivilegeCheck()
            {
                string SmackLabel = "";
                string uid = "";
                string session = "";
                try
                {
					/* initialize cynara */
                    int rl = Tizen.TV.Security.Privilege.Cynara.CynaraInitialize(false);
                    // A failed initialization is only logged. The check below still runs and
                    // decides the outcome.
                    if (rl != 0)
                    {
                        Log.Info("Tizen.TV.Security.CA", "Failed to initialize Cynara API");
                    }
					/* get Smack Label value and privilege value of the application that request */
                    SmackLabel = File.ReadAllText("/proc/self/attr/current");
                    uid = Tizen.TV.Security.Privilege.Cynara.GetUid();

                    /* check whether the application has specified CA privilege for the CA function that request */
                    rl = Tizen.TV.Security.Privilege.Cynara.CynaraCheck(SmackLabel, session, uid, "http://tizen.org/privilege/internal/default/platform");
                    // This code treats only result 2 as "allowed". Any other result, including
                    // errors, denies access.
                    if (rl == Tizen.TV.Security.Privilege.Cynara.CynaraReturn.CYNARA_API_ACCESS_ALLOWED)
                    {
                        Log.Info("Tizen.TV.Security.CA", "Cynara Privilege Check success : App has privilege");
                    }
                    else
                    {
                        Log.Info("Tizen.TV.Security.CA", "Cynara Privilege Check success : App doesn't have privilege");
                        // Thrown inside the try but not caught below, because only
                        // ObjectDisposedException is handled.
                        throw new MethodAccessException("http://tizen.org/privilege/internal/default/platform");
                    }

                    // Reached only when access is allowed. A denial throws before this line.
                    Tizen.TV.Security.Privilege.Cynara.CynaraFinish();
                }
                catch(ObjectDisposedException e)
                {
                    Log.Info("Tizen.TV.Security.CA", "Failed to initialize Cynara API : Failed to perform privilege check, exception:" + e);
                    throw new MethodAccessException("http://tizen.org/privilege/internal/default/platform");
                }
            }
        }
    }
}
