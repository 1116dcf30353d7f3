/*
 * Lists the Luxo layer's children from the shared SourceData device list, dropping duplicates and
 * appending the device list component ID. It does this only while the TV-to-Luxo property is set.
 */
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;

namespace Tizen.Tv.App.CoBA.Components.Home
{
    public class CompSourceLuxoLayerList : ComponentCache
    {
        public CompSourceLuxoLayerList()
        {

        }

        public override bool GetItems(out string[] items)
        {
            List<string> itemList = new List<string>();
            // When the property is off, the result is an empty array and the method still returns
            // true.
            if (FSSystemProperty.IsTVtoLuxo)
            {
                foreach (var item in SourceData.GetInstance().LuxoDeviceList)
                {
                    // Keeps first occurrences in order; for ["a","a","b"] the children are a and
                    // b.
                    if (itemList.Contains(item) == false)
                    {
                        itemList.Add(item);
                        FSLogger.InfoC("Add Device for LUXO - %s1", item);
                    }
                }
                // Always added after the devices, even when no device is listed, so a Luxo-enabled
                // TV returns at least one ID.
                itemList.Add(Globals.CLASS_ID_EXTERNAL_TV_TO_LUXO_DEVICE_LIST);
            }
            items = itemList.ToArray();

            return true;
        }
    }
}
