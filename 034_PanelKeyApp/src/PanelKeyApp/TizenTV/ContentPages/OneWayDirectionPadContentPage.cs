/*
 * Shows the one-way direction pad menu. OnCreate builds a view model and a DirectionalPadMenuEx,
 * pairs the view's image tiles with the model's menu items by position, and hooks each paired
 * tile's touch event. OnShow fills in the tile texts and hints, focuses the tile at the inherited
 * focus index, speaks the appear text and narrows the window input region, which OnHide restores.
 * OnDestroy stops the repeat timer, unhooks the same tiles and disposes the view, so it must come
 * after OnCreate.
 */
using PanelKeyApp.Core.Infrastructures;
using PanelKeyApp.Core.Shared;
using PanelKeyApp.Core.ViewModels;
using PanelKeyApp.TizenTV.Infrastructures;
using PanelKeyApp.TizenTV.Views;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX.Component;

using FluxComponent = Tizen.TV.FLUX.Component.Component;
using Rectangle = Tizen.NUI.Rectangle;

namespace PanelKeyApp.TizenTV.ContentPages
{
    public class OneWayDirectionPadContentPage : OneWayContentPage
    {
        private DirectionalPadMenuEx _screenView;

        /// <summary>
        /// Constructor
        /// </summary>
        public OneWayDirectionPadContentPage(ILogger logger, ISystemInfoManager sysMgr, ITtsService tts, INavigation navi)
            : base(logger, sysMgr, tts, navi, 10000)
        {
        }

        protected override void OnCreate()
        {
            _logger.TraceBegin();

            // The repeat timer is created here and destroyed in OnDestroy, and it calls back into
            // the inherited OnRepeatTimeOut.
            _repeatTimer.Create(REPEAT_START_DELAY_IN_MS, OnRepeatTimeOut);

            _model = new OneWayMenuViewModel(_logger, _sysMgr, _navi, 1);
            _screenView = new DirectionalPadMenuEx(_logger, _durationTimer);

            // Tile i is paired with the i-th menu item, so the view must offer at least as many
            // tiles as the model has items or the indexing throws. With three items and five
            // tiles, tiles 0 to 2 are bound and tiles 3 and 4 are hidden below.
            var imageTiles = _screenView.ImageTiles;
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

            // _btnTiles holds only the tiles bound in OnCreate, so exactly those handlers are
            // removed before the view is disposed.
            for (int i = 0; i < _btnTiles.Count; i++)
            {
                _btnTiles[i].TouchEvent -= OnTouchEvent;
            }
            _screenView.Dispose();

            _logger.TraceEnd();
        }

        protected override void OnShow()
        {
            // The window input region is shrunk while this page is shown.
            var zeroRec = new Rectangle(0, 0, 1, 1);
            Tizen.NUI.Window.Instance.SetInputRegion(zeroRec);

            for (int i = 0; i < _btnTiles.Count; i++)
            {
                if (_indexToIdMap.TryGetValue(i, out MenuItemId itemId))
                {
                    _btnTiles[i].MainText = _model.GetItemText(itemId);
                }
            }
            // Requires at least one bound tile and a _focusedIndex within range.
            _btnTiles[_focusedIndex].SetFocus();

            _screenView.Hint1Text = _model.Hint1Text;
            _screenView.Hint2Text = _model.Hint2Text;
            _screenView.UpdateLayout();

            _tts.Read(_model.AppearTTSText);
        }

        protected override void OnHide()
        {
            _tts.Stop();

            // Restore the input region to the whole window.
            var winRec = new Rectangle(0, 0, Tizen.NUI.Window.Instance.WindowSize.Width, Tizen.NUI.Window.Instance.WindowSize.Height);
            Tizen.NUI.Window.Instance.SetInputRegion(winRec);
        }

        public override object GetLayout()
        {
            return _screenView;
        }
    }
}
