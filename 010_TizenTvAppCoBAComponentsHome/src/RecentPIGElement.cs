/*
 * Builds the UIDataPIGCh for the recent-content tile from RecentPIGData. A default element
 * (defaultElement true) skips the base data fetch, keeps or creates an empty RecentPIGData, uses
 * its own icons and adds a go-to-TV text. App content gets virtual-screen fields. For broadcast
 * content, the title depends on autoplay support, tuner support and the channel count. The static
 * init flag marks the first non-default element's data as cold boot and posts an event that makes
 * the parent CompPIGRecent update its current element and item.
 */
using System;
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core.Manager;

namespace Tizen.Tv.App.CoBA.Components.Home
{
	public class RecentPIGElement : PIGElementBase
	{
		/// <summary>
		/// This variable is for checking if it's the first item in the recent pig.
		/// Because if only the first item checks the timestamp, even when the timestamps are same,
		/// the content of recent pig doesn't distingush the content.
		/// For example, if there is no subtitle supported content, title would be different by timestamp.
		/// It means check the timestamp every boot at least one time
		/// </summary>
		private static int init = 0;
		/// <summary>
		/// Chosen at construction, this flag switches data loading, titles and icons to the default
		/// variant.
		/// </summary>
		private bool defaultElement = false;
		public RecentPIGElement(Entity component, PIGData data, bool defaultElement) : base(component, data)
		{
			this.defaultElement = defaultElement;
		}
		/// <summary>
		/// A default element returns true on every call, even when tileData already existed.
		/// </summary>
		protected override bool UpdateTileData()
        {
			if (defaultElement)
            {
				if(tileData == null)
                {
					tileData = new RecentPIGData();
				}
				FSLogger.DebugC("Use default tileData");
				return true;
			}
			else
            {
				return base.UpdateTileData();
			}
			
		}
		

		protected override void SetTitle(ref UIDataPIGCh uiData)
		{
			// The progress indicator is off for every content type.
			uiData.extension.is_progress = "0";
			if (tileData.GetPIGDataType() == PIGDataType.App)
			{
				// When no resource text is found for AppTitle, the raw AppTitle is shown.
				uiData.title = ResourceHelper.Text(tileData.AppTitle) ?? tileData.AppTitle;
			}
			else
			{
				if (!LiveTVUtil.IsPIGAutoPlaySupport)
				{
					uiData.extension.title_display_mode = "AlwaysOn";
					FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.CH_COUNT, out int chList);
					// For a TV source, a channel count of 0 or below or empty ActionData shows the
					// unplugged text and no-signal icon. Otherwise the program or channel fields
					// are used.
					if (tileData.SourceType == SourceType.TV && (chList <= 0 || string.IsNullOrEmpty(tileData.ActionData)))
					{
						//Antenna unplugged or Cable unplugged
						uiData.title = ResourceLiveTV.Text(ResourceLiveTV.TextType.UNPLUGGED);
						uiData.focused_icon = GetNoSignalImagePath();
					}
					else
					{
						SetTitleForNoAutoPlay(ref uiData);
					}
				}
				else if (!HomeCommon.IsTunerSupport && tileData.SourceType == SourceType.TV)
				{
					uiData.extension.title_display_mode = "UnfocusedOnly";
					FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.CH_COUNT, out int chList);
					if (chList > 0)
					{
						// Need GoToLiveTV tip
						uiData.title = ResourceLiveTV.Text(ResourceLiveTV.TextType.GO_TO_TV);
						uiData.focused_icon = GetDefaultFocusedIconPath();
					}
					else
					{
						//Antenna unplugged or Cable unplugged
						uiData.title = ResourceLiveTV.Text(ResourceLiveTV.TextType.UNPLUGGED);
						uiData.focused_icon = GetNoSignalImagePath();
					}
				}
				else
				{
					SetTitleBySourceName(ref uiData);
				}

				// The default element always gets the go-to-TV text for non-app content.
				if (defaultElement)
				{
					uiData.extension.tvplus_text = ResourceLiveTV.Text(ResourceLiveTV.TextType.GO_TO_TV);
				}
			}
		}

        protected override void SetUIData(ref UIDataPIGCh uiData)
		{
			if (tileData.GetPIGDataType() == PIGDataType.App)
			{
				uiData.uiJsonType = UIDataPIGCh.VirtualScreenView;
				uiData.select_loading_time = PIGUtil.GetSelectLoadingTime();
				uiData.extension.app_id = tileData.AppID;
				uiData.extension.app_store_id = tileData.AppStoreID;
				uiData.extension.app_lock = tileData.IsAppLocked();
				uiData.extension.app_play = tileData.IsAppPlayable();
				uiData.extension.launch_params = tileData.GetLaunchParams();
			}
			else
			{
				uiData.uiJsonType = UIDataPIGCh.HomeVideoRecentPreview;
			}
			
			uiData.extension.is_recent = true;
			// Only the first non-default element after load, while init is 0, gets is_coldboot
			// true. init becomes 1 before the event is sent, so every later call gets false.
			if ((!defaultElement && init == 0))
			{
				uiData.extension.is_coldboot = true;
				init = 1;
				FSEventManager.Send(OnColdBootUpdate, new FSEventManager.Object(null));
			}
			else
			{
				uiData.extension.is_coldboot = false;
			}
			// recent_time is null when tileData is not a RecentPIGData.
			uiData.extension.recent_time = (tileData as RecentPIGData)?.GetRecentUpdatedTime();
			Dictionary<string, string> cd_content_detail = new Dictionary<string, string>() {
				{ "content_title", uiData.title ?? "" }
			};
			uiData.content_detail = cd_content_detail;
			SetNoInfoDisplay(ref uiData);
		}

		protected override String GetDefaultFocusedIconPath()
		{
			if (defaultElement)
			{
				// The default element's focused icon depends on autoplay support, and every other
				// element always uses the webp thumbnail.
				return (LiveTVUtil.IsPIGAutoPlaySupport) ? (ResourceLiveTV.RESOURCE_BASE_PATH + "recent_black.png") :
					ResourceHelper.GetResourcePathLiveTV("home_i_icon_recent_normal_thumbnail.webp", "HOME/");
			}
			else
			{
				return ResourceHelper.GetResourcePathLiveTV("home_i_icon_recent_normal_thumbnail.webp", "HOME/");
			}
		}

		protected override String GetDefaultFocusedPortraitIconPath()
		{
			return ResourceHelper.GetResourcePathLiveTV("home_i_icon_recent_normal_thumbnail_portrait.svg", "HOME/");
		}

		protected override String GetDefaultUnfocusedIconPath()
		{
			// The default element uses the same webp as its focused icon instead of the base
			// unfocused icon.
			if (defaultElement)
			{
				return ResourceHelper.GetResourcePathLiveTV("home_i_icon_recent_normal_thumbnail.webp", "HOME/");
			}
			else
			{
				return base.GetDefaultUnfocusedIconPath();
			}
		}

		protected override String GetNoSignalImagePath()
		{
			return ResourceHelper.GetResourcePathLiveTV("home_i_icon_no_signal_thumbnail.webp", "HOME/");
		}

		private void SetNoInfoDisplay(ref UIDataPIGCh uiData)
		{
			uiData.extension.info_display = false;
		}

		private void SetTitleForNoAutoPlay(ref UIDataPIGCh uiData)
		{
			uiData.extension.is_progress = "0";
			// Program name plus number fills channel_name and channel_number and leaves title
			// untouched. A number alone becomes the title. With neither, the source name is used.
			if (!String.IsNullOrEmpty(tileData.ProgramName) && !String.IsNullOrEmpty(tileData.ChannelNumber))
			{
				uiData.channel_name = tileData.ProgramName;
				uiData.channel_number = tileData.ChannelNumber;
			}
			else if (!String.IsNullOrEmpty(tileData.ChannelNumber))
			{
				uiData.title = tileData.ChannelNumber;
			}
			else
			{
				SetTitleBySourceName(ref uiData);
			}
		}

		/// <summary>
		/// Does nothing if Parent is not a CompPIGRecent.
		/// </summary>
		private void OnColdBootUpdate(FSEventManager.Object obj)
		{
			FSLogger.DebugC("%s1 update coldboot", Parent.ID);
			(Parent as CompPIGRecent)?.CurrentElement.Update();
			(Parent as CompPIGRecent)?.UpdateItem();
		}
	}
}
