namespace Tizen.TV.App.Menu
{
    /// <summary>
    /// Defines appearance of image asset
    /// </summary>
    public enum MenuItemOpacity
    {
        /// <summary> show image asset without changing original color </summary>
        OPACITY_SOLID,

        /// <summary> show image asset with flashion animation </summary>
        OPACITY_FLASH,

        /// <summary> show semi-translucent image asset </summary>
        OPACITY_TRANSLUCENT,

        /// <summary> hide image asset </summary>
        OPACITY_TRANSPARENT,

        /// <summary> Used when checking the original setting value in pre-view </summary>
        OPACITY_DEFAULT,

        /// <summary> Used when preview is in progress - ONLY FOR APPS WITHOUT PREVIEW FEATURE </summary>
        OPACITY_TRANSLUCENT_HIGH,

        /// <summary> Used when preview is in progress - ONLY FOR APPS WITHOUT PREVIEW FEATURE </summary>
        OPACITY_TRANSLUCENT_LOW
    }
}
