/*
 * Holds one process-wide version setting in a static field, which is CoBA_1 until something
 * assigns it.
 */
using System;

namespace Tizen.TV.Service.CoBA.Core
{
    internal static class CoBAVersionManager
    {
        public enum Version
        {
            CoBA_1, CoBA_2,
            /// <summary>
            /// Alias with the same value as CoBA_2.
            /// </summary>
            CoBA2_0 = CoBA_2,
        }
        private static Version version;

        public static Version CoBAVersion
        {
            get { return version; }
            set { version = value; }
        }
    }
}
