using System.Collections.Generic;
using PanelKeyApp.Core.Infrastructures;
using PanelKeyApp.Core.Shared;
using PanelKeyApp.TizenTV.Views;
using PanelKeyAppTextResource;
using Tizen.TV.FLUX.Component;

namespace PanelKeyApp.TizenTV.ContentPages
{
    /// <summary>
    /// The five-way panel's menu: a row of tiles (the view follows the model: remote-less, smart
    /// monitor, monitor, TV); Left/Right move the focus, Enter runs the focused item, Back closes.
    /// It stays 10000 ms after the last key.
    /// </summary>
    public class FiveWayMenuContentPage : ContentPage
    {
        private RootLayout _view;
        private readonly List<Component> _tiles = new List<Component>();
        private readonly List<MenuItemId> _items = new List<MenuItemId>();
        private int _focusedIndex;

        public FiveWayMenuContentPage(ILogger logger, ISystemInfoManager sysMgr, ITtsService tts, INavigation navi)
            : base(logger, sysMgr, tts, navi, 10000)
        {
        }

        protected override void OnCreate()
        {
            _items.AddRange(new[] { MenuItemId.PowerOff, MenuItemId.Source, MenuItemId.Home, MenuItemId.Settings });
            if (_sysMgr.IsRemoteLess())
            {
                var view = new RemoteLessPanelButtonMenuEx();
                _items.AddRange(new[] { MenuItemId.Return, MenuItemId.MobileRemote });
                _tiles.AddRange(view.comps);
                _view = view;
            }
            else if (_sysMgr.IsSmartMonitor())
            {
                var view = new PanelButtonMenuForSmartMonitorEx(_logger, _durationTimer);
                _items.Add(MenuItemId.EyeSaver);
                _tiles.AddRange(view.ImageTiles);
                view.HintText = Resources.TV_SID_MOVE_SELECT;
                view.ShowHintArea();
                _view = view;
            }
            else if (_sysMgr.IsNonSmartMonitor())
            {
                var view = new PanelButtonMenuForMonitorEx();
                _items.Add(MenuItemId.GameSettings);
                _tiles.AddRange(view.ImageTiles);
                _view = view;
            }
            else
            {
                var view = new PanelButtonMenuEx();
                _items.Add(MenuItemId.Return);
                _tiles.AddRange(view.ImageTiles);
                _view = view;
            }
        }

        protected override void OnDestroy() => _view.Dispose();

        protected override void OnShow()
        {
            var texts = new Core.ViewModels.OneWayMenuViewModel(_logger, _sysMgr, _navi, 1);
            for (int i = 0; i < _tiles.Count && i < _items.Count; i++)
            {
                if (_tiles[i] is ImageTileBottom tile)
                {
                    tile.MainText = texts.GetItemText(_items[i]);
                }
            }
            _tiles[_focusedIndex].SetFocus();
            _tts.Read(Resources.TV_SID_MOVE_SELECT);
        }

        protected override void OnHide() => _tts.Stop();

        public override object GetLayout() => _view;

        protected override void OnKeyReleased(PanelKeyId keyId)
        {
            switch (keyId)
            {
                case PanelKeyId.Left:
                case PanelKeyId.Right:
                    int step = keyId == PanelKeyId.Right ? 1 : _tiles.Count - 1;
                    _focusedIndex = (_focusedIndex + step) % _tiles.Count;
                    _tiles[_focusedIndex].SetFocus();
                    break;
                case PanelKeyId.Enter:
                    Run(_items[_focusedIndex]);
                    break;
                case PanelKeyId.Back:
                    _sysMgr.QuitApp();
                    break;
            }
        }

        private void Run(MenuItemId item)
        {
            _logger.Info($"{item}");
            switch (item)
            {
                case MenuItemId.PowerOff:
                    _sysMgr.SendKey(PanelKeyId.Power);
                    break;
                case MenuItemId.Source:
                    _sysMgr.LaunchSourceApp();
                    break;
                case MenuItemId.Home:
                    _sysMgr.LaunchHomeApp();
                    break;
                case MenuItemId.Settings:
                    _sysMgr.LaunchSettingApp();
                    break;
                case MenuItemId.EyeSaver:
                    _sysMgr.LaunchEyeSaverModeApp();
                    break;
                case MenuItemId.GameSettings:
                    if (!_sysMgr.LaunchGameSettingApp())
                    {
                        _navi.OpenToast(Resources.TV_SID_NOT_AVAILABLE, 3);
                    }
                    return;
                case MenuItemId.MobileRemote:
                    _navi.OpenToast(Resources.TV_SID_SCAN_QR_MOBILE_REMOTE, 3);
                    return;
                case MenuItemId.Return:
                    break;
            }
            _sysMgr.QuitApp();
        }
    }

    /// <summary>
    /// The five-way panel with no menu on screen. With an OSD up (isUI) the panel keys are the
    /// remote's arrows, OK and Back, sent down and up as they are pressed and released; without one,
    /// Up/Down change the channel (where the source has channels), Left/Right the volume, Back
    /// switches to the next source and Enter opens the panel menu. It stays 3000 ms after the last key.
    /// </summary>
    public class FiveWayGuidanceInvisibleContentPage : ContentPage
    {
        protected readonly bool _isUI;
        protected RootLayout _view;

        public FiveWayGuidanceInvisibleContentPage(ILogger logger, ISystemInfoManager sysMgr, ITtsService tts, INavigation navi, bool isUI)
            : base(logger, sysMgr, tts, navi, 3000)
        {
            _isUI = isUI;
        }

        protected override void OnCreate() => _view = new FiveWayInvisibleView();

        protected override void OnDestroy() => _view.Dispose();

        protected override void OnShow()
        {
        }

        protected override void OnHide()
        {
        }

        public override object GetLayout() => _view;

        protected override void OnKeyPressed(PanelKeyId keyId)
        {
            if (_isUI)
            {
                _sysMgr.SendKeyPress(keyId);
            }
        }

        protected override void OnKeyReleased(PanelKeyId keyId)
        {
            if (_isUI)
            {
                _sysMgr.SendKeyRelease(keyId);
                return;
            }
            switch (keyId)
            {
                case PanelKeyId.Up:
                case PanelKeyId.Down:
                    if (_sysMgr.CanChangeChannel())
                    {
                        _sysMgr.SendKey(keyId == PanelKeyId.Up ? PanelKeyId.ChannelUp : PanelKeyId.ChannelDown);
                    }
                    break;
                case PanelKeyId.Left:
                    _sysMgr.SendKey(PanelKeyId.VolumeDown);
                    break;
                case PanelKeyId.Right:
                    _sysMgr.SendKey(PanelKeyId.VolumeUp);
                    break;
                case PanelKeyId.Back:
                    _sysMgr.PrepareSourceData();
                    if (_sysMgr.CanSwitchToNextSource())
                    {
                        _sysMgr.SwitchToNextSource();
                    }
                    else
                    {
                        _sysMgr.SendKey(PanelKeyId.InputSource);
                    }
                    break;
                case PanelKeyId.Enter:
                    _navi.SwitchTo("FiveWayMenuContentPage");
                    break;
            }
        }
    }

    /// <summary>
    /// The five-way start guide: what the panel keys do now (with an OSD up: move and select; else
    /// channel where the source has channels, volume and the menu). The keys work as on the invisible page.
    /// </summary>
    public class FiveWayGuidanceContentPage : FiveWayGuidanceInvisibleContentPage
    {
        public FiveWayGuidanceContentPage(ILogger logger, ISystemInfoManager sysMgr, ITtsService tts, INavigation navi)
            : base(logger, sysMgr, tts, navi, sysMgr.IsOsdDisplaying())
        {
        }

        protected override void OnCreate()
        {
            if (_isUI)
            {
                _view = new GuidanceForPanelButtonsUIEx { Hint1Text = Resources.TV_SID_MOVE, Hint2Text = Resources.TV_SID_PRESS_SELECT };
            }
            else if (_sysMgr.CanChangeChannel())
            {
                _view = new GuidanceForPanelButtonsSourceEx { Hint1Text = Resources.TV_SID_UP_DOWN_CHANNEL, Hint2Text = Resources.TV_SID_LEFT_RIGHT_VOLUME, Hint3Text = Resources.TV_SID_PRESS_MENU };
            }
            else
            {
                _view = new GuidanceForPanelButtonsSourcePCEx { Hint2Text = Resources.TV_SID_LEFT_RIGHT_VOLUME, Hint3Text = Resources.TV_SID_PRESS_MENU };
            }
        }
    }
}
