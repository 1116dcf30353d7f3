using System;
using System.Runtime.InteropServices;
using Tizen.TV.Security.CA.Interop;
using Tizen;
using System.IO;
using Tizen.TV.Security.CA.Interop;
using Tizen.TV.Security.Privilege;

namespace Tizen.TV.Security.CA
{
    /// <summary>
    /// Class containing methods for general-purpose functionality.
    /// Instances are obtained by using <see cref="API.GetGeneral"/> method.
    /// </summary>
    /// <since_tizen> 9 </since_tizen>
    /// <feature>http://tizen.org/feature/tv.operator</feature>
    /// <privilege>http://tizen.org/privilege/internal/default/platform</privilege>
    /// <exception cref="MethodAccessException">Thrown when application doesn't have privilege to access.</exception>
    public class General
    {
        /// <summary>
        /// Runs once, when General is first used. A denial surfaces as TypeInitializationException,
        /// and General cannot be used again in this process.
        /// </summary>
        static General()
        {
            CAPrivilegeCheck privilege_check = new CAPrivilegeCheck();
        }

        /// <summary>
        /// This method is used to send an ask release request.
        /// </summary>
        /// <remarks>
        /// The ask release request can be sent to the NDS by method <see cref="SendAskRelease"/> anytime during device live viewing.
        /// Receiver responses to ASK RELEASE message only in case there is a message in queue 
        /// directed to current application or native UI application. The following callbacks are received:</format>
        /// <list type="bullet">
        /// <item> <format type="text/html"><b><see cref="SignalSubscriber.SignalCallback.SignalReceiveApplicationMessageShort"/></b> - informs about short message status messages </format></item>
        /// <item> <format type="text/html"><b><see cref="SignalSubscriber.SignalCallback.SignalReceiveApplicationMessageLong"/></b> with long status message</format></item>
        /// <item> <format type="text/html">or with additional URL to full status message</format></item>
        /// </list>
        /// <format type="text/html">The following messages are supported:</format>
        /// <list type="bullet">
        /// <item>Satellite signal status message</item>
        /// <item>Terrestrial signal status message</item>
        /// <item>Cable signal status message</item>
        /// <item>IPTV signal status message</item>
        /// </list>
        /// <format type="text/html">In case there is no message in queue then no Receive Message event is fired.</format>
        /// <format type="text/html">In that case the URL can be provided to the message and <b>Go to PC</b> key appears.</format>
        /// </remarks>
        /// <returns>Returns true on success, false on failure.</returns>
        /// <since_tizen> 9 </since_tizen>
        public bool SendAskRelease()
        {
            // The result comes straight from native code. True means the request was sent; whether
            // a message arrives later depends on the queue and is reported through
            // SignalSubscriber callbacks.
            bool rl = Tizen.TV.Security.CA.Interop.Internal.ca_general_send_ask_release();
            Log.Info("Tizen.TV.Security.CA", "SendAskRelease returning: " + rl);
            return rl;
        }

        /// <summary>
        /// Same check as API.CAPrivilegeCheck, repeated so General enforces it even when reached
        /// without going through API.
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
                    // An initialization failure is only logged, and the check still runs.
                    if (rl != 0)
                    {
                        Log.Info("Tizen.TV.Security.CA", "Failed to initialize Cynara API");
                    }
                    /* get Smack Label value and privilege value of the application that request */
                    SmackLabel = File.ReadAllText("/proc/self/attr/current");
                    uid = Tizen.TV.Security.Privilege.Cynara.GetUid();

                    /* check whether the application has specified CA privilege for the CA function that request */
                    rl = Tizen.TV.Security.Privilege.Cynara.CynaraCheck(SmackLabel, session, uid, "http://tizen.org/privilege/internal/default/platform");
                    // Only result 2 grants access. Every other value throws.
                    if (rl == Tizen.TV.Security.Privilege.Cynara.CynaraReturn.CYNARA_API_ACCESS_ALLOWED)
                    {
                        Log.Info("Tizen.TV.Security.CA", "Cynara Privilege Check success : App has privilege");
                    }
                    else
                    {
                        Log.Info("Tizen.TV.Security.CA", "Cynara Privilege Check success : App doesn't have privilege");
                        // Not caught by the handler below, so it escapes the static constructor.
                        throw new MethodAccessException("http://tizen.org/privilege/internal/default/platform");
                    }

                    // Reached only on the allowed path.
                    Tizen.TV.Security.Privilege.Cynara.CynaraFinish();
                }
                catch (ObjectDisposedException e)
                {
                    Log.Info("Tizen.TV.Security.CA", "Failed to initialize Cynara API : Failed to perform privilege check, exception:" + e);
                    throw new MethodAccessException("http://tizen.org/privilege/internal/default/platform", e);
                }
            }
        }
    }
}
