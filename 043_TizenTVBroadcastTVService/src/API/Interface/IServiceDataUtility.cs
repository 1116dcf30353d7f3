using System;
using Tizen.TV.Broadcast.TVService.Types;

namespace Tizen.TV.Broadcast.TVService.API.Interface
{
    /// <summary>
    /// Interface for Tizen.TV.Broadcast.TvService.API.ServiceDataUtility
    /// </summary>
    /// \isstable{Some methods in this class were not implemented.}
    public interface IServiceDataUtility : IDisposable
    {
        /// <summary>
        /// Returns true when a name was found and written into serviceName.
        /// </summary>
        bool GetServiceName(ulong serviceId, ref string serviceName, bool remembered = true);

        bool GetMultilanguageServiceName(ServiceData serviceData, ref string serviceName, LanguageCode preferLang);
    }
}
