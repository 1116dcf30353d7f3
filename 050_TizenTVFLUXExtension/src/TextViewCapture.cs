/*
 * Renders a string into a captured pixel buffer. Start builds a TextLabel from the properties set
 * beforehand, attaches it to the window's default layer and starts an exclusive Capture of the
 * label's area. When the capture finishes, OnCaptureFinished detaches the label. On success it
 * raises TextCaptureFinished with a pointer to the captured pixels plus their width, height and
 * format. Dispose unhooks the capture handler, releases the label and the capture, and drops every
 * subscriber.
 */
using System;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;

namespace Tizen.TV.FLUX.Extension
{
    internal class TextViewCapture : IDisposable
    {
        public event EventHandler TextCaptureFinished;

        private Size size;
        private Capture capture = null;
        private TextLabel textLabel = null;

        private string text = "";
        /// <summary>
        /// Defaults apply when the caller sets nothing: 50 point, centered both ways, single line.
        /// </summary>
        private float textFontSize = 50f;
        private HorizontalAlignment horizontalAlignment = HorizontalAlignment.Center;
        private VerticalAlignment verticalAlignment = VerticalAlignment.Center;

        private string fontFamily = "QuavilorOneUI_500";
        /// <summary>
        /// No default; both colors are copied by MakeTextView when Start runs.
        /// </summary>
        private Color textBGColor;
        private Color textColor;

        private PropertyMap shadowMap = new PropertyMap();
        private PropertyMap underLineMap = new PropertyMap();
        private PropertyMap fontStyleMap = new PropertyMap();

        private bool multiLine = false;

        public TextViewCapture()
        {
        }

        public void Start()
        {
            MakeTextView();

            // MakeTextView runs first because the capture reads the label's position, size and
            // background color.
            capture = new Capture();
            capture.IsExclusive = true;
            capture.Finished += OnCaptureFinished;

            // Make Capture
            capture.Start(textLabel, textLabel.Position, textLabel.Size2D, "", textLabel.BackgroundColor);
        }

        public void MakeTextView()
        {
            textLabel = new TextLabel();
            textLabel.Text = text;
            // Size is converted through Size2D, so the label gets integer dimensions.
            textLabel.Size = new Size((Size2D)size);
            // Colors are copied into new instances, so changing the caller's Color objects after
            // Start leaves the label unchanged.
            textLabel.TextColor = new Color(textColor);
            textLabel.BackgroundColor = new Color(textBGColor);
            textLabel.PointSize = textFontSize;
            textLabel.HorizontalAlignment = HorizontalAlignment;
            textLabel.VerticalAlignment = VerticalAlignment;
            textLabel.Shadow = shadowMap;
            textLabel.Underline = underLineMap;
            textLabel.FontStyle = fontStyleMap;
            textLabel.FontFamily = fontFamily;
            textLabel.MultiLine = multiLine;

            // The label stays in the default layer until OnCaptureFinished unparents it, whether
            // or not the capture succeeded.
            Window.Instance.GetDefaultLayer().Add(textLabel);
        }

        private void OnCaptureFinished(object sender, CaptureFinishedEventArgs e)
        {
            try
            {
                // Detaches first, so the label leaves the layer even if reading the buffer below
                // throws.
                textLabel?.Unparent();

                TextCaptureFinishedEventArgs args = new TextCaptureFinishedEventArgs();

                args.Success = e.Success;

                // Handlers are notified only on success, so the Success they receive is always
                // true; a failure is only logged.
                if (e.Success)
                {
                    ELog.I($"TextViewCapture success to get textview");

                    PixelBuffer pixelBuffer = capture?.GetCapturedBuffer();

                    // CapturedBuffer is a raw pointer taken from the PixelBuffer; only the pointer
                    // and its dimensions are copied into the event arguments.
                    args.CapturedBuffer = pixelBuffer.GetBuffer();
                    args.BufferWidth = (int)pixelBuffer.GetWidth();
                    args.BufferHeight = (int)pixelBuffer.GetHeight();
                    args.BufferFormat = pixelBuffer.GetPixelFormat();
                    
                    TextCaptureFinished?.Invoke(this, args);
                }
                else
                {
                    ELog.I($"TextViewCapture failure to get textview");
                }
            }
            catch (Exception error)
            {
                ELog.I("Exception Msg: " + error.Message);
            }
        }

        public void Dispose()
        {
            textLabel?.Dispose();
            textLabel = null;

            // The handler is detached before the capture is disposed, so OnCaptureFinished is no
            // longer subscribed once the capture is released.
            if (capture != null)
                capture.Finished -= OnCaptureFinished;
            capture?.Dispose();
            capture = null;

            // Setting the event to null removes all subscribers at once.
            TextCaptureFinished = null;

            ELog.I($"TextViewCapture Dispose Called[{GetHashCode()}]");
        }

        public class TextCaptureFinishedEventArgs : EventArgs
        {
            public bool Success { get; set; } = false;

            public IntPtr CapturedBuffer { get; set; } = IntPtr.Zero;

            public int BufferWidth { get; set; } = 0;

            public int BufferHeight { get; set; } = 0;

            public PixelFormat BufferFormat { get; set; }
        }

        /// <summary>
        /// The property accessors only store values. A change takes effect at the next Start, when
        /// MakeTextView copies the values into a new label.
        /// </summary>
        public string Text { get => text; set => text = value; }

        public Size Size { get => size; set => size = value; }

        public Color TextBGColor { get => textBGColor; set => textBGColor = value; }

        public Color TextColor { get => textColor; set => textColor = value; }

        public float TextFontSize { get => textFontSize; set => textFontSize = value; }

        public HorizontalAlignment HorizontalAlignment { get => horizontalAlignment; set => horizontalAlignment = value; }

        public VerticalAlignment VerticalAlignment { get => verticalAlignment; set => verticalAlignment = value; }

        public PropertyMap ShadowMap { get => shadowMap; set => shadowMap = value; }

        public PropertyMap UnderLineMap { get => underLineMap; set => underLineMap = value; }

        public PropertyMap FontStyleMap { get => fontStyleMap; set => fontStyleMap = value; }

        public string FontFamily { get => fontFamily; set => fontFamily = value; }

        public bool MultiLine { get => multiLine; set => multiLine = value; }
    }
}
