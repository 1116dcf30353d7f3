/*
 * Exposes static wrappers that forward power-timer, sound, picture, source, display and system
 * requests to native EP system functions and log each outcome under one shared tag. Before any
 * wrapper can run, the static constructor checks through Cynara, once, that this process holds a
 * platform privilege, using its security label and user id. Each wrapper makes one native call and
 * returns its integer result unchanged, where 0 means success and any other value is treated as a
 * failure code. Ref parameters pass straight through so the native layer can fill them. The
 * wrappers share no state, so callers pick the order of calls.
 */
using System;
using System.IO;
using System.Text;

namespace Tizen.TV.Service.Magicinfo.EpSystemApi
{
    using Tizen;
    using Tizen.TV.Security.Privilege;
    using static global::Interop;

    /// <summary>
    /// Static-only facade: every public member is a static method, and access to all of them is
    /// gated by the static constructor below.
    /// </summary>
    public class EPSYSTEMAPI
    {
        /// <summary>
        /// The runtime runs this once, before the first wrapper call. If it throws, that call and
        /// every later use of the type in the process fail with TypeInitializationException, so a
        /// denied privilege disables the whole class rather than a single method.
        /// </summary>
        static EPSYSTEMAPI()
        {
            // Cynara Server Address
            string server_address = "";

            // The single privilege checked; no wrapper re-checks it per call, so this one check
            // covers every native function below.
            string privilege = "http://tizen.org/privilege/internal/default/platform";

            // Any nonzero result aborts before the try block, so CynaraFinish is not reached for
            // an initialization that did not succeed.
            if (Cynara.CynaraInitialize(false) != 0 ) 
            {
                throw new Exception("Cynara Initialization Fail");
            }

            // The finally pairs CynaraFinish with a successful CynaraInitialize, whether the check
            // passes, is denied, or reading the label file throws.
            try
            {
                // service user
                string client = File.ReadAllText("/proc/self/attr/current");
                // The user id of the calling process, passed with the label so the decision is
                // made for this process and user.
                string uid = Cynara.GetUid();

                // Only CYNARA_API_ACCESS_ALLOWED passes; a denial or any error result from the
                // check is handled the same way, as a refusal.
                if (Cynara.CynaraCheck(client, server_address, uid, privilege) != Cynara.CynaraReturn.CYNARA_API_ACCESS_ALLOWED)
                {
                    // The exception message is just the privilege string. Callers see it as the
                    // inner exception of a TypeInitializationException, not as a direct
                    // MethodAccessException.
                    throw new MethodAccessException(privilege);
                }
            }
            finally
            {
                Cynara.CynaraFinish();
            }
        }

        ~EPSYSTEMAPI()
        {

        }

        /// <summary>
        /// Shows the pattern every wrapper below follows: call the native function once, log
        /// "Failed" with the code when it is nonzero or a success line otherwise, then return the
        /// same code. The early return in the failure branch yields the same value as the final
        /// return, so callers only need to test for 0.
        /// </summary>
        public static int ResetOnOffTimer(int nTimerType, int nTimerId)
        {
            int ret = EPSystemApis.ep_power_reset_on_off_timer(nTimerType, nTimerId);
            if (ret != 0)
            {
                Log.Info(EPSystemAPIUtil.LogTag, "ep_power_reset_on_off_timer Failed : " + ret);
                return ret;
            }
            else
            {
                Log.Info(EPSystemAPIUtil.LogTag, "ep_power_reset_on_off_timer success!");
            }
            return ret;
        }
        /// <summary>
        /// bOnOff is passed by ref and written by the native call; treat its value as the mute
        /// state only when 0 is returned.
        /// </summary>
        public static int GetMute(ref bool bOnOff)
        {
            int ret = EPSystemApis.ep_sound_get_mute(ref bOnOff);
            if (ret != 0)
            {
                Log.Info(EPSystemAPIUtil.LogTag, "ep_sound_get_mute Failed : " + ret);
                return ret;
            }
            else
            {
                Log.Info(EPSystemAPIUtil.LogTag, "ep_sound_get_mute success!");
            }
            return ret;
        }
        /// <summary>
        /// nBannerType is forwarded untouched, as in the other setters that take it; this layer
        /// does not check its range.
        /// </summary>
        public static int SetMute(bool bOnOff, int nBannerType)
        {
            int ret = EPSystemApis.ep_sound_set_mute(bOnOff, nBannerType);
            if (ret != 0)
            {
                Log.Info(EPSystemAPIUtil.LogTag, "ep_sound_set_mute Failed : " + ret);
                return ret;
            }
            else
            {
                Log.Info(EPSystemAPIUtil.LogTag, "ep_sound_set_mute success!");
            }
            return ret;
        }
        /// <summary>
        /// Both arguments go to the native power call as given; no validation or mapping happens
        /// here.
        /// </summary>
        public static int SetPowerState(int nPowerState, int nPowerOffReason)
        {
            int ret = EPSystemApis.ep_power_set_power_state(nPowerState, nPowerOffReason);
            if (ret != 0)
            {
                Log.Info(EPSystemAPIUtil.LogTag, "ep_power_set_power_state Failed : " + ret);
                return ret;
            }
            else
            {
                Log.Info(EPSystemAPIUtil.LogTag, "ep_power_set_power_state success!");
            }
            return ret;
        }

        /// <summary>
        /// nSyncType selects which sync setting to query; nOnOff receives the result by ref and is
        /// meaningful only on a 0 return.
        /// </summary>
        public static int GetPCModulePowerSync(int nSyncType, ref int nOnOff)
        {
            int ret = EPSystemApis.ep_source_get_pc_module_power_sync(nSyncType, ref nOnOff);
            if (ret != 0)
            {
                Log.Info(EPSystemAPIUtil.LogTag, "ep_source_get_pc_module_power_sync Failed : " + ret);
                return ret;
            }
            else
            {
                Log.Info(EPSystemAPIUtil.LogTag, "ep_source_get_pc_module_power_sync success!");
            }
            return ret;
        }
        /// <summary>
        /// The setter counterpart of GetPCModulePowerSync, taking the same nSyncType plus the new
        /// value and a banner type.
        /// </summary>
        public static int SetPCModulePowerSync(int nSyncType, int nOnOff, int nBannerType)
        {
            int ret = EPSystemApis.ep_source_set_pc_module_power_sync(nSyncType, nOnOff, nBannerType);
            if (ret != 0)
            {
                Log.Info(EPSystemAPIUtil.LogTag, "ep_source_set_pc_module_power_sync Failed : " + ret);
                return ret;
            }
            else
            {
                Log.Info(EPSystemAPIUtil.LogTag, "ep_source_set_pc_module_power_sync success!");
            }
            return ret;
        }
        /// <summary>
        /// A reset that takes only a banner type, like ResetAll, ResetOnScreenDisplay, ResetSound
        /// and ResetSystem below.
        /// </summary>
        public static int ResetPicture(int nBannerType)
        {
            int ret = EPSystemApis.ep_picture_reset_picture(nBannerType);
            if (ret != 0)
            {
                Log.Info(EPSystemAPIUtil.LogTag, "ep_picture_reset_picture Failed : " + ret);
                return ret;
            }
            else
            {
                Log.Info(EPSystemAPIUtil.LogTag, "ep_picture_reset_picture success!");
            }
            return ret;
        }
        public static int ResetAll(int nBannerType)
        {
            int ret = EPSystemApis.ep_system_reset_all(nBannerType);
            if (ret != 0)
            {
                Log.Info(EPSystemAPIUtil.LogTag, "ep_system_reset_all Failed : " + ret);
                return ret;
            }
            else
            {
                Log.Info(EPSystemAPIUtil.LogTag, "ep_system_reset_all success!");
            }
            return ret;
        }
        /// <summary>
        /// The native function writes into a caller-supplied buffer, so a StringBuilder with a
        /// fixed capacity is used instead of a string.
        /// </summary>
        public static int GetMacAddr(ref string strAddr, int nConntype)
        {
            // Capacity 256 bounds what the native side may write. The initial text is only visible
            // if the buffer is read without being overwritten.
            StringBuilder addr = new StringBuilder("Not Available", 256);
            int ret = EPSystemApis.ep_systeminfo_get_mac_address(addr, nConntype);
            if (ret != 0)
            {
                Log.Info(EPSystemAPIUtil.LogTag, "ep_systeminfo_get_mac_address Failed : " + ret);
                return ret;
            }
            else
            {
                Log.Info(EPSystemAPIUtil.LogTag, "ep_systeminfo_get_mac_address success!");
                // strAddr is assigned only on success. After a nonzero return the caller's string
                // keeps whatever it held before the call.
                strAddr = addr.ToString();
            }
            return ret;
        }
        /// <summary>
        /// Unlike the setters, this logs the value it read on success, which lets the retrieved
        /// setup be checked in logs without a debugger.
        /// </summary>
        public static int GetOnTimerSetup(int nTimerID, ref int nTimerSetup)
        {
            int ret = EPSystemApis.ep_power_get_on_timer_setup(nTimerID, ref nTimerSetup);
            if (ret != 0)
            {
                Log.Info(EPSystemAPIUtil.LogTag, "ep_power_get_on_timer_setup Failed : " + ret);
                return ret;
            }
            else
            {
                Log.Info(EPSystemAPIUtil.LogTag, "On Timer Setup : " + nTimerSetup);
            }
            return ret;
        }

        /// <summary>
        /// nTime is unsigned and filled by ref; on success it is written to the log as a raw number
        /// with no conversion here.
        /// </summary>
        public static int GetOnTimerTime(int nTimerID, ref uint nTime)
        {
            int ret = EPSystemApis.ep_power_get_on_timer_time(nTimerID, ref nTime);
            if (ret != 0)
            {
                Log.Info(EPSystemAPIUtil.LogTag, "ep_power_get_on_timer_time Failed : " + ret);
                return ret;
            }
            else
            {
                Log.Info(EPSystemAPIUtil.LogTag, "Retrieved on timer time : " + nTime);
            }
            return ret;
        }

        /// <summary>
        /// Same read-by-ref shape as GetOnTimerSetup, for the manual value of the timer chosen by
        /// nTimerID.
        /// </summary>
        public static int GetOnTimerManual(int nTimerID, ref int nNumber)
        {
            int ret = EPSystemApis.ep_power_get_on_timer_manual(nTimerID, ref nNumber);
            if (ret != 0)
            {
                Log.Info(EPSystemAPIUtil.LogTag, "ep_power_get_on_timer_manual Failed : " + ret);
                return ret;
            }
            else
            {
                Log.Info(EPSystemAPIUtil.LogTag, "On Timer manual value : " + nNumber);
            }
            return ret;
        }

        /// <summary>
        /// Forwards all seven arguments in the same order to one native call. The fields are not
        /// checked against one another here, so a consistent combination is the caller's
        /// responsibility.
        /// </summary>
        public static int SetOnOffTimer(int nOnOff, int nTimerID, int nSetup, uint nTime, int nManual, int nExternal, int nBannerType)
        {
            int ret = EPSystemApis.ep_power_set_on_off_timer(nOnOff, nTimerID, nSetup, nTime, nManual, nExternal, nBannerType);
            if (ret != 0)
            {
                Log.Info(EPSystemAPIUtil.LogTag, "ep_power_set_on_off_timer Failed : " + ret);
                return ret;
            }
            else
            {
                Log.Info(EPSystemAPIUtil.LogTag, "ep_power_set_on_off_timer success!");
            }
            return ret;
        } // Setting the On/Off Timer

        /// <summary>
        /// isLastUsed is passed alongside nVolume. The success log prints nVolume whatever
        /// isLastUsed holds.
        /// </summary>
        public static int SetOnTimerVolume(int nTimerID, uint nVolume, bool isLastUsed)
        {
            int ret = EPSystemApis.ep_power_set_on_timer_volume(nTimerID, nVolume, isLastUsed);
            if (ret != 0)
            {
                Log.Info(EPSystemAPIUtil.LogTag, "ep_power_set_on_timer_volume Failed : " + ret);
                return ret;
            }
            else
            {
                Log.Info(EPSystemAPIUtil.LogTag, "Successfully set on-timer volume : " + nVolume);
            }
            return ret;
        }

        /// <summary>
        /// One of several reset wrappers that differ only in which native reset they call; the
        /// success message is a fixed sentence rather than the function name.
        /// </summary>
        public static int ResetOnScreenDisplay(int nBannerType)
        {
            int ret = EPSystemApis.ep_system_reset_onscreen_display(nBannerType);
            if (ret != 0)
            {
                Log.Info(EPSystemAPIUtil.LogTag, "ep_system_reset_onscreen_display Failed : " + ret);
                return ret;
            }
            else
            {
                Log.Info(EPSystemAPIUtil.LogTag, "On Screen Display reset successfully completed. ");
            }
            return ret;
        }
        /// <summary>
        /// Same reset shape as ResetOnScreenDisplay, targeting the native sound reset.
        /// </summary>
        public static int ResetSound(int nBannerType)
        {
            int ret = EPSystemApis.ep_sound_reset_sound(nBannerType);
            if (ret != 0)
            {
                Log.Info(EPSystemAPIUtil.LogTag, "ep_sound_reset_sound Failed : " + ret);
                return ret;
            }
            else
            {
                Log.Info(EPSystemAPIUtil.LogTag, "Sound reset successfully completed. ");
            }

            return ret;
        }
        /// <summary>
        /// Same reset shape, calling the native system reset with the given banner type.
        /// </summary>
        public static int ResetSystem(int nBannerType)
        {
            int ret = EPSystemApis.ep_system_reset_system(nBannerType);
            if (ret != 0)
            {
                Log.Info(EPSystemAPIUtil.LogTag, "ep_system_reset_system Failed : " + ret);
                return ret;
            }
            else
            {
                Log.Info(EPSystemAPIUtil.LogTag, "System reset successfully completed. ");
            }

            return ret;
        }
        /// <summary>
        /// nMenuOrientation is filled by ref and logged on success. Its numeric meaning is defined
        /// by the native layer, not here.
        /// </summary>
        public static int GetMenuOrientation(ref int nMenuOrientation)
        {
            int ret = EPSystemApis.ep_system_get_menu_orientation(ref nMenuOrientation);
            if (ret != 0)
            {
                Log.Info(EPSystemAPIUtil.LogTag, "GetMenuOrientation Failed : " + ret);
                return ret;
            }
            else
            {
                Log.Info(EPSystemAPIUtil.LogTag, "Current Menu Orientation : " + nMenuOrientation);
            }

            return ret;
        }
        /// <summary>
        /// nCallerType is forwarded as a third argument in addition to the banner type. On success
        /// the log shows the orientation that was requested, not a value read back.
        /// </summary>
        public static int SetMenuOrientation(int nMenuOrientation, int nBannerType, int nCallerType)
        {
            int ret = EPSystemApis.ep_system_set_menu_orientation(nMenuOrientation, nBannerType, nCallerType);
            if (ret != 0)
            {
                Log.Info(EPSystemAPIUtil.LogTag, "GetMenuOrientation Failed : " + ret);
                return ret;
            }
            else
            {
                Log.Info(EPSystemAPIUtil.LogTag, "Set Menu Orientation as : " + nMenuOrientation);
            }
            return ret;
        }
        /// <summary>
        /// Reads the mode by ref; the success log includes the returned value.
        /// </summary>
        public static int GetBoxHDMode(ref int nMode)
        {
            int ret = EPSystemApis.ep_systeminfo_get_boxHD_mode(ref nMode);
            if (ret != 0)
            {
                Log.Info(EPSystemAPIUtil.LogTag, "ep_systeminfo_get_boxHD_mode Failed : " + ret);
                return ret;
            }
            else
            {
                Log.Info(EPSystemAPIUtil.LogTag, "ep_systeminfo_get_boxHD_mode success with Value : " + nMode);
            }
            return ret;
        }
        /// <summary>
        /// Reads the LED picture size mode through the native source API into the ref argument.
        /// </summary>
        public static int GetPictureSizeScreenFit(ref int nPicSizeScreenFit)
        {
            int ret = EPSystemApis.ep_source_get_led_picture_size_mode(ref nPicSizeScreenFit);
            if (ret != 0)
            {
                Log.Info(EPSystemAPIUtil.LogTag, "ep_source_get_led_picture_size_mode Failed : " + ret);
                return ret;
            }
            else
            {
                Log.Info(EPSystemAPIUtil.LogTag, "ep_source_get_led_picture_size_mode success with Value : " + nPicSizeScreenFit);
            }
            return ret;
        }
        /// <summary>
        /// Both dimensions come back by ref in a single native call, so width and height are read
        /// together rather than in two separate queries.
        /// </summary>
        public static int GetPictureSizeScreenFitSize(ref uint nWidth, ref uint nHeight)
        {
            int ret = EPSystemApis.ep_source_get_led_picture_size_resolution(ref nWidth, ref nHeight);
            if (ret != 0)
            {
                Log.Info(EPSystemAPIUtil.LogTag, "ep_source_get_led_picture_size_resolution Failed : " + ret);
                return ret;
            }
            else
            {
                Log.Info(EPSystemAPIUtil.LogTag, "ep_source_get_led_picture_size_resolution success with Value width: " + nWidth
                    + ", Height: " + nHeight);
            }
            return ret;
        }
        
        /// <summary>
        /// Returns the X and Y position as unsigned values by ref in one call, mirroring
        /// GetPictureSizeScreenFitSize.
        /// </summary>
        public static int GetLedPicPosition(ref uint posX, ref uint posY)
        {
            int ret = EPSystemApis.ep_source_get_led_picture_position(ref posX, ref posY);
            if (ret != 0)
            {
                Log.Info(EPSystemAPIUtil.LogTag, "ep_source_get_led_picture_position Failed : " + ret);
                return ret;
            }
            else
            {
                Log.Info(EPSystemAPIUtil.LogTag, "ep_source_get_led_picture_position success with posX: " + posX
                    + ", posY: " + posY);
            }
            return ret;
        }
        
        /// <summary>
        /// Reads the on/off state by ref; a 0 return code is what marks nOnOff as valid, not the
        /// value of nOnOff itself.
        /// </summary>
        public static int GetFitToScreen(ref int nOnOff)
        {
            int ret = EPSystemApis.ep_source_get_led_picture_size_fit_to_screen(ref nOnOff);
            if (ret != 0)
            {
                Log.Info(EPSystemAPIUtil.LogTag, "ep_source_get_led_picture_size_fit_to_screen Failed : " + ret);
                return ret;
            }
            else
            {
                Log.Info(EPSystemAPIUtil.LogTag, "ep_source_get_led_picture_size_fit_to_screen success with Value : " + nOnOff);
            }
            return ret;
        }
        /// <summary>
        /// Setter paired with GetBoxHDMode; on success it logs the requested mode, not a value read
        /// back from the device.
        /// </summary>
        public static int SetBoxHDMode(int nMode, int nBannerType)
        {
            int ret = EPSystemApis.ep_systeminfo_set_boxHD_mode(nMode, nBannerType);
            if (ret != 0)
            {
                Log.Info(EPSystemAPIUtil.LogTag, "ep_systeminfo_set_boxHD_mode Failed : " + ret);
                return ret;
            }
            else
            {
                Log.Info(EPSystemAPIUtil.LogTag, "ep_systeminfo_set_boxHD_mode success Value : " + nMode + " is Set" );
            }
            return ret;
        }
        /// <summary>
        /// nSaveType is forwarded with the mode. It also appears in SetBrightnessSensorMode and
        /// SetColorTemperature and is passed through unchanged in each.
        /// </summary>
        public static int SetPictureSizeScreenFit(int nPicSizeScreenFit, int nSaveType, int nBannerType)
        {
            int ret = EPSystemApis.ep_source_set_led_picture_size_mode(nPicSizeScreenFit, nSaveType, nBannerType);
            if (ret != 0)
            {
                Log.Info(EPSystemAPIUtil.LogTag, "ep_source_set_led_picture_size_mode Failed : " + ret);
                return ret;
            }
            else
            {
                Log.Info(EPSystemAPIUtil.LogTag, "ep_source_set_led_picture_size_mode success Value : " + nPicSizeScreenFit + " is Set");
            }
            return ret;
        }
        /// <summary>
        /// Width and height are sent together. Calling GetPictureSizeScreenFitSize afterwards is
        /// the way to see the values the native side applied.
        /// </summary>
        public static int SetPictureSizeScreenFitSize(uint nWidth, uint nHeight, int nBannerType)
        {
            int ret = EPSystemApis.ep_source_set_led_picture_size_resolution(nWidth, nHeight, nBannerType);
            if (ret != 0)
            {
                Log.Info(EPSystemAPIUtil.LogTag, "ep_source_set_led_picture_size_mode Failed : " + ret);
                return ret;
            }
            else
            {
                Log.Info(EPSystemAPIUtil.LogTag, "ep_source_get_led_picture_size_resolution success Value set width: " + nWidth
                    + ", Height: " + nHeight);
            }
            return ret;
        }
        
        /// <summary>
        /// Position setter paired with GetLedPicPosition; both coordinates go in one native call
        /// together with the banner type.
        /// </summary>
        public static int SetLedPicPosition(uint posX, uint posY, int nBannerType)
        {
            int ret = EPSystemApis.ep_source_set_led_picture_position(posX, posY, nBannerType);

            if (ret != 0)
            {
                Log.Info(EPSystemAPIUtil.LogTag, "ep_source_set_led_picture_size_mode Failed : " + ret);
                return ret;
            }
            else
            {
                Log.Info(EPSystemAPIUtil.LogTag, "ep_source_get_led_picture_position success value set as posX: "
                    + posX + ", posY: " + posY);
            }
            return ret;
        }
        /// <summary>
        /// Setter paired with GetFitToScreen; nOnOff is passed as an int, not a bool, and is not
        /// range-checked here.
        /// </summary>
        public static int SetFitToScreen(int nOnOff, int nBannerType)
        {
            int ret = EPSystemApis.ep_source_set_led_picture_size_fit_to_screen(nOnOff, nBannerType);
            if (ret != 0)
            {
                Log.Info(EPSystemAPIUtil.LogTag, "ep_source_get_led_picture_size_fit_to_screen Failed : " + ret);
                return ret;
            }
            else
            {
                Log.Info(EPSystemAPIUtil.LogTag, "ep_source_get_led_picture_size_fit_to_screen success Value set as : " + nOnOff);
            }
            return ret;
        }
        /// <summary>
        /// Forwards the mode, save type and banner type to the native system call and logs the mode
        /// on success.
        /// </summary>
        public static int SetBrightnessSensorMode(int nBrightnessSensorMode, int nSaveType, int nBannerType)
        {
            int ret = EPSystemApis.ep_system_set_brightness_sensor_mode(nBrightnessSensorMode, nSaveType, nBannerType);
            if (ret != 0)
            {
                Log.Info(EPSystemAPIUtil.LogTag, "ep_system_set_brightness_sensor_mode Failed : " + ret);
                return ret;
            }
            else
            {
                Log.Info(EPSystemAPIUtil.LogTag, "ep_system_set_brightness_sensor_mode success Value set as : " + nBrightnessSensorMode);
            }
            return ret;
        }
        
        /// <summary>
        /// The app name string is marshaled to the native call as given. This layer does not check
        /// it for null or empty values.
        /// </summary>
        public static int KillApp(string pAppName)
        {
            int ret = EPSystemApis.ep_system_kill_app(pAppName);
            if (ret != 0)
            {
                Log.Info(EPSystemAPIUtil.LogTag, "ep_system_kill_app Failed : " + ret);
                return ret;
            }
            else
            {
                Log.Info(EPSystemAPIUtil.LogTag, "ep_system_kill_app success. ");
            }
            return ret;
        }
        /// <summary>
        /// Same setter shape as SetBrightnessSensorMode, sending the colour temperature value
        /// through the native picture API.
        /// </summary>
        public static int SetColorTemperature(int nColorTemp, int nSaveType, int nBannerType)
        {
            int ret = EPSystemApis.ep_picture_set_color_temperature(nColorTemp, nSaveType, nBannerType);
            if (ret != 0)
            {
                Log.Info(EPSystemAPIUtil.LogTag, "ep_picture_set_color_temperature Failed : " + ret);
                return ret;
            }
            else
            {
                Log.Info(EPSystemAPIUtil.LogTag, "ep_picture_set_color_temperature success Value set as : " + nColorTemp);
            }
            return ret;
        }
        /// <summary>
        /// nMuteReason travels with the panel mute value to the native power call. Only nPanelMute
        /// appears in the success log.
        /// </summary>
        public static int SetPanelMute(int nPanelMute, int nMuteReason)
        {
            int ret = EPSystemApis.ep_power_set_panel_mute(nPanelMute, nMuteReason);
            if (ret != 0)
            {
                Log.Info(EPSystemAPIUtil.LogTag, "ep_power_set_panel_mute Failed : " + ret);
                return ret;
            }
            else
            {
                Log.Info(EPSystemAPIUtil.LogTag, "ep_power_set_panel_mute success Value set as : " + nPanelMute);
            }
            return ret;
        }
        
    }
}
