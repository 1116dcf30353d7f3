// Added for the view-plugin services (068 TVServiceController) and the home app (005): the factory forms with the
// profile only (sub id / screen id 0).
using Tizen.TV.Broadcast.TVService.API.Interface;
using Tizen.TV.Broadcast.TVService.Types;

namespace Tizen.TV.Broadcast.TVService
{
    public partial class TVServiceAPI
    {
        public ISourceControl CreateSourceControl(Profile profileId) => CreateSourceControl(profileId, 0);

        public IVideoControl CreateVideoControl(Profile profileId) => CreateVideoControl(profileId, 0);
    }
}
