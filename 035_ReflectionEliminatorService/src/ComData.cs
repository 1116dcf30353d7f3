/*
 * Central constants: the log tag, the type and method names looked up in plugin assemblies, the
 * package metadata keys that select those packages, and the paths of the reflection eliminator
 * assembly, its working copy and the completion flag. Every device path is built by prefixing
 * DeviceRoot.
 */
namespace ReflectionEliminatorService
{
    class ComData
    {
        internal static readonly string LogTag = "DOTNET_REFLECTION_ELIMINATOR";

        /// <summary>
        /// The folder that stands for the device's root here: TV_DEVICE_ROOT, else "device" beside the program.
        /// </summary>
        internal static readonly string DeviceRoot = System.Environment.GetEnvironmentVariable("TV_DEVICE_ROOT") ?? System.IO.Path.Combine(System.AppContext.BaseDirectory, "device");

        /// <summary>
        /// With CoBAComponentMethodName, used by InitializeCommand to look up an entry point in
        /// each Comp*.dll of packages that carry MetadataKeyCoBAComponent.
        /// </summary>
        internal static readonly string CoBAComponentTypeName = "Tizen.Tv.App.CoBA.Components.Factory";
        internal static readonly string CoBAComponentMethodName = "GetComponents";
        internal static readonly string MetadataKeyCoBAComponent = "http://developer.quavilor.com/tizen/metadata/support-fs-external-component";

        /// <summary>
        /// The counterpart for ViewPlugin*.dll files in packages that carry either view plugin
        /// metadata key.
        /// </summary>
        internal static readonly string ViewPluginTypeName = "Tizen.TV.Service.ViewPlugin.Factory";
        internal static readonly string ViewPluginMethodName = "GetViewPlugin";
        internal static readonly string MetadataKeyViewPlugin = "http://developer.quavilor.com/tizen/metadata/support-view-plugin";
        internal static readonly string MetadataKeyViewPluginPage = "http://developer.quavilor.com/tizen/metadata/support-view-plugin-page";

        internal static readonly string BPITypeName = "Tizen.Tv.App.CoBA.ViewDB.ImplDB";
        internal static readonly string BPIMethodName = "Alloc";

        /// <summary>
        /// Holds the original assembly. InitializeCommand copies it to the temp path and rewrites
        /// only that copy.
        /// </summary>
        internal static readonly string ReflectionEliminatorOriginalDllPath = DeviceRoot + "/usr/share/dotnet.tizen/lib/reflection-eliminator.dll";
        internal static readonly string ReflectionEliminatorBasePath = DeviceRoot + "/opt/usr/home/owner/share/.reflection-eliminator/";
        internal static readonly string ReflectionEliminatorDllPath = ReflectionEliminatorBasePath + "reflection-eliminator.dll";
        internal static readonly string ReflectionEliminatorNIPath = ReflectionEliminatorBasePath + "reflection-eliminator.ni.dll";

        /// <summary>
        /// The trailing slashes are required because the file paths below are formed by plain
        /// string concatenation, not Path.Combine.
        /// </summary>
        internal static readonly string ReflectionEliminatorTempPath = ReflectionEliminatorBasePath + "temp/";
        internal static readonly string ReflectionEliminatorTempDllPath = ReflectionEliminatorTempPath + "reflection-eliminator-temp.dll";
        internal static readonly string ReflectionEliminatorTempNIPath = ReflectionEliminatorTempPath + "reflection-eliminator-temp.ni.dll";

        /// <summary>
        /// InitializeCommand writes this file after AOT compilation, or after a failed validation.
        /// An existing file is never overwritten.
        /// </summary>
        internal static readonly string rewriteFlagFilePath = DeviceRoot + "/opt/usr/home/owner/share/.reflection-eliminator/rewrite_complete";
    }
}
