namespace Tizen.TV.Service.CoBA.Core
{
    /// <summary>
    /// Defines internal use of run titles.
    /// </summary>
    public class RunTitle
    {
        /// <summary>
        /// Netflix
        /// </summary>
        public const string NETFLIX = "Netflix";
        /// <summary>
        /// Youtube
        /// </summary>
        public const string YOUTUBE = "YouTube";
    }
}
