using Tizen.NUI;

namespace Tizen.TV.FLUX.Component
{
    /// <summary>
    /// ComponentType is Selection / Switch.
    /// </summary>
    public partial class Switch : Selection
    {
        /// <summary>
        /// Initialize a new instance of the Switch class.
        /// </summary>
        /// <param name="preset">This is cpp preset string. The default value is C_Switch_01</param>
        public Switch(string preset = "C_Switch_01") : base(preset, "Switch")
        {
        }
    }
}
