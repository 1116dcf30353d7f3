/*
 * Top banner of the home screen, which shows one of several banner layers chosen by TopBannerType.
 * The constructor computes the type from disclaimer agreement and device properties and publishes
 * it to Vdb under bannertype. CompTopBannerCache and CompTopBannerElement read the type to choose
 * the child layer and the layer style. Run registers listeners for the factory option, the source
 * list and the disclaimer status, and OnExit removes them. Each of these events recomputes the
 * type through OnReloadLayers, which rebuilds children and elements only when the type has
 * changed.
 */
using Tizen.TV.Service.CoBA.BPI.Library;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Core.Manager;

using logger = Tizen.TV.Service.CoBA.Common.FSLogger;

//*[TopBanner]*/

namespace Tizen.Tv.App.CoBA.Components.Home
{
	public class CompTopBanner : Component, IConfigIntListener, IConfigStrListener
	{
		public static readonly string CLASS_ID = "d/topbanner";

		/// <summary>
		/// Starts as Immersive, but the constructor overwrites it at once; only this class can set
		/// it.
		/// </summary>
		public TopBannerType TopBannerType { get; private set; } = TopBannerType.Immersive;

		private static readonly uint TimerDelay = 500;

		/// <summary>
		/// Kept so that UnregisterEvent removes the same delegate instance that RegisterEvent
		/// added.
		/// </summary>
		private SourceManager.SourceListChangedEvent delegateSourceListChangedEvent = null;
		private CSTimer timer = null;
		public CompTopBanner(Component parent, string instanceId) : base(parent, CLASS_ID, instanceId)
		{
			logger.DebugC("Home TopBanner");
			m_control = new ComponentControl(this, new CompTopBannerCache(this));
			Elements = new Element[]
			{
				new CompTopBannerElement(this)
			};
			CurrentElement = Elements[0];

			TopBannerType = UpdateTopBannerType();
			Singleton<Vdb>.GetInstance().SetCustomKey("bannertype", TopBannerType);
		}

		public static Component Alloc(Component parent, string instanceId)
		{
			return new CompTopBanner(parent, instanceId);
		}

		public override void OnExit()
		{
			base.OnExit();
			UnregisterEvent();
		}

		public override void Run(int syncCount = 0)
		{
			// Passes 2 to the base whatever syncCount the caller gives, and registers the
			// listeners only after the base run.
			base.Run(2);
			RegisterEvent();
		}

		/// <summary>
		/// Checked in this order. Setup applies when the terms are not agreed on a non-B2B device.
		/// Otherwise BizTV or the SDK emulator gets Default, and every other device gets Immersive.
		/// On the emulator the agreement check returns true, so the emulator always gets Default.
		/// </summary>
		TopBannerType UpdateTopBannerType()
		{
			// 1. setup 지나갔어?
			// 2. 몰입형 배너가 필요한 상황일까?
			if (IsDisclaimerAgreeDefaultTopBanner() == false && FSSystemProperty.IsB2BSupport == false)
			{
				logger.DebugC($"Not Agree");
				return TopBannerType.Setup;
			}
			else if ((FSSystemProperty.IsBizTV == true) || (FSSystemProperty.IsSdkEmulator == true))
			{
				return TopBannerType.Default;
			}
			else
			{
				return TopBannerType.Immersive;
			}
		}

		void RegisterEvent()
		{
			FSConfigAdapter.GetInstance().RegisterConfigIntChanged(FSConfigAdapter.IntKey.HomeVersionFactoryOption, this);
			delegateSourceListChangedEvent = new SourceManager.SourceListChangedEvent(OnSourceListChangedEvent);
			SourceManager.GetInstance().RegisterEventHandler(delegateSourceListChangedEvent);
			FSConfigAdapter.GetInstance().RegisterConfigStrChanged(FSConfigAdapter.StrKey.HomeVersionDisclaimerAgreeStatus, this);
		}

		void UnregisterEvent()
		{
			FSConfigAdapter.GetInstance().UnregisterConfigIntChanged(FSConfigAdapter.IntKey.HomeVersionFactoryOption, this);
			SourceManager.GetInstance().UnregisterEventHandler(delegateSourceListChangedEvent);
			delegateSourceListChangedEvent = null;
			FSConfigAdapter.GetInstance().UnregisterConfigStrChanged(FSConfigAdapter.StrKey.HomeVersionDisclaimerAgreeStatus, this);
		}

		public void OnChange(FSConfigAdapter.IntKey key, int changedValue)
		{
			if (key == FSConfigAdapter.IntKey.HomeVersionFactoryOption)
			{
				// Unlike the source-list and disclaimer handlers, this one posts the reload
				// through FSEventManager instead of calling it directly.
				FSEventManager.Send(OnReloadLayers, new FSEventManager.Object(null));
			}
		}

		private void OnSourceListChangedEvent(object sender, SourceListChangedEventArgs e)
		{
			logger.DebugC($"[{InstanceID}][Event Received] {sender?.ToString()}");
			OnReloadLayers(null);
		}

		void IConfigStrListener.OnChange(FSConfigAdapter.StrKey key, string changedValue)
		{
			logger.DebugC($"Disclaimer VConf Changed: [{FSLogger.GetEnumName(key)}] => [{changedValue}]");
			if (key == FSConfigAdapter.StrKey.HomeVersionDisclaimerAgreeStatus)
			{
				OnReloadLayers(null);
			}
		}


		/// <summary>
		/// Property names match the keys of the disclaimer status JSON; only tnc and pp are read.
		/// </summary>
		class DisclaimerAgreeData
		{
			public string pp { get; set; } = null;
			public string pp_sub1 { get; set; } = null;
			public string rm { get; set; } = null;
			public string rm_pn { get; set; } = null;
			public string service_request { get; set; } = null;
			public string syncplus { get; set; } = null;
			public string tnc { get; set; } = null;
			public string viewing  { get; set; } = null;
			public string voice_new { get; set; } = null;
			public string voice_service { get; set; } = null;
		};

		private void OnReloadLayers(FSEventManager.Object obj)
		{
			TopBannerType newTopBannerType = UpdateTopBannerType();
			logger.DebugC($"{FSLogger.GetEnumName(newTopBannerType)}");
			// Nothing is rebuilt when the recomputed type equals the current one. TopBannerType is
			// assigned before ReloadChild and UpdateElements because CompTopBannerCache and
			// CompTopBannerElement read it to pick the new layer and style.
			if (TopBannerType != newTopBannerType)
			{
				logger.DebugC($"TopBannerType {FSLogger.GetEnumName(TopBannerType)} -> {FSLogger.GetEnumName(newTopBannerType)}");
				TopBannerType = newTopBannerType;
				Singleton<Vdb>.GetInstance().SetCustomKey("bannertype", TopBannerType);

				ReloadChild();
				UpdateElements();
				UpdateItem();
			}
		}

		/// <summary>
		/// Returns true on the SDK emulator. Otherwise it is true only when the stored JSON has
		/// both tnc and pp equal to true, ignoring case. Example: tnc True with pp false, or with
		/// pp missing, gives false.
		/// </summary>
		public bool IsDisclaimerAgreeDefaultTopBanner()
		{
			if (FSSystemProperty.IsSdkEmulator == true)
			{
				logger.DebugC("IsSdkEmulator, IsDisclaimerAgreeDefaultTopBanner return true");
				return true;
			}
			DisclaimerAgreeData dAgreeData = new DisclaimerAgreeData();
			FSConfigAdapter.GetInstance().GetConfigStr(FSConfigAdapter.StrKey.HomeVersionDisclaimerAgreeStatus, out string result);
			dAgreeData = JsonMap.Deserialize<DisclaimerAgreeData>(result);

			if (dAgreeData != null && dAgreeData.tnc != null && dAgreeData.pp !=null)
			{
				return (dAgreeData.tnc.ToUpperInvariant().Equals("TRUE") && dAgreeData.pp.ToUpperInvariant().Equals("TRUE"));
			}

			return false;
		}
	};
};
