namespace Tizen.TV.Service.CoBA.Core
{
    public sealed partial class PreviewManager
    {
        /// <summary>The preview store id of the TV Plus "for you" (recommended channels) entries.</summary>
        public const string TVPLUS_FORYOU = "tvplus_foryou";

        /// <summary>
        /// Sets one field; a broadcast value is saved at once, so every holder of the id reads it (009's web app
        /// element shares a store app's title and icons this way).
        /// </summary>
        public void Set(string id, string key, string value, bool save = false, bool isBroadcasting = false)
        {
            Set(id, key, value, save || isBroadcasting);
        }
    }
}
