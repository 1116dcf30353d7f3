// Stand-in for the toolkit's View (Tizen.NUI.BaseComponents), added for the settings menu (033): as in the
// toolkit, a view is relaid out (Relayout raised) only when its size changes, so a Relayout handler that sets
// the same size again (FLUX PinBase.OnTextRelayout) does not relayout it once more.
namespace Tizen.NUI.BaseComponents
{
    public partial class View
    {
        private float relayoutWidth = float.NaN, relayoutHeight = float.NaN;

        private bool SizeChangedSinceRelayout()
        {
            if (relayoutWidth == width && relayoutHeight == height)
            {
                return false;
            }
            relayoutWidth = width;
            relayoutHeight = height;
            return true;
        }
    }
}
