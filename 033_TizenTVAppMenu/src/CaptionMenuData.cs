/*
 * Holds the digital caption display options read from settings keys under the
 * db/menu/caption/digitalcaptionoptions prefix: size, font style, caption style, colours,
 * opacities and edge settings. The constructor sets nothing, so every property is 0 until Update
 * runs. After that, the properties reflect what CommonUtil.GetIntVconfKeyValue returned at the
 * last Update call.
 */
namespace Tizen.TV.App.Menu
{
    public class CaptionMenuData
    {
        public CaptionMenuData() { }
        /// <summary>
        /// Reads the eleven keys one after another and stores each integer as returned, with no
        /// range check or caching, so each call refreshes every property.
        /// </summary>
        public void Update()
        {
            fontSize = CommonUtil.GetIntVconfKeyValue("db/menu/caption/digitalcaptionoptions/size");
            fontStyle = CommonUtil.GetIntVconfKeyValue("db/menu/caption/digitalcaptionoptions/fontstyle");
            captionStyle = CommonUtil.GetIntVconfKeyValue("db/menu/caption/digitalcaptionoptions/style");
            FontColor = CommonUtil.GetIntVconfKeyValue("db/menu/caption/digitalcaptionoptions/fontcolor");
            BgColor = CommonUtil.GetIntVconfKeyValue("db/menu/caption/digitalcaptionoptions/backgroundcolor");
            WindowColor = CommonUtil.GetIntVconfKeyValue("db/menu/caption/digitalcaptionoptions/windowcolor");
            FontOpacity = CommonUtil.GetIntVconfKeyValue("db/menu/caption/digitalcaptionoptions/fontopacity");
            BgOpacity = CommonUtil.GetIntVconfKeyValue("db/menu/caption/digitalcaptionoptions/backgroundopacity");
            WindowOpacity = CommonUtil.GetIntVconfKeyValue("db/menu/caption/digitalcaptionoptions/windowopacity");
            EdgeType = CommonUtil.GetIntVconfKeyValue("db/menu/caption/digitalcaptionoptions/edgetype");
            EdgeColor = CommonUtil.GetIntVconfKeyValue("db/menu/caption/digitalcaptionoptions/edgecolor");

        }

        /// <summary>
        /// Public setters allow callers to change values, but the next Update overwrites them all.
        /// </summary>
        public int fontSize { get; set; }
        public int fontStyle { get; set; }
        public int captionStyle { get; set; }
        public int FontColor { get; set; }
        public int BgColor { get; set; }
        public int WindowColor { get; set; }
        public int FontOpacity { get; set; }
        public int BgOpacity { get; set; }
        public int WindowOpacity { get; set; }
        public int EdgeType { get; set; }
        public int EdgeColor { get; set; }
    }
}
