using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Tizen.TV.AIInterpreter;
using Xunit;

namespace SystemLayer.Tests
{
    public class AIInterpreterTests
    {
        [Fact]
        public void PreparedServiceInterpretsTextAndFedData()
        {
            var api = AIInterpreterAPI.GetInstance();
            var events = new List<AIS_EVENT_TYPE>();
            string uiData = null;
            Assert.True(api.RegisterEventCallback((e, d) => events.Add(e), IntPtr.Zero));
            Assert.True(api.RegisterUIDataEventCallback((s, d) => uiData = Marshal.PtrToStringAnsi(s.data, s.length), IntPtr.Zero));
            Assert.True(api.InitializeService());

            Assert.False(api.Prepare(AIS_MODE_TYPE.AIS_MODE_INTERPRET, AIS_LANGUAGE_TYPE.AIS_LANGUAGE_ENGLISH, AIS_LANGUAGE_TYPE.AIS_LANGUAGE_ENGLISH));
            Assert.True(api.Prepare(AIS_MODE_TYPE.AIS_MODE_INTERPRET, AIS_LANGUAGE_TYPE.AIS_LANGUAGE_ENGLISH, AIS_LANGUAGE_TYPE.AIS_LANGUAGE_KOREAN));
            Assert.Equal(new[] { AIS_EVENT_TYPE.AIS_EVENT_INITIALIZED, AIS_EVENT_TYPE.AIS_EVENT_PREPARE_ERROR_LANGUAGE_NOTSUPPORTED,
                AIS_EVENT_TYPE.AIS_EVENT_PREPARED, AIS_EVENT_TYPE.AIS_EVENT_READY }, events);

            Assert.Equal("[en>ko] hello", api.Interpret("hello"));
            Assert.True(api.SetSource(AIS_DATA_SOURCE_TYPE.AIS_DATA_TTML));
            Assert.True(api.DataFeed(new AISDataStream { eDataType = AIS_DATA_SOURCE_TYPE.AIS_DATA_TTML, data = "line", length = 4 }));
            Assert.Equal("[en>ko] line", uiData);
            Assert.True(api.SetLanguage(AIS_LANGUAGE_TYPE.AIS_LANGUAGE_SPANISH, AIS_LANGUAGE_TYPE.AIS_LANGUAGE_ENGLISH));
            string info = "";
            Assert.True(api.GetServiceInfo(ref info));
            Assert.Equal("mode=2 from=es to=en source=2 prepared=1", info);
            Assert.True(api.Unprepare());
            Assert.True(api.FinalizeService());
        }
    }
}
