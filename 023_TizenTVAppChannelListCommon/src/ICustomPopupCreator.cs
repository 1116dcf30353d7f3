using System;
using Tizen.NUI;
using Tizen.TV.FLUX.Component;

namespace Tizen.TV.App.ChannelList.Common
{
    public interface ICustomPopupCreator : IDisposable
    {
        // In the function, 2 COMPONENTS MUST be created and return them with a by-reference ValueTuple.
        // If "PopupBase" is not needed, just return null. (It uses nuGenericPopup and still... ValueTuple is needed)
        // If "Layout" is not needed, just return null. (It uses nuGenericPopup and still... ValueTuple is needed)
        (Layout, PopupBase) CreatePopup(Layer popupLayer, object additionalInformation);
        /// <summary>
        /// The events raised when the popup's first and second buttons are pressed.
        /// </summary>
        Event Button0Event { get; }
        Event Button1Event { get; }

        /// <summary>
        /// Releases the popup made by CreatePopup; kept apart from Dispose on the creator.
        /// </summary>
        void DisposePopup();
    }
}
