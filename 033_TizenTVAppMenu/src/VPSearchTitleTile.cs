/*
 * A title tile whose main text is colored markup that reflects focus and enabled state.
 * focusedState stores the last state drawn, so UpdateView redraws the same color. Focus and
 * unfocus are ignored while the current input device is a mouse, and hover start and end drive the
 * highlight instead. Selecting the tile first records the current search keyword in the recent
 * list.
 */
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.ViewPlugin.Common;
using T = Tizen.TV.App.Menu.CommonUIData.TileStatus;

namespace Tizen.TV.App.Menu
{
    internal class VPSearchTitleTile : VPTitleTile
    {
        private bool focusedState = false;
        protected override void CreateView()
        {
            base.CreateView();

            TextBox textBoxInstance = this.textTileComplex.GetElement("MainText") as TextBox;
            if (!(textBoxInstance is null)) {
                // Markup must be on for the colored string built by GetCustumColorDisplayString to
                // render instead of showing as raw text.
                textBoxInstance.EnableMarkup = true;
            }
            UpdateText(false);
        }

        protected override void UpdateView()
        {
            FSLogger.Info($"UpdateView {TileViewModel.MenuID} focusedState {focusedState.ToString()} focused {Focused.ToString()}");
            UpdateText(focusedState);
        }

        public override void OnFocused(bool notifyEvent = true)
        {
            FSLogger.Info($"OnFocused " + TileViewModel.MenuID);

            // With a mouse, the method returns before base.OnFocused, so the base focus handling
            // is skipped as well.
            if (StateMachine.UIStatus.CurrentDevClass == Tizen.TV.Application.Window.CursorMgrUtilExtension.DevClass.Mouse)
            {
                FSLogger.Info("mouse dev, skip");
                return;
            }

            UpdateText(true);
            base.OnFocused(notifyEvent);

        }

        public override void OnUnfocused(bool selected = false, bool notifyEvent = true)
        {
            FSLogger.Info($"OnUnFocused " + TileViewModel.MenuID);

            if (StateMachine.UIStatus.CurrentDevClass == Tizen.TV.Application.Window.CursorMgrUtilExtension.DevClass.Mouse)
            {
                FSLogger.Info("mouse dev, skip");
                return;
            }

            UpdateText(false);
            base.OnUnfocused(selected, notifyEvent);

        }

        public override void OnHovered(Tizen.NUI.PointStateType type)
        {
            bool isHovered = false;
            // Only Started counts as hovering in; every other point state redraws the text as not
            // focused.
            if ( type == Tizen.NUI.PointStateType.Started )
            {
                isHovered = true;
            }

            FSLogger.Info($"OnHovered {TileViewModel.MenuID}  type {type.ToString()} hoverIn {isHovered.ToString()} Focused {Focused.ToString()}");

            UpdateText(isHovered);

        }

       private void UpdateText(bool focused)
       {
            focusedState = focused;
            // Example: an enabled, focused tile gets Focused; a disabled, unfocused tile gets
            // Disabled.
            T type = TileViewModel.UIJson.Enable ? (focused ? T.Focused : T.Normal) : (focused ? T.DisabledFocused : T.Disabled);
            FluxExternal.UpdateMainText(this.textTileComplex, CommonUIData.GetCustumColorDisplayString(type, TileViewModel.UIJson.Title));
            textTileComplex.UpdateLayout();
       }

       public override void OnSelected()
        {
            FSLogger.Info("OnSelected");
            // The keyword is saved before the base selection runs.
            Singleton<SearchRecentManager>.GetInstance().UpdateRecentDataList(StateMachine.SearchStatus.SearchResultKeyword);
            base.OnSelected();
        }
    }
}
