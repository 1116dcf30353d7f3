using System.Collections.Generic;
using System.Linq;
using Tizen.Applications;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.NUI;
using Xunit;

namespace TVNUI.Tests
{
    // The TV NUI list row, progress bar and drop-down, each on the window through the host loop.
    [Collection("nui")]
    public class ItemTests
    {
        private static void Press(View focus, string key)
        {
            FocusManager.Instance.SetCurrentFocusView(focus);
            Window.Instance.FeedKey(new Key(key, key, 0, 0, 0, Key.StateType.Down));
            Window.Instance.FeedKey(new Key(key, key, 0, 0, 0, Key.StateType.Up));
            HostLoop.RunPending();
        }

        [Fact]
        public void TextItemShowsItsTextAndTheProgressOfItsBar()
        {
            var attrs = new TextItem.Attributes
            {
                MainTextAttrs = new TextAttributes { Size = new Size(300, 40) },
                ProgressBarViewAttrs = new TextItem.ProgressBarViewAttributes { Size = new Size(200, 6) },
            };
            var item = new TextItem { Size2D = new Size2D(600, 80) };
            Window.Instance.Add(item);
            item.Update(attrs);

            item.MainText = "Downloading";
            item.ComponentType = TextItem.ComponentTypes.ProgressBar;
            item.ProgressMaxValue = 100;
            item.ProgressCurrentValue = 40;
            HostLoop.RunPending();

            Assert.Contains(ControlTests.Descendants(item).OfType<TextLabel>(), t => t.Text == "Downloading");
            ProgressBar bar = ControlTests.Descendants(item).OfType<ProgressBar>().Single();
            Assert.Equal(40u, bar.CurrentValue);
            Assert.Equal(80, ControlTests.Descendants(bar).First(v => v.Name == "progress").SizeWidth);
            item.Unparent();
        }

        [Fact]
        public void ProgressBarStopsAtItsEnds()
        {
            var bar = new ProgressBar { Size2D = new Size2D(400, 8), MinValue = 100, MaxValue = 300 };
            View progress = ControlTests.Descendants(bar).First(v => v.Name == "progress");

            bar.CurrentValue = 150;
            Assert.Equal(100, progress.SizeWidth);
            bar.CurrentValue = 500;
            Assert.Equal(400, progress.SizeWidth);
            bar.CurrentValue = 0;
            Assert.Equal(0, progress.SizeWidth);
        }

        [Fact]
        public void DropdownOpensMovesAndSelects()
        {
            var dropdown = new Dropdown("C_Dropdown_WhiteDown") { ButtonText = "Down", ListItemHeight = 80, Focusable = true };
            foreach (string version in new[] { "1.0", "1.1", "2.0" })
            {
                dropdown.AddListData(version);
            }
            Window.Instance.Add(dropdown);

            Press(dropdown, "Return");
            Assert.True(dropdown.IsListOpened);
            Press(dropdown, "Down");
            Press(dropdown, "Down");
            Press(dropdown, "Down");
            Press(dropdown, "Return");

            Assert.False(dropdown.IsListOpened);
            Assert.Equal("2.0", dropdown.ButtonText);
            dropdown.Unparent();
        }
    }
}
