using Tizen.Tv.App.CoBA.Edenview.ResourceGUI;
using Xunit;
using UpdateText = Tizen.Tv.App.HomeUpdateView.ResourceHomeUpdateView.ResourceHomeUpdateView;

namespace Home.Tests
{
    public class HomeTextTests
    {
        [Fact]
        public void HomeTextIsLookedUpByTheNameTheHomeAppUses()
        {
            // 005 asks for the toast text under its string-table name WTH013.
            Assert.Equal("Preparing. Try again later.", ResourceTts.Text(ResourceTts.TextType.WTH013));
        }

        [Fact]
        public void UpdateViewTextTakesTheDeviceName()
        {
            string text = UpdateText.Text(UpdateText.TextType.Home_DontDisconnect_POWER_For_N_Info);
            Assert.Equal("Do not turn off your TV during the update.", string.Format(text, "TV"));
        }
    }
}
