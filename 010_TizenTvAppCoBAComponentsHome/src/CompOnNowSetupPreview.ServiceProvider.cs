using Tizen.TV.Service.CoBA.Common;

namespace Tizen.Tv.App.CoBA.Components.Home
{
    public partial class CompOnNowSetupPreview
    {
        /// <summary>The provider setting ("on"/"off", or a provider name): false only for "off" or none. True when the flag changed.</summary>
        private bool UpdateServiceProvider(string serviceProvider)
        {
            bool prev = isServiceProviderOn;
            isServiceProviderOn = !string.IsNullOrEmpty(serviceProvider) && serviceProvider != "off";
            FSLogger.InfoC("serviceProvider: %s1", serviceProvider);
            return prev != isServiceProviderOn;
        }
    }
}
