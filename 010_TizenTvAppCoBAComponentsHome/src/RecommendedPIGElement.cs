/*
 * Shows a RecommendedPIGData tile under a CompPIGRecommended parent and builds its
 * home-video-preview UI data. Content details, lock data and title/subtitle display modes are
 * copied from that data object into the UI data, with a title-only fallback when details are
 * missing.
 */
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core.Manager;

namespace Tizen.Tv.App.CoBA.Components.Home
{
    public class RecommendedPIGElement : PIGElementBase
    {
        public RecommendedPIGElement(Entity component, PIGData data) : base(component, data)
        {
        }

        /// <summary>
        /// Returns false, so that a refresh is forced, when the parent is not CompPIGRecommended or
        /// the current data has no source type or action data. Otherwise it takes over the parent's
        /// tileData and returns true.
        /// </summary>
        protected override bool UpdateTileData()
        {
            var pigRecommend = Parent as CompPIGRecommended;
            if (pigRecommend == null)
            {
                return false;
            }

            if (tileData.SourceType == SourceType.Invalid || string.IsNullOrEmpty(tileData.ActionData))
            {
                // force updating
                FSLogger.DebugC("[%s1] will be updated!", pigRecommend.ID);
                return false;
            }

            tileData = pigRecommend.tileData;

            return true;
        }

        protected override void SetUIData(ref UIDataPIGCh uiData)
        {
            var homeVideoPreviewData = tileData as RecommendedPIGData;

            uiData.uiJsonType = UIDataPIGCh.HomeVideoPreview;
            // Without stored details, a one-entry dictionary holding the title is used, or "" when
            // the title is null.
            uiData.content_detail = homeVideoPreviewData?.ContentDetail ?? new Dictionary<string, string>() { { "content_title", uiData.title ?? "" } };
            uiData.additionalDataForLock = homeVideoPreviewData?.AdditionalDataForLock;

            SetDisplayMode(ref uiData);
        }

        protected override string GetDefaultFocusedIconPath()
        {
            return ResourceHelper.GetResourcePathLiveTV("home_i_icon_content_thumbnail_default_16-9", "HOME/");
        }

        protected override string GetNoSignalImagePath()
        {
            return ResourceHelper.GetResourcePathLiveTV("home_i_icon_content_thumbnail_default_16-9", "HOME/");
        }

        private void SetDisplayMode(ref UIDataPIGCh uiData)
        {
            // When tileData is not a RecommendedPIGData, both modes are set to null.
            uiData.@extension.title_display_mode = (tileData as RecommendedPIGData)?.TitleDisplayMode;
            uiData.@extension.subtitle_display_mode = (tileData as RecommendedPIGData)?.SubtitleDisplayMode;
        }

        protected override string GetDefaultFocusedPortraitIconPath()
        {
            return null;
        }
    }
}
