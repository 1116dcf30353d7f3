/*
 * Lists the default layer's children: the connection guide first when supported, then the
 * universal remote when the source manager reports MBR support.
 */
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Core.Manager;
 
namespace Tizen.Tv.App.CoBA.Components.Home
{
    public class CompSourceDefaultLayerList : ComponentCache
    {
        public CompSourceDefaultLayerList()
        {
 
        }
 
        public override bool GetItems(out string[] items)
        {
            List<string> itemlist = new List<string>();
            // Each entry is independent, so the result holds zero, one or two IDs; with neither
            // supported an empty array is returned with true.
            if (CompSourceCommon.IsConnectionGuideSupported)
            {
          itemlist.Add(CompSourceConnectionGuide.CLASS_ID);
            }

            if (SourceManager.GetInstance().IsMbrSupported())
            {
                itemlist.Add(CompSourceUniversalRemote.CLASS_ID);
            }

            foreach(string item in itemlist)
            {
                FSLogger.InfoC("  [CFL]: %s1", item);
            }

            // The array is built only after logging, so the log matches exactly what is returned.
            items = itemlist.ToArray();
 
            return true;
        }
    }
}
