using System;
using Tizen.TV.System;

namespace Tizen.TV.Service.MyContents
{
    public static partial class MCAppControl
    {
        private static Vconf.VconfCallBack ttsChangedCallback;

        /// <summary>
        /// Called from MyContentsApp.OnCreate once the root layout exists: keeps the application (idle
        /// callbacks are added on it), registers the grid tiles' own preset (MCCImageTilePresetCustom, under the
        /// name the tiles are built with), builds the browser's main view on the root layout (the window is
        /// still hidden; the content views, head and foot read it through MCGlobal.MainViewInstance),
        /// reads the accessibility TTS setting and follows its changes.
        /// </summary>
        public static void OnCreate()
        {
            AppInstant = Tizen.Applications.Application.Current as Tizen.NUI.NUIApplication;
            Tizen.TV.FLUX.Component.PresetManager.RegisterPreset("C_ImageTileBotton_01_Custom", typeof(MCCImageTilePresetCustom));
            mainView = new BrowserView();
            mainView.RenderView(new Tizen.TV.Service.Flux.SAF.ViewInfo());
            MCGlobal.GetInstance().IsTTSOn = MCUtility.GetInstance().GetVconfBool(MCCommonDefine.DB_SETTING_ACCESSIBILITY_TTS);
            if (MCGlobal.GetInstance().IsTTSOn)
            {
                MCTts.InitTts();
            }
            ttsChangedCallback = onTtsChanged;
            Vconf.NotifyKeyChanged(MCCommonDefine.DB_SETTING_ACCESSIBILITY_TTS, ttsChangedCallback, IntPtr.Zero);
        }
    }
}
