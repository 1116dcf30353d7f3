/*
 * Keeps the TV key cache in step with the platform. BuildCache turns installed operator profiles
 * into a TVKeyCacheData. OnTVKeyCacheUpdated seeds the stored live TV setting and posts a ready
 * flag that Notify passes to each listener still alive. Two subscribed platform signals request an
 * asynchronous rebuild, which leads back through BuildCache.
 */
using System;
using System.Collections.Generic;
using System.Net.WebSockets;
using Tizen.TV.Broadcast.TVService.Types;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Security.CA;
using System.ComponentModel.Design.Serialization;
using Tizen.Network.Connection;
using Tizen.TV.Application.Utility;

namespace Tizen.TV.Service.CoBA.Core.Manager
{
	public sealed partial class TVKeyManager: Singleton<TVKeyManager>
	{
		/// <summary>
		/// Every failure path returns a cache with no profiles and LiveTVEnable at its default
		/// true, and the finally block logs the result even after the early returns.
		/// </summary>
		TVKeyCacheData BuildCache()
		{
			using (new CheckTime("BuildCache"))
			{
				TVKeyCacheData cache = new TVKeyCacheData();
				try
				{
					// Retrieves a OperatorProfile interface used to handle operator profiles.
					OperatorProfile profile = API.GetOperatorProfile();
					if (profile == null)
					{
						FSLogger.ErrorC("GetOperatorProfile FAILED.");
						return cache;
					}

					if (!profile.GetInstalledOperatorProfiles(out List<OperatorProfile.OperatorProfileData> profiles) || profiles == null)
					{
						return cache;
					}
					FSLogger.ErrorC("GetInstalledOperatorProfiles profiles count %d1", profiles.Count);

					foreach (var item in profiles)
					{
						// Only slots numbered 10 and up become profiles: an entry with slotId 9 is
						// skipped, one with 10 is kept.
						if (item.slotId < 10) continue;
						var tmpProfile = new TVKeyProfileInfo();
						tmpProfile.uuid = item.m_uuid;
						tmpProfile.name = item.name;
						tmpProfile.tvMode = new TvMode(item.tvMode);
						tmpProfile.launcherPosition = item.launcher_position;
						tmpProfile.launcherLogoPath = item.launcher_logo_path;
						tmpProfile.sourceLogoPath = item.source_logo_path;
				
						int count = 0;
						Singleton<TVServiceManager>.GetInstance().GetServiceCountWithTVMode(item.tvMode, ref count);
						// A profile is enabled only when at least one service exists for its TV
						// mode; a count of 0 keeps it listed but disabled.
						if (count <= 0)
						{
							FSLogger.ErrorC("%s1 has no channels", item.name);
							tmpProfile.enabled = false;
						}
						else
						{
							tmpProfile.enabled = true;
						}
						FSLogger.ErrorC("Add Profile (name:%s1, uuid:%s2, enabled:%s3)", tmpProfile.name, tmpProfile.uuid, (tmpProfile.enabled?"T":"F"));
						cache.profiles.Add(tmpProfile);
					}
					// The stored setting is read only when some profile was added; a stored value
					// other than show or hide, or none at all, leaves LiveTVEnable at true.
					if (cache.profiles.Count > 0)
					{
						string tile = Singleton<Vdb>.GetInstance().DataCustomKey(LIVETV_ENABLE)?.ToString();
						FSLogger.DebugC("LiveTVEnable state: %s1", tile);
						if (tile == "show") cache.LiveTVEnable = true;
						else if (tile == "hide") cache.LiveTVEnable = false;
					}
				}
				catch (DllNotFoundException e)
				{
					FSLogger.InfoC("TVKey is NOT Supported. %s1", e.Message);
					// A missing native library means the feature is absent, so profiles gathered
					// before the throw are dropped.
					cache.profiles.Clear();
				}
				catch (Exception e)
				{
					FSLogger.ErrorC("Can't build cache %s1", e.Message);
					FSLogger.Error(e);
					cache.profiles.Clear();
				}
				finally
				{
					cache.Print("BuildCache");
				}
				return cache;
			}
		}

		private void OnTVKeyCacheUpdated(TVKeyCacheData data)
		{
			data.Print("OnTVKeyCacheUpdated");

			// On the first update the store has no live TV value yet, so the cache's value is
			// written; later updates leave the stored choice alone.
			if (Singleton<Vdb>.GetInstance().DataCustomKey(LIVETV_ENABLE) == null) // First time
			{
				Singleton<Vdb>.GetInstance().SetCustomKey(LIVETV_ENABLE, data.LiveTVEnable ? "show" : "hide");
			}

			// Ready is true if any profile is enabled, the same test IsinstalledOperatorExist
			// uses; with no profiles it stays false.
			bool tvkeyReady = false;
			foreach(var profile in data.profiles)
			{
				tvkeyReady |= profile.enabled;
			}
			FSEventManager.Send(Notify, new FSEventManager.Object(tvkeyReady), FSEventManager.Priority.Normal);
		}

		private void Notify(FSEventManager.Object obj)
		{
			var callback = (bool) obj.userdata;
			List<ITVKeyStatusListener> tmp = new List<ITVKeyStatusListener>();
			// Live listeners are copied under the lock and called afterwards, so a callback that
			// registers or unregisters does not change listNotify while it is being walked.
			lock(this.listNotify)
			{
				foreach(var item in this.listNotify)
				{
					item.TryGetTarget(out ITVKeyStatusListener listener);
					if (listener != null)
					{
						tmp.Add(listener);
					}
				}
			}

			using (new CheckTime("Notifying TVKeyStatusChanged"))
			{
				foreach(var item in tmp)
				{
					item.OnTVKeyStatusChanged(callback);
				}
			}
		}

		private void RegisterTVKeyStatusEvent(object obj)
		{
			using (new CheckTime("RegisterTVKeyStatusEvent"))
			{
				try
				{
					// Runs as the job the constructor registers; if no subscriber is obtained, no
					// signal will ever trigger a rebuild.
					this.tvkeySignalSubscriber = API.GetSignalSubscriber(OnTVKeySignalCallback);
					if (tvkeySignalSubscriber == null)
					{
						FSLogger.ErrorC("GetSignalSubscriber FAILED.");
						return;
					}
					// Subscribes to a signal
					tvkeySignalSubscriber.Subscribe(SignalSubscriber.SignalType.TVKeyOperatorCallback, IntPtr.Zero, Profile.First, 0);
					tvkeySignalSubscriber.Subscribe(SignalSubscriber.SignalType.TVKeyTICBuildCompleteCallback, IntPtr.Zero, Profile.First, 0);
				}
				catch (DllNotFoundException e)
				{
					FSLogger.InfoC("TVKey is NOT Supported. %s1", e.Message);
				}
				catch (Exception e)
				{
					FSLogger.ErrorC("Can't subscribe event %s1", e.Message);
				}
			}
		}

		private int OnTVKeySignalCallback(SignalSubscriber.SignalType signal_type, Profile profile, UInt16 screenId, SignalData signal_data, IntPtr user_data)
		{
			FSLogger.ErrorC("%s1, %s2, %d1", FSLogger.GetEnumName(signal_type), FSLogger.GetEnumName(profile), screenId);
			using (new CheckTime($"TVKeySignalCallback [{signal_type}]", "OnTVKeySignalCallback"))
			{
				// Each subscribed signal only requests an asynchronous rebuild; the callback
				// returns 0 in every case.
				this.cache?.UpdateCacheAsync();
			}
			return 0;
		}
	}
}
