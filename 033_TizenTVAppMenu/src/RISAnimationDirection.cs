namespace Tizen.TV.App.Menu
{
    ///<summary>
    /// The direction of RIS animation.
    ///</summary>
    public enum RISAnimationDirection
    {
        ///<summary>
        /// Up To Down
        ///</summary>
        UpToDown = 0,

        ///<summary>
        /// Down To Up
        ///</summary>
        DownToUp,

        ///<summary>
        /// Left To Right
        ///</summary>
        LeftToRight
    }
}
