using System.IO;
using Tizen.Applications;

namespace Com.Quavilor.TV.NotificationServiceApp
{
    /// <summary>
    /// The payloads of the app control "test=&lt;data&gt;": data names a test message shipped in the app's
    /// res/test/&lt;data&gt;.json, or is itself a payload (JSON).
    /// </summary>
    internal static class MessageTester
    {
        public static string GetTestMessage(string data)
        {
            string file = Path.Combine(Application.Current.DirectoryInfo.Resource, "test", data + ".json");
            if (File.Exists(file))
            {
                ComUtil.LOGI("test message: " + file);
                return File.ReadAllText(file);
            }
            return data;
        }
    }
}
