using Tizen.TV.Graphics.Lipsync;
using Tizen.TV.Graphics.SGL;
using Xunit;

namespace Connectivity.Tests
{
    // Both wrappers expose only a privilege-checked constructor and a Dispose that logs: no native engine is started.
    public class GraphicsTests
    {
        [Fact]
        public void LipsyncIsCreatedWithThePlatformPrivilegeAndDisposed()
        {
            using (var lipsync = new Lipsync())
            {
                Assert.NotNull(lipsync);
            }
        }

        [Fact]
        public void AIMaskIsCreatedWithThePlatformPrivilegeAndDisposed()
        {
            using (var mask = new AIMask())
            {
                Assert.NotNull(mask);
            }
        }
    }
}
