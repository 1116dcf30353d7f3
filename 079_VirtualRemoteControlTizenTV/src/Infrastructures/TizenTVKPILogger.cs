using Tizen.TV.Logger;
using VirtualRemoteControl.Core.Infrastructures;
using VirtualRemoteControl.Core.Shared;

namespace VirtualRemoteControl.TizenTV.Infrastructures
{
    /// <summary>
    /// Usage statistics of the remote: the pages record what was shown (category, layout, reason,
    /// source) and why it was hidden; EV001 (show) and EV002 (hide) send that record to the TV's
    /// event log. A hide event is sent once per show.
    /// </summary>
    public class TizenTVKPILogger : IKPILogger
    {
        private const string ServiceName = "function-osd";

        private ILogger _logger;
        private CategoryKind _category;
        private LayoutKind _layout;
        private ShowReason _showReason;
        private HideReason _hideReason;
        private bool _isDone;
        private int _durationInSeconds;
        private MenuItemId _menuItemId;
        private bool _shown;

        public TizenTVKPILogger(ILogger logger)
        {
            _logger = logger;
        }

        public SourceKind Source { get; set; }

        public void SetLayoutShowType(CategoryKind category, LayoutKind layout, ShowReason showReason)
        {
            _category = category;
            _layout = layout;
            _showReason = showReason;
        }

        public void SetHideReason(HideReason hideReason, bool isDone = false, int durationInSeconds = 0, MenuItemId menuItemId = MenuItemId.kUnknown)
        {
            _hideReason = hideReason;
            _isDone = isDone;
            _durationInSeconds = durationInSeconds;
            _menuItemId = menuItemId;
        }

        public void SendEV001Show()
        {
            _shown = true;
            Send("EV001", $"category={_category};layout={_layout};reason={_showReason};source={Source}");
        }

        public void SendEV002Hide()
        {
            if (!_shown)
            {
                return;
            }
            _shown = false;
            Send("EV002", $"category={_category};layout={_layout};reason={_hideReason};done={_isDone};duration={_durationInSeconds};item={_menuItemId}");
        }

        public void ClearKpiLogger()
        {
            _category = CategoryKind.kUnknown;
            _layout = LayoutKind.kNone;
            _showReason = ShowReason.kUnknown;
            _hideReason = HideReason.None;
            _isDone = false;
            _durationInSeconds = 0;
            _menuItemId = MenuItemId.kUnknown;
        }

        private void Send(string eventName, string description)
        {
            _logger.Info($"{eventName} {description}");
            try
            {
                Logger.AddEventLogAsync(ServiceName, eventName, "VirtualRemote", description);
            }
            catch (LoggerException e)
            {
                _logger.Error(e.Message);
            }
        }
    }
}
