/*
 * Receives menu data events from the shared DataEventHandler and turns each one into a value
 * change. Option, slider, sub-list, switch and reset items go through DataProvider.SetItemValue,
 * while balance, equalizer and picture position/zoom go to their own DataProvider or ExternalAPIs
 * calls. Start must run before events can arrive, and Stop removes the listener again. For
 * committed changes (preview flag false) the handlers then run OQC auto-test hooks for certain
 * menu IDs, refresh stored item data and the stacked page view, and queue a lazy page data update.
 * When text-to-speech is on, they also speak a voice guide for the new value.
 */
using System;
using System.Globalization;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.App.Menu
{
	/// <summary>
	/// DataEventControl Class
	/// </summary>
	internal class DataEventControl : SingletonObj, IDataListener
	{
		/// <summary>
		/// Start
		/// </summary>
		public void Start()
		{
			// Registers this instance as a listener so OnDataEvent can receive data events;
			// without it none of the handlers below run.
			Singleton<DataEventHandler>.GetInstance().RegisterEvent(this);
		}

		/// <summary>
		/// Stop
		/// </summary>
		public override void Stop()
		{
			// Undoes the registration made in Start; pair each Start with one Stop.
			Singleton<DataEventHandler>.GetInstance().UnregisterEvent(this);
		}

		/// <summary>
		/// OnDataEvent
		/// </summary>
		public bool OnDataEvent(DataEvent eventType, DataEventArgs param)
		{
			// The return value reports whether the event was consumed, not whether the set
			// succeeded. Every Set and Reset case returns true even when its parameters are
			// invalid or the set fails, while SyncSliderValue and unknown events return false; ret
			// only feeds the result log.
			bool ret = false;
			switch (eventType)
			{
				case DataEvent.SetOptionValue:
					// Params must be exactly [menuID, value, previewFlag]. Element 2 is unboxed as
					// bool, so a non-bool there throws InvalidCastException instead of reaching
					// the error branch.
					if (param != null && param.Params != null &&
							param.Params.Length == 3
							&& param.Params[0] != null
							&& param.Params[1] != null
							&& param.Params[2] != null
					)
					{
						string menuID = param.Params[0].ToString();
						bool PreViewFlag = (bool)param.Params[2];
						ret = SetOptionValue(menuID, param.Params[1].ToString(), PreViewFlag);
						// Speech is given only for committed changes, so preview moves stay
						// silent.
						if (!PreViewFlag && CommonFlag.TTSOn)
						{
							string TTS_Mesage = TileHelper.GetSetOptionValueVoiceGuide(menuID);
							FSLogger.Info("SetOptionValue tts " + TTS_Mesage, nameof(OnDataEvent));
							TTSWrapper.Instance.Play(TTS_Mesage, 0);
						}
					}
					else
					{
						FSLogger.InfoC("SetOptionValue Error");
					}

					FSLogger.InfoC("SetOptionValue result: %s1", 9999999L, 9999999L, 9999999L, 9999999L, 9999999L, ret ? "true" : "false");
					return true;
				case DataEvent.SetSliderValue:
					// Same three-element layout as SetOptionValue: menuID, value, preview flag.
					if (param != null && param.Params != null &&
							param.Params.Length == 3
							&& param.Params[0] != null
							&& param.Params[1] != null
							&& param.Params[2] != null
					)
					{
						string menuID = param.Params[0].ToString();
						string value = param.Params[1].ToString();
						bool PreViewFlag = (bool)param.Params[2];
						ret = SetSliderValue(menuID, value, PreViewFlag);
						if (!PreViewFlag && CommonFlag.TTSOn)
						{
							// The spoken text is the translated select guide with its <<A>>
							// placeholder replaced by the tile's value text, read after the set
							// has been made.
							NSTile item = Singleton<DataManager>.GetInstance().GetTile(menuID);
							string TTS_Mesage = CommonUtil.GetTranslation("COM_SID_POPUP_WIDGET_SELECT_GUIDE");
							TTS_Mesage = TTS_Mesage.Replace("<<A>>", TileHelper.GetItemValueTTSFromDataProvider(item));
							FSLogger.Info("SetSliderValue tts " + TTS_Mesage, nameof(OnDataEvent));
							TTSWrapper.Instance.Play(TTS_Mesage, 400);
						}
					}
					else
					{
						FSLogger.InfoC("SetSliderValue Error");
					}

					FSLogger.InfoC("SetSliderValue result: %s1", 9999999L, 9999999L, 9999999L, 9999999L, 9999999L, ret ? "true" : "false");
					return true;
				case DataEvent.SetSubListValue:
					// Four elements: menuID, value, preview flag, and the page menu ID that
					// SetSubListValue uses for its refresh.
					if (param != null && param.Params != null &&
							param.Params.Length == 4
							&& param.Params[0] != null
							&& param.Params[1] != null
							&& param.Params[2] != null
							&& param.Params[3] != null
					)
					{
						string menuID = param.Params[0].ToString();
						bool PreViewFlag = (bool)param.Params[2];

						ret = SetSubListValue(menuID, param.Params[1].ToString(), PreViewFlag,
							param.Params[3].ToString());
						if (!PreViewFlag && CommonFlag.TTSOn)
						{
							string TTS_Mesage = TileHelper.GetSetItemValueVoiceGuide(menuID);

							FSLogger.Info("SetSubListValue tts " + TTS_Mesage, nameof(OnDataEvent));
							TTSWrapper.Instance.Play(TTS_Mesage, 0);
						}
					}
					else
					{
						FSLogger.InfoC("SetSubListValue Error");
					}

					FSLogger.InfoC("SetSubListValue result: %s1", 9999999L, 9999999L, 9999999L, 9999999L, 9999999L, ret ? "true" : "false");
					return true;
				case DataEvent.SetSwitchValue:
					if (param != null && param.Params != null &&
							param.Params.Length == 4
							&& param.Params[0] != null
							&& param.Params[1] != null
							&& param.Params[2] != null
							&& param.Params[3] != null

					)
					{
						string menuID = param.Params[0].ToString();
						string value = param.Params[1].ToString();
						bool PreViewFlag = (bool)param.Params[2];
						ret = SetSwitchValue(menuID, value, PreViewFlag,
							param.Params[3].ToString());
						// A change to voiceguide_on is spoken even while CommonFlag.TTSOn is
						// false, using DefaultPlay with the item's guide text; other switches
						// speak their display value.
						if (!PreViewFlag && (CommonFlag.TTSOn || menuID == "voiceguide_on"))
						{
							NSTile item = Singleton<DataManager>.GetInstance().GetTile(menuID);
							if (menuID == "voiceguide_on")
							{
								TTSWrapper.Instance.DefaultPlay(TileHelper.GetItemVoiceGuide(item));
							}
							else
							{
								TTSWrapper.Instance.Play(TileHelper.GetItemDisplayValueVoiceGuide(item), 150);
							}
						}
					}
					else
					{
						FSLogger.InfoC("SetSwitchValue Error");
					}

					FSLogger.InfoC("SetSwitchValue result: %s1", 9999999L, 9999999L, 9999999L, 9999999L, 9999999L, ret ? "true" : "false");
					return true;
				case DataEvent.SetResetItemValue:
					// Two elements: the reset item's menuID and the page to refresh. There is no
					// preview flag, because SetResetItemValue always writes as committed.
					if (param != null && param.Params != null &&
							param.Params.Length == 2
							&& param.Params[0] != null
							&& param.Params[1] != null
					)
					{
						ret = SetResetItemValue(param.Params[0].ToString(),
							param.Params[1].ToString());
					}
					else
					{
						FSLogger.InfoC("SetResetItemValue Error");
					}

					FSLogger.InfoC("SetResetItemValue result: %s1", 9999999L, 9999999L, 9999999L, 9999999L, 9999999L, ret ? "true" : "false");
					return true;
				case DataEvent.SetBalanceValue:
					if (param != null && param.Params != null &&
						param.Params.Length == 1
						&& param.Params[0] != null
					)
					{
						// Element 0 must be a boxed int or the cast throws; the +10 offset is
						// applied in SetBalanceValue.
						ret = SetBalanceValue(((int)param.Params[0]));
					}
					else
					{
						FSLogger.InfoC("SetBalanceValue Error");
					}

					FSLogger.InfoC("SetBalanceValue result: %s1", 9999999L, 9999999L, 9999999L, 9999999L, 9999999L, ret ? "true" : "false");
					return true;
				case DataEvent.SetSoundEqualizerValue:
					if (param != null && param.Params != null &&
						param.Params.Length == 2
						&& param.Params[0] != null
						&& param.Params[1] != null
					)
					{
						// Both elements must be boxed ints: band index, then band value.
						ret = SetSoundEqualizerValue(((int)param.Params[0]),
							((int)param.Params[1]));
					}
					else
					{
						FSLogger.InfoC("SetSoundEqualizerValue Error");
					}

					FSLogger.InfoC("SetSoundEqualizerValue result: %s1", 9999999L, 9999999L, 9999999L, 9999999L, 9999999L, ret ? "true" : "false");
					return true;
				case DataEvent.SetPositionAndZoomValue:
					if (param != null && param.Params != null &&
						param.Params.Length == 1
						&& param.Params[0] != null
					)
					{
						// The single int is a handle direction, passed on unchanged.
						ret = SetPositionAndZoomValue((int)param.Params[0]);
					}
					else
					{
						FSLogger.InfoC("SetPositionAndZoomValue Error");
					}

					FSLogger.InfoC("SetPositionAndZoomValue result: %s1", 9999999L, 9999999L, 9999999L, 9999999L, 9999999L, ret ? "true" : "false");
					return true;
				case DataEvent.SetPositionAndZoomMMValue:
					if (param != null && param.Params != null &&
						param.Params.Length == 1
						&& param.Params[0] != null
					)
					{
						ret = SetPositionAndZoomMMValue((int)param.Params[0]);
					}
					else
					{
						FSLogger.InfoC("SetPositionAndZoomMMValue Error");
					}

					FSLogger.InfoC("SetPositionAndZoomMMValue result: %s1", 9999999L, 9999999L, 9999999L, 9999999L, 9999999L, ret ? "true" : "false");
					return true;
				case DataEvent.ResetPositionAndZoomValue:
					// Reset events take no parameters, so param is not checked.
					ret = ResetPositionAndZoomValue();
					FSLogger.InfoC("ResetPositionAndZoomValue result: %s1", 9999999L, 9999999L, 9999999L, 9999999L, 9999999L, ret ? "true" : "false");
					return true;
				case DataEvent.ResetPositionAndZoomMMValue:
					ret = ResetPositionAndZoomMMValue();
					FSLogger.InfoC("ResetPositionAndZoomMMValue result: %s1", 9999999L, 9999999L, 9999999L, 9999999L, 9999999L, ret ? "true" : "false");
					return true;
				case DataEvent.SyncSliderValue:
					// Reloads a slider item's value in DataManager and asks the view to redraw it
					// inside its parent page. A non-string element 0 is ignored without logging,
					// and unlike the Set cases this case returns false.
					if (param != null && param.Params != null &&
							param.Params.Length == 1
							&& param.Params[0] != null
					)
					{
						if (param.Params[0] is string menuID)
						{
							Singleton<DataManager>.GetInstance().SyncSliderItemValie(menuID);
							Singleton<ViewEventHandler>.GetInstance().SendViewEvent(ViewEvent.UpdateItemInStackPage, menuID, Singleton<DataManager>.GetInstance().GetParentIDViaMenuID(menuID));
						}
					}
					else
					{
						FSLogger.InfoC("SyncSliderValue Error");
					}
					return false;
			}
			return false;
		}

		private bool SetOptionValue(string menuID, string value, bool PreViewFlag)
		{
			FSLogger.InfoC("SetOptionValue menuID: %s1, value: %s2, PreViewFlag: %s3",
				9999999L, 9999999L, 9999999L, 9999999L, 9999999L, menuID, value, PreViewFlag ? "true" : "false");

			// Only the part before the first '_' is kept, e.g. "picturemode_2" becomes
			// "picturemode"; an ID without '_' stays unchanged. The trimmed ID is used for the
			// set, the OQC checks and the page update.
			menuID = menuID.Split('_')[0];
			bool isSetOK = SetItemValue(menuID, value, PreViewFlag);

			if (!PreViewFlag)
			{
				if (isSetOK)
				{
					if (menuID.Equals("picturemode"))
					{
						// int.Parse throws on a non-numeric value, so picture mode values must be
						// integer strings.
						OQCTestUtil.OqcAutoTest(menuID, OQCTestUtil.OQC_TEST_TYPE.OQC_OPERATION_INT, "", int.Parse(value, CultureInfo.InvariantCulture));
					}
					else if (menuID.Equals("sound-mode") && value == "5")
					{
						OQCTestUtil.OqcAutoTest(menuID, OQCTestUtil.OQC_TEST_TYPE.OQC_OPERATION);
					}
				}
			}

			// soundoutput returns false even when the set worked and queues no page update. Other
			// IDs return true on success even in preview, but queue UpdatePageData only when
			// committed.
			if (!menuID.Equals("soundoutput") && isSetOK)
			{
				if (!PreViewFlag)
				{
					LazyDataCommandTask.InsertDataUpdateCommand(new DataCommandArgs(DataCommand.UpdatePageData, menuID));
				}
				return true;
			}
			return false;
		}


		private bool SetSliderValue(string menuID, string value, bool PreViewFlag)
		{
			FSLogger.InfoC("SetSliderValue menuID: %s1, value: %s2, PreViewFlag: %s3",
				9999999L, 9999999L, 9999999L, 9999999L, 9999999L, menuID, value, PreViewFlag ? "true" : "false");

			if (menuID == "brightness" || menuID == "ep-brightness")
			{
				// For these two IDs the value must parse as an integer. The OQC hook runs before
				// the set and for preview changes too.
				OQCTestUtil.OqcAutoTest(menuID, OQCTestUtil.OQC_TEST_TYPE.OQC_OPERATION_INT, "", int.Parse(value, CultureInfo.InvariantCulture));
			}

			return SetItemValue(menuID, value, PreViewFlag);
		}

		private bool SetSwitchValue(string menuID, string value, bool PreViewFlag, string pageMenuID)
		{
			FSLogger.InfoC("SetSwitchValue menuID: %s1, value: %s2, PreViewFlag: %s3, pageMenuID: %s4",
				9999999L, 9999999L, 9999999L, 9999999L, 9999999L, menuID, value, PreViewFlag ? "true" : "false", pageMenuID);
			// Returns true only for a successful committed set; a preview set returns false even
			// if SetItemValue succeeded.
			bool isSetOK = SetItemValue(menuID, value, PreViewFlag);

			if (!PreViewFlag)
			{
				if (isSetOK)
				{
					// Switching any of these game mode variants to "1" starts the OQC test under
					// the shared ID "game-mode".
					if (menuID == "game-mode"
						|| menuID == "game-mode-subitem"
						|| menuID == "game-mode-onoff"
						|| menuID == "game-mode-onoff-smartmonitor")
					{
						if (value == "1")
						{
							OQCTestUtil.OqcAutoTest("game-mode", OQCTestUtil.OQC_TEST_TYPE.OQC_START);
						}
					}

					// Items whose ID contains "acc_", and Remote-Grib-Sensor, skip the memory,
					// view and page refresh but still return true.
					bool isSlide = menuID.Contains("acc_") || menuID.Equals("Remote-Grib-Sensor");
					if (!isSlide && !PreViewFlag)
					{
						// Refresh order: stored item value, then the item in the page stack, then
						// a queued page data update for pageMenuID.
						Singleton<DataManager>.GetInstance().UpdateItemInMemory(menuID, pageMenuID, UpdateItemType.UpdateValue);
						Singleton<ViewEventHandler>.GetInstance().SendViewEvent(ViewEvent.UpdateItemInStackPage, menuID, pageMenuID);
						LazyDataCommandTask.InsertDataUpdateCommand(new DataCommandArgs(DataCommand.UpdatePageData, pageMenuID));
					}
					return true;
				}
			}

			return false;
		}

		private bool SetSubListValue(string menuID, string value, bool PreViewFlag, string pageMenuID)
		{
			FSLogger.InfoC("SetSubListValue menuID: %s1, value: %s2, PreViewFlag: %s3",
				9999999L, 9999999L, 9999999L, 9999999L, 9999999L, menuID, value, PreViewFlag ? "true" : "false");

			// Same result rule as SetSwitchValue: true only when committed and set successfully.
			bool isSetOK = SetItemValue(menuID, value, PreViewFlag);
			if (!PreViewFlag)
			{
				if (isSetOK)
				{
					// Only one OQC hook can fire per call, because the branches are exclusive.
					if ((menuID == "picture-clarity-mode" && value == "2")
						|| (menuID == "usemode" && value == "1"))
					{
						OQCTestUtil.OqcAutoTest(menuID, OQCTestUtil.OQC_TEST_TYPE.OQC_START);
					}
					else if (menuID.Equals("clockmode") && value == "1")
					{
						OQCTestUtil.OqcAutoTest(menuID, OQCTestUtil.OQC_TEST_TYPE.OQC_OPERATION);
					}
					else if ((menuID == "game-mode-auto" || menuID == "game-mode-setting-game-mode-auto" || menuID == "game-mode-auto-smartmonitor") && value == "1")
					{
						OQCTestUtil.OqcAutoTest("game-mode", OQCTestUtil.OQC_TEST_TYPE.OQC_START);
					}
					if (!PreViewFlag)
					{
						Singleton<DataManager>.GetInstance().UpdateItemInMemory(menuID, pageMenuID, UpdateItemType.UpdateValue);
						Singleton<ViewEventHandler>.GetInstance().SendViewEvent(ViewEvent.UpdateItemInStackPage, menuID, pageMenuID);
						LazyDataCommandTask.InsertDataUpdateCommand(new DataCommandArgs(DataCommand.UpdatePageData, pageMenuID));
					}
					return true;
				}
			}

			return false;
		}

		private bool SetResetItemValue(string menuID, string pageMenuID)
		{
			FSLogger.InfoC("SetResetItemValue menuID: %s1", 9999999L, 9999999L, 9999999L, 9999999L, 9999999L, menuID);
			// A reset is written as value "0" with preview off.
			bool isSetOK = SetItemValue(menuID, "0", false);

			if (isSetOK)
			{
				LazyDataCommandTask.InsertDataUpdateCommand(new DataCommandArgs(DataCommand.UpdatePageData, pageMenuID));
				if (menuID == "resetpicture")
				{
					// A picture reset also resyncs the picture-clarity-settings page data, on top
					// of the queued update for pageMenuID.
					Singleton<DataManager>.GetInstance().SyncPageData("picture-clarity-settings", true, true, false);
				}
				return true;
			}

			return false;
		}

		private bool SetItemValue(string menuID, string value, bool PreViewFlag)
		{
			// Every item-type setter in this class goes through this call, which does the write
			// and reports success.
			return Singleton<DataProvider>.GetInstance().SetItemValue(menuID, value, PreViewFlag);
		}

		private bool SetBalanceValue(int value)
		{
			// Shifts the incoming balance by 10 before passing it on: -10 becomes 0, 0 becomes 10,
			// 10 becomes 20. The balance page is redrawn only on success.
			var ret = ExternalAPIs.SetSoundBalance(value + 10);
			if (ret)
			{
				Singleton<ViewEventHandler>.GetInstance().SendViewEvent(ViewEvent.UpdatePageUIJsonInStack, "balance");
			}

			return ret;
		}

		private bool SetSoundEqualizerValue(int index, int value)
		{
			// The band value is mapped as (value + 10) * 5, so -10 gives 0, 0 gives 50 and 10
			// gives 100; index is passed unchanged. The equalizer page is redrawn only on success.
			var ret = ExternalAPIs.SetSoundEqualizer_7band(index, ((value + 10) * 5));
			if (ret)
			{
				Singleton<ViewEventHandler>.GetInstance().SendViewEvent(ViewEvent.UpdatePageUIJsonInStack, "equalizer");
			}

			return ret;
		}

		private bool SetPositionAndZoomValue(int nHandleDirection)
		{
			var ret = Singleton<DataProvider>.GetInstance().SetPositionAndZoomInfo(nHandleDirection, 0, 0);
			if (ret)
			{
				Singleton<ViewEventHandler>.GetInstance().SendViewEvent(ViewEvent.UpdatePageUIJsonInStack, "picture-position");
			}
			return ret;
		}

		private bool SetPositionAndZoomMMValue(int nHandleDirection)
		{
			// Unlike SetPositionAndZoomValue, the MM variants send no page redraw event.
			return Singleton<DataProvider>.GetInstance().SetPositionAndZoomMMInfo(nHandleDirection);
		}

		private bool ResetPositionAndZoomValue()
		{
			var ret = Singleton<DataProvider>.GetInstance().ResetPositionAndZoomInfo();
			if (ret)
			{
				Singleton<ViewEventHandler>.GetInstance().SendViewEvent(ViewEvent.UpdatePageUIJsonInStack, "picture-position");
			}

			return ret;
		}

		private bool ResetPositionAndZoomMMValue()
		{
			return Singleton<DataProvider>.GetInstance().ResetPositionAndZoomMMInfo();
		}

	}
}
