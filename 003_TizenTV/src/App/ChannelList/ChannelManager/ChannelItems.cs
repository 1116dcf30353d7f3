using System.Collections.Generic;
using System.Linq;
using Tizen.TV.App.ChannelList.Common;

namespace Tizen.TV.App.ChannelList.ChannelManager
{
    /// <summary>
    /// Several channels shown as one row while numbers are changed (digital channels sharing a major number are
    /// moved together): the row shows the first of them.
    /// </summary>
    public class ChannelGroupItem : ChannelItemData
    {
        private List<ChannelItemData> items = new List<ChannelItemData>();
        private ushort major;

        public void SetGroupItems(List<ChannelItemData> groupItems)
        {
            items = new List<ChannelItemData>(groupItems);
            major = items.Count > 0 ? items[0].Major : (ushort)0;
        }

        public List<ChannelItemData> GetGroupItems() => items;

        public override ulong ServiceId => items.Count > 0 ? items[0].ServiceId : 0;

        public override ushort Major { get => major; set => major = value; }

        public override ushort Minor => items.Count > 0 ? items[0].Minor : (ushort)0;

        public override string ChannelName => string.Join(", ", items.Select(i => i.ChannelName));

        public override string ChannelNumber => major.ToString();

        public override bool IsAnalogChannel => false;

        public override bool IsDigital => true;
    }

    /// <summary>An empty number shown between channels while numbers are changed: a place a channel can move to.</summary>
    public class ChannelPlaceHolderItem : ChannelItemData
    {
        private ushort major;

        public ChannelPlaceHolderItem(int major)
        {
            this.major = (ushort)major;
        }

        public override ulong ServiceId => 0;

        public override ushort Major { get => major; set => major = value; }

        public override ushort Minor => 0;

        public override string ChannelName => string.Empty;

        public override string ChannelNumber => major.ToString();

        public override bool IsRealChannel => false;

        public override bool IsAnalogChannel => false;

        public override bool IsDigital => false;
    }
}
