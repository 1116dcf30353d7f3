namespace Tizen.TV.Service.SignLanguage
{
    /// <summary>
    /// Resource type enumeration for <see cref="ModelUpdateCallback"/>. 
    /// </summary> 
    public enum SignlanguageResourceType
    {
        /// <summary>
        /// The numeric values must match the native enum, because they cross the boundary as U4.
        /// </summary>
        ANIMATIONS = 0,
        MODELS,
    }

    /// <summary>
    /// Resource update event enumeration for <see cref="ModelUpdateCallback"/>. 
    /// </summary> 
    public enum SignlanguageResourceUpdateEvent
    {
        /// <summary>
        /// COMPLETED and both FAILED values end a download, and ModelResourceUpdateCallback
        /// unregisters on them.
        /// </summary>
        STARTED = 0,
        COMPLETED,
        FAILED,
        FAILED_SERVER_ERROR,
    }

    /// <summary>
    /// Enum type that represents the window position of the avatar <br />
    /// </summary> 
    /// <privilege>http://tizen.org/privilege/internal/default/platform</privilege>
    public enum SignlanguageStylePosition
    {
        /// <summary>
        /// The declaration order fixes the values sent to native code. CENTER is 4 and is the
        /// managed default.
        /// </summary>
        TOP_LEFT = 0,
        TOP_RIGHT,
        BOTTOM_LEFT,
        BOTTOM_RIGHT,
        CENTER
    }

    /// <summary>
    /// Enum type that represents the active state of the avatar
    /// </summary>
    /// <privilege>http://tizen.org/privilege/internal/default/platform</privilege>
    public enum ActiveStatus
    {
        ACTIVE_OFF = 0,	/**< avatar is deactivated. */
        ACTIVE_ON,		/**< avatar is activated. */
        ACTIVE_FORCE_ON	/**< avatar is activated forcefully. */
    }

    /// <summary>
    /// Enum type that represents the signlanguage style size
    /// </summary>
    /// <privilege>http://tizen.org/privilege/internal/default/platform</privilege>
    public enum SignlanguageStyleSize
    {
        SMALL = 0,	/**< small */		
        NORMAL,		/**< normal */
        LARGE		/**< large */
    }

    /// <summary>
    /// Enum type that represents the result of signlanguage function call
    /// </summary> 
    public enum SignlanguageResult
    {
        /// <summary>
        /// Non-negative values mean success. The two-digit codes refine the single-digit group with
        /// the same sign and first digit, for example -21 under -2.
        /// </summary>
        SUCCESS = 0,
        SUCCESS_EMPTY = 1,
        ERROR_CLIENT = -1,
        ERROR_CLIENT_NO_NETWORK = -11,
        ERROR_CLIENT_NO_TERM = -12,
        ERROR_CLIENT_NO_MENU_ACTIVE = -13,
        ERROR_CLIENT_IN_PROGRESS = -14,
        ERROR_SERVICE = -2,
        ERROR_SERVICE_RESOURCE_SERVER = -21,
        ERROR_AVATAR = -3,
    }
}
