using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.CoBA.BPI
{
    /// <summary>Row of an entity in the business DB. Child lists are "_"-joined UIDs; the first
    /// element is kept inline in the entity row.</summary>
    public class TableEntity : TableBase
    {
        public string componentID { get; set; }
        public int parentUID { get; set; }
        public bool visible { get; set; }
        public string childEntityList { get; set; }
        public string childElementList { get; set; }
        public int elementCount { get; set; }
        public int elementIndex { get; set; }
        public string elementID { get; set; }
        public string UIJson { get; set; }
        public bool elementFocusable { get; set; }
        public int menuItemCount { get; set; }
        public string childMenuItemList { get; set; }
    }

    /// <summary>Row of an element after an entity's first.</summary>
    public class TableElement : TableBase
    {
        public int entityUID { get; set; }
        public string elementID { get; set; }
        public string UIJson { get; set; }
        public bool elementFocusable { get; set; }
        public int menuItemCount { get; set; }
        public string childMenuItemList { get; set; }
    }

    /// <summary>Row of a menu item of an element.</summary>
    public class TableMenuItem : TableBase
    {
        public int entityUID { get; set; }
        public int elementUID { get; set; }
        public string menuItemID { get; set; }
        public MenuTitleType TitleType { get; set; }
        public string Title { get; set; }
        public string TitleImage { get; set; }
        public bool enable { get; set; }
        public bool visible { get; set; }
        public VoiceMenuType VoiceType { get; set; }
        public int SelectLoadingTime { get; set; }
    }
}
