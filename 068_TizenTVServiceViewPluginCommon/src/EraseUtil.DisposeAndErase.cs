namespace Tizen.TV.Service.ViewPlugin.Common
{
    using Tizen.NUI.BaseComponents;
    using Tizen.TV.FLUX.Component;

    public partial class EraseUtil
    {
        // Each hides, detaches and disposes the view and nulls the caller's field.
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

        // Stops the animation without applying its end state and nulls the caller's field.
        public static void DisposeAndEraseAni<T>(ref T animation)
            where T : Tizen.NUI.Animation
        {
            if (animation != null)
            {
                animation.Stop(Tizen.NUI.Animation.EndActions.Cancel);
                animation.Clear();
                animation = null;
            }
        }

        /// <summary>The FLUX animation form of DisposeAndEraseAni that the home app (005) calls.</summary>
        public static void DisposeAndEraseAni(ref Tizen.TV.FLUX.FluxAnimation animation)
        {
            if (animation != null)
            {
                animation.Stop(Tizen.NUI.Animation.EndActions.Cancel);
                animation.Clear();
                animation = null;
            }
        }
    }
}
