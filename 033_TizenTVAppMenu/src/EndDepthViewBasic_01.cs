/*
 * Specialises the basic end-depth settings view so its help area shows the root item's HelpData
 * image and description. The help area is refreshed after the base builds the views, after a
 * view-model diff finishes, and whenever the list's selected item changes. Before creation, it
 * turns on SupportRIS and picks the TypeC layout for the Ambient-Info root.
 */
using Tizen.NUI;
using Tizen.TV.Application;
using Tizen.TV.FLUX;

using static Tizen.TV.Service.CoBA.Common.FSLogger;

namespace Tizen.TV.App.Menu
{
    class EndDepthViewBasic_01 : EndDepthViewBasic_Base
    {
        public EndDepthViewBasic_01(SettingListViewModel vm) : base(vm)
        {
        }

        /// <summary>
        /// Runs before the views are created, so these settings shape creation; any other menu ID
        /// leaves endepthViewType as it was.
        /// </summary>
        protected override void InitBeforeCreate()
        {
            SupportRIS = true;

            if (viewModel.GetRoot().MenuID == "Ambient-Info")
            {
                endepthViewType = EndDepthViewType.TypeC;
            }
        }

        public override void CreateViews(object parent)
        {
            base.CreateViews(parent);
            UpdateHelpArea();
        }

        public override void OnNotify(PageViewModelEventArgs args)
        {
            base.OnNotify(args);
            if (args.Type == PageEventArgs.PageEventType.ViewModelDiffFinished)
            {
                UpdateHelpArea();
            }
        }

        protected override void OnListEvent(object sender, Tizen.TV.FLUX.Component.Extension.NList.ListEventArgs e)
        {
            base.OnListEvent(sender, e);
            if (e.EventType == Tizen.TV.FLUX.Component.Extension.NList.ListEventType.SelectedItemChanged)
            {
                UpdateHelpArea();
            }
        }

        /// <summary>
        /// Always reads HelpData from the root, not from the selected item, so each refresh reloads
        /// the same source.
        /// </summary>
        private void UpdateHelpArea()
        {
            UpdateHelpArea(viewModel.GetRoot().HelpData.strDescriptionImage, viewModel.GetRoot().HelpData.strDescription);
        }
    }
}
