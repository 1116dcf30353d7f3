using System.Globalization;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;

namespace Tizen.Tv.App.CoBA.Components.Home
{
    public partial class RecommendedData
    {
        /// <summary>
        /// One preview entry of the section: its id, title and display window (display_from/display_until in the
        /// entry's extension, seconds UTC; missing ones read as 0), with its status at curUTCTime.
        /// </summary>
        private Recommended ParseRecommendedData(string id, long curUTCTime)
        {
            Recommended recommended = new Recommended();
            recommended.tileID = id;
            UIDataPIGCh uiData = null;
            try
            {
                uiData = LiveTVUtil.DeserializeJson<UIDataPIGCh>(new PreviewManager().Data(id));
            }
            catch (global::System.Exception e)
            {
                FSLogger.ErrorC("[%s1] %s2", id, e.Message);
            }
            recommended.title = uiData?.title ?? "";
            long.TryParse(uiData?.extension?.display_from ?? "0", NumberStyles.Any, CultureInfo.InvariantCulture, out recommended.utcFrom);
            long.TryParse(uiData?.extension?.display_until ?? "0", NumberStyles.Any, CultureInfo.InvariantCulture, out recommended.utcUntil);
            recommended.CheckExpireTimeIsNow(curUTCTime);
            return recommended;
        }
    }
}
