/*
 * Gathers the service data of changed channels and tracks the lowest major number among them.
 * Append can first sync an item's origin major to its current major, and Clear empties the list
 * and resets the minimum.
 */
using System;
using System.Collections.Generic;
using Tizen.TV.App.ChannelList.Common;
using System.Linq;
using Tizen.TV.Broadcast.TVService.Types;
using System.Numerics;
using Tizen.NUI;

namespace Tizen.TV.App.ChannelList.ChannelManager
{
	class ChannelChangeList
	{
		private ushort startMajor = ushort.MaxValue;

		public ushort StartMajor { get => startMajor; }
		public List<ServiceData> ChangedServiceData { get => changedServiceData; }
		public int Count { get => changedServiceData.Count; }

		public enum UpdateMajor { No, Yes }

		internal void Append(ChannelItemData item, UpdateMajor updateMajor = UpdateMajor.Yes)
		{
			if (updateMajor == UpdateMajor.Yes)//update origin major
			{
				if (item.OriginMajor != item.Major)
				{
					item.UpdateOriginMajor();
				}
			}
			// Appending majors 12 then 5 leaves StartMajor at 5. With nothing appended, it stays
			// ushort.MaxValue.
			startMajor = Math.Min(item.Major, startMajor);
			changedServiceData.Add(item.ServiceData);
		}

		public void Clear()
		{
			changedServiceData.Clear();
			startMajor = ushort.MaxValue;
		}

		private List<ServiceData> changedServiceData = new List<ServiceData>();
	}
}
