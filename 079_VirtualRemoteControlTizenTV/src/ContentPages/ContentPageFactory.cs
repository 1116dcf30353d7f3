using VirtualRemoteControl.Core.Infrastructures;
using VirtualRemoteControl.Core.Shared;

namespace VirtualRemoteControl.TizenTV.ContentPages;

/// <summary>
/// Creates each content page and caches it, so every ContentPageKind has at most one instance.
/// </summary>
public class ContentPageFactory
{
    private IServiceManager _svcMgr;
    private ILogger _logger;

    private Dictionary<ContentPageKind, IContentPage> _pageCache = new Dictionary<ContentPageKind, IContentPage>();

    public ContentPageFactory(IServiceManager svcMgr)
    {
        _svcMgr = svcMgr;
        _logger = _svcMgr.Logger;
    }

    /// <summary>
    /// Pre-creates the known pages so the first show does not pay creation cost. Kinds already
    /// cached are skipped, so repeated calls add nothing.
    /// </summary>
    public void InitContentPage()
    {
        _logger.TraceBegin();

        IContentPage newPage;

        if (!_pageCache.ContainsKey(ContentPageKind.NumericPadFull))
        {
            // CreateContentPage has no case for NumericPadFull, so this falls back to a
            // NumericPadSoloContentPage and logs an error.
            newPage = CreateContentPage(ContentPageKind.NumericPadFull);
            _pageCache.Add(ContentPageKind.NumericPadFull, newPage);
        }

        if (!_pageCache.ContainsKey(ContentPageKind.NumericPadSolo))
        {
            newPage = CreateContentPage(ContentPageKind.NumericPadSolo);
            _pageCache.Add(ContentPageKind.NumericPadSolo, newPage);
        }

        if (!_pageCache.ContainsKey(ContentPageKind.ColorPadSolo))
        {
            newPage = CreateContentPage(ContentPageKind.ColorPadSolo);
            _pageCache.Add(ContentPageKind.ColorPadSolo, newPage);
        }

        if (!_pageCache.ContainsKey(ContentPageKind.PlaybackPadFull))
        {
            newPage = CreateContentPage(ContentPageKind.PlaybackPadFull);
            _pageCache.Add(ContentPageKind.PlaybackPadFull, newPage);
        }

        _logger.TraceEnd();
    }
    /// <summary>
    /// Categories that are not recognised map to Unknown, which is then cached as a NumericPadSolo
    /// page. The layout argument does not affect which page is returned.
    /// </summary>
    public IContentPage? GetContentPage(CategoryKind category, LayoutKind layout)
    {
        _logger.TraceBegin();

        var contentPageKind = GetContentPageKind(category);

        if (!_pageCache.ContainsKey(contentPageKind))
        {
            var newPage = CreateContentPage(contentPageKind);
            _pageCache.Add(contentPageKind, newPage);
        }
        var page = _pageCache[contentPageKind];

        _logger.TraceEnd();
        return page;
    }

    /// <summary>
    /// Destroys every cached page but leaves them in the cache, so a later GetContentPage can
    /// return a destroyed page.
    /// </summary>
    public void Clear()
    {
        foreach (var item in _pageCache)
        {
            item.Value.Destroy();
        }
    }
    private IContentPage CreateContentPage(ContentPageKind pageKind)
    {
        IContentPage page;
        switch (pageKind)
        {
            case ContentPageKind.NumericPadSolo:
                page = new NumericPadSoloContentPage(_svcMgr);
                break;
            case ContentPageKind.ColorPadSolo:
                page = new ColorPadSoloContentPage(_svcMgr);
                break;
            case ContentPageKind.PlaybackPadFull:
                page = new PlaybackPadContentPage(_svcMgr);
                break;

            default:
                _logger.Error($"unknown {pageKind}");
                page = new NumericPadSoloContentPage(_svcMgr);
                break;
        }
        // Every page is created exactly once, here, before it goes into the cache.
        page.Create();

        return page;
    }
    private ContentPageKind GetContentPageKind(CategoryKind category)
    {
        switch(category)
        {
            case CategoryKind.ColorPad:
                return ContentPageKind.ColorPadSolo;
            case CategoryKind.PlaybackPad:
                return ContentPageKind.PlaybackPadFull;
            case CategoryKind.NumericPad:
                return ContentPageKind.NumericPadSolo;
            default:
                _logger.Error($"unknown {category}");
                return ContentPageKind.Unknown;
        }
    }
}
