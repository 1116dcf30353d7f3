/*
 * Builds CriteriaHelper queries for fetching channel lists. GetCriteria starts from a fixed set of
 * fetch tags, adds the conditions for the category, and on DVB spec may replace the ordering for a
 * name sort. GetCriteriaByNavigationMode gets its criteria from NavigationModeHelper for a
 * navigation mode, then removes condition 27 and adds a condition on 52 when adult channels are
 * disabled.
 */
using Tizen.TV.Broadcast.TVService.API.Interface;
using Tizen.TV.Broadcast.TVService.Types;
using static Tizen.TV.Broadcast.TVService.API.Interface.Instance;

namespace Tizen.TV.App.ChannelList.Common.TVS2025NameSpace
{
    public class TVSCriteria
    {
        /// <summary>
        /// Set criteria related to fetch
        /// </summary>
        /// <param name="criteria">Criteria helper for Reference</param>
        public static void SetFetchCriteria(ref CriteriaHelper criteria)
        {
            // Adds seventeen fetch tags in a fixed order. It only selects fields to fetch and sets
            // no filter or ordering.
            criteria.Fetch(12);
            criteria.Fetch(51);
            criteria.Fetch(13);
            criteria.Fetch(14);
            criteria.Fetch(3);
            criteria.Fetch(1);
            criteria.Fetch(22);
            criteria.Fetch(63);
            criteria.Fetch(9);
            criteria.Fetch(45);
            criteria.Fetch(29);
            criteria.Fetch(27);
            criteria.Fetch(156);

            criteria.Fetch(16);
            criteria.Fetch(87);
            criteria.Fetch(86);
            criteria.Fetch(186);
        }

        /// <summary>
        /// Set criteria by category(Much use for fetch)
        /// Receive Category object and SortMode as input
        /// </summary>
        /// <param name="category">Category object about "All", "Broadcast", "CAS" category</param>
        /// <param name="sortMode">Sort mode</param>
        /// <returns>Criteria helper object</returns>
        public static CriteriaHelper GetCriteria(Category category, SortMode sortMode)
        {
            // Category conditions from ChannelUtil are applied after the fetch tags, and non-DVB
            // specs keep whatever ordering those conditions set.
            var criteria = new CriteriaHelper();
            SetFetchCriteria(ref criteria);
            ChannelUtil.GetCriteriaByCategory(Utils.GetCategoryInfo(category), ref criteria);

            if (TVConfig.Instance.IsDvbSpec())
            {
                var orderBySDBTagChannelNumber = false;
                // Decides whether a name sort may replace the whole ordering: always for All and
                // ChannelType, for Genre only outside DVB-C, and never for the listed list-based
                // categories.
                switch (category.id)
                {
                    case Category.ID.All:
                    case Category.ID.ChannelType:
                        orderBySDBTagChannelNumber = true;
                        break;
                    case Category.ID.TVPlus:
                    case Category.ID.Favorite:
                    case Category.ID.HotelGenre:
                    case Category.ID.HotelLanguage:
                        orderBySDBTagChannelNumber = false;
                        break;
                    case Category.ID.Genre:
                        var tvMode = TVState.Instance.GetTVMode();
                        if ((tvMode != null) && (tvMode.serviceMode == ServiceMode.DvbC))
                        {
                            orderBySDBTagChannelNumber = false;
                        }
                        else
                        {
                            orderBySDBTagChannelNumber = true;
                        }
                        break;
                    // Search keeps its other orderings and only replaces tags 9, 13, 14 and 2 with
                    // tag 9 at SortOrder 1 followed by tag 16. Its flag stays false, so the block
                    // below does not run.
                    case Category.ID.Search:
                        if (sortMode == SortMode.ByName)
                        {
                            criteria.RemoveOrderBy(9);
                            criteria.RemoveOrderBy(13);
                            criteria.RemoveOrderBy(14);
                            criteria.RemoveOrderBy(2);
                            criteria.OrderBy(9, (SortOrder)1);
                            criteria.OrderBy(16);
                        }
                        break;
                    default:
                        orderBySDBTagChannelNumber = false;
                        break;
                }

                // For the enabled categories a name sort drops every existing order-by and orders
                // by tag 9 with SortOrder 1, then by tag 16. For example, All with SortMode.ByName
                // is re-sorted this way, while All with any other sort mode keeps the category
                // ordering.
                if (orderBySDBTagChannelNumber && (sortMode == SortMode.ByName))
                {
                    criteria.RemoveAllOrderBy();
                    criteria.OrderBy(9, (SortOrder)1);
                    criteria.OrderBy(16);
                }
            }

            return criteria;
        }

        /// <summary>
        /// Set criteria by navigation mode(Much use for fetch)
        /// Receive Navigation Mode and parameter for NavigationMode
        /// </summary>
        /// <param name="eMode">NavigationMode</param>
        /// <param name="nParam">Parameter nav mode</param>
        /// <returns>Criteria helper object</returns>
        public static CriteriaHelper GetCriteriaByNavigationMode(NavigationMode eMode, ulong nParam)
        {
            // Four navigation modes pass nParam on to the helper; all others ignore it and use
            // OrderByCCN sorting. A failed helper call is only logged, and the criteria is still
            // returned with the changes below.
            var criteria = new CriteriaHelper();

            if ((eMode == NavigationMode.Antenna) || (eMode == NavigationMode.SourceID) ||
                (eMode == NavigationMode.Position) || (eMode == NavigationMode.Favorite))
            {
                if (!NavigationModeHelper.GetNavigationCriteria(eMode, nParam, ref criteria))
                {
                    Logger.Error("TCNavigationModeHelper.GetNavigationCriteria is failed");
                }
            }
            else
            {
                if (!NavigationModeHelper.GetNavigationCriteria(eMode, ref criteria, NavigationSortMode.OrderByCCN))
                {
                    Logger.Error("TCNavigationModeHelper.GetNavigationCriteria is failed");
                }
            }

            // Condition 27 is removed for every mode, whatever the helper set.
            criteria.RemoveWhere(27);

            if (!Utils.IsAdultChannelEnable())
            {
                // Added only when adult channels are disabled, limiting tag 52 to 0.
                criteria.Where(52, 0);
            }

            return criteria;
        }
    }
}
