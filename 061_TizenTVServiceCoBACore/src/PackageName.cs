namespace Tizen.TV.Service.CoBA.Core
{
    /// <summary>
    /// Defines internal use of pakcage information.
    /// </summary>
    public class PackageName
    {
        /// <summary>
        /// com.quavilor.tv.store
        /// </summary>
        public const string APP_STORE = "com.quavilor.tv.store";
        /// <summary>
        /// org.tizen.art-app
        /// </summary>
        public const string ART = "org.tizen.art-app";
        /// <summary>
        /// org.tizen.channel-list 
        /// </summary>
        public const string CHANNEL_LIST = "org.tizen.channel-list";
        /// <summary>
        /// org.tizen.connection-guide-app
        /// </summary>
        public const string CONNECTION_GUIDE = "org.tizen.connection-guide-app";
        /// <summary>
        /// org.tizen.Add_Channels 
        /// </summary>
        public const string EDIT_NAME = "org.tizen.Add_Channels";
        /// <summary>
        /// org.tizen.epg
        /// </summary>
        public const string EPG = "org.tizen.epg";
        /// <summary>
        /// org.tizen.ug-load
        /// </summary>
        public const string EXTERNAL_SPEAKER_EQUALIZER = "org.tizen.ug-load";
        /// <summary>
        /// com.quavilor.tv.csfs
        /// </summary>
        public const string FIRST_SCREEN = "com.quavilor.tv.csfs";
        /// <summary>
        /// com.quavilor.tv.csfs.res.tizen30
        /// </summary>
        public const string FIRST_SCREEN_RES = "com.quavilor.tv.csfs.res.tizen30";
        /// <summary>
        /// com.quavilor.tv.csfs.res.tizen-lite
        /// </summary>
        public const string FIRST_SCREEN_RES_LITE = "com.quavilor.tv.csfs.res.tizen-lite";
        /// <summary>
        /// com.quavilor.tv.gallery
        /// </summary>
        public const string GALLERY = "com.quavilor.tv.gallery";
        /// <summary>
        /// org.tizen.hdmicec
        /// </summary>
        public const string HDMI_CEC = "org.tizen.hdmicec";
        /// <summary>
        /// org.tizen.mbr-app
        /// </summary>
        public const string MBR = "org.tizen.mbr-app";
        /// <summary>
        /// org.tizen.menu
        /// </summary>
        public const string MENU = "org.tizen.menu";
        /// <summary>
        /// com.quavilor.tv.mycontents
        /// </summary>
        public const string MY_CONTENTS = "com.quavilor.tv.mycontents";
        /// <summary>
        /// org.tizen.ambientapp
        /// </summary>
        public const string AMBIENT_APP = "org.tizen.ambientapp";
        /// <summary>
        /// org.tizen.mycontent-video-player-tv
        /// </summary>
        public const string MY_CONTENTS_VIDEO_PLAYER = "org.tizen.mycontent-video-player-tv";
        /// <summary>
        /// org.tizen.netflix-app
        /// </summary>
        public const string NETFLIX = "org.tizen.netflix-app";
        /// <summary>
        /// org.tizen.NetworkSetting-Tizen
        /// </summary>
        public const string NETWORK_SETTING = "org.tizen.NetworkSetting-Tizen";
        /// <summary>
        /// org.tizen.NetworkSpeaker
        /// </summary>
        public const string NETWORK_SPEAKER = "org.tizen.NetworkSpeaker";
        /// <summary>
        /// org.tizen.quicksettings-helper
        /// </summary>
        public const string NETWORK_STATUS = "org.tizen.quicksettings-helper";
        /// <summary>
        /// com.quavilor.tv.notification-app
        /// </summary>
        public const string NOTIFICATION_CENTER = "com.quavilor.tv.notification-app";
        /// <summary>
        /// org.tizen.schedule-manager
        /// </summary>
        public const string RECORDING_MANAGER = "org.tizen.schedule-manager";
        /// <summary>
        /// org.tizen.RVUCApp
        /// </summary>
        public const string RVU = "org.tizen.RVUCApp";
        /// <summary>
        /// org.tizen.schedule-manager
        /// </summary>
        public const string SCHEDULE_MANAGER = "org.tizen.schedule-manager";
        /// <summary>
        /// com.quavilor.tv.searchall
        /// </summary>
        public const string SEARCH_ALL = "com.quavilor.tv.searchall";

        /// <summary>
        /// org.tizen.smarthub-connection-test
        /// </summary>
        public const string SMARTHUB_CONNECTION_TEST = "org.tizen.smarthub-connection-test";

        /// <summary>
        /// org.tizen.btaudiolist
        /// </summary>
        public const string SPEAKER_LIST = "org.tizen.btaudiolist";
        /// <summary>
        /// TV_PLUS
        /// </summary>
        public const string TV_PLUS = "TV_PLUS";
        /// <summary>
        /// org.tizen.tv-viewer
        /// </summary>
        public const string TV_VIEWER = "org.tizen.tv-viewer";
        /// <summary>
        /// org.tizen.video-player-tv
        /// </summary>
        public const string VIDEO_PLAYER = "org.tizen.video-player-tv";
        /// <summary>
        /// org.tizen.voice-app
        /// </summary>
        public const string VOICE = "org.tizen.voice-app";
        /// <summary>
        /// org.tizen.browser
        /// </summary>
        public const string WEB_BROWSER = "org.tizen.browser";
        /// <summary>
        /// org.tizen.wizard
        /// </summary>
        public const string WIZARD = "org.tizen.wizard";
        /// <summary>
        /// com.quavilor.bixby-agent
        /// </summary>
        public const string BIXBY = "com.quavilor.bixby-agent";
        /// <summary>
        /// org.tizen.homesetting
        /// </summary>
        public const string HOME_SETTING = "org.tizen.homesetting";
        /// <summary>
        /// org.tizen.hbbtv
        /// </summary>
        public const string HBBTV = "org.tizen.hbbtv";

        /// <summary>
        /// Ambient Mode (Quavilor Style)
        /// </summary>
        public const string WALL_SCREEN = "com.quavilor.tv.wall";
        /// <summary>
        /// Ambient Mode (Quavilor Style)
        /// </summary>
        public const string WALL_SCREEN_RES = "com.quavilor.tv.wall.res.tizen30";
        /// <summary>
        /// Ambient Mode (Quavilor Style)
        /// </summary>
        public const string WALL_SCREEN_RES_LITE = "com.quavilor.tv.wall.res.tizen-lite";
        /// <summary>
        /// The Wall App
        /// </summary>
        public const string THE_WALL = "com.quavilor.tv.thewall";

        /// <summary>
        /// Hotel Taiwan(UX)
        /// </summary>
        public const string EDEN_QUICK_SETTING = "com.quavilor.tv.eden-quick-setting";

        /// <summary>
        /// Hotel East Malaysia
        /// </summary>
        public const string HOTEL_MAIN = "com.quavilor.ep.hotelfs";

        /// <summary>
        /// org.tizen.voice-client
        /// </summary>
        public const string BIXBY_VOCIE_CLIENT = "org.tizen.voice-client";

        /// <summary>
        /// org.example.bixby_client_emulator
        /// </summary>
        public const string BIXBY_CLIENT_EMULATOR = "org.example.bixby_client_emulator";

        /// <summary>
        /// com.quavilor.tv.multiscreen
        /// </summary>
        public const string MULTISCREEN = "com.quavilor.tv.multiscreen";

        /// <summary>
        /// com.quavilor.tv.CSAccount
        /// </summary>
        public const string CSACCOUNT = "com.quavilor.tv.CSAccount";

        /// <summary>
        /// com.quavilor.tv.wizard
        /// </summary>
        public const string CS_WIZARD = "com.quavilor.tv.wizard";

        /// <summary>
        /// com.quavilor.tv.coba.home
        /// </summary>
        public const string HOME = "com.quavilor.tv.coba.home";
    }
}
