namespace Com.Quavilor.TV.NotificationServiceApp
{
    /// <summary>
    /// The device types ("dt") an IoT payload names its device by: the OCF device types (oic.d.*) and the
    /// SmartThings ones (x.com.st.d.*). Each picks its device icon (SmartThingsNotification.DeviceIconList).
    /// </summary>
    internal static class SmartThingsDeviceType
    {
        public const string DEVICE_TYPE_ACTIVE_SPEAKER = "oic.d.speaker";
        public const string DEVICE_TYPE_AIR_CONDITIONER = "oic.d.airconditioner";
        public const string DEVICE_TYPE_AIR_PURIFIER = "oic.d.airpurifier";
        public const string DEVICE_TYPE_AIR_QUALITY_MONITOR = "oic.d.airqualitymonitor";
        public const string DEVICE_TYPE_BD_PLAYER = "oic.d.blurayplayer";
        public const string DEVICE_TYPE_CAMERA = "oic.d.camera";
        public const string DEVICE_TYPE_COMPUTER = "oic.d.computer";
        public const string DEVICE_TYPE_CONTACT_SENSOR = "oic.d.sensor.contact";
        public const string DEVICE_TYPE_DESKTOP_PC = "oic.d.desktoppc";
        public const string DEVICE_TYPE_DISHWASHER = "oic.d.dishwasher";
        public const string DEVICE_TYPE_DRYER = "oic.d.dryer";
        public const string DEVICE_TYPE_GAME_CONSOLE = "oic.d.gameconsole";
        public const string DEVICE_TYPE_GARAGE_DOOR = "oic.d.garagedoor";
        public const string DEVICE_TYPE_LIGHT = "oic.d.light";
        public const string DEVICE_TYPE_MICRO_OVEN = "oic.d.microoven";
        public const string DEVICE_TYPE_MICROWAVE_OVEN = "oic.d.microwaveoven";
        public const string DEVICE_TYPE_NETWORK_SPEAKER = "oic.d.networkspeaker";
        public const string DEVICE_TYPE_OVEN = "oic.d.oven";
        public const string DEVICE_TYPE_PRINTER = "oic.d.printer";
        public const string DEVICE_TYPE_RANGE = "oic.d.range";
        public const string DEVICE_TYPE_REFRIGERATOR = "oic.d.refrigerator";
        public const string DEVICE_TYPE_ROBOT_CLEANER = "oic.d.robotcleaner";
        public const string DEVICE_TYPE_SMART_LOCK = "oic.d.smartlock";
        public const string DEVICE_TYPE_SMARTPLUG = "oic.d.smartplug";
        public const string DEVICE_TYPE_SMOKE_DETECTOR = "oic.d.smokedetector";
        public const string DEVICE_TYPE_STEAM_CLOSET = "oic.d.steamcloset";
        public const string DEVICE_TYPE_SWITCH = "oic.d.switch";
        public const string DEVICE_TYPE_THERMOSTAT = "oic.d.thermostat";
        public const string DEVICE_TYPE_TV = "oic.d.tv";
        public const string DEVICE_TYPE_WASHER = "oic.d.washer";
        public const string DEVICE_TYPE_WIRELESS_ROUTER = "oic.d.wirelessrouter";
        public const string DEVICE_TYPE_ST_AIR_QUALITY_MONITOR = "x.com.st.d.airqualitysensor";
        public const string DEVICE_TYPE_ST_BLU_RAY_PLAYER = "x.com.st.d.blurayplayer";
        public const string DEVICE_TYPE_ST_CONTACT_SENSOR = "x.com.st.d.sensor.contact";
        public const string DEVICE_TYPE_ST_DOORBELL = "x.com.st.d.doorbell";
        public const string DEVICE_TYPE_ST_GAS_VALVE = "x.com.st.d.gasvalve";
        public const string DEVICE_TYPE_ST_HEALTH_TRACKER = "x.com.st.d.healthtracker";
        public const string DEVICE_TYPE_ST_IRRIGATION = "x.com.st.d.irrigation";
        public const string DEVICE_TYPE_ST_MOBILE_PRESENCE = "x.com.st.d.mobile.presence";
        public const string DEVICE_TYPE_ST_MOISTURE_SENSOR = "x.com.st.d.sensor.moisture";
        public const string DEVICE_TYPE_ST_MOTION_SENSOR = "x.com.st.d.sensor.motion";
        public const string DEVICE_TYPE_ST_MULTIFUNCTION_SENSOR = "x.com.st.d.sensor.multifunction";
        public const string DEVICE_TYPE_ST_NETWORK_AUDIO = "x.com.st.d.networkaudio";
        public const string DEVICE_TYPE_ST_REMOTE_CONTROLLER = "x.com.st.d.remotecontroller";
        public const string DEVICE_TYPE_ST_SENSOR_PRESENCE = "x.com.st.d.sensor.presence";
        public const string DEVICE_TYPE_ST_SENSOR_SMOKE = "x.com.st.d.sensor.smoke";
        public const string DEVICE_TYPE_ST_SMARTTHING_HUB = "x.com.st.d.hub";
        public const string DEVICE_TYPE_ST_STEAM_CLOSET = "x.com.st.d.steamcloset";
        public const string DEVICE_TYPE_ST_VENT = "x.com.st.d.vent";
        public const string DEVICE_TYPE_ST_VOICE_ASSISTANCE = "x.com.st.d.voiceassistance";
    }
}
