/*
 * Exposes a number-entry layout's TextBox plus show, hide and dispose calls.
 */
using Tizen.TV.FLUX.Component;

namespace Tizen.TV.App.ChannelList.Common
{
    public interface INumberInputLayout
    {
        TextBox TextBox { get; }
        void ShowLayout();
        void HideLayout();
        void CallDispose();
    }
}
