using System;
using System.Collections.Generic;
using System.Text.Json;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.CoBA.Core
{
    /// <summary>Low-memory levels as the LOW_MEMORY config key carries them (PreviewManagerDBCache).</summary>
    internal enum MemoryLevel
    {
        CRITICAL = 2,
        FOREGROUND_KILL = 3,
    }

    internal partial class DownloadRestoredIcon
    {
        /// <summary>
        /// Reads the restore reply {"rsp":{"apps":[{"appId", "icon"}...]}}: each app is recorded,
        /// then the icons are downloaded and the tiles the server did not return are removed.
        /// False when the reply has another shape.
        /// </summary>
        private bool ParseJson(string json)
        {
            JsonElement apps;
            try
            {
                using (JsonDocument doc = JsonDocument.Parse(json))
                {
                    if (doc.RootElement.ValueKind != JsonValueKind.Object || !doc.RootElement.TryGetProperty("rsp", out JsonElement rsp) ||
                        rsp.ValueKind != JsonValueKind.Object || !rsp.TryGetProperty("apps", out apps) || apps.ValueKind != JsonValueKind.Array)
                    {
                        FSLogger.DebugC("The JSON is different.");
                        return false;
                    }
                    apps = apps.Clone();
                }
            }
            catch (JsonException e)
            {
                FSLogger.DebugC("JsonException : %s1", e.Message);
                return false;
            }

            foreach (JsonElement app in apps.EnumerateArray())
            {
                ProcessApps(app.GetRawText());
            }
            DownloadIcon();
            RemoveInvalidComponent();
            return true;
        }
    }

    public partial class LauncherVconfManager
    {
        /// <summary>
        /// The launcher's app list changed: every watched key is read again, and listeners hear
        /// the keys whose value changed.
        /// </summary>
        public void UpdateLauncherVconf()
        {
            lock (autolock)
            {
                foreach (string key in new List<string>(vconfValue.Keys))
                {
                    FSConfigAdapter.GetInstance().GetConfigStr(key, out string value);
                    if (vconfValue[key] != value)
                    {
                        vconfValue[key] = value;
                        NotifyVconfChanged(key, value);
                    }
                }
            }
        }
    }
}

namespace Tizen.TV.Service.CoBA.Core.Util
{
    /// <summary>The SUPPORT_USE_MODE value of business (shop, hotel) use (Message).</summary>
    internal enum AppMode
    {
        BIZ = 1,
    }

    /// <summary>Tells an app-control operation from an application id (AppLauncher).</summary>
    public static class AppOperation
    {
        private const string OperationPrefix = "http://tizen.org/appcontrol/operation/";

        public static bool IsValidOperation(string name)
        {
            return name != null && name.StartsWith(OperationPrefix, StringComparison.Ordinal) && name.Length > OperationPrefix.Length;
        }
    }
}

namespace Tizen.TV.Service.CoBA.Core.Manager
{
    public sealed partial class MbrManager
    {
        /// <summary>The MBR service's activity callback: the change is handed to the event thread.</summary>
        private void OnMbrStateChanged(Tizen.TV.System.Mbr.ActivityModifyType modifyType, string source, string oldSource, IntPtr userData)
        {
            Common.FSLogger.DebugC("MBR activity %s1 [%s2 <- %s3]", Common.FSLogger.GetEnumName(modifyType), source, oldSource);
            Common.FSEventManager.Send<Common.FSEventManager.Object>(NotifyMbrStateChanged,
                new Common.FSEventManager.Object(null, modifyType, source, oldSource), Common.FSEventManager.Priority.HIGH);
        }
    }

    public sealed partial class SourceManager
    {
        /// <summary>Asks every current-source monitor to check again (they listen on this custom key).</summary>
        private void DispatchCurrentSourceChangedEvent()
        {
            Singleton<Vdb>.GetInstance().SetCustomKey("refresh_CurrentSourceMonitor", "refresh");
        }
    }
}
