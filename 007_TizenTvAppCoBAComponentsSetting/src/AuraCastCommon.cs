/*
 * Static helpers around one shared CDatamgr instance for the AuraCast keys: typed reads, a bool
 * write, and registration of bool change callbacks. ShowDisableInformation instead reads the
 * denied key through Vconf and shows a toast when AuraCast is unavailable.
 */
using Tizen.TV.Connectivity.Datamgr;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    public sealed class AuraCastCommon
    {
        public const string BROADCAST_STATUS = "db/vd-connectivity-data-mgr/BroadcastStatus";
        public const string AURACAST_DENIED = "memory/vd-connectivity-data-mgr/AuracastDenied";
        public const string AURACAST_FIRSTENABLE = "db/ug-bms-settings-tv/UIFirstRun";
        /// <summary>
        /// Shared by every call in this class, so registrations and reads all go through the same
        /// data manager object.
        /// </summary>
        private static CDatamgr connectivityDataManager = new CDatamgr();

        public static bool GetDataBool(string key)
        {
            // Starts at false, which is the value returned if Get does not write to it; GetDataInt
            // likewise starts at 0.
            bool value = false;
            connectivityDataManager.Get(key, ref value);
            return value;
        }

        public static int GetDataInt(string key)
        {
            int value = 0;
            connectivityDataManager.Get(key, ref value);
            return value;
        }

        public static void SetData(string key, bool value)
        {
            connectivityDataManager.Set(key, value);
        }

        public static void RegisterBoolDataChangedNofication(string key, CDatamgr.OnBoolChanged callback)
        {
            connectivityDataManager.RegisterDataChangedNofication(key, callback);
        }

        public static void DeregisterBoolDataChangedNofication(string key, CDatamgr.OnBoolChanged callback)
        {
            connectivityDataManager.DeregisterDataChangedNofication(key, callback);
        }

        /// <summary>
        /// Returns false with no popup when the denied value is 0. A value of 1 shows the disable
        /// toast, and any other value, such as 2, shows the unavailable text and the first-use text
        /// on two lines. Both nonzero paths return true.
        /// </summary>
        public static bool ShowDisableInformation()
        {
            Tizen.TV.System.Vconf.GetInt(AURACAST_DENIED, out int denied);

            switch (denied)
            {
                case 0:
                    return false;
                case 1:
                    CompSettingCommon.ShowToastPopup(ResourceAuraCast.Text(ResourceAuraCast.TextType.TEXT_AURACAST_DISABLE));
                    break;
                default:
                    CompSettingCommon.ShowToastPopup(ResourceAuraCast.Text(ResourceAuraCast.TextType.TEXT_AURACAST_UNAVAILABLE) + "\n" + ResourceAuraCast.Text(ResourceAuraCast.TextType.TEXT_AURACAST_DISABLE_FIRST_USE));
                    break;
            }
            return true;
        }
    }
}
