// Generated Prism standard component whose code was not in the repo, in its plainest code form.
using Tizen.TV.FLUX.Component;

namespace Tizen.TV.Prism.STANDARD
{
    /// <summary>An image box of the standard preset (the tunerless product's no-channel picture).</summary>
    public class Component_C_ImageBox_01_EABD8BCD : ImageBox
    {
        public Component_C_ImageBox_01_EABD8BCD() : base("C_ImageBox_01")
        {
            Name = "Component_C_ImageBox_01_EABD8BCD";
        }
    }
}
