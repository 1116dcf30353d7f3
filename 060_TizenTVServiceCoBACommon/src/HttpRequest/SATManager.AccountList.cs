using System;

namespace Tizen.TV.Service.CoBA.Common.HttpRequest
{
    internal partial class SATManager
    {
        /// <summary>
        /// Answer of the account list asked for when the login state changed: the signed-in account
        /// may have changed, so every cached access token is marked for renewal.
        /// </summary>
        private void RequestAccountListCallback(IntPtr userData, int result, string accountList)
        {
            FSLogger.InfoC("RequestAccountListCallback result: %d1", d1: result);
            Reset();
        }
    }
}
