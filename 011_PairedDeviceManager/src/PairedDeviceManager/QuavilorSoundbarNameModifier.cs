using System;
using System.Collections.Generic;
using Tizen;
using Tizen.Network.Bluetooth;

namespace PairedDeviceManager
{
    static class QuavilorSoundbarNameModifier
    {
        internal static string GetModifiedName(string orgName)
        {
            // Only the first matching prefix is removed, so longer prefixes come first: "[AV]
            // Quavilor Soundbar" becomes "Soundbar", not "Quavilor Soundbar".
            var names = new List<string>(){
                "[Quavilor] ",
                "[AV] Quavilor ",
                "[ AV ] Quavilor ",
                "[AV] ",
                "[ AV ] ",
                "Quavilor ",
            };

            foreach(string name in names)
            {
                if (orgName.StartsWith(name))
                {
                    return orgName.Remove(0, name.Length);
                }
            }
            return orgName;
        }
    }
}
