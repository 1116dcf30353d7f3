/*
 * Records usage (KPI) events for the contents screens and the media player through the TV event
 * logger. Init fills a shared table that maps event names to category codes. AddEventLog checks a
 * name against that table, turns optional JSON details into a brace-wrapped key=value description,
 * and sends it under a feature name built from the TV year. SendOfficeViewerKPI sends an installer
 * result together with the app version read from the downloadable-app database. Both senders read
 * the shared table, so Init must run before either of them.
 */
using System;
using System.Collections.Generic;
using System.Text.Json;
using System.Text.Json.Nodes;
using Tizen.TV.Logger;

namespace Tizen.TV.Service.MyContents
{
    public static class MCKpiLogger
    {
        /// <summary>
        /// Maps the event names that callers pass to the category codes sent to the logger. Only
        /// InitEventList fills it, so it stays empty until Init runs.
        /// </summary>
        private static Dictionary<string, string> eventItems = new Dictionary<string, string>();
        private static JsonObject pageKPIInfo = new JsonObject();
        /// <summary>
        /// Cached year text, which stays null until the first successful read.
        /// </summary>
        private static string? tizenYear = null;

        public static string TizenYear
        {
            get
            {
                try
                {
                    // The configured year is read only once. If the read throws, "22" is returned
                    // without being cached, so the next access tries the read again.
                    if (string.IsNullOrEmpty(tizenYear))
                    {
                        int year = Tizen.TV.System.Config.system_info.GetCustomInt("com.quavilor/featureconf/product.tv_year");
                        MCLogger.E($"FMS systemInfoKeyTvYear:{year}");
                        tizenYear = year.ToString();
                    }

                    return tizenYear;
                } catch (Exception e)
                {
                    MCLogger.Log("Exception error = " + e.Message);
                    return "22";
                }
                
            }
        }

        public static void Init()
        {
            MCLogger.E("Init.");
            InitEventList();
        }

        private static void InitEventList()
        {
            // Clearing first lets Init run again without Add throwing on keys that already exist.
            eventItems.Clear();
            pageKPIInfo.Clear();

            eventItems.Add("B_HOME", "PG001");   //MyContents screen
            eventItems.Add("B_COTNENT", "PG002");   //original content screen
            eventItems.Add("MP_HOME", "PG301");   //media player screen

            //MediaPlayer
            eventItems.Add("SCREEN_MUTE", "EV301");    //Mute on/off
            eventItems.Add("MP_PREV", "EV302");    //play the previous song
            eventItems.Add("MP_PP", "EV303");    //pause or resume play
            eventItems.Add("MP_NEXT", "EV304");    //play the next song
            eventItems.Add("MP_SHUFFLE", "EV305");    //suffle play
            eventItems.Add("MP_REPEAT", "EV306");    //repeat play
            eventItems.Add("MP_SELECT_MUSIC", "EV307");    //select a music

            //My Contents
            eventItems.Add("FIRST_SELECT_ITEM", "EV001");     //FIRST SELECT initial category
            eventItems.Add("CONTENT_CLICK", "EV002");     //Play Video/Image/Music function
            eventItems.Add("OPEN_FILTER_OPTION", "EV003");     //Filter option pressed
            eventItems.Add("SELECT_FILTER", "EV004");     //Filter option item pressed
            eventItems.Add("OPEN_SORT_OPTION", "EV005");     //Sort option pressed
            eventItems.Add("SELECT_SORT", "EV006");     //Sort option item pressed
            eventItems.Add("OPEN_OPTION", "EV007");     //Option pressed
            eventItems.Add("SELECT_OPTION", "EV008");     //Option item pressed
            eventItems.Add("SELECT_INFO", "EV009");    //Info option pressed
            eventItems.Add("SELECT_DELETE", "EV010");    //Delete option pressed
            eventItems.Add("SEND_TO_USB", "EV011");    //Send to USB item pressed
            eventItems.Add("APKINSTALL", "EV012");   //installapp option (Office Viewer) pressed   
        }

        public static void AddEventLog(string eventName, JsonObject? optionDes = null)
        {
            MCLogger.Log("eventName = " + eventName);
            MCLogger.Log("optionDes = " + optionDes?.ToString() ?? "");

            try
            {
                // Unknown names are logged and dropped, and nothing is sent for them.
                if (!eventItems.ContainsKey(eventName))
                {
                    MCLogger.Log("Logger instance is null or don't contain eventname key, Fail!");
                    return;
                }

                string description = BuildDes(optionDes);
                MCLogger.Log("description = " + description);

                //Send event log(EventName, CategoryId, Description)
                string feature = TizenYear + "_mycontents";
                Tizen.TV.Logger.Logger.AddEventLogSync(feature, eventName, eventItems[eventName], description);
            }
            catch (Exception e)
            {
                // Any failure ends here and no event is sent. This includes a details object whose
                // values are not strings.
                MCLogger.Log("Exception error = " + e.Message);
            }
        }

        /// <summary>
        /// Each pair becomes key=value; in the object's order, followed by the fixed app id and
        /// version pair, all inside braces. For example, {"page":"2"} becomes
        /// {page=2;sappid=...;sappver=...}. With no details, only the fixed pair is placed inside
        /// the braces.
        /// </summary>
        private static string BuildDes(JsonObject? jsonObj)
        {
            string strTmpObj = "{";

            if (jsonObj == null)
            {
                strTmpObj += "sappid=com.quavilor.tv.mycontents" + ";" + "sappver=5.24.11291";
                strTmpObj += "}";
                return strTmpObj;
            }
            // The object is serialized to text and read back as a string-to-string map, so every
            // value must be a JSON string; a number or a nested object makes Deserialize throw.
            Dictionary<string, string>? dict = JsonSerializer.Deserialize<Dictionary<string, string>>(jsonObj.ToString());

            MCLogger.E("check obj");
            if (dict == null)
            {
                return strTmpObj;
            }
            foreach (KeyValuePair<string, string> pair in dict)
            {
                strTmpObj += pair.Key;
                strTmpObj += "=";
                strTmpObj += pair.Value;
                strTmpObj += ";";
            }
            strTmpObj += "sappid=com.quavilor.tv.mycontents" + ";" + "sappver=5.24.11291";
            strTmpObj += "}";
            MCLogger.E("Build Des, des = " + strTmpObj);
            return strTmpObj;
        }

        public static void SendOfficeViewerKPI(string ret)
        {
            // The final send here is outside any try and indexes eventItems directly, so if Init
            // has not run, it throws KeyNotFoundException to the caller.
            string feature = TizenYear + "_mycontents";
            string eventName = "APKINSTALL";
            // This version is sent when the app lookup fails.
            string version = "0.0.0";
            try
            {
                var db = new Tizen.TV.DownloadableApplications.AppDB();
                var app = db.GetDownloadableApp("3202408036463");
                version = app.Version;
            }
            catch (Exception e)
            {
                MCLogger.Log("e = " + e);
            }
            // Doubled braces in the interpolated string produce the literal braces around the
            // description.
            string description = $"{{ret={ret};sappid=com.quavilor.officeviewer;sappver={version}}}";
            MCLogger.Log("description = " + description);

            //Send event log(EventName, CategoryId, Description)
            Tizen.TV.Logger.Logger.AddEventLogSync(feature, eventName, eventItems[eventName], description);
        }
    }
}
