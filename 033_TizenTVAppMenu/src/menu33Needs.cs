// Own code of the settings menu: forms its callers use of the menu's own classes (font styling of any text
// element, the tile with a group index, element names).
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX.Component;

namespace Tizen.TV.App.Menu
{
    internal partial class FontUtil
    {
        /// <summary>
        /// Styles a text box, a text button or a tooltip by font type (the sender only names the caller in the
        /// log); a scrollable text box wraps its lines so that it can be scrolled.
        /// </summary>
        public static void SetProperty(View view, FontType fontType, string sender = "", bool SetColor = true, bool isScrollable = false)
        {
            switch (view)
            {
                case TextBox textBox:
                    SetProperty(textBox, fontType, sender, SetColor);
                    if (isScrollable)
                    {
                        textBox.MultiLine = true;
                    }
                    break;
                case ButtonBasicText button:
                    SetProperty(button, fontType, sender, SetColor);
                    break;
                case Tooltip tooltip:
                    SetProperty(tooltip, fontType, sender);
                    break;
                case Component component when component.GetElement("Text") is TextBox text:
                    SetProperty(text, fontType, sender, SetColor);
                    break;
            }
        }
    }

    /// <summary>The font styling in the form text.SetProperty(fontType, sender, setColor).</summary>
    internal static class FontUtilExtension
    {
        public static void SetProperty(this TextBox textBox, FontUtil.FontType fontType, string sender = "", bool SetColor = true)
        {
            FontUtil.SetProperty(textBox, fontType, sender, SetColor);
        }
    }

    public partial class NSTile
    {
        /// <summary>The tile of a group (groupIndex is its depth in the tree).</summary>
        public NSTile(string menuID, string parentMenuID, string title, MenuItemUIData UIData, MenuItemHelpData _helpData, int groupIndex)
            : this(menuID, parentMenuID, title, groupIndex, UIData, _helpData)
        {
        }
    }

    internal partial class CommonData
    {
        /// <summary>The element name of a list's scroll bar area.</summary>
        public static readonly string ScrollBarArea = "ScrollBarArea";
    }

    /// <summary>Which accessibility setting the accessibility key toggles (by the factory region).</summary>
    internal enum ToggleAccType
    {
        NONE,
        CAPTION,
        AUDIODISCRIPTION,
    }

    /// <summary>State of the smoke-test flag file check: not checked yet, found, not found.</summary>
    internal enum SmokeTestFileExist
    {
        Checking,
        Exist,
        NotExist,
    }

    /// <summary>Message ids of the common translated words (each is its own msgid).</summary>
    internal static class BaseTranslationStr
    {
        public const string COM_SID_LEFT = "COM_SID_LEFT";
        public const string COM_SID_SEARCH = "COM_SID_SEARCH";
        public const string TV_SID_BUTTON = "TV_SID_BUTTON";
    }

    public static partial class CommonUtil
    {
        /// <summary>Values of the feature key product.product_type (4 is the signage (LFD) range start).</summary>
        public enum SystemInfoAudioVideoProductType
        {
            PRODUCT_TYPE_SMARTSIGN_RANGE_START = 4,
        }
    }

    internal partial class DataProvider
    {
        /// <summary>The engine's group codes of items (GetItemGroupId); the large-text items form their own group.</summary>
        public enum GroupType
        {
            FontSize = 100,
        }
    }

    internal partial class GUIConfig
    {
        /// <summary>The basic ease-out curve of the menu's panel animations.</summary>
        public static readonly global::Tizen.NUI.AlphaFunction Bezier2 = new global::Tizen.NUI.AlphaFunction(new global::Tizen.NUI.Vector2(0.17f, 0.17f), new global::Tizen.NUI.Vector2(0.3f, 1.0f));
    }
}
