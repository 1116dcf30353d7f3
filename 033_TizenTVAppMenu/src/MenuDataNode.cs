/*
 * Holds the data of one menu item: names, value and display value, parent link, visibility and
 * enable flags, help content, a numeric min/max/step range, group, sequence and PIN flag. String
 * properties start as empty strings and the numbers start at 0. The full constructor and Clone
 * each assign every property, so a new property must be added to both.
 */
namespace Tizen.TV.App.Menu
{
    /// <summary>
    /// 메뉴의 Node
    /// 메뉴 관련 모든 정보 저장
    /// </summary>
    public class MenuDataNode
    {
        public string strUIStyle { get; set; } = string.Empty;
        public string strSelectStyle { get; set; } = string.Empty;
        public string strDisplayName { get; set; } = string.Empty;
        public string strDescription { get; set; } = string.Empty;
        public string strItemValue { get; set; } = string.Empty;
        public string strItemDisplayValue { get; set; } = string.Empty;
        public string strCurrentMenuID { get; set; } = string.Empty;
        public string strParentMenuID { get; set; } = string.Empty;
        public string strHelpStyle { get; set; } = string.Empty;
        public string strHelpText { get; set; } = string.Empty;
        public string strHelpImagePath { get; set; } = string.Empty;
        public string strCategory { get; set; } = string.Empty;
        ///maximum byte 4K limit
        public string strDescriptionImage { get; set; } = string.Empty;

        /// <summary>
        /// Leaves depth at 0, while the full constructor defaults it to 1, and leaves bEnable
        /// false.
        /// </summary>
        public MenuDataNode()
        {
        }

        /// <summary>
        /// Parameters up to groupID are required and the rest are optional. With only the required
        /// ones, bEnable is false, depth is 1, min, max and step are 0, and the optional strings
        /// are empty. Null arguments are stored as given, so the empty-string defaults only hold
        /// when nothing passes null.
        /// </summary>
        public MenuDataNode(string strDisplayName, bool bVisible, string strCurrentMenuID, string strParentMenuID, string strHelpStyle, string strHelpText, string strHelpImagePath, int groupID,
        string strUIStyle = "", string strSelectStyle = "", string strDescription = "", string strItemValue = "", string strItemDisplayValue = "", bool bDynamicVisible = false, bool bEnable = false, int depth = 1,
        double minValue = 0, double maxValue = 0, double stepValue = 0, string strCategory = "", int iSequence = 0, int iNeedPin = 0, string strDescriptionImage = "")
        {
            //basic
            this.strDisplayName = strDisplayName;
            this.bVisible = bVisible;
            this.strCurrentMenuID = strCurrentMenuID;
            this.strParentMenuID = strParentMenuID;
            //detail
            this.strUIStyle = strUIStyle;
            this.strSelectStyle = strSelectStyle;
            this.strDescription = strDescription;
            this.strItemValue = strItemValue;
            this.strItemDisplayValue = strItemDisplayValue;
            this.bDynamicVisible = bDynamicVisible;
            this.bEnable = bEnable;
            this.depth = depth;
            this.strHelpStyle = strHelpStyle;
            this.strHelpText = strHelpText;
            this.strHelpImagePath = strHelpImagePath;

            this.dMinValue = minValue;
            this.dMaxValue = maxValue;
            this.dStepValue = stepValue;

            this.strCategory = strCategory;
            this.iGroupID = groupID;
            this.iSequence = iSequence;
            this.iNeedPin = iNeedPin;
            this.strDescriptionImage = strDescriptionImage;
        }

        /// <summary>
        /// Builds a copy through Clone; a null source throws a NullReferenceException when its
        /// first property is read.
        /// </summary>
        public MenuDataNode(MenuDataNode node)
        {
            Clone(node);
        }

        /// <summary>
        /// Overwrites every property of this node with the source's values, one property at a time.
        /// Strings are immutable, so sharing them gives an independent copy.
        /// </summary>
        public void Clone(MenuDataNode node)
        {
            //basic
            this.strDisplayName = node.strDisplayName;
            this.bVisible = node.bVisible;
            this.strCurrentMenuID = node.strCurrentMenuID;
            this.strParentMenuID = node.strParentMenuID;
            //detail
            this.strUIStyle = node.strUIStyle;
            this.strSelectStyle = node.strSelectStyle;
            this.strDescription = node.strDescription;
            this.strItemValue = node.strItemValue;
            this.strItemDisplayValue = node.strItemDisplayValue;
            this.bDynamicVisible = node.bDynamicVisible;
            this.bEnable = node.bEnable;
            this.depth = node.depth;
            this.strHelpStyle = node.strHelpStyle;
            this.strHelpText = node.strHelpText;
            this.strHelpImagePath = node.strHelpImagePath;

            this.dMinValue = node.dMinValue;
            this.dMaxValue = node.dMaxValue;
            this.dStepValue = node.dStepValue;

            this.strCategory = node.strCategory;
            this.iGroupID = node.iGroupID;
            this.iSequence = node.iSequence;
            this.iNeedPin = node.iNeedPin;
            this.strDescriptionImage = node.strDescriptionImage;
        }

        public bool bVisible { get; set; }
        public bool bDynamicVisible { get; set; }
        public bool bEnable { get; set; }
        public int depth { get; set; }

        public double dMinValue { get; set; }
        public double dMaxValue { get; set; }
        public double dStepValue { get; set; }

        public int iGroupID { get; set; }
        public int iSequence { get; set; }
        public int iNeedPin { get; set; }

    }
}
