using Tizen.Applications;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.CoBA.Core
{
    /// <summary>
    /// Launch data for a web app tile, filled by property setters or copied from another instance.
    /// </summary>
    public class WebAppTileLaunchData
    {
        /// <summary>
        /// Gets or sets tile stored_id.
        /// </summary>
        public string stored_id { get; set; }

        /// <summary>
        /// Gets or sets reserved field for play url with preferred bundle
        /// ex : http://www.youtube.com/tv?hl=ko&launch_origin=SERVICETILE
        /// </summary>
        public string action_play_url { get; set; }

        /// <summary>
        /// Gets or sets type of action
        /// </summary>
        public string action_type { get; set; }
        /// <summary>
        /// Gets or sets app id for service watching
        /// it's same field as app_id in Tizen.Applications.WebApplication.WebAppLaunchContext
        /// </summary>
        public string extra_app_id { get; set; }
        /// <summary>
        /// Unique id of carousel item
        /// </summary>
        public long tile_id { get; set; }
        /// <summary>
        /// Gets or sets section title string
        /// </summary>
        public string section_title { get; set; }

        /// <summary>
        /// Gets or sets title string
        /// </summary>
        public string title { get; set; }
        /// <summary>
        /// Constructor
        /// </summary>
        public WebAppTileLaunchData()
        {
            // Both constructors run the privilege check before any field is set.
            FSPrivilegeUtil.PrivilegeChecker();
        }
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="data">data source</param>
        public WebAppTileLaunchData(WebAppTileLaunchData data)
        {
            FSPrivilegeUtil.PrivilegeChecker();
            this.stored_id = data.stored_id;
            this.action_play_url = data.action_play_url;
            this.action_type = data.action_type;
            this.extra_app_id = data.extra_app_id;
            this.tile_id = data.tile_id;
            this.section_title = data.section_title;
            this.title = data.title;
        }
    }
}
