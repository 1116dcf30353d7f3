/*
 * Menu item that starts Q-Symphony setup. Its ID and voice command id are fixed, and Update
 * re-reads its title from the resources. On selection it sends a KPI menu-select event with the
 * parent element, then calls SoundOutputCommon.LaunchQSymphonySetup.
 */
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Core;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    public sealed class SetupQSymphonyMenuItem : CompSettingMenuBase
    {
        private Element parent;

        public SetupQSymphonyMenuItem(Element parent)
        {
            this.parent = parent;
            ID = "SetupQSymphony";
            SelectLoadingTime = 20;
        }

        public override void Update()
        {
            Title = ResourceSoundOutput.Text(ResourceSoundOutput.TextType.QSymphonySetup);
        }

        public override string VoiceMenuCommandSid()
        {
            return "TV_SID_SOUNDDEVICE_CDAUG_Q_SYMPHONY_SETUP";
        }

        public override void OnSelected()
        {
            base.OnSelected();

            // The KPI event is sent before the launch call.
            KPIManager.SendMenuSelect(this, parent);

            SoundOutputCommon.LaunchQSymphonySetup();
        }
    }
}
