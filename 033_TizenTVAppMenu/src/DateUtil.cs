/*
 * Turns numeric month, day-of-month and year values into text for speech output. Month and day
 * numbers are looked up as translation IDs in two fixed tables and then translated, while the year
 * is formatted according to the configured menu language. An out-of-range month or day is logged
 * and yields an empty string rather than an exception. The class keeps no state beyond the two
 * read-only tables.
 */
using Tizen.NUI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.System;
using Tizen.NUI.BaseComponents;
using Tizen.TV.Service.Bnr;

namespace Tizen.TV.App.Menu
{
    internal static class DateUtil
    {
        /// <summary>
        /// Twelve translation IDs in calendar order; GetMonthTTS reads index month - 1, so January
        /// is 1 and December is 12.
        /// </summary>
        private static readonly string[] monthTTS = new string[] {
            "COM_SID_JANUARY",
            "COM_SID_FEBRUARY",
            "COM_SID_MARCH",
            "COM_SID_APRIL",
            "SID_MAY_FULL",
            "COM_SID_JUNE",
            "COM_SID_JULY",
            "COM_SID_AUGUST",
            "COM_SID_SEPTEMBER",
            "COM_SID_OCTOBER",
            "COM_SID_NOVEMBER",
            "COM_SID_DECEMBER"
        };

        /// <summary>
        /// Thirty-one ordinal IDs for days of the month; GetDateTTS reads index date - 1, so the
        /// 31st maps to the last entry.
        /// </summary>
        private static readonly string[] dateTTS = new string[] {
            "TV_SID_DATE_FIRST",
            "TV_SID_DATE_SECOND",
            "TV_SID_DATE_THIRD",
            "TV_SID_DATE_FOURTH",
            "TV_SID_DATE_FIFTH",
            "TV_SID_DATE_SIXTH",
            "TV_SID_DATE_SEVENTH",
            "TV_SID_DATE_EIGHTH",
            "TV_SID_DATE_NINTH",
            "TV_SID_DATE_TENTH",
            "TV_SID_DATE_ELEVENTH",
            "TV_SID_DATE_TWELFTH",
            "TV_SID_DATE_THIRTEENTH",
            "TV_SID_DATE_FOURTEENTH",
            "TV_SID_DATE_FIFTEENTH",
            "TV_SID_DATE_SIXTEENTH",
            "TV_SID_DATE_SEVENTEENTH",
            "TV_SID_DATE_EIGHTEENTH",
            "TV_SID_DATE_NINETEENTH",
            "TV_SID_DATE_TWENTIETH",
            "TV_SID_DATE_TWENTY-FIRST",
            "TV_SID_DATE_TWENTY-SECOND",
            "TV_SID_DATE_TWENTY-THIRD",
            "TV_SID_DATE_TWENTY-FOURTH",
            "TV_SID_DATE_TWENTY-FIFTH",
            "TV_SID_DATE_TWENTY-SIXTH",
            "TV_SID_DATE_TWENTY-SEVENTH",
            "TV_SID_DATE_TWENTY-EIGHTH",
            "TV_SID_DATE_TWENTY-NINTH",
            "TV_SID_DATE_THIRTIETH",
            "TV_SID_DATE_THIRTY_FIRST"
        };
        public static string GetMonthTTS(int month)
        {
            if (month < 1 || month > 12)
            {
                FSLogger.Error($"invalid month {month}");
                return string.Empty;
            }
            return CommonUtil.GetTranslation(monthTTS[month - 1]);
        }

        public static string GetDateTTS(int date)
        {
            if (date < 1 || date > 31)
            {
                FSLogger.Error($"invalid date {date}");
                return string.Empty;
            }
            return CommonUtil.GetTranslation(dateTTS[date - 1]);
        }

        public static string GetYearTTS(int year)
        {
            string strYear = string.Empty;
            // For the two English locales the year is spoken as two pairs: 1987 gives 19 and 87,
            // joined as "19 87". The remainder loses its leading zero, so 2105 becomes "21 5".
            // Every other locale gets the plain number.
            string locale = Vconf.GetString("db/menu_widget/language");
            if (locale == "en_US.utf8" || locale == "en_GB.utf8")
            {
                int prev = year / 100;
                int after = year % 100;
                strYear = prev.ToString() + " " + after.ToString();
            }
            else
            {
                strYear = year.ToString();
            }
            return strYear;
        }
    }
}
