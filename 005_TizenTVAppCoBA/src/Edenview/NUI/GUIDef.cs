/*
 * Holds device, window and UI constants for the home screen in one static partial class. Most
 * flags read a system feature key, a vconf value or FSSystemProperty on first access and keep it
 * in a nullable static field, where null means not read yet. Some getters keep a fallback when the
 * read fails, others return it without keeping it so the next access retries, and some let the
 * exception escape. All of them are static and have no locking. Bpi helpers resolve an app id for
 * the selected page tile and forward events through IPCManager.
 */
using System;
using System.IO;
using System.Linq;
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Application;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.ViewPlugin.Common;
using Tizen.TV.Service.ViewPlugin.Page;
using Tizen.TV.System.Config;
using Tizen.TV.UIFW.UIConfig;
using Tizen.TV.Application.Window;
using Tizen.TV.Service.Settings;
using Tizen.TV.System;

namespace Tizen.Tv.App.CoBA.Edenview.NUI
{
    public partial class GUIDef
    {
        /*
         * Window serise
         */

        public static bool WINDOW_CONTROL_ENABLE { get; set; } = true;
        /// <summary>
        /// Cached window size shared by WINDOW_WIDTH and WINDOW_HEIGHT. It is filled on the first
        /// read of either one and only refreshed by ResetWindowSize.
        /// </summary>
        private static UnitSize window_size = null;
        public static int WINDOW_WIDTH
        {
            get
            {
                if (window_size == null)
                {
                    window_size = TVWindow.GetWindowUnitSize(Window.Instance);

                }
                return window_size.Width;
            }
        }
        public static int WINDOW_HEIGHT
        {
            get
            {
                if (window_size == null)
                {
                    window_size = TVWindow.GetWindowUnitSize(Window.Instance);
                }
                return window_size.Height;
            }
        }

        /// <summary>
        /// Zero means not yet computed, so the first read picks 400 in debug mode or 200 otherwise
        /// and keeps it.
        /// </summary>
        private static int timeoutTick = 0;
        public static int LAUNCH_TIMEOUT_TICK
        {
            get
            {
                if (timeoutTick == 0)
                {
                    if (FSSystemProperty.IsDebugMode)
                        timeoutTick = 400;
                    else
                        timeoutTick = 200;
                }

                return timeoutTick;
            }
        }

        /// <summary>
        /// Call this after the window changes size. Otherwise the width, the height and every unit
        /// size built from them keep the old cached value.
        /// </summary>
        public static void ResetWindowSize()
        {
            window_size = TVWindow.GetWindowUnitSize(Window.Instance);
        }

        private static bool? lite_memory_support = null;
        public static bool LITE_MEMORY_SUPPORT
        {
            get
            {
                // If the system read throws, false is cached, so the key is not read again on
                // later accesses.
                try
                {
                    if (lite_memory_support == null)
                    {
                        lite_memory_support = system_info.GetCustomBoolean("com.quavilor/featureconf/product.lite_memory.support");
                        FSLogger.ErrorC("lite_memory_support[%s1]", lite_memory_support == true ? "true" : "false");
                    }
                }
                catch
                {
                    lite_memory_support = false;
                    FSLogger.ErrorC("Error to read com.quavilor/featureconf/product.lite_memory.support. lite_memory_support[false]");
                }

                return (bool)lite_memory_support;
            }
        }

        public static int WINDOW_UNIT_WIDTH => WINDOW_WIDTH;

        public static int WINDOW_UNIT_HEIGHT => WINDOW_HEIGHT;

        public static int SIDEBAR_FOLDED_WIDTH => 14;
        public static int SIDEBAR_SPREAD_WIDTH => 30;
        public static int DEFAULT_SYNC_RANGE => -1;
        public static int RETRY_SLEEP_TIME => 500;

        /// <summary>
        /// Folded width plus spread width: 14 + 30 = 44.
        /// </summary>
        public static int SIDEBAR_EXTENDED_WIDTH => SIDEBAR_FOLDED_WIDTH + SIDEBAR_SPREAD_WIDTH;

        /// <summary>
        /// Builds a new UnitSize on each access from the cached window size, so it follows
        /// ResetWindowSize.
        /// </summary>
        public static UnitSize DEFAULT_CONTENT_VIEW_UNITSIZE => new UnitSize(WINDOW_UNIT_WIDTH, WINDOW_UNIT_HEIGHT);

        public static string NEXTHOME_APP_ID => "com.quavilor.tv.csfs";
        public static string FTE_KEY => "db/first_screen/fte_status";
        public static string HOME_COLORTABLE => ResourceUtility.GetResourcePath(NEXTHOME_APP_ID, "HomeCustom_ColorTable.json");
        public static string SIDEBAR_TIZEN_LOGO_PATH => ResourceUtility.GetResourcePath(NEXTHOME_APP_ID, "home_i_icon_tizenos_logo.svg");
        /// <summary>
        /// Public and writable, but LICENSE_BRAND_LOGO_PATH_EXIST checks it only once. A later
        /// change to this path does not change that cached result.
        /// </summary>
        public static string SIDEBAR_LICENSE_LOGO_PATH = "/opt/usr/share/brand-logo/home_brand_logo.svg";
        private static bool? license_logo_path_exist = null;
        public static bool LICENSE_BRAND_LOGO_PATH_EXIST
        {
            get
            {
                if (license_logo_path_exist == null)
                {
                    try
                    {
                        if (File.Exists(SIDEBAR_LICENSE_LOGO_PATH))
                        {
                            license_logo_path_exist = true;
                        }
                        else
                        {
                            license_logo_path_exist = false;
                        }
                    }
                    catch
                    {
                        // Returns false without caching, so the next access checks the file again.
                        return false;
                    }
                }

                return (bool)license_logo_path_exist;
            }

        }
        private static bool? animation_support = null;
        public static bool ANIMATION_SUPPORT
        {
            get
            {
                // Read from FSSystemProperty once and kept for the rest of the process.
                if (animation_support == null)
                    animation_support = FSSystemProperty.IsAnimationSupport;

                return (bool)animation_support;
            }
        }
        private static bool? premium_animation_support = null;
        public static bool PREMIUM_ANIMATION_SUPPORT
        {
            get
            {
                if (premium_animation_support == null)
                    premium_animation_support = FSSystemProperty.IsPremiumAnimationSupport;

                return (bool)premium_animation_support;
            }
        }
        private static bool? frame_portrait_tv_flag = null;
        public static bool FRAME_POTRAIT_TV_FLAG
        {
            get
            {
                if (frame_portrait_tv_flag == null)
                {
                    // This read has no try/catch. If it throws, the exception reaches the caller
                    // and the field stays null, so the next access reads again. The SERO, HOTEL
                    // and MULTIVIEW_SUPPORT_FOR_RECENT flags below work the same way.
                    frame_portrait_tv_flag = system_info.GetCustomBoolean("com.quavilor/featureconf/frame_portrait_mode_support");
                }

                return (bool)frame_portrait_tv_flag;
            }
        }

        private static bool? maintenance_mode = null;
        public static bool MAINTENANCE_MODE
        {
            get
            {
                if (maintenance_mode == null)
                {
                    // The return value of GetInt is not checked. Only a value of exactly 1 counts
                    // as maintenance mode.
                    Vconf.GetInt("db/menu/maintenance_mode", out int mode);
                    maintenance_mode = (mode == 1) ? true : false;
                }

                return (bool)maintenance_mode;
            }
        }

        private static bool? sero_tv_flag = null;
        public static bool SERO_TV_FLAG
        {
            get
            {
                if (sero_tv_flag == null)
                {
                    sero_tv_flag = system_info.GetCustomBoolean("com.quavilor/featureconf/display_rotator_supported");
                }

                return (bool)sero_tv_flag;
            }
        }

        private static bool? hotel_tv_flag = null;
        public static bool HOTEL_TV_FLAG
        {
            get
            {
                if (hotel_tv_flag == null)
                {
                    hotel_tv_flag = system_info.GetCustomBoolean("com.quavilor/featureconf/ep.eden_for_b2btv.support");
                }

                return (bool)hotel_tv_flag;
            }
        }

        /// <summary>
        /// Not cached: FSSystemProperty is asked on every access.
        /// </summary>
        public static bool ANDROID_TV_FLAG => FSSystemProperty.IsAndroidTV;

        private static bool? multiview_support_for_recent = null;
        public static bool MULTIVIEW_SUPPORT_FOR_RECENT
        {
            get
            {
                if (multiview_support_for_recent == null)
                {
                    multiview_support_for_recent = system_info.GetCustomBoolean("com.quavilor/featureconf/multiview.launch_through_home_recent_support");
                }

                return (bool)multiview_support_for_recent;
            }
        }

        private static bool? oscars_chipset = null;

        public static bool OSCARS_CHIPSET
        {
            get
            {
                if (oscars_chipset == null)
                {
                    // Uses case-sensitive string equality against the chipset name. The result is
                    // computed once, and the SU2E and NIKEL flags below do the same.
                    oscars_chipset = (FSSystemProperty.Chipset == "OSCARS");
                }

                return (bool)oscars_chipset;
            }
        }

        private static bool? su2e_chipset = null;
        public static bool SU2E_CHIPSET
        {
            get
            {
                if (su2e_chipset == null)
                {
                    su2e_chipset = (FSSystemProperty.Chipset == "KANTSU2E");
                }

                return (bool)su2e_chipset;
            }
        }
        private static bool? nikel_chipset = null;
        public static bool NIKEL_CHIPSET
        {
            get
            {
                if (nikel_chipset == null)
                {
                    nikel_chipset = (FSSystemProperty.Chipset == "NIKEL");
                }

                return (bool)nikel_chipset;
            }
        }
        /// <summary>
        /// Feature keys for the PBP HDMI ports and the two multiview flags. They are read by the
        /// lazy properties below.
        /// </summary>
        private static readonly string VDFMS_PBP_HDMI_START_PORT = "com.quavilor/featureconf/pbp_hdmi.start_port";
        private static readonly string VDFMS_PBP_HDMI_NUM_OF_PORT = "com.quavilor/featureconf/pbp_hdmi.num_of_port";
        private static readonly string VDFMS_MLED_MULTIVIEW_SUPPORT = "com.quavilor/featureconf/4hdmi_multiview.support";
        private static readonly string FMS_MULTIVIEW_SUPPORT = "com.quavilor/featureconf/multiview.support";
        private static bool? isMLEDModel = null;
        public static bool IsMLEDModel
        {
            get
            {
                if (isMLEDModel == null)
                {
                    // Because && stops early, the PBP port keys are read only when MLED multiview
                    // is supported. A false result is cached here, even when it came from a failed
                    // read that the inner property itself did not cache.
                    isMLEDModel = IsSupportMLEDMultiview && IsDevicePBPSupport();
                }


                return (bool)isMLEDModel;
            }
        }

        private static int? startPort = null;
        private static int? numOfPort = null;
        private static bool IsDevicePBPSupport()
        {
            // Support needs both a non-zero start port and a non-zero port count. A failed read
            // counts as 0, so it gives false.
            bool isSupport = (PBPStartPort != 0 && PBPNumOfPort != 0);
            FSLogger.ErrorC("IsDevicePBPSupport isSupport[%s1]", isSupport ? "T" : "F");
            return isSupport;
        }

        private static bool? isMLEDMultiviewSupport = null;
        private static bool? isMultiviewSupport = null;
        private static int PBPStartPort
        {
            get
            {
                // A value is cached only after a successful read, which includes a real value of
                // 0.
                if (startPort.HasValue)
                {
                    return (int) startPort;
                }
                else
                {
                    try
                    {

                        startPort = system_info.GetCustomInt(VDFMS_PBP_HDMI_START_PORT);
                    }
                    catch (Exception e)
                    {
                        FSLogger.ErrorC("Fail to get [%s1]. error [%s2]", VDFMS_PBP_HDMI_START_PORT, e.Message);
                        // Returns 0 without caching, so the next access tries the system read
                        // again.
                        return 0;
                    }
                    return (int)startPort;
                }
            }
        }

        public static bool IsMultiViewSupport
        {
            get
            {
                if (isMultiviewSupport.HasValue)
                {
                    return (bool)isMultiviewSupport;
                }
                else
                {
                    try
                    {
                        isMultiviewSupport = system_info.GetCustomBoolean(FMS_MULTIVIEW_SUPPORT);
                    }
                    catch (Exception e)
                    {
                        FSLogger.ErrorC("Fail to get [%s1]. error [%s2]", FMS_MULTIVIEW_SUPPORT, e.Message);
                        // Returns false without caching, so a later access retries the read.
                        return false;
                    }
                    return (bool)isMultiviewSupport;
                }
            }
        }

        private static int PBPNumOfPort
        {
            get
            {
                if (numOfPort.HasValue)
                {
                    return (int)numOfPort;
                }
                else
                {
                    try
                    {
                        numOfPort = system_info.GetCustomInt(VDFMS_PBP_HDMI_NUM_OF_PORT);
                    }
                    catch (Exception e)
                    {
                        FSLogger.ErrorC("Fail to get [%s1]. error [%s2]", VDFMS_PBP_HDMI_NUM_OF_PORT, e.Message);
                        // Returns 0 without caching, just like PBPStartPort.
                        return 0;
                    }

                    return (int)numOfPort;
                }
            }
        }
        private static bool IsSupportMLEDMultiview
        {
            get
            {
                if (!isMLEDMultiviewSupport.HasValue)
                {
                    try
                    {
                        isMLEDMultiviewSupport = system_info.GetCustomBoolean(VDFMS_MLED_MULTIVIEW_SUPPORT);
                    }
                    catch (Exception e)
                    {
                        FSLogger.ErrorC("Fail to get [%s1]. error [%s2]", VDFMS_MLED_MULTIVIEW_SUPPORT, e.Message);
                        // Returns false without caching. IsMLEDModel may still cache its own false
                        // result.
                        return false;
                    }

                }
                return (bool)isMLEDMultiviewSupport;
            }
        }

        private static bool? low_perf_model = null;
        public static bool LOW_PERF_MODEL
        {
            get
            {
                if (low_perf_model == null)
                {
                    low_perf_model = FSSystemProperty.IsLightHome;
                }

                return (bool)low_perf_model;
            }
        }

        public static int TIZEN_LITE_ANIMATION_DURATION = 16;

        private static bool? mid_perf_model = null;
        public static bool MID_PERF_MODEL
        {
            get
            {
                if (mid_perf_model == null)
                {
                    // The model is mid performance when the chipset is SU2E or OSCARS. Otherwise
                    // the result is whatever IsTizenLite reports. It is computed once.
                    mid_perf_model = (SU2E_CHIPSET || OSCARS_CHIPSET) ? true :
                        (FSSystemProperty.IsTizenLite) ? true : false;
                }

                return (bool)mid_perf_model;
            }
        }

        public static bool CATEGORY_TAB_MODE => false;

        /*
         * Tile series
         */
        public static string SYSTEM_TILE_ID => "d/menu.category";
        public static string PARTIAL_UI_LAUNCHER_ID => "d/partialuilauncher";
        public static string MULTIVIEW_TILE_ID => "d/multiscreen@launcher";
        public static string MEDIA_TILE_ID => "d/media.zero.category";
        public static string MEDIA_APPS_TILE_ID => "d/apps.tab";
        public static string ROOT_ID => "s/firstscreen";

        public static string SIDEBAR_PROCESS => "com.quavilor.tv.home.sidebar";

        public static string QUICK_LAUNCH_APPID => "com.quavilor.tv.quicklaunch";

        /// <summary>
        /// A plain public static field with no synchronisation. Any code can set or read it.
        /// </summary>
        public static bool enterFromQuickLaunch = false;

        public static string SETTING_TILE_ID => "s/setting";
        public static string SOURCE_TILE_ID => "s/source";

        public static bool DUMMY_FOCUS { get; set; } = false;
        public static bool FLOATING_PAGE_VISIBLE { get; set; } = false;

        /// <summary>
        /// A shared field that starts as null. Any caller may overwrite it.
        /// </summary>
        public static string NEXT_FOCUS_ID = null;

        public static string SSO_VIEW_TYPE => "SsoMenuTopPreview";
        public static string FLOATING_PAGE_TYPE => "FloatingPage";


        /*
         * Bpi series
         */
        static public AppControlEventArgs ArgsAppControl = null;
        public static bool HOME_SIMPLIFY { get; set; } = true;

        /// <summary>
        /// Built anew on each access from the cached window size, in the same way as
        /// DEFAULT_CONTENT_VIEW_UNITSIZE.
        /// </summary>
        public static UnitSize MENU_UNIT_SIZE => new UnitSize(WINDOW_UNIT_WIDTH, WINDOW_UNIT_HEIGHT);
        /* CoBA lighting image */
        public static string LIGHTING_MEDIA => ResourceUtility.GetResourcePath(NEXTHOME_APP_ID, "home_i_modelighting_media.svg");
        public static string LIGHTING_MEDIA_VERTICAL => ResourceUtility.GetResourcePath(NEXTHOME_APP_ID, "home_i_modelighting_media_vertical.svg");
        public static string LIGHTING_GAME => ResourceUtility.GetResourcePath(NEXTHOME_APP_ID, "home_i_modelighting_game.svg");
        public static string LIGHTING_GAME_VERTICAL => ResourceUtility.GetResourcePath(NEXTHOME_APP_ID, "home_i_modelighting_game_vertical.svg");
        public static string LIGHTING_AMBIENT => ResourceUtility.GetResourcePath(NEXTHOME_APP_ID, "home_i_modelighting_ambient.svg");
        public static string LIGHTING_AMBIENT_VERTICAL => ResourceUtility.GetResourcePath(NEXTHOME_APP_ID, "home_i_modelighting_ambient_vertical.svg");

        public static readonly AlphaFunction ALPHAFUNCTION_FLUX_ELASTIC = new AlphaFunction(Constant.CURVE_ELASTIC_V1, Constant.CURVE_ELASTIC_V2);
        public static readonly AlphaFunction ALPHAFUNCTION_FLUX_BASIC = new AlphaFunction(Constant.CURVE_BASIC_V1, Constant.CURVE_BASIC_V2);
        /// <summary>
        /// Built from two cubic Bezier control points, (0,1) and (0.6,1), and created once when the
        /// type is first initialised.
        /// </summary>
        public static readonly AlphaFunction SIDEBAR_ITEM_SCALE_CURVE = new AlphaFunction(new Vector2(0.0f, 1.0f), new Vector2(0.6f, 1.0f));

        /// <summary>
        /// Static readonly fields, so every caller gets the same Vector3 instance. The disappear
        /// scale shrinks x and y to 0.95 and leaves z at 1.
        /// </summary>
        public static readonly Vector3 SCALE_NORMAL = new Vector3(1.0f, 1.0f, 1.0f);
        public static readonly Vector3 SCALE_DISAPPEAR = new Vector3(0.95f, 0.95f, 1.0f);

        /// <summary>
        /// Delegates set from outside. They stay null until assigned, and SetAutoHide does nothing
        /// while AutoHide is null.
        /// </summary>
        public static Action<bool> AutoHide = null;
        public static Action<bool> SelfHide = null;
        public static void SendBpiEvent(BPIEvent e)
        {
            // When a page tile is selected, the event goes out with that tile's app id from
            // GetAppID. Otherwise it is sent with no app id.
            if (CurrentStateManager.SelectedPageTile != null)
            {
                FSLogger.InfoC("%s1[%s2]", FSLogger.GetEnumName(e), CurrentStateManager.SelectedPageTile.ID);
                Singleton<IPCManager>.GetInstance().SendEvent(e, GetAppID(CurrentStateManager.SelectedPageTile));
            }
            else
            {
                FSLogger.InfoC("%s1", FSLogger.GetEnumName(e));
                Singleton<IPCManager>.GetInstance().SendEvent(e);
            }
        }

        public static string GetAppID(Tile tile)
        {
            string app_id = "";
            // The bp_id value is read from the current element's UI extension JSON. It is only
            // tried when the tile, its current element and the extension object are all non-null.
            if (tile?.CurrentElement?.UiExtensionObject != null)
            {
                app_id = JsonMap.ParseGetValueStr(tile.CurrentElement.UiExtensionObject, "bp_id");
            }


            // Empty or whitespace-only bp_id values also fall back here.
            if (string.IsNullOrWhiteSpace(app_id))
            {
                FSLogger.InfoC("bp_id is null");
                // The checks are case-sensitive substring tests, run in order, so an ID containing
                // both "media" and "game" maps to the media id. Any ID holding "art" anywhere
                // matches the third branch: "d/partialuilauncher" gives the art id, while
                // "d/apps.tab" and a null tile give SIDEBAR_PROCESS.
                if (tile?.ID?.Contains("media") == true)
                    app_id = "com.quavilor.tv.home.media";
                else if (tile?.ID?.Contains("game") == true)
                    app_id = "com.quavilor.tv.home.game";
                else if (tile?.ID?.Contains("art") == true)
                    app_id = "com.quavilor.tv.home.art";
                else
                    app_id = GUIDef.SIDEBAR_PROCESS;
            }

            FSLogger.DebugC("bp_id : %s1", app_id);
            return app_id;
        }
        /// <summary>
        /// Forwards the flag to whatever handler is stored in AutoHide.
        /// </summary>
        public static void SetAutoHide(bool enable)
        {
            AutoHide?.Invoke(enable);
        }

    }
}
