/*
 * Reads the JSON config file named by WizardContext.JsonUri and splits it into three sections: app
 * settings, library entries and page entries. The app settings are also copied into WizardContext,
 * and the other two are kept for callers to fetch through the getters. Any failure while reading
 * or parsing is logged and swallowed, leaving earlier or default data in place.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.IO;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.Wizard.Core
{
    /// <summary>
    /// Starts with a default AppData and empty lists, so the getters return usable objects even
    /// when no load has succeeded.
    /// </summary>
    internal class ParsedData
    {
        public AppData appData = new AppData();
        public List<LibData> activityList = new List<LibData>();
        public List<PageData> pageInfoList = new List<PageData>();
    }

    /// <summary>
    /// These defaults stay in effect for any field missing from the "app" entry, for example
    /// step_visible stays true.
    /// </summary>
    internal class AppData
    {
        public string bgm_path = "";
        public bool step_visible = true;
        public bool arrow_visible = true;
        public string jump_step_mode = "";
    }

    internal class LibData
    {
        public string name = "";
        public string style = "native";
    }

    internal class PageData
    {
        public string page_name = "";
        public string activity_name = "";
        public string lib_name = "";
        public string style = "native";
        public int group = 0;
        public int step_number = 0;
    }


    internal sealed class WizardDataParser : Singleton<WizardDataParser>
    {
        /// <summary>
        /// Its parts are replaced one at a time during a load. A failure partway through leaves a
        /// mix of new and old parts.
        /// </summary>
        private ParsedData wizardParsedData = new ParsedData();
        private object fileLock = new object();

        private const string SECTION_APP = "app";
        private const string SECTION_LIB = "lib";
        private const string SECTION_PAGES = "pages";

        internal void Initialize()
        {
            LoadWizardJsonFile();
        }

        internal AppData GetAppData()
        {
            return wizardParsedData.appData;
        }

        internal List<LibData> GetLibDataList()
        {
            return wizardParsedData.activityList;
        }


        /// <summary>
        /// These getters return the live objects, not copies, and a later load may clear or replace
        /// them.
        /// </summary>
        internal List<PageData> GetPageDataList()
        {
            return wizardParsedData.pageInfoList;
        }

        /// <summary>
        /// The JSON must have "app" as an array whose first element is used, plus "lib" and "pages"
        /// arrays. A missing section makes ToString run on null and throw; an empty "app" array
        /// throws at index 0. In both cases the exception goes to the catch below.
        /// </summary>
        private void LoadWizardJsonFile()
        {
            FSLogger.Info("LoadWizardJsonFile");
            try
            {
                string rawData = null;

                lock (fileLock)
                {
                    using (new CheckTime("LoadWizardJsonFile", "LoadWizardJsonFile"))
                    {
                        // WizardTypeStr must be assigned first. A null JsonUri makes ReadAllText
                        // throw, and the exception is only logged.
                        rawData = File.ReadAllText(WizardContext.GetInstance().JsonUri);
                    }
                }

                if (rawData?.Length > 0)
                {
                    FSLogger.Info("Cache Data:");
                    // Splitting on '}' drops each brace, so the log line adds one back; the last
                    // piece also gets a '}' appended.
                    ForEach(rawData.Split('}'), new Action<string>((item) =>
                        FSLogger.Info($"{item}}}", "", "", 0)));
                    var o = JObject.Parse(rawData);
                    if (JsonConvert.DeserializeObject<List<AppData>>(o[SECTION_APP].ToString()) != null)
                    {
                        wizardParsedData.appData = JsonConvert.DeserializeObject<List<AppData>>(o[SECTION_APP].ToString())[0];
                    }

                    // Copied only after the "app" section parses, so a failure earlier leaves the
                    // WizardContext values untouched.
                    WizardContext.GetInstance().BGMPath = wizardParsedData.appData.bgm_path;
                    WizardContext.GetInstance().StepVisible = wizardParsedData.appData.step_visible;
                    WizardContext.GetInstance().ArrowVisible = wizardParsedData.appData.arrow_visible;
                    WizardContext.GetInstance().JumpStepMode = wizardParsedData.appData.jump_step_mode;

                    var actList = o[SECTION_LIB];
                    wizardParsedData.activityList = JsonConvert.DeserializeObject<List<LibData>>(o[SECTION_LIB].ToString());

                    // Clear empties the old list object, which any caller holding an earlier
                    // GetPageDataList result still sees, before a new list replaces it. If the
                    // deserialize then throws, the field keeps the emptied old list.
                    wizardParsedData.pageInfoList.Clear();
                    wizardParsedData.pageInfoList = JsonConvert.DeserializeObject<List<PageData>>(o[SECTION_PAGES].ToString());
                }
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }
        }

        /// <summary>
        /// A small helper so the logging call above can run one action over each split piece.
        /// </summary>
        private static void ForEach<T>(IEnumerable<T> items, Action<T> action)
        {
            foreach (var item in items) action(item);
        }
    }
}
