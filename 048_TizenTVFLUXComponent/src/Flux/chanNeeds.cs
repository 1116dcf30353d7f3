// FLUX core additions for the channel-list apps (023/002/003): posting work to the UI thread and the render-thread
// boost request of FluxApplication.
using System;
using Tizen.Applications;

namespace Tizen.TV.FLUX
{
    public partial class FluxApplication
    {
        /// <summary>Runs the action later on the UI (main loop) thread.</summary>
        public void ToUIThreadPost(Action action) => CoreApplication.Post(action);

        /// <summary>Asks for full render speed for a while (milliseconds; 0 = the default time). Nothing to speed up here.</summary>
        public void RenderThreadBoostUp(uint timeout = 0)
        {
            FluxLogger.Debug($"RenderThreadBoostUp {timeout}");
        }
    }
}
