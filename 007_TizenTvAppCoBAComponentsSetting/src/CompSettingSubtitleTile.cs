/*
 * One selectable subtitle option inside the subtitle layer. It looks up its SubtitleData by
 * instance id and shows it through a SubtitleTileElement. Selecting the tile applies that subtitle
 * mode through SubtitleUpdater.
 */
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Common;


namespace Tizen.Tv.App.CoBA.Components.Setting {
    public class CompSettingSubtitleTile : Component {

        public static readonly string CLASS_ID = "s/setting.layer.subtitletile";
        private readonly SubtitleData subtitleData;

        /// <summary>
        /// The instance id comes from the layer cache, so it matches an entry in SubtitleUpdater's
        /// list at the time the cache was read.
        /// </summary>
        public CompSettingSubtitleTile(Component parent, string instanceId) :
            base(parent, CLASS_ID, instanceId) {
            FSLogger.DebugC("%s1", instanceId);
            subtitleData = SubtitleUpdater.GetSubtitleData(instanceId);
            var isSelected = SubtitleCommon.IsSubtitleSelected(subtitleData);
            Elements = new Element[1] { new SubtitleTileElement(this, subtitleData, isSelected) };
            CurrentElement = Elements[0];
        }

        public static Component Alloc(Component parent, string instanceId) {
            return new CompSettingSubtitleTile(parent, instanceId);
        }

        /// <summary>
        /// A failure in UpdateSubtitleMode is only logged, and KPI is sent either way. Unlike the
        /// shortcut tile, no disable check is made here.
        /// </summary>
        public override void OnSelected(Element element) {
            base.OnSelected(element);
            FSLogger.DebugC("SubtitleData - %s1", subtitleData.ToString());
            try {
                SubtitleUpdater.UpdateSubtitleMode(subtitleData);
            } catch (global::System.Exception e) {
                FSLogger.Exception(e);
            }            
            KPIManager.SendSelect(this);
        }
    }
}
