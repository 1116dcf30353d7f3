/*
 * Declares the lifecycle a settings view must provide: show into a layout, pause, resume and
 * destroy.
 */
using Tizen.TV.FLUX.Component;

namespace Tizen.TV.App.Menu
{
    internal interface SettingView
    {
        internal void Show(Tizen.TV.FLUX.Component.Layout layout);

        internal void Destroy();

        internal void Resume();

        internal void Pause();
    }
}
