namespace Tizen.TV.Service.ViewPlugin.Common
{
    using Tizen.NUI.BaseComponents;
    using Tizen.TV.FLUX.Component;

    // Forms the home update view (006) calls: each hides, detaches and disposes the view and nulls the caller's field.
    public partial class EraseUtil
    {
        public static void DisposeAndErase<T>(ref T view)
            where T : View
        {
            if (view != null)
            {
                view.Hide();
                view.Unparent();
                view.Dispose();
                view = null;
            }
        }

        public static void DisposeAndEraseLayout<T>(ref T layout)
            where T : Layout
        {
            DisposeAndErase(ref layout);
        }

        public static void DisposeAndEraseComponent<T>(ref T component)
            where T : Component
        {
            DisposeAndErase(ref component);
        }
    }
}
