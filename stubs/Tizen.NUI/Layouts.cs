// Stand-in for the toolkit's layouts (Tizen.NUI): layout objects keep their settings; they do not
// place views (positions stay as set).
using Tizen.NUI.BaseComponents;

namespace Tizen.NUI
{
    public class LayoutItem : Disposable
    {
        public View Owner { get; internal set; }
        public Extents Margin { get; set; } = new Extents();
        public Extents Padding { get; set; } = new Extents();
        public void RequestLayout() { }
    }

    public class LayoutGroup : LayoutItem
    {
    }

    public class AbsoluteLayout : LayoutGroup
    {
    }

    public class LinearLayout : LayoutGroup
    {
        public Orientation LinearOrientation { get; set; } = Orientation.Horizontal;
        public Size2D CellPadding { get; set; } = new Size2D(0, 0);
        public Alignment LinearAlignment { get; set; } = Alignment.Begin;
        public HorizontalAlignment HorizontalAlignment { get; set; }
        public VerticalAlignment VerticalAlignment { get; set; }

        public enum Orientation { Horizontal, Vertical }
        public enum Alignment { Begin, End, CenterHorizontal, Top, Bottom, CenterVertical, Center }
    }

    public class GridLayout : LayoutGroup
    {
        public int Columns { get; set; } = 1;
        public int Rows { get; set; } = 1;
        public float ColumnSpacing { get; set; }
        public float RowSpacing { get; set; }
        public Orientation GridOrientation { get; set; }

        public enum Orientation { Horizontal, Vertical }
    }

    public class FlexLayout : LayoutGroup
    {
        public FlexDirection Direction { get; set; }
        public FlexJustification Justification { get; set; }
        public FlexWrapType WrapType { get; set; }
        public AlignmentType Alignment { get; set; }
        public AlignmentType ItemsAlignment { get; set; }

        public enum FlexDirection { Column, ColumnReverse, Row, RowReverse }
        public enum FlexJustification { FlexStart, Center, FlexEnd, SpaceBetween, SpaceAround, SpaceEvenly }
        public enum FlexWrapType { NoWrap, Wrap }
        public enum AlignmentType { Auto, FlexStart, Center, FlexEnd, Stretch }
    }

    public static class LayoutParamPolicies
    {
        public const int MatchParent = -1;
        public const int WrapContent = -2;
    }
}
