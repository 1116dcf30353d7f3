using System.Collections.Generic;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.Tv.App.CoBA.Components.Home
{
    /// <summary>The UI JSON of the live TV setup prompt (service provider setup).</summary>
    public static class ResourceSetupPreview
    {
        public static string GenerateServiceProviderSetupPreview()
        {
            Dictionary<string, object> info = new Dictionary<string, object>()
            {
                { "title", ResourceHelper.Text("SETUP_SERVICE_PROVIDER") },
                { "focused_icon", ResourceHelper.GetResourcePathLiveTV("home_i_icon_setup_preview", "HOME/") },
            };
            return JsonMap.Serialize(info);
        }
    }
}
