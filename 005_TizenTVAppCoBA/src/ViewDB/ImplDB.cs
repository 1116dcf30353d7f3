using Tizen.Tv.App.CoBA.Edenview.NUI;
using Tizen.TV.Service.CoBA.BPI;

namespace Tizen.Tv.App.CoBA.ViewDB
{
    /// <summary>
    /// The entry of the presentation DLL: CoBA Core's BPIFactory.AllocInstance has the platform's BPI loader call
    /// Alloc, which makes this DLL's presentation (ImplNUI, over the home app NUIApp).
    /// </summary>
    public static class ImplDB
    {
        public static BPIBase Alloc()
        {
            return new ImplNUI();
        }
    }
}
