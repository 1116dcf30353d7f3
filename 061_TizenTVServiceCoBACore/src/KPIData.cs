using System.Collections.Generic;
using System.Reflection;
using System.Text.Json;
using Tizen.TV.Service.CoBA.BPI;

namespace Tizen.TV.Service.CoBA.Core
{
    /// <summary>
    /// One KPI log event (KPIManager, KPILogger): its kind (TcName) and the values the sender
    /// fills in. GetEventInformation turns it into the event name, category and description
    /// (a JSON object of the values that were set) that the event logger takes.
    /// </summary>
    internal class KPIData
    {
        public enum TcNameType
        {
            NONE = 0,
            BOOTING_HOME,
            CONTENT_CLICK_HOME,
            CONTENT_IMPRESSION_HOME,
            DEL_LAUNCHER,
            DISABLE_TVPLUS,
            GROUP_IMPRESSION_HOME,
            IMPRESSION_MEDIA,
            LANDING_MEDIA,
            LANDING_SIDEBAR,
            LANDING_TAB,
            MENU,
            SELECT_ADDTOHOME,
            SELECT_ICON,
            SELECT_LAUNCHER,
            SELECT_MAXPOP,
            SELECT_MOVE,
            SELECT_PIG,
            SELECT_SHORTCUT,
            VW_CONTENT_CLICK_HOME,
            VW_CONTENT_IMPRESSION_HOME,
            VW_SELECT_PIG,
            VW_SELECT_SHORTCUT,
        }

        public TcNameType TcName = TcNameType.NONE;

        // Common to every event (KPILogger.Send)
        public string InReference;
        public string ExtraReference;
        public string ugTargetGruop;
        public RemoteType CurrentRemoteType = RemoteType.NONE;

        // Tile and tab
        public string tabName;
        public string TileID;
        public int TileCount;
        public int PositionIndex;
        public int OrigianlPositionIndex;
        public string ContentType;
        public string ContentInfo;
        public string MoveTab;
        public string TabDu;

        // Selection and viewing
        public string ClickType;
        public string SourceType;
        public string SourceInfo;
        public int TimeFocus;
        public string ActionInfo;

        // Impressions
        public string GroupTitle;
        public string GroupPos;
        public string ContentPos;
        public string ContentTitles;
        public int RowNum;
        public string RowTitles;
        public string RowIDs;

        // Hiding
        public int Duration;
        public string HideReason;
        public string BarReference;
        public string BarHideReason;
        public string TypeList;
        public string InfoList;
        public string IDList;
        public int AutoStart;
        public int AppBooting;

        // Accelerators (menu)
        public int AccCount;
        public int AccPos;
        public string AccSecInfo;
        public string AccType;
        public string AccInfo;
        public string AccTypeList;
        public string AccInfoList;

        // Booting times
        public int MainStart;
        public int MainEnd;
        public int CreateStart;
        public int CreateEnd;
        public int Ready;
        public int Show;
        public string Extra;

        /// <summary>
        /// Event name = the TC name, category = the service name, description = the set values as
        /// JSON. A TC of NONE gives an empty description, so nothing is sent.
        /// </summary>
        public void GetEventInformation(TcNameType tcName, out string eventName, out string category, out string desc, string serviceName)
        {
            eventName = tcName.ToString();
            category = serviceName;
            desc = "";
            if (tcName == TcNameType.NONE)
            {
                return;
            }

            var values = new Dictionary<string, object>();
            foreach (FieldInfo field in typeof(KPIData).GetFields(BindingFlags.Public | BindingFlags.Instance))
            {
                if (field.Name == nameof(TcName))
                {
                    continue;
                }

                object value = field.GetValue(this);
                if (value is string text && string.IsNullOrEmpty(text) || value is int number && number == 0)
                {
                    continue;
                }

                values[field.Name] = value is RemoteType ? value.ToString() : value;
            }

            desc = JsonSerializer.Serialize(values);
        }
    }
}
