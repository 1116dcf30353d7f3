/*
 * Tile component with one element titled with the QSymphonySetup resource text. Selecting it runs
 * the base handling and then SoundOutputCommon.LaunchQSymphonySetup.
 */
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Core;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    public class CompSettingSetupQSymphonyMenuTile : Component
    {
        public static readonly string CLASS_ID = "s/setting.layer.setupqsymphonymenu";

        public CompSettingSetupQSymphonyMenuTile(Component parent, string instanceId)
            : base(parent, CLASS_ID, instanceId)
        {
            // The title is read once, here in the constructor. The tile keeps that text even if
            // the resource changes later.
            Elements = new Element[]
            {
                new SoundOutputMenuElement(this, ResourceSoundOutput.Text(ResourceSoundOutput.TextType.QSymphonySetup))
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
            return new CompSettingSetupQSymphonyMenuTile(parent, instanceId);
        }

        public override void OnSelected(global::Tizen.TV.Service.CoBA.BPI.Element element)
        {
            base.OnSelected(element);
            SoundOutputCommon.LaunchQSymphonySetup();
        }
    }
}
