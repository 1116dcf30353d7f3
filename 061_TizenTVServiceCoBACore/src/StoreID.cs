namespace Tizen.TV.Service.CoBA.Core
{
    /// <summary>
    /// Store entry ids for apps, matched by name to the RunTitle constants.
    /// </summary>
    public class StoreID
    {
        /// <summary>
        /// Netflix
        /// </summary>
        public const string NETFLIX = "3201907018807";
        /// <summary>
        /// YouTube
        /// </summary>
        public const string YOUTUBE = "111299001912";
    }
}
