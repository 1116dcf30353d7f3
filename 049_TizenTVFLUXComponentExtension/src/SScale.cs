/*
 * Holds current, source and destination scale values plus an SRatio.
 */
using Tizen.NUI;

namespace Tizen.TV.FLUX.Component.Extension
{
    internal struct SScale
    {
        public float curr;
        public float sour;
        public float dest;
        public SRatio ratio;
    }
}
