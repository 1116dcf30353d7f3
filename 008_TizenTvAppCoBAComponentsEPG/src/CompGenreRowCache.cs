/*
 * Always reports one child, the genre layer's class ID, so the row's child list is that single
 * layer.
 */
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;

namespace Tizen.Tv.App.CoBA.Components.EPG
{
    internal class CompGenreRowCache : ComponentCache
    {
        public CompGenreRowCache(Component component) : base(component)
        {
            FSLogger.Info(Const.LOG_TAG + "CompGenreRowCache Constructor");
        }

        public override bool GetItems(out string[] items)
        {
            items = new string[] { CompGenreLayer.CLASS_ID };
            return true;
        }
    }
}
