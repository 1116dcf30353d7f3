/*
 * Builds the top-level menu page JSON without a back icon or top area; the recent and suggestion
 * sections show only when their managers report they should.
 */
using System.Net.NetworkInformation;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.App.Menu
{
    internal class ResourceFirstDepthPage
    {
        /// <summary>
        /// Static, so it is true only during the first Data call in the process.
        /// </summary>
        private static bool firstGetResource = true;

        public static MenuPageUIJsonBase Data(string title)
        {
            FirstDepthPageUIJson firstDepthPageUIJsonBase = new FirstDepthPageUIJson();
            firstDepthPageUIJsonBase.Title = title;
            firstDepthPageUIJsonBase.PreviousIconEnable = false;
            firstDepthPageUIJsonBase.supportTopArea = false;

            firstDepthPageUIJsonBase.RecentEnable = Singleton<RecentDataManager>.GetInstance().IfRecentListShow();
            firstDepthPageUIJsonBase.SuggestionEnable = SuggestionManager.IfShow();

            // This check runs before firstGetResource is cleared. As a result, the shared SID flag
            // survives the first call and is cleared on any later call that finds it set.
            if (CommonFlag.FirstDepthViewFirstGetSIDFlag && !firstGetResource)
            {
                CommonFlag.FirstDepthViewFirstGetSIDFlag = false;
            }

            if (firstGetResource)
            {
                firstGetResource = false;
            }

            return firstDepthPageUIJsonBase;
        }
    }
}
