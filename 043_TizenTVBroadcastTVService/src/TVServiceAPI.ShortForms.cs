using Tizen.TV.Broadcast.TVService.API.Interface;
using Tizen.TV.Broadcast.TVService.Types;

namespace Tizen.TV.Broadcast.TVService
{
    public partial class TVServiceAPI
    {
        public IServiceNavigation CreateServiceNavigation(Profile profileId) => CreateServiceNavigation(profileId, 0);

        public IServiceNavigation CreateServiceNavigation() => CreateServiceNavigation(Profile.ST_MAIN, 0);

        public ISourceControl CreateSourceControl() => CreateSourceControl(Profile.ST_MAIN, 0);

        public ISourceControl CreateSourceControl(Profile profileId) => CreateSourceControl(profileId, 0);

        public IVideoControl CreateVideoControl(Profile profileId) => CreateVideoControl(profileId, 0);

        public IAVControl CreateAVControl(Profile profileId) => CreateAVControl(profileId, 0);

        /// <summary>The service-data access of the profile's main screen.</summary>
        public IServiceDataAux CreateServiceDataAux(Profile profileId) => CreateServiceDataAux(profileId, 0);
    }
}
