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
}
