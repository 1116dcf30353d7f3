// Stand-in for the TV platform's Tizen.TV.Application.Utility.TimeUtil: the TV's clock (here the machine's
// local clock), conversions between local and UTC time, and the TV's date/time strings.
using System;
using System.Globalization;

namespace Tizen.TV.Application.Utility
{
    public static class TimeUtil
    {
        public enum TimeStringFormatType
        {
            MonthDay,
            HourMinAMPM,
            YearMonthDay,
            MonthDayWeekday,
            YearMonthDayHourMinAPPM,
            MonthDayWeekdayHourMinAMPM,
            MonthDayHourMinAMPM,
        }

        public static DateTime CurrentTime => DateTime.Now;

        public static DateTime ConvertToUtcTime(DateTime time) => time.ToUniversalTime();

        public static DateTime ConvertToLocalTime(DateTime time) => time.ToLocalTime();

        public static string ConvertToDateTimeString(DateTime time, TimeStringFormatType type, bool useCurrentCulture)
        {
            CultureInfo culture = useCurrentCulture ? CultureInfo.CurrentCulture : CultureInfo.InvariantCulture;
            switch (type)
            {
                case TimeStringFormatType.MonthDay:
                    return time.ToString("M", culture);
                case TimeStringFormatType.YearMonthDay:
                    return time.ToString("D", culture);
                case TimeStringFormatType.MonthDayWeekday:
                    return time.ToString("dddd", culture) + ", " + time.ToString("M", culture);
                case TimeStringFormatType.YearMonthDayHourMinAPPM:
                    return time.ToString("D", culture) + ", " + time.ToString("h:mm tt", culture);
                case TimeStringFormatType.MonthDayWeekdayHourMinAMPM:
                    return time.ToString("dddd", culture) + ", " + time.ToString("M", culture) + ", " + time.ToString("h:mm tt", culture);
                case TimeStringFormatType.MonthDayHourMinAMPM:
                    return time.ToString("M", culture) + ", " + time.ToString("h:mm tt", culture);
                default:
                    return time.ToString("h:mm tt", culture);
            }
        }
    }
}
