using System;
using System.Collections.Generic;
using System.Text.Json;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;

namespace Tizen.Tv.App.CoBA.Components.Home
{
    partial class LauncherList
    {
        /// <summary>The launcher key of the media category when none is registered with the launcher vconf manager.</summary>
        private const string DEFAULT_LAUNCHER_VCONF = "db/eden/launcher/list";

        /// <summary>
        /// The launcher list as the platform keeps it: the ids in the media category's launcher key(s) (a JSON
        /// array of ids or a comma-separated list), in order, each once. Throws on a value that is not valid JSON.
        /// </summary>
        private List<string> GetCurrentListFromLauncherVconf()
        {
            List<string> keys = Singleton<LauncherVconfManager>.GetInstance().GetLauncherVconf(CompMediaCategory.CLASS_ID);
            if (keys.Count == 0)
            {
                keys.Add(DEFAULT_LAUNCHER_VCONF);
            }

            var list = new List<string>();
            foreach (string key in keys)
            {
                FSConfigAdapter.GetInstance().GetConfigStr(key, out string value);
                if (string.IsNullOrWhiteSpace(value))
                {
                    continue;
                }
                string trimmed = value.Trim();
                IEnumerable<string> ids = trimmed.StartsWith("[")
                    ? JsonSerializer.Deserialize<List<string>>(trimmed) ?? new List<string>()
                    : trimmed.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                foreach (string id in ids)
                {
                    string one = id.Trim();
                    if (one.Length > 0 && !list.Contains(one))
                    {
                        list.Add(one);
                    }
                }
            }
            return list;
        }
    }
}
