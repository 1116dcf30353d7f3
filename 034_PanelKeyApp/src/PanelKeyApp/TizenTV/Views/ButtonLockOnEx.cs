/*
 * Adapts the generated lock-on button screen: two write-only properties set its hint texts, and
 * the constructor attaches it to the window's default layer and turns on auto transparency for its
 * image box.
 */
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Prism.Five;

namespace PanelKeyApp.TizenTV.Views
{
    /// <summary>
    /// Extend ButtonLockOn to apply app logic
    /// </summary>
    public class ButtonLockOnEx : ButtonLockOn
    {
        public string Hint1Text
        {
            set
            {
                _componentC_TextBoxSingleLine_01_35EF9570.Text = value;
            }
        }

        public string Hint2Text
        {
            set
            {
                _componentC_TextBoxMultiLine_01_AC8E230B.Text = value;
            }
        }

        public ButtonLockOnEx() : base(Tizen.NUI.Window.Instance.GetDefaultLayer())
        {
            _componentsC_ImageBox_01_0FECC1AD.AutoTransparencyEnabled = true;
        }

        protected override void InitializeAppLogic()
        {
        }
    }
}
