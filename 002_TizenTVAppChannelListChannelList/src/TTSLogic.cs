using Tizen.TV.App.ChannelList.Common;
using Tizen.TV.FLUX.Component;
using R = Tizen.TV.App.ChannelList.ChannelListTextResources.TextResources.Resources;

namespace Tizen.TV.App.ChannelList.ChannelList
{
    /// <summary>What the channel list speaks when a tile or button gets the focus.</summary>
    public static class TTSLogic
    {
        /// <summary>A channel tile: its number and name (and "locked").</summary>
        public static string ChannelItemTTSCallback(Component component, object data)
        {
            if (data is ChannelItemData item)
            {
                return $"{item.ChannelNumber} {item.ChannelName}" + (item.IsLocked ? " locked" : "");
            }
            return string.Empty;
        }

        /// <summary>A category tile: its name.</summary>
        public static string CategoryItemTTSCallback(Component component, object data) =>
            data is CategoryItem item ? item.Name : string.Empty;

        public static string AntennaButtonCallback(Component component, object data) =>
            component is ButtonDropDown button ? button.Text : string.Empty;

        public static string SortButtonCallback(Component component, object data) => GetFirstEntryTTS(ListOptionVariant.Sort);

        /// <summary>The text spoken for the first entry of an option list: the channel manager's (003) texts.</summary>
        public static string GetFirstEntryTTS(ListOptionVariant variant) => ChannelManager.ChannelManagerApp.GetFirstEntryTTS(variant);
    }
}
