/*
 * Card that wraps a registered preset and exposes its main text, background image and icon as
 * properties. The constructor looks up those elements by the Const names, and Dispose releases the
 * three elements before disposing the base card.
 */
using Tizen.NUI;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;

namespace Tizen.TV.Service.ViewPlugin
{
    class EPGTileCard : RoundedCard
    {
        TextBox maintext = null;
        ImageBox mainImage = null;
        ImageBox iconImage = null;

        /// <summary>
        /// Filled from the UI JSON and read when a genre tile is selected; it stays empty until
        /// set.
        /// </summary>
        string genreId = "";

        public EPGTileCard(string preset, bool isUIPlateSharing = true) : base(preset, isUIPlateSharing)
        {
            // The as cast gives null when an element is missing or has another type. Genre presets
            // register no icon, so iconImage stays null for them and ImageUrlIcon returns null.
            maintext = GetElement(Const.ELEMENT_MAIN_TEXT) as TextBox;
            mainImage = GetElement(Const.ELEMENT_MAIN_IMAGE) as ImageBox;
            iconImage = GetElement(Const.ELEMENT_ICON_IMAGE) as ImageBox;
        }

        protected override void Dispose(DisposeTypes type)
        {
            maintext?.Dispose();
            maintext = null;

            iconImage?.Dispose();
            iconImage = null;

            mainImage?.Dispose();
            mainImage = null;

            base.Dispose(type);
        }

        public string ImageUrl
        {
            get
            {
                return mainImage?.ResourceUrl;
            }
            set
            {
                mainImage.ResourceUrl = value;
            }
        }

        public string ImageUrlIcon
        {
            get
            {
                return iconImage?.ResourceUrl;
            }
            set
            {
                iconImage.ResourceUrl = value;
            }
        }

        public string MainText
        {
            get
            {
                return maintext?.Text;
            }
            set
            {
                maintext.Text = value;
            }
        }

        public string GenreId
        {
            get { return genreId; }
            set { genreId = value; }
        }
    }
}
