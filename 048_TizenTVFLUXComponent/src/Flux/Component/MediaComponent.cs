using Tizen.NUI.BaseComponents;
using Tizen.NUI.Binding;

namespace Tizen.TV.FLUX.Component
{
    /// <summary>The area of a layout where video is shown, with an overlay (AdditionalInfo) and a picture shown when there is no video.</summary>
    public partial class MediaComponent : Component
    {
        public static readonly BindableProperty AlternativeResourceURLProperty =
            BindableProperty.Create(nameof(AlternativeResourceURL), typeof(string), typeof(MediaComponent), null,
                propertyChanged: (b, o, n) => ((MediaComponent)b).alternativeResourceURL = (string)n,
                defaultValueCreator: b => ((MediaComponent)b).alternativeResourceURL);

        private string alternativeResourceURL;
        private Layout additionalInfo;

        public MediaComponent(string presetName = "C_Media_01") : base(presetName, "MediaComponent") { }

        public string AlternativeResourceURL
        {
            get => alternativeResourceURL;
            set => SetValue(AlternativeResourceURLProperty, value);
        }

        /// <summary>A layout shown over the video.</summary>
        public Layout AdditionalInfo
        {
            get => additionalInfo;
            set
            {
                if (additionalInfo != null)
                {
                    Remove(additionalInfo);
                }
                additionalInfo = value;
                if (value != null)
                {
                    Add(value);
                }
            }
        }

        /// <summary>The view shown as the main content (a video canvas); added as a child while shown.</summary>
        public View MainContentView { get; set; }

        public void ShowMainContent()
        {
            if (MainContentView != null && MainContentView.GetParent() == null)
            {
                Add(MainContentView);
            }
        }

        public void HideMainContent()
        {
            if (MainContentView != null && MainContentView.GetParent() == this)
            {
                Remove(MainContentView);
            }
        }
    }
}
