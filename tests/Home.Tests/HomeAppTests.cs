using System.Collections.Generic;
using System.Linq;
using Tizen.Applications;
using Tizen.Tv.App.CoBA.Edenview.NUI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.System;
using Xunit;

namespace Home.Tests
{
    // The home app (005): its app-control entry points and the home update app it launches.
    public class HomeAppTests
    {
        [Fact]
        public void ExitKeyBeforeTheFirstResumeEntersHomeAsTheSmartHubKey()
        {
            var e = new AppControlReceivedEventArgs(ReceivedAppControl.FromArguments(new[] { "entry_point=exit_key" }));

            var converted = AppControlConverter.OnAppControlReceived(e, out bool reply, beforeFirstResume: true);

            Assert.Equal("smarthub_key", converted.control["entry_point"]);
        }

        [Fact]
        public void UpdateStatusChangeLaunchesTheUpdateApp()
        {
            var control = new HomeUpdateViewControl();

            Vconf.SetString("memory/was/priority_biu_status", "downloading");

            AppControl sent = AppControl.SentRequests.Last(a => a.ApplicationId == "com.quavilor.tv.homeupdateview");
            Assert.Equal("Vconf|downloading", sent.ExtraData.Get<string>("LaunchReason"));
            System.GC.KeepAlive(control);
        }

        [Fact]
        public void CoBAStoreKeepsWorkingAfterCcdbStarts()
        {
            // The home's SQLite users in one process: CoBA's store (Mono.Data.Sqlite) open, then CCDB's start (the
            // home's worker thread at start) sets its provider; the open store goes on on the same library.
            FSEventManager.Initialize();
            DB.Initialize("com.quavilor.tv.home-tests");
            System.IO.Directory.CreateDirectory(DB.PATH_DATA);
            ControlCoBADB db = Singleton<ControlCoBADB>.GetInstance();
            db.CreateDBTable("HomeTest", new Dictionary<string, string> { { "Id", "TEXT" } }, "Id");

            CCDB.init();
            db.InsertDB("HomeTest", new Dictionary<string, string> { { "Id", "a" } });

            Assert.Single(db.GetData("HomeTest", "a"));
        }
    }
}
