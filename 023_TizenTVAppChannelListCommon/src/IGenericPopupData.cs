/*
 * Describes a generic popup's content: a name, title and message, texts and Events for two
 * buttons, a button index, a timeout Event and extra data of any type.
 */
namespace Tizen.TV.App.ChannelList.Common
{
    public interface IGenericPopupData
    {
        string Button0Text { get; set; }
        string Button1Text { get; set; }
        string Title { get; set; }
        string Message { get; set; }
        Event Button0Event { get; set; }
        Event Button1Event { get; set; }
        object AdditionalInformation { get; set; }

        int NumOfButtons { get; set; }
        string Name { get; set; }
        int PopupButtonIndex { get; set; }
        Event TimeoutEvent { get; set; }


    }
}
