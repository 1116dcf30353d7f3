using System.Collections.Generic;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.App.ChannelList.Common;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.NUI.VideoWindowControl;
using Tizen.TV.Prism.CH_Manager;
using R = Tizen.TV.App.ChannelList.ChannelManagerTextResources.TextResources.Resources;

namespace Tizen.TV.App.ChannelList.ChannelManager
{
    /// <summary>The preview (PIG) box of the channel manager: the video area and the lock icon over it.</summary>
    public interface IPIGInfoLayout
    {
        string LayoutName { get; }
        ImageBox LockIcon { get; }
        Layout GetLayout();
        void ConnectMediaComponent(IVideoWindowControl videoWindow);
        void DisconnectMediaComponent();
    }

    /// <summary>The preview box over the generated PIG_Program1 layout.</summary>
    public class PIGInfoLayout : IPIGInfoLayout
    {
        private readonly PIG_Program1_L_Frame_DBD03CD2 layout;

        public PIGInfoLayout(PIG_Program1_L_Frame_DBD03CD2 layout)
        {
            this.layout = layout;
        }

        public string LayoutName => layout.Name;

        public ImageBox LockIcon => layout._itemC_ImageBox_01_57D51D78;

        /// <summary>The video window shown in the media area (null when none is connected).</summary>
        public IVideoWindowControl VideoWindow { get; private set; }

        public Layout GetLayout() => layout;

        public void ConnectMediaComponent(IVideoWindowControl videoWindow) => VideoWindow = videoWindow;

        public void DisconnectMediaComponent() => VideoWindow = null;
    }

    /// <summary>The main screen of the channel manager over the generated MainCHManager layout.</summary>
    public class ChannelManagerLayout
    {
        private readonly Dictionary<ComponentBase, TextLabel> marks = new Dictionary<ComponentBase, TextLabel>();

        public ChannelManagerLayout()
        {
            RootLayout = new MainCHManager();
            NoChannelTextBox = new TextBox("C_TextBoxSingleLine_01") { Name = "NoChannelTextBox", Text = R.TV_SID_NO_CHANNELS };
            NoChannelTextBox.Hide();
            RootLayout._listL_FlexV_10ADB8A5.Add(NoChannelTextBox);
            ButtonList = new List<ButtonBasicText>
            {
                RootLayout._componentC_ButtonBasicText_01_CD4863F8,
                RootLayout._componentC_ButtonBasicText_01_CF5254BA,
                RootLayout._componentC_ButtonBasicText_01_73278741,
                RootLayout._componentC_ButtonBasicText_01_77D40B75,
                RootLayout._componentC_ButtonBasicText_01_510834BD,
                RootLayout._componentC_ButtonBasicText_01_6AA87111,
                RootLayout._componentC_ButtonBasicText_01_6A1083DC,
            };
            // The root of the screen takes the window's size, so that its layout places the views in it.
            var windowSize = Window.Instance.WindowSize;
            RootLayout.UnitSize = new UnitSize(RootLayout.PixelToUnit(windowSize.Width), RootLayout.PixelToUnit(windowSize.Height));
            Window.Instance.GetDefaultLayer().Add(RootLayout);
        }

        public MainCHManager RootLayout { get; }

        public ListBase CategoryList => RootLayout._componentP_ListV_01_3CE6F455;

        public ListBase FavoriteList => RootLayout._componentP_ListV_01_EE220D77;

        public ListBase ChannelList => RootLayout.ListV_1;

        public List<ButtonBasicText> ButtonList { get; }

        public TextBox NoChannelTextBox { get; }

        public PIG_Program1_L_Frame_DBD03CD2 PIGLayout => RootLayout.Layout_1;

        /// <summary>The option list beside a category (sub-categories).</summary>
        public (ListOption listOption, string popUpId) GetListOption(ListOptionVariant variant, ComponentBase parent)
        {
            var listOption = new ListOption("P_ListOption_02") { Name = "CategoryListOption" };
            RootLayout.Add(listOption);
            return (listOption, $"ListOption_{variant}");
        }

        /// <summary>Shows or hides a text mark ("selected", number, shadow) on a tile.</summary>
        public void SetMark(ComponentBase parent, string name, bool state, string text)
        {
            if (parent == null)
            {
                return;
            }
            if (!marks.TryGetValue(parent, out TextLabel mark) || mark.Name != name)
            {
                mark = new TextLabel { Name = name };
                parent.Add(mark);
                marks[parent] = mark;
            }
            mark.Text = state ? text : string.Empty;
        }

        public void Dispose()
        {
            Window.Instance.GetDefaultLayer().Remove(RootLayout);
            RootLayout.Dispose();
        }
    }

    /// <summary>
    /// Creates and keeps the screens of the channel manager: the main layout (rebuilt when the window turns between
    /// landscape and portrait), the preview box and its video window, the no-channel text and the marks on tiles.
    /// </summary>
    public class LayoutManager
    {
        public enum PIGInfoVariant
        {
            Normal,
            Locked,
        }

        private sealed class PreviewVideoWindow : IVideoWindowControl { }

        public LayoutManager()
        {
            CurrentWindowOrientation = Config.GetWindowOrientation();
            MainLayout = new ChannelManagerLayout();
            PIGInfoLayout = new PIGInfoLayout(MainLayout.PIGLayout);
        }

        public ChannelManagerLayout MainLayout { get; private set; }

        public IPIGInfoLayout PIGInfoLayout { get; private set; }

        /// <summary>The TV video window shown in the preview box.</summary>
        public IVideoWindowControl PIG { get; } = new PreviewVideoWindow();

        public Window.WindowOrientation CurrentWindowOrientation { get; private set; }

        public bool IsNoChannelsVisible { get; private set; }

        /// <summary>Builds the main layout again for a new orientation; true when a new layout was made.</summary>
        public bool SetMainLayout(Window.WindowOrientation orientation)
        {
            if (MainLayout != null && Config.IsPortrait(orientation) == Config.IsPortrait(CurrentWindowOrientation))
            {
                return false;
            }
            CurrentWindowOrientation = orientation;
            MainLayout?.Dispose();
            MainLayout = new ChannelManagerLayout();
            PIGInfoLayout = new PIGInfoLayout(MainLayout.PIGLayout);
            return true;
        }

        public void NoChannelsVisibility(bool visible)
        {
            IsNoChannelsVisible = visible;
            if (visible)
            {
                MainLayout.NoChannelTextBox.Show();
            }
            else
            {
                MainLayout.NoChannelTextBox.Hide();
            }
        }

        public void SetFloatingChannelNumber(CLViewType viewType, ComponentBase parent, bool state, string channelNumber) =>
            MainLayout.SetMark(parent, "FloatingChannelNumber", state, channelNumber);

        public void SetSelectedIconOnOff(CLViewType viewType, ComponentBase parent, bool state) =>
            MainLayout.SetMark(parent, "SelectedIcon", state, "*");

        public void SetMainIconShadow(CLViewType viewType, ComponentBase parent, bool circle, bool state) =>
            MainLayout.SetMark(parent, "MainIconShadow", state, circle ? "o" : "#");

        public void OnLocaleChanged()
        {
            MainLayout.NoChannelTextBox.Text = R.TV_SID_NO_CHANNELS;
        }

        public void HighContrastChanged(bool highContrast)
        {
            MainLayout.RootLayout.ThemeBackgroundColorChip = highContrast ? "CC_HighContrast" : null;
        }

        public void Dispose()
        {
            MainLayout?.Dispose();
            MainLayout = null;
            PIGInfoLayout = null;
        }
    }
}
