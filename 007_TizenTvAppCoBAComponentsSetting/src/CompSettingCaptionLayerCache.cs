/*
 * Lists the caption layer's two tile component IDs, Off first and then On, each built from the
 * tile class ID and an enum member name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Tizen.TV.Service.CoBA.Core;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    public sealed class CompSettingCaptionLayerCache : ComponentCache
    {
        public override bool GetItems(out string[] items)
        {
            List<string> listItems = new List<string>();

            // Enum.GetName gives the member name, which CompSettingCaptionTile parses back with
            // Enum.Parse to learn its value.
            listItems.Add(Component.ComponentID(CompSettingCaptionTile.CLASS_ID, Enum.GetName(typeof(CaptionCommon.CaptionOnOff), CaptionCommon.CaptionOnOff.Off)));
            listItems.Add(Component.ComponentID(CompSettingCaptionTile.CLASS_ID, Enum.GetName(typeof(CaptionCommon.CaptionOnOff), CaptionCommon.CaptionOnOff.On)));

            items = listItems.ToArray();
            return true;
        }
    }
}
