using System;
using Tizen.TV.Connectivity.Datamgr;
using Xunit;

namespace Connectivity.Tests
{
    public class DatamgrTests
    {
        [Fact]
        public void ValuesSetAreReadBackByType()
        {
            var datamgr = new CDatamgr();
            datamgr.Set("test/int", 7);
            datamgr.Set("test/string", "on air");
            int number = 0;
            string text = null;
            datamgr.Get("test/int", ref number);
            datamgr.Get("test/string", ref text);
            Assert.Equal((7, "on air"), (number, text));
            bool flag = false;
            Assert.Throws<Exception>(() => datamgr.Get("test/int", ref flag));
        }

        [Fact]
        public void ARegisteredListenerHearsChangesUntilDeregistered()
        {
            var datamgr = new CDatamgr();
            var heard = new System.Collections.Generic.List<bool>();
            CDatamgr.OnBoolChanged listener = value => heard.Add(value);
            datamgr.RegisterDataChangedNofication(CDatamgr.BROADCAST_STATUS, listener);
            datamgr.Set(CDatamgr.BROADCAST_STATUS, true);
            datamgr.DeregisterDataChangedNofication(CDatamgr.BROADCAST_STATUS, listener);
            datamgr.Set(CDatamgr.BROADCAST_STATUS, false);
            Assert.Equal(new[] { true }, heard);
        }

        [Fact]
        public void TheRemotelessQrUrlCarriesTheSharedKey()
        {
            var ble = new CBleExtended();
            ble.GetSharedKey(out string key);
            ble.GetRemotelessQrUrl(out string url);
            Assert.False(string.IsNullOrEmpty(key));
            Assert.EndsWith(key, url);
        }
    }
}
