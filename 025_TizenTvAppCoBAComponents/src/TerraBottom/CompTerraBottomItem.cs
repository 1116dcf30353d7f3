/*
 * A single bottom bar button whose instance ID decides its behavior. Selecting the instance "UP"
 * launches another application with a content browser flag; other IDs get only the base handling.
 * Unlike the root and the layer, the constructor assigns no ComponentControl or child cache.
 */
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.BPI;
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.Core.Util;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.Tv.App.CoBA.Components.TerraBottom
{
    public class CompTerraBottomItem : Component
    {
        public const string CLASS_ID = "s/terra.bottom.item";

        /// <summary>
        /// Component: terra.bottom.item
        /// </summary>
        public CompTerraBottomItem(Component parent, string instanceId)
            : base(parent, CLASS_ID, instanceId)
        {
            Elements = new Element[] { new TerraBottomItemElement(this) };
            CurrentElement = Elements[0];
        }

        /// <summary>
        /// "UP" must equal the instance ID that TerraBottomLayerCache builds and the case that
        /// TerraBottomItemElement switches on.
        /// </summary>
        static class BottemInstanceID
        {
            public const string UP = "UP";
        }

        public override void OnSelected(Element element)
        {
            // Base handling runs before the launch, for every instance ID.
            base.OnSelected(element);
            FSLogger.ErrorC("Select:: %s1 bottom", InstanceID);

            switch (InstanceID)
            {
                case BottemInstanceID.UP:
                    {
                        var param = new Dictionary<string, string>();
                        param.Add("contentbrowser", "1");
                        AppLauncher.LaunchApp("com.quavilor.tv.csfs", param);
                    }
                    break;
                default:
                    break;
            }
        }

        public static Component Alloc(Component parent, string instanceId)
        {
            return new CompTerraBottomItem(parent, instanceId);
        }
    }
}
