/*
 * Turns the result of an asynchronous content request into the on-screen grid, the no-content
 * state and the restored focus, and reacts to sort, delete, refresh and PTP-folder events. Each
 * reload handler follows the same order: removeGridlist, then contentViewModel.ClearDataList, then
 * MakeDataSource for the current path. onContentDataReady reads the request code and the partial
 * flag, then either starts another reload, builds the grid or shows the no-content view.
 * setGridListFocus uses lastFolderId or the launch LastMediaID to pick the item that gets focus.
 * The methods share state through instance fields and the MCGlobal and MCLaunchParamters
 * singletons.
 */
using System;
using System.Collections.Generic;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading;
using Tizen.System;
using Tizen.TV.Broadcast.Pvr;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Multimedia.ContentService;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.Service.Flux.SAF;
using Tizen.TV.Service.Settings;
using MCResources = TextResources.TextResources;  // Used to prevent conflict with TV Device Borad's TextResources class
using Tizen.TV.Service.SourceList;

namespace Tizen.TV.Service.MyContents
{
	/// <summary>
	/// This is the base controller of the V2020 UI contents which fetch the list of contents, create the list view and
	/// the events handling.
	/// </summary>
	public partial class MCContentViewBase : IBaseView
	{
		/// <summary>
		/// Set the focus on which item in the grid list view.
		/// </summary>
		/// <param name="isInEdit">This sets whether the list view is in edit mode or not.</param>
		protected void setGridListFocus(bool isInEdit)
		{
			// A findPageIndex of -1 means no saved id was looked up; csfIndex stays -1 until a
			// model matches, and then falls back to the first item.
			int findPageIndex = -1;
			int group = 0;
			int index = 0;
			int csfIndex = -1;
			// No grid focus is set in the music player UI.
			if (isMusicPlayerUI())
			{
				MCLogger.E("setGridListFocus is not browser, do not set focus to gredlist ", MCLogger.AssemblyFilePath, MCLogger.MethodName);
				return;
			}
			MCLogger.E("setGridListFocus isInEdit: " + isInEdit, MCLogger.AssemblyFilePath, MCLogger.MethodName);
			// When there is no data list, the pending breadcrumb path is still sent and then
			// cleared, so a folder name left over from a deleted file is not shown again.
			List<Object> dataList = contentViewModel?.GetDataList();
			if (dataList == null)
			{
				/* Update the path in the breadbcrumb in case the scenario [file under folder] -> [PTP[DCIM] -> deletes the file -> PTP [DCIM]*/
				/* If the update not happened then breadcrumb still shows with file name[user scenario] */
				EventMediator.Trigger("EventTypeAddFolderPath", CurrenFold);
				CurrenFold = "";
				MCLogger.E("setGridListFocus datalist = null, return", MCLogger.AssemblyFilePath, MCLogger.MethodName);
				return;
			}

			// In edit mode, the three count combinations below return before any grid focus is
			// set. Other combinations fall through to the normal focus logic.
			if (isInEdit == true)
			{
				MCLogger.E("setGridListFocus in edit", MCLogger.AssemblyFilePath, MCLogger.MethodName);
				var cb = new EditCountParam();
				contentViewModel.GetEachCount(cb);

				if (cb.totalCount == 1 && cb.upperFolderCount == 0)
				{
					MCLogger.E("setGridListFocus set focus on cancel button in root", MCLogger.AssemblyFilePath, MCLogger.MethodName);
					return;
				}
				if (cb.totalCount == 1 && cb.upperFolderCount == 1)
				{
					MCLogger.E("setGridListFocus set focus on cancel button in subfolder", MCLogger.AssemblyFilePath, MCLogger.MethodName);
					return;
				}
				if (cb.totalCount == 0 && cb.upperFolderCount == 0)
				{
					MCLogger.E("setGridListFocus no content", MCLogger.AssemblyFilePath, MCLogger.MethodName);
					return;
				}
			}
			MCLogger.E("setGridListFocus lastFolderId: [" + lastFolderId + "]", MCLogger.AssemblyFilePath, MCLogger.MethodName);
			MCLogger.E("setGridListFocus LastMediaID: [" + MCLaunchParamters.GetInstance().LastMediaID + "]", MCLogger.AssemblyFilePath, MCLogger.MethodName);
			//refresh folder or come back folder
			if (!string.IsNullOrEmpty(MCLaunchParamters.GetInstance().LastMediaID))
			{
				findPageIndex = contentViewModel.GetPageIndex(MCLaunchParamters.GetInstance().LastMediaID);
				MCLaunchParamters.GetInstance().LastMediaID = "";
			}
			else
			{
				//return to upper layer
				if (!string.IsNullOrEmpty(lastFolderId))
				{
					findPageIndex = contentViewModel.GetPageIndex(lastFolderId);
					lastFolderId = "";
				}
			}
			MCLogger.E($"find {findPageIndex}", MCLogger.AssemblyFilePath, MCLogger.MethodName);
			// Turns the page index from GetPageIndex into a position in dataList by matching
			// IndexOfCsf. The first match wins, and entries that are not MCContentBaseModel are
			// skipped.
			for (int i = 0; i < dataList.Count; i++)
			{
				MCContentBaseModel mediaModel = dataList[i] as MCContentBaseModel;
				if (mediaModel != null && mediaModel.IndexOfCsf == findPageIndex)
				{
					MCLogger.E("set mediaid", MCLogger.AssemblyFilePath, MCLogger.MethodName);
					csfIndex = i;
					break;
				}
			}
			// Example: if findPageIndex is 5 and the items have IndexOfCsf 3, 4 and 5, csfIndex
			// becomes 2. If nothing matches, focus goes to the first item.
			if (csfIndex < 0)
			{
				MCLogger.E("set default 0", MCLogger.AssemblyFilePath, MCLogger.MethodName);
				csfIndex = 0;
			}

			MCLogger.E($"SetFoucsItemIndex index of collection: [{csfIndex}]", MCLogger.AssemblyFilePath, MCLogger.MethodName);
			// Converts the flat position into the group and in-group index that SetFocusTo
			// expects.
			getGroupAndIndex(out group, out index, csfIndex);

			// The null check comes after the index is worked out, so a missing list only skips the
			// focus call. It also skips the breadcrumb step at the end of the method.
			if (gridListView == null || gridListView.GetList() == null)
			{
				MCLogger.E("setGridListFocus gridListView is null or gridListView.GetList is null, set focus error, return", MCLogger.AssemblyFilePath, MCLogger.MethodName);
				return;
			}
			// An exception from SetFocusTo is only logged, and the breadcrumb step below still
			// runs.
			try
			{
				gridListView.GetList().SetFocusTo(group, index);
				MCLogger.E($"setGridListFocus set focus on group: [{group}], focusIndex: [{index}]", MCLogger.AssemblyFilePath, MCLogger.MethodName);
				// When focus is already inside the app, the grid becomes the current focus view.
				// Otherwise the grid is stored as the deactivated focused view for the SAF focus
				// manager to use later.
				if (MCGlobal.GetInstance().FocusFlag == true)
				{
					MCLogger.E("Focus in has been done", MCLogger.AssemblyFilePath, MCLogger.MethodName);
					FocusManager.Instance.SetCurrentFocusView(gridListView.GetList());
				}
				else
				{
					MCLogger.E("... no focus now, set deactive focused view", MCLogger.AssemblyFilePath, MCLogger.MethodName);
					SAFFocusMgr.GetInstance().DeactiveFocusedView = gridListView.GetList();
				}
			}
			catch (Exception e)
			{
				MCLogger.E("setGridListFocus error: [" + e.Message + "]", MCLogger.AssemblyFilePath, MCLogger.MethodName);
			}
			// EnterFolderF works as a one-shot flag. It is cleared before the breadcrumb event
			// fires, and CurrenFold is emptied afterwards.
			if (MCGlobal.GetInstance().EnterFolderF)
			{
				MCGlobal.GetInstance().EnterFolderF = false;
				MCLogger.E("CurrenFold " + CurrenFold, MCLogger.AssemblyFilePath, MCLogger.MethodName);
				EventMediator.Trigger("EventTypeAddFolderPath", CurrenFold);
				CurrenFold = "";
			}
			MCLogger.E("end setGridListFocus", MCLogger.AssemblyFilePath, MCLogger.MethodName);
		}

		/// <summary>
		/// The data is ready in the async task, to fetch the list view now.
		/// </summary>
		/// <param name="o">The data created in the async task.</param>
		private void onContentDataReady(object o)
		{
			// Every step is wrapped in this try. An exception part way through is logged and
			// leaves the UI in whatever state the steps before it produced.
			try
			{
				if (o == null)
				{
					MCLogger.E("onContentDataReady dataReady o = null:", MCLogger.AssemblyFilePath, MCLogger.MethodName);
					return;
				}
				int eventCode = 0;
				bool partialEvent = false;

				// Only a JsonObject payload is handled; any other type is logged and ignored.
				var eventData = o as JsonObject;
				if (eventData == null)
				{
					MCLogger.E("onContentDataReady dataReady eventData = null:", MCLogger.AssemblyFilePath, MCLogger.MethodName);
					return;
				}
				MCLogger.E($"eventData: {eventData}", MCLogger.AssemblyFilePath, MCLogger.MethodName);

				// fileUpdating is reset for every JsonObject payload, before any branch is taken.
				fileUpdating = false;
				// A missing or empty RequestCode leaves eventCode at 0, which leads to the normal
				// build branch.
				if (eventData["RequestCode"] != null && eventData["RequestCode"].ToString() != "")
				{
					eventCode = MCUtility.GetInstance().intTryParse(eventData["RequestCode"].ToString());
				}
				MCLogger.E($"onContentDataReady dataReady eventCode: [{eventCode}]", MCLogger.AssemblyFilePath, MCLogger.MethodName);

				// bool.Parse throws on any text other than true or false (case-insensitive). The
				// outer catch then ends the method before anything further happens.
				if (eventData["PartialEvent"] != null && eventData["PartialEvent"].ToString() != "")
				{
					partialEvent = bool.Parse(eventData["PartialEvent"].ToString());
				}
				MCLogger.E($"onContentDataReady dataReady partialEvent: [{partialEvent}]", MCLogger.AssemblyFilePath, MCLogger.MethodName);

				// For a USB device in an ADB region, the serial of the launch root path is saved
				// as the current USB id.
				if (MCADBFolderUtility.GetInstance().IsAdbRegion() && MCCommonFunction.IsUSBDevice(MCLaunchParamters.GetInstance().DeviceType))
				{
					MCGlobal.GetInstance().CurrentUSBId = MCDeviceProvider.GetInstance().GetSerial(MCLaunchParamters.GetInstance().RootPath);
					MCLogger.E(" CurrentUSBId = [" + MCGlobal.GetInstance().CurrentUSBId + "]", MCLogger.AssemblyFilePath, MCLogger.MethodName);
				}
				// Request codes 32 and 34 start a new load instead of building the grid.
				if (eventCode == 32 || eventCode == 34)
				{
					// Code 34 on an HRS mount only finishes the loading UI. It sets HrsDataReady
					// and returns, so the edit recount, the KPI log and the refresh timer below
					// are all skipped.
					if (eventCode == 34 && "HRS" == MCLaunchParamters.GetInstance().MountType)
					{
						MCLogger.E("HRS, pass2 is finished", MCLogger.AssemblyFilePath, MCLogger.MethodName);
						if (!partialEvent)
						{
							MCLogger.E("HRS, pass2 finished, hide partial loading", MCLogger.AssemblyFilePath, MCLogger.MethodName);
							EventMediator.Trigger("HidePartialLoading", null);
						}
						EventMediator.Trigger("HidePopup", null);
						MCGlobal.GetInstance().HrsDataReady = true;
						return;
					}

					try
					{
						// Saves the focused item's content id as lastFolderId, which
						// setGridListFocus later looks up. A null focusedItem throws here and the
						// inner catch skips the rebuild.
						lastFolderId = focusedItem.ItemData.ContentId;
						removeGridlist();
						contentViewModel.ClearDataList();

						MCLogger.E("partial list ready get new ", MCLogger.AssemblyFilePath, MCLogger.MethodName);
						// This is the only call in the file that passes true as the second
						// MakeDataSource argument.
						MakeDataSource(MCGlobal.GetInstance().CurrentPath, true, false);
					}
					catch (Exception e)
					{
						MCLogger.E("<enterFolder>  exception error: [" + e.Message + "]", MCLogger.AssemblyFilePath, MCLogger.MethodName);
					}
				}
				else
				{
					MCLogger.E("onContentDataReady hide loading later", MCLogger.AssemblyFilePath, MCLogger.MethodName);

					// The partial flag decides whether the partial-loading indicator is shown or
					// hidden. The popup is hidden in both cases.
					if (partialEvent == true)
					{
						EventMediator.Trigger("ShowPartialLoading", null);
					}
					else
					{
						EventMediator.Trigger("HidePartialLoading", null);
					}

					EventMediator.Trigger("HidePopup", null);


					MCLogger.E($"isInEdit [{isInEdit}]", MCLogger.AssemblyFilePath, MCLogger.MethodName);

					if (isInEdit == true)
					{
						MCLogger.E($"edit status recordingCount = [{recordingCount}]", MCLogger.AssemblyFilePath, MCLogger.MethodName);
						updateSelectItems();
					}
					// ContentCount follows the list size and is 0 when there is no list.
					if (contentViewModel.GetDataList() != null)
					{
						int itemCount = contentViewModel.GetDataList().Count;
						MCLogger.E($"itemCount = [{itemCount}]", MCLogger.AssemblyFilePath, MCLogger.MethodName);
						MCGlobal.GetInstance().ContentCount = itemCount;
					}
					else
					{
						MCGlobal.GetInstance().ContentCount = 0;
					}
					// NoContentFlag is true when the list is null or empty, or when it holds
					// exactly one item below the root. For example, depth 1 with count 1 gives
					// true, while depth 0 with count 1 gives false.
					if (contentViewModel.GetDataList() != null && contentViewModel.GetDataList().Count > 0)
					{
						if (contentViewModel.GetDataList().Count == 1 && MCGlobal.GetInstance().GetPathStackDepth() > 0)
						{
							MCGlobal.GetInstance().NoContentFlag = true;
						}
						else
						{
							MCGlobal.GetInstance().NoContentFlag = false;
						}
					}
					else
					{
						MCGlobal.GetInstance().NoContentFlag = true;
						// The foot view is created on demand so the no-content title always has a
						// place to be shown.
						if (MCAppControl.mainView.GetFootView() == null)
						{
							MCAppControl.mainView.CreateFootView();
						}
						if (MCAppControl.mainView.GetFootView() != null)
						{
							MCAppControl.mainView.GetFootView().GettitleText().Text = MCResources.Resources.TV_SID_NO_CONTENT_FOUND;
						}
					}
					if (contentViewModel.GetDataList() != null && contentViewModel.GetDataList().Count > 0)
					{
						MCLogger.E("onContentDataReady create list", MCLogger.AssemblyFilePath, MCLogger.MethodName);
						// The group borders are generated and lastGroup is reset to -1 before the
						// grid is created from the current list.
						genGroupBorder();
						lastGroup = -1;
						createGridlist();
						// Key input is unblocked only after the grid exists. The empty branch
						// unblocks it too.
						MCGlobal.GetInstance().KeyBlock = false;
						MCLogger.E("reset keybloack", MCLogger.AssemblyFilePath, MCLogger.MethodName);
						// The same single-item-in-subfolder condition as above leads to the
						// subfolder form of the no-content view.
						if (contentViewModel.GetDataList().Count == 1 && MCGlobal.GetInstance().GetPathStackDepth() > 0)
						{
							MCLogger.E("onContentDataReady create no content text in folder", MCLogger.AssemblyFilePath, MCLogger.MethodName);
							createNoContent(true);
						}
						else
						{
							if (MCGlobal.GetInstance().GetPathStackDepth() == 0)
							{
								MCLogger.I("root dir, exist data", MCLogger.AssemblyFilePath, MCLogger.MethodName);

								// oneBtnShow is set by createNoContent when the root had no
								// content. Once data appears at the root, RootExistContent is sent
								// once and the flag is cleared.
								if (oneBtnShow == true)
								{
									MCLogger.I("root dir exist data, to show filter and sort", MCLogger.AssemblyFilePath, MCLogger.MethodName);
									EventMediator.Trigger("RootExistContent", null);
									oneBtnShow = false;
								}
							}
						}
					}
					else
					{
						// On first launch with no data, delayEvent is called directly with null
						// arguments.
						if (MCGlobal.GetInstance().IsFirstLaunch)
						{
							MCLogger.E("to init data", MCLogger.AssemblyFilePath, MCLogger.MethodName);
							delayEvent(null, null);
						}
						MCLogger.E($"onContentDataReady CsfRequestList DataList == null & current path depth = [{MCGlobal.GetInstance().GetPathStackDepth()}]", MCLogger.AssemblyFilePath, MCLogger.MethodName);
						if (MCGlobal.GetInstance().GetPathStackDepth() > 0)
						{
							//in subfolder, request contents is null!
							MCLogger.E("onContentDataReady in subfolder & data is null, error", MCLogger.AssemblyFilePath, MCLogger.MethodName);
						}
						else
						{
							//in root, but request contents is null
							MCLogger.E("onContentDataReady in root directory", MCLogger.AssemblyFilePath, MCLogger.MethodName);
						}
						// Shows the root form of the no-content view, hides the loading view and
						// unblocks keys, whatever the depth.
						createNoContent(false);
						MCLogger.E("onContentDataReady to hide loading", MCLogger.AssemblyFilePath, MCLogger.MethodName);
						mainView.hideLoading();
						MCGlobal.GetInstance().KeyBlock = false;
						MCLogger.E("reset keybloack", MCLogger.AssemblyFilePath, MCLogger.MethodName);
					}
				}
				// Item counts per type are recomputed whenever edit mode is on. This runs for the
				// reload branch too.
				if (isInEdit == true)
				{
					MCLogger.E("2020 data is ready, in edit status, to check each type item count", MCLogger.AssemblyFilePath, MCLogger.MethodName);
					getEachTypeCount();
				}
				//sent end event
				MCLogger.I("MCGlobal.GetInstance().PreviousFilter: [" + MCGlobal.GetInstance().PrevoiusFilter + "]", MCLogger.AssemblyFilePath, MCLogger.MethodName);
				MCLogger.I("MCGlobal.GetInstance().CurrentFilter: [" + MCGlobal.GetInstance().CurrentFilter + "]", MCLogger.AssemblyFilePath, MCLogger.MethodName);
				// The SELECT_FILTER KPI event is sent only when the filter has changed. It records
				// the previous and current filter, the item count, the path depth and the device
				// type.
				if (MCGlobal.GetInstance().PrevoiusFilter != MCGlobal.GetInstance().CurrentFilter)
				{
					MCLogger.I("onContentDataReady send KPILogger event EV004 when filter change", MCLogger.AssemblyFilePath, MCLogger.MethodName);
					int totalItems = 0;
					if (contentViewModel.GetDataList() != null)
					{
						totalItems = contentViewModel.GetDataList().Count;
					}

					var endParameter = new JsonObject();
					endParameter["pf"] = MCGlobal.GetInstance().getFilterString(MCGlobal.GetInstance().PrevoiusFilter);
					endParameter["sf"] = MCGlobal.GetInstance().getFilterString(MCGlobal.GetInstance().CurrentFilter);
					endParameter["content"] = totalItems.ToString();
					endParameter["depth"] = MCGlobal.GetInstance().GetPathStackDepth().ToString();
					endParameter["dv"] = MCGlobal.GetInstance().getDeviceTypeString(MCLaunchParamters.GetInstance().DeviceType);
					MCKpiLogger.AddEventLog("SELECT_FILTER", endParameter);
				}
				// If partial file change event occurred, restart the timer.
				MCLogger.E("new timer for refresh", MCLogger.AssemblyFilePath, MCLogger.MethodName);
				// The refresh timer restarts only on an HRS mount, outside edit mode, after a
				// non-partial event.
				if ("HRS" == MCLaunchParamters.GetInstance().MountType)
				{
					MCLogger.E($"HRS isInEdit:{isInEdit}", MCLogger.AssemblyFilePath, MCLogger.MethodName);
					if (isInEdit == false)
					{
						MCLogger.E($"HRS check partialEvent : {partialEvent}", MCLogger.AssemblyFilePath, MCLogger.MethodName);
						if (partialEvent == false)
						{
							startRefreshTimer();
						}
					}
				}
			}
			catch (Exception ef)
			{
				MCLogger.E("content data ready error : [" + ef.ToString() + "]", MCLogger.AssemblyFilePath, MCLogger.MethodName);
			}
		}

		/// <summary>
		/// Create the no content view.
		/// </summary>
		/// <param name="inSubFolder">Whether the no content view is in the sub foldel.</param>
		private void createNoContent(bool inSubFolder)
		{
			// The subfolder form does nothing while a data list exists.
			if (inSubFolder == true && contentViewModel.GetDataList() != null)
			{
				MCLogger.E("in subfolder data is not null!", MCLogger.AssemblyFilePath, MCLogger.MethodName);
				return;
			}

			MCLogger.E("in root && datalist is null!", MCLogger.AssemblyFilePath, MCLogger.MethodName);
			// Because && binds tighter than ||, this branch runs for folder content, or for a PTP
			// device for which IsGear360 returns false.
			if (contentType.Equals("CONTENT-FOLDER") || MCCommonFunction.IsPTPDevice(MCLaunchParamters.GetInstance().DeviceType) && MCDeviceProvider.GetInstance().IsGear360(MCLaunchParamters.GetInstance().PtpAddress, MCLaunchParamters.GetInstance().PtpBus) == false)
			{
				//no content in folder, play filter/sort button tts in 1 button layout
				if (1 == MCGlobal.GetInstance().GetPathStackDepth() && MCGlobal.GetInstance().UHDFlag)
				{
					MCLogger.E("in root, and in UHDContent, Request appear Error", MCLogger.AssemblyFilePath, MCLogger.MethodName);
				}
				contentViewBaseUtility.playVoiceNoContentFoundOptionsButton();
				if (1 == MCGlobal.GetInstance().GetPathStackDepth() && MCGlobal.GetInstance().UHDFlag)
				{
					if (MCAppControl.mainView.GetFootView()?.GetFilterButton() != null)
					{
						MCLogger.I("[ContentViewBase]createNoContent error scence", MCLogger.AssemblyFilePath, MCLogger.MethodName);
						SAFFocusMgr.GetInstance().SetFocus(MCAppControl.mainView.GetFootView()?.GetFilterButton());
					}
				}
				else
				{
					//try hide filter and sort btn in 2 button layout in root dir & no content
					MCLogger.I("... hide filter and sort btn in root dir", MCLogger.AssemblyFilePath, MCLogger.MethodName);
					EventMediator.Trigger("RootNoContent", null);
					oneBtnShow = true;
				}
			}
			else
			{
				// Outside edit mode, the no-content voice prompt is played. In edit mode, the
				// select-all button is disabled instead. FilterNoContent is sent in both cases.
				if (isInEdit == false)
				{
					contentViewBaseUtility.playVoiceNoContentFound();
				}
				else
				{
					MCLogger.I("[createNoContent] in root, request data is null and no create gridList, create no content in edit, disable selectAll button", MCLogger.AssemblyFilePath, MCLogger.MethodName);
					EventMediator.Trigger("EditSetButtonDisable", "EditModeView_SelectAll");
				}
				EventMediator.Trigger("FilterNoContent", null);
			}
		}

		/// <summary>
		/// The PTP is clicked, to enter the specific folder according to the type and its location.
		/// </summary>
		/// <param name="o">The event data.</param>
		private void onEnterPtPFolder(object o)
		{
			// The payload must be a string; any other type throws InvalidCastException.
			string folderId = (string)o;
			MCLogger.E("folderId:" + folderId, MCLogger.AssemblyFilePath, MCLogger.MethodName); //0, 100.VID
			// The folder id and the fixed DCIM name are pushed onto their stacks before loading,
			// so the breadcrumb and the path depth already show the new level.
			MCGlobal.GetInstance().PushMediaId(folderId);
			string folderName = "DCIM";
			MCGlobal.GetInstance().PushPath(folderName);
			EventMediator.Trigger("EventTypeAddFolderPath", folderName);
			// This load uses the path field, not MCGlobal's CurrentPath.
			MakeDataSource(path, false, false);
		}

		/// <summary>
		/// the sort option is changed, to refresh the list view.
		/// </summary>
		/// <param name="o">The sort index.</param>
		private void onSortIndex(object o)
		{
			MCLogger.E("onSortIndex", MCLogger.AssemblyFilePath, MCLogger.MethodName);
			// Unboxing requires a boxed int payload.
			int index = (int)o;
			MCLogger.E("onSortIndex :index " + index.ToString(), MCLogger.AssemblyFilePath, MCLogger.MethodName);
			// The new sort index is stored before the reload so MakeDataSource can read it. On an
			// HRS mount, sortChange is also set.
			MCGlobal.GetInstance().SortByLastIndex = index;
			if ("HRS" == MCLaunchParamters.GetInstance().MountType)
			{
				sortChange = true;
			}
			removeGridlist();
			contentViewModel.ClearDataList();
			MakeDataSource(MCGlobal.GetInstance().CurrentPath, false, false);
		}

		/// <summary>
		/// Delect contents, to refresh the list view.
		/// </summary>
		/// <param name="o">The event data.</param>
		private void onDeleteUpdate(object o)
		{
			MCLogger.E("onDeleteUpdate", MCLogger.AssemblyFilePath, MCLogger.MethodName);
			// The old grid is removed and the data cleared before the reload, so items from the
			// previous result are never mixed with the new ones.
			removeGridlist();
			contentViewModel.ClearDataList();
			MCLogger.E("MCGlobal.GetInstance().CurrentPath =  " + MCGlobal.GetInstance().CurrentPath, MCLogger.AssemblyFilePath, MCLogger.MethodName);
			MakeDataSource(MCGlobal.GetInstance().CurrentPath, false, false);
		}

		/// <summary>
		/// Timer refreshing, to refresh the list view if the file is changed.
		/// </summary>
		/// <param name="o">The event data.</param>
		private void onRefresh(object o)
		{
			MCLogger.E("onRefresh", MCLogger.AssemblyFilePath, MCLogger.MethodName);
			// Follows the same remove, clear and reload order as the delete handler.
			removeGridlist();
			MCLogger.E("to clear data", MCLogger.AssemblyFilePath, MCLogger.MethodName);
			contentViewModel.ClearDataList();
			MCLogger.E($"device type : {MCLaunchParamters.GetInstance().DeviceType}", MCLogger.AssemblyFilePath, MCLogger.MethodName);
			// SmartView devices also have their cached SmartView data cleared before the path is
			// reloaded.
			if (MCCommonFunction.IsSmartViewDevice(MCLaunchParamters.GetInstance().DeviceType))
			{
				contentViewModel.clearSmartViewData();
			}
			MCLogger.E("onRefresh & CurrentPath = " + MCGlobal.GetInstance().CurrentPath, MCLogger.AssemblyFilePath, MCLogger.MethodName);
			MakeDataSource(MCGlobal.GetInstance().CurrentPath, false, false);
		}
	}
}
