/*
 * Handles metadata from the HRS mount type and thumbnail requests for grid items, and restores the
 * grid's focus and data when the view is shown again after a player. ShowView passes a caller tag
 * to onResumeFromPlayer. onResumeFromPlayer reads the player's share info from vconf and then does
 * one of three things: refocuses the grid, focuses the item whose media id matches, or tears the
 * grid down and rebuilds it through MakeDataSource. onRequestThumbnail queues an HRS metadata
 * fetch before asking for the thumbnail. HideView stops the await and refresh timers; the refresh
 * timer is started on resume in HRS mode.
 */
using System;
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.Flux.SAF;
using Tizen.TV.System;

namespace Tizen.TV.Service.MyContents
{
	public partial class MCContentViewBase : IBaseView
	{
		/// <summary>
		/// Receives metadata for one item, addressed by its flat position in the collection.
		/// getGroupAndIndex splits that position into a group and an in-group index, and the values
		/// are then pushed to the bridge.
		/// </summary>
		private void onHrsDataDone(int indexOfCollection, string path, string contentId, long duration, string album, string artist, string genre, int width, int height, int stitch_type, string date)
		{
			int groudIndex = 0;
			int index = 0;
			MCLogger.E($"indexOfCollection: {indexOfCollection}");
			getGroupAndIndex(out groudIndex, out index, indexOfCollection);
			MCLogger.E($"groudIndex: {groudIndex}, index: {index}");
			// If the grid or its list does not exist yet, the metadata is dropped.
			if (gridListView != null && gridListView.GetList() != null)
			{
				Component loadedItemView = gridListView.GetList().GetLoadedItemView(groudIndex, index);
				// The bridge takes the in-group index before the group, and contentId before path,
				// which is the reverse of this callback's order.
				gridListView.GetBridge()?.UpdateDataFromHrs(index, groudIndex, contentId, path, duration, album, artist, genre, width, height, stitch_type, date);
			}
		}

		/// <summary>
		/// The obj argument must be a boxed int list index, or the cast throws. The method does
		/// anything only when the mount type is "HRS".
		/// </summary>
		private void getHrsItemInfor(object obj)
		{
			MCLogger.E("");
			if (MCLaunchParamters.GetInstance().MountType != "HRS")
			{
				MCLogger.E("not hrs, return");
				return;
			}
			int indexOfList = (int)obj;
			MCLogger.E($"indexOfList : {indexOfList}");
			MCContentBaseModel item = contentViewModel.GetItem(indexOfList);
			if (item == null)
			{
				MCLogger.E("null item, error, return");
			}
			else if (!MCGlobal.GetInstance().HrsDataReady)
			{
				MCLogger.E("csf scan pass2 not ready");
				// Until the HRS data is ready, metadata is requested per item using its file path
				// and content id. An item without ItemData gets no request.
				if (item.ItemData != null)
				{
					MCLogger.E($"to get {indexOfList} : {item.ItemData.ContentId} from hrs");
					GetHrsMetaData(indexOfList, item.ItemData.FilePath, item.ItemData.ContentId);
				}
			}
			else
			{
				MCLogger.E("csf scan is ready");
				// Once the data is ready, the item is read again with set: true if its data has
				// not been filled, or if it has data but no HRS data. Otherwise nothing is done.
				if (!item.DataFlag)
				{
					MCLogger.E($"get from csf : {indexOfList}");
					item = contentViewModel.GetItem(indexOfList, set: true);
				}
				else if (!item.HrsDataFlag)
				{
					MCLogger.E("to get item infor again");
					item = contentViewModel.GetItem(indexOfList, set: true);
				}
			}
		}

		/// <summary>
		/// Expects a JsonObject. Any other non-null type becomes null through the as cast and is
		/// still passed to UpdateHRSThumb.
		/// </summary>
		private void updateHrsThumbnail(object obj)
		{
			MCLogger.E("");
			if (obj == null)
			{
				MCLogger.E("null obj, return");
				return;
			}
			global::System.Text.Json.Nodes.JsonObject content = obj as global::System.Text.Json.Nodes.JsonObject;
			contentViewModel.UpdateHRSThumb(content);
		}

		protected void OnRequestFolderThumbnail(object o)
		{
			contentViewBaseUtility?.RequestFolderThumbnail(o, contentType);
		}

		/// <summary>
		/// The obj argument is a boxed int list index. The flow is: queue the HRS metadata, check
		/// the thumb id, build the save path from the current source and the id, then request the
		/// thumbnail.
		/// </summary>
		private void onRequestThumbnail(object o)
		{
			StreamLineLog.Start(65u, Interop.Streamline.AnnotateColor.Red, "onRequestThumbnail");
			int indexOfList = (int)o;
			MCLogger.E("indexOfList:" + indexOfList);
			MCCommonDefine.CSFSourceType currentSourceInt = MCUtility.GetInstance().GetCurrentSourceInt(MCLaunchParamters.GetInstance().DeviceType);
			MCContentBaseModel item = contentViewModel.GetItem(indexOfList);
			if (item != null)
			{
				MCLogger.E($"- to get hrs meta data: {indexOfList}");
				// Outside HRS mode this call returns at once, so only the thumbnail request
				// follows.
				getHrsItemInfor(indexOfList);
				string thumbId = item.ItemData?.ThumbId;
				MCLogger.E("mediaId:" + thumbId);
				// The thumb id becomes part of the save path, so any id with a slash, backslash or
				// dot is refused. For example, "a.b" or "x/y" returns here and no thumbnail is
				// requested.
				if (thumbId == null || thumbId.Contains("/") || thumbId.Contains("\\") || thumbId.Contains("."))
				{
					MCLogger.E("mediaId has illegal character " + thumbId);
					return;
				}
				string thumbnailSavePath = getThumbnailSavePath(currentSourceInt, thumbId);
				MCLogger.E("thumbnailPath:" + thumbnailSavePath);
				contentViewModel.requestThumbnail(indexOfList, thumbnailSavePath, currentSourceInt);
			}
			StreamLineLog.End(65u);
		}

		/// <summary>
		/// Virtual. This body only logs the last and new paths, so on this class a rebuild request
		/// loads no data.
		/// </summary>
		public virtual void MakeDataSource(string scanPath, bool partialUpdate = false, bool isRefresh = false)
		{
			MCLogger.E("lastPath : " + lastPath + ", scanPath: " + scanPath);
		}

		/// <summary>
		/// The caller passes "MUSICPLAYER" or "OTHER_PLAYER" in o. The vconf share info written by
		/// a player decides how the grid is restored.
		/// </summary>
		private void onResumeFromPlayer(object o = null)
		{
			MCLogger.E("");
			string appName = "";
			if (o != null)
			{
				appName = o as string;
			}
			StreamLineLog.Start(185u, Interop.Streamline.AnnotateColor.Red, "new sealapi");
			MCLogger.E($"MCGlobal.GetInstance().PauseType = [{MCGlobal.GetInstance().PauseType}], not initialize mmplayer");
			StreamLineLog.End(185u);
			if (MCCommonFunction.IsSmartViewDevice(MCLaunchParamters.GetInstance().DeviceType))
			{
				contentViewModel.clearSmartViewData();
			}
			// While DMR music is active, the list is not refreshed. The share info is cleared so
			// it is not used on a later resume.
			if (MCStatusMachine.GetCurrentStatus() == StatusMachine_Status.DMR_MUSIC_ACTIVE_WITH_ACTIVE_BROWSER || MCStatusMachine.GetCurrentStatus() == StatusMachine_Status.DMR_MUSIC_ACTIVE_WITH_DEACTIVE_BROWSER)
			{
				MCLogger.E("Current status is DMR, do not refresh cotnent list, clear player infor & return");
				Vconf.SetString(MCCommonDefine.DB_PLAYER_SHAREINFO, "");
				return;
			}
			MCLogger.E($"isFocusActive [{MCGlobal.GetInstance().FocusFlag}]");
			// If the content view or its grid list is missing, nothing below runs and the share
			// info stays in vconf.
			if (mainView.GetContentView() != null && mainView.GetContentView().GetGridList() != null)
			{
				MCLogger.E("contentView.GetGridList!= null");
				string shareInfo = Vconf.GetString(MCCommonDefine.DB_PLAYER_SHAREINFO);
				MCLogger.E("db/player/shareinfo: [" + shareInfo + "]");
				string mediaId;
				bool needUpdate;
				// With no share info, the list is shown and focused unless one of the two progress
				// bar views is current. This path always returns before the vconf clear at the
				// end.
				if (string.IsNullOrEmpty(shareInfo))
				{
					IBaseView currentView = RouterController.GetInstance().GetCurrentView();
					if (currentView != null)
					{
						string currentViewName = currentView.ToString();
						MCLogger.E("vconf value for db/player/shareinfo is null, CurrentViewName is :" + currentViewName);
						if (!currentViewName.Equals("MyContents.Browser.SendProgressBarView") && !currentViewName.Equals("MyContents.Browser.DeleteProgressBarView"))
						{
							mainView.GetContentView().GetGridList().ShowList();
							if (MCAppStatus.GetInstance().IsAVControlAppExist)
							{
								if (MCAppControl.LastfocusedView != null)
								{
									MCLogger.E("...... set focus to last remembered obj in launching avcontrol");
									EventMediator.Trigger("SetLastFocus", MCAppControl.LastfocusedView);
								}
								else
								{
									MCLogger.E("...... set focus to gridlist in launching avcontrol");
									gridListView.setFocusToGrid();
								}
							}
							else
							{
								MCLogger.E("set focus to gridlist");
								gridListView.setFocusToGrid();
							}
							MCLogger.E("MCGlobal.GetInstance().FocusFlag = " + MCGlobal.GetInstance().FocusFlag);
							// When the app does not hold focus, the list is handed to SAF as the
							// deactive focused view so that focus can be set later through SAF.
							if (!MCGlobal.GetInstance().FocusFlag)
							{
								MCLogger.E(" ... Set SAF DeactiveFocusedView for set focus through SAF");
								SAFFocusMgr.GetInstance().DeactiveFocusedView = mainView.GetContentView().GetGridList().GetList();
							}
						}
					}
					MCLogger.E("return");
					return;
				}
				mediaId = "";
				needUpdate = false;
				if (shareInfo != null && shareInfo != "")
				{
					global::System.Text.Json.Nodes.JsonObject jsonObject = global::System.Text.Json.JsonSerializer.Deserialize<global::System.Text.Json.Nodes.JsonObject>(shareInfo);
					if (appName != null && jsonObject != null)
					{
						// Only for the MUSICPLAYER tag: if the share info came from another app,
						// it is cleared and the method returns. In that case the grid is refocused
						// only when AVControl exists.
						if (appName.Equals("MUSICPLAYER"))
						{
							string playerAppName = (string)jsonObject["app_name"];
							if (!playerAppName.Equals("musicplayer"))
							{
								MCLogger.E(" MUSICPLAYER ,appName is not music player: " + playerAppName);
								Vconf.SetString(MCCommonDefine.DB_PLAYER_SHAREINFO, "");
								if (MCAppStatus.GetInstance().IsAVControlAppExist)
								{
									if (MCAppControl.LastfocusedView != null)
									{
										MCLogger.E("...... set focus to last remembered obj in launching avcontrol");
										EventMediator.Trigger("SetLastFocus", MCAppControl.LastfocusedView);
									}
									else
									{
										MCLogger.E("...... set focus to gridlist in launching avcontrol");
										gridListView.setFocusToGrid();
									}
								}
								return;
							}
						}
					}
					else
					{
						MCLogger.E("player is null ");
					}
					if (jsonObject != null)
					{
						mediaId = (string)jsonObject["media_id"];
					}
					MCLogger.E("mediaid : [" + mediaId + "]");
					// focusItemIndex stays -1 when no item's IndexOfCsf matches the page index derived from
					// media_id. That sends the code to the fallback focus path below.
					int focusItemIndex = -1;
					int index = 0;
					int focusGroupIndex = 0;
					StreamLineLog.Start(186u, Interop.Streamline.AnnotateColor.Red, "calc focus index");
					// GetPageIndex maps the media id to an IndexOfCsf value, and the first
					// data-list entry with that value is taken as the focus target.
					List<object> dataList = contentViewModel.GetDataList();
					int pageIndex = contentViewModel.GetPageIndex(mediaId);
					MCLogger.E("get IndexOfCsf = " + pageIndex);
					for (int i = 0; i < dataList.Count; i++)
					{
						if (dataList[i] is MCContentBaseModel item && item.IndexOfCsf == pageIndex)
						{
							MCLogger.E("get related mediaid i = " + i);
							lastFolderId = mediaId;
							focusItemIndex = i;
							break;
						}
					}
					StreamLineLog.End(186u);
					// need_update is optional and defaults to false when the key is absent.
					if (jsonObject != null && jsonObject.ContainsKey("need_update"))
					{
						needUpdate = (bool)jsonObject["need_update"];
						MCLogger.E("need_update :" + needUpdate);
					}
					MCLogger.E($"... update = [{needUpdate}]");
					// Pending folder and item thumbnail requests are cancelled before the grid is
					// destroyed, so no request outlives it. The data is then rebuilt from the
					// current path, and the matched focus index is not used.
					if (needUpdate)
					{
						MCLogger.E("Update");
						if (contentViewBaseUtility != null)
						{
							contentViewBaseUtility.CancelAllFolderThumbRequest();
							contentViewBaseUtility.CancelAllThumbnailRequest();
						}
						gridListView.Destroy();
						gridListView = null;
						contentViewModel.ClearDataList();
						MCLogger.E("MCGlobal.GetInstance().CurrentPath =  " + MCGlobal.GetInstance().CurrentPath);
						MakeDataSource(MCGlobal.GetInstance().CurrentPath);
						MCLogger.E("update is true, reuqest data ");
					}
					else
					{
						MCLogger.E("no need to update data, index : " + focusItemIndex);
						// lastFolderId is cleared even when the loop set it, so it survives only
						// on the update path.
						lastFolderId = "";
						// For example, a match at data-list position 7 is split by
						// getGroupAndIndex into a group and an in-group index before SetFocusTo.
						if (focusItemIndex > -1)
						{
							getGroupAndIndex(out focusGroupIndex, out index, focusItemIndex);
							MCLogger.E("ShowView focusIndex: " + index + ", focusGroupIndex:" + focusGroupIndex);
							MCLogger.E("ShowView gridListView = null :" + (gridListView == null));
							if (gridListView != null && gridListView.GetList() != null)
							{
								MCLogger.E("to set focus to focusGroupIndex = " + focusGroupIndex + ", focusIndex = " + index);
								gridListView.GetList().SetFocusTo(focusGroupIndex, index);
								gridListView.ShowList();
							}
						}
						else
						{
							// Fallback when no item matched: show the list, then focus group 0,
							// item 0 if the app holds focus, or else leave focus to SAF.
							MCLogger.E("Can not find file, just set focus to last postion ");
							if (mainView.GetContentView().GetGridList() != null)
							{
								mainView.GetContentView().GetGridList().ShowList();
							}
							if (MCGlobal.GetInstance().FocusFlag)
							{
								if (mainView.GetContentView().GetGridList() != null && mainView.GetContentView().GetGridList().GetList() != null)
								{
									MCLogger.E("Can not find file, just set focus to 00");
									mainView.GetContentView().GetGridList().GetList()
										.SetFocusTo(0, 0);
								}
							}
							else if (mainView.GetContentView().GetGridList() != null)
							{
								MCLogger.E(" reset SAF variable, for set focus through SAF");
								SAFFocusMgr.GetInstance().DeactiveFocusedView = mainView.GetContentView().GetGridList().GetList();
							}
						}
						// The refresh timer starts only on this no-update path. HideView destroys
						// it.
						if ("HRS" == MCLaunchParamters.GetInstance().MountType)
						{
							MCLogger.E(" HRS mode, start timer");
							startRefreshTimer();
						}
					}
				}
				else
				{
					mainView.GetContentView().GetGridList().ShowList();
					if (MCGlobal.GetInstance().FocusFlag)
					{
						MCLogger.E("shareinfor is null, Set focus on 0, 0");
						mainView.GetContentView().GetGridList().GetList()
							.SetFocusTo(0, 0);
					}
					else
					{
						MCLogger.E("shareinfor is null, no focus");
					}
					MCLogger.E("value == null ");
				}
				// The share info is consumed here so that a later resume does not apply the same
				// player result again.
				Vconf.SetString(MCCommonDefine.DB_PLAYER_SHAREINFO, "");
				MCLogger.E("onResumeFromPlayer set vconf null");
			}
		}

		/// <summary>
		/// PauseType.Player maps to "OTHER_PLAYER", and any other pause type maps to "MUSICPLAYER",
		/// which turns on the app_name check.
		/// </summary>
		public void ShowView(ViewInfo viewInfo = null)
		{
			MCLogger.E("contentType: [" + contentType + "]");
			if (MCGlobal.GetInstance().PauseType == MCCommonDefine.PauseType.Player)
			{
				onResumeFromPlayer("OTHER_PLAYER");
			}
			else
			{
				onResumeFromPlayer("MUSICPLAYER");
				MCLogger.E("end");
			}
			// Reset only after onResumeFromPlayer, because that method reads this flag to choose
			// between the remembered view and the grid for focus.
			if (MCAppStatus.GetInstance().IsAVControlAppExist)
			{
				MCLogger.E("Reset AVControl flag");
				MCAppStatus.GetInstance().IsAVControlAppExist = false;
			}
		}

		public void HideView(ViewInfo viewInfo = null)
		{
			MCLogger.E("content type: " + contentType);
			// Stops both timers so none fires while the view is hidden.
			destroyAwaitTimer();
			destroyRefreshTimer();
		}
	}
}
