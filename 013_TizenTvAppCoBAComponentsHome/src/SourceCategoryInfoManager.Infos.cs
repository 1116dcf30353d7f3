using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;

namespace Tizen.Tv.App.CoBA.Components.Home
{
    internal partial class SourceCategoryInfoManager
    {
        /// <summary>
        /// Rebuilds the category table from the home source category setting (the value given, or the stored
        /// one when null): {"category_infos": {"&lt;types, comma separated&gt;": {CategoryName, ProcessName,
        /// MenuSID, LauncherVconf}}}, as Core's LauncherVconfManager writes it. Each type maps to its category;
        /// the launcher keys are the categories' launcher settings. Then the launcher lists are read again and
        /// the subscribers are told.
        /// </summary>
        private void UpdateCategoryInfos(string changedValue)
        {
            string value = changedValue;
            if (value == null)
            {
                FSConfigAdapter.GetInstance().GetConfigStr(FSConfigAdapter.StrKey.HOME_SOURCE_CATEGORY_INFO, out value);
            }

            var infos = new Dictionary<string, LauncherVconfManager.CategoryInfo>();
            if (!string.IsNullOrEmpty(value))
            {
                try
                {
                    using (JsonDocument doc = JsonDocument.Parse(value))
                    {
                        if (doc.RootElement.TryGetProperty("category_infos", out JsonElement categories))
                        {
                            foreach (JsonProperty category in categories.EnumerateObject())
                            {
                                JsonElement info = category.Value;
                                var categoryInfo = new LauncherVconfManager.CategoryInfo(
                                    Field(info, "CategoryName"), Field(info, "ProcessName"), Field(info, "MenuSID"), Field(info, "LauncherVconf"));
                                foreach (string type in category.Name.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
                                {
                                    infos[type.Trim()] = categoryInfo;
                                }
                            }
                        }
                    }
                }
                catch (Exception e)
                {
                    FSLogger.ErrorC("Invalid category info : %s1", e.Message);
                }
            }

            lock (infosLock)
            {
                sourceCategoryInfos = infos;
                LauncherVconfKey = infos.Values.Select(info => info.LauncherVconf).Where(key => !string.IsNullOrEmpty(key)).Distinct().ToList();
                if (LauncherVconfKey.Count == 0)
                {
                    LauncherVconfKey.Add(GetLauncherVconfKey(null));
                }
            }

            CompSourceCommon.SetLauncherSourceLists(null, null);
            Notify();
        }

        private static string Field(JsonElement info, string name)
        {
            return info.ValueKind == JsonValueKind.Object && info.TryGetProperty(name, out JsonElement field) && field.ValueKind == JsonValueKind.String ? field.GetString() : "";
        }

        /// <summary>The launcher setting key of the category a source category belongs to.</summary>
        internal string GetLauncherVconfKeyByCategory(string key)
        {
            return GetLauncherVconfKey(key);
        }
    }
}
