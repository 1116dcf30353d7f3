/*
 * Static entry point that creates a new PairedDeviceListImpl on each call and returns the list its
 * GetList produces.
 */
using PairedDeviceManager.PairedDeviceManager.Device;
using System.Collections.Generic;

namespace PairedDeviceManager
{
    public static class PairedDeviceList
    {
        public static List<PairedDevice> Get()
        {
            var retrieveList = new PairedDeviceListImpl();
            return retrieveList.GetList();
        }
    }
}
