/*
 * Forwards satellite selection settings to a remote settings interface. The constructor stores the
 * connection in a static field and calls WaitForCreateInterface for this interface before
 * returning. CheckSatelliteSelected takes the handle as a parameter, unlike bridges that store
 * one, and copies its bool result back only on success. SelectSatellites sends the whole list as a
 * single input and returns only a status. Both return -1 when Run fails.
 */
using System;
using System.Collections.Generic;
using Tizen.TV.Broadcast.TVService.Core;
using Tizen.TV.Broadcast.TVService.Types;
using Tizen.TV.Broadcast.TVService.API.Interface;

namespace Tizen.TV.Broadcast.TVService.API.Bridges
{
    internal class SatelliteSettings : TVSDisposable, ISatelliteSettings
    {
        internal enum FunctionCode
        {
            GetSettings,
            SetSettings,
            SetSettings2,
            SetEnablePositioner,
            CheckEnablePositioner,
            SetDiseqcVersion,
            GetDiseqcVersion,
            ResetDiseqcMode,
            SetTvCoordinates,
            GetTvCoordinates,
            CalculateUsals,
            SetEnableSatCr,
            CheckEnableSatCr,
            SetSatCrSlotNumber,
            SetSatCrSlotFrequency,
            GetSatCrSettings,
            Reset,
            SelectSatellites,
            CheckSatelliteSelected,
            CheckSatelliteSelected2,
            GetSatCrDetectStatus,
            SetSatCrVersion,
            GetSatCrVersion
        }

        /// <summary>
        /// Shared by every SatelliteSettings instance; the most recent constructor call decides
        /// which connection all instances use.
        /// </summary>
        private static TVServiceAPIConnection tvsConnection;

        private readonly string interfaceName = "com.quavilor.ISatelliteSettings";

        internal SatelliteSettings(TVServiceAPIConnection pTVSConnection)
        {
            tvsConnection = pTVSConnection;
            tvsConnection.WaitForCreateInterface(interfaceName);
            Logger.Debug(nameof(SatelliteSettings) + " -> interface ready");
        }

        /// <summary>
        /// The inputs are pushed in this order: profile id, sub id as int, TV mode, then satellite
        /// id. The output slot is pushed after them.
        /// </summary>
        public unsafe int CheckSatelliteSelected(TVSHandle tvsHandle, TvMode tvMode, SatelliteId satelliteId, ref bool selected)
        {
            Logger.Debug(String.Format(""));

            int ret = -1;
            MarshalHelperProxy helper = new MarshalHelperProxy();
            helper.PushOut(new ValueWrapper((void*)&ret, typeof(int)));
            helper.PushIn(tvsHandle.profileId);
            helper.PushIn((int)tvsHandle.subId);
            helper.PushIn(tvMode);
            helper.PushIn(satelliteId);

            bool tempSelected = false;
            helper.PushOut(new ValueWrapper((void*)&tempSelected, typeof(bool)));

            if (!helper.Run(tvsConnection, interfaceName, FunctionCode.CheckSatelliteSelected.ToString(), (int)FunctionCode.CheckSatelliteSelected2, false))
            {
                // On failure the log shows the antenna and service mode of the requested TV mode,
                // to identify which query failed.
                Logger.Error(String.Format("Fail: Run(tvMode=({0},{1}), ) rtn={2}", tvMode.antennaMode, tvMode.serviceMode, ret));
                ret = -1;
            }
            else
            {
                selected = tempSelected;
                Logger.Info(String.Format("Run() returned: selected={0}, rtn={1}", selected, ret));
            }
            helper.Destroy();

            return ret;
        }

        public unsafe int SelectSatellites(List<SatelliteId> satellites)
        {
            // Reading satellites.Count here means a null list throws before any helper is created
            // or any request is sent.
            Logger.Debug(String.Format("satellites.Count={0}", satellites.Count));

            int ret = -1;
            MarshalHelperProxy helper = new MarshalHelperProxy();
            helper.PushOut(new ValueWrapper((void*)&ret, typeof(int)));
            // The whole list is pushed as a single input. An empty list is still sent, since
            // nothing checks the count.
            helper.PushIn(satellites);

            if (!helper.Run(tvsConnection, interfaceName, FunctionCode.SelectSatellites.ToString(), (int)FunctionCode.SelectSatellites, false))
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
