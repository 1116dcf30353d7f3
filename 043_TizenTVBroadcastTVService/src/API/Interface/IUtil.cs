using System;
using Tizen.TV.Broadcast.TVService.API.Interface;
using Tizen.TV.Broadcast.TVService.Core;
using Tizen.TV.Broadcast.TVService.Types;
using Tizen.TV.Security;

namespace Tizen.TV.Broadcast.TVService.API.Interface
{
    /// <summary>
    /// Interface of Tizen.TV.Broadcast.TVService.API.Bridges.Util (its public methods).
    /// </summary>
    public interface IUtil : IDisposable
    {
        int SetDualTvAvOff(bool onOff);
        int SelectMasterAudio(Profile profileId, int screenId);
        int GetMasterAudio(ref Profile profileId, ref int screenId);
        int SetMultiHDMIMode(bool flag);
        int CheckRCNEditable(TvMode tvMode, out bool editable);
        int CheckServiceDeleteSupport(TvMode tvMode, out bool deletable);
        int GetPreferredLanguage(Profile profileId, int screenId, out LanguageCode language);
    }
}
