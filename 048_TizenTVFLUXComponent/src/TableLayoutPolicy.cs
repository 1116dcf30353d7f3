/*
 * Places a spec's children on a uniform grid. The row and column counts come from the spec's
 * TableLayoutInfo, and each child's cell and spans come from its own TableLayoutItemInfo. The area
 * inside the padding, less the gaps, is split evenly into cells, and a spanning child covers its
 * cells plus the gaps between them. Each placed child goes through
 * PolicyManager.Instance.UpdateItemLayout, and PolicyManager.ApplyRTL runs on the parent
 * afterwards. Measure does nothing.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using Tizen.NUI.BaseComponents;

namespace Tizen.TV.FLUX.Component
{
    internal class TableLayoutPolicy : ILayoutPolicy
    {
        void ILayoutPolicy.Layout(Spec spec)
        {
            LayoutChildren(spec);
        }

        void ILayoutPolicy.Measure(Spec spec)
        {
        }

        private void LayoutChildren(Spec spec)
        {
            int layoutRowCount = GetLayoutRowCount(spec);
            int layoutColumnCount = GetLayoutColumnCount(spec);
            // Requiring positive counts also keeps the cell size divisions below from dividing by
            // zero.
            if( !(spec.children.Count > 0 && spec.W > 0 && spec.H > 0 && layoutRowCount > 0) ||
                    !(layoutColumnCount > 0) )
                return;

            int gap = spec.ItemGap;
            int topPadding = spec.GetLayoutTopPadding();
            int bottomPadding = spec.GetLayoutBottomPadding();
            int leftPadding = spec.GetLayoutLeftPadding();
            int rightPadding = spec.GetLayoutRightPadding();
            // Integer division, e.g. W=1000, paddings 20 and 20, 4 columns and gap 10 give
            // (960-30)/4=232, and 2 pixels stay unused.
            int childWidth = ((spec.W - leftPadding - rightPadding) -
                                ((layoutColumnCount - 1) * gap)) / layoutColumnCount;
            int childHeight = (spec.H - topPadding - bottomPadding
                                    - ((layoutRowCount - 1) * gap)) / layoutRowCount;
            foreach (Spec child in spec.children)
            {
                int rowIndex = GetItemRowIndex(child);
                int columnIndex = GetItemColumnIndex(child);
                int rowSpan = GetItemRowSpan(child);
                int columnSpan = GetItemColumnSpan(child);

                //Sanity check
                if( !(rowIndex >= 0 && columnIndex >= 0 && rowSpan > 0) ||
                        !(columnSpan > 0))
                    continue;

                // Span 2 with cell width 232 and gap 10 gives 232*2+10=474, covering the gap
                // inside the span.
                child.W = childWidth * columnSpan + (columnSpan -1) * gap;
                child.H = childHeight * rowSpan + (rowSpan - 1) * gap;
                // Column index 2 gives 20+(232+10)*2=504; indices and spans are not compared with
                // the grid counts here, so cells may overlap or extend past the grid.
                child.X = leftPadding + (childWidth + gap) * columnIndex;
                child.Y = topPadding + (childHeight+ gap) * rowIndex;
                PolicyManager.Instance.UpdateItemLayout(child);
            }

            // Runs after every valid child has been placed.
            PolicyManager.ApplyRTL(spec);
        }

        private int GetLayoutRowCount(Spec spec)
        {
            // The spec must carry a TableLayoutInfo, or reading RowCount throws
            // NullReferenceException.
            return spec.TableLayoutInfo.RowCount;
        }

        private int GetLayoutColumnCount(Spec spec)
        {
            return spec.TableLayoutInfo.ColumnCount;
        }

        private int GetItemRowIndex(Spec spec)
        {
            // Each child must carry a TableLayoutItemInfo, or reading its fields throws
            // NullReferenceException.
            return spec.TableLayoutItemInfo.RowIndex;
        }

        private int GetItemColumnIndex(Spec spec)
        {
            return spec.TableLayoutItemInfo.ColumnIndex;
        }

        private int GetItemRowSpan(Spec spec)
        {
            return spec.TableLayoutItemInfo.RowSpan;
        }

        private int GetItemColumnSpan(Spec spec)
        {
            return spec.TableLayoutItemInfo.ColumnSpan;
        }
    }

    /// <summary>
    /// Grid dimensions read by the table policy; both default to 0, which makes LayoutChildren
    /// return without placing anything.
    /// </summary>
    public class TableLayoutInfo
    {
        public TableLayoutInfo()
        {
        }

        //Number of columns
        public int ColumnCount
        {
            get;
            set;
        }

        //Number of rows
        public int RowCount { get; set; }
    }

    /// <summary>
    /// Cell position and span of one child; spans default to 0, so a child whose info is never set
    /// is skipped at layout.
    /// </summary>
    public class TableLayoutItemInfo
    {
        public TableLayoutItemInfo()
        {
        }

        public int ColumnIndex
        {
            get;
            set;
        }

        public int RowIndex
        {
            get;
            set;
        }

        public int ColumnSpan
        {
            get;
            set;
        }

        public int RowSpan
        {
            get;
            set;
        }

        /// <summary>
        /// Update the geometry of the cell
        /// </summary>
        /// <param name="columnIndex">column Index of this cell</param>
        /// <param name="rowIndex">row Index of this cell</param>
        /// <param name="columnSpan">How many number of columns to use for this item</param>
        /// <param name="rowSpan">How many number of rows to use for this item</param>
        public void UpdateCellGeomery(int columnIndex, int rowIndex, int columnSpan, int rowSpan)
        {
            // Sets all four values together without checks; a negative index or non-positive span
            // only makes LayoutChildren skip the child.
            ColumnIndex = columnIndex;
            RowIndex = rowIndex;
            ColumnSpan = columnSpan;
            RowSpan = rowSpan;
        }
    }
}
