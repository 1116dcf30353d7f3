// Stand-in for the TV's account (single sign-on) service (Tizen.TV.Service.Sso). No account is signed in
// unless TV_SSO_ACCOUNT names one; the account view, account list and auth-code requests answer at once
// through their callbacks.
using System;

namespace Tizen.TV.Service.Sso
{
    public static class Sso
    {
        public enum LoginState { Out = 0, In = 1 }

        public struct LoginInfo
        {
            public string LoginId;
            public string UserName;
        }

        public delegate void ShowAccountViewCallback(IntPtr userData, int result, int state);
        public delegate void RequestAccountListCallback(IntPtr userData, int result, string accountList);
        public delegate void RequestAuthcodeCallback(IntPtr userData, int result, string responseData);
        public delegate void LoginStateCallback(IntPtr userData, int result, LoginState state, string account, string userIcon);

        private static LoginStateCallback loginStateCallback;
        private static IntPtr loginStateUserData;

        private static string Account => Environment.GetEnvironmentVariable("TV_SSO_ACCOUNT");

        /// <summary>1 when an account is signed in, else 0.</summary>
        public static int GetLoginStatus() => string.IsNullOrEmpty(Account) ? 0 : 1;

        public static int GetAccountNumber() => string.IsNullOrEmpty(Account) ? 0 : 1;

        public static bool CheckTemporaryLogoutCondition() => false;

        public static bool CheckEnforceLoginCondition() => false;

        public static int GetLoginInfo(out LoginInfo info)
        {
            info = new LoginInfo { LoginId = Account ?? "", UserName = Account ?? "" };
            return string.IsNullOrEmpty(Account) ? -1 : 0;
        }

        public static string GetGuid() => string.IsNullOrEmpty(Account) ? "" : Account.GetHashCode().ToString("x8");

        public static int ShowAccountView(string appId, ShowAccountViewCallback callback)
        {
            Console.WriteLine("sso: account view for " + appId);
            callback?.Invoke(IntPtr.Zero, 0, GetLoginStatus());
            return 0;
        }

        public static int RequestAccountList(RequestAccountListCallback callback, IntPtr userData)
        {
            callback?.Invoke(userData, 0, string.IsNullOrEmpty(Account) ? "[]" : "[\"" + Account + "\"]");
            return 0;
        }

        public static int RequestAuthcode(string clientId, string scope, RequestAuthcodeCallback callback, IntPtr userData)
        {
            bool signedIn = !string.IsNullOrEmpty(Account);
            callback?.Invoke(userData, signedIn ? 0 : -1, signedIn ? "{\"client_id\":\"" + clientId + "\"}" : "");
            return signedIn ? 0 : -1;
        }

        public static int SubscribeLoginState(LoginStateCallback callback, IntPtr userData)
        {
            loginStateCallback = callback;
            loginStateUserData = userData;
            return 0;
        }

        public static int UnsubscribeLoginState()
        {
            loginStateCallback = null;
            return 0;
        }
    }
}
