using Tizen.TV.Service.CoBA.Common;


namespace Tizen.Tv.App.CoBA.Components.Setting
{
	public static class Globals
	{
        public static string LOG_TAG = "BT_COBA_APP";

        /// <summary>
        /// State strings are compared by value across files and passed to the UI as menu_state.
        /// </summary>
        public static readonly string Connected = "Connected";
        public static readonly string Disconnected = "Disconnected";
        public static readonly string Connecting = "Connecting";
        /// <summary>
        /// Loading and key block time used by tiles and PairedDeviceInfo.
        /// </summary>
        public static readonly int keyBlock23 = 23;
        public static readonly int keyBlock0 = 0;

        public static uint ToastTimeOut = 5000; //5sec
        /// <summary>
        /// Set elsewhere; ShowToastPopup skips its message while this is false.
        /// </summary>
        public static bool isCobaOpen = false;  //Used to restrict popUp display

        public static readonly string PACKAGE_ID = "com.quavilor.tv.coba.setting.btdevicelist";

		private static string basePath = null;
		public static string BASE_PATH
		{
			get
			{/* NOTE: We should use same BASE_PATH for all other BT components for resource sharing.[resouce can be shared only in the same path] */
				// Resolved once and cached; a null result from the lookup is looked up again on
				// the next read.
				if (null == basePath)
				{
					basePath = FSPackageManagerAgent.GetInstance().Path(PACKAGE_ID);
					Log.Info(Globals.LOG_TAG, $"[CobaBTDevice][{PACKAGE_ID}] Base Path : [{basePath}]");
				}
				return basePath;
			}
		}

		/// <summary>
		/// Evaluated during static initialisation, so BASE_PATH is resolved the first time Globals
		/// is touched.
		/// </summary>
		public static readonly string SHARED_LIB_PATH = $"{BASE_PATH}/shared/res/";
		public static readonly string RESOURCE_LOGIC_DLL = "ResourceSettingBTDeviceList.dll";
		public static readonly string TEXT_RESOURCE_DLL = "TextResourceSettingBTDeviceList.dll";
	}
}
