/*
 * Defines the menu's data records (pages, sections, items, and their UI and help data) and NSTile,
 * the per-menu tile that copies, compares and updates them. NSTileViewModel wraps a tile together
 * with a UI JSON object obtained from ResourceManager and a RISData built from the tile's help
 * data; its copy constructor deep-copies that JSON through DeepCopyUtil. Equality of tiles and
 * view models is value-based, with nested data compared through JSON serialisation. TileHelper
 * builds spoken guide text from a tile's display name and value, looking tiles up in DataManager
 * and some values in DataProvider.
 */
using System;
using System.Collections.Generic;
using System.Text.Json;
using System.Diagnostics;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.App.Menu
{
    /// <summary>
    /// One menu page: its menu ID, title, parent ID, list style and depth, with its items grouped
    /// into sections.
    /// </summary>
    public class PageData
    {
        // 所属菜单
        public string strMenuID { get; set; }
        // 菜单名称
        public string strTitle { get; set; }
        //父菜单
        public string strParentMenuID { get; set; }
        // 显示样式：grid/list    12 * n / 4 * n
        public string strPageListStyle { get; set; }
        // SectionData 列表
        public List<SectionData> SectionDataList { get; set; }

        //菜单深度
        public int depth { get; set; }
    }

    public class SectionData
    {
        // UI项列表
        public List<MenuItemData> MenuItemDataList { get; set; }
    }

    public class MenuItemData
    {
        // 数据的唯一标识
        public string strMenuID { get; set; }
        //主菜单和次菜单的分组标识  主菜单可以跳转到次菜单， 次菜单不可以跳转到主菜单, 主菜单显示为tile，没有子菜单的显示为icon
        public string strCategory { get; set; }

        //菜单排序使用
        public int nOrderIndex { get; set; }

        // UI部分数据
        public MenuItemUIData UIData { get; set; }

        // Help部分数据
        public MenuItemHelpData helpData { get; set; }


    }

    public class MenuItemUIData
    {
        public MenuItemUIData()
        {

        }

        /// <summary>
        /// Copies every property one by one. All of them are strings, numbers or booleans, so the
        /// new object shares no mutable state with the source. Any property added to the class must
        /// also be added here, or copies will lose it.
        /// </summary>
        public MenuItemUIData(MenuItemUIData data)
        {
            this.strUIStyle = data.strUIStyle;
            this.strSelectStyle = data.strSelectStyle;
            this.strDisplayIcon = data.strDisplayIcon;
            this.strDisplayName = data.strDisplayName;
            this.nGroupId = data.nGroupId;
            this.fMinValue = data.fMinValue;
            this.fMaxValue = data.fMaxValue;
            this.fStepValue = data.fStepValue;
            this.strItemValue = data.strItemValue;
            this.strItemDisplayValue = data.strItemDisplayValue;
            this.bVisible = data.bVisible;
            this.bDynamicVisible = data.bDynamicVisible;
            this.bEnable = data.bEnable;
            this.bSelect = data.bSelect;
            this.strItemFirstIcon = data.strItemFirstIcon;
            this.strItemSecondIcon = data.strItemSecondIcon;
            this.strListItemIconNormal = data.strListItemIconNormal;
            this.strListItemIconFocused = data.strListItemIconFocused;
            this.strListItemIconSelected = data.strListItemIconSelected;
            this.strListItemIconDimmed = data.strListItemIconDimmed;
            this.strBackgroundImageResource = data.strBackgroundImageResource;
            this.bFlagPin = data.bFlagPin;
        }

        // 菜单的界面样式
        public string strUIStyle { get; set; }
        //选中状态存储项目的值
        public string strSelectStyle { get; set; }
        // Icon 图标
        public string strDisplayIcon { get; set; }
        // 菜单显示名称
        public string strDisplayName { get; set; }

        // 按钮组， 保留后续功能
        public int nGroupId { get; set; }

        // 该菜单项的取值范围最小值
        public double fMinValue { get; set; }

        // 该菜单项的取值范围最大值
        public double fMaxValue { get; set; }

        // Slider,range歩进值
        public double fStepValue { get; set; }

        // 菜单项的值
        public string strItemValue { get; set; }

        // 菜单项的显示值
        public string strItemDisplayValue { get; set; }

        // 菜单项是否可见
        public bool bVisible { get; set; }

        // 菜单项是否根据其他条件变化是否见
        public bool bDynamicVisible { get; set; }

        // 菜单项是否可选中
        public bool bEnable { get; set; }

        public bool bSelect { get; set; }

        public bool bFlagPin { get; set; }

        // 多个图标时的第一个图标
        public string strItemFirstIcon { get; set; }

        // 多个图标时的第二个图标
        public string strItemSecondIcon { get; set; }

        //listItem icon normal状态路径
        public string strListItemIconNormal { get; set; }

        //listItem icon focused状态路径
        public string strListItemIconFocused { get; set; }

        //listItem icon dimmed 状态路径
        public string strListItemIconDimmed { get; set; }

        //listItem icon selected状态路径
        public string strListItemIconSelected { get; set; }

        //背景部件背景图个路径
        public string strBackgroundImageResource { get; set; }

        /// <summary>
        /// Serialises all public properties to JSON. NSTile.Equals compares UIData through this
        /// string, so two distinct objects holding the same values count as equal.
        /// </summary>
        public override string ToString()
        {
            return JsonSerializer.Serialize(this);
        }
    }

    public class MenuItemHelpData
    {
        public MenuItemHelpData()
        {

        }

        /// <summary>
        /// Copies all five help fields; as with the UI data copy, any new property must be added
        /// here too.
        /// </summary>
        public MenuItemHelpData(MenuItemHelpData data)
        {
            strHelpStyle = data.strHelpStyle;
            strHelpText = data.strHelpText;
            strHelpImagePath = data.strHelpImagePath;
            strDescription = data.strDescription;
            strDescriptionImage = data.strDescriptionImage;
        }

        // 帮助信息的样式
        public string strHelpStyle { get; set; }

        // 帮助文本
        public string strHelpText { get; set; }
        // 帮助图片路径
        public string strHelpImagePath { get; set; }

        // 帮助描述
        public string strDescription { get; set; }

        // 样式为 2 时的描述图片路径
        public string strDescriptionImage { get; set; }

        /// <summary>
        /// This JSON form is what NSTile.Equals compares for HelpData.
        /// </summary>
        public override string ToString()
        {
            return JsonSerializer.Serialize(this);
        }

    }

    public partial class NSTile
    {
        /// <summary>
        /// 资源ID，用于申请资源文件
        /// </summary>
        public string MenuID { get; set; }
        public string ParentMenuID { get; set; }

        /// <summary>
        /// 标题
        /// </summary>
        public string title { get; set; }

        public int depth { get; set; }

        /// <summary>
        /// 版本
        /// </summary>
        public int version { get; set; }

        public MenuItemUIData UIData { get; set; }

        public MenuItemHelpData HelpData { get; set; }
        /// <summary>
        /// Compared in Equals, but it is neither set by the parameterised constructor nor copied by
        /// the copy constructor, so in both cases it keeps its default.
        /// </summary>
        public TileUIType tileUIType { get; set; }

        public NSTile()
        {

        }

        /// <summary>
        /// version and tileUIType keep their defaults, and uIData and helpData are stored by
        /// reference, not copied.
        /// </summary>
        public NSTile(string menuID, string parentMenuID, string title, int depth, MenuItemUIData uIData, MenuItemHelpData helpData = null)
        {
            this.MenuID = menuID;
            this.ParentMenuID = parentMenuID;
            this.title = title;
            this.depth = depth;
            this.UIData = uIData;
            this.HelpData = helpData;
        }

        /// <summary>
        /// UIData and HelpData are copied into new objects, so edits to the copy do not reach the
        /// source tile. A null part stays null.
        /// </summary>
        public NSTile(NSTile tile)
        {
            this.MenuID = tile.MenuID;
            this.ParentMenuID = tile.ParentMenuID;
            this.title = tile.title;
            this.depth = tile.depth;
            this.version = tile.version;
            if (tile.UIData != null)
            {
                this.UIData = new MenuItemUIData(tile.UIData);
            }
            if (tile.HelpData != null)
            {
                this.HelpData = new MenuItemHelpData(tile.HelpData);
            }
        }

        public override string ToString()
        {
            return JsonSerializer.Serialize(this);
        }

        /// <summary>
        /// The display name goes into both title and UIData.strDisplayName. The value fields and
        /// help fields are written only when their container exists, so for a tile without UIData
        /// or HelpData only the title changes.
        /// </summary>
        public void UpdateDisplayString(string displayName, string helpText, string itemDisplayValue, string itemValue, string description)
        {
            this.title = displayName;
            if (this.UIData != null)
            {
                this.UIData.strDisplayName = displayName;
                this.UIData.strItemDisplayValue = itemDisplayValue;
                this.UIData.strItemValue = itemValue;
            }
            if(this.HelpData != null)
            {
                this.HelpData.strHelpText = helpText;
                this.HelpData.strDescription = description;
            }
        }

        /// <summary>
        /// Value equality over IDs, title, depth, tileUIType and the JSON forms of UIData and
        /// HelpData; version is not compared. When a part is null on both sides, that part compares
        /// equal, since null == null.
        /// </summary>
        public override bool Equals(object obj)
        {
            var statusTile = obj as NSTile;
            if (statusTile != null)
            {
                return (MenuID == statusTile.MenuID)
                       && (ParentMenuID == statusTile.ParentMenuID)
                       && (title == statusTile.title)
                    && (depth == statusTile.depth)
                       && (UIData?.ToString() == statusTile.UIData?.ToString())
                       && (HelpData?.ToString() == statusTile.HelpData?.ToString())
                       && (tileUIType == statusTile.tileUIType);
            }
            return false;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }

    //ViewModel是SubAppbase间传输数据的格式，生命周期与SubAppBase绑定，就不再持久化保存。
    //Source/ResourceManager/JSON文件中的数据会根据当前TV类型、菜单进度等转换为NSTile，NSTile中的UIData/Helpdata会根据TileUIType转换为对应的UIJson
    //UIJson和数据据相互转换
    //MenuManager中有NSTile，ResourceManager中有UIJson。UIJson可转为json格式。
    class NSTileViewModel
    {
        public string MenuID { get; set; }
        public string ParentMenuID { get; set; }
        public int version { get; set; }

        //这个Tile是为了方便菜单特定需求加入的。如果Menu消失或者菜单特定需求消失，可以通过紫这个Tile还原成JSON数据。
        public NSTile Tile { get; set; }
        //UIJson对象
        public TileUIJsonBase UIJson { get; set; }
        //帮助信息RIS
        public RISData RisData { get; set; }
        //传输类型
        public TileUIType tileUIType { get; set; }

        public NSTileViewModel()
        {

        }

        /// <summary>
        /// A null tile leaves every property at its default, including a null RisData. Otherwise
        /// ResourceManager produces the UI JSON from the menu ID and UI data, and RisData is always
        /// set, as an empty RISData when the tile has no help data.
        /// </summary>
        public NSTileViewModel(NSTile tile)
        {
            if (tile == null)
            {
                return;
            }
            this.MenuID = tile.MenuID;
            this.ParentMenuID = tile.ParentMenuID;
            Tile = tile;
            UIJson = Singleton<ResourceManager>.GetInstance().GetTileUIJson(tile.MenuID, tile.UIData);
            tileUIType = tile.tileUIType;
            this.version = tile.version;

            if (tile.HelpData != null)
            {
                RisData = TransMenuHelpDataTRisData(tile.HelpData);
            }
            else
            {
                RisData = new RISData();
            }
        }

        /// <summary>
        /// Copies the tile and the RIS data into new objects and deep-copies the UI JSON. A null
        /// UIJson comes back as null from DeepCopy, and tileUIType is not carried over, so it keeps
        /// its default.
        /// </summary>
        public NSTileViewModel(NSTileViewModel mode)
        {
            if (mode == null)
            {
                return;
            }
            this.MenuID = mode.MenuID;
            this.ParentMenuID = mode.ParentMenuID;
            // DeepCopy works from the runtime type, so a UI JSON object of a derived class is
            // still of that class in the copy.
            UIJson = mode.UIJson.DeepCopy<TileUIJsonBase>();
            this.version = mode.version;
            if (mode.Tile != null)
            {
                Tile = new NSTile(mode.Tile);
            }
            if (mode.RisData != null)
            {
                RisData = new RISData(mode.RisData);
            }
            else
            {
                RisData = new RISData();
            }
        }

        /// <summary>
        /// 用于AddItem(),ChangeItem()
        /// 用于切换菜单判断当前界面菜单与需要的菜单是否内容一致
        /// </summary>
        /// <param name="that"></param>
        /// <returns></returns>
        public bool IsSameVMMenuID(NSTileViewModel that)
        {
            //Must check MenuID, the source data from client of AddItem, ChangeItem just has MenuID.
            //The control create callback to pass a new data with different info to fresh the control on UI.
            return (this.MenuID == that.MenuID);
        }

        /// <summary>
        /// 用于updateItem()，判断当前界面菜单与需要的菜单是否内容一致
        /// </summary>
        /// <param name="that"></param>
        /// <returns></returns>
        public bool IsSame(NSTileViewModel that)
        {
            // A null argument is never treated as the same.
            if (that == null)
            {
                return false;
            }

            // Tile is compared through NSTile.Equals and the UI JSON through its own Equals, while
            // RIS data is compared by its ToString output; version is not part of the check.
            return (this.MenuID == that.MenuID)
                  && (this.ParentMenuID == that.ParentMenuID)
                  && (this.Tile.Equals(that.Tile))
                  && (RisData?.ToString() == that.RisData?.ToString())
                  && (this.UIJson.Equals(that.UIJson))
                  //tileUIType
                  && (this.tileUIType == that.tileUIType);
        }

        public override string ToString()
        {
            return JsonSerializer.Serialize(this);
        }

        /// <summary>
        /// Only style, text and image path are carried over; strDescription and strDescriptionImage
        /// are not mapped into the RIS data.
        /// </summary>
        private static RISData TransMenuHelpDataTRisData(MenuItemHelpData helpData)
        {
            var risData = new RISData
            {
                risStyle = helpData?.strHelpStyle,
                risText = helpData?.strHelpText,
                risImagePath = helpData?.strHelpImagePath
            };
            return risData;
        }
    }

    class TileHelper
    {
        public static string GetItemVoiceGuide(NSTileViewModel tileVM)
        {
            // Joins the display name and the spoken value. For example, with name "Contrast" and
            // display value "45" the result is "Contrast, 45, ". A null tile still yields ", "
            // because a null name concatenates as empty.
            return string.Concat(tileVM?.Tile?.UIData?.strDisplayName + ", ", GetItemDisplayValueVoiceGuide(tileVM?.Tile));
        }

        public static string GetItemVoiceGuide(NSTile tile)
        {
            return string.Concat(tile?.UIData?.strDisplayName + ", ", GetItemDisplayValueVoiceGuide(tile));
        }

        /// <summary>
        /// Returns "" for a null or empty ID or for an ID with no tile. Otherwise the translated
        /// template has its &lt;&lt;A&gt;&gt; placeholder replaced by the tile's display name, and
        /// a null name simply removes the placeholder.
        /// </summary>
        public static string GetSetOptionValueVoiceGuide(string menuID)
        {
            if (menuID == null || menuID.Length == 0 || menuID.Equals(""))
            {
                return "";
            }

            var tile = Singleton<DataManager>.GetInstance().GetTile(menuID);

            if (tile == null)
            {
                return "";
            }

            var strTtsId = CommonUtil.GetTranslation("COM_SID_POPUP_WIDGET_SELECT_GUIDE").Replace("<<A>>", tile.UIData?.strDisplayName);
            FSLogger.Info(strTtsId);
            return strTtsId;
        }

        /// <summary>
        /// Uses the same lookup and template as GetSetOptionValueVoiceGuide, but &lt;&lt;A&gt;&gt;
        /// is replaced by the spoken value, which ends with ", ".
        /// </summary>
        public static string GetSetItemValueVoiceGuide(string menuID)
        {
            if (menuID == null || menuID.Length == 0 || menuID.Equals(""))
            {
                return "";
            }

            var tile = Singleton<DataManager>.GetInstance().GetTile(menuID);

            if (tile == null)
            {
                return "";
            }

            var strTtsId = CommonUtil.GetTranslation("COM_SID_POPUP_WIDGET_SELECT_GUIDE").Replace("<<A>>", GetItemDisplayValueVoiceGuide(tile));
            FSLogger.Info(strTtsId);
            return strTtsId;
        }

        public static string GetItemDisplayValueVoiceGuide(NSTile tile)
        {
            if (tile == null)
            {
                return "";
            }
            var strTts = string.Empty;
            // Tiles with these menu IDs take their spoken value from DataProvider instead of
            // strItemDisplayValue; every other tile uses its display value. A non-null tile always
            // yields text ending with ", ", even when the value itself is null.
            if (tile.MenuID == "repeat-interval" || tile.MenuID == "sleeptimer" || tile.MenuID == "tint" || tile.MenuID == "devicename" || tile.MenuID == "dateset" || tile.MenuID == "dateset-atv" || tile.MenuID == "offtimer1-setup" || tile.MenuID == "brightness-auto" || tile.MenuID == "contrast-auto" || tile.MenuID == "color-auto")
            {
                return GetItemValueTTSFromDataProvider(tile);
            }
            else
            {
                strTts += tile.UIData?.strItemDisplayValue;
                strTts += ", ";
            }

            return strTts;
        }

        /// <summary>
        /// Asks DataProvider for both the value and the display value by menu ID, but only the
        /// value is spoken, followed by ", ".
        /// </summary>
        public static string GetItemValueTTSFromDataProvider(NSTile tile)
        {
            if (tile == null)
                return "";
            var strTts = string.Empty;
            var strItemValue = string.Empty;
            var strItemDisplayValue = string.Empty;
            var scheduler = Singleton<DataProvider>.GetInstance();
            scheduler.GetItemValueTTS(tile.MenuID, ref strItemValue, ref strItemDisplayValue);
            strTts += strItemValue;
            strTts += ", ";
            return strTts;
        }

        /// <summary>
        /// Adds the disabled phrase only when UIJson exists and Enable is false; a null view model
        /// or UIJson adds nothing.
        /// </summary>
        public static string GetEnableStatusVoiceGuide(NSTileViewModel tileVM)
        {
            string status = "";
            if (tileVM != null && tileVM.UIJson?.Enable == false)
            {
                status += CommonUtil.GetTranslation("TV_SID_DISABLED");
                status += ", ";
            }
            FSLogger.Debug($"tts {status}");
            return status;
        }

        /// <summary>
        /// Only tiles with the OptionTitle or IconTitleAniOption style, whose UI JSON is an
        /// OptionTileUIJson with Selected true, get the selected phrase; every other case returns
        /// "".
        /// </summary>
        public static string GetSelectedStatusVoiceGuide(NSTileViewModel tileVM)
        {
            string status = "";
            if ((tileVM != null && tileVM.UIJson?.Style == TileStyle.OptionTitle) || (tileVM != null && tileVM.UIJson?.Style == TileStyle.IconTitleAniOption))
            {
                OptionTileUIJson tOptionUIJson = tileVM?.UIJson as OptionTileUIJson;
                if (tOptionUIJson != null)
                {
                    FSLogger.Debug($"Selected {tOptionUIJson.Selected}");
                    if (tOptionUIJson.Selected == true)
                    {
                        status += CommonUtil.GetTranslation("COM_TV_SID_SELECTED_KR_SELECT");
                        status += ", ";
                    }
                }
            }
            
            FSLogger.Debug($"tts {status}");
            return status;
        }
    }
}
