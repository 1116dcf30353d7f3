using System.Collections.Generic;
using System.Linq;
using Tizen.NUI.BaseComponents;
using Tizen.TV.App.ChannelList.Common;
using Tizen.TV.FLUX.Component;

namespace Tizen.TV.App.ChannelList.ChannelList
{
    /// <summary>
    /// The channels of the previewed category in the channel list: loads them from the category cache, shows them in
    /// the channel list view (one tile per channel: number and name, a mark on the current channel), tunes the
    /// channel OK is pressed on and keeps the focus on the current channel.
    /// </summary>
    public class ChannelViewModel
    {
        private readonly ChannelItemBridge bridge;
        private ListBase channelListView;

        public ChannelViewModel(CLViewType viewType)
        {
            bridge = new ChannelItemBridge();
        }

        public List<ChannelItemData> ChannelItems { get; } = new List<ChannelItemData>();

        public Category PreviewCategory { get; private set; }

        /// <summary>Shows the channels in this list view (the screen's channel list).</summary>
        public void SetListView(ListBase listView)
        {
            if (channelListView != null)
            {
                channelListView.ItemClickEvent -= OnItemClicked;
            }
            channelListView = listView;
            channelListView.SetBridge(bridge);
            channelListView.ItemClickEvent += OnItemClicked;
            channelListView.ItemsSource = ChannelItems.ToList();
        }

        public void SetPreviewCategory(Category category) => PreviewCategory = category;

        /// <summary>Loads the channels of the previewed category (the current category first); returns their count.</summary>
        public int LoadChannels()
        {
            if (PreviewCategory == null)
            {
                PreviewCategory = CategoryCache.CurrentCategory;
            }
            List<ChannelItemData> channels;
            try
            {
                channels = ChannelCache.GetChannelItemData(CategoryCache.GetServices(PreviewCategory));
            }
            catch (ChannelCache.NoChannelFound e)
            {
                Logger.Error(e.Message);
                channels = new List<ChannelItemData>();
            }
            ChannelItems.Clear();
            ChannelItems.AddRange(channels);
            UpdateSelected();
            if (channelListView != null)
            {
                channelListView.ItemsSource = ChannelItems.ToList();
            }
            return ChannelItems.Count;
        }

        public int GetIndexByServiceId(ulong serviceId) => ChannelItems.FindIndex(item => item.ServiceId == serviceId);

        /// <summary>Focuses the current channel (else the first); returns its index, -1 when it is not in the list.</summary>
        public int SetFocusToCurrentChannel()
        {
            int index = GetIndexByServiceId(TVSUtil.GetCurrentServiceId());
            if (ChannelItems.Count > 0)
            {
                channelListView?.SetFocusTo(index < 0 ? 0 : index);
            }
            return index;
        }

        /// <summary>Tunes this channel; the list marks it as the current one and keeps the focus on it.</summary>
        public bool Tune(ulong serviceId)
        {
            Logger.Debug($"serviceId={serviceId}");
            if (!TVSUtil.TuneChannel(serviceId))
            {
                Logger.Error("Fail to tune");
                return false;
            }
            UpdateSelected();
            SetFocusToCurrentChannel();
            return true;
        }

        /// <summary>Marks the current channel as selected and the others as not.</summary>
        public void UpdateSelected()
        {
            ulong current = TVSUtil.GetCurrentServiceId();
            foreach (var item in ChannelItems)
            {
                item.IsSelected = item.ServiceId == current;
            }
            bridge.Refresh();
        }

        private void OnItemClicked(object sender, ListBase.ItemClickEventArgs e)
        {
            if (e.ItemIndex >= 0 && e.ItemIndex < ChannelItems.Count)
            {
                Tune(ChannelItems[e.ItemIndex].ServiceId);
            }
        }

        public void Dispose()
        {
            if (channelListView != null)
            {
                channelListView.ItemClickEvent -= OnItemClicked;
                channelListView = null;
            }
        }

        /// <summary>One tile per channel: the number and name, a mark on the current channel and on locked ones.</summary>
        private class ChannelItemBridge : Bridge
        {
            private readonly Dictionary<int, (Component view, ChannelItemData item)> views = new Dictionary<int, (Component, ChannelItemData)>();

            public override Component OnCreateItemView(string viewType) => new TextTileSingleLine("C_TextTileSingleLine_02");

            public override void OnBindItemView(Component itemView, object data, int groupIndex, int itemIndex)
            {
                if (data is ChannelItemData item)
                {
                    itemView.Name = "_componentC_TextTileSingleLine_02_006BA2CD";
                    views[itemIndex] = (itemView, item);
                    Bind(itemView, item);
                }
            }

            public void Refresh()
            {
                foreach (var (view, item) in views.Values)
                {
                    Bind(view, item);
                }
            }

            private static void Bind(Component view, ChannelItemData item)
            {
                TextLabel label = null;
                foreach (var child in view.Children)
                {
                    label = child as TextLabel ?? label;
                }
                if (label == null)
                {
                    label = new TextLabel { Name = "Text" };
                    view.Add(label);
                }
                label.Text = $"{item.ChannelNumber} {item.ChannelName}" + (item.IsSelected ? " (current)" : "") + (item.IsLocked ? " (locked)" : "");
            }
        }
    }
}
