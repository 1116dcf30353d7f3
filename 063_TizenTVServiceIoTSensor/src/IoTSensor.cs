/*
 * Wraps a native sensor library and the ambient info settings, which are stored as one JSON string
 * under a vconf key, in static methods. A static constructor uses Cynara to check that the calling
 * process holds the platform privilege before any member can run. Sensor state, callback
 * registration and every ambient info setter pass straight to Interop.SensorApi, which reports
 * success as a bool. The ambient info getters instead read the vconf string, parse it as a JSON
 * object and pick one key. When that key is absent, they write a default back through the matching
 * native setter and return that default. The ambient info methods and
 * UnregisterAmbientInfoCallback log exceptions and return fallback values, while the other sensor
 * and callback methods let exceptions reach the caller.
 */
using System;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Text.Json.Nodes;
using Tizen.TV.System;
using Tizen.TV.Security.Privilege;
using Log = Tizen.Log;
using System.IO;

namespace Tizen.TV.Service.IoT.Sensor
{
    /// <summary>
    /// Class for Service IoT sensor
    /// </summary>
    public class IoTSensor
    {
        /// <summary>
        /// Log tag shared by every Log call in this class.
        /// </summary>
        private const string Tag = "lib_iot_sensor_cs";
        /// <summary>
        /// vconf key that holds all ambient info settings as one JSON object; every ambient info
        /// getter reads the whole string and picks a single key from it.
        /// </summary>
        private static readonly string VOCNF_AMBIENT_INFO_SETTING = "db/ambient_info/setting";
        /// <summary>
        /// JSON keys looked up by the typed getters below; GetAmbientInfoSettingValue takes its key
        /// from the caller instead.
        /// </summary>
        private static readonly string SETTING_TYPE_SENSITIVITY = "sensitivity";
        private static readonly string SETTING_TYPE_DISPLAY_TIME = "display_time";
        private static readonly string SETTING_TYPE_MESSAGE = "last_message";
        private static readonly string SETTING_TYPE_BG_CONTENT = "bg_content_name";
        private static readonly string SETTING_TYPE_SLIDE_TIME = "slide_time";
        private static readonly string SETTING_TYPE_WIDGET_ORDER = "widget_order";

        /// <summary>
        /// Runs once, before the first use of any static member. An exception here surfaces as
        /// TypeInitializationException and is rethrown on every later use, so a process that fails
        /// the check cannot call any method of the class.
        /// </summary>
        static IoTSensor()
        {
            // label and uid identify this process as the subject of the privilege check; client
            // stays empty and is passed as is.
            string label;
            string uid;
            string client = "";
            // http://tizen.org/privilege/internal/default/platform    //   tpk
            // http://tizen.org/privilege/internal/core/platform       //   rpm
            string priv = "http://tizen.org/privilege/internal/default/platform";

            //  Initialize Cynara
            if (Cynara.CynaraInitialize(false) != 0)
            {
                // Thrown before the try block is entered, so CynaraFinish is not called on this
                // path.
                throw new Exception("Cynara Initialization Fail");
            }

            // The finally releases Cynara whether the check passes, is denied, or throws, for
            // example when the attr file cannot be read.
            try
            {
                //  Get Label
                label = File.ReadAllText("/proc/self/attr/current");

                //  Get UID
                uid = Cynara.GetUid();

                //  Cynara Checking
                if (Cynara.CynaraCheck(label, client, uid, priv) != Cynara.CynaraReturn.CYNARA_API_ACCESS_ALLOWED)
                {
                    // Any result other than CYNARA_API_ACCESS_ALLOWED, including error codes, is
                    // treated as a denial.
                    throw new MethodAccessException("You should add this privilege (" + priv + ") in your app");
                }

            }
            finally
            {
                Cynara.CynaraFinish();
            }
        }

        /// <summary>
        /// Sensor type
        /// </summary>
        public enum SensorType
        {
            /// <summary>
            /// light sensor
            /// </summary>
            LightSensor,
            /// <summary>
            /// sound sensor
            /// </summary>
            SoundSensor,
            /// <summary>
            /// camera sensor
            /// </summary>
            CameraSensor,
        }

        /// <param name="sensorType">Sensort type parameter that are written above</param>
        /// <summary>
        /// Gets state of 'sensorType'
        /// </summary>
        public static bool GetSensorActiveValue(SensorType sensorType)
        {
            // No try block here, so exceptions from Interop.SensorApi reach the caller without
            // being logged.
            bool ret = Interop.SensorApi.GetActiveValue(sensorType);
            Log.Info(Tag, "GetSensorActiveValue : " + ret);

            return ret;
        }

        /// <param name="sensorType">Sensort type parameter that are written above</param>
        /// <param name="bOn">on/off that are written above</param>
        /// <summary>
        /// Sets state of 'sensorType'
        /// </summary>
        public static bool SetSensorActiveValue(SensorType sensorType, bool bOn)
        {
            // The native result is only logged and returned; nothing here checks it or retries.
            bool ret = Interop.SensorApi.SetActiveValue(sensorType, bOn);
            Log.Info(Tag, "SetSensorActiveValue : " + ret);

            return ret;
        }

        /// <summary>
        /// Registers 'activation' callback
        /// </summary>
        public static bool RegisterSensorActivationCallback(Callback cb, IntPtr userData)
        {
            // The pointer stays valid only while the delegate is reachable, so the caller must
            // keep a reference to cb for as long as it is registered.
            var callbackPointer = Marshal.GetFunctionPointerForDelegate(cb);
            bool ret = Interop.SensorApi.RegisterActivationCallback(callbackPointer, userData);
            Log.Info(Tag, "RegisterSensorActivationCallback : " + ret);

            return ret;
        }

        /// <summary>
        /// Unregisters 'activation' callback
        /// </summary>
        public static bool UnregisterSensorActivationCallback(Callback cb)
        {
            // Like registration, this marshals cb to a pointer and hands only that pointer to the
            // native side.
            var callbackPointer = Marshal.GetFunctionPointerForDelegate(cb);
            bool ret = Interop.SensorApi.UnregisterActivationCallback(callbackPointer);
            Log.Info(Tag, "UnregisterSensorActivationCallback : " + ret);

            return ret;
        }

        /// <summary>
        /// Registers 'ambient info' callback
        /// </summary>
        public static bool RegisterAmbientInfoCallback(AmbientInfoCallback cb, IntPtr userData)
        {
            // Unlike the unregister method below, this method has no try block, so a null cb or a
            // native failure throws to the caller.
            var callbackPointer = Marshal.GetFunctionPointerForDelegate(cb);
            bool ret = Interop.SensorApi.RegisterAmbientInfoCallback(callbackPointer, userData);
            Log.Info(Tag, "RegisterAmbientInfoCallback : " + ret);

            return ret;

        }

        // unregister ambient info callback.
        public static bool UnregisterAmbientInfoCallback(AmbientInfoCallback cb)
        {
            // Failures here, such as the ArgumentNullException that GetFunctionPointerForDelegate
            // throws for a null cb, are logged and reported as false.
            try
            {
                var callbackPointer = Marshal.GetFunctionPointerForDelegate(cb);

                bool ret = Interop.SensorApi.UnregisterAmbientInfoCallback(callbackPointer);

                Log.Info(Tag, "UnregisterAmbientInfoCallback : " + ret);

                return ret;
            }
            catch (Exception e)
            {
                Log.Error(Tag, "[catch error] : " + e.Message);
            }

            return false;
        }

        /// <summary>
        /// Gets all settings of Ambient info
        /// </summary>
        public static string GetAmbientInfoAllSettingValues()
        {
            try
            {
                // Returns the raw JSON text without parsing it; a Vconf exception yields an empty
                // string instead.
                string result = Vconf.GetString(VOCNF_AMBIENT_INFO_SETTING);

                return result;
            }
            catch (Exception e)
            {
                Log.Error(Tag, "[catch error] : " + e.Message);
            }

            return "";
        }

        /// <summary>
        /// Gets Ambient info value specified 'settings'
        /// </summary>
        public static bool GetAmbientInfoSettingValue(string settingType)
        {
            try
            {
                // An empty or missing settings string means nothing is stored, and it reads as off
                // without any write-back.
                string strSettings = Vconf.GetString(VOCNF_AMBIENT_INFO_SETTING);
                if (string.IsNullOrEmpty(strSettings))
                {
                    return false;
                }

                // JsonNode.Parse returns null for the literal null, which the ?. handles. A root
                // that is not an object, such as [1], makes AsObject throw, and malformed text
                // makes Parse throw; both land in the catch and give false.
                JsonObject jsonObject = (JsonNode.Parse(strSettings))?.AsObject();
                if (jsonObject == null)
                {
                    Log.Info(Tag, "jsonObject == null");
                    return false;
                }

                // The key lookup is case-sensitive. An absent key is written back as off through
                // the native setter, whose result is ignored.
                if (!jsonObject.ContainsKey(settingType))
                {
                    Log.Info(Tag, "!jsonObject.ContainsKey(" + settingType + ")");

                    Interop.SensorApi.SetAmbientInfoSettingValue(settingType, false);

                    return false;
                }

                // ToString on a string node gives its text without quotes, so {"x":"on"} yields
                // on. A JSON null value makes the indexer return null, so ToString throws and the
                // catch returns false.
                string strResult = jsonObject[settingType].ToString();

                Log.Info(Tag, $"strSettings[{strSettings}], strResult[{strResult}]");

                // Only the exact, case-sensitive text on gives true; "On", "true" and a JSON true,
                // which prints as true, all give false.
                return (strResult == "on" ? true : false);

            }
            catch (Exception e)
            {
                // Only the stack trace is logged here, not the exception message.
                Log.Error(Tag, "Exception StackTrace: " + e.StackTrace);
            }

            return false;
        }

        /// <param name="settingType">Setting type parameter that are written above</param>
        /// <param name="bOn">on/off that are written above</param>
        /// <summary>
        /// Sets Ambient info value specified 'settings'
        /// </summary>
        public static bool SetAmbientInfoSettingValue(string settingType, bool bOn)
        {
            try
            {
                // settingType is passed through unchecked, so any key name reaches the native
                // setter.
                bool ret = Interop.SensorApi.SetAmbientInfoSettingValue(settingType, bOn);
                Log.Info(Tag, "SetSensorActiveValue : " + ret);

                return ret;
            }
            catch (Exception e)
            {
                Log.Error(Tag, "[catch error] : " + e.Message);
            }

            return false;
        }

        /// <summary>
        /// Gets Ambient info sensitivity level
        /// </summary>
        public static int GetAmbientInfoSensitivityLevel()
        {
            try
            {
                // -1 marks that no sensitivity is available on the empty, null-root and
                // missing-key paths.
                string strSettings = Vconf.GetString(VOCNF_AMBIENT_INFO_SETTING);
                if (string.IsNullOrEmpty(strSettings))
                {
                    return -1;
                }

                Log.Info(Tag, "strSettings : " + strSettings);

                JsonObject jsonObject = (JsonNode.Parse(strSettings))?.AsObject();
                if (jsonObject == null)
                {
                    Log.Info(Tag, "jsonObject == null");
                    return -1;
                }

                if (!jsonObject.ContainsKey(SETTING_TYPE_SENSITIVITY))
                {
                    Log.Info(Tag, "!jsonObject.ContainsKey(" + SETTING_TYPE_SENSITIVITY + ")");

                    // Stores -1 through the native setter, ignoring its result, before returning
                    // the same -1.
                    Interop.SensorApi.SetAmbientInfoSensitivityLevel(-1);

                    return -1;
                }

                // A JSON number 3 and a JSON string "3" both print as 3 here, so either form
                // parses.
                string strResult = jsonObject[SETTING_TYPE_SENSITIVITY].ToString();

                Log.Info(Tag, $"strSettings[{strSettings}], strResult[{strResult}]");

                // NumberStyles.Any with the invariant culture accepts " 3 ", "+3", "1,000" (giving
                // 1000) and "3.0" (giving 3). A fractional value such as "3.5", or text such as
                // high, makes int.Parse throw.
                int iSensitivity = int.Parse(strResult, NumberStyles.Any, CultureInfo.InvariantCulture);

                Log.Info(Tag, $"strResult[{strResult}], iSensitivity[{iSensitivity}]");

                return iSensitivity;

            }
            catch (Exception e)
            {
                Log.Error(Tag, "Exception StackTrace: " + e.StackTrace);
            }

            // Reached after any exception, including a value that int.Parse rejects, and returns 0
            // rather than -1.
            return 0;
        }

        /// <param name="level">Sensitivity get value number</param>
        /// <summary>
        /// Sets Ambient info sensitivity level
        /// </summary>
        public static bool SetAmbientInfoSensitivityLevel(int level)
        {
            try
            {
                // level is passed on without a range check; -1 is the value the getter itself
                // stores when the key is missing.
                bool ret = Interop.SensorApi.SetAmbientInfoSensitivityLevel(level);
                Log.Info(Tag, "SetSensorActiveValue : " + ret);

                return ret;

            }
            catch (Exception e)
            {
                Log.Error(Tag, "[catch error] : " + e.Message);
            }

            return false;

        }

        /// <summary>
        /// Gets Ambient info display time.
        /// </summary>
        public static int GetAmbientInfoDisplayTime()
        {
            try
            {
                string strSettings = Vconf.GetString(VOCNF_AMBIENT_INFO_SETTING);
                if (string.IsNullOrEmpty(strSettings))
                {
                    return -1;
                }

                Log.Info(Tag, "strSettings : " + strSettings);

                JsonObject jsonObject = (JsonNode.Parse(strSettings))?.AsObject();
                if (jsonObject == null)
                {
                    Log.Info(Tag, "jsonObject == null");
                    return -1;
                }

                if (!jsonObject.ContainsKey(SETTING_TYPE_DISPLAY_TIME))
                {
                    Log.Info(Tag, "!jsonObject.ContainsKey(" + SETTING_TYPE_DISPLAY_TIME + ")");

                    // A missing display time is stored natively as -1, and that result is ignored.
                    Interop.SensorApi.SetAmbientInfoDisplayTime(-1);

                    return -1;
                }

                string strResult = jsonObject[SETTING_TYPE_DISPLAY_TIME].ToString();

                // Parsed with the same rules as sensitivity: "10" and 10 both give 10, while "ten"
                // throws.
                int iDisplaytime = int.Parse(strResult, NumberStyles.Any, CultureInfo.InvariantCulture);
                Log.Info(Tag, $"strResult[{strResult}], iDisplaytime[{iDisplaytime}]");

                return iDisplaytime;

            }
            catch (Exception e)
            {
                Log.Error(Tag, "Exception StackTrace: " + e.StackTrace);
            }

            // Unlike the sensitivity and slide time getters, an exception here also ends in -1.
            return -1;
        }

        /// <param name="sec">Display Time get value number</param>
        /// <summary>
        /// Sets Ambient info display time
        /// </summary>
        public static bool SetAmbientInfoDisplayTime(int sec)
        {
            try
            {
                bool ret = Interop.SensorApi.SetAmbientInfoDisplayTime(sec);
                Log.Info(Tag, "SetSensorActiveValue : " + ret);

                return ret;

            }
            catch (Exception e)
            {
                Log.Error(Tag, "[catch error] : " + e.Message);
            }

            return false;
        }

        /// <summary>
        /// Gets Ambient info message.
        /// </summary>
        public static string GetAmbientInfoMessage()
        {
            try
            {
                string strSettings = Vconf.GetString(VOCNF_AMBIENT_INFO_SETTING);
                if (string.IsNullOrEmpty(strSettings))
                {
                    return "";
                }

                Log.Info(Tag, "strSettings : " + strSettings);

                JsonObject jsonObject = (JsonNode.Parse(strSettings))?.AsObject();
                if (jsonObject == null)
                {
                    Log.Info(Tag, "jsonObject == null");
                    return "";
                }

                if (!jsonObject.ContainsKey(SETTING_TYPE_MESSAGE))
                {
                    Log.Info(Tag, "!jsonObject.ContainsKey(" + SETTING_TYPE_MESSAGE + ")");

                    // A missing message is written back as an empty string, which is also the
                    // value returned.
                    Interop.SensorApi.SetAmbientInfoMessage("");

                    return "";
                }

                // A string node gives its text without quotes, while a number or object node gives
                // its JSON text.
                string strResult = jsonObject[SETTING_TYPE_MESSAGE].ToString();
                Log.Info(Tag, " strResult[" + strResult + "]");

                return strResult;

            }
            catch (Exception e)
            {
                Log.Error(Tag, "Exception StackTrace: " + e.StackTrace);
            }

            return "";
        }

        /// <param name="msg">String to set some message</param>
        /// <summary>
        /// Sets Ambient info message
        /// </summary>
        public static bool SetAmbientInfoMessage(string msg)
        {
            try
            {
                // msg is handed to the native side as given; no length or content check happens
                // here.
                bool ret = Interop.SensorApi.SetAmbientInfoMessage(msg);
                Log.Info(Tag, "SetSensorActiveValue : " + ret);

                return ret;

            }
            catch (Exception e)
            {
                Log.Error(Tag, "[catch error] : " + e.Message);
            }

            return false;

        }

        /// <summary>
        /// Gets Ambient info BG name
        /// </summary>
        public static string GetAmbientInfoBackgroundContent()
        {
            try
            {
                string strSettings = Vconf.GetString(VOCNF_AMBIENT_INFO_SETTING);
                if (string.IsNullOrEmpty(strSettings))
                {
                    return "";
                }

                Log.Info(Tag, "strSettings : " + strSettings);

                JsonObject jsonObject = (JsonNode.Parse(strSettings))?.AsObject();
                if (jsonObject == null)
                {
                    Log.Info(Tag, "jsonObject == null");
                    return "";
                }

                if (!jsonObject.ContainsKey(SETTING_TYPE_BG_CONTENT))
                {
                    Log.Info(Tag, "!jsonObject.ContainsKey(" + SETTING_TYPE_BG_CONTENT + ")");

                    // A missing background name is reset natively to an empty string before
                    // returning empty.
                    Interop.SensorApi.SetAmbientInfoBackgroundContent("");

                    return "";
                }

                // Returns the stored name as text, or JSON text if the value is not a string.
                string strResult = jsonObject[SETTING_TYPE_BG_CONTENT].ToString();
                Log.Info(Tag, " strResult[" + strResult + "]");

                return strResult;

            }
            catch (Exception e)
            {
                Log.Error(Tag, "Exception StackTrace: " + e.StackTrace);
            }

            return "";
        }

        /// <param name="bgname">String to content name that you want to set background</param>
        /// <summary>
        /// Sets Ambient info BG name
        /// </summary>
        public static bool SetAmbientInfoBackgroundContent(string bgname)
        {
            try
            {
                // bgname is forwarded unchanged; the result is logged and returned.
                bool ret = Interop.SensorApi.SetAmbientInfoBackgroundContent(bgname);
                Log.Info(Tag, "SetAmbientInfoBackgroundContent : " + ret);

                return ret;

            }
            catch (Exception e)
            {
                Log.Error(Tag, "[catch error] : " + e.Message);
            }

            return false;

        }

        /// <summary>
        /// Gets Ambient info slide time.
        /// </summary>
        public static int GetAmbientInfoSlideTime()
        {
            try
            {
                string strSettings = Vconf.GetString(VOCNF_AMBIENT_INFO_SETTING);
                if (string.IsNullOrEmpty(strSettings))
                {
                    return -1;
                }

                Log.Info(Tag, "strSettings : " + strSettings);

                JsonObject jsonObject = (JsonNode.Parse(strSettings))?.AsObject();
                if (jsonObject == null)
                {
                    Log.Info(Tag, "jsonObject == null");
                    return -1;
                }

                if (!jsonObject.ContainsKey(SETTING_TYPE_SLIDE_TIME))
                {
                    Log.Info(Tag, "!jsonObject.ContainsKey(" + SETTING_TYPE_SLIDE_TIME + ")");

                    // A missing slide time is stored natively as -1, and the result of that call
                    // is ignored.
                    Interop.SensorApi.SetAmbientInfoSlideTime(-1);

                    return -1;
                }

                string strResult = jsonObject[SETTING_TYPE_SLIDE_TIME].ToString();

                // Uses the same parse rules as the other numeric getters, so "5" or 5 gives 5.
                int iSlidetime = int.Parse(strResult, NumberStyles.Any, CultureInfo.InvariantCulture);
                Log.Info(Tag, $"strResult[{strResult}], iSlidetime[{iSlidetime}]");

                return iSlidetime;

            }
            catch (Exception e)
            {
                Log.Error(Tag, "Exception StackTrace: " + e.StackTrace);
            }

            // After any exception, including a failed parse, this returns 0, like the sensitivity
            // getter.
            return 0;
        }

        /// <param name="sec">Slide Time get value number</param>
        /// <summary>
        /// Sets Ambient info slide time
        /// </summary>
        public static bool SetAmbientInfoSlideTime(int sec)
        {
            try
            {
                // sec is passed without a range check.
                bool ret = Interop.SensorApi.SetAmbientInfoSlideTime(sec);
                Log.Info(Tag, "SetAmbientInfoSlideTime : " + ret);

                return ret;

            }
            catch (Exception e)
            {
                Log.Error(Tag, "[catch error] : " + e.Message);
            }

            return false;
        }

        /// <summary>
        /// Gets Ambient info Widget Order.
        /// </summary>
        public static string GetAmbientInfoWidgetOrder()
        {
            try
            {
                string strSettings = Vconf.GetString(VOCNF_AMBIENT_INFO_SETTING);
                if (string.IsNullOrEmpty(strSettings))
                {
                    return "";
                }

                Log.Info(Tag, "strSettings : " + strSettings);

                JsonObject jsonObject = (JsonNode.Parse(strSettings))?.AsObject();
                if (jsonObject == null)
                {
                    Log.Info(Tag, "jsonObject == null");
                    return "";
                }

                if (!jsonObject.ContainsKey(SETTING_TYPE_WIDGET_ORDER))
                {
                    Log.Info(Tag, "!jsonObject.ContainsKey(" + SETTING_TYPE_WIDGET_ORDER + ")");

                    // set widget order to default.
                    Interop.SensorApi.SetAmbientInfoWidgetOrder("");
                    return "";
                }

                // The stored order comes back as raw text and is not split or validated here.
                string strResult = jsonObject[SETTING_TYPE_WIDGET_ORDER].ToString();
                Log.Info(Tag, " strResult[" + strResult + "]");

                return strResult;

            }
            catch (Exception e)
            {
                Log.Error(Tag, "Exception StackTrace: " + e.StackTrace);
            }

            return "";
        }

        /// <param name="order">Widget order get value string like ','</param>
        /// <summary>
        /// Sets Ambient info Widget order
        /// </summary>
        public static bool SetAmbientInfoWidgetOrder(string order)
        {
            try
            {
                // order is forwarded as given; the getter stores an empty string when the key is
                // missing.
                bool ret = Interop.SensorApi.SetAmbientInfoWidgetOrder(order);
                Log.Info(Tag, "SetAmbientInfoWidgetOrder : " + ret);

                return ret;

            }
            catch (Exception e)
            {
                Log.Error(Tag, "[catch error] : " + e.Message);
            }

            return false;
        }

    }
}
