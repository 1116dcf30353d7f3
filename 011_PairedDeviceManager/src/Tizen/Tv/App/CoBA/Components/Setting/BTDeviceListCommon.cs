/*
 * Static helpers shared by the Bluetooth device list components: a paired device query, a cached
 * Bluetooth feature check, a launcher for the settings app and the list of layer class IDs.
 */
using System;
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.Common;
using System.Text.Json;
using Newtonsoft.Json;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Core.Util;
using Tizen.TV.System;
using Tizen.TV.System.Config;
using Newtonsoft.Json.Linq;
using Tizen.TV.Service.CoBA.BPI;
using PairedDeviceManager;
using Tizen.TV.Network.BluetoothDevice;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    internal class BTDeviceListCommon
    {
        /// <summary>
        /// Null until FlagSupportBt first reads the system setting; after a successful read it
        /// holds the cached result.
        /// </summary>
        private static bool? flagSupportBt = null;

        public static List<string> PairedBTDeviceInfoList()
        {	
			List<PairedDevice> p;
			// An exception from the paired device query is logged and not rethrown, so callers
			// still receive a list.
			try
            {
				p =PairedDeviceList.Get();
            }
            catch(Exception e)
            {
				Log.Info(Globals.LOG_TAG, "exception : " + e);
            }
            Log.Info(Globals.LOG_TAG, "printing list");
			List<string> returnStr = new List<string> { "23.5 Keyboard", "2Galaxy Buds Pro","3Galaxy Buds Live","4Keyboard","5Galaxy Buds Pro","6Galaxy Buds Live" };
            Log.Info(Globals.LOG_TAG, "return list");
			return returnStr;
        }

		public static bool FlagSupportBt
        {
			get
            {
                try
                {
                    // System info is read only while nothing is cached, so later calls return the
                    // stored value.
                    if (flagSupportBt == null)
                    {
                        flagSupportBt = system_info.GetCustomBoolean(@"com.quavilor/featureconf/bluetooth.support");
                        FSLogger.DebugC("flagSupportBt? : %s1", s1: flagSupportBt == true ? "T" : "F");
                    }
                    return (bool)flagSupportBt;
                }
                catch (Exception e)
                {
                    FSLogger.Exception(e);
                }
                // Reached only when reading or logging throws; the flag stays null, so the next
                // get tries again, and this call reports Bluetooth as supported.
                return true;
            }
        }
		
		public static void LaunchSettingApp()
		{	
			Log.Info(Globals.LOG_TAG, "LaunchSettingApp");
			Dictionary<string, string> appCtrlData = new Dictionary<string, string>();
			// Inside the sidebar package the settings app is relocated below a fixed package ID;
			// otherwise it goes below this app's own package.
			if(DB.PACKAGE_NAME == "com.quavilor.tv.home.sidebar")
            {
                appCtrlData.Add("__K_RELOCATE_BELOW", "com.quavilor.tv.csfs");
            }else{
				appCtrlData.Add("__K_RELOCATE_BELOW", DB.PACKAGE_NAME);
			}
            appCtrlData.Add("type", "add-bluetooth-keyboard");
            // Opens org.tizen.menu on its add-bluetooth-keyboard page with the relocation hint
            // above.
            AppLauncher.LaunchApp("org.tizen.menu", appCtrlData, false);
		}

		public static bool GetLayerDetails(out string[] items)
        {
            // Always succeeds and lists the Bluetooth device list layer before the paired device
            // list layer.
            items = new string[]{ CompSettingBluetoothDeviceListLayer.CLASS_ID, PairedDeviceListLayer.CLASS_ID };
            return true;
        }
		
	}
}
