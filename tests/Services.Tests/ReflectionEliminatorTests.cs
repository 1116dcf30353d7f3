using System;
using System.IO;
using System.Reflection;
using ReflectionEliminatorService;
using Tizen.Applications;
using Xunit;

namespace Services.Tests
{
    /// <summary>035: the rewrite of the loader library, on the device folders under TV_DEVICE_ROOT.</summary>
    [Collection("services")]
    public class ReflectionEliminatorTests
    {
        private static readonly string DeviceRoot = Path.Combine(Path.GetTempPath(), "services-tests-device-" + Environment.ProcessId);

        static ReflectionEliminatorTests()
        {
            Environment.SetEnvironmentVariable("TV_DEVICE_ROOT", DeviceRoot);
            string lib = Path.Combine(DeviceRoot, "usr/share/dotnet.tizen/lib");
            Directory.CreateDirectory(lib);
            Directory.CreateDirectory(Path.Combine(DeviceRoot, "opt/usr/home/owner/share/.reflection-eliminator"));
            File.Copy(Path.Combine(AppContext.BaseDirectory, "reflection-eliminator.dll"), Path.Combine(lib, "reflection-eliminator.dll"), true);
            // On the device every installed package has its folder; here the packages not built yet get theirs.
            foreach (ApplicationInfo app in PackageUtils.GetAppInfoFromMetadataKey(ComData.MetadataKeyCoBAComponent))
            {
                Directory.CreateDirectory(app.SharedResourcePath);
            }
        }

        [Fact]
        public void InitializeRewritesTheLoaderToCallThePluginsEntryDirectly()
        {
            new InitializeCommand().Execute();

            Assert.True(File.Exists(ComData.rewriteFlagFilePath));
            Type loader = Assembly.LoadFile(ComData.ReflectionEliminatorTempDllPath).GetType("Tizen.TV.Dotnet.ReflectionEliminator+ComponentLoader");
            string plugin = Path.Combine(new ApplicationInfo("com.quavilor.tv.re-sample").SharedResourcePath, "CompReSample.dll");
            dynamic manager = loader.GetMethod("Invoke").Invoke(null, new object[] { plugin });
            Assert.Equal("CompSample", (string)manager.Components);
            Assert.Equal("DirectInvoke_CompReSample", (string)manager.CalledBy);
        }

        [Fact]
        public void DllWithoutTheFactoryHasNoEntryPoint()
        {
            string notPlugin = Path.Combine(AppContext.BaseDirectory, "ReflectionEliminatorService.dll");
            Assert.Null(ReflectionEliminatorManager.EntryPointFinder.GetEntryPoint(notPlugin, ComData.CoBAComponentTypeName, ComData.CoBAComponentMethodName));
        }
    }
}
