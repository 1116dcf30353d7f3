/*
 * Tile component with one element whose title is the fixed English literal "Galaxy Buds Settings"
 * rather than a ResourceSoundOutput text. Selecting it runs the base handling and then
 * CompSettingCommon.LaunchSettingApp.
 */
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    public class CompSettingGalaxyBudsMenuTile : Component
    {
        public static readonly string CLASS_ID = "s/setting.layer.galaxybudsmenu";

        public CompSettingGalaxyBudsMenuTile(Component parent, string instanceId)
            : base(parent, CLASS_ID, instanceId)
        {
            // The element is the tile's only one and becomes CurrentElement.
            Elements = new Element[]
            {
                new SoundOutputMenuElement(this, "Galaxy Buds Settings")
            };
            CurrentElement = Elements[0];
        }

        public override void Run(int syncCount = 0)
        {
            base.Run(syncCount);
        }

        /// <summary>
        /// Factory that only forwards parent and instanceId to the constructor.
        /// </summary>
        public static Component Alloc(Component parent, string instanceId)
        {
            return new CompSettingGalaxyBudsMenuTile(parent, instanceId);
        }

        public override void OnSelected(global::Tizen.TV.Service.CoBA.BPI.Element element)
        {
            base.OnSelected(element);
            CompSettingCommon.LaunchSettingApp();
        }
    }
}
