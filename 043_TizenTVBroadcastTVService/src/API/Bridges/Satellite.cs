/*
 * Forwards satellite and transponder list lookups to a remote satellite interface. These calls
 * carry no profile handle: each one pushes a status slot, the criteria as input and the caller's
 * list as output, then runs the helper with the function's name and ordinal. The method copies
 * nothing itself, so whatever Run writes goes straight into the caller's list. A failed Run yields
 * -1.
 */
using System;
using System.Collections.Generic;
using Tizen.TV.Broadcast.TVService.Core;
using Tizen.TV.Broadcast.TVService.Types;
using Tizen.TV.Broadcast.TVService.API.Interface;

namespace Tizen.TV.Broadcast.TVService.API.Bridges
{
    internal class Satellite : TVSDisposable, ISatellite
    {
        internal enum FunctionCode
        {
            FindSatelliteList,
            FindSatellite,
            SetSatellitePosition,
            FindTransponderList,
            FindTransponder,
            AddUserTransponder,
            RemoveUserTransponder,
            Reset,
            CheckDbUpdated,
            ConfirmDbUpdate
        }

        /// <summary>
        /// Static, so all Satellite instances share one connection, and each construction replaces
        /// it with the connection last passed in.
        /// </summary>
        private static TVServiceAPIConnection tvsConnection;

        private readonly string interfaceName = "com.quavilor.ISatellite";

        internal Satellite(TVServiceAPIConnection pTVSConnection)
        {
            tvsConnection = pTVSConnection;
            tvsConnection.WaitForCreateInterface(interfaceName);
            Logger.Debug(nameof(Satellite) + " -> interface ready");
        }

        public unsafe int FindSatelliteList(CriteriaHelper criteria, List<SatelliteData> satellites)
        {
            Logger.Debug(String.Format(""));

            int ret = -1;
            MarshalHelperProxy helper = new MarshalHelperProxy();
            helper.PushOut(new ValueWrapper((void*)&ret, typeof(int)));
            helper.PushIn(criteria);
            // The caller's list object is handed over directly as the output rather than through a
            // temporary, so results are only ever placed in that list.
            helper.PushOut(satellites);

            if (!helper.Run(tvsConnection, interfaceName, FunctionCode.FindSatelliteList.ToString(), (int)FunctionCode.FindSatelliteList, false))
            {
                Logger.Error(String.Format("Fail: Run() rtn={0}", ret));
                ret = -1;
            }
            else
            {
                Logger.Info(String.Format("Run() returned: rtn={0}", ret));
            }
            helper.Destroy();

            return ret;
        }

        public unsafe int FindTransponderList(CriteriaHelper criteria, ref List<TransponderData> transponders)
        {
            Logger.Debug(String.Format(""));

            int ret = -1;
            MarshalHelperProxy helper = new MarshalHelperProxy();
            helper.PushOut(new ValueWrapper((void*)&ret, typeof(int)));
            helper.PushIn(criteria);
            // transponders is taken by ref, but the reference itself is never reassigned here,
            // only passed to the helper as an output.
            helper.PushOut(transponders);

            if (!helper.Run(tvsConnection, interfaceName, FunctionCode.FindTransponderList.ToString(), (int)FunctionCode.FindTransponderList, false))
            {
                Logger.Error(String.Format("Fail: Run() rtn={0}", ret));
                ret = -1;
            }
            else
            {
                Logger.Info(String.Format("Run() returned: rtn={0}", ret));
            }
            helper.Destroy();

            return ret;
        }
    }
}
