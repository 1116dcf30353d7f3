/*
 * Container layer for the subtitle option list. It holds one CommonLayerElement, and its children
 * come from CompSettingSubtitleLayerCache, which lists one subtitle tile per entry in
 * SubtitleUpdater's list.
 */
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Common;


namespace Tizen.Tv.App.CoBA.Components.Setting {
    public class CompSettingSubtitleLayer : Component {

        public static readonly string CLASS_ID = "s/setting.layer.subtitlelayer";

        public CompSettingSubtitleLayer(Component parent, string instanceId) :
            base(parent, CLASS_ID, instanceId) {
            FSLogger.DebugC("Constructor");

            Elements = new Element[1] { new CommonLayerElement(this, true) };    
            CurrentElement = Elements[0];
            // The cache supplies the child IDs that ReloadChild-style loading turns into tiles.
            m_control = new ComponentControl(this, new CompSettingSubtitleLayerCache());
        }

        public static Component Alloc(Component parent, string instanceId) {
            return new CompSettingSubtitleLayer(parent, instanceId);
        }
    }
}
