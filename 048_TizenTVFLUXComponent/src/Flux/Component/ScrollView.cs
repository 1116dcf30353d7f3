namespace Tizen.TV.FLUX.Component
{
    /// <summary>A view that scrolls its items (the page framework (069) keeps its scroll type).</summary>
    public class ScrollView : FluxView
    {
        /// <summary>The item layout of a scroll view.</summary>
        public class ScrollItemLayout : FluxView
        {
            /// <summary>How the view scrolls: following the focus.</summary>
            public enum ScrollTypes
            {
                Focus,
            }
        }
    }
}
