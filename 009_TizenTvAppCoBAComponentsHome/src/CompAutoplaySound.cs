/*
 * Provides the home option that toggles whether autoplay sound is muted, keeping a stored integer
 * config value and its single element's display state in step. The constructor reads the stored
 * value into the element. Each selection flips the stored value, pushes the new value to the
 * element, rebuilds its UI JSON and refreshes the item.
 */
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.BPI;

namespace Tizen.Tv.App.CoBA.Components.Home
{
    public class CompAutoplaySound : Component
    {
        public static readonly string CLASS_ID = "s/option.autoplaysound";
        public static readonly string VCONF_MUTE_AUTOPLAY_SOUND = "db/home/mute_autoplay_sound";

        public CompAutoplaySound(Component parent, string instanceId) : base(parent, CLASS_ID, instanceId)
        {
            Elements = new Element[]
            {
                new AutoplaySoundElement(this)
            };

            CurrentElement = Elements[0];

            int curState;
            FSConfigAdapter.GetInstance().GetConfigInt(VCONF_MUTE_AUTOPLAY_SOUND, out curState);
            (CurrentElement as AutoplaySoundElement)?.SetCurrentState(curState);
        }

        public static Component Alloc(Component parent, string instanceId)
        {
            return new CompAutoplaySound(parent, instanceId);
        }

        public override void OnSelected(Element element)
        {
            base.OnSelected(element);

            FSConfigAdapter.GetInstance().GetConfigInt(VCONF_MUTE_AUTOPLAY_SOUND, out int curState);

            // Any nonzero stored value counts as on, so 0 becomes 1 while 1 or 2 both become 0;
            // only 0 and 1 are ever written back.
            int toggleState = curState != 0 ? 0 : 1;

            FSConfigAdapter.GetInstance().SetConfigInt(VCONF_MUTE_AUTOPLAY_SOUND, toggleState);
            (CurrentElement as AutoplaySoundElement)?.SetCurrentState(toggleState);

            // The element's state is set before Update so the rebuilt UI JSON reflects the new
            // value rather than the old one.
            CurrentElement.Update();
            UpdateItem();
        }
    }

    public class AutoplaySoundElement : Element
    {
        private int curState = 0;
        public AutoplaySoundElement(Entity parent, string json = null) : base(parent, json)
        {
        }

        public void SetCurrentState(int state)
        {
            FSLogger.InfoC(curState + " -> " + state);
            curState = state;
        }

        public override void Update()
        {
            UIJson = ResourceOption.AutoPlaySoundUIJson((ResourceOption.AutoplayVieoState)curState);
        }
    }
}
