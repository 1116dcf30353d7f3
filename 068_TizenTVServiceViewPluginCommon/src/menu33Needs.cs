namespace Tizen.TV.Service.ViewPlugin.Common
{
    // The form the settings menu (033) calls with its own animation classes (FluxAnimation and the menu's
    // page-switch/RIS animations): stops the animation without applying its end state and nulls the caller's field.
    public partial class EraseUtil
    {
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
    }
}
