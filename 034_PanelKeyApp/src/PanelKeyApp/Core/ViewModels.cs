using System.Collections.Generic;
using PanelKeyApp.Core.Infrastructures;
using PanelKeyApp.Core.Shared;
using PanelKeyAppTextResource;

namespace PanelKeyApp.Core.ViewModels
{
    /// <summary>
    /// Items, texts and actions of a one-way control menu. Kind 0 is the full control menu (its items
    /// follow the device: signage, rotating screen, remote-less), kind 1 the direction pad.
    /// </summary>
    public class OneWayMenuViewModel
    {
        private readonly ILogger _logger;
        private readonly ISystemInfoManager _sysMgr;
        private readonly INavigation _navi;
        private readonly List<MenuItemId> _menuItems;

        private static readonly Dictionary<MenuItemId, string> ItemTexts = new Dictionary<MenuItemId, string>
        {
            { MenuItemId.PowerOff, Resources.TV_SID_POWER_OFF },
            { MenuItemId.MobileRemote, Resources.TV_SID_MOBILE_REMOTE },
            { MenuItemId.DirectionalPad, Resources.TV_SID_DIRECTIONAL_PAD },
            { MenuItemId.ChannelUp, Resources.TV_SID_CHANNEL_UP },
            { MenuItemId.ChannelDown, Resources.TV_SID_CHANNEL_DOWN },
            { MenuItemId.VolumeUp, Resources.TV_SID_VOLUME_UP },
            { MenuItemId.VolumeDown, Resources.TV_SID_VOLUME_DOWN },
            { MenuItemId.Source, Resources.TV_SID_SOURCE },
            { MenuItemId.Rotation, Resources.TV_SID_ROTATION },
            { MenuItemId.PreviousMenu, Resources.TV_SID_PREVIOUS_MENU },
            { MenuItemId.Up, Resources.TV_SID_UP },
            { MenuItemId.Down, Resources.TV_SID_DOWN },
            { MenuItemId.Left, Resources.TV_SID_LEFT },
            { MenuItemId.Right, Resources.TV_SID_RIGHT },
            { MenuItemId.Select, Resources.TV_SID_SELECT },
            { MenuItemId.Return, Resources.TV_SID_RETURN },
            { MenuItemId.Home, Resources.TV_SID_HOME },
            { MenuItemId.Settings, Resources.TV_SID_SETTINGS },
            { MenuItemId.GameSettings, Resources.TV_SID_GAME_SETTINGS },
            { MenuItemId.EyeSaver, Resources.TV_SID_EYE_SAVER },
        };

        public OneWayMenuViewModel(ILogger logger, ISystemInfoManager sysMgr, INavigation navi, int kind)
        {
            _logger = logger;
            _sysMgr = sysMgr;
            _navi = navi;
            _menuItems = kind == 1 ? DirectionPadItems() : ControlMenuItems();
        }

        public IReadOnlyList<MenuItemId> MenuItems => _menuItems;

        public string Hint1Text => Resources.TV_SID_PRESS_MOVE;

        public string Hint2Text => Resources.TV_SID_PRESS_AND_HOLD_SELECT;

        public string AppearTTSText => string.Join(", ", Hint1Text, Hint2Text);

        public string GetItemText(MenuItemId id) => ItemTexts.TryGetValue(id, out string text) ? text : id.ToString();

        /// <summary>Runs the action of a selected item.</summary>
        public void OnCommand(MenuItemId id)
        {
            _logger.Info($"command {id}");
            switch (id)
            {
                case MenuItemId.PowerOff:
                    _sysMgr.SendKey(PanelKeyId.Power);
                    break;
                case MenuItemId.ChannelUp:
                case MenuItemId.ChannelDown:
                    if (_sysMgr.CanChangeChannel())
                    {
                        _sysMgr.SendKey(id == MenuItemId.ChannelUp ? PanelKeyId.ChannelUp : PanelKeyId.ChannelDown);
                    }
                    else
                    {
                        _navi.OpenToast(Resources.TV_SID_NOT_AVAILABLE, 3);
                    }
                    break;
                case MenuItemId.VolumeUp:
                    _sysMgr.SendKey(PanelKeyId.VolumeUp);
                    break;
                case MenuItemId.VolumeDown:
                    _sysMgr.SendKey(PanelKeyId.VolumeDown);
                    break;
                case MenuItemId.Source:
                    _sysMgr.PrepareSourceData();
                    if (_sysMgr.CanSwitchToNextSource())
                    {
                        _sysMgr.SwitchToNextSource();
                    }
                    else
                    {
                        _sysMgr.LaunchSourceApp();
                    }
                    break;
                case MenuItemId.MobileRemote:
                    _navi.SwitchTo("OneWayMobileRemoteGuidePage");
                    break;
                case MenuItemId.DirectionalPad:
                    _navi.SwitchTo("OneWayDirectionPadContentPage");
                    break;
                case MenuItemId.PreviousMenu:
                    _navi.SetGotoPrevMenu(true);
                    _navi.SwitchTo("OneWayMenuContentPage");
                    break;
                case MenuItemId.Rotation:
                    _logger.Info($"screen at {_sysMgr.GetScreenRotationDegree()}");
                    _sysMgr.LaunchSettingApp();
                    break;
                case MenuItemId.Up:
                    _sysMgr.SendKey(PanelKeyId.Up);
                    break;
                case MenuItemId.Down:
                    _sysMgr.SendKey(PanelKeyId.Down);
                    break;
                case MenuItemId.Left:
                    _sysMgr.SendKey(PanelKeyId.Left);
                    break;
                case MenuItemId.Right:
                    _sysMgr.SendKey(PanelKeyId.Right);
                    break;
                case MenuItemId.Select:
                    _sysMgr.SendKey(PanelKeyId.Enter);
                    break;
                case MenuItemId.Return:
                    _sysMgr.SendKey(PanelKeyId.Back);
                    break;
                case MenuItemId.Home:
                    _sysMgr.LaunchHomeApp();
                    break;
                case MenuItemId.Settings:
                    _sysMgr.LaunchSettingApp();
                    break;
                case MenuItemId.GameSettings:
                    if (!_sysMgr.LaunchGameSettingApp())
                    {
                        _navi.OpenToast(Resources.TV_SID_NOT_AVAILABLE, 3);
                    }
                    break;
                case MenuItemId.EyeSaver:
                    _sysMgr.LaunchEyeSaverModeApp();
                    break;
            }
        }

        /// <summary>The items of the full menu, in the tile order of the view the device gets.</summary>
        private List<MenuItemId> ControlMenuItems()
        {
            if (_sysMgr.IsSignage())
            {
                return new List<MenuItemId> { MenuItemId.PowerOff, MenuItemId.Source };
            }
            var items = new List<MenuItemId> { MenuItemId.PowerOff };
            if (_sysMgr.IsRemoteLess())
            {
                items.Add(MenuItemId.MobileRemote);
                items.Add(MenuItemId.DirectionalPad);
            }
            items.AddRange(new[] { MenuItemId.ChannelUp, MenuItemId.ChannelDown, MenuItemId.VolumeUp, MenuItemId.VolumeDown, MenuItemId.Source });
            if (_sysMgr.IsSero())
            {
                items.Add(MenuItemId.Rotation);
            }
            return items;
        }

        private static List<MenuItemId> DirectionPadItems() => new List<MenuItemId>
        {
            MenuItemId.PreviousMenu, MenuItemId.Up, MenuItemId.Down, MenuItemId.Left, MenuItemId.Right, MenuItemId.Select, MenuItemId.Return,
        };
    }

    /// <summary>The start guide of a one-way panel: OK opens the control menu.</summary>
    public class OneWayGuidanceViewModel
    {
        private readonly ILogger _logger;
        private readonly INavigation _navi;

        public OneWayGuidanceViewModel(ILogger logger, INavigation navi)
        {
            _logger = logger;
            _navi = navi;
        }

        public string HintText => Resources.TV_SID_PRESS_PANEL_KEY_FOR_MENU;

        public string TTSText => HintText;

        public void OnCommand()
        {
            _logger.Info("open control menu");
            _navi.SwitchTo("OneWayMenuContentPage");
        }
    }

    /// <summary>Texts of the guide that shows the phone-remote QR code.</summary>
    public class OneWayMobileRemoteGuidanceViewModel
    {
        public OneWayMobileRemoteGuidanceViewModel(ILogger logger, INavigation navi)
        {
        }

        public string HintText => Resources.TV_SID_PRESS_TO_CLOSE;

        public string GuideText => Resources.TV_SID_SCAN_QR_MOBILE_REMOTE;

        public string TTSText => GuideText;
    }
}
