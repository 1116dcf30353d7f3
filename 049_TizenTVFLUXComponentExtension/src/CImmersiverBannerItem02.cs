/*
 * Banner item that keeps the base tree and builds its pagination as a TimelinePagination instead
 * of a Pagination.
 */
using Tizen.NUI;
using Tizen.NUI.BaseComponents;

namespace Tizen.TV.FLUX.Component.Extension
{
    internal class CImmersiverBannerItem02 : CImmersiverBannerItem01
    {
        public CImmersiverBannerItem02() : base()
        {
        }

        /// <summary>
        /// Keeps the base size, container and key, so only the pagination type changes.
        /// </summary>
        internal override void CreatePagination()
        {
            Pagination = new TimelinePagination("C_TimelinePagination_01")
            {
                UnitSizeWidth = 39,
                UnitSizeHeight = 4,
                EnablePropagateState = false,
            };
            ItemArea.Add(Pagination);
            AddToElementTree("1-3-1-3", Pagination, nameof(Pagination));
        }
    }
}
