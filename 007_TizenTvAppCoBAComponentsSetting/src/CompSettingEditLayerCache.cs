/*
 * Child-list cache for the edit layer; GetItems always succeeds and yields exactly one class ID,
 * CompSettingEdit's.
 */
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Core;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    public class CompSettingEditLayerCache : ComponentCache
    {
        public override bool GetItems(out string[] items)
        {
            items = new string[]
            {
                CompSettingEdit.CLASS_ID
            };
            return true;
        }
    }
}
