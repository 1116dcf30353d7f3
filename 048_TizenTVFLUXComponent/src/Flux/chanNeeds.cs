// FLUX core additions for the channel-list apps (023/002/003): posting work to the UI thread and the render-thread
// boost request of FluxApplication; grabbing a list of keys at once (TVWindow).
using System;
using System.Collections.Generic;
using Tizen.Applications;
using Tizen.NUI;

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

namespace Tizen.TV.FLUX
{
    public static partial class TVWindow
    {
        /// <summary>Grabs every key of the list; true when all were grabbed.</summary>
        public static bool GrabKeyList(Window window, List<KeyValuePair<string, TVKeyGrabModes>> keys)
        {
            bool all = true;
            foreach (var key in keys)
            {
                all &= GrabKey(window, key.Key, key.Value);
            }
            return all;
        }

        /// <summary>Releases every key of the list; true when each was grabbed.</summary>
        public static bool UnGrabKeyList(Window window, List<KeyValuePair<string, TVKeyGrabModes>> keys)
        {
            bool all = true;
            foreach (var key in keys)
            {
                all &= UnGrabKey(window, key.Key, key.Value);
            }
            return all;
        }
    }
}

namespace Tizen.TV.FLUX
{
    public partial class FluxView
    {
        private bool isScalable = true;

        /// <summary>Whether the view follows the UI scale factor (a component keeps its own flag, ComponentBase.IsScalable).</summary>
        public bool IsScalable
        {
            get => this is Component.ComponentBase component ? component.IsScalable : isScalable;
            set
            {
                if (this is Component.ComponentBase component)
                {
                    component.IsScalable = value;
                }
                else
                {
                    isScalable = value;
                }
            }
        }

        /// <summary>Whether the view takes IsScalable from its parent.</summary>
        public bool InheritIsScalable { get; set; }
    }
}
