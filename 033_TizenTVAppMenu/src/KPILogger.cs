/*
 * Builds KPI event records for menu, accessibility-shortcut, HDMI-level, display-mode, speaker and
 * picture-mode actions and sends them through Logger.AddEventLogAsync. SendKpiLog runs each
 * request on a thread-pool task, which calls m_AddEventLog. That method first has
 * m_SetEventDescription fill three static fields (event name, category and a "{key=value;...}"
 * description), then picks a service name by log type, sends, and clears the fields. The
 * accessibility start time and running duration are also static and carry from one call to the
 * next. An ACCESSIBILITY_SHORTCUT_LAUNCHED call must come before ACCESSIBILITY_SHORTCUT_TERMINATED
 * for the reported duration to measure that session.
 */
namespace Tizen.TV.App.Menu
{
	using global::System;
	using global::System.Collections.Generic;
	using global::System.Globalization;
	using global::System.Runtime.InteropServices;
	using global::System.Text;

	using Tizen.Network.Bluetooth;
	using Tizen.TV.Application.Utility;
	using Tizen.TV.Logger;
	using Tizen.TV.Service.CoBA.Common;
	using Tizen.TV.System.Avoc;

	using static Tizen.TV.Service.CoBA.Common.FSLogger;

	internal class KPILogger : Singleton<KPILogger>
	{
		/// <summary>
		/// Holds the pending description between m_SetEventDescription and the send in
		/// m_AddEventLog; m_AddEventLog empties it again after sending.
		/// </summary>
		private static string m_streamDesc;
		private static string m_strEventName;
		private static string m_strCategory;
		/// <summary>
		/// Set to the current millisecond time by ACCESSIBILITY_SHORTCUT_LAUNCHED, then overwritten
		/// with the elapsed milliseconds by ACCESSIBILITY_SHORTCUT_TERMINATED.
		/// </summary>
		private static long m_nAccRunningDuration = 0;
		/// <summary>
		/// Start time text captured at ACCESSIBILITY_SHORTCUT_LAUNCHED and reported as "st" at
		/// ACCESSIBILITY_SHORTCUT_TERMINATED.
		/// </summary>
		private static string m_sStartTime;
		private string LOG_CATEGORY_EV001 = "EV001";
		private string LOG_EV_MAINMENU_TITLE_VALUE_NAME_SELECT = "EV014";
		private string LOG_EV_MAINMENU_LAUNCHED = "EV015";
		private string LOG_EV_MAINMENU_TERMINATED = "EV016";
		private string LOG_EV_EVENT_NAME_SELECT = "SELECT";
		private string LOG_EV_EVENT_NAME_SELECT_VALUE = "SELECT_VALUE";
		private string LOG_EV_EVENT_SETTINGS_LAUNCHED = "LAUNCHMENU";
		private string LOG_EV_EVENT_SETTINGS_TERMINATED = "TERMINATEMENU";
		/// <summary>
		/// Service names are the first argument to AddEventLogAsync and choose which log domain a
		/// record goes to.
		/// </summary>
		private string LOG_SERVICE_NAME = "21_tvmenu";
		private string LOG_SQA_SERVICE_NAME = "21_sqa";
		private string LOG_EV_EVENT_CLICK = "CLICK";
		private string LOG_CATEGORY_EV104 = "EV104";
		private string LOG_DISPLAY_MODE_SERVICE_NAME = "22_ark";
		private string LOG_EVENT_DISPLAY_MODE = "DISPLAY_MODE";
		private string LOG_EVENT_ADAPTIVE_PICTURE = "ADAPTIVE_PICTURE";
		private string LOG_DOMAIN_ADAPTIVE_PICTURE = "24_adaptive_picture";
		/// <summary>
		/// Vconf key that m_GetCurrentFullScreenAppID reads to fill the appid field.
		/// </summary>
		private string CURRENT_FULL_SCREEN_APPID = "memory/appfw/current_fullscreen_appid";
		/// <summary>
		/// Launch-method codes written as the "launch" value for MENU_MAIN_MENU_LAUNCHED.
		/// </summary>
		private string LAUNCH_METHOD_REMOTE_CONTROL = "1";
		private string LAUNCH_METHOD_EDEN = "2";
		private string LAUNCH_METHOD_BIXBY = "3";
		private string LAUNCH_METHOD_OTHERS = "4";
		private string LOG_EV_ACCESSIBILITY_SHORTCUT_SELECT = "EV001";
		private string LOG_EV_ACCESSIBILITY_SHORTCUT_SELECT_VALUE = "EV002";
		private string LOG_EV_ACCESSIBILITY_SHORTCUT_LAUNCHED = "PG001";
		private string LOG_EV_ACCESSIBILITY_SHORTCUT_TERMINATED = "PG002";
		private string LOG_ACCESSIBILITY_SHORTCUT_SERVICE_NAME = "21_accessibility";
		private string LOG_EV_ACCESSIBILITY_SHORTCUT_EVENT_SELECT = "SELECT_SHORTCUT";
		private string LOG_EV_ACCESSIBILITY_SHORTCUT_EVENT_LAUNCHED = "DURATION_SHORTCUT";
		private string LOG_EV_ACCESSIBILITY_SHORTCUT_EVENT_TERMINATED = "TERMINATED";
		private string LOG_EV_ACCESSIBILITY_SHORTCUT_EVENT_SELECT_VALUE = "SELECT_VALUE_SHORTCUT";
		private string LOG_SPEAKER_SELECT_SERVICE_NAME = "18_speakerselect";
		private string LOG_SPEAKER_SELECT_EV001 = "EV001";
		private string LOG_SPEAKER_TYPE_SELECT = "SPEAKER_SELECT";
		/// <summary>
		/// Numeric values match the item ID text parsed in the MENU_SPEAKER_TYPE_SELECTED branch.
		/// </summary>
		private enum KPI_SPEAKER_TYPE
		{
			SPEKAER_TYPE_TV_SPEAKER = 0,
			SPEKAER_TYPE_AUDIO_OUT_OPTICAL = 1,
			SPEKAER_TYPE_MAX
		}
		/// <summary>
		/// Only the three listed enum values are keys, so any other parsed number leaves the
		/// speaker label empty.
		/// </summary>
		private readonly Dictionary<KPI_SPEAKER_TYPE, string> soundoutkeymap = new Dictionary<KPI_SPEAKER_TYPE, string> {
			{ KPI_SPEAKER_TYPE.SPEKAER_TYPE_TV_SPEAKER,"TVSpeaker" },
			{ KPI_SPEAKER_TYPE.SPEKAER_TYPE_AUDIO_OUT_OPTICAL,"AudioOut" },
			{ KPI_SPEAKER_TYPE.SPEKAER_TYPE_MAX,"Error" }
		};
		/// <summary>
		/// Returns at once and discards the task, so callers get no result or exception. Failures
		/// inside the task are only written to the debug log.
		/// </summary>
		public void SendKpiLog(KPILogType eKPILogType, string menuID = "")
		{
			_ = global::System.Threading.Tasks.Task.Run(() =>
			{
				try
				{
					if (menuID == string.Empty)
					{
						m_AddEventLog(eKPILogType);
					}
					else
					{
						m_AddEventLog(eKPILogType, menuID);
					}
				}
				catch (LoggerException e)
				{
					FSLogger.DebugC("MESSAGE %s1", e.Message);
				}
				catch (Exception e)
				{
					// Also catches the FormatException from int.Parse when a speaker or
					// picture-mode value is not numeric. In that case nothing is sent and the
					// fields are not cleared.
					FSLogger.DebugC(e.Message);
				}
			});
		}

		/// <summary>
		/// Fills the record, routes it to a service name by log type, sends it, and resets the
		/// shared fields.
		/// </summary>
		private void m_AddEventLog(KPILogType logType, string strItemID = "")
		{
			m_SetEventDescription(logType, strItemID);
			FSLogger.InfoC("strEventName: %s1, strCategory : %s2, m_streamDesc : %s3", m_strEventName, m_strCategory, m_streamDesc);

			// The launch case only records start times in m_SetEventDescription, so it returns
			// before sending and before clearing the fields.
			if (logType == KPILogType.ACCESSIBILITY_SHORTCUT_LAUNCHED)
			{
				FSLogger.InfoC("not send log when launched,just get start time");
				return;
			}
			else if (logType == KPILogType.SQA_HDMI_LEVEL_ITEM_SELECTED)
			{
				FSLogger.InfoC("20_sqa");
				Logger.AddEventLogAsync(LOG_SQA_SERVICE_NAME, m_strEventName, m_strCategory, m_streamDesc);
			}
			else if (logType == KPILogType.ACCESSIBILITY_SHORTCUT_ITEM_SELECTED || logType == KPILogType.ACCESSIBILITY_SHORTCUT_LAUNCHED || logType == KPILogType.ACCESSIBILITY_SHORTCUT_TERMINATED ||
					 logType == KPILogType.ACCESSIBILITY_SHORTCUT_SWITCH_ITEM_SELECTED || logType == KPILogType.ACCESSIBILITY_SHORTCUT_OTHER_VIEW_ITEM_SELECTED)
			{
				FSLogger.InfoC("21_accessibility");
				Logger.AddEventLogAsync(LOG_ACCESSIBILITY_SHORTCUT_SERVICE_NAME, m_strEventName, m_strCategory, m_streamDesc);
			}
			else if (logType == KPILogType.MENU_DISPLAY_MODE_PORTRAIT_SCREEN_SELECTED)
			{
				FSLogger.InfoC("display-mode-portrait-screen selected");
				Logger.AddEventLogAsync(LOG_DISPLAY_MODE_SERVICE_NAME, m_strEventName, m_strCategory, m_streamDesc);
			}
			else if (logType == KPILogType.MENU_PICTURE_MODE_INTELLIGENT_MODE_SELECTED)
			{
				FSLogger.InfoC("picture mode selected");
				// An empty description means the picture mode was none of the four AI modes, and
				// no record is sent.
				if (m_streamDesc != "")
				{
					Logger.AddEventLogAsync(LOG_DOMAIN_ADAPTIVE_PICTURE, m_strEventName, m_strCategory, m_streamDesc);
				}
			}
			else if (logType == KPILogType.MENU_SPEAKER_TYPE_SELECTED)
			{
				FSLogger.InfoC("picture mode selected");
				if (m_streamDesc != "")
				{
					Logger.AddEventLogAsync(LOG_SPEAKER_SELECT_SERVICE_NAME, m_strEventName, m_strCategory, m_streamDesc);
				}
			}
			else
			{
				// Every type not routed above goes to the tvmenu service, including types that
				// m_SetEventDescription matched to no branch.
				FSLogger.InfoC("21_tvmenu");
				if (logType == KPILogType.MENU_MAIN_MENU_LAUNCHED)
				{
					Logger.AddEventLogAsync(LOG_SERVICE_NAME, m_strEventName, m_strCategory, m_streamDesc);
				}
				else
				{
					Logger.AddEventLogAsync(LOG_SERVICE_NAME, m_strEventName, m_strCategory, m_streamDesc);
				}
			}

			// Clearing after each send keeps one record's values from leaking into the next.
			m_streamDesc = "";
			m_strEventName = "";
			m_strCategory = "";
		}

		/// <summary>
		/// Sets event name, category and description for one log type. GetItemValue is called with
		/// its two ref slots in different orders per branch, so check which slot each branch
		/// reports before changing it.
		/// </summary>
		private void m_SetEventDescription(KPILogType logType, string strItemID)
		{
			if (logType == KPILogType.MENU_MAIN_MENU_ITEM_SELECTED)
			{
				m_strEventName = LOG_EV_EVENT_NAME_SELECT;
				m_strCategory = LOG_CATEGORY_EV001;
				// For item "pic" and a full-screen app "a", the description becomes
				// "{item=pic;appid=a}".
				m_streamDesc = "{item=" + strItemID + ";appid=" + m_GetCurrentFullScreenAppID() + "}";
			}
			else if (logType == KPILogType.MENU_OTHER_VIEW_ITEM_SELECTED || logType == KPILogType.MENU_MAIN_MENU_SWITCH_ITEM_SELECTED)
			{
				m_strEventName = LOG_EV_EVENT_NAME_SELECT_VALUE;
				m_strCategory = LOG_EV_MAINMENU_TITLE_VALUE_NAME_SELECT;

				string pSelectedItemValueName = "";
				// The return value is discarded, so if the lookup fills nothing, sl_value is
				// reported empty.
				_ = Singleton<DataProvider>.GetInstance().GetItemKPIValue(strItemID, ref pSelectedItemValueName);
				FSLogger.InfoC(" pSelectedItemValueName : %s1", pSelectedItemValueName);

				m_streamDesc = "{sl_item=" + strItemID + ";sl_value=" + pSelectedItemValueName + ";appid=" + m_GetCurrentFullScreenAppID() + "}";
			}
			else if (logType == KPILogType.MENU_MAIN_MENU_LAUNCHED)
			{
				m_strEventName = LOG_EV_EVENT_SETTINGS_LAUNCHED;
				m_strCategory = LOG_EV_MAINMENU_LAUNCHED;
				string str = "";
				// Checks run in order of precedence: Bixby, then the two quick-setting callers,
				// then any non-empty caller, else remote control. With no caller name and no Bixby
				// launch, the description is "{launch=1}".
				if (Singleton<MenuControl>.GetInstance().GetLaunchBy() == CommonData.LAUNCH_BY_BIXBY)
				{
					str = LAUNCH_METHOD_BIXBY;
				}
				else if (Singleton<MenuControl>.GetInstance().GetCallerAppName() == CommonData.HOMESLIDER_QUICKSETTING_APP_NAME ||
						 Singleton<MenuControl>.GetInstance().GetCallerAppName() == CommonData.NUMBERPAD_QUICKSETTING_APP_NAME)
				{
					str = LAUNCH_METHOD_EDEN;
				}
				else if (Singleton<MenuControl>.GetInstance().GetCallerAppName() != null && Singleton<MenuControl>.GetInstance().GetCallerAppName() != string.Empty)
				{
					str = LAUNCH_METHOD_OTHERS;
				}
				else
				{
					str = LAUNCH_METHOD_REMOTE_CONTROL;
				}
				m_streamDesc = "{launch=" + str + "}";

			}
			else if (logType == KPILogType.MENU_MAIN_MENU_TERMINATED)
			{
				m_strEventName = LOG_EV_EVENT_SETTINGS_TERMINATED;
				m_strCategory = LOG_EV_MAINMENU_TERMINATED;
				long nDuration = 0;
				// Integer division drops the remainder, so 65400 becomes 65. The stored duration
				// is reset to 0 so the next session counts from zero.
				nDuration = CommonUtil.GetRunningDuration() / 1000;
				CommonUtil.SetRunningDuration(0);
				m_streamDesc = "{du=" + nDuration.ToString() + "}";
			}
			else if (logType == KPILogType.SQA_HDMI_LEVEL_ITEM_SELECTED)
			{
				m_strEventName = LOG_EV_EVENT_CLICK;
				m_strCategory = LOG_CATEGORY_EV001;
				string sLevel = "";
				string nHDMILevel = "";
				// The level text comes from the third ref slot.
				_ = Singleton<DataProvider>.GetInstance().GetItemValue(strItemID, ref nHDMILevel, ref sLevel);
				m_streamDesc = "{hdmilevel=" + sLevel + "}";
			}
			else if (logType == KPILogType.ACCESSIBILITY_SHORTCUT_SWITCH_ITEM_SELECTED)
			{
				m_strEventName = LOG_EV_ACCESSIBILITY_SHORTCUT_EVENT_SELECT;
				m_strCategory = LOG_EV_ACCESSIBILITY_SHORTCUT_SELECT;
				string nValue = "";
				string sValue = "";
				// Here the reported value comes from the second ref slot.
				_ = Singleton<DataProvider>.GetInstance().GetItemValue(strItemID, ref sValue, ref nValue);
				string status = "1";
				// Status drops to 0 when either the item itself or its path is disabled.
				if (!Singleton<DataProvider>.GetInstance().GetItemEnable(strItemID, false) || !Singleton<DataProvider>.GetInstance().GetItemPathEnable(strItemID))
				{
					status = "0";
				}
				m_streamDesc = "{item=" + strItemID + ";status=" + status + ";value=" + sValue + "}";
			}
			else if (logType == KPILogType.ACCESSIBILITY_SHORTCUT_OTHER_VIEW_ITEM_SELECTED)
			{
				m_strEventName = LOG_EV_ACCESSIBILITY_SHORTCUT_EVENT_SELECT_VALUE;
				m_strCategory = LOG_EV_ACCESSIBILITY_SHORTCUT_SELECT_VALUE;
				string nvalue = "";
				string svalue = "";
				_ = Singleton<DataProvider>.GetInstance().GetItemValue(strItemID, ref svalue, ref nvalue);
				// Status is fixed at 1 here, and the value comes from the third ref slot.
				m_streamDesc = "{item=" + strItemID + ";status= 1;value=" + nvalue + "}";
			}
			else if (logType == KPILogType.ACCESSIBILITY_SHORTCUT_ITEM_SELECTED)
			{
				m_strEventName = LOG_EV_ACCESSIBILITY_SHORTCUT_EVENT_SELECT;
				m_strCategory = LOG_EV_ACCESSIBILITY_SHORTCUT_SELECT;
				string nSelectedIndex = "";
				string pItemName = "";
				_ = Singleton<DataProvider>.GetInstance().GetItemValue(strItemID, ref pItemName, ref nSelectedIndex);
				string status = "1";
				if (!Singleton<DataProvider>.GetInstance().GetItemEnable(strItemID, false) || !Singleton<DataProvider>.GetInstance().GetItemPathEnable(strItemID))
				{
					status = "0";
				}
				FSLogger.Info("pItemName=%s", pItemName);
				// An empty item name is reported as value 0.
				if (pItemName == "")
				{
					m_streamDesc = "{item=" + strItemID + ";status=" + status + ";value= 0 }";
				}
				else
				{
					m_streamDesc = "{item=" + strItemID + ";status=" + status + ";value=" + pItemName + "}";
				}
			}
			else if (logType == KPILogType.ACCESSIBILITY_SHORTCUT_LAUNCHED)
			{
				// Sets no event fields; it only stores the start in milliseconds and as text for
				// the TERMINATED branch.
				m_nAccRunningDuration = 0;
				m_nAccRunningDuration = TimeManager.GetMillisecondsForCurrentTime();
				m_sStartTime = "";
				m_sStartTime = GetCurrentTimeUtilTime();
				FSLogger.InfoC("m_sStartTime =%s1", m_sStartTime);
			}
			else if (logType == KPILogType.ACCESSIBILITY_SHORTCUT_TERMINATED)
			{
				m_strEventName = LOG_EV_ACCESSIBILITY_SHORTCUT_EVENT_LAUNCHED;
				m_strCategory = LOG_EV_ACCESSIBILITY_SHORTCUT_LAUNCHED;
				// For a start of 1000000 and a current time of 1045500, the elapsed time is 45500
				// and du=45. Without an earlier LAUNCHED call, the start is still 0, so the whole
				// current millisecond value is used.
				m_nAccRunningDuration = TimeManager.GetMillisecondsForCurrentTime() - m_nAccRunningDuration;
				long nDuration = 0;
				nDuration = m_nAccRunningDuration / 1000;
				string sEndTime = GetCurrentTimeUtilTime();
				FSLogger.InfoC("sEndTime =%s1", sEndTime);
				m_streamDesc = "{st=" + m_sStartTime + ";et=" + sEndTime + ";du=" + nDuration.ToString() + "}";
			}
			else if (logType == KPILogType.MENU_DISPLAY_MODE_PORTRAIT_SCREEN_SELECTED)
			{
				m_strEventName = LOG_EVENT_DISPLAY_MODE;
				m_strCategory = LOG_CATEGORY_EV104;
				string sValue = "";
				string nValue = "";
				_ = Singleton<DataProvider>.GetInstance().GetItemValue(strItemID, ref nValue, ref sValue);
				// The display mode comes from the second ref slot.
				m_streamDesc = "{display_mode=" + nValue + ";content_source=org.tizen.menu}";
			}
			else if (logType == KPILogType.MENU_SPEAKER_TYPE_SELECTED)
			{
				m_strEventName = LOG_SPEAKER_TYPE_SELECT;
				m_strCategory = LOG_SPEAKER_SELECT_EV001;
				string speakerType = "";
				// Casting any parsed int to the enum succeeds. Item ID "1" gives
				// "{select=AudioOut;devname= ;devmodel= }", while "7" gives an empty select value.
				KPI_SPEAKER_TYPE sptype = (KPI_SPEAKER_TYPE)int.Parse(strItemID, CultureInfo.InvariantCulture);
				if (soundoutkeymap.ContainsKey(sptype))
				{
					_ = soundoutkeymap.TryGetValue(sptype, out speakerType);
				}
				m_streamDesc = "{select=" + speakerType + ";devname= ;devmodel= }";
				FSLogger.InfoC("menulogmgr->m_streamDesc.c_str() = %s1", m_streamDesc);
			}
			else if (logType == KPILogType.MENU_PICTURE_MODE_INTELLIGENT_MODE_SELECTED)
			{
				m_strEventName = LOG_EVENT_ADAPTIVE_PICTURE;
				m_strCategory = LOG_CATEGORY_EV001;
				string sValue = "";
				string nValue = "";
				_ = Singleton<DataProvider>.GetInstance().GetItemValue(strItemID, ref nValue, ref sValue);

				// Parses the third ref slot; non-numeric text throws and aborts this record.
				int nPictureModeint = int.Parse(sValue, CultureInfo.InvariantCulture);
				FSLogger.InfoC("nPictureMode = %d", nPictureModeint);
				LibavocEnum.AvocPictureModee nPictureMode = (LibavocEnum.AvocPictureModee)nPictureModeint;
				// Both AI auto modes map to pictureMode=1, optimized and bright map to 2, and any
				// other mode clears the description so m_AddEventLog skips the send.
				switch (nPictureMode)
				{
					case LibavocEnum.AvocPictureModee.AVOC_AI_PICTURE_MODE_AIAUTO1:
					case LibavocEnum.AvocPictureModee.AVOC_AI_PICTURE_MODE_AIAUTO2:
						m_streamDesc = "{entryPoint=1;pictureMode=1}";
						break;

					case LibavocEnum.AvocPictureModee.AVOC_AI_PICTURE_MODE_AIOPTIMIZED:
					case LibavocEnum.AvocPictureModee.AVOC_AI_PICTURE_MODE_AIBRIGHT:
						m_streamDesc = "{entryPoint=1;pictureMode=2}";
						break;

					default:
						FSLogger.InfoC("do not send the kpi.");
						m_streamDesc = "";
						break;
				}
			}
			else
			{
				// No fields are changed, so whatever values they already hold are what gets sent.
				FSLogger.InfoC("Not matched with any log types");
			}

			FSLogger.InfoC("m_streamDesc = %s1", m_streamDesc);
		}

		/// <summary>
		/// Returns the vconf string as read, and it is inserted directly into the appid field.
		/// </summary>
		private string m_GetCurrentFullScreenAppID()
		{
			string strAppID = "";
			strAppID = global::Tizen.TV.System.Vconf.GetString(CURRENT_FULL_SCREEN_APPID);

			FSLogger.InfoC("strAppID = %s1", strAppID);

			return strAppID;
		}
		/// <summary>
		/// Formats as Year-Month-Day-Hour:Minute:Second with no zero padding, so a minute of 5
		/// appears as "5", not "05". A dash, not a space, separates day and hour.
		/// </summary>
		private string GetCurrentTimeUtilTime()
		{
			String sCurrentTime = "";

			DateTime myTimeZone = Tizen.TV.Application.Utility.TimeUtil.CurrentTime;
			sCurrentTime += myTimeZone.Year;
			sCurrentTime += "-";
			sCurrentTime += myTimeZone.Month;
			sCurrentTime += "-";
			sCurrentTime += myTimeZone.Day;
			sCurrentTime += "-";
			sCurrentTime += myTimeZone.Hour;
			sCurrentTime += ":";
			sCurrentTime += myTimeZone.Minute;
			sCurrentTime += ":";
			sCurrentTime += myTimeZone.Second;
			FSLogger.InfoC("timeutiltime = %s1", sCurrentTime);
			return sCurrentTime;
		}
	}
}
