// Stand-in for the toolkit's text and image views (Tizen.NUI.BaseComponents): TextLabel and
// ImageView. They keep their text, style and image values; the host
// prints the text and the image resource url.
using System;
using Tizen.NUI.Text;

namespace Tizen.NUI.BaseComponents
{
    public class TextLabel : View
    {
        private string text = "";

        public TextLabel() { }
        public TextLabel(string text) { Text = text; }

        public string Text { get => text; set => text = value ?? ""; }
        public string TranslatableText { get; set; }
        public Color TextColor { get; set; } = Color.White;
        public float PointSize { get; set; }
        public string FontFamily { get; set; }
        public PropertyMap FontStyle { get; set; }
        public HorizontalAlignment HorizontalAlignment { get; set; }
        public VerticalAlignment VerticalAlignment { get; set; }
        public bool MultiLine { get; set; }
        public bool EnableMarkup { get; set; }
        public bool EnableAutoScroll { get; set; }
        public bool MatchSystemLanguageDirection { get; set; }
        public PropertyMap Shadow { get; set; }
        public PropertyMap Underline { get; set; }
        public int LineCount => string.IsNullOrEmpty(text) ? 0 : text.Split('\n').Length;

        internal override string HostDescription => $"text=\"{text}\"";
    }

    public class ImageView : View
    {
        private string resourceUrl;

        public ImageView() { }
        public ImageView(string url) { ResourceUrl = url; }

        /// <summary>The image file; setting it marks the image ready at the loop's next turn.</summary>
        public string ResourceUrl
        {
            get => resourceUrl;
            set
            {
                resourceUrl = value;
                LoadingStatus = string.IsNullOrEmpty(value) ? LoadingStatusType.Preparing : LoadingStatusType.Ready;
                if (ResourceReady != null && !string.IsNullOrEmpty(value))
                {
                    Tizen.Applications.HostLoop.Post(() =>
                    {
                        ResourceReady?.Invoke(this, new ResourceReadyEventArgs { View = this });
                        EmitResourcesLoaded();
                    });
                }
            }
        }

        public PropertyMap Image
        {
            get
            {
                var map = new PropertyMap();
                if (resourceUrl != null)
                {
                    map.Add(ImageVisualProperty.URL, new PropertyValue(resourceUrl));
                }
                return map;
            }
            set
            {
                var url = value?.Find(ImageVisualProperty.URL, "url");
                if (url != null && url.Get(out string s))
                {
                    ResourceUrl = s;
                }
            }
        }

        public Rectangle Border { get; set; }
        public LoadingStatusType LoadingStatus { get; private set; } = LoadingStatusType.Preparing;

        public event EventHandler<ResourceReadyEventArgs> ResourceReady;

        public void SetImage(string url) => ResourceUrl = url;

        internal override string HostDescription => resourceUrl != null ? $"image=\"{resourceUrl}\"" : base.HostDescription;

        public class ResourceReadyEventArgs : EventArgs
        {
            public View View { get; set; }
        }

        public enum LoadingStatusType { Preparing, Ready, Failed }
    }
}
