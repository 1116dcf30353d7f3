/*
 * Wraps a generated number-key channel list layout so callers can use it through
 * INumberInputLayout. It exposes the layout's single-line text box and show and hide methods that
 * act on the root layout. The constructor picks the high-contrast or normal keypad background
 * image. The layout starts hidden, so ShowLayout must be called to display it.
 */
using Tizen.NUI;
using Tizen.TV.App.ChannelList.Common;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Prism.CHANNEL;

namespace Tizen.TV.App.ChannelList.ChannelList
{
    public class NumberInputLayout : MainNumberkeyCHListEx, INumberInputLayout
    {
        public TextBox TextBox { get; }
        private RootLayout RootLayout { get; }

        public NumberInputLayout(Layer layer) : base(layer, default(Tizen.TV.FLUX.Component.LayoutTypes), false)
        {
            RootLayout = this.mMainNumberkeyCHList;

            this.TextBox = this._componentC_TextBoxSingleLine_01_EFD52173;

            if (HighContrast.IsHighContrast)
            {
                this._componentC_ImageBox_01_CD05C6C4.ResourceUrl = CLResourceUtility.GetResourcePath(CLResourceUtility.Resources.UniKeypadBackgroundNLHC);
            }
            else
            {
                this._componentC_ImageBox_01_CD05C6C4.ResourceUrl = CLResourceUtility.GetResourcePath(CLResourceUtility.Resources.UniKeypadBackgroundNL);
            }
            // Hidden at construction; nothing appears until ShowLayout is called.
            RootLayout.Hide();
        }

        public void CallDispose()
        {
            Logger.Debug("");

            // Dispose is inherited, so CallDispose makes it available through the interface.
            this.Dispose();
        }

        public void ShowLayout()
        {
            Logger.Debug("");
            RootLayout.Show();
        }

        public void HideLayout()
        {
            Logger.Debug("");
            RootLayout.Hide();
        }
    }
}
