using System.Linq;
using Tizen.Tv.App.CoBA.Widget.Source;
using Tizen.TV.Service.CoBA.Core;
using Xunit;

namespace Home.Tests
{
    public class SourceWidgetTests
    {
        [Fact]
        public void LoadRegistersThePopupCommands()
        {
            new CobaSourceWidget().Load();
            Assert.True(ServiceManager.GetInstance().IsServiceReady("launch_edit_source_popup"));
            Assert.True(ServiceManager.GetInstance().IsServiceReady("launch_usb_detail_info"));
        }

        // Another app asks the home app (its IPC stub) for the widget's popups.
        private static string Invoke(string command, string uiJson) =>
            "rpc com.quavilor.tv.eden DGP_STUB InvokeService SERVICE_COMMAND=" + command + " callbackId=5 uiJson=" + uiJson;

        [Fact]
        public void UsbDetailPopupShownInTheHomeClosesOnBack()
        {
            string output = HomeMenuTests.Run("wait 3000", Invoke("launch_usb_detail_info", "{\"ok\":\"OK\",\"device_type\":{\"label\":\"Type\",\"value\":\"USB\"},"
                + "\"name\":{\"label\":\"Name\",\"value\":\"Stick\"},\"space\":{\"label\":\"Space\",\"total_size\":\"16GB\",\"used_size\":\"4GB\"}}"), "wait 300", "Back", "wait 300");

            Assert.Contains("text=\"Stick\"", output);
            Assert.DoesNotContain("SourceWidgetPopupBottomNoTitle", output.Substring(output.LastIndexOf("Window \"")));
        }

        [Fact]
        public void EditSourcePopupShowsItsItemsAndOkAnswersTheClickedItem()
        {
            // Down, Return clicks Game Console; Down, Down move the focus over Blu-ray to OK; Return answers. The home
            // drops its first answer (it connects back on it): the popup is asked for twice.
            string[] popup = { Invoke("launch_edit_source_popup", "{\"editSourceInfo\":{\"deviceType\":\"PC\",\"sourceName\":\"HDMI%201\",\"sourceData\":{\"enumType\":\"HDMI\",\"name\":\"HDMI%201\"}},"
                + "\"fixedInfo\":{\"popupTitle\":\"Edit\",\"ok\":\"OK\"},\"deviceDataList\":[{\"enumType\":\"PC\",\"name\":\"PC\"},{\"enumType\":\"GAME\",\"name\":\"Game%20Console\"},{\"enumType\":\"BD\",\"name\":\"Blu-ray\"}]}"),
                "wait 300", "Down", "Return", "Down", "Down", "Return", "wait 300" };
            string output = HomeMenuTests.Run(new[] { "wait 3000", "rpc listen DGB_STUB" }.Concat(popup).Concat(popup).ToArray());

            Assert.Contains("TextLabel \"Text\" text=\"Blu-ray\"", output);
            Assert.Contains("InvokeReplyCB result={\"deviceType\":\"GAME\",\"index\":2,\"sourceName\":\"Game Console\"} callbackId=5", output);
        }
    }
}
