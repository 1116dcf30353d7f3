/*
 * Builds the remote control page JSON with a back icon, a description from a fixed text resource
 * ID and an image path read from a vconf key. It logs the title and the final values.
 */
using System.Text;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.App.Menu
{
    internal class ResourceRemoteControlPage
    {
        public static MenuPageUIJsonBase Data(string title)
        {
            FSLogger.Info("title : " + title);
            string descriptionText = string.Empty;
            string resourceUrl = string.Empty;

            Singleton<DataProvider>.GetInstance().GetItemValue("remote-control", ref descriptionText, ref resourceUrl);

            // ResourceUrl is whatever the vconf key holds when the page is built, so it can differ
            // between calls.
            RemoteControlUIJson RemoteControlUIJsonBase = new RemoteControlUIJson
            {
                Title = title,
                PreviousIconEnable = true,
                PreviousIconUIJson = ResourcePreviousTile.Data(),
                descriptionText = TextResourceHelper.GetText("TV_SID_RNS_CDAPR_QUICKLY_RECHANGE_CONNECT_BACK_FACING_UP_MSG"),
                ResourceUrl = Tizen.TV.System.Vconf.GetString("memory/bluetooth_smartrc/remotebattery_image")
            };

            FSLogger.Info("descriptionText : " + RemoteControlUIJsonBase.descriptionText + ",ResourceUrl : " + RemoteControlUIJsonBase.ResourceUrl);

            return RemoteControlUIJsonBase;
        }
    }
}
