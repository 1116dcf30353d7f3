/*
 * Plain data holder for one menu entry. It holds the title text or image, depth, state, the
 * enabled, visible and loading-indicator settings, and three parameterless callbacks for select,
 * show and hide.
 */
using Tizen.NUI.BaseComponents;
using Tizen.NUI;
using Tizen.TV.NUI;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.NUI.Binding;

using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.ViewPlugin.Common;

namespace Tizen.TV.Service.ViewPlugin.Page
{
    public class MenuItemData
    {
        private class MenuItemExtension
        {
            public string focused_icon { get; set; }
            public int menu_state { get; set;}
        }
        public enum MenuItemState
        {
            None = 0,
            Disconnected = 1,
            /// <summary>
            /// Implicit values continue from Disconnected, so Connected is 2 and Connecting is 3.
            /// </summary>
            Connected,
            Connecting,
        }

        public string Title { get; set; }
        public string TitleImage { get; set;}
        public int MenuDepth { get; set; }
        public bool LaunchNextDepth { get; set; }
        public MenuItemState State { get; set; }
        public bool Enable { get; set; }
        public bool Visible { get; set; }
        public bool IsShowLoading { get; set; }
        public int SelectLoadingTime { get; set; }
        public delegate void DelegateMenuNoParam();
        public DelegateMenuNoParam Selected;
        public DelegateMenuNoParam Show;
        public DelegateMenuNoParam Hide;
    }
}
