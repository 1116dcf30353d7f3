using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using Tizen.Applications;
using Tizen.TV.Service.CoBA.Common;
using Xunit;

namespace CoBA.Tests
{
    internal class LogSink : FSLogger.ILogger
    {
        public readonly List<(LogLevel level, string message)> Lines = new List<(LogLevel, string)>();
        public void Print(LogLevel level, string tag, string message, string member, string file, int line, int threadId, long time)
        {
            lock (Lines) Lines.Add((level, message));
        }
    }

    public class Row : TableBase
    {
        public string Name { get; set; }
        public int Order { get; set; }
    }

    public class CommonTests
    {
        private static string Temp(string name)
        {
            string dir = Path.Combine(Path.GetTempPath(), "coba-tests-" + Environment.ProcessId);
            Directory.CreateDirectory(dir);
            return Path.Combine(dir, name);
        }

        [Fact]
        public void Logging_PlacesArgumentsIntoPlaceholders()
        {
            var sink = new LogSink();
            FSLogger.RegisterLogger(sink);
            try
            {
                FSLogger.DebugC("key: %s1 / value: %d1", s1: "Tts", d1: 7);
                FSLogger.ErrorC("Run : %s1 / %d1", "CompHome", 3);
                FSLogger.Info("{0} of {1}", 2, 5);
            }
            finally
            {
                FSLogger.UnregisterLogger(sink);
            }
            Assert.Contains((LogLevel.DBG, "key: Tts / value: 7"), sink.Lines);
            Assert.Contains((LogLevel.ERR, "Run : CompHome / 3"), sink.Lines);
            Assert.Contains((LogLevel.INF, "2 of 5"), sink.Lines);
        }

        [Fact]
        public void Config_SetValueIsReadAndListenersAreTold()
        {
            var adapter = FSConfigAdapter.GetInstance();
            var listener = new IntListener();
            Assert.True(adapter.RegisterConfigIntChanged(FSConfigAdapter.IntKey.DefaultDisclaimerAgree, listener));
            Assert.True(adapter.SetConfigInt(FSConfigAdapter.IntKey.DefaultDisclaimerAgree, 1));
            Assert.True(adapter.GetConfigInt(FSConfigAdapter.IntKey.DefaultDisclaimerAgree, out int value));
            Assert.Equal(1, value);
            Assert.Equal((FSConfigAdapter.IntKey.DefaultDisclaimerAgree, 1), listener.Last);
            adapter.UnregisterConfigIntChanged(FSConfigAdapter.IntKey.DefaultDisclaimerAgree, listener);
        }

        [Fact]
        public void Config_KeyWithoutMappingAnswersFalse()
        {
            Assert.False(FSConfigAdapter.GetInstance().SetConfigInt(FSConfigAdapter.IntKey.BOOTING_TYPE, 1));
        }

        private class IntListener : IConfigIntListener
        {
            public (FSConfigAdapter.IntKey, int) Last;
            public void OnChange(FSConfigAdapter.IntKey key, int changedValue) => Last = (key, changedValue);
        }

        private class StrListener : IConfigStrListener
        {
            public string Last;
            public void OnChange(FSConfigAdapter.StrKey key, string changedValue) => Last = changedValue;
        }

        [Fact]
        public void Config_KeyInIntAndStringMapsTellsTheListenersOfItsType()
        {
            var adapter = FSConfigAdapter.GetInstance();
            var intListener = new IntListener();
            var strListener = new StrListener();
            Assert.True(adapter.RegisterConfigIntChanged(FSConfigAdapter.IntKey.AnalogCountry, intListener));
            Assert.True(adapter.RegisterConfigStrChanged(FSConfigAdapter.StrKey.AnalogCountry, strListener));
            Assert.True(adapter.SetConfigStr(FSConfigAdapter.StrKey.AnalogCountry, "DE"));
            Assert.Equal("DE", strListener.Last);
            Assert.Equal(default, intListener.Last);
            Assert.True(adapter.SetConfigInt(FSConfigAdapter.IntKey.AnalogCountry, 5));
            Assert.Equal((FSConfigAdapter.IntKey.AnalogCountry, 5), intListener.Last);
            Assert.Equal("DE", strListener.Last);
            adapter.UnregisterConfigIntChanged(FSConfigAdapter.IntKey.AnalogCountry, intListener);
            adapter.UnregisterConfigStrChanged(FSConfigAdapter.StrKey.AnalogCountry, strListener);
        }

        [Fact]
        public void EventManager_RunsCallbackOnTheUiLoop()
        {
            SynchronizationContext.SetSynchronizationContext(null);
            FSEventManager.Initialize();
            int ranOn = -1;
            string got = null;
            FSEventManager.Send<string>(s => { got = s; ranOn = Thread.CurrentThread.ManagedThreadId; }, "hello", FSEventManager.Priority.Normal);
            Assert.Null(got);
            HostLoop.RunPending();
            Assert.Equal("hello", got);
            Assert.Equal(Thread.CurrentThread.ManagedThreadId, ranOn);
        }

        [Fact]
        public void ParallelThread_SyncTaskReturnsResultFromWorker()
        {
            FSParallelThread.Initialize(2);
            int caller = Thread.CurrentThread.ManagedThreadId;
            object result = FSParallelThread.Task(o => ((int)o * 2, Thread.CurrentThread.ManagedThreadId), 21, true);
            var (value, worker) = ((int, int))result;
            Assert.Equal(42, value);
            Assert.NotEqual(caller, worker);
        }

        [Fact]
        public void LazyThread_RunsRegisteredJob()
        {
            FSLazyThread.Initialize();
            using var done = new ManualResetEventSlim();
            object seen = null;
            FSLazyThread.RegisterJob(o => { seen = o; done.Set(); }, "job");
            Assert.True(done.Wait(5000));
            Assert.Equal("job", seen);
        }

        [Fact]
        public void ControlDB_StoresAndReadsRowsInATransaction()
        {
            CCDB.PATH = Temp("sqlite.db");
            ControlDB<Row>.Initialize(true);
            var db = new ControlDB<Row>();
            using (var handler = new ControlDBHandler())
            {
                db.Alloc(handler, new Row { Name = "tile", Order = 2 });
                handler.UpdateTransactionStatus(ControlDBHandler.Result.OK);
            }
            using (var handler = new ControlDBHandler())
            {
                List<Row> rows = db.ExecuteQuery(handler, db.GetQueryString("Name", "tile"));
                Assert.Single(rows);
                Assert.Equal(2, rows[0].Order);
            }
        }

        [Fact]
        public void ControlDB_TransactionWithTimeoutRollsBackWithoutSuccess()
        {
            CCDB.PATH = Temp("rollback.db");
            ControlDB<Row>.Initialize(true);
            var db = new ControlDB<Row>();
            using (var handler = new ControlDBHandler(5.0))
            {
                db.Alloc(handler, new Row { Name = "unsaved", Order = 1 });
            }
            using (var handler = new ControlDBHandler())
            {
                Assert.Empty(db.ExecuteQuery(handler, db.GetQueryString("Name", "unsaved")));
            }
        }

        [Fact]
        public void JsonMap_FindsValuesByPath()
        {
            using var jm = new JsonMap();
            Assert.True(jm.Parse("{\"rsp\":{\"stat\":\"ok\",\"items\":[{\"id\":7},{\"id\":9}]}}"));
            Assert.Equal("ok", jm.GetValueStr(jm.GetNode("rsp.stat")));
            Assert.Equal(9, jm.GetValueInt(jm.GetNode("rsp.items[1].id")));
            Assert.Equal(2, jm.GetChildNodeCount(jm.GetNode("rsp.items")));
            Assert.Equal(string.Empty, jm.GetValueStr(jm.GetNode("rsp.missing")));
        }

        [Fact]
        public void CrashSafeFile_WrittenLinesAreReadBack()
        {
            string file = Temp("safe.txt");
            using (var w = new FSStreamWriter(file))
            {
                w.WriteLine("first");
                w.WriteLine("second");
            }
            Assert.True(FSFile.Exists(file));
            using var r = new FSStreamReader(file);
            Assert.Equal("first", r.ReadLine());
            Assert.Equal("second", r.ReadLine());
        }
    }
}
