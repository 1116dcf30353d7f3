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
    }
}
