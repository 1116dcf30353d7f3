// Stand-in for the TV's app utility helpers (Tizen.TV.App.Utility): the shown start and end time of a programme.
using System;

namespace Tizen.TV.App.Utility
{
    public static class Utils
    {
        /// <summary>"HH:mm - HH:mm" in the current culture's 24-hour form.</summary>
        public static string GetStartAndEndTimeString(DateTime start, DateTime end) => $"{start:HH:mm} - {end:HH:mm}";
    }
}
