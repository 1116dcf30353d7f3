using Xunit;

namespace Home.Tests
{
    /// <summary>
    /// The game mode quick setting of 007 in the running home app, by keys: the device's game-item-changed signal comes
    /// after the set call (through the main loop), so the tile shows the mode the device took.
    /// </summary>
    public class HomeGameModeTests
    {
        [Fact]
        public void ReturnOnTheGameModeTileTurnsItOnAndTheTileShowsOn()
        {
            // Into the quick settings as in HomeQuickSettingsTests, Down to the Picture Setup row, Down x5 to the
            // AI Interpreter / Sleep Timer / Game Mode row, Right x2 to Game Mode (Off), Return.
            string output = HomeMenuTests.Run("wait 3000", "Left", "Down", "Down", "Down", "Right", "Down", "Down", "Down",
                "Down", "Down", "Down", "Down", "Down", "Right", "Right", "Return", "wait 1000");
            string before = output.Substring(0, output.LastIndexOf("Window \""));
            string last = output.Substring(output.LastIndexOf("Window \""));

            Assert.Matches("Tile s/setting.layer.gamemode\" text=\"Game Mode\" \\[focused\\]\\s+TextLabel \"Subtitle\" text=\"Off\"", before);
            Assert.Matches("Tile s/setting.layer.gamemode\" text=\"Game Mode\" \\[focused\\]\\s+TextLabel \"Subtitle\" text=\"On\"", last);
        }
    }
}
