/*
 * Static entry points for the playback modes: last mode, direct, internal, local, network and USB.
 * Every one only logs the same informational message under LogTag and returns, ignoring its
 * argument. The class holds no state.
 */
using System.Xml.Serialization;
using System.Collections.Generic;

namespace Tizen.TV.Service.Magicinfo.MiAgentInterface
{
    public class MIAGENTINTERFACE
    {
        public static string LogTag = "mi-agent-interface-cs";

        public MIAGENTINTERFACE()
        {

        }

        ~MIAGENTINTERFACE()
        {
        }

        public static void PlayLastMode(int nMode)
        {
            Log.Info(LogTag, "Not Supported API");
        }

        /// <summary>
        /// listFileContent is passed by ref but is never read or reassigned, so the caller's list
        /// comes back as it was passed.
        /// </summary>
        public static void StartDirectPlay(ref List<FileContent> listFileContent)
        {
            Log.Info(LogTag, "Not Supported API");
        }

        public static void StartInternalPlay()
        {
            Log.Info(LogTag, "Not Supported API");
        }

        public static void StartLocalPlay(eLocalModePath eMode)
        {
            Log.Info(LogTag, "Not Supported API");
        }
        public static void StartNetworkPlay()
        {
            Log.Info(LogTag, "Not Supported API");
        }
        public static void StartUSBPlay()
        {
            Log.Info(LogTag, "Not Supported API");
        }
    }
}
