/*
 * Shared helpers for the music player, held behind one static Instance: disposing views, showing
 * popups, keeping the calling app name and a popup-shown flag, and formatting colours, dates and
 * times for display and voice guide text. ShowErrorPopup checks MPMusicplayerStatusMachine and
 * raises the error popup only when that machine is in its init-error status, setting the popup
 * flag first. The time helpers share one split of seconds into hours, minutes and seconds.
 * GetTimeString builds a clock string, while GetSliderVoiceText uses the private getTimeString to
 * build spoken phrases from text resources. The public listView, adapter and flag fields are plain
 * shared state with no logic here.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.Json.Nodes;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.MyContents;
using Tizen.TV.UIFW.UIConfig;

namespace Tizen.TV.Service.MyContents
{
    internal class MPMusicPlayerUtility
    {
        /// <summary>
        /// Returns the one object held in the static readonly field declared further down.
        /// </summary>
        public static MPMusicPlayerUtility Instance
        {
            get
            {
                return instance;
            }
        }

        /// <summary>
        /// Detaches a View from its parent first, then calls a public method named Dispose found by
        /// reflection on the runtime type; null input returns at once.
        /// </summary>
        public void ComponentDispose(Object obj)
        {
            MCLogger.E("ComponentDispose");

            if (obj == null)
            {
                return;
            }

            // Objects that are not a View skip the detach step and go straight to disposal.
            View view = obj as View;
            if (view != null)
            {
                // Remove from parent view if it has
                view.GetParent()?.Remove(view);
            }

            // Call Dispose() method of obj by reflection
            Type type = obj.GetType();
            if (type != null)
            {
                MethodInfo mi = type.GetMethod("Dispose");
                // If the type has no public Dispose, mi is null and nothing is called.
                mi?.Invoke(obj, null);
            }
        }

        //************************************************************Popup Controller***************************
        /// <summary>
        /// popup flags
        /// </summary>
        private string calledAppName = "";
        /// <summary>
        /// Set to true by ShowErrorPopup before the error popup is shown; nothing in this class
        /// clears it, so SetPopupShow(false) is the only way back.
        /// </summary>
        private bool popupShow;

        /// <summary>
        /// error popup show
        /// </summary>
        /// <param name="rsp"></param>
        /// <param name="skipFlag"></param>
        public void ShowErrorPopup(string rsp, bool skipFlag)
        {
            MCLogger.E($"rsp = [{rsp}], skipFlag = [{skipFlag}]");

            JsonObject jsonParam = new JsonObject();
            jsonParam["msgContent"] = rsp;
            jsonParam["showskip"] = skipFlag;

            // The popup is shown only in MusicPlayer_InitPlayerError; in any other status the call
            // returns without setting the flag or showing anything.
            if (MPMusicplayerStatusMachine.MusicPlayerGetCurrentStatus() !=
                MusicPlayerStatusMachine_Status.MusicPlayer_InitPlayerError)
            {
                return;
            }

            Instance.SetPopupShow(true);

            PopupController.ShowPopup(MCCommonDefine.PopupType.MusicplayerErrorPopup, null, jsonParam, null);
        }

        /// <summary>
        /// show info popup
        /// </summary>
        public void ShowInfoPopup(MCCommonDefine.PopupType type, JsonObject parameter, Object obj = null)
        {
            MCLogger.E("Show musicplayer Info Popup!");

            // Passes the type, parameters and object straight to PopupController without touching
            // popupShow, unlike ShowErrorPopup.
            PopupController.ShowPopup(type, null, parameter, obj);
        }

        //calledAppName
        public void SetCalledAppName(string appname)
        {
            calledAppName = appname;
        }

        public string GetCalledAppName()
        {
            return calledAppName;
        }

        public void SetPopupShow(bool show)
        {
            MCLogger.E($"SetPopupShow: [{show}]");
            popupShow = show;
        }

        public bool GetPopupShow()
        {
            return popupShow;
        }

        /************************************************ common function ***********************/
        private static readonly MPMusicPlayerUtility instance = new MPMusicPlayerUtility();

        /// <summary>
        /// Turns a colour string of one leading character plus six hex digits into RGBA floats from
        /// 0 to 1, with alpha given as a percentage. Example: "#FF8000" with alpha 50 gives r 255,
        /// g 128, b 0 and 255*50/100 = 127 by integer division, so the result is about [1, 0.502,
        /// 0, 0.498].
        /// </summary>
        public float[] GetHighContrast(string value, int alpha)
        {
            float[] arrValue = new float[4];

            // Substring needs at least seven characters, and a shorter string throws; the first
            // character is skipped, and Convert.ToInt32 with base 16 accepts the added 0x prefix.
            float rValue = Convert.ToInt32("0x" + value.Substring(1, 2), 16);
            float gValue = Convert.ToInt32("0x" + value.Substring(3, 2), 16);
            float bValue = Convert.ToInt32("0x" + value.Substring(5, 2), 16);

            float alphaValue = 0;
            // An alpha of 0 leaves alphaValue at 0, a fully transparent result; otherwise the
            // integer 255*alpha/100 is passed through intTryParse as a string.
            if (alpha != 0)
            {
                alphaValue = (float)MCUtility.GetInstance().intTryParse((255 * alpha / 100) + "");
            }

            // Float division by 255 scales each channel into the range 0 to 1.
            arrValue[0] = (float)(rValue / 255);
            arrValue[1] = (float)(gValue / 255);
            arrValue[2] = (float)(bValue / 255);
            arrValue[3] = (float)(alphaValue / 255);

            return arrValue;
        }

        /**
* Get date string from epoch time
* @param {double} second
* @returns {string}
**/
        public string GetDateString(double second)
        {
            string dateText = "";

            MCLogger.E($"GetDateString second: [{second}]");

            // Zero seconds is treated as no date and returns an empty string.
            if (second != 0)
            {
                // The offset is added to the epoch before moving to local time, so the result shows
                // in local time.
                DateTime dateTime = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
                // second counts seconds since the Unix epoch in UTC.
                dateTime = dateTime.AddSeconds(second);
                dateTime = dateTime.ToLocalTime();

                dateText = MCUtility.GetInstance().GetDateText(dateTime);
            }
            return dateText;
        }

        /**
* Convert time[ms] to string.
* @param {long} ms
* @returns {string}
**/
        public string GetTimeString(long ms)
        {
            // Integer division drops any part below a full second, so 1999 ms counts as 1 second.
            long time = (long)ms / 1000;
            string curwatchtimeText = "";

            try
            {
                // Example: 3,725,000 ms gives time 3725, so hh 1, mm 2, ss 5 and the text
                // "01:02:05"; 65,000 ms gives "01:05" because the hour part is left out when it is
                // zero.
                long hh = time / 3600;
                long mm = (time % 3600) / 60;
                long ss = time % 60;

                // set hr
                if (hh > 0)
                {
                    // Hours are padded to two digits only below 10; 100 hours shows as "100".
                    if (hh < 10)
                    {
                        curwatchtimeText = curwatchtimeText + "0" + hh;
                    }
                    else
                    {
                        curwatchtimeText = curwatchtimeText + hh;
                    }

                    curwatchtimeText = curwatchtimeText + ":";
                }

                //Set Minutes
                if (mm < 10)
                {
                    curwatchtimeText = curwatchtimeText + "0" + mm;
                }
                else
                {
                    curwatchtimeText += mm;
                }

                curwatchtimeText += ":";

                //Set Seconds
                if (ss < 10)
                {
                    curwatchtimeText = curwatchtimeText + "0" + ss;
                }
                else
                {
                    curwatchtimeText += ss;
                }
            }
            catch (Exception e)
            {
                MCLogger.E("Catch error: [" + e.Message + "]");
            }

            return curwatchtimeText;
        }

        /**
  * get time for voiceText
  * @param {unsigned long long} cur_ms
  * @param {unsigned long long} total_ms
  * @returns {string}
  **/
        public string GetSliderVoiceText(long cur_ms, long total_ms)
        {
            // Builds the spoken slider position. With a positive total, the control bar label and
            // the current time in words fill {0} of the TIME_OF_TOTALTIME template, and the total
            // time in words fills {1}. Otherwise only the current time in words is returned.
            MCLogger.E($"GetSliderVoiceText cur_ms = [{cur_ms}],total_ms = [{total_ms}]");
            string voiceText = "";

            long cur_time = (long)cur_ms / 1000;
            string str = "";
            try
            {
                // The label prefix is added only when a total is known, so a zero or negative
                // total gives just the time phrase.
                if (total_ms > 0)
                {
                    str = TextResources.TextResources.Resources.COM_TV_SID_COTROL_BAR + ", ";
                }

                str += getTimeString(cur_time);
            }
            catch (Exception e)
            {
                MCLogger.E("Catch error: [" + e.Message + "]");
            }

            // Example: cur_ms 65000 and total_ms 200000 put the label, ", " and the words for 1
            // minute and 5 seconds into {0}, and the words for 3 minutes and 20 seconds into {1}.
            if (total_ms > 0)
            {
                long total_time = (long)total_ms / 1000;
                string total_str = getTimeString(total_time);

                voiceText = TextResources.TextResources.Resources.TV_SID_VOICEGUIDE_TIME_OF_TOTALTIME;
                // If the template resource is null, the method returns null rather than an empty
                // string.
                if (voiceText != null)
                {
                    voiceText = voiceText.Replace("{0}", str);
                    voiceText = voiceText.Replace("{1}", total_str);
                }
            }
            else
            {
                voiceText = str;
            }

            MCLogger.E(" str: [" + voiceText + "]");

            return voiceText;
        }

        /// <summary>
        /// Spells out whole seconds as hour, minute and second phrases from text resources. It
        /// picks the singular resource for a count of 1 and the {0} template for larger counts.
        /// Zero parts are skipped, so 0 gives an empty string and 3600 gives only the hour phrase.
        /// </summary>
        private string getTimeString(long time)
        {
            string cur_str = "";
            long hour = time / 3600;
            long minute = (time % 3600) / 60;
            long second = time % 60;

            if (hour > 0)
            {
                if (1 == hour)
                {
                    cur_str += TextResources.TextResources.Resources.COM_SID_1_HOUR;
                }
                else if (hour > 1)
                {
                    // cur_str is still empty here, so plain assignment gives the same text as
                    // appending would.
                    cur_str = TextResources.TextResources.Resources.COM_TV_SID_MIX_HOURS_KR_BLANK?.Replace("{0}",
                        hour.ToString());
                }

                MCLogger.E("cur_str hour: [" + cur_str + "]");
            }

            if (minute > 0)
            {
                // A separator is added only when an earlier part was written.
                if (hour > 0)
                {
                    cur_str += ", ";
                }

                if (1 == minute)
                {
                    cur_str += TextResources.TextResources.Resources.COM_SID_1_MINUTE_KR_BLANK;
                }
                else if (minute > 1)
                {
                    cur_str += TextResources.TextResources.Resources.COM_SID_MIX_MINUTES?.Replace("{0}",
                        minute.ToString());
                }

                MCLogger.E("cur_str attach minute: [" + cur_str + "]");
            }

            if (second > 0)
            {
                if (hour > 0 || minute > 0)
                {
                    cur_str += ",";
                }

                if (1 == second)
                {
                    cur_str += TextResources.TextResources.Resources.COM_SID_1_SECOND;
                }
                else if (second > 1)
                {
                    cur_str += TextResources.TextResources.Resources.COM_TV_SID_MIX_SECONDS?.Replace("{0}",
                        second.ToString());
                }

                MCLogger.E("cur_str attach second: [" + cur_str + "]");
            }

            return cur_str;
        }

        /// <summary>
        /// listView muasic list
        /// </summary>
        public ListV listView = null;
        /// <summary>
        /// Public fields reachable through Instance; this class never reads or writes them beyond
        /// their initial values.
        /// </summary>
        public MPMusicListBridge adapter = null;

        public bool contentready = true;
        /// <summary>
        /// Both flags start true and are not read or changed by this class.
        /// </summary>
        public bool blockPlay = true; //operation lock;
    }
}
