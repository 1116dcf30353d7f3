/*
 * Holds the bundle keys and marker strings shared by both ends. KEY_NO_PARAM also serves as the
 * marker value that ParcelUtil uses to send an absent bundle.
 */
namespace Tizen.TV.Service.CoBA.Common.CustomIPC
{
    public class CommonKey
    {
        public static readonly string KEY_FUNCTION_ID = "function_id";
        public static readonly string KEY_FIRST_PARAM = "1st_param";
        public static readonly string KEY_SECOND_PARAM = "2nd_param";
        public static readonly string KEY_THIRD_PARAM = "3rd_param";
        /// <summary>
        /// Used as both key and value to mark that a call carried no bundle, since an empty string
        /// is read as an empty parcel field.
        /// </summary>
        public static readonly string KEY_NO_PARAM = "no_param";
        public static readonly string KEY_RETURN_VALUE = "return_value";
        public static readonly string KEY_FIRST_OUT_PARAM = "1st_out_param";
        public static readonly string KEY_SECOND_OUT_PARAM = "2nd_out_param";
        public static readonly string KEY_Listener_NAME = "name";
        public static readonly string KEY_EVENT_DATA = "event_data";
        public static readonly string KEY_LISTENER_ID = "listener_id";
    }
}
