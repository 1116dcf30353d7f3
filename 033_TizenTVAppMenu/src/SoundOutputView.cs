/*
 * Keeps the focus of the sound output list in step with the TV's speaker route. The route is
 * cached after the views are built and after each item Click or Execute. When the view model diff
 * finishes, the route is read again, and if it differs the cache is updated and focus is
 * re-applied through TrySetFocus.
 */
using Tizen.TV.Service.CoBA.Common;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.FLUX.Component.Extension;
using static Tizen.TV.FLUX.Component.Extension.NList;
using Tizen.TV.Multimedia;

namespace Tizen.TV.App.Menu
{
    internal class SoundOutputView : EndDepthViewBasic_02
    {
        /// <summary>
        /// Last speaker route read from Audio; it is compared with a fresh read when the diff
        /// finishes.
        /// </summary>
        private SoundTvOutputRoute currentSpeakerSelection;

        public SoundOutputView(SettingListViewModel vm) : base(vm) { }

        public override void CreateViews(object parent)
        {
            base.CreateViews(parent);
            Audio.SoundManagerGetSpeakerSelection(ref currentSpeakerSelection);
        }

        public override void OnNotify(PageViewModelEventArgs args)
        {
            base.OnNotify(args);

            if (args.Type == PageEventArgs.PageEventType.ViewModelDiffFinished)
            {
                SoundTvOutputRoute newSpeakerSelection = default;
                Audio.SoundManagerGetSpeakerSelection(ref newSpeakerSelection);
                FSLogger.InfoC("currentSpeakerSelection: %s1, newSpeakerSelection: %s2", s1: currentSpeakerSelection.ToString(), s2: newSpeakerSelection.ToString());
                if (newSpeakerSelection != currentSpeakerSelection)
                {
                    currentSpeakerSelection = newSpeakerSelection;
                    base.TrySetFocus(false, null);
                }
            }
        }

        protected override void OnItemClickEvent(object sender, ItemClickEventArgs e)
        {
            base.OnItemClickEvent(sender, e);

            if (e.Type == "Click" || e.Type == "Execute")
            {
                // Because the cache is refreshed here, a later diff that finds this same route
                // skips the focus reset; only a route change that did not come from a click here
                // triggers it.
                Audio.SoundManagerGetSpeakerSelection(ref currentSpeakerSelection);
            }
        }
    }
}
