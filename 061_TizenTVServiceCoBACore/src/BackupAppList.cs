/*
 * Holds a list of app entries, each built from a store id that looks up its contentId and title
 * through a PreviewManager. The entry's contentId falls back to "LAUNCHER_APPS2" when the lookup
 * leaves it null or empty.
 */
using System.Collections.Generic;

namespace Tizen.TV.Service.CoBA.Core
{
    class BackupAppList
    {
        public List<Apps> apps { get; set; } = new List<Apps>();

        public class Apps
        {
            public string store_id { get; set; }
            public string contentId { get; set; }
            public string title { get; set; }

            /// <summary>
            /// Field initializers run before the constructor body, so each entry has its own
            /// PreviewManager ready for the lookups below.
            /// </summary>
            private PreviewManager pm = new PreviewManager();

            public Apps(string _store_id)
            {
                store_id = _store_id;
                string _contentId = "";
                pm.Get(store_id, "contentId", ref _contentId);
                contentId = _contentId;
                if (string.IsNullOrEmpty(contentId))
                {
                    contentId = "LAUNCHER_APPS2";
                }

                string _title = "";
                pm.Get(store_id, "title", ref _title);
                title = _title;
            }
        }
    }
}
