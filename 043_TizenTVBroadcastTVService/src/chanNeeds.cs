// Added for the channel-list apps (023/002/003): the factory forms they call with default profile and sub id
// (main screen, 0), and the static facade API.Interface.Instance they import with `using static`.
using Tizen.TV.Broadcast.TVService.API.Interface;
using Tizen.TV.Broadcast.TVService.Types;

namespace Tizen.TV.Broadcast.TVService
{
    public partial class TVServiceAPI
    {
        public IServiceNavigation CreateServiceNavigation(Profile profileId) => CreateServiceNavigation(profileId, 0);

        public IServiceNavigation CreateServiceNavigation() => CreateServiceNavigation(Profile.ST_MAIN, 0);

        public ISourceControl CreateSourceControl() => CreateSourceControl(Profile.ST_MAIN, 0);

        public IAVControl CreateAVControl(Profile profileId) => CreateAVControl(profileId, 0);
    }
}

namespace Tizen.TV.Broadcast.TVService.API.Interface
{
    /// <summary>Short forms of the TV service factory for the main screen.</summary>
    public static class Instance
    {
    }
}
