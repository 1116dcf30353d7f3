/*
 * Static bridge from managed code to the native player library, with every call going through
 * Interop.Player. Most wrappers catch exceptions, log them with ELog.E and return a neutral value
 * where one is needed: an empty JSON object, 0, false or "0.0.0". Most commands are name-based
 * requests. LccPlayerRequest serializes the arguments to JSON, passes the function name and the
 * JSON text to the native side, and parses any reply into a JsonObject. Objects and image buffers
 * are addressed by integer IDs that the native side hands out. Signals come back through one
 * registered callback, OnLCCObjSignal, which forwards them to the RemoteFunction set by
 * SetLCCObjSignalFunction.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace Tizen.TV.FLUX.Extension
{

    internal static class Player
    {
        /// <summary>The object ID no native object has: lcc_player_create_obj gives 1 and up, and CreateLCCObj gives 0 on failure.</summary>
        internal const int INVALID_NATIVE_OBJ_ID = 0;

        /// <summary>
        /// A plain object serializes to {} with System.Text.Json, which gives argument-less
        /// requests an empty JSON object as their argument text.
        /// </summary>
        private static readonly object emptyObject = new object();
        /// <summary>
        /// The same instance is returned for every empty or failed reply, so callers can detect
        /// that case by its Count of 0.
        /// </summary>
        private static readonly JsonObject emptyJObject = new JsonObject();

        /// <summary>
        /// Example: a request carrying new { time = 1.5f } sends {"time":1.5}. A reply that is a
        /// JSON object is parsed and returned. A null pointer, the text null, malformed JSON or a
        /// non-object reply (AsObject throws) all end in emptyJObject.
        /// </summary>
        public static JsonObject LccPlayerRequest(string function, object data, bool log = true)
        {
            try
            {
                String reqJSON = JsonSerializer.Serialize(data);
                if (log) ELog.I($"LccPlayerRequest[{function}] args = {reqJSON}  - Start");
                IntPtr ptr = Interop.Player.lcc_player_request(function, reqJSON);
                // The reply is read as an ANSI C string, and IntPtr.Zero becomes null, which falls
                // into the empty branch.
                String resJSON = Marshal.PtrToStringAnsi(ptr);
                // The literal text null is treated as no reply, because JsonNode.Parse returns
                // null for it and AsObject could not be called.
                if (resJSON != null && !resJSON.Equals("null"))
                {
                    if (log) ELog.I($"LccPlayerRequest[{function}] respond = {resJSON} - End");
                    return JsonNode.Parse(resJSON).AsObject();
                }
                else
                {
                    if (log) ELog.I($"LccPlayerRequest[{function}] noRespond - End");
                    return emptyJObject;
                }
            }
            catch (Exception e)
            {
                ELog.E(e.ToString());
                return emptyJObject;
            }
        }

        /// <summary>
        /// Sends {} as the argument text; for example Pause() sends pause with {}.
        /// </summary>
        public static JsonObject LccPlayerRequest(string function, bool log = true)
        {
            return LccPlayerRequest(function, emptyObject, log);
        }

        /// <summary>
        /// Wraps one named value into a one-entry object: SetTime(2f) sends set_time with
        /// {"time":2}.
        /// </summary>
        public static JsonObject LccPlayerRequest(string function, string argsName, object args1Data, bool log = true)
        {
            return LccPlayerRequest(function, new Dictionary<string, object>
            {
                { argsName, args1Data }
            }, log);
        }


        /// <summary>
        /// Joins the three native out values as major.minor.release; any exception from the call
        /// yields 0.0.0.
        /// </summary>
        public static String Version()
        {
            try
            {
                int major, minor, release;
                Interop.Player.lcc_player_version(out major, out minor, out release);
                return $"{major}.{minor}.{release}";
            }
            catch (Exception e)
            {
                ELog.E(e.ToString());
                return "0.0.0";
            }
        }

        public static String Version(out int major, out int minor, out int release)
        {
            // The out values are zeroed before the try because C# requires them assigned on every
            // path, including the catch that returns 0.0.0.
            major = minor = release = 0;
            try
            {
                Interop.Player.lcc_player_version(out major, out minor, out release);
                return $"{major}.{minor}.{release}";
            }
            catch (Exception e)
            {
                ELog.E(e.ToString());
                return "0.0.0";
            }
        }

        /// <summary>
        /// Values copied into the JSON that Init hands to the native initializer; null strings are
        /// sent as empty strings.
        /// </summary>
        public struct InitData
        {
            public int width;
            public int height;
            public String resPath;
            public String saveFilePath;
            public String systemResPath;
            public int windowResID;
            /// <summary>
            /// Uses the same angle convention as SetWindowOrientation.
            /// </summary>
            public int windowOrientationAngle;
            public bool useMainThreadUpdateSeparately;
        }
        

        public static void Init(InitData initData)
        {
            try
            {
                ELog.I("Player::Init Start");
                ELog.I($"Player::Init Resolution[{initData.width}x{initData.height}]");
                ELog.I($"Player::Init WinID[{initData.windowResID}] ");
                ELog.I($"Player::Init resPath[{initData.resPath}]");
                ELog.I($"Player::Init savePath[{initData.saveFilePath}]");
                ELog.I($"Player::Init systemResPath[{initData.systemResPath}]");
                ELog.I($"Player::Init useMainThreadUpdateSeparately[{initData.useMainThreadUpdateSeparately}]");
                
                // Anonymous object serialized under its member names. It adds reserved = 0 and a
                // fixed en_US locale, and sends the bool flag as the string 1 or 0 instead of a
                // JSON boolean.
                var initParam = new
                {
                    width = initData.width, height = initData.height,
                    resPath = initData.resPath ?? "", saveFilePath = initData.saveFilePath ?? "", systemResPath = initData.systemResPath ?? "",
                    windowResID = initData.windowResID, reserved = 0,
                    locale = "en_US",
                    windowOrientationAngle = initData.windowOrientationAngle,
                    useMainThreadUpdateSeparately = initData.useMainThreadUpdateSeparately ? "1":"0"
                };

                // Concatenation uses the anonymous type's ToString, which prints the members as {
                // width = ..., height = ... }.
                ELog.I("Player::Init Start " + initParam);

                // Exceptions are logged and not rethrown, and Init has no return value, so the log
                // is the only record of a failed initialization.
                Interop.Player.lcc_player_initialize_with_json_data(JsonSerializer.Serialize(initParam));

                ELog.I("Player::Init End");
            }
            catch (Exception e)
            {
                ELog.E(e.ToString());
            }
        }

        public static void StartPendingDispatchQueue()
        {
            try
            {
                ELog.I("Player::StartPendingDispatchQueue");
                Interop.Player.lcc_player_start_pending_dispatch_queue();
            }
            catch (Exception e)
            {
                ELog.E(e.ToString());
            }
        }

        public static void Finalize()
        {
            try
            {
                ELog.I("Player::Finalize Start");
                Interop.Player.lcc_player_finalize();
                ELog.I("Player::Finalize End");
            }
            catch (Exception e)
            {
                ELog.E(e.ToString());
            }
        }



        public static void SetScriptPath(String path)
        {
            // Like the other one-value commands, this goes through LccPlayerRequest, so the reply
            // is discarded and failures only reach the log.
            LccPlayerRequest($"set_script_path", "path", path);
        }

        public static void UpdateScriptPath(String path)
        {
            LccPlayerRequest($"update_script_path", "path", path);
        }

        public static void SetScriptBuffer(String buffer)
        {
            LccPlayerRequest($"set_script_buffer", "buffer", buffer);
        }

        public static void SetResourceBasePath(String path)
        {
            LccPlayerRequest($"set_resource_path", "path", path);
        }

        public static void SetTime(float time)
        {
            LccPlayerRequest($"set_time", "time", time);
        }

        /// <summary>
        /// If the reply has no time entry, including the empty object from a failed request,
        /// ToString is skipped and null reaches float.Parse. float.Parse then throws, and the catch
        /// turns that into 0.
        /// </summary>
        public static float GetTime()
        {
            try
            {

                var respond = LccPlayerRequest("get_time");
                // Parsed with the invariant culture, so a reply value of 1.5 reads as 1.5 whatever
                // the device locale.
                var time = float.Parse(respond["time"]?.ToString(), global::System.Globalization.CultureInfo.InvariantCulture);
                ELog.I($"Player::GetTime[ret = {time}] End");
                return time;
            }
            catch (Exception e)
            {
                ELog.E(e.ToString());
                return 0;
            }
           
        }

        public static void Pause()
        {
            LccPlayerRequest($"pause");
        }

        public static void Resume()
        {
            LccPlayerRequest($"resume");
        }

        public static void SetTimeScale(float scale)
        {
            LccPlayerRequest($"set_timescale", "scale", scale);
        }

        public static void RenderWithSwapBuffer(int eglDisplay, int eglSurface)
        {
            try
            {
                Interop.Player.lcc_player_render_with_swapbuffer(eglDisplay, eglSurface);
            }
            catch (Exception e)
            {
                ELog.E(e.ToString());
            }
        }

        public static void Render()
        {
            try
            {
                Interop.Player.lcc_player_render();
            }
            catch (Exception e)
            {
                ELog.E(e.ToString());
            }
        }

        public static void Key(int keyCode)
        {
            LccPlayerRequest($"key", "keyCode", keyCode);
        }

        public static void FontColor(String FontColor)
        {
            LccPlayerRequest($"set_font_color", "fontColor", FontColor);
        }

        public static void SetHiddenMode(String mode, String value)
        {
            // Carries two named values, so it uses the general overload and sends
            // {"mode":…,"value":…}.
            var p = new Dictionary<string, string>
            {
                { "mode", mode },
                { "value", value }
            };
            LccPlayerRequest($"set_hidden_mode", p);
        }

        public static void EnableCommandListener()
        {
            try
            {
                ELog.I("Player::EnableCommandListener[] Start");
                Interop.Player.lcc_player_enable_command_listener();
                ELog.I("Player::EnableCommandListener[] End");
            }
            catch (Exception e)
            {
                ELog.E(e.ToString());
            }
        }

        public static void SetCountryCode(String code)
        {
            LccPlayerRequest("set_country_code", "code", code);
        }

        public static void SetWindowOrientation(int orientationAngle)
        {
            // The angle is sent as a JSON number, for example one of the 0, 90, 180 or 270 values
            // that WindowUtil.WindowOrientationToAngle produces.
            LccPlayerRequest("set_window_orientation_angle", "angle", orientationAngle);
        }
        
        
        /**
         * @brief API to create LCC object
        * */
        public static int CreateLCCObj(int parentID, string objType, object propertyData)
        {
            try
            {
                // propertyData is serialized with System.Text.Json, so a dictionary becomes a flat
                // JSON object keyed by its entries.
                var jsonData = JsonSerializer.Serialize(propertyData);
                ELog.I($"CreateLCCObj[parent:{parentID}, objType:{objType}] prop = {jsonData}  - Start");
                var objID = Interop.Player.lcc_player_create_obj(parentID, objType, jsonData);
                ELog.I($"CreateLCCObj[parent:{parentID}, objType:{objType}] objID = {objID} - End");
                return objID;
            }
            catch (Exception e)
            {
                ELog.E(e.ToString());
                // Returning 0 matches INVALID_NATIVE_OBJ_ID, so callers can test one value for
                // both a native failure and an exception here.
                return 0;
            }
        }

        /**
        * @brief API to destroy LCC Lua object
        * */
        public static void DestroyLCCObj(int objID)
        {
            try
            {
                ELog.I($"DestroyLCCObj[objID:{objID}] - Start");
                Interop.Player.lcc_player_destroy_obj(objID);
                ELog.I($"DestroyLCCObj[objID:{objID}] - End");
            }
            catch (Exception e)
            {
                ELog.E(e.ToString());
            }
        }

        public static void RunLCCObjLuaScript(int objID, string script)
        {
            try
            {
                ELog.I($"RunLCCObjLuaScript[objID:{objID}, script:{script}] - Start");
                Interop.Player.lcc_player_run_obj_lua_script(objID, script);
                ELog.I($"RunLCCObjLuaScript[objID:{objID}] - End");
            }
            catch (Exception e)
            {
                ELog.E(e.ToString());
            }
        }

        public static void RunLCCObjLuaScript(string objName, string script)
        {
            try
            {
                ELog.I($"RunLCCObjLuaScript[objName:{objName}, script:{script}] - Start");
                // Addresses the object by its name instead of its numeric ID.
                Interop.Player.lcc_player_run_obj_lua_script_with_name(objName, script);
                ELog.I($"RunLCCObjLuaScript[objName:{objName}] - End");
            }
            catch (Exception e)
            {
                ELog.E(e.ToString());
            }
        }
        
        /**
         * @brief API to manage buffer for LCC
         * */

        /// <summary>
        /// Create buffer with pixel data.
        /// </summary>
        /// <param name="buffer">Pixel buffer</param>
        /// <param name="width">Width of pixel buffer</param>
        /// <param name="height">Height of pixel buffer</param>
        /// <param name="channel">Channel of pixel buffer</param>
        /// <returns>buffer ID. not 0 if success. Or 0 if invalid.</returns>
        public static int CreateLCCImageBuffer(IntPtr buffer, int width, int height, int channel)
        {
            // Stays 0 if the native call throws, which is the same invalid result the summary
            // documents.
            int bufferID = 0;
            try
            {
                bufferID = Interop.Player.lcc_player_create_buffer(buffer, width, height, channel);
            }
            catch (Exception e)
            {
                ELog.E(e.ToString());
            }
            return bufferID;
        }

        public static bool ReleaseLCCImageBuffer(int bufferID)
        {
            // Stays false both when the native side reports failure and when the call throws.
            bool ret = false;
            try
            {
                ret = Interop.Player.lcc_player_release_buffer(bufferID);
            }
            catch (Exception e)
            {
                ELog.E(e.ToString());
            }
            return ret;
        }


        /// <summary>
        /// Invoke at update thread for separate update
        /// </summary>
        public static void UpdateInMainThread()
        {
            try
            {
                Interop.Player.lcc_player_main_thread_update();
            }
            catch (Exception e)
            {
                ELog.E(e.ToString());
            }
        }


        /// <summary>
        /// Invoke at last update before paint at update thread for separate update
        /// </summary>
        public static void LastUpdateInMainThread()
        {
            try
            {
                Interop.Player.lcc_player_main_thread_update_finalize();
            }
            catch (Exception e)
            {
                ELog.E(e.ToString());
            }
        }

        public static void PreLastUpdateInMainThread()
        {
            try
            {
                Interop.Player.lcc_player_main_thread_update_pre_finalize();
            }
            catch (Exception e)
            {
                ELog.E(e.ToString());
            }
        }

        /// <summary>
        /// The Cdecl attribute applies to this inner delegate only, because it is the one turned
        /// into a native function pointer.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate string InnerRemoteFunction(string msg, string data);
        public delegate string RemoteFunction(string msg, string data);

        static RemoteFunction signalAPI = null;
        /// <summary>
        /// Keeping the delegate in a static field stops the garbage collector from reclaiming it
        /// while native code still holds its function pointer.
        /// </summary>
        static InnerRemoteFunction innerSignalAPI = null;

        public static void SetLCCObjSignalFunction(RemoteFunction func)
        {
            try
            {
                signalAPI = func;
                // A null function unregisters: the native side gets IntPtr.Zero and the kept
                // delegate is released.
                if (signalAPI == null)
                {
                    innerSignalAPI = null;
                    Interop.Player.lcc_player_set_remote_function("signal_callback", IntPtr.Zero);
                }
                else
                {
                    // Assigned to the static field before the pointer is taken, so the delegate
                    // native code will call is already rooted.
                    innerSignalAPI = OnLCCObjSignal;
                    IntPtr ptr = Marshal.GetFunctionPointerForDelegate(innerSignalAPI);
                    Interop.Player.lcc_player_set_remote_function("signal_callback", ptr);
                }
            }
            catch (Exception e)
            {
                ELog.E(e.ToString());
            }
        }

        // return response
        public static string OnLCCObjSignal(string msg, string data)
        {
            // Reads signalAPI at call time, so the current handler is always the one used; with no
            // handler the reply is an empty string.
            if (signalAPI != null)
            {
                return signalAPI.Invoke(msg, data);
            }
            return String.Empty;
        }


    }
}
