using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Loader;
using Tizen.Tv.App.CoBA.Components.Home;
using Xunit;

namespace HomeComponents.Tests
{
    public class HomeTextTests
    {
        [Fact]
        public void HomeTextIsReadAfterTheMenuLanguageTableIsLoaded()
        {
            Assert.Equal("Cancel", ResourceHelper.Text("COM_SID_CANCEL"));

            // The helper loads <package>/shared/res/<culture>/TextResourceHome.resources.dll (here the test's own copy
            // of the same assembly binds first).
            Assert.True(File.Exists(ResourceHelper.BASE_PATH + "en-US/TextResourceHome.resources.dll"));
            Assembly table = AssemblyLoadContext.Default.Assemblies.Single(a => a.GetName().Name == "TextResourceHome.resources");
            Assert.Equal("en-US", table.GetName().CultureName);
        }
    }
}
