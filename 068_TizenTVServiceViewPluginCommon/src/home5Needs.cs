using Tizen.TV.Service.CoBA2.BPI;

namespace Tizen.TV.Service.ViewPlugin.Common
{
    public partial class KeyChecker
    {
        private int keysDown;

        /// <summary>The window saw a key go down (true) or up (false).</summary>
        public void OnKey(bool down)
        {
            keysDown = down ? keysDown + 1 : global::System.Math.Max(0, keysDown - 1);
        }

        /// <summary>True while a key that went down has not come up yet (its events are still arriving).</summary>
        public bool CheckNotArrivedKeyEvent()
        {
            return keysDown > 0;
        }
    }

    public partial class EraseUtil
    {
        /// <summary>The FLUX animation form of DisposeAndEraseAni that the home app (005) calls.</summary>
        public static void DisposeAndEraseAni(ref Tizen.TV.FLUX.FluxAnimation animation)
        {
            if (animation != null)
            {
                animation.Stop(Tizen.NUI.Animation.EndActions.Cancel);
                animation.Clear();
                animation = null;
            }
        }
    }

    public partial class RequestManager
    {
        /// <summary>Asks Core to create the entity id (a root such as "s/firstscreen", no parent).</summary>
        public void RequestCreate(string id)
        {
            requestHandler?.Invoke(RequestType.Add, id, null, false);
        }
    }
}
