/*
 * Gives one shared instance that wraps the content service's get and set calls for a package's
 * preview metadata.
 */
namespace Tizen.TV.Service.CoBA.Common
{
    public class FSContentDBUtil : Singleton<FSContentDBUtil>
    {
        private object autolock = new object();

        public string GetPreviewMetadata(string packageName)
        {
            // A single lock guards both methods, so a get and a set through this class never run
            // at the same time.
            lock(autolock)
            {
                return Tizen.TV.Service.ContentService.ContentDBAPI.GetPreviewMetadata(packageName);
            }
        }

        public bool SetPreviewMetadata(string jsonStr, string packageName)
        {
            lock (autolock)
            {
                return Tizen.TV.Service.ContentService.ContentDBAPI.SetPreviewMetadata(jsonStr, packageName);
            }
        }
    }
}
