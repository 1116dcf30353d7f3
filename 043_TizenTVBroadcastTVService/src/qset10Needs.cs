// Added for the quick settings (007): the one-argument factory form it calls.
using Tizen.TV.Broadcast.TVService.API.Interface;
using Tizen.TV.Broadcast.TVService.Types;

namespace Tizen.TV.Broadcast.TVService
{
    public partial class TVServiceAPI
    {
        /// <summary>The service-data access of the profile's main screen.</summary>
        public IServiceDataAux CreateServiceDataAux(Profile profileId) => CreateServiceDataAux(profileId, 0);
    }
}
