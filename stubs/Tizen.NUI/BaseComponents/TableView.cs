// Stand-in for Tizen.NUI's TableView (Tizen.NUI.BaseComponents.TableView): a grid of rows and columns; a child added
// at a cell is placed at that cell (column widths relative to the table's width, rows of equal height).
using System.Collections.Generic;

namespace Tizen.NUI.BaseComponents
{
    public class TableView : View
    {
        public class CellPosition
        {
            public CellPosition(uint rowIndex, uint columnIndex)
            {
                RowIndex = rowIndex;
                ColumnIndex = columnIndex;
            }

            public uint RowIndex { get; set; }
            public uint ColumnIndex { get; set; }
        }

        private readonly Dictionary<uint, float> relativeWidths = new Dictionary<uint, float>();

        public TableView(uint initialRows, uint initialColumns)
        {
            Rows = initialRows;
            Columns = initialColumns;
        }

        public uint Rows { get; set; }
        public uint Columns { get; set; }

        public void SetRelativeWidth(uint columnIndex, float widthPercentage) => relativeWidths[columnIndex] = widthPercentage;

        /// <summary>Adds the child at the cell; false when the cell is outside the table.</summary>
        public bool AddChild(View child, CellPosition position)
        {
            if (child == null || position == null || position.RowIndex >= Rows || position.ColumnIndex >= Columns)
            {
                return false;
            }
            float x = 0f;
            for (uint c = 0; c < position.ColumnIndex; c++)
            {
                x += relativeWidths.TryGetValue(c, out float w) ? w : 1f / Columns;
            }
            float rowHeight = Rows == 0 ? 0f : SizeHeight / Rows;
            child.Position2D = new Position2D((int)(x * SizeWidth), (int)(position.RowIndex * rowHeight));
            Add(child);
            return true;
        }
    }
}
