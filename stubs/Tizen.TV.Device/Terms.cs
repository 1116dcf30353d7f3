// Stand-in for the TV platform's terms service (Tizen.TV.Device.Terms.Terms): whether the user agreed to each
// disclaimer item ("viewing" ...). The agreed items are named in TV_TERMS_AGREED (comma-separated; default none,
// i.e. no consent).
using System;
using System.Linq;

namespace Tizen.TV.Device.Terms
{
    public class Terms
    {
        private static readonly Terms instance = new Terms();

        private Terms() { }

        public static Terms GetInstance() => instance;

        /// <summary>Sets agreed to 1 when the item was agreed to, else 0; returns 0 (success).</summary>
        public int GetDisclaimerItemAgreement(string item, ref int agreed)
        {
            string[] items = (Environment.GetEnvironmentVariable("TV_TERMS_AGREED") ?? string.Empty)
                .Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);
            agreed = items.Contains(item) ? 1 : 0;
            return 0;
        }
    }
}
