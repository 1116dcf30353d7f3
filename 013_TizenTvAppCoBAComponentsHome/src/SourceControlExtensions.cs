using System;
using Tizen.TV.Broadcast.TVService.API.Interface;
using Tizen.TV.Broadcast.TVService.Types;

namespace Tizen.Tv.App.CoBA.Components.Home
{
    /// <summary>
    /// Switching the TV service's input by a source as Core's source list names it: the TV service numbers its
    /// sources otherwise, so the source is found by name (TV is the service's Tv); a source the service has
    /// no name for is Undefined.
    /// </summary>
    internal static class SourceControlExtensions
    {
        internal static int SetSource(this ISourceControl sourceControl, Tizen.TV.Service.CoBA.Core.Manager.SourceType sourceType, string appID)
        {
            if (!Enum.TryParse(sourceType.ToString(), true, out Source source))
            {
                source = Source.Undefined;
            }
            return sourceControl.SetSource(source, appID);
        }
    }
}
