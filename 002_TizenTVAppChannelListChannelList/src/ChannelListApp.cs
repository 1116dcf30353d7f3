using System.Diagnostics;
using System.Globalization;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.App.ChannelList.Common;

namespace Tizen.TV.App.ChannelList.ChannelList
{
    /// <summary>
    /// The channel list app's work on the life-cycle steps Program hands on: builds the screen (categories and
    /// channels), loads the channels of the current category or shows the no-channel screen, keeps the focus on the
    /// current channel, tunes a typed channel number and leaves on Back.
    /// </summary>
    public class ChannelListApp
    {
        private ChannelViewModel channelViewModel;
        private CategoryViewModel categoryViewModel;
        private NoChannelView noChannelView;
        private NumberInput numberInput;

        public ChannelListApp()
        {
            EventManager.Instance.RegisterEvent(Event.NumberEntered, NumberEntered);
            EventManager.Instance.RegisterEvent(Event.BackButtonClicked, BackButtonClicked);
            EventManager.Instance.RegisterEvent(Event.PreviewCategoryChanged, PreviewCategoryChanged);
        }

        /// <summary>The screens of the app (made by CreateView).</summary>
        public static LayoutManager LayoutManager { get; private set; }

        /// <summary>Open on the first favourite list (asked by the voice assistant).</summary>
        public static bool LaunchFavorites { get; set; }

        public static bool IsPaused { get; private set; }

        /// <summary>The assistant request that the favourite list answers, once shown.</summary>
        public static int ActionHandlerKey { get; set; }

        public string CallerApplicationId { get; set; }

        /// <summary>Time since the last launch request.</summary>
        public Stopwatch LaunchWatch { get; } = new Stopwatch();

        public void SetChannelViewModel(ChannelViewModel model) => channelViewModel = model;

        public void CreateView()
        {
            LayoutManager = new LayoutManager();
            categoryViewModel = new CategoryViewModel(CLViewType.MainLayoutCategory);
            categoryViewModel.SetCallbacks(LayoutManager.SetSelectedIconOnOff);
            noChannelView = new NoChannelView();
            BindLayout();
            Window.Instance.OrientationChanged += OrientationChanged;
        }

        private void BindLayout()
        {
            var layout = LayoutManager.MainLayout;
            categoryViewModel.SetListView(layout.CategoryList, layout.FavoriteList);
            categoryViewModel.listOptionHandler = layout.GetListOption;
            channelViewModel.SetListView(layout.ChannelList);
            layout.SetAntennaLayout(TVSUtil.IsAntennaSupported() ? (TVSUtil.IsSortSupported() ? AntennaLayoutVariant.AntennaAndSort : AntennaLayoutVariant.AntennaOnly) : AntennaLayoutVariant.None);
            if (layout.AntennaButton != null)
            {
                layout.AntennaButton.Text = TVSUtil.GetAntennaName(TVSUtil.GetAntenna());
            }
            layout.RootLayout.KeyEvent += KeyEvent;
        }

        public void LoadData()
        {
            categoryViewModel.LoadCategories();
        }

        public void OnResume()
        {
            IsPaused = false;
            LayoutManager?.MainLayout.SetVisibility(true);
        }

        public void AfterOnResume()
        {
            if (LaunchFavorites && categoryViewModel.HasFavorites())
            {
                channelViewModel.SetPreviewCategory(categoryViewModel.GetFirstFavoriteCategory());
            }
        }

        /// <summary>Loads the channels of the previewed category; with none, the no-channel screen shows.</summary>
        public void LoadChannels(bool invalidate)
        {
            if (invalidate)
            {
                ChannelCache.Invalidate();
                CategoryCache.Invalidate();
            }
            int count = channelViewModel.LoadChannels();
            Logger.Debug($"count={count}");
            var layout = LayoutManager.MainLayout;
            if (count == 0 && TVSUtil.GetAllCategoryServiceCount() == 0)
            {
                if (!layout.IsNoChannelLayout())
                {
                    layout.SetNoChannelsView();
                }
                noChannelView.Show();
            }
            else
            {
                layout.SetChannelsView();
                LayoutManager.SetCategoryVisibility(true);
            }
        }

        public void FocusGained()
        {
            if (!LayoutManager.MainLayout.IsNoChannelLayout())
            {
                channelViewModel.SetFocusToCurrentChannel();
            }
        }

        public void OnPause()
        {
            IsPaused = true;
            numberInput?.Stop();
        }

        public void OnMinimize()
        {
            numberInput?.Stop();
        }

        public void OnLocaleChanged()
        {
            if (LayoutManager?.MainLayout.IsNoChannelLayout() == true)
            {
                noChannelView.Show();
            }
        }

        private void OrientationChanged(object sender, Window.WindowOrientationChangedEventArgs e)
        {
            LayoutManager.MainLayout.RootLayout.KeyEvent -= KeyEvent;
            if (LayoutManager.SetMainLayout(e.WindowOrientation))
            {
                numberInput?.Dispose();
                numberInput = null;
                BindLayout();
                categoryViewModel.ApplyCategoriesToViews();
                LoadChannels(false);
                EventManager.Instance.SendEvent(Event.AppOrientationChanged, null);
            }
            else
            {
                LayoutManager.MainLayout.RootLayout.KeyEvent += KeyEvent;
            }
        }

        /// <summary>Digits (and the minor separator) go to the number entry; Back leaves unless a number is being typed.</summary>
        private bool KeyEvent(object source, View.KeyEventArgs e)
        {
            if (e?.Key == null || e.Key.State != Key.StateType.Down)
            {
                return false;
            }
            string key = e.Key.KeyPressedName;
            if (numberInput == null)
            {
                numberInput = new NumberInput(new NumberInputLayout(Window.Instance.GetDefaultLayer()));
            }
            if (key == "XF86Back" && !numberInput.IsActive())
            {
                EventManager.Instance.SendEvent(Event.BackButtonClicked, null);
                return true;
            }
            if (LayoutManager.MainLayout.IsNoChannelLayout())
            {
                return false;
            }
            return numberInput.ProcessKey(key);
        }

        private void NumberEntered(object eventData, object userData)
        {
            var subStrings = ((string)eventData).Split(TVSUtil.GetMinorSeparator());
            if (!ushort.TryParse(subStrings[0], NumberStyles.None, CultureInfo.InvariantCulture, out ushort major))
            {
                Logger.Error("Fail to parse " + subStrings[0] + " to major");
                return;
            }
            // ushort.MaxValue means no minor was typed.
            ushort minor = ushort.MaxValue;
            if (subStrings.Length > 1 && !ushort.TryParse(subStrings[1], NumberStyles.None, CultureInfo.InvariantCulture, out minor))
            {
                Logger.Error("Fail to parse " + subStrings[1] + " to minor");
                return;
            }
            var serviceId = TVSUtil.GetChannelByMajorMinor(major, minor);
            Logger.Debug($"major={major} minor={minor} serviceId={serviceId}");
            if (serviceId != ulong.MaxValue)
            {
                channelViewModel.Tune(serviceId);
            }
        }

        private void PreviewCategoryChanged(object eventData, object userData)
        {
            if (eventData is CategoryEventArgs args)
            {
                channelViewModel.SetPreviewCategory(args.category);
                LoadChannels(false);
            }
        }

        private void BackButtonClicked(object eventData, object userData)
        {
            Logger.Debug("");
            EventManager.Instance.SendEvent(Event.AppExit, null);
        }

        public void Dispose()
        {
            EventManager.Instance.UnregisterEvent(Event.NumberEntered, NumberEntered);
            EventManager.Instance.UnregisterEvent(Event.BackButtonClicked, BackButtonClicked);
            EventManager.Instance.UnregisterEvent(Event.PreviewCategoryChanged, PreviewCategoryChanged);
            Window.Instance.OrientationChanged -= OrientationChanged;
            numberInput?.Dispose();
            numberInput = null;
            noChannelView?.Dispose();
            categoryViewModel?.Dispose();
            LayoutManager?.Dispose();
            LayoutManager = null;
        }
    }
}
