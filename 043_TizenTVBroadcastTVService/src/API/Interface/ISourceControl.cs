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

        // The current source read into a caller's own source enum (matched by name, underscores and case ignored;
        // Undefined when none matches).
        int GetCurrentSourceInfo<T>(ref T source) where T : struct, Enum
        {
            Source current = Source.Undefined;
            int result = GetCurrentSourceInfo(ref current);
            source = Enum.TryParse("Undefined", out T undefined) ? undefined : default(T);
            foreach (string name in Enum.GetNames(typeof(Source)))
            {
                if ((Source)Enum.Parse(typeof(Source), name) != current)
                {
                    continue;
                }
                foreach (string own in Enum.GetNames(typeof(T)))
                {
                    if (string.Equals(own.Replace("_", ""), name.Replace("_", ""), StringComparison.OrdinalIgnoreCase))
                    {
                        source = (T)Enum.Parse(typeof(T), own);
                        return result;
                    }
                }
            }
            return result;
        }
    }
}
