/*
 * Keeps one shared Wind, created lazily, hidden and non-alpha, with its parent-below set to a
 * given window id; GetWind creates it on first use from the main NUI window's resource ID.
 */
using Tizen.TV.Application.Window;
using Tizen.NUI;
using Tizen.TV.NUI;

namespace Tizen.TV.Service.ViewPlugin.Page
{
    public class WindManager
    {
        private static Wind wind;

        public static void CreateWind(int windowId)
        {
            // Once the Wind exists, later calls with another windowId do nothing.
            if (wind == null)
            {
                wind = Wind.Instance(WindType.WindTypeNormal);
                wind.SetIgnoreRotTransform(true);
                wind.SetWindTitle("Badak wind for EdenView App");
                wind.SetWindAlpha(false);
                wind.SetWindParentBelow(windowId);
                wind.HideWind();
            }
        }

        public static Wind GetWind()
        {
            if (wind == null)
            {
                CreateWind(TVWindow.GetResourceID(Tizen.NUI.Window.Instance));
            }

            return wind;
        }
    }
}
