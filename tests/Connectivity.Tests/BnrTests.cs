using System;
using Xunit;
using BnrApi = Tizen.TV.Service.Bnr.Bnr;

namespace Connectivity.Tests
{
    public class BnrTests
    {
        // This build's privilege inspector refuses every call ("NOT supported on emulator") before the native library.
        [Fact]
        public void EveryBackupAndRestoreCallIsRefusedOnThisBuild()
        {
            Assert.Throws<PlatformNotSupportedException>(() => BnrApi.Initialize("cid", "app"));
        }
    }
}
