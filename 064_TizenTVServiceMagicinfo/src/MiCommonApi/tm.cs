namespace Tizen.TV.Service.Magicinfo.MiCommonApi
{
    /// <summary>
    /// Field order follows C struct tm; C# structs default to sequential layout, so reordering
    /// changes the marshalled shape.
    /// </summary>
    public struct tm
    {
        public int tm_sec; /* Seconds. [0-60] (1 leap second) */
        public int tm_min; /* Minutes. [0-59] */
        public int tm_hour; /* Hours.  [0-23] */
        public int tm_mday; /* Day.    [1-31] */
        public int tm_mon; /* Month.  [0-11] */
        public int tm_year; /* Year - 1900.  */
        public int tm_wday; /* Day of week. [0-6] */
        public int tm_yday; /* Days in year.[0-365] */
        public int tm_isdst; /* DST.  [-1/0/1] */
    }
}
