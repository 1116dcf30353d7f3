/*
 * Runs a home-screen preview tile for one recommended TV channel or external source, with a single
 * RecommendedPIGElement drawing the RecommendedPIGData that the component keeps up to date. Run
 * refreshes the data, redraws and subscribes to change events, all on a worker task. Later events
 * (service list, channel lock, rating lock, IP control type and source list) each repeat part of
 * that refresh on a worker task and then redraw on the main thread. Most of them redraw only when
 * something changed. TV tiles subscribe to the service list and the lock updater, while other
 * sources subscribe to the source manager. UnregisterEvent picks handlers by the same SourceType
 * test, so the type must not change between the two calls.
 */
using System;
using System.IO;
using System.Linq;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using static Tizen.TV.Service.CoBA.Core.KPIManager;
using Tizen.TV.Service.CoBA.Core.Manager;

namespace Tizen.Tv.App.CoBA.Components.Home
{
	public class CompPIGRecommended : CompPIGBase, IServiceListChangedListener
	{
		public new const String CLASS_ID = "s/livetv.recommended_pig";

		/// <summary>
		/// The delegates are kept in fields so that the same instances registered in RegisterEvent
		/// can be passed back on unregister.
		/// </summary>
		private SourceManager.SourceListChangedEvent delegateSourceListChangedEvent = null;
		private ChannelLockUpdate delegateManualLockUpdate = null;

		public CompPIGRecommended(Component parent, String instanceId) :
			base(parent, CLASS_ID, instanceId)
		{
			FSLogger.DebugC("CompPIGRecommended: %s1", instanceId);
			// tileData is created before the element, so the element and the component share one
			// data object.
			tileData = new RecommendedPIGData();
			Elements = new Element[] { new RecommendedPIGElement(this, tileData) };
			CurrentElement = Elements[0];
		}

		public static Component Alloc(Component parent, String instanceId)
		{
			return new CompPIGRecommended(parent, instanceId);
		}

		public override void Run(int syncCount = 0)
		{
			base.Run(syncCount);

			// Exceptions are logged and swallowed, so a failure in UpdateTileData also skips
			// RegisterEvent and leaves the tile with no event handlers.
			var tbool = FSParallelThread.Task((o) =>
			{
				try
				{
					UpdateTileData();
					UpdateViewWithMainThread();
					// Registration follows the data refresh, so the SourceType used to choose
					// handlers is the refreshed one.
					RegisterEvent();
				}
				catch (Exception e)
				{
					FSLogger.Exception(e);
				}

				return null;
			});
		}

		public override bool IsProgressBarTimeOut(ulong utcTime)
		{
			return tileData.IsTimeout(utcTime);
		}

		private void UpdateChannelLock()
		{
			if (tileData.UpdateManualLock())
			{
				FSLogger.InfoC("Channel Lock Changed. %s1", tileData.ChannelName);
				UpdateViewWithMainThread();
			}
		}

		public void OnServiceListChanged(ServiceListChangedEventArgs args)
		{
			// Non-TV tiles get their updates through OnSourceListChangedEvent instead.
			if (tileData.SourceType != SourceType.TV)
			{
				return;
			}

			var tbool = FSParallelThread.Task((o) =>
			{
				var service = TVServiceManager.GetInstance().GetServiceData(tileData.ActionData);
				var updated = (tileData as RecommendedPIGData)?.UpdateChannelInfo(service) ?? false;
				// The non-short-circuit |= makes UpdateVisible run even when the channel info
				// already changed.
				updated |= UpdateVisible();

				if (updated)
				{
					UpdateViewWithMainThread(FSEventManager.Priority.LazyUrgent);
				}

				return null;
			});
		}

		public void UpdateRatingLock()
		{
			var tbool = FSParallelThread.Task((o) =>
			{
				if ((tileData as RecommendedPIGData)?.UpdateRatingLock() ?? false)
				{
					FSLogger.DebugC("[%s1] update ui", tileData.ProgramName + "/" + tileData.ChannelName);
					UpdateViewWithMainThread(FSEventManager.Priority.LazyUrgent);
				}

				return null;
			});
		}

		public void UpdateIPControlType(String ipControlType)
		{
			// TV Plus tiles ignore IP control type changes.
			if (tileData.IsTVPlus)
				return;
			if (!CheckIPControlType(ipControlType))
				return;

			var tbool = FSParallelThread.Task((o) =>
			{
				FSLogger.DebugC("[%s1] update", tileData.ProgramName + "/" + tileData.ChannelName);
				UpdateTileData();

				UpdateViewWithMainThread(FSEventManager.Priority.LazyUrgent);
				return null;
			});
		}

		public Boolean UpdateTileData()
		{
			var ret = (tileData as RecommendedPIGData)?.UpdateByPreviewData(InstanceID) ?? false;
			// This is true if either the preview data or the visibility changed.
			ret |= UpdateVisible();
			return ret;
		}

		protected override void RegisterEvent()
		{
			base.RegisterEvent();
			// The source type chooses the handler set, and UnregisterEvent mirrors this same test.
			if (tileData.SourceType == SourceType.TV)
			{
				TVServiceManager.GetInstance().RegisterServiceListChangedHandler(this);
				delegateManualLockUpdate = new ChannelLockUpdate(UpdateChannelLock);
				LockUpdater.GetInstance().RegisterLockUpdateCallback(delegateManualLockUpdate);
			}
			else
			{
				delegateSourceListChangedEvent = new SourceManager.SourceListChangedEvent(OnSourceListChangedEvent);
				SourceManager.GetInstance().RegisterEventHandler(delegateSourceListChangedEvent);
			}
		}

		protected override void UnregisterEvent()
		{
			base.UnregisterEvent();
			if (tileData.SourceType == SourceType.TV)
			{
				TVServiceManager.GetInstance().UnregisterServiceListChangedHandler(this);
				LockUpdater.GetInstance().UnregisterLockUpdateCallback(delegateManualLockUpdate);
				delegateManualLockUpdate = null;
			}
			else
			{
				SourceManager.GetInstance().UnregisterEventHandler(delegateSourceListChangedEvent);
				delegateSourceListChangedEvent = null;
			}
		}

		protected override void SetTVPlusCallerForClick()
		{
			// The click caller is recorded only for TV Plus tiles when UG is not supported.
			if (tileData.IsTVPlus && !LiveTVUtil.IsUGSupported())
			{
				LiveTVKPI.SetTVPlusCallerValue(LiveTVKPI.TVPlusCallerType.RecommendationClick);
			}
		}

		/// <summary>
		/// Returns true when the tile's action type differs from the new control type. For example,
		/// "RF" with a Tune tile gives false and no refresh, while MbrRequest or HttpRequest gives
		/// true. Unknown strings give false.
		/// </summary>
		private bool CheckIPControlType(String ipControl)
		{
			switch (ipControl)
			{
				case "RF":
					return tileData.ActionType == ActionType.MbrRequest ||
						tileData.ActionType == ActionType.HttpRequest;
				case "MBR":
					return tileData.ActionType == ActionType.Tune ||						                                        
						tileData.ActionType == ActionType.HttpRequest;
				case "IP":
					return tileData.ActionType == ActionType.Tune ||
						tileData.ActionType == ActionType.MbrRequest;
				default:
					return false;
			}
		}

		private void OnSourceListChangedEvent(object sender, SourceListChangedEventArgs e)
		{
			if (tileData.SourceType == SourceType.TV)
			{
				return;
			}

			String sourceID = LiveTVUtil.GetSourceIDForSourceManager(tileData.SourceType, tileData.MbrIndex);
			// The refresh runs when this source's MBR entry changed, when its ID is in the
			// modified list, or when MbrIndex is still NULL_MBR_INDEX.
			if (e.mbrChangedList.Any(item => item.Key == sourceID) ||
				e.modifiedList.Contains(sourceID) || tileData.MbrIndex == Const.NULL_MBR_INDEX)
			{
				// mbr changed
				// source visible changed(destination)
				// initial state
				var tbool = FSParallelThread.Task((o) =>
				{
					if (UpdateTileData())
					{
						FSLogger.DebugC(" SourceInfo is Updated! %s1", ID);
						UpdateViewWithMainThread(FSEventManager.Priority.LazyUrgent);
					}
					return null;
				});
			}
		}

		/// <summary>
		/// Returns true only when Visible actually flips, so callers can OR it with their own
		/// data-change flags.
		/// </summary>
		private bool UpdateVisible()
		{
			var newVisible = IsChannelExist();
			if (Visible != newVisible)
			{
				FSLogger.InfoC("[%s1] Update Visible %s2 -> %s3",
					tileData.ProgramName + "(" + tileData.ChannelName + ")",
					Visible ? "T" : "F", newVisible ? "T" : "F");
				Visible = newVisible;
				return true;
			}
			return false;
		}

		private Boolean IsChannelExist()
		{
			switch (tileData.SourceType)
			{
				case SourceType.NONE:
					return false;

				case SourceType.TV:
					// While this file is absent, the TV tile counts as existing and stays visible.
					if (!global::System.IO.File.Exists("/run/tvs_ready"))
					{
						FSLogger.DebugC("tv-service not ready");
						return true;
					}

					if (String.IsNullOrEmpty(tileData.ActionData))
					{
						FSLogger.ErrorC("%s1 action data is null or empty", ID);
						return false;
					}
					// firstly, check in CoBA cache
					var tvService = Singleton<TVServiceManager>.GetInstance();
					var service = tvService.GetServiceData(tileData.ActionData);
					if (service != null)
					{
						FSLogger.DebugC("[ID:%s1 | ServiceID:%s2] is exist in current tvmode", ID, tileData.ActionData);
						return true;
					}

					if (tileData.IsTVPlus)
					{
						// secondly, check non-loaded channel
						// this happen when TVPlus background channel change
						using (var data = tvService.FindService(tileData.ActionData, false))
						{
							if (data != null)
							{
								FSLogger.DebugC("[ID:%s1 | ServiceID:%s2] is exist in full scanned service list",
									ID, tileData.ActionData);
								return true;
							}
						}
					}

					FSLogger.DebugC("[ID:%s1 | ServiceID:%s2] is not exist", ID, tileData.ActionData);
					return false;
				default:
					// Non-TV sources need a valid MBR index and a SourceInfo from SourceManager to
					// count as existing.
					if (tileData.MbrIndex == Const.NULL_MBR_INDEX)
					{
						FSLogger.ErrorC("MbrIndex is invalide. %s1", ID);
						return false;
					}

					String sourceID = LiveTVUtil.GetSourceIDForSourceManager(tileData.SourceType, tileData.MbrIndex);
					SourceManager.GetInstance().GetSourceInfo(sourceID, out SourceInfo sourceInfo);
					if (sourceInfo == null)
					{
						FSLogger.ErrorC("%s1 no source info. %s2", sourceID, ID);
						return false;
					}
					FSLogger.DebugC("%s1 is valid. %s2", sourceID, ID);
					return true;
			}
		}

		protected override void SendSelectKPI(PIGInfo info)
		{
			// The click KPI is sent on a worker task, and errors are only logged.
			var tbool = FSParallelThread.Task((o) =>
			{
				try
				{
					Singleton<ContentKPIManager>.GetInstance().SendClickContent(this, info);
				}
				catch (Exception e)
				{
					FSLogger.Error(e);
				}
				return null;
			});
		}

		protected override void MakePIGInfoForKPI(ref PIGInfo info)
		{
			// Fills the KPI info in this order: title, then channel, then action.
			SetTitle(ref info);
			SetChannelInfo(ref info);
			SetActionInfo(ref info);
		}
	}
}
