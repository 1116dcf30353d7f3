using System.Collections.Generic;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.App.ChannelList.Common;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;

namespace Tizen.TV.App.ChannelList.ChannelList
{
    /// <summary>Which controls the antenna row of the channel list shows.</summary>
    public enum AntennaLayoutVariant
    {
        AntennaAndSort,
        AntennaOnly,
        None,
    }

    /// <summary>A channel list screen (landscape or portrait) as the app drives it.</summary>
    public interface IChannelListLayout
    {
        RootLayout RootLayout { get; }
        Layout CategoryFrame { get; }
        TextBox CategoryHeader { get; }
        ListBase CategoryList { get; }
        Layout FavoriteFrame { get; }
        ListBase FavoriteList { get; }
        ListBase ChannelList { get; }
        ButtonBasicText EditButton { get; }
        ButtonDropDown AntennaButton { get; }
        void CallDispose();
        void SetVisibility(bool visible);
        void SetNoChannelsView();
        void SetChannelsView();
        NoChannelLayout GetNoChannelLayout();
        bool IsNoChannelLayout();
        (ListOption, string) GetListOption(ListOptionVariant variant, ComponentBase parent);
        void SetAntennaLayout(AntennaLayoutVariant variant);
        void ShowPIG(LockVariant variant, ChannelItemData data);
        void HidePIG();
    }

    /// <summary>The preview (PIG) box of the portrait screen: the video area and, when locked, the lock icon.</summary>
    public interface IPIGInfoLayout
    {
        ImageBox LockIcon { get; }
        MediaComponent MediaComponent { get; }
        void SetLayout(Layout parent);
        Layout GetLayout();
    }

    /// <summary>The preview box showing the focused channel's programme.</summary>
    public class PIGInfoPortraitProgramLayout : IPIGInfoLayout
    {
        protected readonly Layout layout = new Layout(LayoutTypes.Frame) { Name = "PIGInfoPortrait" };

        public PIGInfoPortraitProgramLayout()
        {
            MediaComponent = new MediaComponent("C_Media_01") { Name = "PIGMedia" };
            layout.Add(MediaComponent);
        }

        public virtual ImageBox LockIcon => null;

        public MediaComponent MediaComponent { get; }

        public void SetLayout(Layout parent)
        {
            if (layout.GetParent() == null)
            {
                parent.Add(layout);
            }
        }

        public Layout GetLayout() => layout;
    }

    /// <summary>The preview box of a locked channel: the lock icon over the video area.</summary>
    public class PIGInfoPortraitLockedLayout : PIGInfoPortraitProgramLayout
    {
        private readonly ImageBox lockIcon = new ImageBox("C_ImageBox_01") { Name = "LockIcon" };

        public PIGInfoPortraitLockedLayout()
        {
            layout.Add(lockIcon);
        }

        public override ImageBox LockIcon => lockIcon;
    }

    /// <summary>
    /// Creates and keeps the channel list screen (landscape or portrait, from the window's orientation) on the
    /// window's default layer, and the marks (floating channel number, selected icon) on tiles.
    /// </summary>
    public class LayoutManager
    {
        private readonly Dictionary<(View, string), TextLabel> marks = new Dictionary<(View, string), TextLabel>();

        public LayoutManager()
        {
            CreateMainLayout();
        }

        public IChannelListLayout MainLayout { get; private set; }

        public bool IsPortrait { get; private set; }

        private void CreateMainLayout()
        {
            var layer = Window.Instance.GetDefaultLayer();
            IsPortrait = Config.IsPortrait(Config.GetWindowOrientation());
            MainLayout = IsPortrait ? new PortraitChannelListLayout(layer, this) : new MainChannelListLayout(layer);
            // The root of the screen takes the window's size, so that its layout places the views in it.
            var root = MainLayout.RootLayout;
            var windowSize = Window.Instance.WindowSize;
            root.UnitSize = new UnitSize(root.PixelToUnit(windowSize.Width), root.PixelToUnit(windowSize.Height));
            if (root.GetParent() == null)
            {
                layer.Add(root);
            }
        }

        /// <summary>Builds the screen again when the window turned between landscape and portrait; true when rebuilt.</summary>
        public bool SetMainLayout(Window.WindowOrientation orientation)
        {
            if (Config.IsPortrait(orientation) == IsPortrait)
            {
                return false;
            }
            MainLayout.CallDispose();
            marks.Clear();
            CreateMainLayout();
            return true;
        }

        public void SetCategoryVisibility(bool visible) => SetVisible(MainLayout.CategoryFrame, visible);

        public void SetFavoriteVisibility(bool visible) => SetVisible(MainLayout.FavoriteFrame, visible);

        private static void SetVisible(View view, bool visible)
        {
            if (visible)
            {
                view.Show();
            }
            else
            {
                view.Hide();
            }
        }

        public void SetFloatingChannelNumber(CLViewType viewType, ComponentBase parent, bool state, string channelNumber) =>
            SetMark(parent, "FloatingChannelNumber", state, channelNumber);

        public void SetSelectedIconOnOff(CLViewType viewType, ComponentBase parent, bool state) =>
            SetMark(parent, "SelectedIcon", state, "*");

        private void SetMark(View parent, string name, bool state, string text)
        {
            if (parent == null)
            {
                return;
            }
            if (!marks.TryGetValue((parent, name), out TextLabel mark))
            {
                mark = new TextLabel { Name = name };
                parent.Add(mark);
                marks[(parent, name)] = mark;
            }
            mark.Text = state ? text : string.Empty;
        }

        public void Dispose()
        {
            MainLayout?.CallDispose();
            MainLayout = null;
            marks.Clear();
        }
    }
}
