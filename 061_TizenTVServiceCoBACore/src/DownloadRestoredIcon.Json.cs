using System.Text.Json;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.CoBA.Core
{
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
}
