/*
 * Child-list cache that decides whether the settings area holds the edit layer next to the main
 * layer.
 */
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    public sealed class CompSettingList : ComponentCache
    {
        private string instanceId;

        public CompSettingList(string instanceId)
        {
            FSLogger.DebugC("instanceId: %s1", instanceId);
            this.instanceId = instanceId;
        }

        public override bool GetItems(out string[] items)
        {
            bool hideMultiViewSettings;
            // The edit layer is added only when the USE_FACTORY_MENU_GALAXY0 flag is false and
            // maintenance mode is 0. For example, maintenance mode 1 yields just CompSettingLayer.
            // GetItems returns true either way.
            FSConfigAdapter.GetInstance().GetConfigBool(FSConfigAdapter.BoolKey.USE_FACTORY_MENU_GALAXY0, out hideMultiViewSettings);

            Tizen.TV.System.Vconf.GetInt("db/menu/maintenance_mode", out int maintenanceMode);
            if(!hideMultiViewSettings && maintenanceMode == 0)
            {
                items = new string[]
                {
                    CompSettingLayer.CLASS_ID,
                    CompSettingEditLayer.CLASS_ID
                };
                return true;
            }
            else
            {
                items = new string[]
                {
                    CompSettingLayer.CLASS_ID
                };
                return true;
            }
        }
    }
}
