/*
 * Shortcut element for an active subtitle language. It renders the name and hearing-impaired flag
 * through ResourceSubtitle, dimmed when the menu is disabled.
 */
using Tizen.TV.Service.CoBA.Core;
using static Tizen.Tv.App.CoBA.Components.Setting.ResourceSubtitle;


namespace Tizen.Tv.App.CoBA.Components.Setting {
    internal sealed class SubtitleMultiLanguageElement : SubtitleBaseElement {
        public SubtitleData data;
        private bool flagDim = false;

        public SubtitleMultiLanguageElement(Component parent, SubtitleData subtitleData, bool enable) : base(parent, enable) {
            data = subtitleData;
            flagDim = !enable;
        }

        public override void Update() {
            UIJson = UIData(data);
            base.Update();
        }
        
        /// <summary>
        /// Only subtitleMode 1 sets subtitleHohMode, which is the same value the tile element
        /// labels as hearing impaired.
        /// </summary>
        private string UIData(SubtitleData subtitleData) {
            InputData data = new InputData();
            data.subtitleName = subtitleData.subtitleName;
            data.subtitleHohMode = (subtitleData.subtitleMode == 1);
            return ResourceSubtitle.Data(UIType.Multi, data, flagDim);
        }
        /// <summary>
        /// Only stores the flag; the dimming appears at the next Update, which rebuilds UIJson.
        /// </summary>
        public override void UpdateEnable(bool enable) {
            flagDim = !enable;
        }
    }
}
