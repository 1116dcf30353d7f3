/*
 * Adapts the generated lock control menu so callers can set its single-line and multi-line hint
 * texts; the constructor attaches it to the default layer with auto transparency on its image box,
 * and no other app logic is added.
 */
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Prism.One;

namespace PanelKeyApp.TizenTV.Views
{
    /// <summary>
    /// Extend ControlMenuLock to apply app logic
    /// </summary>
    public class ControlMenuLockEx : ControlMenuLock
    {
        public string Hint1Text
        {
            set
            {
                _componentC_TextBoxSingleLine_01_DDA9FDE5.Text = value;
            }
        }

        public string Hint2Text
        {
            set
            {
                _componentC_TextBoxMultiLine_01_2D86AF3B.Text = value;
            }
        }

        public ControlMenuLockEx() : base(Tizen.NUI.Window.Instance.GetDefaultLayer())
        {
            _componentsC_ImageBox_01_F8EC0F21.AutoTransparencyEnabled = true;
        }

        protected override void InitializeAppLogic()
        {
        }
    }
}
