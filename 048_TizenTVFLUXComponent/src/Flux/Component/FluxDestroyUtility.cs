using Tizen.NUI.BaseComponents;

namespace Tizen.TV.FLUX.Component
{
    /// <summary>Disposes a view (taking it out of its parent) and clears the field that held it.</summary>
    public static class FluxDestroyUtility
    {
        public static void DestroyView<T>(ref T view) where T : View
        {
            if (view != null)
            {
                view.Unparent();
                view.Dispose();
                view = null;
            }
        }
    }
}
