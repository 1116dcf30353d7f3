namespace Tizen.TV.NUI
{
    /// <summary>A scroll bar: which part of a list (first shown item, shown count, total) is on screen.</summary>
    public class ScrollBar : Control
    {
        public ScrollBar(string style) : base(style, "ScrollBar")
        {
        }

        public int FirstShownIndex { get; private set; }
        public int ShownCount { get; private set; }
        public int TotalCount { get; private set; }

        internal void SetRange(int first, int shown, int total)
        {
            FirstShownIndex = first;
            ShownCount = shown;
            TotalCount = total;
        }
    }
}
