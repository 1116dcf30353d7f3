using System.Collections.Generic;
using System;
using Tizen.TV.Broadcast.TVService.API.Interface;
using Tizen.TV.Broadcast.TVService.Core;
using Tizen.TV.Broadcast.TVService.Types;

namespace Tizen.TV.Broadcast.TVService.API.Interface
{
    /// <summary>
    /// Interface of Tizen.TV.Broadcast.TVService.API.Bridges.SourceControl (its public methods).
    /// </summary>
    public partial interface ISourceControl : IDisposable
    {
        int SetSource(Source sourceType, string appID = "NoAppId");
        int SetSource(Source sourceType, UInt64 serviceId, string appID = "NoAppId");
        int GetCurrentSourceInfo(ref Source source);
        int GetSourceState(ref SourceState sourceState);
        int IsActive(ref bool result);
        int CheckSourceStatus(List<Source> sources, ref SortedDictionary<Source, SourceStatus> status);
        int DeactivateSource();
        int SetPBPLayout(string layout);
        int GetPBPLayout(ref string layout);
        int SetPBPSourceCount(uint sourceCount);
        int GetPBPSourceCount(ref uint sourceCount);
        int SetPBPSourceOrder(uint sourceOrder);
        int GetPBPSourceOrder(ref uint sourceOrder);
        int SetPBPFocus(uint focus, FocusType focusType);
        int GetPBPFocus(ref uint focus, FocusType focusType);
        int SetPreviewSource(Source sourceType, string appID = "NoAppId");
        int SetPreviewSource(Source sourceType, UInt64 serviceId, string appID = "NoAppId");
        int GetCurrentSourceInfoBeforePreview(ref Source source);
        int StopPreviewSource();
        int SetMultiScreenOrder(string order);
        int GetMultiScreenOrder(ref string order);
        int GetWeakSignalHistory(ref List<string> signalHistory);
    }
}
