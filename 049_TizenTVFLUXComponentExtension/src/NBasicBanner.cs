namespace Tizen.TV.FLUX.Component.Extension
{
    public partial class NBasicBanner : NList
    {
        private bool enableLoop;
        private bool enableAutoScroll;

        public NBasicBanner(string preset = "P_NBasicBanner_01") : base(preset) { }

        /// <summary>Whether moving past the last item wraps to the first; off also stops auto scroll.</summary>
        public bool EnableLoop
        {
            get => enableLoop;
            set
            {
                enableLoop = value;
                if (!value)
                {
                    enableAutoScroll = false;
                }
            }
        }

        /// <summary>Whether the banner moves on by itself (which needs looping).</summary>
        public bool EnableAutoScroll
        {
            get => enableAutoScroll;
            set
            {
                enableAutoScroll = value;
                if (value)
                {
                    enableLoop = true;
                }
            }
        }

        /// <summary>The advertisement mark text under the banner.</summary>
        public string ADText { get; set; }

        /// <summary>Moves the banner to the item.</summary>
        public void ScrollTo(int groupIndex, int itemIndex) => SetFocusTo(groupIndex, itemIndex);

        /// <summary>Whether a card plays the default select motion when executed.</summary>
        public bool DefaultSelectMotionEnabled { get; set; } = true;
    }
}
