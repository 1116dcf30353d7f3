/*
 * Keeps a shared static map from string keys to bool flags, readable and replaceable by any
 * caller. GenerateData swaps in a new dictionary holding two keys set to false, so entries added
 * earlier are dropped rather than reset.
 */
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using Tizen.Network.Connection;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.System;
using Tizen.Network.WiFi;
using Tizen.TV.Network.TVConnection;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Core;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    public static class NetworkUpdater
    {
        public static Dictionary<string, bool> ComponentLoadingData { get; set; } = new Dictionary<string, bool>();

        public static void GenerateData()
        {
            ComponentLoadingData = new Dictionary<string, bool>()
            {
                { "Infra-6A-1-5GHz", false },
                { "Infra-6A-2-5GHz", false },
            };
        }
    }
}
