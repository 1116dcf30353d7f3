/*
 * Serializes the launcher element's UI JSON as one "extension" object holding layer_type "applist"
 * and layer_style "applist02". Both CompLauncher and CompLauncherZero use this element.
 */
using System.Collections.Generic;

using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.BPI;

namespace Tizen.Tv.App.CoBA.Components.Home
{
    public class CompLauncherElement : Element
    {
        public CompLauncherElement(Entity parent, string json = null) : base(parent, json)
        {
        }

        public override void Update()
        {
            Dictionary<string, dynamic> dic = new Dictionary<string, dynamic>();
            Dictionary<string, dynamic> tmp = new Dictionary<string, dynamic>
            {
                { "layer_type", "applist" },
                { "layer_style", "applist02" }
            };
            dic.Add("extension", tmp);

            // Unlike the ad and edit elements, this serializes a nested dictionary with
            // JsonMap.Serialize, so there is no map to dispose.
            UIJson = JsonMap.Serialize(dic);
        }
    }
}
