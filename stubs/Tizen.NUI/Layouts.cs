// Stand-in for the toolkit's layouts (Tizen.NUI): layout objects keep their settings; they do not
// place views (positions stay as set).
using Tizen.NUI.BaseComponents;

namespace Tizen.NUI
{
    public class LayoutItem : Disposable
    {
        public void RequestLayout() { }
    }

    public class LayoutGroup : LayoutItem
    {
    }

    public class LinearLayout : LayoutGroup
    {
        public Orientation LinearOrientation { get; set; } = Orientation.Horizontal;
        public Alignment LinearAlignment { get; set; } = Alignment.Begin;

        public enum Orientation { Horizontal, Vertical }
        public enum Alignment { Begin, End, CenterHorizontal, Top, Bottom, CenterVertical, Center }
    }
}
