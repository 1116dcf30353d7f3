using System.Collections.Generic;

namespace Tizen.TV.Service.CoBA.BPI
{
    /// <summary>A message box: title, contents and buttons; Show hands it to the presentation.</summary>
    public partial class MessageBox
    {
        public enum MsgType
        {
            Message,
            IconAndTitle,
            CAAddAccountGuideView,
        }

        /// <summary>A button of the message box; its handler runs when the user selects it.</summary>
        public partial class Button
        {
            public delegate void ButtonSelectHandler();

            private readonly string text;
            private readonly ButtonSelectHandler handler;

            public Button(string text, ButtonSelectHandler handler = null)
            {
                this.text = text;
                this.handler = handler;
            }

            /// <summary>The button as 012 names its arguments: Button(text: ..., selectHandler: ...).</summary>
            public Button(ButtonSelectHandler selectHandler, string text)
                : this(text, selectHandler)
            {
            }

            public ButtonSelectHandler Handler() => handler;

            public string Text()
            {
                return text;
            }
        }

        private static int lastID = 0;

        private readonly string title;
        private readonly string contents;
        private readonly List<Button> buttons;
        private readonly int focusIndex;
        private readonly DimType dimType;
        private MsgType type = MsgType.Message;
        private string detail;

        public MessageBox(string title, string contents, List<Button> buttons, int focusIndex = 0, DimType dimType = DimType.NONE)
        {
            this.title = title;
            this.contents = contents;
            this.buttons = buttons ?? new List<Button>();
            this.focusIndex = focusIndex;
            this.dimType = dimType;
            ID = global::System.Threading.Interlocked.Increment(ref lastID);
        }

        /// <summary>A box with a detail text under the contents (Disclaimer).</summary>
        public MessageBox(string title, string contents, string detail, List<Button> buttons, int focusIndex = 0, DimType dimType = DimType.NONE)
            : this(title, contents, buttons, focusIndex, dimType)
        {
            this.detail = detail;
        }

        /// <summary>A box with the dimming given by name type (the home app, 005).</summary>
        public MessageBox(string title, string contents, List<Button> buttons, DimType type)
            : this(title, contents, buttons, 0, type)
        {
        }

        public MessageBox(string textOfTitle, string textOfContents, List<Button> listOfButtons)
            : this(textOfTitle, textOfContents, listOfButtons, 0, DimType.NONE)
        {
        }

        public int ID { get; set; }

        public string Image { get; private set; }

        public string IconImage { get; private set; }

        public List<string> ExtraContents { get; private set; }

        public MsgType Type() => type;

        public string Title() => title;

        public string Contents() => contents;

        public string Detail() => detail;

        public List<Button> ListButtons() => buttons;

        public int FocusButtonIndex() => focusIndex;

        public DimType GetDimType() => dimType;

        public void SetType(MsgType type)
        {
            this.type = type;
        }

        public void SetImage(string image)
        {
            Image = image;
        }

        public void SetIconImage(string image)
        {
            IconImage = image;
        }

        public void SetExtraContents(List<string> contents)
        {
            ExtraContents = contents;
        }

        /// <summary>Shows the box through the presentation; false when there is none.</summary>
        public bool Show()
        {
            BPIBase bpi = BPIFactory.GetInstance();
            if (bpi == null)
            {
                return false;
            }
            bpi.ShowMessageBox(this);
            return true;
        }
    }

    /// <summary>A short message shown for a while; Show hands it to the presentation.</summary>
    public partial class ToastPopup
    {
        public enum Type
        {
            NORMAL,
            Normal = NORMAL,
            Default = NORMAL,
            IMAGE_TOP,
            Image = IMAGE_TOP,
            Information,
        }

        public enum Position
        {
            Bottom,
            BOTTOM = Bottom,
            PositionTextDefault = Bottom,
            PositionTextBottom,
            BOTTOM_LEFT,
            CUSTOM,
            PositionImage,
            PositionTextImageBottom,
        }

        public const int DefaultTimeout = 3000;

        private readonly string message;
        private readonly Position position;
        private readonly int timeout;
        private string imageUrl;
        private string bgImageUrl;

        public ToastPopup(string message, Type type = Type.NORMAL, Position position = Position.Bottom, int timeout = DefaultTimeout)
        {
            this.message = message;
            this.position = position;
            this.timeout = timeout;
        }

        /// <summary>The timeout in milliseconds as an unsigned value (012's ToastTimeOut).</summary>
        public ToastPopup(string message, Type type, Position position, uint timeout)
            : this(message, type, position, (int)timeout)
        {
        }

        public string Message() => message;

        public Position ToastPosition() => position;

        public uint Timeout() => (uint)timeout;

        public string ImageUrl() => imageUrl;

        public string BGImageUrl() => bgImageUrl;

        public void SetImageUrl(string url)
        {
            imageUrl = url;
        }

        public void SetBGImageUrl(string url)
        {
            bgImageUrl = url;
        }

        /// <summary>Shows the toast through the presentation; false when there is none.</summary>
        public bool Show()
        {
            BPIBase bpi = BPIFactory.GetInstance();
            if (bpi == null)
            {
                return false;
            }
            bpi.ShowToastPopup(this);
            return true;
        }
    }
}
