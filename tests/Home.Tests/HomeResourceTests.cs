using System.Collections.Generic;
using Tizen.Tv.App.CoBA.Components.Home;
using Xunit;

namespace Home.Tests
{
    public class HomeResourceTests
    {
        [Fact]
        public void HomeTextIsLookedUpByStringId()
        {
            Assert.Equal("Cancel", ResourceHelper.Text("COM_SID_CANCEL"));
        }

        [Fact]
        public void EditMenuPayloadBecomesThePopupJson()
        {
            var payload = new Dictionary<string, string>
            {
                { "sourceId", "HDMI1" }, { "sourceNumber", "1" }, { "mbrIndex", "0" }, { "deviceType", "none" },
                { "sourceName", "My box" }, { "ReplacedSourceName", "none" }, { "sourceTypeName", "HDMI 1" }, { "sourceIcon", "hdmi.svg" },
            };
            string json = ResourceSource.EditMenu(payload);
            Assert.Contains("\"deviceType\":\"\"", json);
            Assert.Contains("\"popupTitle\":\"Edit device type\"", json);
            Assert.Contains("CABLE_BOX", json);
        }

        [Fact]
        public void EditMenuWithoutAllKeysGivesNothing()
        {
            Assert.Equal("", ResourceSource.EditMenu(new Dictionary<string, string> { { "sourceId", "HDMI1" } }));
        }

        [Fact]
        public void TVPlusSupportIsUnknownUntilTheServiceIsReady()
        {
            // No /run/user/5001/slive_ready here: the answer stays Unknown so callers ask again later.
            Assert.Equal(HomeCommon.TVPlusSupport.Unknown, HomeCommon.IsTVPlusSupportedCountry());
        }
    }
}
