// Stand-in for the TV's game bar service (Tizen.TV.Service.GameBar): the minimap-zoom state. The zoom is off until
// an app turns it on; a close request turns it off and answers the callback with 0.
namespace Tizen.TV.Service.GameBar
{
    public class GameBarAPI
    {
        public delegate void MinimapZoomClosedCallBack(int ret);

        private static readonly GameBarAPI instance = new GameBarAPI();

        public static GameBarAPI Instance() => instance;

        public bool MinimapZoomOn { get; set; }

        public int GetMinimapZoomStatus(out bool status)
        {
            status = MinimapZoomOn;
            return 0;
        }

        public int RequestCloseMinimapZoom(MinimapZoomClosedCallBack callback)
        {
            MinimapZoomOn = false;
            callback?.Invoke(0);
            return 0;
        }
    }
}
