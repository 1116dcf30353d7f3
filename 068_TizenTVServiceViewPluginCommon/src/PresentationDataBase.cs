namespace Tizen.TV.Service.ViewPlugin.Common
{
    using global::System;
    using global::System.Collections.Generic;

    /// <summary>
    /// PresentationElement
    /// </summary>
    public class PresentationElement
    {
        /// <summary>
        /// UI Json
        /// </summary>
        public string UIJson { get; set; }

        /// <summary>
        /// Menu item.
        /// </summary>
        public List<PresentationMenuItem> Menu { get; set; }

        /// <summary>
        /// Is current Element
        /// </summary>
        public bool IsCurrentElement { get; set; }
    }

    /// <summary>
    /// PresentationDataBase
    /// </summary>
    public class PresentationDataBase
    {
        /// <summary>
        /// Used with a split limit of 2, so only the first '@' separates the class id from the
        /// instance id; further '@' characters stay in the instance id.
        /// </summary>
        private static readonly char[] separatorWord = { '@' };

        /// <summary>
        /// componentID
        /// </summary>
        public string componentID { get; set; }

        /// <summary>
        /// parentUID
        /// </summary>
        public int parentUID { get; set; }

        /// <summary>
        /// UID
        /// </summary>
        public int UID { get; set; }

        /// <summary>
        /// childEntityList
        /// </summary>
        public string childEntityList { get; set; }

        /// <summary>
        /// childElementList
        /// </summary>
        public string childElementList { get; set; }

        /// <summary>
        /// Visible
        /// </summary>
        public bool Visible { get; set; }

        /// <summary>
        /// Elements
        /// </summary>
        public List<PresentationElement> Elements = new List<PresentationElement>();

        /// <summary>
        /// GetClassID
        /// </summary>
        /// <returns>return class id</returns>
        public string GetClassID()
        {
            // The split always yields at least one entry, so the class id is the whole componentID
            // when there is no '@'. A null componentID throws here.
            var idInfo = componentID.Split(separatorWord, 2);
            return idInfo.Length > 0 ? idInfo[0] : null;
        }

        /// <summary>
        /// GetInstanceID
        /// </summary>
        /// <returns>return instance id</returns>
        public string GetInstanceID()
        {
            // For example, "Tile@42" gives "42", while "Tile" gives null.
            var idInfo = componentID.Split(separatorWord, 2);
            return idInfo.Length > 1 ? idInfo[1] : null;
        }
    }

    /// <summary>
    /// RootData
    /// </summary>
    public class RootData : PresentationDataBase
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public RootData()
        {
        }
    }

    /// <summary>
    /// CategoryData
    /// </summary>
    public class CategoryData : PresentationDataBase
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public CategoryData()
        {
        }
    }

    /// <summary>
    /// RowData
    /// </summary>
    public class RowData : PresentationDataBase
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public RowData()
        {
        }
    }

    /// <summary>
    /// SectionData
    /// </summary>
    public class SectionData : PresentationDataBase
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public SectionData()
        {
        }
    }

    /// <summary>
    /// TileData
    /// </summary>
    public class TileData : PresentationDataBase
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public TileData()
        {
        }
    }

    /// <summary>
    /// CP Row Table
    /// </summary>
    public class RowTable
    {
        /// <summary>
        /// Gets or sets title.
        /// </summary>
        public string title { get; set; }

        /// <summary>
        /// Gets or sets sub title.
        /// </summary>
        public string subtitle { get; set; }
    }

    /// <summary>
    /// CP Tile Table
    /// </summary>
    public class TileTable : RowTable
    {
        /// <summary>
        /// Gets or sets Type.
        /// </summary>
        public string type { get; set; }

        /// <summary>
        /// Gets or sets focused icon.
        /// </summary>
        public string focused_icon { get; set; }

        /// <summary>
        /// Gets or sets contents detail.
        /// </summary>
        public ContentsDetailTable content_detail { get; set; }
    }

    /// <summary>
    /// CP Contents Detail Table
    /// </summary>
    public class ContentsDetailTable
    {
        /// <summary>
        /// Gets or sets content title.
        /// </summary>
        public string content_title { get; set; }
    }

    /// <summary>
    /// CP Menu Item
    /// </summary>
    public class PresentationMenuItem : CoBA.BPI.MenuItem
    {
        /// <summary>
        /// Gets or sets component id.
        /// </summary>
        public string componentID { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="PresentationMenuItem" /> class.
        /// </summary>
        /// <param name="menuItem">Table menu item.</param>
        public PresentationMenuItem(CoBA.BPI.TableMenuItem menuItem)
        {
            // The source field names use a different casing and are copied one-to-one. componentID
            // is not set here.
            ID = menuItem.menuItemID;
            TitleType = menuItem.TitleType;
            Title = menuItem.Title;
            TitleImage = menuItem.TitleImage;
            Enable = menuItem.enable;
            Visible = menuItem.visible;
            VoiceType = menuItem.VoiceType;
        }

        /// <summary>
        /// Update menu item.
        /// </summary>
        public override void Update()
        {
        }
    }
}
