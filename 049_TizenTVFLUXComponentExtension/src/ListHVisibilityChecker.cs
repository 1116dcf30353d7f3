/*
 * Finds the index of the first list item, or the last one when iterating backward, whose
 * horizontal screen span meets a container's horizontal screen span, either by overlapping it or
 * by lying fully inside it. The container width and each item width are multiplied by the same
 * scale factor before they are compared. Null items and items without a component are skipped, and
 * -1 means that no item qualified or that the list or container is null.
 */
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX.Component.Extension;

namespace Tizen.TV.FLUX.Component.Extension
{
    internal class ListHVisibilityChecker : IVisibilityChecker
    {
        public ListHVisibilityChecker()
        {
        }

        public virtual int FindVisibleItemIndex(List<NListItem> items, View container, float widthScaleValue, bool completeVisible = false, bool backwardIteration = false)
        {
            if (container == null || items == null)
                return -1;

            // Both bounds are truncated to int; for example, a container at X 100.6 with width 500
            // and scale 1.5 gives start 100 and end 850.
            int boundaryStart = (int)container.ScreenPosition.X;
            int boundaryEnd = (int)(container.ScreenPosition.X + container.SizeWidth * widthScaleValue);

            if (backwardIteration)
            {
                // Walking from the end returns the highest qualifying index, which gives the last
                // visible item rather than the first.
                for (int itemIndex = items.Count - 1; itemIndex >= 0; itemIndex--)
                {
                    NListItem item = items[itemIndex];
                    if (item == null || item.comp == null)
                        continue;

                    if (IsItemVisible(boundaryStart, boundaryEnd, item, widthScaleValue, completeVisible))
                    {

                        return itemIndex;
                    }
                }
            }
            else
            {
                for (int itemIndex = 0; itemIndex < items.Count; itemIndex++)
                {
                    NListItem item = items[itemIndex];
                    if (item == null || item.comp == null)
                        continue;

                    if (IsItemVisible(boundaryStart, boundaryEnd, item, widthScaleValue, completeVisible))
                    {
                        return itemIndex;
                    }
                }
            }

            return -1;
        }

        private bool IsItemVisible(int boundaryStart, int boundaryEnd, NListItem item, float widthScaleValue, bool completeVisible = false)
        {
            int left = (int)item.comp.ScreenPosition.X;
            int right = (int)(left + item.comp.SizeWidth * widthScaleValue);

            if (completeVisible)
            {
                // Full visibility lets both edges touch the bounds.
                return boundaryStart <= left && right <= boundaryEnd;
            }
            else
            {
                // Partial visibility accepts an item whose right edge equals the start, but
                // rejects one whose left edge equals the end.
                return boundaryStart <= right && left < boundaryEnd;
            }
        }
    }
}
