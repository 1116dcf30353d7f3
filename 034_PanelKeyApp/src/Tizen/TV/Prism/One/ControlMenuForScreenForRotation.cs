// ControlMenuForScreenForRotation: a Prism view whose .xaml is not in the repo. It is the rotating screen's
// control menu without the remote-less tiles: the remote-less rotation menu's .xaml with the "Mobile Remote"
// and "Directional pad" tiles left out.
using Tizen.NUI;
using Tizen.TV.FLUX.Component;

namespace Tizen.TV.Prism.One
{
    public class ControlMenuForScreenForRotation : RemoteLessControlMenuForScreenForRotation
    {
        public ControlMenuForScreenForRotation(Layer parent) : base(parent)
        {
            _componentC_ImageTileBottom_06_0E0B2C19.Unparent();
            _componentC_ImageTileBottom_06_A51B34B1.Unparent();
            UpdateLayout();
        }
    }
}
