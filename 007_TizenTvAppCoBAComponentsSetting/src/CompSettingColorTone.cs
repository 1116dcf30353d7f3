/*
 * Shows a color tone setting as a list of elements, one for each tone mode that Avocd reports as
 * enabled, and writes the user's pick back through Avocd. The constructor fills the mode-to-UI map
 * and, unless cached, builds the elements and selects the current one. Run then creates an 800 ms
 * timer and, unless cached, registers for picture-mode changes, quick color tone signals, enable
 * changes and a config int. Each of those paths ends in UpdateCurrentElement, which rebuilds at
 * once and folds later requests inside the timer window into one rebuild in OnTimer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Tizen.TV.Service.CoBA.Core.Manager;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.BPI.Library;
using Tizen.TV.Broadcast.TVService.Types;
using Tizen.TV.System.Config;
using Tizen.TV.System.Avoc;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
	public sealed partial class CompSettingColorTone : CompSettingAcceleratorBase, IEnableListener, ITvsSignalListener, ITimer, IAdditionalConfigIntListener
	{
		/// <summary>
		/// Returned by both index lookups when a mode has no enabled position; SetCurrentElement
		/// and OnSelected test for it as the literal -1.
		/// </summary>
		private const int INVALID_INDEX = -1;
		private int currentIndex = 0;
		/// <summary>
		/// Fixed map from every supported mode to its UI type; GenerateElements walks it to decide
		/// which elements exist.
		/// </summary>
		private Dictionary<ColorToneMode, ResourceColorTone.UIType> colorToneUiTypeData = new Dictionary<ColorToneMode, ResourceColorTone.UIType>();

		/// <summary>
		/// Keys are element positions 0..Count-1 with no gaps, so a key indexes Elements directly;
		/// it stays empty in AI custom picture mode.
		/// </summary>
		private Dictionary<int, ColorToneMode> colorToneData = new Dictionary<int, ColorToneMode>();

		public static readonly string CLASS_ID = "s/setting.layer.colortone";
		static readonly uint TIMER_UPDATE_DELAY = 800; // msec

		private CSTimer updateTimer = null;
		/// <summary>
		/// True while the debounce window is open; cleared only by OnTimer.
		/// </summary>
		private bool timerInProgress = false;
		/// <summary>
		/// Set when an update arrives inside the open window, so OnTimer knows a rebuild is still
		/// owed.
		/// </summary>
		private bool updateRequested = false;

		public CompSettingColorTone(Component parent, string instanceId) : base(parent, CLASS_ID, instanceId)
		{
			InitializeColorToneUiData();

			// With the cache in use, elements are built and handlers registered later, in
			// UpdateByOnShow.
			if (!useCache)
			{
				GenerateElements();
				SetCurrentElement();
			}

			base.Visible = Tizen.TV.System.Config.system_info.GetCustomBoolean("com.quavilor/featureconf/product.color_tone_support");
		}

		public override void Run(int syncCount = 0)
		{
			base.Run(syncCount);

			// create timer
			try
			{
				// If creation fails, updateTimer stays null and UpdateCurrentElement refreshes at
				// once, without the window.
				updateTimer = BPIFactory.GetInstance().GetLibrary().GetTimer(TIMER_UPDATE_DELAY);
				// Makes OnTimer the callback when the window elapses.
				updateTimer.SetHandler(this);
			}
			catch (Exception e)
			{
				FSLogger.ErrorC("Can't create timer %s1", s1: e.Message);
			}

			if (!useCache)
			{
				RegisterUpdateHandler();
			}
		}

		private void InitializeColorToneUiData()
		{
			colorToneUiTypeData.Add(ColorToneMode.Off, ResourceColorTone.UIType.TypeOff);
			colorToneUiTypeData.Add(ColorToneMode.Cool, ResourceColorTone.UIType.TypeCool);
			colorToneUiTypeData.Add(ColorToneMode.Standard, ResourceColorTone.UIType.TypeStandard);
			colorToneUiTypeData.Add(ColorToneMode.Warm1, ResourceColorTone.UIType.TypeWarm1);
			colorToneUiTypeData.Add(ColorToneMode.Warm2, ResourceColorTone.UIType.TypeWarm2);
			colorToneUiTypeData.Add(ColorToneMode.Natural, ResourceColorTone.UIType.TypeNatural);
		}

		private void SetCurrentElement()
		{
			try
			{
				currentIndex = GetCurrentColorToneIndex();
				FSLogger.DebugC("currentIndex: %d1, Elements.Length: %d2", currentIndex, Elements.Length);
				// Happens when the mode Avocd reports is not in the enabled list; the throw lands
				// in the catch below, so CurrentElement keeps its old value.
				if (currentIndex == -1)
				{
					throw new Exception("currentIndex is invalid");
				}

				CurrentElement = Elements[currentIndex];
			}
			catch(Exception e)
			{
				FSLogger.Exception(e);
			}
		}

		private int GetCurrentColorToneIndex()
		{
			ColorToneMode currentColorToneMode = CurrentColorTone();
			// Casting to a nullable pair makes a miss yield null instead of the default pair (0,
			// Off), which would look like a real match at position 0.
			KeyValuePair<int, ColorToneMode>? findData = colorToneData.Where(p => p.Value == currentColorToneMode).Select(p => (KeyValuePair<int, ColorToneMode>?)p).FirstOrDefault();

			if (findData == null)
			{
				FSLogger.DebugC("findData == null");
				return INVALID_INDEX;
			}

			FSLogger.DebugC("index: %d1", findData.Value.Key);
			return findData.Value.Key;
		}

		public override void UpdateByOnShow()
		{
			FSLogger.DebugC("UpdateByOnShow");
			if (useCache)
			{
				// Passes false so UpdateEnable is not run during registration.
				RegisterUpdateHandler(false);
			}
			UpdateCurrentElement();
			// After the first show the uncached paths in OnSelected and OnExit apply.
			useCache = false;
			base.UpdateByOnShow();
		}

		private void GenerateElements()
		{
			currentIndex = 0;
			colorToneData.Clear();

			int enableCount = 0;
			// AI custom mode gets a single custom element and leaves colorToneData empty, so a
			// later GetColorToneIndex finds nothing and selection does nothing.
			if (PictureModeCommon.IsAICustomPictureMode())
			{
				Elements = new Element[]
				{
					new ColorToneElement(this, ResourceColorTone.UIType.TypeCustom, settingEnable)
				};
				return;
			}

			using (new CheckDeadlock("AvocCheckColorTone"))
			{
				foreach (KeyValuePair<ColorToneMode, ResourceColorTone.UIType> entry in colorToneUiTypeData)
				{
					// Disabled modes get no position; if only Off, Standard and Warm1 are enabled,
					// they take keys 0, 1 and 2 in the order visited.
					if (Avocd.AvocCheckColorToneMode(entry.Key) != LibavocEnum.AvocErrore.Enable)
					{
						FSLogger.DebugC("colorToneMode disalbe: %s1", s1: FSLogger.GetEnumName(entry.Key));
						continue;
					}

					colorToneData.Add(enableCount++, entry.Key);
				}
			}

			// Keeps at least one element, Off at position 0, when Avocd enables none.
			if (colorToneData.Count < 1)
			{
				FSLogger.DebugC("Add default element");
				colorToneData.Add(0, ColorToneMode.Off);
			}

			Elements = new Element[colorToneData.Count];

			for (int i = 0; i < colorToneData.Count; ++i)
			{
				FSLogger.DebugC("Index: %d1, Mode: %s1, UIType: %s2", i, s1: FSLogger.GetEnumName(colorToneData[i]),
					s2: FSLogger.GetEnumName(colorToneUiTypeData[colorToneData[i]]));
				Elements[i] = new ColorToneElement(this, colorToneUiTypeData[colorToneData[i]], settingEnable);
			}
		}

		~CompSettingColorTone()
		{
		}

		public override void OnExit()
		{
			FSLogger.DebugC("CompSettingColorTone OnExit");

			base.OnExit();

			if (!useCache)
			{
				UnregisterUpdateHandler();
			}
		}

		public static Component Alloc(Component parent, string instanceId)
		{
			return new CompSettingColorTone(parent, instanceId);
		}

		public override string VoiceSelectCommandSid()
		{
			return "SID_COLOR_TONE_KR_KR";
		}

		public override void OnSelected(Element element)
		{
			base.OnSelected(element);

			// When this returns true the selection is not applied.
			if (ColorToneCommon.ShowDisableInfomation())
			{
				return;
			}

			if (useCache)
			{
				return;
			}

			// The parsed ID text is matched case-insensitively against the UIType names.
			string targetType = CompSettingCommon.ParseElementID(element.ElementID);
			ResourceColorTone.UIType uiType;
			if (Enum.TryParse(targetType, true, out uiType))
			{
				int targetIndex = GetColorToneIndex(uiType);

				if (targetIndex == -1)
				{
					FSLogger.ErrorC("targetIndex is invalid");
					return;
				}

				// Writes first, then SetCurrentElement re-reads the mode from Avocd, so the
				// highlight follows what the service reports even if the write failed.
				ToggleColorToneMode(targetIndex);
				SetCurrentElement();
				UpdateItem();
				KPIManager.SendSelect(this);
			}
			else
			{
				FSLogger.ErrorC("Failed to parse element id: %s1, targetType: %s2", s1: element?.ElementID, s2: targetType);
			}
		}

		private int GetColorToneIndex(ResourceColorTone.UIType uiType)
		{
			// Maps UI type to mode, then mode to position; the nullable casts turn misses into
			// null rather than Off or 0.
			var targetMode = colorToneUiTypeData.Where(p => p.Value == uiType)
											.Select(p => (ColorToneMode?)p.Key).FirstOrDefault();
			if (targetMode == null)
			{
				FSLogger.DebugC("Fail to find data");
				return INVALID_INDEX;
			}

			var findData = colorToneData.Where(p => p.Value == targetMode)
										.Select(p => (int?)p.Key).FirstOrDefault();
			if (findData == null)
			{
				FSLogger.DebugC("Fail to find data");
				return INVALID_INDEX;
			}

			FSLogger.DebugC("index: %d1", findData.Value);

			return (int)findData;
		}

		public override string AcceleratorInfo()
		{
			// For example "CT_Warm1" when the current mode is Warm1.
			return "CT_" + CurrentColorTone().ToString();
		}

		private void RegisterUpdateHandler(bool force = true)
		{
			Avocd.PictureModeChanged += OnAvocPictureModeChanged;

			Singleton<CompSettingEnableChecker>.GetInstance().RegisterEnableChanged(CompSettingEnableChecker.COLOR_TONE, this);
			Singleton<TVSSignalSubscriber>.GetInstance().Subscribe(SignalType.TVSH_FS_SIGNAL_QUICK_COLOR_TONE, this);
			FSConfigAdapter.GetInstance().RegisterConfigIntChanged(CompSettingCommon.VCONF_HOME_SETTING_CHANGED, this);

			if (force)
				UpdateEnable();
		}

		public void OnTvsSignalReceived(SignalType signal)
		{
			if (signal == SignalType.TVSH_FS_SIGNAL_QUICK_COLOR_TONE)
			{
				UpdateCurrentElement();
			}
		}

		private void OnAvocPictureModeChanged(object sender, AvocPictureModeChangedEventArgs e)
		{
			FSLogger.DebugC("CompSettingColorTone OnAvocPictureModeChanged");
			UpdateCurrentElement();
		}

		private void UpdateCurrentElement()
		{
			FSLogger.DebugC("CompSettingColorTone UpdateCurrentElement");
			// Updates are dropped while the quick setting is not shown.
			if (!CompSettingCommon.QuickSettingShowState())
				return;
			FSLogger.DebugC("timerInProgress:%s1", s1: (timerInProgress) ? "T" : "F");

			// Without a timer there is no debounce window, so refresh at once.
			if (updateTimer == null)
			{
				UpdateAsync();
				return;
			}
			// Inside the window the timer restarts from this event and the rebuild waits for
			// OnTimer; events at 0, 300 and 600 ms give one rebuild at 0 and one about 800 ms
			// after 600.
			if (timerInProgress)
			{
				updateRequested = true;
				updateTimer.Stop(true);
				updateTimer.Start();
			}
			else
			{
				// The first event opens the window and rebuilds at once.
				updateTimer.Start();

				timerInProgress = true;
				UpdateAsync();
			}
		}

		private void UpdateAsync()
		{
			// Elements must exist before SetCurrentElement indexes into them.
			GenerateElements();
			SetCurrentElement();
			UpdateEnable();
		}

		private void UnregisterUpdateHandler()
		{
			Singleton<CompSettingEnableChecker>.GetInstance().UnregisterEnableChanged(CompSettingEnableChecker.COLOR_TONE, this);

			Avocd.PictureModeChanged -= OnAvocPictureModeChanged;
			Singleton<TVSSignalSubscriber>.GetInstance().Unsubscribe(SignalType.TVSH_FS_SIGNAL_QUICK_COLOR_TONE, this);

			FSConfigAdapter.GetInstance().UnregisterConfigIntChanged(CompSettingCommon.VCONF_HOME_SETTING_CHANGED, this);
		}

		private void ToggleColorToneMode(int targetIndex)
		{
			FSLogger.DebugC("Previous Index: %d1, colorToneData.Count(): %d2", currentIndex, colorToneData.Count());
			currentIndex = targetIndex;
			FSLogger.DebugC("Set Index: %d1, Set Mode: %s1", currentIndex, s1: FSLogger.GetEnumName(colorToneData[currentIndex]));

			using (new CheckDeadlock("ToggleColorToneMode AvocSetColorToneMode"))
			{
				try
				{
					// Saved with the User save type; a failure is only logged.
					if (Avocd.AvocSetColorToneMode(colorToneData[currentIndex], LibavocEnum.AvocSaveTypee.User)
						!= LibavocEnum.AvocErrore.Success)
					{
						FSLogger.ErrorC("AvocSetColorToneMode is failed");
					}
				}
				catch (Exception e)
				{
					FSLogger.Exception(e);
				}
			}
		}

		public override void UpdateEnable()
		{
			// Recomputes the enable flag, then reads the recomputed cached value.
			Singleton<CompSettingEnableChecker>.GetInstance().UpdateMenuEnable(CompSettingEnableChecker.COLOR_TONE);

			bool result;
			Singleton<CompSettingEnableChecker>.GetInstance().FlagMenuEnableCache(CompSettingEnableChecker.COLOR_TONE, out result);

			SetEnableStatus(result);
		}

		public void OnChange(string key, bool changedValue)
		{
			FSLogger.DebugC("key: %s1, changedValue: %s2", s1: key, s2: (changedValue) ? "T" : "F");

			// A bool change from the enable checker is applied directly, without recomputing.
			SetEnableStatus(changedValue);
		}

		public void OnChange(string key, int changedValue)
		{
			FSLogger.DebugC("key: %s1 /changedValue: %d1", s1: key, d1: changedValue);

			// The int value is not used; any change triggers a full recompute.
			UpdateEnable();
		}

		public bool OnTimer()
		{
			FSLogger.DebugC("OnTimer");
			if (updateRequested)
			{
				lock (autoLock)
				{
					// The owed rebuild runs under autoLock.
					UpdateAsync();
				}
				updateRequested = false;
			}

			// Closing the window means the next event rebuilds at once again.
			timerInProgress = false;
			return false;
		}

		/// <summary>
		/// The values are not contiguous; the code uses them only as dictionary keys and values,
		/// never as positions.
		/// </summary>
		enum ColorToneMode
		{
			Off = 0,
			Cool = 1,
			Standard = 2,
			Warm1 = 3,
			Warm2 = 4,
			Natural = 9,
		}
	}
}
