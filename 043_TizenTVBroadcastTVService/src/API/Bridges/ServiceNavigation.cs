/*
 * Forwards TV mode and service navigation requests to a remote interface and copies the answers
 * back into caller objects. Each public method follows the same order. It creates a
 * MarshalHelperProxy, pushes an out slot for the Int32 result, then the profile and sub id, then
 * its own arguments. It then calls Run with the connection, the interface name, a method name
 * string and a FunctionCode value, and finally calls Destroy. A false result from Run makes the
 * method return -1. Otherwise it returns whatever the call left in the result slot, and out values
 * are copied to the caller only on that path.
 */
using System;
using System.Collections.Generic;

using Tizen.TV.Broadcast.TVService.Core;
using Tizen.TV.Broadcast.TVService.Types;
using Tizen.TV.Broadcast.TVService.API.Interface;

namespace Tizen.TV.Broadcast.TVService.API.Bridges
{
	// IServiceNavigation Interface
	internal class ServiceNavigation : TVSDisposable, IServiceNavigation
	{
		/// <summary>
		/// Set once in the constructor and passed to every Run call; no method here checks it for
		/// null.
		/// </summary>
		private TVServiceAPIConnection tvsConnection = null;
		/// <summary>
		/// Sent with every Run call and first passed to WaitForCreateInterface, so every request
		/// targets the interface the constructor waited for.
		/// </summary>
		private string interfaceName = "com.quavilor.IServiceNavigation";
		/// <summary>
		/// Carries the profile and sub id that _AddInterfaceProfiling pushes into each request;
		/// GetTvMode also uses it as the lookup key for the cache.
		/// </summary>
		private TVSHandle tvsHandle = new TVSHandle();

		/// <summary>
		/// The numeric value of each member is sent as the function code, and members without an
		/// initializer count up from SetService = 0. For example SetQuietService is 1 and
		/// GetTVMode2 is 4. Inserting or reordering a member shifts the code of every member after
		/// it.
		/// </summary>
		internal enum FunctionCode
		{
			SetService = 0,           // Basic Set Service
			SetQuietService,
			TuneAlone,
			TuneForFeedingSI,
			GetTVMode2,
			SetTVMode,
			SetTVModeInfo,
			ResetCurrentTVModeInfo,
			ResetCurrentServiceInfo,
			ResetPreviousServiceInfo,
			ResetServiceInfo,
			GetCurrentServiceInfo,
			SetPreviousServiceInfo,
			GetPreviousServiceInfo,
			CheckService,
			SetServiceWithoutChangingServiceInfo,
			SetServiceWithoutChangingPreviousServiceInfo,
			GetNextService2,
			GetPreviousService3,
			GetOptimumService,
			GetDefaultServiceInfo,
			SetServiceNonDestructive,
			SetDTVMode,
			SetVideoPID,
			SetAudioPID,
			StartSatelliteSetting,
			StopSatelliteSetting,
			GetDynamicSIState,
			SetDynamicSIState,
			SetQuietServiceNonDestructive,
			GetStartService,
			GetServiceList,           // Get Service List
			GetQuietServiceInfo,
			GetServiceCount,          // Get Service Count
			SetCurrentServiceInfo,

			/// <summary>
			/// The blank lines around this member do not affect numbering; it simply follows
			/// SetCurrentServiceInfo.
			/// </summary>
			NonDestructiveTuneAllowed,

			GetCurrentServiceInfo2,
			TuneBarkerChannel,
			SetNextService,
			SetPreviousService,
			SetOptimumService,
			SetNextService2,
			SetPreviousService3,
			SetOptimumService2,
			GetAvailableTVModes,
			GetLatestTVPlusService,
			SetDynamicLinkageService,
			GetLatestTVPlusService2,
			SetLatestTVPlusService,
			GetLatestRFService,
			SetServiceBG,
			GetDRMErrorCode,
			NotifyTVPlusTuneCompleted,
			ResetLatestTVPlusService,
			SetTVMode2,
			SetServiceWithoutChangingServiceInfo2,
			SetServiceWithoutChangingPreviousServiceInfo2,
		}

		/// <summary>
		/// Blocks in WaitForCreateInterface until the interface is available, so a constructed
		/// object can issue calls at once. The handle fields are filled first, before any request
		/// can use them.
		/// </summary>
		internal ServiceNavigation(TVServiceAPIConnection pTVSConnection, Profile profileId, ushort subId)
		{
			tvsHandle.profileId = profileId;
			tvsHandle.subId = subId;

			tvsConnection = pTVSConnection;
			tvsConnection.WaitForCreateInterface(interfaceName);
			Logger.Verbose("ServiceNavigation -> interface ready");
		}

		/// <summary>
		/// Called right after the result slot is pushed in every method, so the profile and sub id
		/// always take the same place in each request. The ushort sub id is widened to Int32 before
		/// it is pushed.
		/// </summary>
		private void _AddInterfaceProfiling(MarshalHelperProxy helper)
		{
			helper.PushIn(tvsHandle.profileId);
			helper.PushIn((Int32)tvsHandle.subId);

			return;
		}

		/// <summary>
		/// Tries the cache first. On a hit it returns 1 at once and sends no request, and the log
		/// reads the mode from tvMode. On a miss it asks the remote side using GetTVMode2.
		/// </summary>
		public unsafe int GetTvMode(TvMode tvMode)
		{
			if (IPCCacheUtil.Instance().GetData<TvMode>(tvsHandle, tvMode) == true) {
				Logger.Info("IPCCacheUtil returned: tvMode=(" + tvMode.antennaMode + "," + tvMode.serviceMode + ")");
				return 1;
			}

			MarshalHelperProxy helper = new MarshalHelperProxy();
			Int32 rtn = -1;

			helper.PushOut(new ValueWrapper(&rtn, rtn.GetType()));
			_AddInterfaceProfiling(helper);

			// These defaults, Air and ATSC, only give the out slots a starting value. tvMode is
			// overwritten only when Run succeeds, so on failure the caller's object keeps its old
			// fields.
			AntennaMode outAntennaMode = AntennaMode.Air;
			ServiceMode outServiceMode = ServiceMode.ATSC;

			helper.PushOut(new ValueWrapper(&outAntennaMode, outAntennaMode.GetType()));
			helper.PushOut(new ValueWrapper(&outServiceMode, outServiceMode.GetType()));

			if (!helper.Run(tvsConnection, interfaceName, "GetTvMode", (int)FunctionCode.GetTVMode2, false)) {
				Logger.Error("Fail: Run() rtn=" + rtn);
				rtn = -1;
			} else {
				tvMode.antennaMode = outAntennaMode;
				tvMode.serviceMode = outServiceMode;
				Logger.Info("Run() returned: tvMode=("+tvMode.antennaMode+","+tvMode.serviceMode+"), rtn="+rtn);
			}

			helper.Destroy();

			return rtn;
		}

		/// <summary>
		/// Pushes both parts of the mode and then the app id as a UTF-8 string. When the caller
		/// omits appID, the literal default string is sent.
		/// </summary>
		public unsafe int SetTvMode(TvMode tvMode, string appID = "NoAppId")
		{
			// spec:  int SetTvMode(TvMode tvMode, string appID = "NoAppId");
			Int32 rtn = -1;
			MarshalHelperProxy helper = new MarshalHelperProxy();

			helper.PushOut(new ValueWrapper(&rtn, rtn.GetType()));
			_AddInterfaceProfiling(helper);
			helper.PushIn(tvMode.antennaMode);
			helper.PushIn(tvMode.serviceMode);

			// Both branches push one MarshalableStringUTF8; the first uses the literal default and
			// the second uses the caller's value.
			if (appID == "NoAppId") {
				MarshalableStringUTF8 str = new MarshalableStringUTF8("NoAppId");
				helper.PushIn(str);
			} else {
				MarshalableStringUTF8 str = new MarshalableStringUTF8(appID);
				helper.PushIn(str);
			}

			if (!helper.Run(tvsConnection, interfaceName, "SetTvMode", (int)FunctionCode.SetTVMode, false)) {
				Logger.Error("Fail: Run(tvMode=("+tvMode.antennaMode+","+tvMode.serviceMode+"), appId="+appID+") rtn="+rtn);
				rtn = -1;
			} else {
				Logger.Info("Run(tvMode=("+tvMode.antennaMode+","+tvMode.serviceMode+"), appId="+appID+") rtn="+rtn);
			}

			helper.Destroy();

			return rtn;
		}

		/// <summary>
		/// Same as the two-argument overload, but it also pushes the service id after the mode and
		/// uses the SetTVMode2 function code. The app id is pushed exactly as given.
		/// </summary>
		public unsafe int SetTvMode(TvMode tvMode, ulong serviceId, string appID)
		{
			// spec:  int SetTvMode(TvMode tvMode, ulong serviceId, string appID);
			Int32 rtn = -1;
			MarshalHelperProxy helper = new MarshalHelperProxy();

			helper.PushOut(new ValueWrapper(&rtn, rtn.GetType()));
			_AddInterfaceProfiling(helper);
			helper.PushIn(tvMode.antennaMode);
			helper.PushIn(tvMode.serviceMode);
			helper.PushIn(serviceId);

			MarshalableStringUTF8 str = new MarshalableStringUTF8(appID);
			helper.PushIn(str);

			if (!helper.Run(tvsConnection, interfaceName, "SetTVMode", (int)FunctionCode.SetTVMode2, false)) {
				Logger.Error("Fail: Run(tvMode=("+tvMode.antennaMode+","+tvMode.serviceMode+"), serviceId="+serviceId+", appId="+appID+") rtn="+rtn);
				rtn = -1;
			} else {
				Logger.Info("Run(tvMode=("+tvMode.antennaMode+","+tvMode.serviceMode+"), serviceId="+serviceId+", appId="+appID+") rtn="+rtn);
			}

			helper.Destroy();

			return rtn;
		}


		/// <summary>
		/// Pushes the mode parts and the cacheOnly flag in that order. The method has no out values
		/// other than the result code.
		/// </summary>
		public unsafe int SetTvModeInfo(TvMode tvMode, bool cacheOnly)
		{
			Int32 rtn = -1;
			MarshalHelperProxy helper = new MarshalHelperProxy();

			helper.PushOut(new ValueWrapper(&rtn, rtn.GetType()));
			_AddInterfaceProfiling(helper);
			helper.PushIn(tvMode.antennaMode);
			helper.PushIn(tvMode.serviceMode);
			helper.PushIn(cacheOnly);
			if (!helper.Run(tvsConnection, interfaceName, "SetTvModeInfo", (int)FunctionCode.SetTVModeInfo, false)) {
				Logger.Error("Fail: Run(tvMode=(" + tvMode.antennaMode + "," + tvMode.serviceMode + "), cacheOnly=" + cacheOnly + ") rtn=" + rtn);
				rtn = -1;
			} else {
				Logger.Info("Run(tvMode=(" + tvMode.antennaMode + "," + tvMode.serviceMode + "), cacheOnly=" + cacheOnly + ") returned: rtn=" + rtn);
			}
			helper.Destroy();

			return rtn;
		}

		/// <summary>
		/// Sends only the result slot and the profile data. The Info log runs on both paths, so
		/// after a failure it reports -1.
		/// </summary>
		public unsafe int ResetCurrentServiceInfo()
		{
			Int32 rtn = -1;
			MarshalHelperProxy helper = new MarshalHelperProxy();

			helper.PushOut(new ValueWrapper(&rtn, rtn.GetType()));
			_AddInterfaceProfiling(helper);
			if (!helper.Run(tvsConnection, interfaceName, "ResetCurrentServiceInfo", (int)FunctionCode.ResetCurrentServiceInfo, false)) {
				Logger.Error("Fail: rtn=" + rtn);
				rtn = -1;
			}
			Logger.Info("Run returned: rtn=" + rtn);
			helper.Destroy();

			return rtn;
		}

		/// <summary>
		/// The service object is pushed directly as an out target, so the remote call fills the
		/// caller's instance. This overload sends the mode parts before the criteria and uses the
		/// GetCurrentServiceInfo code.
		/// </summary>
		public unsafe int GetCurrentServiceInfo(TvMode tvMode, CriteriaHelper fetchCriteria, ServiceData service)
		{
			Int32 rtn = -1;
			MarshalHelperProxy helper = new MarshalHelperProxy();

			helper.PushOut(new ValueWrapper(&rtn, rtn.GetType()));
			_AddInterfaceProfiling(helper);
			helper.PushIn(tvMode.antennaMode);
			helper.PushIn(tvMode.serviceMode);
			helper.PushIn(fetchCriteria);
			helper.PushOut(service);
			if (!helper.Run(tvsConnection, interfaceName, "GetCurrentServiceInfo", (int)FunctionCode.GetCurrentServiceInfo, false)) {
				Logger.Error("Fail: Run(tvMode=(" + tvMode.antennaMode + "," + tvMode.serviceMode + ")) rtn=" + rtn);
				rtn = -1;
			}
			Logger.Info("Run(tvMode=(" + tvMode.antennaMode + "," + tvMode.serviceMode + ")) returned: rtn=" + rtn);
			helper.Destroy();

			return rtn;
		}

		/// <summary>
		/// Sends no mode and uses GetCurrentServiceInfo2 rather than GetCurrentServiceInfo, so the
		/// two overloads map to different remote functions.
		/// </summary>
		public unsafe int GetCurrentServiceInfo(CriteriaHelper fetchCriteria, ServiceData service)
		{
			Int32 rtn = -1;
			MarshalHelperProxy helper = new MarshalHelperProxy();

			helper.PushOut(new ValueWrapper(&rtn, rtn.GetType()));
			_AddInterfaceProfiling(helper);
			helper.PushIn(fetchCriteria);
			helper.PushOut(service);
			if (!helper.Run(tvsConnection, interfaceName, "GetCurrentServiceInfo", (int)FunctionCode.GetCurrentServiceInfo2, false)) {
				Logger.Error("Fail: Run() rtn=" + rtn);
				rtn = -1;
			} else {
				Logger.Info("Run() returned: rtn=" + rtn);
			}
			helper.Destroy();

			return rtn;
		}

		/// <summary>
		/// The services list is pushed as an out target between the criteria and the mode parts, so
		/// results are written into the caller's list. The list-type and includeDefaultCurrent
		/// flags follow the mode.
		/// </summary>
		public unsafe int GetServiceList(CriteriaHelper criteria, List<ServiceData> services, TvMode tvMode, ServiceListType serviceListType, bool includeDefaultCurrent)
		{
			Int32 rtn = -1;
			MarshalHelperProxy helper = new MarshalHelperProxy();

			helper.PushOut(new ValueWrapper(&rtn, rtn.GetType()));
			_AddInterfaceProfiling(helper);
			helper.PushIn(criteria);
			helper.PushOut(services);

			helper.PushIn(tvMode.antennaMode);
			helper.PushIn(tvMode.serviceMode);
			helper.PushIn(serviceListType);
			helper.PushIn(includeDefaultCurrent);

			if (!helper.Run(tvsConnection, interfaceName, "GetServiceList", (int)FunctionCode.GetServiceList, false)) {
				Logger.Error("Fail: Run(tvMode=("+tvMode.antennaMode+","+tvMode.serviceMode+"), serviceListType="+serviceListType+", includeDefaultCurrent="+includeDefaultCurrent+") rtn="+rtn);
				rtn = -1;
			} else {
				Logger.Info("Run(tvMode=("+tvMode.antennaMode+","+tvMode.serviceMode+") serviceListType="+serviceListType+", includeDefaultCurrent="+includeDefaultCurrent+") returned: rtn="+rtn);
			}

			helper.Destroy();

			return rtn;
		}

		/// <summary>
		/// Uses a freshly built TvMode, the Displayable list type and no default-current entry.
		/// </summary>
		public int GetServiceList(CriteriaHelper criteria, List<ServiceData> services)
		{
			return GetServiceList(criteria, services, new TvMode(), ServiceListType.Displayable, false);
		}

		/// <summary>
		/// Unlike GetServiceList, this pushes the whole TvMode object rather than its two fields.
		/// count is assigned only when Run succeeds, so on failure it keeps the value the caller
		/// passed in.
		/// </summary>
		public unsafe int GetServiceCount(CriteriaHelper criteria, ref Int32 count, TvMode tvMode, ServiceListType serviceListType)
		{
			Int32 rtn = -1;
			MarshalHelperProxy helper = new MarshalHelperProxy();
			helper.PushOut(new ValueWrapper(&rtn, rtn.GetType()));
			_AddInterfaceProfiling(helper);

			helper.PushIn(criteria);
			Int32 outCount = 0;
			// The slot is described with rtn's type; both values are Int32, so the result matches
			// outCount's own type.
			helper.PushOut(new ValueWrapper(&outCount, rtn.GetType()));

			helper.PushIn(tvMode);
			helper.PushIn(serviceListType);


			if (!helper.Run(tvsConnection, interfaceName, "GetServiceCount", (int)FunctionCode.GetServiceCount, false)) {
				Logger.Error("Fail: Run(tvMode=("+tvMode.antennaMode+","+tvMode.serviceMode+")) rtn="+rtn);
				rtn = -1;
			} else {
				count = outCount;
				Logger.Info("Run(tvMode=("+tvMode.antennaMode+","+tvMode.serviceMode+") returned: count="+count+", rtn="+rtn);
			}

			helper.Destroy();

			return rtn;
		}

		/// <summary>
		/// Uses the same defaults as the short GetServiceList overload, a new TvMode and
		/// Displayable, but takes no includeDefaultCurrent flag.
		/// </summary>
		public int GetServiceCount(CriteriaHelper criteria, ref Int32 count)
		{
			return GetServiceCount(criteria, ref count, new TvMode(), ServiceListType.Displayable);
		}

		/// <summary>
		/// The service id is read into a local first and copied to the ref parameter only on
		/// success. If Run fails, serviceId is left as the caller set it.
		/// </summary>
		public unsafe int GetLatestRFService(ref ulong serviceId, TvMode tvMode)
		{
			Int32 rtn = -1;
			MarshalHelperProxy helper = new MarshalHelperProxy();

			helper.PushOut(new ValueWrapper(&rtn, rtn.GetType()));
			_AddInterfaceProfiling(helper);

			ulong outServiceId = 0;
			helper.PushOut(new ValueWrapper(&outServiceId, outServiceId.GetType()));
			helper.PushIn(tvMode);
			if (!helper.Run(tvsConnection, interfaceName, "GetLatestRFService", (int)FunctionCode.GetLatestRFService, false)) {
				Logger.Error("Fail: Run(tvMode=("+tvMode.antennaMode+","+tvMode.serviceMode+")) rtn="+rtn);
				rtn = -1;
			} else {
				serviceId = outServiceId;
				Logger.Info("Run(tvMode=("+tvMode.antennaMode+","+tvMode.serviceMode+")) returned: serviceId="+serviceId+", rtn="+rtn);
			}

			helper.Destroy();

			return rtn;
		}

		/// <summary>
		/// Has the same shape as GetLatestRFService but uses the GetLatestTVPlusService2 code, not
		/// GetLatestTVPlusService.
		/// </summary>
		public unsafe int GetLatestTvPlusService(ref ulong serviceId, TvMode tvMode)
		{
			Int32 rtn = -1;
			MarshalHelperProxy helper = new MarshalHelperProxy();

			helper.PushOut(new ValueWrapper(&rtn, rtn.GetType()));
			_AddInterfaceProfiling(helper);

			ulong outServiceId = 0;
			helper.PushOut(new ValueWrapper(&outServiceId, outServiceId.GetType()));
			helper.PushIn(tvMode);
			if (!helper.Run(tvsConnection, interfaceName, "GetLatestTvPlusService", (int)FunctionCode.GetLatestTVPlusService2, false)) {
				Logger.Error("Fail: Run(tvMode=("+tvMode.antennaMode+","+tvMode.serviceMode+")) rtn="+rtn);
				rtn = -1;
			} else {
				serviceId = outServiceId;
				Logger.Info("Run(tvMode=("+tvMode.antennaMode+","+tvMode.serviceMode+")) returned: serviceId="+serviceId+", rtn="+rtn);
			}

			helper.Destroy();

			return rtn;
		}

		/// <summary>
		/// Pushes the service id, the direction, the cacheOnly flag and then the app id string, in
		/// that order. The defaults are None, false and the literal app id.
		/// </summary>
		public unsafe int SetService(ulong serviceId, ServiceChangeDirection changeDirection = ServiceChangeDirection.None, bool cacheOnly = false, string appID = "NoAppId")
		{
			// spec:  int SetService(ulong serviceId, ServiceChangeDirection changeDirection = ServiceChangeDirection.None, bool cacheOnly = false, string appID = "NoAppId");
			Int32 rtn = -1;
			MarshalHelperProxy helper = new MarshalHelperProxy();

			helper.PushOut(new ValueWrapper(&rtn, rtn.GetType()));
			_AddInterfaceProfiling(helper);
			helper.PushIn(serviceId);
			helper.PushIn(changeDirection);
			helper.PushIn(cacheOnly);

			if (appID == "NoAppId") {
				MarshalableStringUTF8 str = new MarshalableStringUTF8("NoAppId");
				helper.PushIn(str);
			} else {
				MarshalableStringUTF8 str = new MarshalableStringUTF8(appID);
				helper.PushIn(str);
			}

			if (!helper.Run(tvsConnection, interfaceName, "SetService", (int)FunctionCode.SetService, false)) {
				Logger.Error("Fail: Run(serviceId="+serviceId+", changeDirection="+changeDirection+", cacheOnly="+cacheOnly+", appID="+appID+") rtn="+rtn);
				rtn = -1;
			} else {
				Logger.Info("Run(serviceId="+serviceId+", changeDirection="+changeDirection+", cacheOnly="+cacheOnly+", appID="+appID+") returned: rtn="+rtn);
			}

			helper.Destroy();

			return rtn;
		}

		/// <summary>
		/// Pushes the service id and the retainUnlocked flag, and uses the
		/// SetServiceWithoutChangingServiceInfo2 code rather than the member without the suffix.
		/// </summary>
		public unsafe int SetServiceWithoutChangingServiceInfo(ulong serviceId, bool retainUnlocked)
		{
			// spec:  int SetServiceWithoutChangingServiceInfo(ulong serviceId, bool retainUnlocked);
			Int32 rtn = -1;
			MarshalHelperProxy helper = new MarshalHelperProxy();

			helper.PushOut(new ValueWrapper(&rtn, rtn.GetType()));
			_AddInterfaceProfiling(helper);
			helper.PushIn(serviceId);
			helper.PushIn(retainUnlocked);

			if (!helper.Run(tvsConnection, interfaceName, "SetServiceWithoutChangingServiceInfo", (int)FunctionCode.SetServiceWithoutChangingServiceInfo2, false)) {
				Logger.Error("Fail: Run(serviceId="+serviceId+", retainUnlocked="+retainUnlocked+") rtn="+rtn);
				rtn = -1;
			} else {
				Logger.Info("Run(serviceId="+serviceId+", retainUnlocked="+retainUnlocked+") returned: rtn="+rtn);
			}

			helper.Destroy();

			return rtn;
		}

		/// <summary>
		/// Both out values start as 0 and Source.Undefined. They are copied to the ref parameters
		/// only on success, while the error log still prints whatever the slots hold.
		/// </summary>
		public unsafe int GetStartService(ref ulong serviceId, ref Source source)
		{
			Int32 rtn = -1;
			MarshalHelperProxy helper = new MarshalHelperProxy();

			helper.PushOut(new ValueWrapper(&rtn, rtn.GetType()));
			_AddInterfaceProfiling(helper);

			ulong outServiceId = 0;
			Source outSource = Source.Undefined;
			helper.PushOut(new ValueWrapper(&outServiceId, outServiceId.GetType()));
			helper.PushOut(new ValueWrapper(&outSource, outSource.GetType()));
			if (!helper.Run(tvsConnection, interfaceName, "GetStartService", (int)FunctionCode.GetStartService, false)) {
				Logger.Error("Fail: Run() returned: serviceId=" + outServiceId + ", srouce=" + outSource + ", rtn=" + rtn);
				rtn = -1;
			} else {
				Logger.Info("Run() returned: serviceId="+outServiceId+", srouce="+outSource+", rtn="+rtn);
				serviceId = outServiceId;
				source = outSource;
			}

			helper.Destroy();

			return rtn;
		}
	}
}
