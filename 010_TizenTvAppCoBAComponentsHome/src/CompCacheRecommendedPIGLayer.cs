/*
 * Keeps the child tile list of a recommended PIG layer current. GetItems hands out the live tile
 * IDs computed by a RecommendedData, and listeners for service-list changes, system-time signals,
 * preview updates and rating changes ask the owning CompPIGLayer to rebuild or refresh its
 * children. The constructor subscribes to service-list and time events. Run adds the preview,
 * install-type config and rating listeners and creates the lock timer, and Dispose removes all of
 * them. An install-type change is only recorded in OnChange and is applied on the next preview
 * update through OnUpdate.
 */
namespace Tizen.Tv.App.CoBA.Components.Home
{
	using global::System;
	using Tizen.TV.Broadcast.TVService.Types;
	using Tizen.TV.Service.CoBA.BPI;
	using Tizen.TV.Service.CoBA.Common;
	using Tizen.TV.Service.CoBA.Core;
	using Tizen.TV.Service.CoBA.Core.Manager;

	/// <summary>
	/// Cache for Recommended PIG component
	/// </summary>
	public class CompCacheRecommendedPIGLayer : ComponentCache, IServiceListChangedListener, ITvsSignalListener, IContentStatusListener, IConfigStrListener
	{
		private CompPIGLayer pigComponent;
		private string sectionID = "";
		private RecommendedData recData = null;
		/// <summary>
		/// When true, the time signal is held through the no-delayed subscription. The next time
		/// signal moves it to a normal subscription, and UnRegisterEvent uses this flag to pick the
		/// matching unsubscribe call.
		/// </summary>
		private bool noDelayed = false;
		private bool timeupdateRegistered = false;
		/// <summary>
		/// Stays empty unless Run found a "d/dhcategory" parent; Dispose uses that to decide
		/// whether the preview and config listeners must be removed.
		/// </summary>
		private string parentPreviewID = "";
		private string ipControlType = "";
		/// <summary>
		/// Set by OnChange and consumed and cleared by the next OnUpdate for the parent preview.
		/// </summary>
		private bool ipControlChanged = false;
		private string countryCode = "";
		private LockUpdateTiemr lockUpdateTimer = null;
		/// <summary>
		/// Held in a field so the same delegate instance that was registered can be passed to
		/// UnregisterRatingChanged.
		/// </summary>
		private RatingLockInfo.RatingSettingChanged delegatedRatingSettingChanged;
		public CompCacheRecommendedPIGLayer(Component component, string sectionID, RecommendedData recData) : base(component)
		{
			this.sectionID = sectionID;
			this.recData = recData;
			// The component is expected to be a CompPIGLayer: the as-cast yields null otherwise,
			// and the handlers below dereference pigComponent.
			this.pigComponent = component as CompPIGLayer;

			// Add service list_changed event handler.
			RegisterEvent();
		}

		~CompCacheRecommendedPIGLayer()
		{
		}

		public void Run()
		{
			// Only children of a "d/dhcategory" parent follow preview updates; the
			// null-conditional skips this block when there is no parent.
			if ((pigComponent.Parent)?.ClassID == "d/dhcategory")
			{
				// RecommendedDB change using previewManager event listener.			
				FSLogger.DebugC($"Register preview db changed evnet. Parent {pigComponent.Parent.ID}");
				parentPreviewID = pigComponent.Parent.InstanceID;
				PreviewManager.GetInstance().RegisterContentStatusListener(this, parentPreviewID);
				// For update view after ip change
				FSConfigAdapter.GetInstance().RegisterConfigStrChanged(FSConfigAdapter.StrKey.SERVICE_INSTALL_TYPE, this);
				// The current value is read after registering so that OnChange has a baseline to
				// compare against.
				FSConfigAdapter.GetInstance().GetConfigStr(FSConfigAdapter.StrKey.SERVICE_INSTALL_TYPE, out string ipControl);
				ipControlType = ipControl;
			}
			RegisterEventForLock();
			// The timer is created after the rating listener is registered. A rating change that
			// arrives first finds lockUpdateTimer null, and UpdateChildLock skips it.
			lockUpdateTimer = new LockUpdateTiemr(OnUpdateChildLock);
		}

		public void Dispose()
		{
			FSLogger.DebugC($"sectionID: {sectionID}, parentPreviewID: {parentPreviewID}");
			if (!string.IsNullOrEmpty(parentPreviewID))
			{
				FSConfigAdapter.GetInstance().UnregisterConfigStrChanged(FSConfigAdapter.StrKey.SERVICE_INSTALL_TYPE, this);
				PreviewManager.GetInstance().UnregisterContentStatusListener(this, parentPreviewID);
			}
			UnregisterEventForLock();
			lockUpdateTimer?.Destroy();
			lockUpdateTimer = null;
			UnRegisterEvent();
			recData = null;
		}

		/// <summary>
		/// Always returns true. items is null when there is no recData or when no tile is live,
		/// because GetComponentIDList returns null for an empty result.
		/// </summary>
		public override bool GetItems(out string[] items)
		{
			if (this.recData == null)
			{
				FSLogger.DebugC("recData is null");
				items = null;
				return true;
			}
			items = recData.GetComponentIDList();
			return true;
		}

		public void OnUpdateChildLock()
		{
			// The lock refresh is queued at low priority on the event manager and not run on the
			// caller's thread.
			FSEventManager.Send(pigComponent.OnUpdateTileForLock, new FSEventManager.Object(null), FSEventManager.Priority.Low);
		}

		public void OnUpdate(string id)
		{
			// Updates for other preview IDs are ignored.
			if (id == parentPreviewID)
			{
				// The new install type goes to the reload only when OnChange flagged a real
				// switch. The flag is then cleared, so later updates pass null.
				FSLogger.DebugC($"{id} is updated");
				// Force update
				pigComponent.UpdateChildListAndReloadChild(FSEventManager.Priority.Low,
					ipControlChanged == true ? ipControlType : null);
				ipControlChanged = false;
			}
		}

		public void OnServiceListChanged(ServiceListChangedEventArgs eventArgs)
		{
			// The reload runs at Normal priority, while time and preview triggers use Low.
			FSLogger.InfoC($"[{m_component.ID}] ServiceCount: {eventArgs.TotalServiceData}");
			// EITInfo update inspection is postponed. Because NextTime is returned as 0 during EITInfo update.
			pigComponent.UpdateChildListAndReloadChild(FSEventManager.Priority.Normal);
		}

		public void OnTvsSignalReceived(SignalType signal)
		{
			if (signal == SignalType.SignalSystemTimeUpdated)
			{
				FSLogger.InfoC($"[{pigComponent.ID}] SignalSystemTimeUpdated:: noDelayed {(noDelayed ? "T" : "F")}");
				// Current UTC time update!! 
				pigComponent.UpdateChildListAndReloadChild(FSEventManager.Priority.Low);
				// After the first time signal in no-delayed mode, the subscription is swapped for
				// a normal one.
				if (noDelayed)
				{
					noDelayed = false;
					Singleton<TVSSignalSubscriber>.GetInstance().UnsubscribeForNoDelayedNotification(SignalType.SignalSystemTimeUpdated, this);
					Singleton<TVSSignalSubscriber>.GetInstance().Subscribe(SignalType.SignalSystemTimeUpdated, this);
				}
			}
		}

		public void OnChange(FSConfigAdapter.StrKey key, string changedValue)
		{
			switch (key)
			{
				case FSConfigAdapter.StrKey.SERVICE_INSTALL_TYPE:
					if (changedValue != this.ipControlType)
					{
						FSLogger.DebugC($"{ipControlType} -> {changedValue}");
						// For example, "1" to "2" sets the flag. "0" to "2" and "2" to "0" leave
						// it false, so the next OnUpdate passes null.
						this.ipControlChanged = changedValue != "0" && ipControlType != "0" && changedValue != ipControlType;
						this.ipControlType = changedValue;
					}
					break;
				default:
					break;
			}
		}

		/// <summary>
		/// Register service list changed event
		/// </summary>
		private void RegisterEvent()
		{			
			// Paired with UnsetRecordingExceptionCase in UnRegisterEvent.
			Singleton<PvrManager>.GetInstance().SetRecordingExceptionCase();
			Singleton<TVServiceManager>.GetInstance().RegisterServiceListChangedHandler(this);
			Singleton<TVSSignalSubscriber>.GetInstance().Subscribe(SignalType.SignalSystemTimeUpdated, this);
		}

		/// <summary>
		/// Unregister service listchanged event
		/// </summary>
		private void UnRegisterEvent()
		{
			Singleton<PvrManager>.GetInstance().UnsetRecordingExceptionCase();
			Singleton<TVServiceManager>.GetInstance().UnregisterServiceListChangedHandler(this);
			if (noDelayed)
			{
				Singleton<TVSSignalSubscriber>.GetInstance().UnsubscribeForNoDelayedNotification(SignalType.SignalSystemTimeUpdated, this);
			}
			else
			{
				Singleton<TVSSignalSubscriber>.GetInstance().Unsubscribe(SignalType.SignalSystemTimeUpdated, this);
			}
		}

		/// <summary>
		/// Stops and then starts the timer so that each rating change restarts it. A failure is
		/// only logged.
		/// </summary>
		private void UpdateChildLock()
		{
			try
			{
				if (lockUpdateTimer != null)
				{
					lockUpdateTimer.StopTimer();
					lockUpdateTimer.StartTimer();
				}
			}
			catch (Exception e)
			{
				FSLogger.InfoC($"Fail to start lockUpdateTimer {e.Message}");
			}
		}

		private void RegisterEventForLock()
		{
			delegatedRatingSettingChanged = OnRatingSettingChanged;

			Singleton<RatingLockInfo>.GetInstance().RegisterRatingChanged(delegatedRatingSettingChanged);
		}

		private void UnregisterEventForLock()
		{
			Singleton<RatingLockInfo>.GetInstance().UnregisterRatingChanged(delegatedRatingSettingChanged);
			delegatedRatingSettingChanged = null;
		}

		public void OnRatingSettingChanged()
		{
			FSLogger.ErrorC($"{pigComponent?.ID}");
			UpdateChildLock();
		}
	}
}
