namespace Tizen.TV.App.Menu
{
    public static partial class CommonUtil
    {
        /// <summary>Values of the feature key product.product_type (4 is the signage (LFD) range start).</summary>
        public enum SystemInfoAudioVideoProductType
        {
            PRODUCT_TYPE_SMARTSIGN_RANGE_START = 4,
        }
    }
}
