/*
 * Keeps the signed-in account name, icon path and login flag in static fields and refreshes them
 * from the Tizen SSO service. Init runs once: it starts a background refresh and subscribes to
 * login-state changes. A refresh reads the login status, and on status 1 parses the service's
 * login JSON for a display name and an icon. The result is handed through FSEventManager to
 * UpdateAccountUI, which overwrites the cache and asks the main menu to redraw its "account" item
 * only when a value changed. Login-state callbacks and the account-view callback both lead back
 * into Update, and the getters substitute defaults for empty or missing values.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Reflection;

using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.Sso;

namespace Tizen.TV.App.Menu
{
    public class SSOWrapper
    {
        /// <summary>
        /// Account name last applied by UpdateAccountUI; it is stored as an empty string when there
        /// is no name, and GetNickName supplies the default on read.
        /// </summary>
        private static string ssoAccount;
        /// <summary>
        /// Icon path last applied by UpdateAccountUI, or rewritten by GetUsrIcon when the file
        /// check falls back to the default icon.
        /// </summary>
        private static string usrIconPath;
        /// <summary>
        /// Set before any subscription work, so Init does its work at most once per process even if
        /// subscribing fails.
        /// </summary>
        private static bool inited = false;
        /// <summary>
        /// True only when the last applied data had login_state 1; OnLoginStateChanged reads it to
        /// spot a logout from a logged-in state.
        /// </summary>
        private static bool loginState = false;

        // default setting
        private static string defaultAccount
        {
            get
            {
                return DefaultData.GetDefaultString("COM_TV_SID_LOGIN_SIGN_IN");
            }
        }
        private static string defaultIcon
        {
            get
            {
                return DB.PATH_ROOT + "shared/res/i_icon_thumbnailinfo_account.svg";
            }
        }

        /// <summary>
        /// Init SSO
        /// </summary>
        public static void Init()
        {
            // A repeated Init neither refreshes nor subscribes again; Update is the call that
            // refreshes an already-initialized wrapper.
            if (inited == true)
            {
                FSLogger.Info("already init, skip");
                return;
            }
            inited = true;

            FSLogger.InfoC("[MENU PERF] SSO Init Start");

            // get account data
            UpdateAccountInfoData();

            // SubscribeLoginState
            int result = Tizen.TV.Service.Sso.Sso.SubscribeLoginState(OnLoginStateChanged, IntPtr.Zero);
            // The subscription return code is only logged, and inited stays true whatever it is.
            FSLogger.Info($"Sso.SubscribeLoginState {result}");

            FSLogger.InfoC("[MENU PERF] SSO Init End");
        }

        /// <summary>
        /// Exceptions from the service are logged and swallowed. inited is left set, so a later
        /// Init returns early without subscribing again.
        /// </summary>
        public static void FinalizeSSO()
        {
            FSLogger.InfoC("FinalizeSSO");

            try
            {
                Tizen.TV.Service.Sso.Sso.UnsubscribeLoginState();
            }
            catch (Exception ex)
            {
                FSLogger.Error(ex.ToString());
            }
        }

        public static string GetNickName()
        {
            // Empty covers both the state before the first refresh completes and a refresh that
            // found no name.
            if (string.IsNullOrEmpty(ssoAccount))
            {
                FSLogger.Info("DefaultAccount");
                return defaultAccount;
            }
            FSLogger.Info("Account: " + ssoAccount);
            return ssoAccount;
        }

        /// <summary>
        /// Re-checks the cached path on every call and stores the checked value back, so a path
        /// whose file no longer exists is replaced in the cache by the default icon.
        /// </summary>
        public static string GetUsrIcon()
        {
            // Icon Image Existence Check
            usrIconPath = CheckIcon(usrIconPath, defaultIcon);
            FSLogger.Info("UsrIcon: " + usrIconPath);
            return usrIconPath;
        }

        /// <summary>
        /// Opens the SSO account view for this package; when it completes, ShowSSOPopupCallback
        /// refreshes the cache. Returns the service code, or -1 if the call throws.
        /// </summary>
        public static int ShowSSOPopup()
        {
            FSLogger.Info("ShowSSOPopup");
            try
            {
                int result = Tizen.TV.Service.Sso.Sso.ShowAccountView(CommonData.PackageName, ShowSSOPopupCallback);
                FSLogger.Info($"ShowAccountView result {result}");
                return result;
            }
            catch (Exception e)
            {
                FSLogger.ErrorC("Exception : ->  %s1", e.Message);
                return -1;
            }
        }

        /// <summary>
        /// Get login state - not info!!!
        /// 0: "sso account uninitiated", 1: "account initiation success"
        /// -1: "account service error propagation, retry"
        /// </summary>
        /// <returns></returns>
        public static int GetSSOLoginState()
        {
            // Before Init the service is not queried at all and the result is reported as 0.
            if (inited == false)
            {
                FSLogger.Info("not init yet");
                return 0;
            }
            FSLogger.InfoC("GetSSOLoginState Start");

            // An exception from the service leaves the result at 0.
            int result = 0;
            try
            {
                result = Tizen.TV.Service.Sso.Sso.GetLoginStatus();
            }
            catch (Exception ex)
            {
                FSLogger.Error(ex.ToString());
            }

            // -1 is folded into 0, so callers never receive -1 from the service. For example, -1
            // becomes 0, while 1 passes through unchanged.
            if (result == -1) { result = 0; }
            FSLogger.InfoC("[SSO]Tizen.TV.Service.Sso.Sso.GetLoginStatus() ret = %d1", result);
            return result;
        }

        /// <summary>
        /// When not yet initialized, Init does the first refresh itself and also subscribes, so
        /// both paths end with a refresh.
        /// </summary>
        public static void Update()
        {
            FSLogger.InfoC("UpdateAccount");
            if (inited == true)
            {
                UpdateAccountInfoData();
            }
            else
            {
                Init();
            }
        }

        // Internal

        private static void UpdateAccountInfoData()
        {
            FSLogger.InfoC("UpdateAccountInfoData");
            // The status query and JSON parsing run on a thread-pool task. UpdateAccountUI is
            // passed to FSEventManager.Send, so the cache write and the view event happen in that
            // dispatch rather than on the task itself.
            Task.Run(() =>
            {
                FSLogger.InfoC("UpdateAccountInfoData Start");
                var data = GetLoginUIData();
                FSEventManager.Send<FSEventManager.Object>((o) =>
                {
                    UpdateAccountUI(data);
                });
                FSLogger.InfoC("UpdateAccountInfoData End");
                return;
            });
        }

        /// <summary>
        /// A logout while the cache still says logged in refreshes immediately, even when paused.
        /// Any other change while the app is in ContextManager_Pause only sets SSOAccountChanged
        /// for later handling. Every remaining case refreshes.
        /// </summary>
        private static void OnLoginStateChanged(IntPtr userData, int result, Sso.LoginState state, string account, string userIcon)
        {
            FSLogger.Info("OnLoginStateChanged LoginState " + state.ToString() + " account " + account);
            FSLogger.Info("OnLoginStateChanged userIcon " + userIcon);
            if (state == Sso.LoginState.Out && loginState == true)
            {
                Update();
            }
            else if (CurrentState.CurrentMode == AppStatus.ContextManager_Pause)
            {
                StateMachine.UIStatus.SSOAccountChanged = true;
            }
            else
            {
                Update();
            }
        }

        /// <summary>
        /// result and state are ignored: any completion of the account view triggers a refresh.
        /// </summary>
        private static void ShowSSOPopupCallback(IntPtr callBackData, int result, int state)
        {
            FSLogger.InfoC("ShowSSOPopupCallback");
            Update();
        }

        /// <summary>
        /// Builds the refresh payload with the keys login_state, account and user_icon. The JSON
        /// lookup is attempted only when the status is 1; otherwise the account is empty and the
        /// icon is the default.
        /// </summary>
        private static JsonObject GetLoginUIData()
        {
            // get login state
            int result = GetSSOLoginState();

            // if result is true, get account, usr icon
            string account = string.Empty;
            string usrIcon = string.Empty;

            if (result == 1)
            {
                FSLogger.InfoC("sso login");
                try
                {
                    string loginJsonInfo = GetLoginJsonInfoIfExist();
                    FSLogger.Info("loginJsonInfo length: " + (loginJsonInfo?.Length ?? 0));
                    if (!string.IsNullOrEmpty(loginJsonInfo))
                    {
                        // A parse or lookup exception is caught below. Values already found are
                        // kept, so an account without an icon still yields the default icon.
                        JsonNode jObject = JsonNode.Parse(loginJsonInfo);
                        FSLogger.Info("jobject data parsed");
                        account = ParseUserAccount(jObject);

                        // if account is null, GetLoginInfo for account
                        if (string.IsNullOrEmpty(account))
                        {
                            Sso.LoginInfo loginInfo;
                            // The GetLoginInfo return code is not checked; LoginId is used as
                            // given.
                            Sso.GetLoginInfo(out loginInfo);
                            account = loginInfo.LoginId;
                        }

                        usrIcon = ParseUsrIcon(jObject);
                    }
                }
                catch (Exception ex)
                {
                    FSLogger.Error(ex.ToString());
                }
            }

            // if icon null, use default icon
            usrIcon = CheckIcon(usrIcon, defaultIcon);

            // if account is empty, use default account (+ Sign In)
            if (string.IsNullOrEmpty(account))
            {
                // The account is stored as empty rather than as the default text, so the cache
                // holds empty and GetNickName substitutes the default when it is read.
                FSLogger.Info("use DefaultAccount");
                account = string.Empty;
            }

            // login_state is stored as an int; UpdateAccountUI tests its string form against "1".
            JsonObject data = new()
            {
                ["login_state"] = result,
                ["account"] = account,
                ["user_icon"] = usrIcon,
            };
            FSLogger.Info($"login_state {result} account {account} user_icon {usrIcon}");
            return data;
        }

        /// <summary>
        /// Looks up GetLoginJsonInfo by reflection, so a Sso assembly without that method yields
        /// null instead of a load failure. A null result makes GetLoginUIData skip JSON parsing
        /// entirely.
        /// </summary>
        private static string GetLoginJsonInfoIfExist()
        {
            // Check Type
            Type type = Type.GetType("Tizen.TV.Service.Sso.Sso,Tizen.TV.Service.Sso");
            if (type != null)
            {
                // Check method
                MethodInfo methodInfo = type.GetMethod("GetLoginJsonInfo");
                if (methodInfo != null)
                {
                    // Invoked as a static method with no arguments. A signature mismatch throws
                    // here, and GetLoginUIData catches the exception.
                    string res = (string)methodInfo.Invoke(null, null);
                    return res;
                }
                FSLogger.Error("no GetLoginJsonInfo");
                return null;
            }
            FSLogger.Error("no Tizen.TV.Service.Sso");
            return null;
        }

        /// <summary>
        /// Null data counts as logged out with an empty name and an empty icon. For example, a
        /// cache of (false, "", default icon) against new data (true, a name, the same icon)
        /// differs on two fields. All three fields are then overwritten and one
        /// UpdateItemInStackPage event is sent for the "account" item of "mainmenu".
        /// </summary>
        private static void UpdateAccountUI(JsonObject data)
        {
            FSLogger.InfoC("UpdateAccountUI Start");
            // compare result with data, update UI if needed
            bool result = false;
            string nickName = string.Empty;
            string icon = string.Empty;
            if (data != null)
            {
                if (data["login_state"].ToString() == "1")
                {
                    result = true;
                }

                nickName = (string)data["account"];
                icon = (string)data["user_icon"];
            }

            FSLogger.InfoC($"loginState {loginState}=>{result} Account {ssoAccount}=>{nickName} Icon {usrIconPath}=>{icon}");
            if (loginState != result || ssoAccount != nickName || usrIconPath != icon)
            {
                FSLogger.Info("UpdateItemInStackPage Account");
                loginState = result;
                ssoAccount = nickName;
                usrIconPath = icon;
                ViewEventHandler.GetInstance().SendViewEvent(ViewEvent.UpdateItemInStackPage, "account", "mainmenu");
            }
            else
            {
                FSLogger.Info("No change");
            }
            FSLogger.InfoC("UpdateAccountUI End");
            return;
        }

        /// <summary>
        /// A missing displayName makes the indexer return null, and the resulting exception is
        /// caught and returns null. That null, like a whitespace-only name trimmed to empty,
        /// triggers the GetLoginInfo fallback.
        /// </summary>
        private static string ParseUserAccount(JsonNode jsonNode)
        {
            string account = null;
            try
            {
                account = jsonNode["displayName"].ToString();
                account = account.Trim();
            }
            catch (Exception ex)
            {
                FSLogger.ErrorC(ex.Message);
            }
            return account;
        }

        /// <summary>
        /// userIcon is turned into text and parsed again, so it may hold either an array or a
        /// string containing an array. Later entries overwrite earlier ones, and a user_custom path
        /// wins over an svg path. For example, [{svg:A},{user_custom:B}] gives B. Anything that is
        /// not an array throws, which is caught and yields null.
        /// </summary>
        private static string ParseUsrIcon(JsonNode jsonNode)
        {
            string path = null;
            try
            {
                JsonArray iconArr = JsonNode.Parse(jsonNode["userIcon"].ToString()).AsArray();
                if (iconArr != null)
                {
                    string thumbPath = null;
                    string svgPath = null;
                    foreach (JsonNode obj in iconArr)
                    {
                        if (obj["iconPath_user_custom"] != null)
                        {
                            thumbPath = obj["iconPath_user_custom"].ToString();
                            FSLogger.InfoC("Login iconPath_user_custom " + thumbPath);
                        }
                        if (obj["iconPath_svg"] != null)
                        {
                            svgPath = obj["iconPath_svg"].ToString();
                            FSLogger.InfoC("Login iconPath_svg " + svgPath);
                        }
                    }
                    if (!string.IsNullOrWhiteSpace(thumbPath))
                    {
                        path = thumbPath;
                    }
                    else if (!string.IsNullOrWhiteSpace(svgPath))
                    {
                        path = svgPath;
                    }
                }
            }
            catch (Exception ex)
            {
                FSLogger.ErrorC(ex.Message);
            }
            return path;
        }

        /// <summary>
        /// An empty path and a path to a missing file both return defaultPath; only an existing
        /// file's path is returned unchanged.
        /// </summary>
        private static string CheckIcon(string path, string defaultPath)
        {
            if (string.IsNullOrEmpty(path))
            {
                FSLogger.Info("use DefaultIcon");
                return defaultPath;
            }

            if (!File.Exists(path))
            {
                FSLogger.Error("check file failed, return default path. " + path);
                return defaultPath;
            }

            return path;
        }
    }
}
