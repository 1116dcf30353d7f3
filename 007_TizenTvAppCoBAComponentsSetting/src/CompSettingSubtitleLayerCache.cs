/*
 * Lists the child component IDs for the subtitle layer, one per subtitle entry.
 */
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Common;


namespace Tizen.Tv.App.CoBA.Components.Setting {
    public class CompSettingSubtitleLayerCache : ComponentCache {
        /// <summary>
        /// Combines the tile CLASS_ID with each entry's instanceId, keeping list order. An empty
        /// list gives an empty array, but the method still returns true.
        /// </summary>
        public override bool GetItems(out string[] items) {
            List<string> result = new List<string>();
            List<SubtitleData> subtitleDataList = SubtitleUpdater.GetSubtitleDataList();
            foreach (var data in subtitleDataList) {
                var mode = Component.ComponentID(CompSettingSubtitleTile.CLASS_ID, data.instanceId);
                FSLogger.DebugC("mode: %s1", mode);
                result.Add(mode);
            }

            items = result.ToArray();
            return true;
        }
    }
}
