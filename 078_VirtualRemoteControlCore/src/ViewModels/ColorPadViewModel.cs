/*
 * Handles the color pad: a click on one of the four color buttons announces it by speech, sends
 * its virtual key, records the hide reason and asks the system to hide the pad. GetMenuItemTTSText
 * builds the spoken label by inserting the localized color name into a shared button template.
 */
using VirtualRemoteControl.Core.Shared;
using VirtualRemoteControl.Core.Models;
using VirtualRemoteControl.Core.Infrastructures;

using VirtualRemoteControl.TextResources;

namespace VirtualRemoteControl.Core.ViewModels
{
    public class ColorPadViewModel
    {
        private IServiceManager _svcMgr;
        private ILogger _logger;
        private IVirtualKeyManager _vkMgr;
        private ISystemInfoManager _sysMgr;
        private IKPILogger _kpi;
        private ITtsService _tts;

        public string AppearText { get { return Resources.COM_SID_CONTROLUI_CCOCT_ON_SCREEN_COLOR_PAD_GUIDE; } }

        public ColorPadViewModel(IServiceManager svcMgr)
        {
            _svcMgr = svcMgr;
            _logger = _svcMgr.Logger;
            _vkMgr = _svcMgr.VirtualKeyManager;
            _sysMgr = _svcMgr.SystemInfoManager;
            _tts = _svcMgr.TtsService;
            _kpi = _svcMgr.KPILogger;
        }

        /// <summary>
        /// Any other id is logged at info level only and does nothing. The speech call comes before
        /// the key is sent, and the hide request comes last, after the hide reason is recorded with
        /// Color_Button and the clicked id.
        /// </summary>
        public void OnMenuItemClicked(MenuItemId id)
        {
            _logger.Info($"{id} clicked");

            switch (id)
            {
                case MenuItemId.Color_Blue:
                case MenuItemId.Color_Red:
                case MenuItemId.Color_Green:
                case MenuItemId.Color_Yellow:
                    _tts.Read(GetMenuItemTTSText(id));
                    _vkMgr.SendVKForMenuItemId(id);
                    _kpi.SetHideReason(HideReason.Color_Button, false, 0, id);
                    _sysMgr.RequestHide();
                    break;
            }
        }

        /// <summary>
        /// Unknown ids log an error and format the template with an empty name instead of failing.
        /// Color_Red, for example, fills the template's placeholder with SID_RED.
        /// </summary>
        public string GetMenuItemTTSText(MenuItemId id)
        {
            _logger.Info($"{id}");

            string itemName;
            switch (id)
            {
                case MenuItemId.Color_Blue:
                    itemName = Resources.SID_BLUE;
                    break;
                case MenuItemId.Color_Green:
                    itemName = Resources.SID_GREEN;
                    break;
                case MenuItemId.Color_Red:
                    itemName = Resources.SID_RED;
                    break;
                case MenuItemId.Color_Yellow:
                    itemName = Resources.SID_YELLOW;
                    break;
                default:
                    _logger.Error($"{id}");
                    itemName = string.Empty;
                    break;
            }

            return string.Format(Resources.COM_SID_CONTROLUI_MIX_CCOCT_BUTTON, itemName);
        }
    }
}
