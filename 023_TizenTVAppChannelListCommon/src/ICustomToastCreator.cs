/*
 * Builds a toast's Layout from caller data of any type.
 */
using Tizen.TV.FLUX.Component;

namespace Tizen.TV.App.ChannelList.Common
{
    public interface ICustomToastCreator
    {
        Layout CreateToast(object additionalInformation);
    }
}
