// Stand-in for the toolkit's text and image views (Tizen.NUI.BaseComponents): TextLabel, TextField,
// TextEditor, ImageView, AnimatedImageView. They keep their text, style and image values; the host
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
        public TextLabel(bool shown) : base(shown) { }
        public TextLabel(TextLabelStyle style) { }

        public string Text { get => text; set => text = value ?? ""; }
        public string TranslatableText { get; set; }
        public Color TextColor { get; set; } = Color.White;
        public float PointSize { get; set; }
        public float PixelSize { get; set; }
        public string FontFamily { get; set; }
        public PropertyMap FontStyle { get; set; }
        public HorizontalAlignment HorizontalAlignment { get; set; }
        public VerticalAlignment VerticalAlignment { get; set; }
        public bool MultiLine { get; set; }
        public bool Ellipsis { get; set; } = true;
        public EllipsisPosition EllipsisPosition { get; set; }
        public LineWrapMode LineWrapMode { get; set; }
        public bool EnableMarkup { get; set; }
        public bool EnableAutoScroll { get; set; }
        public int AutoScrollSpeed { get; set; }
        public int AutoScrollLoopCount { get; set; }
        public float AutoScrollGap { get; set; }
        public float AutoScrollLoopDelay { get; set; }
        public AutoScrollStopMode AutoScrollStopMode { get; set; }
        public float LineSpacing { get; set; }
        public float CharacterSpacing { get; set; }
        public float RelativeLineHeight { get; set; }
        public float MinLineSize { get; set; }
        public bool MatchSystemLanguageDirection { get; set; }
        public PropertyMap Shadow { get; set; }
        public PropertyMap Underline { get; set; }
        public PropertyMap Outline { get; set; }
        public PropertyMap TextFit { get; set; }
        public string Emboss { get; set; }
        public float FontSizeScale { get; set; } = 1f;
        public bool EnableFontSizeScale { get; set; }
        public int LineCount => string.IsNullOrEmpty(text) ? 0 : text.Split('\n').Length;

        public event EventHandler<AnchorClickedEventArgs> AnchorClicked;

        public void SetFontStyle(FontStyle fontStyle) { }

        internal override string HostDescription => $"text=\"{text}\"";
    }

    public enum AutoScrollStopMode { FinishLoop, Immediate }

    public class TextLabelStyle : ViewStyle { }

    public class AnchorClickedEventArgs : EventArgs
    {
        public string Href { get; set; }
    }

    public class TextField : View
    {
        private string text = "";

        public TextField() { }
        public TextField(bool shown) : base(shown) { }

        public string Text
        {
            get => text;
            set
            {
                text = value ?? "";
                CursorPosition = text.Length;
                TextChanged?.Invoke(this, new TextChangedEventArgs { TextField = this });
            }
        }

        public string PlaceholderText { get; set; }
        public string PlaceholderTextFocused { get; set; }
        public Color PlaceholderTextColor { get; set; }
        public PropertyMap Placeholder { get; set; }
        public Color TextColor { get; set; } = Color.White;
        public float PointSize { get; set; }
        public float PixelSize { get; set; }
        public string FontFamily { get; set; }
        public PropertyMap FontStyle { get; set; }
        public HorizontalAlignment HorizontalAlignment { get; set; }
        public VerticalAlignment VerticalAlignment { get; set; }
        public int MaxLength { get; set; } = int.MaxValue;
        public int CursorPosition { get; set; }
        public Color PrimaryCursorColor { get; set; }
        public bool EnableCursorBlink { get; set; } = true;
        public bool EnableSelection { get; set; }
        public bool EnableMarkup { get; set; }
        public bool Ellipsis { get; set; }
        public PropertyMap InputMethodSettings { get; set; }
        public PropertyMap HiddenInputSettings { get; set; }
        public string SelectedText => "";
        public bool MatchSystemLanguageDirection { get; set; }

        public event EventHandler<TextChangedEventArgs> TextChanged;
        public event EventHandler<MaxLengthReachedEventArgs> MaxLengthReached;

        private readonly InputMethodContext inputMethodContext = new InputMethodContext();

        public InputMethodContext GetInputMethodContext() => inputMethodContext;

        public void SelectWholeText() { }
        public void SelectNone() { }

        internal override string HostDescription => $"text=\"{text}\"";

        public class TextChangedEventArgs : EventArgs
        {
            public TextField TextField { get; set; }
        }

        public class MaxLengthReachedEventArgs : EventArgs
        {
            public TextField TextField { get; set; }
        }
    }

    public class TextEditor : View
    {
        private string text = "";

        public TextEditor() { }

        public string Text
        {
            get => text;
            set
            {
                text = value ?? "";
                TextChanged?.Invoke(this, new TextChangedEventArgs { TextEditor = this });
            }
        }

        public string PlaceholderText { get; set; }
        public Color TextColor { get; set; } = Color.White;
        public float PointSize { get; set; }
        public string FontFamily { get; set; }
        public HorizontalAlignment HorizontalAlignment { get; set; }
        public int MaxLength { get; set; } = int.MaxValue;
        public int LineCount => text.Split('\n').Length;
        public bool EnableMarkup { get; set; }

        public event EventHandler<TextChangedEventArgs> TextChanged;

        internal override string HostDescription => $"text=\"{text}\"";

        public class TextChangedEventArgs : EventArgs
        {
            public TextEditor TextEditor { get; set; }
        }
    }

    public class ImageView : View
    {
        private string resourceUrl;

        public ImageView() { }
        public ImageView(string url) { ResourceUrl = url; }
        public ImageView(string url, Uint16Pair size) { ResourceUrl = url; }
        public ImageView(bool shown) : base(shown) { }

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
        public bool BorderOnly { get; set; }
        public bool PreMultipliedAlpha { get; set; }
        public Vector4 PixelArea { get; set; }
        public bool SynchronousLoading { get; set; }
        public bool SynchronosLoading { get => SynchronousLoading; set => SynchronousLoading = value; }
        public bool OrientationCorrection { get; set; } = true;
        public string AlphaMaskURL { get; set; }
        public bool CropToMask { get; set; }
        public FittingModeType FittingMode { get; set; }
        public SamplingModeType SamplingMode { get; set; }
        public int DesiredWidth { get; set; }
        public int DesiredHeight { get; set; }
        public bool FittingByLayout { get; set; }
        public LoadingStatusType LoadingStatus { get; private set; } = LoadingStatusType.Preparing;

        public event EventHandler<ResourceReadyEventArgs> ResourceReady;

        public void SetImage(string url) => ResourceUrl = url;
        public void SetImage(string url, Uint16Pair size) => ResourceUrl = url;
        public bool IsResourceReady() => LoadingStatus == LoadingStatusType.Ready;
        public void Reload() => ResourceUrl = resourceUrl;
        public void Play() { }
        public void Pause() { }
        public void Stop() { }

        internal override string HostDescription => resourceUrl != null ? $"image=\"{resourceUrl}\"" : base.HostDescription;

        public class ResourceReadyEventArgs : EventArgs
        {
            public View View { get; set; }
        }

        public enum LoadingStatusType { Preparing, Ready, Failed }
    }

    public class AnimatedImageView : ImageView
    {
        public AnimatedImageView() { }
        public int LoopCount { get; set; } = -1;
        public int FrameDelay { get; set; }
        public int CurrentFrame { get; set; }
        public int TotalFrame => 1;
    }
}
