/*
 * Forwards a present-program query for a service to a remote guide interface over a
 * TVServiceAPIConnection. It uses the same proxy sequence as the other bridges: result slot,
 * inputs, out object, Run with a name and FunctionCode, then Destroy. It sends no profile id or
 * sub id.
 */
using Tizen;
using Tizen.TV;
using Tizen.TV.Broadcast;
using Tizen.TV.Broadcast.TVService.API.Interface;
using Tizen.TV.Broadcast.TVService.Core;
using Tizen.TV.Broadcast.TVService.Types;


namespace Tizen.TV.Broadcast.TVService.API.Bridges
{
    internal class ServiceGuide : TVSDisposable, IServiceGuide
    {
        TVServiceAPIConnection tvsConnection = null;
        /// <summary>
        /// Used both to wait for the interface in the constructor and in each Run call.
        /// </summary>
        string interfaceName = "com.quavilor.IServiceGuide";

        internal ServiceGuide(TVServiceAPIConnection pTVSConnection)
        {
            tvsConnection = pTVSConnection;
            tvsConnection.WaitForCreateInterface(interfaceName);
            Logger.Debug("ServiceGuide -> interface ready");
        }

        /// <summary>
        /// The value for a call is passed to Run with its method name; GetPresentProgram sends 6.
        /// </summary>
        internal enum FunctionCode
        {
            GetSplitProgramList = 0,
            GetProgramList = 1,
            GetProgramList2 = 2,
            GetProgram = 3,
            GetProgram4 = 4,
            GetProgram5 = 5,
            GetPresentProgram = 6,
            GetGenreList = 7,
            SwapPrograms = 8,
            CheckProgramExists = 9,
            GetBarkerChannel = 10,
            GetSimulcastInfo = 11,
            GetProgramListByGenre = 12,
            CheckServiceInGroup = 13,
            SetEPGDynamicUpdateEventFocusRange = 14,
            GetProgramList4 = 15,
            SaveProgramData = 16,
            AddProgramData = 17,
            GetGenreForCurrentService = 18,
            GetServicesInGroup = 19,
        }

        #region IServiceGuide implementation
        /// <summary>
        /// The only inputs are serviceId; program is pushed as an out object and filled in place,
        /// and the return is the remote code or -1.
        /// </summary>
        public unsafe int GetPresentProgram(ulong serviceId, ProgramData program)
        {
            int rtn = -1;

            MarshalHelperProxy proxyHelper = new MarshalHelperProxy();

            proxyHelper.PushOut(new ValueWrapper (&rtn, rtn.GetType()));
            proxyHelper.PushIn(serviceId);
            proxyHelper.PushOut(program);

            bool runRtn = proxyHelper.Run(tvsConnection, interfaceName, "GetPresentProgram", (int)FunctionCode.GetPresentProgram);


            if (false == runRtn)
            {
                Logger.Error(string.Format("Fail: Run(serviceId={0}) rtn={1}", serviceId, rtn));
                rtn = -1;
            }

            proxyHelper.Destroy();

            // Logged after Destroy on both paths, so a failed call writes an error line and then
            // an info line showing -1.
            Logger.Info(string.Format("Run(serviceId={0}) returned: rtn={1}", serviceId, rtn));
            return rtn;
        }
        #endregion
    }
}
