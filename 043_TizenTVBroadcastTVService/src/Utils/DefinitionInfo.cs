using static Tizen.Log;

namespace Tizen.TV.Broadcast.TVService.Utils
{
    /// <summary>
    /// @brief Enumeration of definition.
    /// </summary>
    public enum DefinitionInfo
    {
        /// <summary>
        /// Not known
        /// </summary>
        Unknown = -1,

        /// <summary>
        /// High definition
        /// </summary>
        HD = 0,

        /// <summary>
        /// Standard definition
        /// </summary>
        SD = 1,

        /// <summary>
        /// Ultra high definition
        /// </summary>
        UHD = 2,

        /// <summary>
        /// Super high definition
        /// </summary>
        SHV = 3
    }
}
