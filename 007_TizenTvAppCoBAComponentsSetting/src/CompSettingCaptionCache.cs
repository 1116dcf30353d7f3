/*
 * Lists the child component classes for the caption accelerator, the accessibility menu layer and
 * the caption layer, and always reports success.
 */
using Tizen.TV.Service.CoBA.Core;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    public sealed class CompSettingCaptionCache : ComponentCache
    {
        public override bool GetItems(out string[] items)
        {
            items = new string[] { CompSettingAccessibilityMenuLayer.CLASS_ID, CompSettingCaptionLayer.CLASS_ID };
            return true;
        }
    }
}
