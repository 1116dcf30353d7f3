// Stand-in for the toolkit's component namespace (Tizen.NUI.Components): 44 files of the repo import it
// but none of them names one of its types yet, so it holds only the scroll bound event arguments of its
// scrollable base, which keeps the namespace present.
using System;

namespace Tizen.NUI.Components
{
    public class ScrollOutOfBoundEventArgs : EventArgs
    {
        public ScrollOutOfBoundEventArgs(Bound bound, float displacement)
        {
            ScrollableBound = bound;
            Displacement = displacement;
        }

        public Bound ScrollableBound { get; }
        public float Displacement { get; }

        public enum Bound { Top, Bottom, Left, Right }
    }
}
