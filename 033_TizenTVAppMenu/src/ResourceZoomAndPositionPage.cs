/*
 * Builds the zoom and position page JSON with a back icon and four signed text values.
 */
using System;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.App.Menu
{
    internal class ResourceZoomAndPositionPage
    {
        public static PageUIJsonBase Data(string title, string menuId)
        {
            // The "picture-position-mm" menu ID reads the MM values; any other ID reads the
            // regular position and zoom values.
            POSITION_ZOOM_INFO zoomAndPos = menuId == "picture-position-mm" ? Singleton<DataManager>.GetInstance().GetPositionAndZoomMMValue() : Singleton<DataManager>.GetInstance().GetPositionAndZoomValue();
            // Each number is formatted with an explicit sign: text without a minus gets a leading
            // plus, so 5 becomes "+5", 0 becomes "+0" and -3 stays "-3".
            ZoomAndPositionUIJson zoomAndPositionUIJson = new ZoomAndPositionUIJson()
            {
                Title = title,
                PreviousIconEnable = true,
                PreviousIconUIJson = ResourcePreviousTile.Data(),
                zoomHorizontalValue = $"{zoomAndPos.nZoomH}".Contains("-") ? $"{zoomAndPos.nZoomH}" : $"+{zoomAndPos.nZoomH}",
                zoomVerticalValue = $"{zoomAndPos.nZoomV}".Contains("-") ? $"{zoomAndPos.nZoomV}" : $"+{zoomAndPos.nZoomV}",
                positionHorizontalValue = $"{zoomAndPos.nPosH}".Contains("-") ? $"{zoomAndPos.nPosH}" : $"+{zoomAndPos.nPosH}",
                positionVerticalValue = $"{zoomAndPos.nPosV}".Contains("-") ? $"{zoomAndPos.nPosV}" : $"+{zoomAndPos.nPosV}"
            };
            return zoomAndPositionUIJson;
        }
    }
}
