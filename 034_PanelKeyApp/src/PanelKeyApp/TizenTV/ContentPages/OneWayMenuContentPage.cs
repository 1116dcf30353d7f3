/*
 * Shows the one-way control menu, picking one of five view classes from the device type that
 * ISystemInfoManager reports: signage first, then Sero with or without a remote, then remote-less,
 * and otherwise the default screen. OnCreate builds the chosen view and pairs its image tiles with
 * the model's menu items by position. OnShow, OnDestroy and GetLayout repeat the same checks to
 * reach that one view. The other four view fields stay null, so the checks must give the same
 * answers for the page's whole life and the branches must keep the same order everywhere.
 */
using System.Collections.Generic;
using PanelKeyApp.Core.Infrastructures;
using PanelKeyApp.Core.Shared;
using PanelKeyApp.Core.ViewModels;
using PanelKeyApp.TizenTV.Infrastructures;
using PanelKeyApp.TizenTV.Views;
using Tizen.NUI.BaseComponents;
using Tizen.NUI.Binding;
using Tizen.TV.FLUX.Component;
using FluxComponent = Tizen.TV.FLUX.Component.Component;
using Layout = Tizen.TV.FLUX.Component.Layout;

namespace PanelKeyApp.TizenTV.ContentPages
{
    public class OneWayMenuContentPage : OneWayContentPage
    {
        /// <summary>
        /// Only one of these five view fields is set per page, and OnCreate picks which.
        /// </summary>
        private ControlMenuForScreenEx _screenView;
        private ControlMenuForScreenForRotationEx _screenRotationView;
        private ControlMenuForSignageEx _signageView;
        private RemoteLessControlMenuForScreenEx _remotelessView;
        private RemoteLessControlMenuForScreenForRotationEx _remotelessRotationView;

        /// <summary>
        /// Constructor
        /// </summary>
        public OneWayMenuContentPage(ILogger logger, ISystemInfoManager sysMgr, ITtsService tts, INavigation navi)
            : base(logger, sysMgr, tts, navi, 10000)
        {
        }

        protected override void OnCreate()
        {
            _logger.TraceBegin();

            // Created here and destroyed in OnDestroy, and it calls back into the inherited
            // OnRepeatTimeOut.
            _repeatTimer.Create(REPEAT_START_DELAY_IN_MS, OnRepeatTimeOut);

            _model = new OneWayMenuViewModel(_logger, _sysMgr, _navi, 0);

            // Every branch below assigns imageTiles, so the binding loop always has a list.
            List<ImageTileBottom> imageTiles;
            if (_sysMgr.IsSignage())
            {
                _signageView = new ControlMenuForSignageEx();
                imageTiles = _signageView.ImageTiles;
            }
            else if (_sysMgr.IsSero())
            {
                if (_sysMgr.IsRemoteLess())
                {
                    // Sero is checked before remote-less, so a remote-less Sero device gets this
                    // rotation variant rather than RemoteLessControlMenuForScreenEx.
                    _remotelessRotationView = new RemoteLessControlMenuForScreenForRotationEx();
                    imageTiles = _remotelessRotationView.ImageTiles;
                }
                else
                {
                    _screenRotationView = new ControlMenuForScreenForRotationEx();
                    imageTiles = _screenRotationView.ImageTiles;
                }
            }
            else if (_sysMgr.IsRemoteLess())
            {
                // Only the two non-rotation screen views take the logger and the duration timer.
                _remotelessView = new RemoteLessControlMenuForScreenEx(_logger, _durationTimer);
                imageTiles = _remotelessView.ImageTiles;
            }
            else
            {
                _screenView = new ControlMenuForScreenEx(_logger, _durationTimer);
                imageTiles = _screenView.ImageTiles;
            }

            // Tile i is paired with the i-th menu item, so the chosen view must have at least as
            // many tiles as the model has items, and any unused tiles are hidden below.
            int i = 0;
            foreach (var itemId in _model.MenuItems)
            {
                _btnTiles.Add(imageTiles[i]);
                _indexToIdMap.Add(i, itemId);
                _btnTiles[i].TouchEvent += OnTouchEvent;
                i++;
            }
            // Just in case, hide remaining image tiles.
            for (int j = i; j < imageTiles.Count; j++)
            {
                imageTiles[j].Hide();
            }

            _logger.TraceEnd();
        }

        protected override void OnDestroy()
        {
            _logger.TraceBegin();

            _repeatTimer.Destroy();

            // Removes the handlers added in OnCreate before the view is disposed.
            for (int i = 0; i < _btnTiles.Count; i++)
            {
                _btnTiles[i].TouchEvent -= OnTouchEvent;
            }

            // This must follow the same branch order as OnCreate, otherwise Dispose is called on a
            // null field.
            if (_sysMgr.IsSignage())
            {
                _signageView.Dispose();
            }
            else if (_sysMgr.IsSero())
            {
                if (_sysMgr.IsRemoteLess())
                {
                    _remotelessRotationView.Dispose();
                }
                else
                {
                    _screenRotationView.Dispose();
                }
            }
            else if (_sysMgr.IsRemoteLess())
            {
                _remotelessView.Dispose();
            }
            else
            {
                _screenView.Dispose();
            }

            _logger.TraceEnd();
        }

        protected override void OnShow()
        {
            for (int i = 0; i < _btnTiles.Count; i++)
            {
                if (_indexToIdMap.TryGetValue(i, out MenuItemId itemId))
                {
                    _btnTiles[i].MainText = _model.GetItemText(itemId);
                }
            }

            // When returning from a previous menu, focus jumps to tile 2 and the flag is cleared
            // so the jump happens only once. Otherwise the inherited focus index is kept.
            if (_navi.IsGotoPrevMenu())
            {
                _focusedIndex = 2;
                _navi.SetGotoPrevMenu(false);
            }

            _btnTiles[_focusedIndex].SetFocus();
            if (_sysMgr.IsSignage())
            {
                _signageView.Hint1Text = _model.Hint1Text;
                _signageView.Hint2Text = _model.Hint2Text;
                _signageView.UpdateLayout();
            }
            else if (_sysMgr.IsSero())
            {
                if (_sysMgr.IsRemoteLess())
                {
                    _remotelessRotationView.Hint1Text = _model.Hint1Text;
                    _remotelessRotationView.Hint2Text = _model.Hint2Text;
                    _remotelessRotationView.UpdateLayout();
                }
                else
                {
                    _screenRotationView.Hint1Text = _model.Hint1Text;
                    _screenRotationView.Hint2Text = _model.Hint2Text;
                    _screenRotationView.UpdateLayout();
                }
            }
            else if (_sysMgr.IsRemoteLess())
            {
                _remotelessView.Hint1Text = _model.Hint1Text;
                _remotelessView.Hint2Text = _model.Hint2Text;
                _remotelessView.UpdateLayout();
                // The named inner layout is refreshed as well, and the null-conditional skips it
                // when the view has no layout by that name.
                _remotelessView.FindByName<Layout>("_layouts1122L_FlexH_E3847684")?.UpdateLayout();
            }
            else
            {
                _screenView.Hint1Text = _model.Hint1Text;
                _screenView.Hint2Text = _model.Hint2Text;
                _screenView.UpdateLayout();
                _screenView.FindByName<Layout>("_layouts1122L_FlexH_E3847684")?.UpdateLayout();
            }

            _tts.Read(_model.AppearTTSText);
        }

        protected override void OnHide()
        {
            _tts.Stop();
        }

        /// <summary>
        /// Returns the same view that OnCreate built, or null if OnCreate has not run yet.
        /// </summary>
        public override object GetLayout()
        {
            if (_sysMgr.IsSignage())
            {
                return _signageView;
            }
            else if (_sysMgr.IsSero())
            {
                if (_sysMgr.IsRemoteLess())
                {
                    return _remotelessRotationView;
                }
                else
                {
                    return _screenRotationView;
                }
            }
            else if (_sysMgr.IsRemoteLess())
            {
                return _remotelessView;
            }
            return _screenView;
        }
    }
}
