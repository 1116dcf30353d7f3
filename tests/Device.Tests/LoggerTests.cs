using System;
using System.Threading;
using Tizen.TV.Logger;
using Xunit;

// The parts open and close one shared privilege-check session (056 Cynara): tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Device.Tests
{
    public class LoggerTests
    {
        [Fact]
        public void SyncLogAcceptsANamedEventAndRejectsAnEmptyName()
        {
            Logger.AddEventLogSync("LoggerTests", "sync", "{ \"codec\" : \"mp3\" }", "one");
            var e = Assert.Throws<LoggerException>(() => Logger.AddEventLogSync("LoggerTests", "", "", ""));
            Assert.Equal(LoggerError.EventNameIsEmpty, e.ErrorCode);
        }

        [Fact]
        public void AsyncLogReportsItsResultToTheCallback()
        {
            int result = 0;
            var done = new ManualResetEventSlim();
            NativeCallback cb = (code, user) => { result = code; done.Set(); };
            Logger.AddEventLogAsync("LoggerTests", "async", "", "", cb);
            Assert.True(done.Wait(5000));
            Assert.Equal((int)LoggerError.None, result);
            Logger.UnregisterUsercallback(cb);
        }

        [Fact]
        public void AnUnregisteredCallbackGetsNoResult()
        {
            bool called = false;
            NativeCallback cb = (code, user) => called = true;
            Logger.AddEventLogAsync("LoggerTests", "unregistered", "", "", cb);
            Logger.UnregisterUsercallback(cb);
            Thread.Sleep(400);
            Assert.False(called);
            GC.KeepAlive(cb);
        }

        [Fact]
        public void VerificationCallbackSeesEveryLoggedEventUntilRemoved()
        {
            string seen = null;
            VerificationCallback verify = (service, evt, category, description) => seen = service + "/" + evt + "/" + description;
            Logger.AddVerificationCallback(verify);
            Logger.AddEventLogSync("LoggerTests", "verified", "", "time:42");
            Assert.Equal("LoggerTests/verified/time:42", seen);
            Logger.RemoveVerificationCallback(verify);
            Logger.AddEventLogSync("LoggerTests", "unseen", "", "");
            Assert.Equal("LoggerTests/verified/time:42", seen);
            GC.KeepAlive(verify);
        }
    }
}
