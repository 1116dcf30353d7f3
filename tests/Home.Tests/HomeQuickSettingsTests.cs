using Xunit;

namespace Home.Tests
{
    /// <summary>
    /// The quick settings of 007 in the running home app (005), by keys: Return on a tile steps its value on the
    /// device (the AV control stand-in) and the tile shows the new value.
    /// </summary>
    public class HomeQuickSettingsTests
    {
        [Fact]
        public void ReturnOnThePictureModeTileSetsTheNextModeAndTheTileShowsIt()
        {
            // Left to the side bar, Down to Settings, Right into its quick settings, Down to the Picture Setup row,
            // Right to Picture Mode (Standard), Return.
            string output = HomeMenuTests.Run("wait 3000", "Left", "Down", "Down", "Down", "Right", "Down", "Down", "Down", "Right", "Return", "wait 1000");
            string before = output.Substring(0, output.LastIndexOf("Window \""));
            string last = output.Substring(output.LastIndexOf("Window \""));

            Assert.Matches("Tile s/setting.layer.picturemode\" text=\"Picture Mode\" \\[focused\\]\\s+TextLabel \"Subtitle\" text=\"Standard\"", before);
            Assert.Matches("Tile s/setting.layer.picturemode\" text=\"Picture Mode\" \\[focused\\]\\s+TextLabel \"Subtitle\" text=\"Eco\"", last);
        }
    }
}
