/*
 * Vertical list preset identical to CNScrollViewV01, except that HorizontalLayoutEnabled is set to
 * true.
 */
using System.Collections.Generic;

namespace Tizen.TV.FLUX.Component.Extension
{
    /// <summary>
    /// Vertical List preset
    /// </summary>
    internal class CNScrollViewV02 : CNScrollViewV01
    {
        public CNScrollViewV02() :base()
        {
            HorizontalLayoutEnabled = true;
        }
    }
}
