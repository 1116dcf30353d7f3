/*
 * Shortcut element shown when subtitles are off. It renders the Off resource, dimmed while the
 * subtitle menu is disabled.
 */
using Tizen.TV.Service.CoBA.Core;

namespace Tizen.Tv.App.CoBA.Components.Setting {
    internal sealed class SubtitleOffElement : SubtitleBaseElement {
        private bool flagDim = false;

        public SubtitleOffElement(Component parent, bool enable) : base(parent, enable) {
            flagDim = !enable;
        }

        public override void Update() {
            UIJson = ResourceSubtitle.Data(ResourceSubtitle.UIType.Off, flagDim);
            base.Update();
        }

        /// <summary>
        /// Only stores the flag; the dimming shows at the next Update.
        /// </summary>
        public override void UpdateEnable(bool enable) {
            flagDim = !enable;
        }
    }
}
