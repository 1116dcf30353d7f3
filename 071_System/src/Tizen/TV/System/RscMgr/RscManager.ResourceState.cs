namespace Tizen.TV.System.RscMgr
{
    public partial class RscManager
    {
        /// <summary>
        /// Gets the current state of a resource given by a caller's own enum of device ids (073's PAMResource);
        /// the value is the device id.
        /// </summary>
        public static int GetResourceState(global::System.Enum rsc_id, out RmResourceState state)
        {
            return GetResourceState((RmDevice)global::System.Convert.ToInt32(rsc_id), out state);
        }
    }
}
