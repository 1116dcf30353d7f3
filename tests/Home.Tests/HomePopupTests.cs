using System.IO;
using com.quavilor.tv.homeupdateview;
using Tizen.Applications;
using Tizen.Tv.App.CoBA.Edenview.NUI;
using Xunit;

namespace Home.Tests
{
    // The home app's message boxes asked for over IPC (005 WidgetManager) and the update app's version check (006).
    public class HomePopupTests
    {
        [Fact]
        public void MessageBoxAskedWhileHomeIsHiddenIsShownOnceHomeShows()
        {
            var manager = new WidgetManager();
            var data = new Bundle();
            foreach (var (k, v) in new[] { ("MSGTITLE", "Delete app"), ("MSGCONTENTS", "Sure?"), ("MSGFOCUSINDEX", "0"), ("MSGDIMTYPE", "0"),
                ("MSGBUTTONNUM", "2"), ("BUTTON0", "Delete"), ("BUTTON1", "Cancel"), ("MsgBoxId", "7"), ("MsgBoxType", "0") })
            {
                data.AddItem(k, v);
            }

            manager.Received("com.quavilor.tv.eden", "ShowMessageBox", data);
            manager.CheckDelayedMessageBox();

            var tree = new StringWriter();
            Tizen.NUI.Window.Instance.PrintTree(tree);
            Assert.Contains("text=\"Delete app\"", tree.ToString());
            Assert.Contains("text=\"Cancel\"", tree.ToString());
        }

        [Fact]
        public void DifferentHomeVersionWritesTheUpdateTrigger()
        {
            const string trigger = "/opt/share/webappservice/common/.major_shu";
            Directory.CreateDirectory(Path.GetDirectoryName(HomeUpgradeService.CURRENT_HOME_VERSION_FILE));
            Directory.CreateDirectory(Path.GetDirectoryName(HomeUpgradeService.COMPLETED_HOME_VERSION_FILE));
            Directory.CreateDirectory(Path.GetDirectoryName(trigger));
            File.WriteAllText(HomeUpgradeService.CURRENT_HOME_VERSION_FILE, "2.1.0\n");
            File.WriteAllText(HomeUpgradeService.COMPLETED_HOME_VERSION_FILE, "2.0.0\n");
            File.Delete(trigger);

            new HomeUpgradeService().CompareHomeVersion();

            Assert.True(File.Exists(trigger));
        }
    }
}
