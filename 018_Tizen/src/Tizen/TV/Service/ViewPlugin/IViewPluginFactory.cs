using Tizen.TV.Application.Fiber;
using Tizen.TV.Service.CoBA.Common;

#pragma warning disable CA1014
namespace Tizen.TV.Service.ViewPlugin
{
    /// <summary>
    /// This is an interface of IViewPluginFactory
    /// @ingroup CAPI_TV_VIEWPLUGIN_MODULE
    /// </summary>
    public interface IViewPluginFactory {
        /// <summary>
        /// This provides the map of ViewPlugin instantiator and version
        /// </summary>
        /// <param name="vvm">Instance Map</param>
        /// <returns>True is OK / False is NG</returns>
        bool GetViewPlugin(ref ViewPluginVersionManager vvm);
    }

}
