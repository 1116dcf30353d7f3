/*
 * Defines the cached TV key data and the queries over it. TVKeyCacheData holds the profiles and
 * the live TV tile flag. Each query reads cache.Data() and answers false when there is no data.
 * The constructor ties the JSON file cache to BuildCache and OnTVKeyCacheUpdated and registers the
 * signal subscription as a lazy job. Listeners are held by weak reference, so registering one does
 * not keep it alive.
 */
using System;
using System.Collections.Generic;
using System.Net.WebSockets;
using Tizen.TV.Broadcast.TVService.Types;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Security.CA;
using System.ComponentModel.Design.Serialization;

namespace Tizen.TV.Service.CoBA.Core.Manager
{
public sealed partial class TVKeyManager : Singleton<TVKeyManager>
{

	const int ONE_BYTE = 8;
	const string CACHE_FILENAME = ".tvkeyCache";
	const string LIVETV_ENABLE = "livetv_enable";

	public class TVKeyOperatorInfo
	{
		public bool enabled {get; set;} = false;
		public string name {get; set;} = null;
		public string guideLogoPath {get; set;} = null;
		public string sourceLogoPath {get; set;} = null;
		public bool installedOperatorExist {get; set;} = false;

		public TVKeyOperatorInfo() {}
		public TVKeyOperatorInfo(TVKeyOperatorInfo other)
		{
			this.enabled = other.enabled;
			this.name = other.name;
			this.guideLogoPath = other.guideLogoPath;
			this.sourceLogoPath = other.sourceLogoPath;
			this.installedOperatorExist = other.installedOperatorExist;
		}
		public void Print()
		{
			FSLogger.InfoC("------------ TVKey Operator : %s1", this.name);
			FSLogger.InfoC(" Operator Enabled: %s1", this.enabled?"T":"F");
			FSLogger.InfoC(" Operator Launcher Icon: %s1", this.guideLogoPath);
			FSLogger.InfoC(" Operator Source Icon: %s1", this.sourceLogoPath);
			FSLogger.InfoC(" Operator Installed: %s1", this.installedOperatorExist?"T":"F");
		}
	}

	public enum TVKeyApp {
		Home,
		Guide,
		ChannelList,
	}

	public class TVKeyProfileInfo {
		public bool enabled {get; set;} = false;
		public string   uuid {get; set;} = null;
		public string   name {get; set;} = null;
		public TvMode tvMode {get; set;} = null;
		public int launcherPosition {get; set;} = -1;
		public string launcherLogoPath {get; set;} = null;
		public string sourceLogoPath {get; set;} = null;

		public TVKeyProfileInfo(){}
		/// <summary>
		/// A null source leaves every default in place; tvMode is copied into a new TvMode rather
		/// than shared.
		/// </summary>
		public TVKeyProfileInfo(TVKeyProfileInfo other)
		{
			if (other != null)
			{
				this.enabled = other.enabled;
				this.uuid = other.uuid;
				this.name = other.name;
				this.tvMode = new TvMode(other.tvMode);
				this.launcherPosition = other.launcherPosition;
				this.launcherLogoPath = other.launcherLogoPath;
				this.sourceLogoPath = other.sourceLogoPath;
			}
		}
		public void Print()
		{
			FSLogger.InfoC("------------ TVKey Profile Data ------------");
			FSLogger.InfoC(" ID: %s1", this.uuid);
			FSLogger.InfoC(" Profile Name: %s1", this.name);
			FSLogger.InfoC(" Profile Enabled: %s1", this.enabled?"T":"F");
			FSLogger.InfoC(" Profile Antenna Mode: %s1", FSLogger.GetEnumName(this.tvMode?.antennaMode));
			FSLogger.InfoC(" Profile Service Mode: %s1", FSLogger.GetEnumName(this.tvMode?.serviceMode));
			FSLogger.InfoC(" Profile Position: %d1", this.launcherPosition);
			FSLogger.InfoC(" Profile Launcher Logo: %s1", this.launcherLogoPath);
			FSLogger.InfoC(" Profile Source Logo: %s1", this.sourceLogoPath);
		}
	}

	public class TVKeyCacheData {
		public bool LiveTVEnable {get; set;} = true;
		public List<TVKeyProfileInfo> profiles {get; set;} = new List<TVKeyProfileInfo>();
		public TVKeyOperatorInfo opInfo {get; set;} = new TVKeyOperatorInfo();
		public Dictionary<OperatorApplications.OperatorAppType, string> opAppURL {get; set;} = new Dictionary<OperatorApplications.OperatorAppType, string>();

		public TVKeyCacheData() {}
		/// <summary>
		/// Copies LiveTVEnable and deep-copies each profile; opInfo and opAppURL are not copied and
		/// start as new empty objects.
		/// </summary>
		public TVKeyCacheData(TVKeyCacheData other)
		{
			this.LiveTVEnable = other.LiveTVEnable;
			foreach (var profile in other.profiles)
			{
				this.profiles.Add(new TVKeyProfileInfo(profile));
			}
		}
		public void Print(string message="")
		{
			FSLogger.InfoC("------------ TVKey Information (%s1) ------------", message);
			FSLogger.InfoC(" LiveTV Tile Enabled: %s1", this.LiveTVEnable?"T":"F");
			FSLogger.InfoC(" Profiles Count: %d1", this.profiles.Count);
			foreach(var profile in this.profiles)
			{
				profile.Print();
			}
			FSLogger.InfoC("-------------------------------------------------------");
		}
	}

	/// <summary>
	/// Reports the first profile only, enabled or not; the out values stay null when the cache is
	/// missing or empty.
	/// </summary>
	public bool GetTVKeyOperatorInfo(out string name, out string guideLogoPath, out string sourceLogoPath)
	{
		name = null;
		guideLogoPath = null;
		sourceLogoPath = null;
		TVKeyCacheData tvkeyCache = cache.Data();
		if (tvkeyCache == null)
		{
			FSLogger.DebugC("TVKeyCacheData = null");
			return false;
		}
		if (tvkeyCache.profiles.Count <= 0)
		{
			FSLogger.DebugC("profiles is 0");
			return false;
		}
		name = tvkeyCache.profiles[0].name;
		guideLogoPath = tvkeyCache.profiles[0].launcherLogoPath;
		sourceLogoPath = tvkeyCache.profiles[0].sourceLogoPath;
		FSLogger.DebugC("GetTVKeyOperatorInfo = %s1, %s2, %s3", tvkeyCache.profiles[0].enabled?"T":"F", tvkeyCache.profiles[0].launcherLogoPath, tvkeyCache.profiles[0].sourceLogoPath);
		return true;
	}

	/// <summary>
	/// The answer comes from the profiles' enabled flags, not from opInfo.
	/// </summary>
	public bool IsinstalledOperatorExist()
	{
		TVKeyCacheData tvkeyCache = cache.Data();
		if (tvkeyCache == null)
		{
			FSLogger.DebugC("TVKeyCacheData is null");
			return false;
		}
		foreach(var profile in tvkeyCache.profiles)
		{
			if (profile.enabled)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Returns a copy of the first profile whose uuid matches by ordinal string comparison, so
	/// callers cannot alter the cached entry; a null uuid matches only a profile whose uuid is
	/// null.
	/// </summary>
	public bool GetTVKeyProfileData(string uuid, out TVKeyProfileInfo profile)
	{
		profile = null;
		TVKeyCacheData tvkeyCache = cache.Data();
		if (tvkeyCache == null || tvkeyCache.profiles.Count == 0)
		{
			FSLogger.DebugC("No profile data");
			return false;
		}
		foreach(var item in tvkeyCache.profiles)
		{
			if (item.uuid == uuid)
			{
				profile = new TVKeyProfileInfo(item);
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Hands out a deep copy of the profiles and LiveTVEnable, so changes the caller makes do not
	/// reach the cache.
	/// </summary>
	public bool GetTVKeyProfiles(out TVKeyCacheData tvkeyCache)
	{
		tvkeyCache = null;
		TVKeyCacheData tmp = cache.Data();
		if (tmp == null || tmp.profiles.Count == 0)
		{
			FSLogger.DebugC("No profile data");
			return false;
		}
		tvkeyCache = new TVKeyCacheData(tmp);
		tvkeyCache.Print("GetTVKeyProfiles");
		return true;
	}

	public bool CheckTVKeyAppSupport(TVKeyApp app)
	{
		return false;
	}

	public void LaunchTVKeyApplication(TVKeyApp app)
	{
	}

	/// <summary>
	/// The registry holds the listener weakly, and Notify skips a listener that has been collected.
	/// Registering the same handler twice adds two entries, so it is then notified twice.
	/// </summary>
	public void RegisterEventHandler(ITVKeyStatusListener handler)
	{
		lock(this.listNotify)
		{
			this.listNotify.Add(new WeakReference<ITVKeyStatusListener>(handler));
			FSLogger.DebugC("RegisterEventHandler %s1 Total : %d1", handler?.ToString(), this.listNotify.Count);
		}
	}

	public void UnregisterEventHandler(ITVKeyStatusListener handler)
	{
		lock(this.listNotify)
		{
			// Removes every entry for this handler, then prunes entries whose target is gone.
			this.listNotify.RemoveAll(item => item.Get() == handler);
			this.listNotify.RemoveAll(item => item.Get() == null);
			FSLogger.DebugC("UnregisterEventHandler %s1 Total : %d1", handler?.ToString(), this.listNotify.Count);
		}
	}

	public bool IsTVKeyTvMode(TvMode tvMode)
	{
		TVKeyCacheData tvkeyCache = cache.Data();
		if (tvkeyCache == null || tvkeyCache.profiles.Count == 0)
		{
			FSLogger.DebugC("No profile data");
			return false;
		}
		foreach(var profile in tvkeyCache.profiles)
		{
			// Matching uses TvMode's == operator, and the first match wins.
			if (profile.tvMode == tvMode)
			{
				FSLogger.InfoC("%s1,%s2 is tvkey tvmode (profile id: %s3)", FSLogger.GetEnumName(tvMode.antennaMode), FSLogger.GetEnumName(tvMode.serviceMode), profile.uuid);
				return true;
			}
		}
		return false;
	}

	public void SetTVKeyOption(string key, string value)
	{
		// Only the live TV key with show or hide is accepted, and anything else is ignored. After
		// storing, a rebuild is requested so BuildCache reads the new value.
		if (key == LIVETV_ENABLE && (value == "show" || value == "hide"))
		{
			Singleton<Vdb>.GetInstance().SetCustomKey(key, value);
			this.cache?.UpdateCacheAsync();
		}
	}

	internal bool CheckTVKeyChannelList(TvMode tvMode)
	{
		if (tvMode == null)
		{
			FSLogger.ErrorC("tvMode is null");
			return false;
		}

		// ATSC full channel, ISDB full channel
		switch (tvMode.serviceMode)
		{
		case ServiceMode.AtscFullChannel:
		case ServiceMode.AtscCableFullChannel:
		case ServiceMode.IsdbFullChannel:
		case ServiceMode.IsdbCableFullChannel:
			return true;
		}

		return this.IsTVKeyTvMode(tvMode);
	}

	/// <summary>
	/// Every query reads cache, and signals and SetTVKeyOption rebuild it; access to listNotify is
	/// guarded by locking on the list itself.
	/// </summary>
	JsonFileCache<TVKeyCacheData> cache = null;
	List<WeakReference<ITVKeyStatusListener>> listNotify = new List<WeakReference<ITVKeyStatusListener>>();
	SignalSubscriber tvkeySignalSubscriber = null;

	private TVKeyManager()
	{
		// The cache is tied to the file named by CACHE_FILENAME, with BuildCache as its builder
		// and OnTVKeyCacheUpdated as its update callback.
		cache = new JsonFileCache<TVKeyCacheData>(CACHE_FILENAME, BuildCache, OnTVKeyCacheUpdated);
		// Signal subscription runs as a job registered with FSLazyThread, not inside the
		// constructor.
		FSLazyThread.RegisterJob(RegisterTVKeyStatusEvent, "TVKeyManager.ctor", null);
		if (Singleton<ServiceManager>.GetInstance().IsServiceReady("no_delete_on_smarthub_reset"))
		{
			// The request table passes two file names that begin with CACHE_FILENAME, keyed "0"
			// and "1".
			var requestTable = new Dictionary<string, string>
			{
				["0"] = ".tvkeyCache.1",
				["1"] = ".tvkeyCache.2"
			};

			Singleton<ServiceManager>.GetInstance().InvokeService("no_delete_on_smarthub_reset", requestTable);
		}
	}
	/// <summary>
	/// Once cache is null, the null-conditional calls in OnTVKeySignalCallback and SetTVKeyOption
	/// skip the rebuild.
	/// </summary>
	~TVKeyManager() { this.cache = null; tvkeySignalSubscriber = null;}
}

}
