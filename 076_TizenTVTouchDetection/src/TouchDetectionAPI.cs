using System;
using System.Runtime.InteropServices;        // DllImport
using System.IO;

using Tizen.TV.Security.Privilege;

namespace Tizen.TV.TouchDetection
{
    /// <summary>
    /// 터치인터랙션들에서 사용할 공통 API 수행
    /// </summary>
    public class TouchDetectionAPI
    {
        /// <summary>
        /// The tag is shared by every log line in this class. It matches the name of the native
        /// library.
        /// </summary>
        private const string LOG_TAG = "touch-interactive-api";

        internal static class Interop
        {
            internal static class Libraries
            {
                /// <summary>
                /// The library is loaded from an absolute path, so it must exist at exactly this
                /// location on the device.
                /// </summary>
                public const string Bridge = "/usr/lib/libtouch-interactive-api.so";
            }

            internal static class BridgeAPI
            {
                /// <summary>
                /// Each binding names its entry point explicitly, so a managed method can be
                /// renamed without breaking the native link. The only output goes through the ref
                /// int parameter.
                /// </summary>
                [DllImport(Libraries.Bridge, EntryPoint = "tis_is_touch_interaction_running")]
                internal static extern int tis_is_touch_interaction_running(ref int result);

                [DllImport(Libraries.Bridge, EntryPoint = "tis_accept_auto_scale_result")]
                internal static extern int tis_accept_auto_scale_result();

                [DllImport(Libraries.Bridge, EntryPoint = "tis_reject_auto_scale_result")]
                internal static extern int tis_reject_auto_scale_result();

                [DllImport(Libraries.Bridge, EntryPoint = "tis_enable_auto_scale")]
                internal static extern int tis_enable_auto_scale();

                [DllImport(Libraries.Bridge, EntryPoint = "tis_trigger_calibration")]
                internal static extern int tis_trigger_calibration();
            }
        }

        /// <summary>
        /// Runs once, before the first use of any static member, so the privilege check below gates
        /// every public method. If it throws, the type fails to initialize and every later call
        /// fails with TypeInitializationException.
        /// </summary>
        static TouchDetectionAPI()
        {
            // The begin and done log lines bracket the privilege check, so a missing done line
            // means the initializer threw.
            Log.Info(LOG_TAG, "TouchDetectionAPI begin");

            // just in case, if privilege is not set
            int ret = Cynara.CynaraInitialize(false);
            if (0 != ret)
            {
                throw new Exception("Cynara Initialization Fail");
            }

            // The try begins only after a successful initialize, so CynaraFinish in the finally
            // runs only when there is something to finish, whether the check passes or throws.
            try
            {
                // The security label of the current process is read from procfs and used as the
                // client identity for the check.
                string client = File.ReadAllText("/proc/self/attr/current");
                // The session is passed as an empty string.
                string session = "";
                string user = Cynara.GetUid();
                string privilege = "http://developer.quavilor.com/privilege/logging";
                // Any result other than Allow is treated as a denial, so an error result blocks
                // access in the same way as a refusal.
                if (Cynara.PermissionResult.Allow != Cynara.CynaraCheck(client, session, user, privilege))
                {
                    // The privilege string is the exception message, so a caller can see which
                    // privilege was missing.
                    throw new MethodAccessException(privilege);
                }
            }
            finally
            {
                Cynara.CynaraFinish();
            }

            Log.Info(LOG_TAG, "TouchDetectionAPI done");
        }

        /// <summary>
        /// Tizen.TV.TouchInteraction API 가 삭제됨.
        /// 각 앱에서 터치인터랙션 실행 상태 확인을 위해서 신규 추가되었습니다.
        /// Ref-soruce touch-interactive-api/src/touch-api.c
        /// Check whether Touch-interaction is running
        /// </summary>
        /// <returns>Return the touch Interaction service state</returns>
        /// <privilege>http://developer.quavilor.com/privilege/logging</privilege>
        /// <seealso cref="TouchDetectionAPI.EnableAutoScale"/>
        /// <seealso cref="TouchDetectionAPI.RejectAutoScaleResult"/>
        public static bool IsTouchInteractionRunning()
        {
            Log.Info(LOG_TAG, "IsTouchInteractionRunning begin");
            // The result starts at 0, so it reads as not running if the native call leaves it
            // unchanged.
            int result = 0;
            // Only a negative return counts as a native failure. Zero and positive returns are
            // both treated as success.
            if (Interop.BridgeAPI.tis_is_touch_interaction_running(ref result) < 0)
            {
                Log.Error(LOG_TAG, "IsTouchInteractionRunning failed : Failed to call tis_is_touch_interaction_running");
                throw new Exception("Failed to call tis_is_touch_interaction_running");
            }

            // Any positive value means running. For example, 1 or 2 gives true, while 0 or a
            // negative value gives false.
            bool isRunning = (0 < result);
            Log.Info(LOG_TAG, "IsTouchInteractionRunning done : " + (isRunning ? "running" : "not running"));
            return isRunning;
        }

        /// <summary>
        /// Tizen.TV.TouchInteraction API 가 삭제됨.
        /// 각 앱에서 터치인터랙션 실행 결과를 보내기 위해서 신규 추가되었습니다.
        /// Ref-soruce touch-interactive-api/src/touch-api.c -> tis_accept_auto_scale_result
        /// Accept result of auto scale
        /// </summary>
        /// <privilege>http://developer.quavilor.com/privilege/logging</privilege>
        /// <seealso cref="TouchDetectionAPI.EnableAutoScale"/>
        /// <seealso cref="TouchDetectionAPI.IsTouchInteractionRunning"/>
        /// <seealso cref="TouchDetectionAPI.RejectAutoScaleResult"/>
        public static void AcceptAutoScaleResult()
        {
            Log.Info(LOG_TAG, "AcceptAutoScaleResult begin");
            // As in the other wrappers, only a negative native return raises an error. The error
            // is logged before it is thrown, so the log shows it even if the caller catches the
            // exception.
            if (Interop.BridgeAPI.tis_accept_auto_scale_result() < 0)
            {
                Log.Error(LOG_TAG, "AcceptAutoScaleResult failed : Failed to call tis_accept_auto_scale_result");
                throw new Exception("Failed to call tis_accept_auto_scale_result");
            }

            Log.Info(LOG_TAG, "AcceptAutoScaleResult done");
        }

        /// <summary>
        /// Tizen.TV.TouchInteraction API 가 삭제됨.
        /// 각 앱에서 터치인터랙션 실행 결과를 보내기 위해서 신규 추가되었습니다.
        /// Ref-soruce touch-interactive-api/src/touch-api.c -> tis_reject_auto_scale_result
        /// Reject result of auto scale
        /// </summary>
        /// <privilege>http://developer.quavilor.com/privilege/logging</privilege>
        /// <seealso cref="TouchDetectionAPI.EnableAutoScale"/>
        /// <seealso cref="TouchDetectionAPI.IsTouchInteractionRunning"/>
        /// <seealso cref="TouchDetectionAPI.AcceptAutoScaleResult"/>
        public static void RejectAutoScaleResult()
        {
            Log.Info(LOG_TAG, "RejectAutoScaleResult begin");
            if (Interop.BridgeAPI.tis_reject_auto_scale_result() < 0)
            {
                Log.Error(LOG_TAG, "RejectAutoScaleResult failed : Failed to call tis_reject_auto_scale_result");
                throw new Exception("Failed to call tis_reject_auto_scale_result");
            }
            Log.Info(LOG_TAG, "RejectAutoScaleResult done");
        }

        /// <summary>
        /// Tizen.TV.TouchInteraction API 가 삭제됨.
        /// 각 앱에서 터치인터랙션 실행 결과를 보내기 위해서 신규 추가되었습니다.
        /// Ref-soruce touch-interactive-api/src/touch-api.c -> tis_enable_auto_scale
        /// Enable auto scale feature
        /// </summary>
        /// <privilege>http://developer.quavilor.com/privilege/logging</privilege>
        /// <seealso cref="TouchDetectionAPI.RejectAutoScaleResult"/>
        /// <seealso cref="TouchDetectionAPI.IsTouchInteractionRunning"/>
        /// <seealso cref="TouchDetectionAPI.AcceptAutoScaleResult"/>
        public static void EnableAutoScale()
        {
            Log.Info(LOG_TAG, "EnableAutoScale begin");
            if (Interop.BridgeAPI.tis_enable_auto_scale() < 0)
            {
                Log.Error(LOG_TAG, "EnableAutoScale failed : Failed to call tis_enable_auto_scale");
                throw new Exception("Failed to call tis_enable_auto_scale");
            }
            Log.Info(LOG_TAG, "EnableAutoScale done");
        }

        /// <summary>
        /// Tizen.TV.TouchInteraction API 가 삭제됨.
        /// Calibration을 수행하는지 확인을 위해서 신규 추가되었습니다.
        /// Ref-soruce touch-interactive-api/src/touch-api.c -> tis_trigger_calibration
        /// Start calibration
        /// </summary>
        /// <privilege>http://developer.quavilor.com/privilege/logging</privilege>
        /// <seealso cref="TouchDetectionAPI.RejectAutoScaleResult"/>
        /// <seealso cref="TouchDetectionAPI.IsTouchInteractionRunning"/>
        /// <seealso cref="TouchDetectionAPI.AcceptAutoScaleResult"/>
        public static void TriggerCalibration()
        {
            Log.Info(LOG_TAG, "TriggerCalibration begin");
            if (Interop.BridgeAPI.tis_trigger_calibration() < 0)
            {
                Log.Error(LOG_TAG, "TriggerCalibration failed : Failed to call tis_trigger_calibration");
                throw new Exception("Failed to call tis_trigger_calibration");
            }
            Log.Info(LOG_TAG, "TriggerCalibration done");
        }
    };
} // Tizen.TV.TouchDetection namespace
