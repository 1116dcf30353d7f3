/*
 * Drives the single numeric pad: BuildLayout fetches the cached model for a layout from its own
 * factory, and GetFocusedItem and GetItems then read that model. BuildLayout must therefore run
 * first, or those calls dereference a null model. OnItemClicked turns button presses into virtual
 * keys, restarts the optional input timer on digit, Delete and arrow presses, and hides the pad on
 * Done. Pressing secure input stops the timer and hands control to MainToSecureSwitchHandler.
 */
using System.Collections.Generic;
using System.Text;

using VirtualRemoteControl.Core.Shared;
using VirtualRemoteControl.Core.Models;
using VirtualRemoteControl.Core.Infrastructures;

using VirtualRemoteControl.TextResources;
using System;

namespace VirtualRemoteControl.Core.ViewModels
{
    public class NumericPadSoloViewModel
    {
        private IServiceManager _svcMgr;
        private ILogger _logger;
        private IVirtualKeyManager _vkMgr;
        private ISystemInfoManager _sysMgr;
        private ITimer _inputTimer;

        /// <summary>
        /// Passed unchanged to ITimer.ReStart after each digit, Delete, Left or Right press, so the
        /// inactivity window starts over on every such press.
        /// </summary>
        private const int DurationInSeconds = 60000; // 60 seconds timeout

        private NumericSoloModelFactory _factory;
        private NumericModel _model;

        /// <summary>
        /// Set by the owner; when it is null, SecureInput only stops the timer.
        /// </summary>
        public System.Action MainToSecureSwitchHandler;

        public string SecureToMainTTSText
        {
            get
            {
                var sb = new StringBuilder();
                sb.Append(Resources.TV_SID_VG_ON_SCRREN_NUMBER_PAD_KR_CONTROL);
                sb.Append(", ");
                sb.Append(string.Format(Resources.COM_SID_CONTROLUI_MIX_CCOCT_BUTTON, Resources.TV_SID_SECURE_INPUT));
                return sb.ToString();
            }
        }

        /// <summary>
        /// Formats COM_MAPP_SID_REMOTE_SIX into the button template, which lines up with the
        /// factory's default focus on Numeric_6.
        /// </summary>
        public string AppearTTSText
        {
            get
            {
                var sb = new StringBuilder();
                sb.Append(Resources.TV_SID_VG_ON_SCRREN_NUMBER_PAD_KR_CONTROL);
                sb.Append(", ");
                sb.Append(string.Format(Resources.COM_SID_CONTROLUI_MIX_CCOCT_BUTTON, Resources.COM_MAPP_SID_REMOTE_SIX));

                return sb.ToString();
            }
        }

        public NumericPadSoloViewModel(IServiceManager svcMgr, ITimer inputTimer)
        {
            _svcMgr = svcMgr;
            _logger = _svcMgr.Logger;
            _vkMgr = _svcMgr.VirtualKeyManager;
            _sysMgr = _svcMgr.SystemInfoManager;

            _inputTimer = inputTimer;

            _factory = new NumericSoloModelFactory(_logger, _sysMgr);
        }

        public void BuildLayout(LayoutKind layout)
        {
            _logger.Info($"Layout : {layout}");

            _model = _factory.GetModel(layout);
        }

        public MenuItemId GetFocusedItem()
        {
            return _model.CurrentFocusedItem;
        }

        /// <summary>
        /// Returns the factory's cached lists themselves, so changes made through this reference
        /// show up for every later use of the same layout.
        /// </summary>
        public List<List<MenuItemId>> GetItems()
        {
            return _model.MenuItemGroups;
        }

        public void OnItemClicked(MenuItemId item)
        {
            _logger.Info($"{item} clicked");

            switch (item)
            {
                case MenuItemId.Numeric_0:
                case MenuItemId.Numeric_1:
                case MenuItemId.Numeric_2:
                case MenuItemId.Numeric_3:
                case MenuItemId.Numeric_4:
                case MenuItemId.Numeric_5:
                case MenuItemId.Numeric_6:
                case MenuItemId.Numeric_7:
                case MenuItemId.Numeric_8:
                case MenuItemId.Numeric_9:
                    _vkMgr.SendVKForMenuItemId(item);
                    _inputTimer?.ReStart(DurationInSeconds);
                    break;
                case MenuItemId.Numeric_Delete:
                    // With the soft key safety lock active, Delete sends the LFD screen lock key
                    // in place of its own key; the timer restarts in both cases.
                    if (_sysMgr.IsSoftKeySafetyLock())
                        _vkMgr.SendVKForLFDScreenLock();
                    else
                        _vkMgr.SendVKForMenuItemId(item);
                    _inputTimer?.ReStart(DurationInSeconds);
                    break;
                // Records the Done hide reason first, sends the Done key unless GetSkipDone is
                // set, and requests hide either way; the timer is not restarted.
                case MenuItemId.Numeric_Done:
                    _svcMgr.KPILogger.SetHideReason(HideReason.Done_Button, true);
                    if (!_sysMgr.GetSkipDone())
                        _vkMgr.SendVKForMenuItemId(item, true);
                    _sysMgr.RequestHide();
                    break;
                case MenuItemId.Numeric_Left:
                case MenuItemId.Numeric_Right:
                    _vkMgr.SendVKForMenuItemId(item, true);
                    _inputTimer?.ReStart(DurationInSeconds);
                    break;
                case MenuItemId.Numeric_SecureInput:
                    _inputTimer?.Stop();
                    MainToSecureSwitchHandler?.Invoke();
                    break;
                default:
                    _logger.Error($"{item}");
                    break;
            }
        }
    }
}
