namespace Tizen.TV.App.Menu
{
    ///<summary>
    /// Types of launching the app.
    ///</summary>
    public enum LaunchType
    {
        ///<summary>
        /// Param Type None
        ///</summary>
        ParamTypeNone,
        ///<summary>
        /// Param Type Init
        ///</summary>
        ParamTypeInit,
        ///<summary>
        /// Param Type Type
        ///</summary>
        ParamTypeType,
        ///<summary>
        /// Param Type Menu Item
        ///</summary>
        ParamTypeMenuItem,
        ///<summary>
        /// Param Type Display
        ///</summary>
        ParamTypeDisplay,
        ///<summary>
        /// Param Type Direct Access
        ///</summary>
        ParamTypeDirectAccess,
        ///<summary>
        /// Param Type UG
        ///</summary>
        ParamTypeUG,
    }
}
