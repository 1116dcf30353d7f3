using Tizen.NUI;
using Tizen.TV.Broadcast.TVService;

namespace Tizen.TV.App.Menu
{
    /// <summary>
    /// Carries new values for one menu entry, covering its display, range, visibility and help
    /// fields. Min, max and step exist both with the f prefix and with the d prefix, and each
    /// property is set on its own.
    /// </summary>
    public class MenuUpdateNode
    {
        /// <summary>
        /// Unset properties keep their defaults: strings stay null, numbers 0 and flags false,
        /// including bVisible, bEnable and updateItemDisplayValue. Nothing in this class records
        /// which fields were set, so set every field that should take effect.
        /// </summary>
        public MenuUpdateNode()
        {
        }

        /// <summary>
        /// ui style
        /// </summary>
        public string strUIStyle { get; set; }

        /// <summary>
        /// select style
        /// </summary>
        public string strSelectStyle { get; set; }

        /// <summary>
        /// display name
        /// </summary>
        public string strDisplayName { get; set; }

        /// <summary>
        /// desc
        /// </summary>
        public string strDescription { get; set; }

        /// <summary>
        /// set value double
        /// </summary>
        public double fMinValue { get; set; }

        /// <summary>
        /// set value double
        /// </summary>
        public double fMaxValue { get; set; }

        /// <summary>
        /// set value double
        /// </summary>
        public double fStepValue { get; set; }

        /// <summary>
        /// 当前值
        /// </summary>
        public string strItemValue { get; set; }

        /// <summary>
        /// 当前显示的值
        /// </summary>
        public string strItemDisplayValue { get; set; }

        /// <summary>
        /// 是否显示
        /// </summary>
        public bool bVisible { get; set; }

        /// <summary>
        /// 是否动态显示
        /// </summary>
        public bool bDynamicVisible { get; set; }

        /// <summary>
        /// 是否可用
        /// </summary>
        public bool bEnable { get; set; }

        /// <summary>
        /// tile 层级
        /// </summary>
        public int depth { get; set; }

        /// <summary>
        /// tile id
        /// </summary>
        public string strCurrentMenuID { get; set; }

        /// <summary>
        /// 所属tile
        /// </summary>
        public string strParentMenuID { get; set; }

        /// <summary>
        /// help style
        /// </summary>
        public string strHelpStyle { get; set; }

        /// <summary>
        /// help text
        /// </summary>
        public string strHelpText { get; set; }

        /// <summary>
        /// help img path
        /// </summary>
        public string strHelpImagePath { get; set; }

        /// <summary>
        /// set value double
        /// </summary>
        public double dMinValue { get; set; }

        /// <summary>
        /// set value double
        /// </summary>
        public double dMaxValue { get; set; }

        /// <summary>
        /// set value double
        /// </summary>
        public double dStepValue { get; set; }

        /// <summary>
        /// item category
        /// </summary>
        public string strCategory { get; set; }

        /// <summary>
        /// is update
        /// </summary>
        public bool updateItemDisplayValue { get; set; } = false;
    }
}
