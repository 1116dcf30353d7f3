/*
 * Decides whether the Valsalin feature is on and, if so, sends an ask-release request through the
 * CA general API and hides this app's window. ShowPopup gates on IsRunning, which reads an integer
 * config key and falls back to a boolean one, then hands off to ValsalinAskRelease. Its return
 * value tells the caller whether the request went out, though an exception thrown outside the
 * request also returns true after hiding the window.
 */
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.System.Config;
using Tizen.TV.Service.CoBA.BPI;

using CAApi = Tizen.TV.Security.CA.API;

namespace Tizen.TV.Service.CoBA.Core.Util
{
    /// <summary>
    /// Asks the cable operator's access module to release when the Valsalin feature is enabled.
    /// </summary>
    public sealed class Valsalin
    {
        /// <summary>
        /// Returns false when the feature is off or the request could not be sent, and true once it
        /// was sent. The country value is only logged: a country other than NL is reported as an
        /// error, but the request is still made.
        /// </summary>
        public static bool ShowPopup()
        {
            FSPrivilegeUtil.PrivilegeChecker();
            try
            {
                if (!IsRunning())
                {
                    return false;
                }

                // Country Code
                int curCountry = 0;
                FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.COUNTRY, out curCountry);
                SystemInfoCountryE systemInfoCountry = (SystemInfoCountryE)curCountry;
                FSLogger.DebugC("KEY_COUNTRY: {0} /systemInfoCountry: {1}", curCountry, FSLogger.GetEnumName(systemInfoCountry));
                if (systemInfoCountry != SystemInfoCountryE.NL)
                {
                    FSLogger.ErrorC("Country {0} is NOT Support Valsalin", FSLogger.GetEnumName(systemInfoCountry));
                }

                FSLogger.InfoC("Valsalin AskRelease");
                return ValsalinAskRelease();
            }
            catch (global::System.Exception e)
            {
                FSLogger.ErrorC("Failed to Valsalin AskRelease {0}", e.Message);
                BPIFactory.GetInstance().SetWindowVisible(false);
                return true;
            }
        }

        /// <summary>
        /// The integer key wins whenever it can be read, with any nonzero value meaning on, so 2
        /// gives true. The boolean key is read only when the integer key cannot be, and if neither
        /// can be read the result is false.
        /// </summary>
        internal static bool IsRunning()
        {
            FSPrivilegeUtil.PrivilegeChecker();
            int valsalinSupport;
            if (FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.VALSALIN_SUPPORT, out valsalinSupport))
            {
                FSLogger.InfoC("Valsalin IntKey {0}", valsalinSupport == 0 ? "F" : "T");
                return (valsalinSupport != 0);
            }
            else
            {
                bool valsalinFlag;
                if (FSConfigAdapter.GetInstance().GetConfigBool(FSConfigAdapter.BoolKey.VALSALIN_SUPPORT, out valsalinFlag))
                {
                    FSLogger.InfoC("Valsalin BoolKey {0}", valsalinFlag ? "T" : "F");
                    return valsalinFlag;
                }
                else
                {
                    FSLogger.InfoC("No Valsalin Key");
                    return false;
                }
            }
        }

        /// <summary>
        /// Catches its own failures, so a null CA general object or a throwing SendAskRelease both
        /// return false with the window still visible; the window is hidden only after the send
        /// succeeds.
        /// </summary>
        static bool ValsalinAskRelease()
        {
            try
            {
                var caGeneral = CAApi.GetGeneral();
                if (caGeneral == null)
                {
                    FSLogger.ErrorC("caGeneral is NULL");
                    return false;
                }

                caGeneral.SendAskRelease();
                BPIFactory.GetInstance().SetWindowVisible(false);
                FSLogger.ErrorC("SendAskRelease OK");
                return true;
            }
            catch (global::System.Exception e)
            {
                FSLogger.ErrorC("Failed to CA API AskRelease {0}", e.Message);
            }
            return false;
        }
    }
}
