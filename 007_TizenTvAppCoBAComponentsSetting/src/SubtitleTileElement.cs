/*
 * Renders one subtitle option row as JSON, with the title and the selected mark.
 */
using System.Text.Json.Nodes;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Core;

namespace Tizen.Tv.App.CoBA.Components.Setting {
    internal sealed class SubtitleTileElement : Element {
        public SubtitleData data;
        private bool selected;

        public SubtitleTileElement(Component parent, SubtitleData subtitleData, bool selected) : base(parent) {
            data = subtitleData;
            this.selected = selected;
            ElementID = parent?.ID;
        }

        /// <summary>
        /// The selected state is recomputed on every Update, so the constructor value only matters
        /// until the first refresh. For example, name "English" with mode 1 becomes "English (" +
        /// localized hearing-impaired text + ")".
        /// </summary>
        public override void Update() {
            var title = data.subtitleName;
            selected = SubtitleCommon.IsSubtitleSelected(data);
            if (data.subtitleMode == 1) {
                title += " (" + ResourceSettingHelper.Text("COM_SID_HEARING_IMPAIRED") + ")";
            }
            UIJson = new JsonObject {
                {"type", "SecondDepthOption"},
                { "title", title },
                {"extension", new JsonObject { { "is_selected", selected } } }
            }.ToString();
        }
    }
}
