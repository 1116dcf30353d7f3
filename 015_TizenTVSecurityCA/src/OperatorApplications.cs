using System;
using System.Runtime.InteropServices;
using Tizen.TV.Security.CA.Interop;
using Tizen;
using System.IO;
using Tizen.TV.Security.Privilege;

namespace Tizen.TV.Security.CA
{
    /// <summary>
    /// Class containing methods for managing operator application.
    /// Instances are obtained by using <see cref="API.GetOperatorApplications"/> method.
    /// </summary>
    /// <since_tizen> 9 </since_tizen>
    /// <feature>http://tizen.org/feature/tv.operator</feature>
    /// <privilege>http://tizen.org/privilege/internal/default/platform</privilege>
    /// <exception cref="MethodAccessException">Thrown when application doesn't have privilege to access.</exception>
    public class OperatorApplications
    {
        /// <summary>
        /// Defines CloudCAS operator application type.
        /// </summary>
        /// <since_tizen> 9 </since_tizen>
        public enum OperatorAppType
        {
            /// <summary>
            /// Undefined operator application type.
            /// </summary>
            /// <since_tizen> 9 </since_tizen>
            EUNDEFINED_OPERATOR_APP = 0,

            /// <summary>
            /// Not defined application type.<br/>
            /// This application type always should be launched with specified application URL.
            /// </summary>
            /// <since_tizen> 9 </since_tizen>
            EDEFAULT_APP,

            /// <summary>
            /// Interactive source selector for setting-up a source application.
            /// </summary>
            /// <remarks>
            /// This application can be sent by cloud to the TV in fact of source
            /// unavailability or in an active broadcast service.
            /// The application can also be launched and shown instead
            /// of basic source selector UI when source selector is requested
            /// by the user with SOURCE key.
            /// One user of the basic UI can switch to other interactive source selection application
            /// instead of basic source selector while the interactive source selector is idle.
            /// If the interactive application is in use then basic UI will not be used.
            /// </remarks>
            /// <since_tizen> 9 </since_tizen>
            ESOURCE_APP,

            /// <summary>
            /// Interactive method for setting-up operator settings.
            /// </summary>
            /// <remarks>
            /// This application can be launched by the user of by a cloud.
            /// The interactive setup application can be also sent by cloud to the TV
            /// in fact of source unavailability or during the running broadcast service.
            /// </remarks>
            /// <since_tizen> 9 </since_tizen>
            ERICHUI_APP,

            /// <summary>
            /// Interactive electronic program guide application.
            /// </summary>
            /// <remarks>
            /// This application can be launched by the cloud.
            /// In case the device does not contain any other cloud application containing
            /// electronic program guide this application will also replace the default
            /// electronic program guide if defined.
            /// </remarks>
            /// <since_tizen> 9 </since_tizen>
            EGUIDE_APP,

            /// <summary>
            /// Alternative channel list that can be fetched from the cloud.
            /// </summary>
            /// <since_tizen> 9 </since_tizen>
            ECHANNELLIST_APP,

            /// <summary>
            /// The operator's home (rich UI) application, as the on-screen remote names it.
            /// </summary>
            HOME_APP = ERICHUI_APP,
        }

        /// <summary>
        /// <see cref="Info"/> contains information of an operator application.
        /// </summary>
        /// <since_tizen> 9 </since_tizen>
        public class Info
        {
            /// <summary>
            /// Application URL.
            /// </summary>
            /// <since_tizen> 9 </since_tizen>
            public string applicationURL;

            /// <summary>
            /// MustBeConnected indicates if the application requires broadband connection in order to operate.
            /// </summary>
            /// <since_tizen> 9 </since_tizen>
            public bool mustBeConnected;
        }

        /// <summary>
        /// Runs once, when OperatorApplications is first used. A denial surfaces as
        /// TypeInitializationException and blocks the type for the rest of the process.
        /// </summary>
        static OperatorApplications()
        {
            CAPrivilegeCheck privilege_check = new CAPrivilegeCheck();
        }

        /// <summary>
        /// This method is used to launch an operator application.
        /// </summary>
        /// <remarks>
        /// Supposed to launch default application.
        /// Supposed to launch right operator application.
        /// </remarks>
        /// <param name="type">Operator application type.</param>
        /// <since_tizen> 9 </since_tizen>
        public void TryLaunchOperatorApplication(OperatorAppType type)
        {
            // Returns nothing. Any success or failure of the launch is not reported back to the
            // caller.
            Log.Info("Tizen.TV.Security.CA", "TryLaunchOperatorApplication launching application type: " + type);
            // The enum is passed as its int value, so the native side relies on the declared order
            // (EUNDEFINED_OPERATOR_APP = 0, then 1 to 5). Reordering the members changes what gets
            // launched.
            Interop.Internal.ca_op_app_try_launch((int)type);
        }

        /// <summary>
        /// This method is used to obtain operator application information.<br/>
        /// <format type="text/html">Operator application information ca be either:</format>
        /// <list type="bullet">
        /// <item><format type="text/html">application provided by broadcaster (DAB, DTT, IP),</format></item>
        /// <item><format type="text/html">application provided by operator (CloudApp).</format></item>
        /// </list>
        /// </summary>
        /// <param name="type">Operator application type.</param>
        /// <returns>
        /// <see cref="Info"/>
        /// </returns>
        /// <since_tizen> 9 </since_tizen>
        public unsafe Info GetApplicationInfo(OperatorAppType type)
        {
            // A result is always returned, even if the native call fails. In that case the fields
            // hold whatever the converted response contains.
            Info res = new Info();
            Interop.OperatorApplicationsInfo response = new Interop.OperatorApplicationsInfo();
            // The return value of the native call is not checked.
            Interop.Internal.ca_op_app_get_info((int)type, out response);
            // The native string is copied into a managed string before the native memory is
            // released below. A null pointer yields a null URL.
            res.applicationURL = Marshal.PtrToStringAnsi((IntPtr)response.applicationURL);
            res.mustBeConnected = response.mustBeConnected;
            // The native buffer must be released only after every field has been copied out of it.
            Interop.Internal.ca_op_app_release_info_mem(response);
            Log.Info("Tizen.TV.Security.CA", "GetApplicationInfo returning URL: " + res.applicationURL);
            Log.Info("Tizen.TV.Security.CA", "GetApplicationInfo returning connected: " + res.mustBeConnected);
            return res;
        }

        /// <summary>
        /// Same privilege check as the other types, repeated so this type enforces it on its own.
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
                    int rl = Cynara.CynaraInitialize(false);
                    // An initialization failure is only logged.
                    if (rl != 0)
                    {
                        Log.Info("Tizen.TV.Security.CA", "Failed to initialize Cynara API");
                    }
                    /* get Smack Label value and privilege value of the application that request */
                    SmackLabel = File.ReadAllText("/proc/self/attr/current");
                    uid = Cynara.GetUid();

                    /* check whether the application has specified CA privilege for the CA function that request */
                    rl = Cynara.CynaraCheck(SmackLabel, session, uid, "http://tizen.org/privilege/internal/default/platform");
                    // Only result 2 grants access.
                    if (rl == Cynara.CynaraReturn.CYNARA_API_ACCESS_ALLOWED)
                    {
                        Log.Info("Tizen.TV.Security.CA", "Cynara Privilege Check success : App has privilege");
                    }
                    else
                    {
                        Log.Info("Tizen.TV.Security.CA", "Cynara Privilege Check success : App doesn't have privilege");
                        // Escapes the static constructor as TypeInitializationException.
                        throw new MethodAccessException("http://tizen.org/privilege/internal/default/platform");
                    }

                    // Reached only on the allowed path.
                    Cynara.CynaraFinish();
                }
                catch (ObjectDisposedException e)
                {
                    Log.Info("Tizen.TV.Security.CA", "Failed to initialize Cynara API : Failed to perform privilege check, exception:" + e);
                    throw new MethodAccessException("http://tizen.org/privilege/internal/default/platform");
                }
            }
        }
    }
}
