using System.Collections.Generic;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.Tv.App.CoBA.Components.Home
{
    /// <summary>
    /// Texts, spoken name and UI JSON of the search tile (009's CompSearch); unknown enum values are logged and
    /// return an empty string.
    /// </summary>
    public class ResourceSearch
    {
        public enum TextType
        {
            Search,
            Ok,
            No_Tizen_search_content,
        }

        public enum UIType
        {
            Search,
        }

        public static string Text(TextType type)
        {
            switch (type)
            {
                case TextType.Search: return ResourceHelper.Text("COM_SID_SEARCH");
                case TextType.Ok: return ResourceHelper.Text("COM_SID_OK");
                case TextType.No_Tizen_search_content: return ResourceHelper.Text("TV_SID_HOME_NO_SEARCH_APP");
                default:
                    FSLogger.DebugC("Wrong type !!! : %s1", FSLogger.GetEnumName(type));
                    return "";
            }
        }

        /// <summary>The name the voice guide reads for the tile.</summary>
        public static string VoiceName()
        {
            return Text(TextType.Search);
        }

        /// <summary>
        /// The tile JSON: title, search icon (webp on lite devices, else svg) and an extension object that the
        /// tile completes; version is the product API index (the layout is the same for every index).
        /// </summary>
        public static string Data(UIType type, int version)
        {
            switch (type)
            {
                case UIType.Search:
                    string icon = ResourceHelper.GetPath("home_i_icon_search." + (FSSystemProperty.IsTizenLite ? "webp" : "svg"));
                    var ui = new Dictionary<string, object>
                    {
                        { "type", "System" },
                        { "title", Text(TextType.Search) },
                        { "focused_icon", icon },
                        { "unfocused_icon", icon },
                        { "extension", new Dictionary<string, object> { { "api_version", version } } },
                    };
                    return JsonMap.Serialize(ui);
            }
            FSLogger.DebugC("Wrong type !!! : %s1", FSLogger.GetEnumName(type));
            return "";
        }
    }
}
