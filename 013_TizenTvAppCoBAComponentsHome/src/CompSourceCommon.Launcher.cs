using System;
using System.Collections.Generic;
using System.Text.Json;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;

namespace Tizen.Tv.App.CoBA.Components.Home
{
    public static partial class CompSourceCommon
    {
        /// <summary>
        /// Reads one launcher setting (its component ids, as a JSON array or comma separated) into the launcher
        /// list of that key: the instance ids of the source tiles in it, so a source that a launcher holds
        /// counts as placed. Caller holds applistLock and has made the key's list.
        /// </summary>
        private static void ParseVconf(string key, string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return;
            }

            IEnumerable<string> ids;
            string trimmed = value.Trim();
            if (trimmed.StartsWith("["))
            {
                try
                {
                    ids = JsonSerializer.Deserialize<List<string>>(trimmed) ?? new List<string>();
                }
                catch (Exception e)
                {
                    FSLogger.ErrorC("[%s1] parse error - %s2", key, e.Message);
                    return;
                }
            }
            else
            {
                ids = trimmed.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            }

            foreach (string id in ids)
            {
                string sourceID = CompSourceIDFromExtID(id.Trim());
                if (sourceID == null)
                {
                    continue;
                }
                Component.SeperateComponentID(sourceID, out string _, out string instanceID);
                if (!string.IsNullOrEmpty(instanceID) && !LauncherSourceLists[key].Contains(instanceID))
                {
                    LauncherSourceLists[key].Add(instanceID);
                }
            }
        }
    }
}
