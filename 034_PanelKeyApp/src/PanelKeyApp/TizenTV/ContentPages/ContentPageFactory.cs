using System;
using PanelKeyApp.Core.Infrastructures;

namespace PanelKeyApp.TizenTV.ContentPages
{
    /// <summary>Makes the page a name stands for, and remembers the name of the page made last.</summary>
    public class ContentPageFactory
    {
        private readonly ILogger _logger;
        private readonly ISystemInfoManager _sysMgr;
        private readonly INavigation _navi;
        private readonly ITtsService _tts;

        public ContentPageFactory(ILogger logger, ISystemInfoManager sysMgr, INavigation navi, ITtsService tts)
        {
            _logger = logger;
            _sysMgr = sysMgr;
            _navi = navi;
            _tts = tts;
        }

        public string GetCurrentPagename { get; private set; }

        public ContentPage CreateContentPage(string pageName)
        {
            _logger.Info(pageName);
            ContentPage page = pageName switch
            {
                "OneWayGuidanceContentPage" => new OneWayGuidanceContentPage(_logger, _sysMgr, _tts, _navi),
                "OneWayMobileRemoteGuidePage" => new OneWayMobileRemoteGuidePage(_logger, _sysMgr, _tts, _navi),
                "OneWayMenuContentPage" => new OneWayMenuContentPage(_logger, _sysMgr, _tts, _navi),
                "OneWayDirectionPadContentPage" => new OneWayDirectionPadContentPage(_logger, _sysMgr, _tts, _navi),
                "OneWayLockContentPage" => new OneWayLockContentPage(_logger, _sysMgr, _tts, _navi),
                "FiveWayGuidanceContentPage" => new FiveWayGuidanceContentPage(_logger, _sysMgr, _tts, _navi),
                "FiveWayMenuContentPage" => new FiveWayMenuContentPage(_logger, _sysMgr, _tts, _navi),
                "FiveWayLockContentPage" => new FiveWayLockContentPage(_logger, _sysMgr, _tts, _navi),
                "FiveWayGuidanceInvisibleContentPage" => new FiveWayGuidanceInvisibleContentPage(_logger, _sysMgr, _tts, _navi, false),
                "FiveWayUIGuidanceInvisibleContentPage" => new FiveWayGuidanceInvisibleContentPage(_logger, _sysMgr, _tts, _navi, true),
                _ => throw new ArgumentException($"unknown page {pageName}", nameof(pageName)),
            };
            page.Create();
            GetCurrentPagename = pageName;
            return page;
        }
    }
}
