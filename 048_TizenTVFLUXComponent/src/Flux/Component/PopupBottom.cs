namespace Tizen.TV.FLUX.Component
{
    /// <summary>A popup at the bottom of the screen.</summary>
    public partial class PopupBottom : PopupToastBase
    {
        public PopupBottom(string presetName) : base(presetName) { }

        /// <summary>The number of buttons; setting it makes the missing ones (without text).</summary>
        public new int ButtonCount
        {
            get => base.ButtonCount;
            set
            {
                for (int i = base.ButtonCount; i < value; i++)
                {
                    SetButtonText(i, string.Empty);
                }
            }
        }

        /// <summary>The image drawn behind the popup (the account guide's nudge image).</summary>
        public string BackgroundImageURL
        {
            get => BackgroundImage;
            set => BackgroundImage = value;
        }
    }
}
