using System.Collections.Generic;
using PanelKeyApp.Core.Infrastructures;
using PanelKeyApp.Core.Shared;
using PanelKeyApp.Core.ViewModels;
using PanelKeyApp.TizenTV.Infrastructures;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX.Component;

namespace PanelKeyApp.TizenTV.ContentPages
{
    /// <summary>
    /// A menu worked with the one-way panel's single button: a short press moves the focus to the
    /// next tile (after the last, back to the first); holding the button for REPEAT_START_DELAY_IN_MS
    /// selects the focused tile. Touching a tile selects it.
    /// </summary>
    public abstract class OneWayContentPage : ContentPage
    {
        protected const uint REPEAT_START_DELAY_IN_MS = 1000;

        protected OneWayMenuViewModel _model;
        protected readonly List<ImageTileBottom> _btnTiles = new List<ImageTileBottom>();
        protected readonly Dictionary<int, MenuItemId> _indexToIdMap = new Dictionary<int, MenuItemId>();
        protected readonly ITimer _repeatTimer = new TizenTVTimer();
        protected int _focusedIndex;
        private bool _isHeld;

        protected OneWayContentPage(ILogger logger, ISystemInfoManager sysMgr, ITtsService tts, INavigation navi, uint durationInMs)
            : base(logger, sysMgr, tts, navi, durationInMs)
        {
        }

        public int FocusedIndex => _focusedIndex;

        protected override void OnKeyPressed(PanelKeyId keyId)
        {
            if (keyId == PanelKeyId.KEY_VK_OK)
            {
                _isHeld = false;
                _repeatTimer.Start();
            }
        }

        protected override void OnKeyReleased(PanelKeyId keyId)
        {
            if (keyId != PanelKeyId.KEY_VK_OK)
            {
                return;
            }
            _repeatTimer.Stop();
            if (_isHeld)
            {
                _isHeld = false;
                return;
            }
            MoveFocus();
        }

        /// <summary>The button is held: the focused tile is selected.</summary>
        protected void OnRepeatTimeOut()
        {
            _isHeld = true;
            Execute(_focusedIndex);
        }

        protected bool OnTouchEvent(object source, View.TouchEventArgs e)
        {
            if (e.Touch.GetState(0) == PointStateType.Up)
            {
                int index = _btnTiles.IndexOf(source as ImageTileBottom);
                if (index >= 0)
                {
                    _focusedIndex = index;
                    _btnTiles[index].SetFocus();
                    Execute(index);
                }
            }
            return true;
        }

        private void MoveFocus()
        {
            if (_btnTiles.Count == 0)
            {
                return;
            }
            _focusedIndex = (_focusedIndex + 1) % _btnTiles.Count;
            _btnTiles[_focusedIndex].SetFocus();
            _tts.Read(_btnTiles[_focusedIndex].MainText);
        }

        private void Execute(int index)
        {
            if (_indexToIdMap.TryGetValue(index, out MenuItemId itemId))
            {
                _model.OnCommand(itemId);
            }
        }
    }
}
