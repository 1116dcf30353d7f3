/*
 * Supplies the ordered child class IDs for the settings layer and keeps both list managers in step
 * with what it returns.
 */
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    public sealed class CompSettingLayerList : ComponentCache
    {
        public override bool GetItems(out string[] items)
        {
            // In maintenance mode (value 1), the layer shows only CompSettingMore, and both
            // managers receive that single-item list, as the default list and as the context-aware
            // list.
            Tizen.TV.System.Vconf.GetInt("db/menu/maintenance_mode", out int maintenanceMode);
            if (maintenanceMode == 1)
            {
                List<string> t_items = new List<string>();
                t_items.Add(CompSettingMore.CLASS_ID);
                items = t_items.ToArray();
                
                Singleton<CompSettingListManager>.GetInstance().SetDefaultList(new List<string>(items));
                Singleton<CompSettingContextAwareManager>.GetInstance().UpdateList(new List<string>(items));
            
                return true;
            }
            // Otherwise the current order from CompSettingListManager is used. When it is null or
            // empty, the creator's list is used instead and flagged, so it gets stored as the
            // default. Example: current list empty, creator returns [A, B], giving items [A, B]
            // and SetDefaultList([A, B]).
            List<string> list = Singleton<CompSettingListManager>.GetInstance().GetCurrentList();
            LayerListFactory LLF = new LayerListFactory();
            LayerListCreator creator = LLF.LayerListCreatorInstance();
            // A creator is required even when a current list exists; without one, no items are
            // produced.
            if (creator == null)
            {
                items = null;
                return false;
            }
            bool bDefault = false;

            if (list == null || list.Count == 0)
            {
                list = creator.ComponentList();
                bDefault = true;
            }
            if (list == null)
            {
                items = null;
                return false;
            }
            if (list.Count <= 0)
            {
                items = null;
                return false;
            }

            items = new string[list.Count];
            for (int i = 0; i < list.Count; ++i)
            {
                items[i] = list[i];
            }

            if (bDefault)
            {
                Singleton<CompSettingListManager>.GetInstance().SetDefaultList(list);
            }
            Singleton<CompSettingContextAwareManager>.GetInstance().UpdateList(list);

            return true;
        }

    }
}
