namespace Tizen.TV.Service.CoBA.Common
{
    /// <summary>
    /// The package folders as the setting components (011, 012) ask for them: the root folder of an
    /// installed package ("" when it is not installed), from PackageManagerAgent.
    /// </summary>
    public class FSPackageManagerAgent : Singleton<FSPackageManagerAgent>
    {
        private FSPackageManagerAgent()
        {
        }

        public string Path(string packageId)
        {
            return PackageManagerAgent.GetInstance().Path(packageId);
        }
    }

    public static partial class FSLogger
    {
        /// <summary>"All longs unused": the setting components pass it where a call gives no long arguments
        /// (FSLogger.DebugC("... %s1", AL, text)); it is the unused value, so no %d placeholder takes it.</summary>
        public const long AL = UNUSED;
    }
}
