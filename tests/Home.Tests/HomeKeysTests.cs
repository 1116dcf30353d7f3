using System;
using System.Linq;
using Tizen.TV.Service.ViewPlugin.Page;
using Xunit;

namespace Home.Tests
{
    /// <summary>The home app (005) as it is started: Back in the page, and app controls that name a tile or a key.</summary>
    public class HomeKeysTests
    {
        private static string Last(string output) => output.Substring(output.LastIndexOf("Window \"", StringComparison.Ordinal));

        [Fact]
        public void BackInThePageOnItsFirstTileHandsTheFocusToTheSideBar()
        {
            // The page reports PAGE focus: Back focuses its first tile, and, the focus being there already, the side bar.
            string last = Last(HomeMenuTests.Run("wait 3000", "Back", "wait 300"));

            Assert.Contains("SideBarItemTileView [focused]", last);
            Assert.DoesNotContain("Tile d/topbanner.setup.tile\" text=\"\" [focused]", last);
        }

        [Fact]
        public void QuickSettingAppControlFocusesTheQuickSettingsRowAndReturnThereLaunchesTheMenu()
        {
            // Return on the tile focused as the page opens (the page's focus state was reset after it was focused).
            string output = HomeMenuTests.Run("wait 3000", "appcontrol entry_point=quick_setting", "wait 300", "Return");
            string last = Last(output);

            Assert.Contains("Layout \"Row s/setting.layer\"", last);
            Assert.Contains("TextLabel \"Tile s/setting.layer.more\" text=\"All Settings\" [focused]", last);
            Assert.Contains("launch: org.tizen.menu ", output);
        }

        [Fact]
        public void QuickSettingKeyOverTheHiddenHomeShowsTheSettingsOverlayAndBackHidesIt()
        {
            // pause=1 hides the home (the platform pauses it); the key's entry point brings it back as the partial
            // overlay (System mode): the settings row alone, All Settings focused, no side bar. Back hides it again.
            string output = HomeMenuTests.Run("wait 3000", "appcontrol pause=1", "wait 300", "appcontrol entry_point=quicksetting_key", "wait 500", "Back", "wait 300");
            string[] windows = output.Replace("\r", "").Split("Window \"\"");
            string overlay = windows.Last(w => w.Contains("All Settings\" [focused]"));

            Assert.Contains(" 1920x1080 hidden lowered\n", output.Replace("\r", ""));
            Assert.StartsWith(" 1920x1080\n", overlay);
            Assert.DoesNotContain("sidebarRootLayout", overlay);
            Assert.StartsWith(" 1920x1080 lowered\n", windows.Last());
            // The mode's name (vconf memory/eden/current_show_mode) is the 069 name, not an alias's.
            Assert.Equal("System", ShowMode.PARTIALGUIKEY.ToString());
        }

        [Fact]
        public void SetFocusToAppControlFocusesTheNamedPageTile()
        {
            // From the side bar back to the page tile the app control names.
            string last = Last(HomeMenuTests.Run("wait 3000", "Left", "appcontrol setfocusto=d/topbanner.setup.tile", "wait 300"));

            Assert.Contains("Tile d/topbanner.setup.tile\" text=\"\" [focused]", last);
            Assert.DoesNotContain("SideBarItemTileView [focused]", last);
        }
    }
}
