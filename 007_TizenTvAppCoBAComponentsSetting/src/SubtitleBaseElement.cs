/*
 * Shared base for the subtitle shortcut elements. The enable argument is not kept here; each
 * subclass tracks it in its own dim flag.
 */
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Core;


namespace Tizen.Tv.App.CoBA.Components.Setting {
    internal abstract class SubtitleBaseElement : SettingAcceleratorElementBase {
        public SubtitleBaseElement(Entity parent, bool enable) : base(parent) {
        }
        
        public override void Update() {
            base.Update();
        }
    }
}
