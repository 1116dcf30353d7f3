/*
 * A static wrapper around PISAClient. LoadWebsocketSO stores the app name that init later hands to
 * PISAClient.init, so it must run first or an empty name is used. SetScheduler and SetCallback
 * forward directly to PISAClient. The init method starts the connection on a thread-pool task.
 */
using System.Net.WebSockets;
using System.Threading;
using System.Threading.Tasks;
using LitJson;
using yoyopackage;
using Tizen.TV.Service.Pisa.IPC;

namespace Tizen.TV.Service.Flux.SAF
{
    public class SAFAPIWebsocketConnection
    {
        private static string strAppName = "";
        public delegate string ReceiveDelegate(JsonData InValue);
        public static void LoadWebsocketSO(string AppName)
        {
            strAppName = AppName;
            SAFLogger.D("Appname : " + strAppName);
        }
        public static void SetScheduler(TaskScheduler Scheduler, Thread UIThread)
        {
            SAFLogger.D("SetScheduler IN ");

            PISAClient.SetScheduler(Scheduler, UIThread);

            SAFLogger.D("SetScheduler OUT");
        }
        public static void SetCallback(string CallbackName, ReceiveDelegate CbFunc)
        {
            SAFLogger.D("SetCallback IN");

            PISAClient.SetCallback(CallbackName, CbFunc);

            SAFLogger.D("SetCallback OUT");
        }

        /// <summary>
        /// Returns before the connection attempt finishes, because the work runs inside Task.Run
        /// and the task is not awaited.
        /// </summary>
        public static void init(int retryPeriod=500)
        {
            SAFLogger.D("init IN");

            Task.Run(() =>
            {
                SAFLogger.D("Connect to Dseal by pisa start");
                PISAClient.init(strAppName,3000);
            });


            SAFLogger.D("init OUT");
        }
    }
}
