// Stand-in for the toolkit's component namespace (Tizen.NUI.Components): 44 files of the repo import it
// but none of them names one of its types yet, so it holds only the (empty) scroll bound event arguments type of
// its scrollable base, which keeps the namespace present.
using System;

namespace Tizen.NUI.Components
{
    public class ScrollOutOfBoundEventArgs : EventArgs
    {
    }
}
