/*
 * Supplies the home video preview form of the PIG element. It tags the UI data type and puts the
 * title under content_title, using empty text when the title is null. It also picks default
 * thumbnail, portrait and no-signal image paths from the LiveTV HOME resources.
 */
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.BPI;

namespace Tizen.Tv.App.CoBA.Components.Home
{
    public class DefaultPIGElement : PIGElementBase
    {
        public DefaultPIGElement(Entity component, PIGData? data) : base(component, data) { }
        protected override void SetUIData(ref UIDataPIGCh uiData)
        {
            uiData.uiJsonType = UIDataPIGCh.HomeVideoPreview;
            Dictionary<string, string> jsonMap = new Dictionary<string, string>();
            jsonMap.Add("content_title", uiData.title ?? "");
            uiData.content_detail = jsonMap;
        }
        /// <summary>
        /// Static, so every instance shares one rotation. The value cycles 1, 2, 3, 4, 1, because 4
        /// % 4 is 0 and the increment then gives 1.
        /// </summary>
        static int indexThumbnail = 0;
        protected override string GetDefaultFocusedIconPath()
        {
            indexThumbnail = indexThumbnail % 4;
            indexThumbnail++;

            // The counter value picks one of four numbered default thumbnails.
            return ResourceHelper.GetResourcePathLiveTV("home_i_icon_content_thumbnail_default_" + indexThumbnail.ToString() + ".webp", "HOME/");
        }

        protected override string GetDefaultFocusedPortraitIconPath()
        {
            return ResourceHelper.GetResourcePathLiveTV("home_i_icon_recent_normal_thumbnail_portrait.svg", "HOME/");
        }

        protected override string GetNoSignalImagePath()
        {
            return ResourceHelper.GetResourcePathLiveTV("home_i_icon_content_thumbnail_default_16-9", "HOME/");
        }
    }
}
