namespace Tizen.TV.FLUX.Component
{
    /// <summary>An image tile: a main image on a background, Return executes it.</summary>
    public class ImageTileBasic : Component
    {
        private readonly ImageBox mainImage;

        public ImageTileBasic(string presetName) : base(presetName, "ImageTileBasic")
        {
            Focusable = true;
            mainImage = AddElement("MainImage", new ImageBox());
        }

        public string MainImageResourceURL
        {
            get => mainImage.ResourceUrl;
            set => mainImage.ResourceUrl = value;
        }

        public bool StrokeEnabled { get; set; } = true;
    }
}
