/*
 * Provides single sign-on login, account and auth-code queries built on Tizen.TV.Service.Sso.Sso
 * and the FSConfigAdapter login flag. Three of the checks swallow exceptions and return a fixed
 * fallback: IsLogin returns true, CheckEnforceLogin returns true and GetAccountCount returns 1.
 * GetLoginStatus, GetAuthCodeAsync and RequestAccountList let failures propagate. GetAuthCodeAsync
 * turns the callback-based auth-code request into a wait on a ManualResetEvent. That wait is
 * bounded by TIMEOUT milliseconds and by the caller's cancellation token.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Tizen.TV.Service.CoBA.Common
{
    public class SsoUtil
    {
        private const int TIMEOUT = 30000;

        /// <summary>
        /// True when the config flag equals 1, or when at least one account exists and
        /// CheckTemporaryLogoutCondition holds. The || skips both Sso calls when the flag is
        /// already 1.
        /// </summary>
        static public bool IsLogin()
        {
            try
            {
                using (var checkTime = new CheckTime())
                {
                    int flagSsoLogin;
                    FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.SsoLoginStatus, out flagSsoLogin);
                    FSLogger.DebugC("db/sso/login_status: %d1", flagSsoLogin);
                    return (1 == flagSsoLogin || (0 != Tizen.TV.Service.Sso.Sso.GetAccountNumber() && Tizen.TV.Service.Sso.Sso.CheckTemporaryLogoutCondition()));
                }
            }
            catch (Exception e)
            {
                FSLogger.ErrorC(e.Message);
                // Any failure, whether in the config read or in the Sso calls, reports logged in
                // rather than logged out.
                return true;
            }
        }

        static public bool CheckEnforceLogin()
        {
            bool res = false;
            try
            {
                res = Tizen.TV.Service.Sso.Sso.CheckEnforceLoginCondition();
            }
            catch (Exception e)
            {
                FSLogger.ErrorC(e.Message);
                /* fallback: TRUE if any sso API is failed */
                res = true;
            }
            return res;
        }


        /// <summary>
        /// Declared async but contains no await. It therefore runs on the caller's thread and
        /// blocks it for up to TIMEOUT (30 s) before the returned task completes.
        /// </summary>
        static internal async Task<string> GetAuthCodeAsync(string clientID, CancellationToken ct)
        {
            string authCode = "";
            using (var timeout = new ManualResetEvent(false))
            {
                int res = -1;
                // The callback may run on another thread; it stores the result and the response,
                // then signals. The IsClosed check skips Set once the using block has disposed the
                // event, as happens when a callback arrives after a timeout.
                Tizen.TV.Service.Sso.Sso.RequestAuthcodeCallback cb = new Tizen.TV.Service.Sso.Sso.RequestAuthcodeCallback((IntPtr userData, int result, string responseData) =>
                {
                    if (FSSystemProperty.IsDevelopMode)
                    {
                        FSLogger.ErrorC("cb %d1", result);
                    }
                    res = result;
                    authCode = responseData;
                    if (timeout != null && !timeout.SafeWaitHandle.IsClosed)
                    {
                        timeout.Set();
                    }
                });
                // Checked before the request, so an already-cancelled token sends nothing.
                ct.ThrowIfCancellationRequested();
                // Cancellation sets the same event as the callback, so the wait wakes either way.
                // The second ThrowIfCancellationRequested is what tells the two cases apart.
                using (ct.Register(() => { timeout.Set(); }))
                {
                    Tizen.TV.Service.Sso.Sso.RequestAuthcode(clientID, "", cb, IntPtr.Zero);
                    if (!timeout.WaitOne(TIMEOUT))
                    {
                        throw new TimeoutException("auth code timeout");
                    }
                    ct.ThrowIfCancellationRequested();
                    // A nonzero result or an empty response each count as failure on its own, even
                    // if the other part looks valid.
                    if (res != 0 || authCode == "")
                    {
                        throw new Exception("failed to get auth code");
                    }
                    return authCode;
                }
            }
        }

        /// <summary>
        /// Queries Sso directly rather than the config flag that IsLogin reads, and maps only
        /// status 1 to true. Exceptions are not caught here.
        /// </summary>
        static internal bool GetLoginStatus()
        {
            using (var checkTime = new CheckTime())
            {
                int ssoLoginStatus = Tizen.TV.Service.Sso.Sso.GetLoginStatus();
                FSLogger.DebugC("FlagSsoLogin: %d1", ssoLoginStatus);
                return (1 == ssoLoginStatus) ? true : false;
            }
        }

        static internal int GetAccountCount()
        {
            int AccountCount = 0;
            try
            {
                AccountCount = Tizen.TV.Service.Sso.Sso.GetAccountNumber();
                FSLogger.DebugC("AccountCount : %d1", AccountCount);
            }
            catch (Exception e)
            {
                FSLogger.ErrorC(e.Message);
                // Falling back to 1 makes callers treat an unknown count as one existing account.
                AccountCount = 1;
            }
            return AccountCount;
        }

        static internal void RequestAccountList(Tizen.TV.Service.Sso.Sso.RequestAccountListCallback callback)
        {
            // Forwards the caller's callback with IntPtr.Zero as user data. Nothing here catches
            // errors or waits for the callback.
            Tizen.TV.Service.Sso.Sso.RequestAccountList(callback, IntPtr.Zero);
        }
    }
}
