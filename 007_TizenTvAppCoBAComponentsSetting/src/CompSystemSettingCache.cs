/*
 * Child-list cache for the system settings component; GetItems always succeeds with the single
 * class ID "s/setting".
 */
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Core;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    public class CompSystemSettingCache : ComponentCache
    {
        public override bool GetItems(out string[] items)
        {
            items = new string[]
            {
                "s/setting"
            };
            return true;
        }


    }
}
