using System;
using System.Reflection;
using Xunit;

namespace Settings.Tests
{
    /// <summary>
    /// The tests that share the process-wide CoBA state. When they are done, CoBA Common's thread watchdog (a
    /// foreground thread that the TV process ends with itself) is finished, so the test process can end.
    /// </summary>
    [CollectionDefinition("CoBA components")]
    public class HostCollection : ICollectionFixture<HostCollection.Finisher>
    {
        public class Finisher : IDisposable
        {
            public void Dispose()
            {
                Type watchdog = typeof(Tizen.TV.Service.CoBA.Common.FSEventManager).Assembly.GetType("Tizen.TV.Service.CoBA.Common.FSThreadWatchdog");
                object instance = watchdog.GetMethod("GetInstance", BindingFlags.Public | BindingFlags.Static).Invoke(null, null);
                watchdog.GetMethod("Finish").Invoke(instance, null);
            }
        }
    }
}
