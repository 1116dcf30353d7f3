/*
 * Holds the fields of one category tile as plain properties, with nested types for parental rating
 * strings, lock display and action data, and an extension lock flag. The reference properties
 * start as null, while select_loading_time starts at 20, is_need_check_lock at true and is_lock at
 * false, so these values stay in place unless a value is assigned.
 */
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.BPI;


namespace Tizen.Tv.App.CoBA.Components.Home
{
    public class DHCategoryTileData
    {
        /// <summary>
        /// The finalizer sets the three nested object properties to null.
        /// </summary>
        ~DHCategoryTileData()
        {
            this.content_detail = null;
            this.additionalDataForLock = null;
            this.extension = null;
        }

        public string stored_id { get; set; } = null;
        public string action_play_url { get; set; } = null;
        public string action_type { get; set; } = null;
        public string extra_app_id { get; set; } = null;
        public long tile_id { get; set; } = 0;
        public string section_title { get; set; } = null;
        public string title { get; set; } = null;
        public int select_loading_time { get; set; } = 20;
        public ContentDetail content_detail { get; set; } = null;
        public LockData additionalDataForLock { get; set; } = null;
        public Extension extension { get; set; } = null;

        public class ContentDetail
        {
            public string parental_rating { get; set; } = null;
            public string parental_rating_values { get; set; } = null;
        }

        public class LockData
        {
            /// <summary>
            /// Starts as true, so lock checking stays on unless the value is set to false.
            /// </summary>
            public bool is_need_check_lock { get; set; } = true;
            public string default_type { get; set; } = null;
            public string lock_action_play_url { get; set; } = null;
            public string unlock_action_play_url { get; set; } = null;
            public string lock_extra_app_id { get; set; } = null;
            public string lock_focused_icon { get; set; } = null;
            public int lock_svg_width { get; set; } = 0;
            public int lock_svg_height { get; set; } = 0;
        }

        public class Extension
        {
            public bool is_lock { get; set; } = false;
        }
    }
}
