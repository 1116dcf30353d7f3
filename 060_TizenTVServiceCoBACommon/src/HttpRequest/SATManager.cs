/*
 * Keeps per-client access tokens for the signed-in account. They are held in memory as clientID →
 * account guid → TokenInfo and mirrored to one JSON file per clientID in the app data directory.
 * GetSAccessToken makes sure a per-clientID ManualResetEvent exists, starts Update, and waits up
 * to TIMEOUT for that event before reading the cache. Update runs on a worker task: it loads the
 * client's file when the entry is missing (migrating the older one-file-per-guid format if
 * needed), then keeps the token, renews it by refresh token, or replaces it through an auth code,
 * and finally signals the event. workinglock guards the event map and tokenlock guards the token
 * cache, while the Reset methods only flag tokens so the next Update renews them.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using Tizen.TV.Service.Sso;

namespace Tizen.TV.Service.CoBA.Common.HttpRequest
{
    internal partial class SATManager : Singleton<SATManager>, IConfigIntListener
    {
        /// <summary>
        /// Upper bound in milliseconds that GetSAccessToken waits for an update to finish before
        /// throwing SATException("sat time out").
        /// </summary>
        const int TIMEOUT = 30000; // millisec

        /// <summary>
        /// Passed to the FSLogger calls in the numeric argument positions that have no real value
        /// to log.
        /// </summary>
        const long OVERRIDE_USECASEID_API_NOT_EXIST = 9999999L;

        /// <summary>
        /// Current file prefix: one file per clientID, named prefix + clientID, holding that
        /// client's guid → TokenInfo map as JSON.
        /// </summary>
        const string FILE_NAME = ".TokenCache2.";
        /// <summary>
        /// Older file prefix: one file per account guid holding a clientID → TokenInfo map.
        /// LoadSAccessTokenOld merges these into the current layout and deletes them.
        /// </summary>
        const string OLD_FILE_NAME = ".TokenCache.";

        /// <summary>
        /// Plain concatenation, so directoryPath has to end with a separator; the fallback path set
        /// in the constructor does.
        /// </summary>
        private string TokenCachePath(string clientID) => this.directoryPath + FILE_NAME + clientID;
        private string OldTokenCachePath(string guid) => this.directoryPath + OLD_FILE_NAME + guid;

        /// <summary>
        /// One event per clientID: signaled means no update is running for that client, unsignaled
        /// means a worker task is renewing it. Entries are added on first request and never
        /// removed; guarded by workinglock.
        /// </summary>
        Dictionary<string, ManualResetEvent> working = new Dictionary<string, ManualResetEvent>();

        // key : clientID - guid
        Dictionary<string, Dictionary<string, TokenInfo>> tokenCache = new Dictionary<string, Dictionary<string, TokenInfo>>();
        /// <summary>
        /// Account guid seen by the last update. The worker task in Update writes it, and
        /// GetSAccessToken reads it after the wait to pick the token.
        /// </summary>
        string currentGuid = "";
        readonly string directoryPath = null;
        readonly object workinglock = new object();
        readonly object tokenlock = new object();

        /// <summary>
        /// Picks the storage directory and subscribes to login-status changes. If anything here
        /// throws, including the registration, the directory is reset to the fixed shared path even
        /// when the application path had already been set.
        /// </summary>
        private SATManager()
        {
            try
            {
                // Without a current application there is no app data directory, so a fixed shared
                // path is used.
                if (Tizen.Applications.Application.Current != null)
                {
                    this.directoryPath = Tizen.Applications.Application.Current.DirectoryInfo.Data;
                }
                else
                {
                    this.directoryPath = "/home/owner/share/tmp/";
                }

                // Makes OnChange run when the SsoLoginStatus value changes.
                FSConfigAdapter.GetInstance().RegisterConfigIntChanged(FSConfigAdapter.IntKey.SsoLoginStatus, this);
            }
            catch (Exception e)
            {
                FSLogger.Error(e);
                this.directoryPath = "/home/owner/share/tmp/";
            }
        }

        /// <summary>
        /// Acts only when SsoLoginStatus becomes 0; other keys and values are just logged. The
        /// account list result is delivered to RequestAccountListCallback.
        /// </summary>
        public void OnChange(FSConfigAdapter.IntKey key, int changedValue)
        {
            FSLogger.DebugC("%s1: %d1", changedValue, OVERRIDE_USECASEID_API_NOT_EXIST, OVERRIDE_USECASEID_API_NOT_EXIST, OVERRIDE_USECASEID_API_NOT_EXIST, OVERRIDE_USECASEID_API_NOT_EXIST, FSLogger.GetEnumName(key));
            if (key == FSConfigAdapter.IntKey.SsoLoginStatus && changedValue == 0)
            {
                SsoUtil.RequestAccountList(RequestAccountListCallback);
            }
        }

        /// <summary>
        /// Flags every cached token of every client for renewal without touching files; the next
        /// Update for a client sees Reset and renews its token. Runs under tokenlock so it can't
        /// interleave with a worker task's checks.
        /// </summary>
        internal void Reset()
        {
            FSLogger.ErrorC("Reset All TokenCache", OVERRIDE_USECASEID_API_NOT_EXIST);
            lock(this.tokenlock)
            {
                foreach(var tokenInfo in tokenCache)
                {
                    if (FSSystemProperty.IsDevelopMode)
                        FSLogger.ErrorC("[DevMode] Reset clientID [%s1]", OVERRIDE_USECASEID_API_NOT_EXIST, OVERRIDE_USECASEID_API_NOT_EXIST, OVERRIDE_USECASEID_API_NOT_EXIST, OVERRIDE_USECASEID_API_NOT_EXIST, OVERRIDE_USECASEID_API_NOT_EXIST, tokenInfo.Key);

                    foreach(var item in tokenInfo.Value)
                    {
                        item.Value.Reset = true;
                    }
                }
            }
        }

        /// <summary>
        /// Same as Reset but limited to one client; an unknown clientID changes nothing. The result
        /// is true in every case.
        /// </summary>
        internal bool ResetByClientID(string clientID)
        {
            if(FSSystemProperty.IsDevelopMode)
                FSLogger.ErrorC("[DevMode] Reset clientID [%s1]", OVERRIDE_USECASEID_API_NOT_EXIST, OVERRIDE_USECASEID_API_NOT_EXIST, OVERRIDE_USECASEID_API_NOT_EXIST, OVERRIDE_USECASEID_API_NOT_EXIST, OVERRIDE_USECASEID_API_NOT_EXIST, clientID);

            lock(this.tokenlock)
            {
                if (tokenCache.ContainsKey(clientID))
                {
                    foreach (var token in tokenCache[clientID])
                    {
                        token.Value.Reset = true;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Flags only the first token of the client whose SAccessToken equals accessToken; tokens
        /// of other guids stay as they are. No match or an unknown client changes nothing.
        /// </summary>
        internal void ResetTokenInfo(string clientID, string accessToken)
        {
            if(FSSystemProperty.IsDevelopMode)
                FSLogger.ErrorC("[DevMode] Reset token [%s1|%s2]", OVERRIDE_USECASEID_API_NOT_EXIST, OVERRIDE_USECASEID_API_NOT_EXIST, OVERRIDE_USECASEID_API_NOT_EXIST, OVERRIDE_USECASEID_API_NOT_EXIST, OVERRIDE_USECASEID_API_NOT_EXIST, clientID, accessToken);

            lock (this.tokenlock)
            {
                if (tokenCache.ContainsKey(clientID))
                {
                    foreach (var token in tokenCache[clientID])
                    {
                        if (token.Value.SAccessToken == accessToken)
                        {
                            token.Value.Reset = true;
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns null when not logged in and throws OperationCanceledException on cancellation.
        /// Otherwise it throws SATException on timeout or when no token is cached after the update,
        /// or returns the TokenInfo for clientID and the current guid. Concurrent callers for one
        /// clientID share a single update: later ones skip starting a task and wait on the same
        /// event.
        /// </summary>
        public TokenInfo GetSAccessToken(string clientID, CancellationToken ct)
        {
            if(SsoUtil.GetLoginStatus() == false)
            {
                FSLogger.InfoC("IsLogin is false", OVERRIDE_USECASEID_API_NOT_EXIST);
                return null;
            }

            ct.ThrowIfCancellationRequested();

            lock (this.workinglock)
            {
                // The event starts signaled so the first Update call sees no running task and
                // starts one.
                if (!working.ContainsKey(clientID))
                {
                    working.Add(clientID, new ManualResetEvent(true));
                }
            }

            // Cancelling signals the token's wait handle so the wait below returns early, and the
            // ThrowIfCancellationRequested after it then throws OperationCanceledException.

            Update(clientID, ct);
            // A result other than WaitTimeout means either the update ended (its finally sets the
            // event whatever the outcome) or ct fired; the next line tells the two apart.
            if (WaitHandle.WaitAny(new WaitHandle[] { this.working[clientID], ct.WaitHandle }, TIMEOUT) != WaitHandle.WaitTimeout)
            {
                ct.ThrowIfCancellationRequested();

                // The event is also set after failed updates, so the cache is checked again here,
                // using currentGuid as last set by the worker task.
                if (!GetTokenInfo(clientID, currentGuid, out TokenInfo info))
                {
                    throw new SATException("failed to get sat");
                }

                FSLogger.ErrorC("got sat", OVERRIDE_USECASEID_API_NOT_EXIST);

                return info;
            }
            else
            {
                throw new SATException("sat time out");
            }
        }

        /// <summary>
        /// Looks up clientID, then guid, under tokenlock; returns false with info null when either
        /// key is missing. The TokenInfo returned is the cached object itself, so later flag or
        /// field changes show through it.
        /// </summary>
        private bool GetTokenInfo(string clientID, string guid, out TokenInfo info)
        {
            info = null;
            bool res = false;

            lock (this.tokenlock)
            {
                if (tokenCache != null
                    && tokenCache.ContainsKey(clientID)
                    && tokenCache.TryGetValue(clientID, out Dictionary<string, TokenInfo> dic)
                    && dic.ContainsKey(guid)
                    && dic.TryGetValue(guid, out info))
                {
                    res = true;
                }
                else
                {
                    res = false;
                }
            }

            return res;
        }

        /// <summary>
        /// Starts at most one background update per clientID. Testing and resetting the event
        /// happen together under workinglock, so two callers cannot both see it signaled and both
        /// start tasks. The task is not awaited; callers see its outcome only through the event and
        /// the cache.
        /// </summary>
        private void Update(string clientID, CancellationToken ct)
        {
            FSLogger.InfoC("Update", OVERRIDE_USECASEID_API_NOT_EXIST);

            lock (this.workinglock)
            {
                // return if already working
                if (!working[clientID].WaitOne(0))
                {
                    FSLogger.InfoC("already working. skip", OVERRIDE_USECASEID_API_NOT_EXIST);
                    return;
                }

                // Thrown before the event is reset, so a cancelled caller leaves it signaled
                // rather than unsignaled with no task to set it again.
                ct.ThrowIfCancellationRequested();
                FSLogger.InfoC("start update sat", OVERRIDE_USECASEID_API_NOT_EXIST);
                // Marks the client busy; from here only the task's finally sets the event again.
                working[clientID].Reset();
            }

            Task.Run(async () =>
            {
                try
                {
                    ct.ThrowIfCancellationRequested();
                    // The local currentGuid shadows the field; the field is written only when the
                    // account guid changed.
                    var currentGuid = Tizen.TV.Service.Sso.Sso.GetGuid();
                    if (!string.Equals(this.currentGuid, currentGuid))
                    {
                        this.currentGuid = currentGuid;
                    }

                    string refreshToken = "";

                    lock (this.tokenlock)
                    {
                        // Loads from disk only when the client or this guid is missing in memory;
                        // an entry already in memory is used as is.
                        if (tokenCache.Count == 0 || tokenCache.ContainsKey(clientID) == false || tokenCache[clientID].ContainsKey(currentGuid) == false)
                        {
                            LoadSAccessToken(clientID, currentGuid);
                        }

                        // If no token exists even after loading, refreshToken stays empty and
                        // control falls through to UpdateSAccessTokenAsync, which then gets a new
                        // token by auth code.
                        if (GetTokenInfo(clientID, currentGuid, out TokenInfo tokenInfo))
                        {
                            long currentUTC = FSLogger.CurrentUTCLong();
                            FSLogger.InfoC("CurrentUTC: %d1, clientID: %s1, guid: %s2, ExpiredTime: %d2, RefreshTokenExpiredTime: %d3", currentUTC, tokenInfo.ExpiredTime, tokenInfo.RefreshTokenExpiredTime, OVERRIDE_USECASEID_API_NOT_EXIST, OVERRIDE_USECASEID_API_NOT_EXIST, clientID, currentGuid);
                            // Example: ExpiredTime 4600 with currentUTC 4600 counts as expired; at
                            // currentUTC 4599 the token is still valid.
                            bool expired = tokenInfo.ExpiredTime <= currentUTC;
                            if (tokenInfo.Reset | expired)
                            {
                                FSLogger.ErrorC("Reset[%s1] Expired[%s2]", OVERRIDE_USECASEID_API_NOT_EXIST, OVERRIDE_USECASEID_API_NOT_EXIST, OVERRIDE_USECASEID_API_NOT_EXIST, OVERRIDE_USECASEID_API_NOT_EXIST, OVERRIDE_USECASEID_API_NOT_EXIST, tokenInfo.Reset ? "T" : "F", expired ? "T" : "F");

                                // A refresh is possible while the refresh token is unexpired, e.g.
                                // RefreshTokenExpiredTime 9000 > currentUTC 4600, and then the
                                // saved refresh token is passed on. Otherwise the entry is dropped
                                // and the empty refreshToken forces the auth-code path.
                                if (tokenInfo.RefreshTokenExpiredTime > currentUTC)
                                {
                                    FSLogger.ErrorC("Token is expired. need to update for %s1-%s2 by RefreshToken", OVERRIDE_USECASEID_API_NOT_EXIST, OVERRIDE_USECASEID_API_NOT_EXIST, OVERRIDE_USECASEID_API_NOT_EXIST, OVERRIDE_USECASEID_API_NOT_EXIST, OVERRIDE_USECASEID_API_NOT_EXIST, clientID, currentGuid);
                                    refreshToken = tokenInfo.RefreshToken;
                                }
                                else
                                {
                                    FSLogger.ErrorC("Token is expired. need to update for %s1-%s2 by AuthCode", OVERRIDE_USECASEID_API_NOT_EXIST, OVERRIDE_USECASEID_API_NOT_EXIST, OVERRIDE_USECASEID_API_NOT_EXIST, OVERRIDE_USECASEID_API_NOT_EXIST, OVERRIDE_USECASEID_API_NOT_EXIST, clientID, currentGuid);
                                    // Removes the entry from memory and rewrites the client's
                                    // file.
                                    RemoveSAccessToken(clientID, currentGuid);
                                }
                            }
                            else
                            {
                                FSLogger.InfoC("no need to update for %s1-%s2", OVERRIDE_USECASEID_API_NOT_EXIST, OVERRIDE_USECASEID_API_NOT_EXIST, OVERRIDE_USECASEID_API_NOT_EXIST, OVERRIDE_USECASEID_API_NOT_EXIST, OVERRIDE_USECASEID_API_NOT_EXIST, clientID, currentGuid);
                                // Returning inside the try still runs finally, so the event is set
                                // and waiters read the still-valid token.
                                return;
                            }
                        }
                    }

                    ct.ThrowIfCancellationRequested();
                    // Runs outside tokenlock, so the network calls don't block other users of the
                    // cache.
                    await UpdateSAccessTokenAsync(clientID, currentGuid, refreshToken, ct);
                }
                catch (WebException webException)
                {
                    FSLogger.Error(webException);
                    // Closing the response releases what a failed HTTP call still holds.
                    webException?.Response?.Close();
                }
                catch (Exception e)
                {
                    FSLogger.Error(e);
                }
                finally
                {
                    // Signals on success and failure alike, so waiters in GetSAccessToken wake
                    // instead of running into TIMEOUT.
                    lock (this.workinglock)
                    {
                        working[clientID].Set();
                    }
                    FSLogger.ErrorC("end update sat", OVERRIDE_USECASEID_API_NOT_EXIST);
                }
            }).ConfigureAwait(false);
        }

        
        /// <summary>
        /// Tries the refresh token only when one was passed and the entry still has an
        /// AuthServerUrl. On a refresh failure, or when those are missing, the guid's entry is
        /// removed, the client's file is rewritten, and a fresh token is requested by auth code.
        /// </summary>
        private async Task UpdateSAccessTokenAsync(string clientID, string guid, string savedRefreshToken, CancellationToken ct)
        {
            if (GetTokenInfo(clientID, guid, out TokenInfo tokenInfo)
                && !string.IsNullOrEmpty(savedRefreshToken)
                && !string.IsNullOrEmpty(tokenInfo.AuthServerUrl))
            {
                bool processed = await UpdateSAcessTokenByRefreshToken(clientID, guid, savedRefreshToken, tokenInfo.AuthServerUrl, ct);
                if (processed)
                {
                    FSLogger.InfoC("success update sat by refresh token", OVERRIDE_USECASEID_API_NOT_EXIST);
                    return;
                }
            }

            // The removal must come before the auth-code path, because that path inserts with
            // Dictionary.Add, which throws on an existing guid key.
            lock (tokenlock)
            {
                if (tokenCache.ContainsKey(clientID) && tokenCache[clientID].ContainsKey(guid))
                {
                    tokenCache[clientID].Remove(guid);
                }
            }
            // The file is rewritten at once, so the removed token isn't reloaded from disk if this
            // run fails before a new token is stored.
            this.SaveSAccessTokenForClientID(clientID);

            await UpdateSAcessTokenByAuthCode(clientID, guid, ct);
        }

        
        /// <summary>
        /// Calls the refresh API. When rsp.stat is "ok" it updates the existing TokenInfo in place
        /// (access token, refresh token and both absolute expiry times) and saves the client's
        /// file. Any other stat returns false and leaves the cache unchanged.
        /// </summary>
        private async Task<bool> UpdateSAcessTokenByRefreshToken(string clientID, string guid, string savedRefreshToken, string authServerUrl, CancellationToken ct)
        {
            string result = await GetSAccessTokenAsyncByRefreshToken(clientID, savedRefreshToken, authServerUrl, ct);
            if(FSSystemProperty.IsDevelopMode)
                FSLogger.InfoC("[DevMode] SAccessToken result : %s1", OVERRIDE_USECASEID_API_NOT_EXIST, OVERRIDE_USECASEID_API_NOT_EXIST, OVERRIDE_USECASEID_API_NOT_EXIST, OVERRIDE_USECASEID_API_NOT_EXIST, OVERRIDE_USECASEID_API_NOT_EXIST, result);

            using (JsonMap jm = new JsonMap())
            {
                jm.Parse(result);

                // Only the exact value "ok" counts as success.
                string stat = jm.GetValueStr(jm.GetNode("rsp.stat"));
                if (string.Equals(stat, "ok"))
                {
                    long currentUTC = FSLogger.CurrentUTCLong();

                    string accessToken = jm.GetValueStr(jm.GetNode("rsp.result.access_token"));
                    string expiresIn = jm.GetValueStr(jm.GetNode("rsp.result.access_token_expires_in"));
                    string refreshToken = jm.GetValueStr(jm.GetNode("rsp.result.refresh_token"));
                    string refreshTokenExpiresIn = jm.GetValueStr(jm.GetNode("rsp.result.refresh_token_expires_in"));
                    lock (tokenlock)
                    {
                        tokenCache[clientID][guid].SAccessToken = accessToken;
                        // Expiry is stored as an absolute time: the current clock plus the
                        // lifetime in the response, e.g. 1000 + "3600" = 4600. NumberStyles.Any
                        // with the invariant culture also accepts forms such as "3,600".
                        tokenCache[clientID][guid].ExpiredTime = currentUTC + long.Parse(expiresIn, NumberStyles.Any, CultureInfo.InvariantCulture);
                        tokenCache[clientID][guid].RefreshToken = refreshToken;
                        tokenCache[clientID][guid].RefreshTokenExpiredTime = currentUTC + long.Parse(refreshTokenExpiresIn, NumberStyles.Any, CultureInfo.InvariantCulture);
                    }
                    this.SaveSAccessTokenForClientID(clientID);

                    return true;
                }
                else
                {
                    FSLogger.ErrorC("Failed to get SAccessToken by refresh token", OVERRIDE_USECASEID_API_NOT_EXIST);
                    if(FSSystemProperty.IsDevelopMode)
                        FSLogger.ErrorC("[DevMode] %s1", OVERRIDE_USECASEID_API_NOT_EXIST, OVERRIDE_USECASEID_API_NOT_EXIST, OVERRIDE_USECASEID_API_NOT_EXIST, OVERRIDE_USECASEID_API_NOT_EXIST, OVERRIDE_USECASEID_API_NOT_EXIST, result);

                    return false;
                }
            }
        }

        
        /// <summary>
        /// Gets an auth code, code_verifier and server domains from SsoUtil, exchanges them for
        /// tokens, and on "ok" stores a new TokenInfo for clientID and guid and saves the file. On
        /// any other stat nothing is stored, so GetSAccessToken later throws "failed to get sat".
        /// </summary>
        private async Task UpdateSAcessTokenByAuthCode(string clientID, string guid, CancellationToken ct)
        {
            string json = await SsoUtil.GetAuthCodeAsync(clientID, ct).ConfigureAwait(false);

            using (JsonMap jm = new JsonMap())
            {
                jm.Parse(json);

                string code = jm.GetValueStr(jm.GetNode("code"));
                // ssp_api_domain is stored as SApiUrl. ssp_domain is both the auth_server_url sent
                // now and the AuthServerUrl that later refreshes need.
                string apiDomain = jm.GetValueStr(jm.GetNode("ssp_api_domain"));
                string sspDomain = jm.GetValueStr(jm.GetNode("ssp_domain"));
                string code_verifyer = jm.GetValueStr(jm.GetNode("code_verifier"));

                if (FSSystemProperty.IsDevelopMode)
                    FSLogger.DebugC("[DevMode] %s1", OVERRIDE_USECASEID_API_NOT_EXIST, OVERRIDE_USECASEID_API_NOT_EXIST, OVERRIDE_USECASEID_API_NOT_EXIST, OVERRIDE_USECASEID_API_NOT_EXIST, OVERRIDE_USECASEID_API_NOT_EXIST, JsonMap.Serialize(json));

                ct.ThrowIfCancellationRequested();
                string result = await GetSAccessTokenAsync(code, code_verifyer, sspDomain, clientID, ct);
                if (FSSystemProperty.IsDevelopMode)
                    FSLogger.InfoC("[DevMode] SAccessToken result : %s1", OVERRIDE_USECASEID_API_NOT_EXIST, OVERRIDE_USECASEID_API_NOT_EXIST, OVERRIDE_USECASEID_API_NOT_EXIST, OVERRIDE_USECASEID_API_NOT_EXIST, OVERRIDE_USECASEID_API_NOT_EXIST, result);

                // The same JsonMap is reused for the token response; the auth-code fields were
                // already copied into locals above.
                jm.Parse(result);

                string stat = jm.GetValueStr(jm.GetNode("rsp.stat"));
                if (string.Equals(stat, "ok"))
                {
                    long currentUTC = FSLogger.CurrentUTCLong();

                    string accessToken = jm.GetValueStr(jm.GetNode("rsp.result.access_token"));
                    string expiresIn = jm.GetValueStr(jm.GetNode("rsp.result.access_token_expires_in"));
                    string refreshToken = jm.GetValueStr(jm.GetNode("rsp.result.refresh_token"));
                    string refreshTokenExpiresIn = jm.GetValueStr(jm.GetNode("rsp.result.refresh_token_expires_in"));

                    TokenInfo token = new TokenInfo();
                    token.SAccessToken = accessToken;
                    token.SClientID = clientID;
                    token.SApiUrl = apiDomain;
                    token.ExpiredTime = currentUTC + long.Parse(expiresIn, NumberStyles.Any, CultureInfo.InvariantCulture);
                    token.RefreshToken = refreshToken;
                    token.RefreshTokenExpiredTime = currentUTC + long.Parse(refreshTokenExpiresIn, NumberStyles.Any, CultureInfo.InvariantCulture);
                    token.AuthServerUrl = sspDomain;

                    lock (tokenlock)
                    {
                        if (!tokenCache.ContainsKey(clientID))
                        {
                            tokenCache.Add(clientID, new Dictionary<string, TokenInfo>());
                        }
                        // Add throws if the guid is already present; UpdateSAccessTokenAsync
                        // removes it beforehand, and an exception here would end in Update's
                        // catch.
                        tokenCache[clientID].Add(guid, token);
                    }
                    this.SaveSAccessTokenForClientID(clientID);
                }
                else
                {
                    FSLogger.ErrorC("Failed to get SAccessToken", OVERRIDE_USECASEID_API_NOT_EXIST);
                    if (FSSystemProperty.IsDevelopMode)
                        FSLogger.ErrorC("[DevMode] %s1", OVERRIDE_USECASEID_API_NOT_EXIST, OVERRIDE_USECASEID_API_NOT_EXIST, OVERRIDE_USECASEID_API_NOT_EXIST, OVERRIDE_USECASEID_API_NOT_EXIST, OVERRIDE_USECASEID_API_NOT_EXIST, result);
                }
            }
        }

        /// <summary>
        /// POSTs the auth code, client id and code verifier as a form-urlencoded body to the
        /// access-token API path and returns the raw response text; the caller checks rsp.stat.
        /// </summary>
        private async Task<string> GetSAccessTokenAsync(string authCode, string codeVerifyer, string authServerUrl, string clientID, CancellationToken ct)
        {
            ct.ThrowIfCancellationRequested();
            RequestDataPackage inputData = new RequestDataPackage();
            inputData.API = "/auth/openapi/v1/oauth2/accesstoken";
            inputData.Body = $"code={authCode}&client_id={clientID}&code_verifier={codeVerifyer}&auth_server_url={authServerUrl}";
            SetHeader(ref inputData);

            HttpRequest httpRequest = new HttpRequest();
            return await httpRequest.RequestData(inputData, RequestMethodType.POST).ConfigureAwait(false);
        }

        /// <summary>
        /// Same request shape as GetSAccessTokenAsync but for the refresh path: it sends
        /// refresh_token instead of code and code_verifier.
        /// </summary>
        private async Task<string> GetSAccessTokenAsyncByRefreshToken(string clientID, string refreshToken, string authServerUrl, CancellationToken ct)
        {
            ct.ThrowIfCancellationRequested();
            RequestDataPackage inputData = new RequestDataPackage();
            inputData.API = "/auth/openapi/v1/oauth2/refreshtoken";
            inputData.Body = $"refresh_token={refreshToken}&client_id={clientID}&auth_server_url={authServerUrl}";
            SetHeader(ref inputData);

            HttpRequest httpRequest = new HttpRequest();
            return await httpRequest.RequestData(inputData, RequestMethodType.POST).ConfigureAwait(false);
        }

        /// <summary>
        /// Returns null when there is no current application, no package is found, or the lookup
        /// throws; the Package-Version header entry then holds null.
        /// </summary>
        private static string GetPackageVersion()
        {
            try
            {
                string packageId = Tizen.Applications.Application.Current?.ApplicationInfo.PackageId;
                return packageId == null ? null : Tizen.Applications.PackageManager.GetPackage(packageId)?.Version;
            }
            catch (Exception e)
            {
                FSLogger.Error(e);
                return null;
            }
        }

        /// <summary>
        /// Replaces any existing headers with app and device identity headers plus the form content
        /// type. Because the parameter is passed by ref, the caller's variable sees the change.
        /// </summary>
        private void SetHeader(ref RequestDataPackage inputData)
        {
            string modelId = "";
            FSConfigAdapter.GetInstance().GetConfigStr(FSConfigAdapter.StrKey.ModelId, out modelId);

            inputData.Header = new SortedDictionary<string, string>
            {
                ["Package-Name"] = Tizen.Applications.Application.Current?.ApplicationInfo.ApplicationId,
                ["Package-Version"] = GetPackageVersion(),
                ["Client-OS-Version"] = Tizen.TV.System.Config.system_info.GetString(Tizen.TV.System.Config.SystemInfoKeye.TizenVersion),
                ["Client-Model"] = modelId,
                ["Content-Type"] = "application/x-www-form-urlencoded",
            };

            // Header values are logged only in develop mode.
            if (FSSystemProperty.IsDevelopMode)
            {
                foreach (var kv in inputData.Header)
                {
                    FSLogger.DebugC("[DevMode] %s1 : %s2", OVERRIDE_USECASEID_API_NOT_EXIST, OVERRIDE_USECASEID_API_NOT_EXIST, OVERRIDE_USECASEID_API_NOT_EXIST, OVERRIDE_USECASEID_API_NOT_EXIST, OVERRIDE_USECASEID_API_NOT_EXIST, kv.Key, kv.Value);
                }
            }
        }

        /// <summary>
        /// Removes all clients from memory and deletes every current-format cache file in the
        /// directory; old-format files are left alone. Failures are logged, not thrown, and can
        /// leave some files in place.
        /// </summary>
        private void ClearSAccessToken()
        {
            FSLogger.DebugC("ClearSAccessToken", OVERRIDE_USECASEID_API_NOT_EXIST);
            try
            {
                lock (this.tokenlock)
                {
                    tokenCache.Clear();
                }
                string[] files = Directory.GetFiles(this.directoryPath, FILE_NAME + "*");
                if (files.Length > 0)
                {
                    foreach(string file in files)
                    {
                        FSLogger.DebugC("Delete %s1", OVERRIDE_USECASEID_API_NOT_EXIST, OVERRIDE_USECASEID_API_NOT_EXIST, OVERRIDE_USECASEID_API_NOT_EXIST, OVERRIDE_USECASEID_API_NOT_EXIST, OVERRIDE_USECASEID_API_NOT_EXIST, file);
                        File.Delete(file);
                    }
                }
            }
            catch (Exception e)
            {
                FSLogger.ErrorC("failed to clear token info : %s1", OVERRIDE_USECASEID_API_NOT_EXIST, OVERRIDE_USECASEID_API_NOT_EXIST, OVERRIDE_USECASEID_API_NOT_EXIST, OVERRIDE_USECASEID_API_NOT_EXIST, OVERRIDE_USECASEID_API_NOT_EXIST, e.Message);
            }
        }

        /// <summary>
        /// Removes one account guid from every client. If anything was removed, it rewrites all
        /// client files through SaveTokenCache.
        /// </summary>
        private void RemoveSAccessTokenByGuid(string guid)
        {
            FSLogger.DebugC("RemoveSAccessTokenByGuid guid:%s1", OVERRIDE_USECASEID_API_NOT_EXIST, OVERRIDE_USECASEID_API_NOT_EXIST, OVERRIDE_USECASEID_API_NOT_EXIST, OVERRIDE_USECASEID_API_NOT_EXIST, OVERRIDE_USECASEID_API_NOT_EXIST, guid);
            try
            {
                bool changed = false;
                lock (this.tokenlock)
                {
                    foreach(var cache in tokenCache)
                    {
                        if (cache.Value.ContainsKey(guid))
                        {
                            changed |= cache.Value.Remove(guid);
                        }
                    }
                }
                if (changed)
                {
                    this.SaveTokenCache();
                }
            }
            catch(Exception e)
            {
                FSLogger.ErrorC("failed to remove token info : %s1", OVERRIDE_USECASEID_API_NOT_EXIST, OVERRIDE_USECASEID_API_NOT_EXIST, OVERRIDE_USECASEID_API_NOT_EXIST, OVERRIDE_USECASEID_API_NOT_EXIST, OVERRIDE_USECASEID_API_NOT_EXIST, e.Message);
            }
        }

        /// <summary>
        /// Removes one client's guid entry and rewrites only that client's file. Returns true only
        /// when an entry existed. For an unknown clientID the indexer throws KeyNotFoundException,
        /// which is logged and yields false.
        /// </summary>
        private bool RemoveSAccessToken(string clientID, string guid)
        {
            FSLogger.DebugC("RemoveSAccessToken clientId:%s1, guid:%s2", OVERRIDE_USECASEID_API_NOT_EXIST, OVERRIDE_USECASEID_API_NOT_EXIST, OVERRIDE_USECASEID_API_NOT_EXIST, OVERRIDE_USECASEID_API_NOT_EXIST, OVERRIDE_USECASEID_API_NOT_EXIST, clientID, guid);
            try
            {
                bool changed = false;
                lock (this.tokenlock)
                {
                    changed = tokenCache[clientID].Remove(guid);
                }
                if (changed)
                {
                    this.SaveSAccessTokenForClientID(clientID);
                    return true;
                }
            }
            catch (Exception e)
            {
                FSLogger.ErrorC("failed to remove token info : %s1", OVERRIDE_USECASEID_API_NOT_EXIST, OVERRIDE_USECASEID_API_NOT_EXIST, OVERRIDE_USECASEID_API_NOT_EXIST, OVERRIDE_USECASEID_API_NOT_EXIST, OVERRIDE_USECASEID_API_NOT_EXIST, e.Message);
            }
            return false;
        }

        
        /// <summary>
        /// Replaces the whole in-memory map for clientID with the file's content, all guids at
        /// once. A missing file leads to the old-format migration. A file that fails to parse is
        /// deleted. Any other error clears the whole in-memory cache, and that includes
        /// DirectoryNotFoundException, which is not a FileNotFoundException. A file holding JSON
        /// null leaves memory untouched.
        /// </summary>
        private void LoadSAccessToken(string clientID, string guid)
        {
            
            string path = TokenCachePath(clientID);
            try
            {
                FSLogger.DebugC("LoadSAccessToken: %s1", OVERRIDE_USECASEID_API_NOT_EXIST, OVERRIDE_USECASEID_API_NOT_EXIST, OVERRIDE_USECASEID_API_NOT_EXIST, OVERRIDE_USECASEID_API_NOT_EXIST, OVERRIDE_USECASEID_API_NOT_EXIST, path);
                Dictionary<string, TokenInfo> token = new Dictionary<string, TokenInfo>();
                using (var fileStream = File.Open(path, FileMode.Open))
                {
                    using (var reader = new StreamReader(fileStream))
                    {
                        // The file holds one JSON object keyed by guid.
                        token = JsonMap.Deserialize<Dictionary<string, TokenInfo>>(reader.ReadToEnd());
                        if (token != null)
                        {
                            lock (tokenlock)
                            {
                                if (tokenCache.ContainsKey(clientID))
                                {
                                    tokenCache.Remove(clientID);
                                }
                                tokenCache.Add(clientID, token);
                            }
                        }
                    }
                }
            }
            catch (FileNotFoundException e)
            {
                FSLogger.ErrorC("FileNotFoundException: %s1", OVERRIDE_USECASEID_API_NOT_EXIST, OVERRIDE_USECASEID_API_NOT_EXIST, OVERRIDE_USECASEID_API_NOT_EXIST, OVERRIDE_USECASEID_API_NOT_EXIST, OVERRIDE_USECASEID_API_NOT_EXIST, e.Message);
                LoadSAccessTokenOld();
            }
            catch (JsonException e)
            {
                FSLogger.ErrorC("JsonException: %s1", OVERRIDE_USECASEID_API_NOT_EXIST, OVERRIDE_USECASEID_API_NOT_EXIST, OVERRIDE_USECASEID_API_NOT_EXIST, OVERRIDE_USECASEID_API_NOT_EXIST, OVERRIDE_USECASEID_API_NOT_EXIST, e.Message);
                File.Delete(path);
            }
            catch (Exception e)
            {
                FSLogger.ErrorC("failed to load token info : %s1", OVERRIDE_USECASEID_API_NOT_EXIST, OVERRIDE_USECASEID_API_NOT_EXIST, OVERRIDE_USECASEID_API_NOT_EXIST, OVERRIDE_USECASEID_API_NOT_EXIST, OVERRIDE_USECASEID_API_NOT_EXIST, e.Message);
                // Clears every client, not only this one, so later Updates reload them from their
                // files.
                tokenCache.Clear();
            }
        }

        
        /// <summary>
        /// Migrates old files, each mapping clientID → TokenInfo for one guid, into the clientID →
        /// guid layout. New clients and guids are added, and an existing token is replaced only if
        /// the old one expires later. The cache is saved if anything changed, then all old files
        /// are deleted. A JSON error also deletes them; other errors keep them.
        /// </summary>
        private void LoadSAccessTokenOld()
        {
            string[] files = null;
            try
            {
                FSLogger.DebugC("LoadSAccessTokenOld", OVERRIDE_USECASEID_API_NOT_EXIST);
                files = Directory.GetFiles(this.directoryPath, OLD_FILE_NAME + "*");
                if (files.Length == 0)
                {
                    return;
                }

                var cache = new Dictionary<string, Dictionary<string, TokenInfo>>();
                foreach (string file in files)
                {
                    FSLogger.DebugC("Load %s1", OVERRIDE_USECASEID_API_NOT_EXIST, OVERRIDE_USECASEID_API_NOT_EXIST, OVERRIDE_USECASEID_API_NOT_EXIST, OVERRIDE_USECASEID_API_NOT_EXIST, OVERRIDE_USECASEID_API_NOT_EXIST, file);

                    FileInfo fileInfo = new FileInfo(file);
                    // Takes the guid from the file name: ".TokenCache.abc" splits into
                    // ["TokenCache", "abc"], and the first part other than "TokenCache" is "abc".
                    // For ".TokenCache.a.b" only "a" is kept.
                    string filename = fileInfo.Name.Split('.', StringSplitOptions.RemoveEmptyEntries).Where(value => value != "TokenCache").FirstOrDefault();
                    Dictionary<string, TokenInfo> tokenInfo = new Dictionary<string, TokenInfo>();
                    using (var fileStream = File.Open(file, FileMode.Open))
                    {
                        using (var reader = new StreamReader(fileStream))
                        {
                            tokenInfo = JsonMap.Deserialize<Dictionary<string, TokenInfo>>(reader.ReadToEnd());
                        }
                    }

                    if (tokenInfo != null)
                    {
                        foreach (var item in tokenInfo)
                        {
                            if (!cache.ContainsKey(item.Key))
                            {
                                cache.Add(item.Key, new Dictionary<string, TokenInfo>());
                            }

                            // Inverts the old layout: the file's clientID keys become outer keys
                            // and the file's guid becomes the inner key.
                            cache[item.Key].Add(filename, item.Value);
                        }
                    }
                }

                // 기존 파일 처리
                bool changed = false;
                lock (this.tokenlock)
                {
                    foreach (var oldItem in cache)
                    {
                        string cid = oldItem.Key;

                        // add new clientID
                        if (!tokenCache.ContainsKey(cid))
                        {
                            changed = true;
                            tokenCache.Add(cid, new Dictionary<string, TokenInfo>());
                        }

                        foreach (var token in oldItem.Value)
                        {
                            string guid = token.Key;
                            if (!tokenCache[oldItem.Key].ContainsKey(guid))
                            {
                                // add new token
                                changed = true;
                                tokenCache[oldItem.Key].Add(guid, token.Value);
                            }
                            else
                            {
                                // Example: old ExpiredTime 5000 against cached 4600 means the old
                                // token wins; equal or earlier keeps the cached one.
                                if (token.Value.ExpiredTime > tokenCache[cid][guid].ExpiredTime)
                                {
                                    // update token
                                    changed = true;
                                    tokenCache[cid].Remove(guid);
                                    tokenCache[cid].Add(guid, token.Value);
                                }
                            }
                        }
                    }
                }
                if (changed)
                {
                    // SaveTokenCache catches its own errors, so the old files below are deleted
                    // even when saving failed.
                    SaveTokenCache();
                }

                // 기존 파일 제거
                foreach (string file in files)
                {
                    File.Delete(file);
                }
            }
            catch (FileNotFoundException e)
            {
                FSLogger.ErrorC("FileNotFoundException: %s1", OVERRIDE_USECASEID_API_NOT_EXIST, OVERRIDE_USECASEID_API_NOT_EXIST, OVERRIDE_USECASEID_API_NOT_EXIST, OVERRIDE_USECASEID_API_NOT_EXIST, OVERRIDE_USECASEID_API_NOT_EXIST, e.Message);
            }
            catch (JsonException e)
            {
                FSLogger.ErrorC("JsonException: %s1", OVERRIDE_USECASEID_API_NOT_EXIST, OVERRIDE_USECASEID_API_NOT_EXIST, OVERRIDE_USECASEID_API_NOT_EXIST, OVERRIDE_USECASEID_API_NOT_EXIST, OVERRIDE_USECASEID_API_NOT_EXIST, e.Message);

                if (files != null && files.Length > 0)
                {
                    foreach (string file in files)
                    {
                        File.Delete(file);
                    }
                }
            }
            catch (Exception e)
            {
                FSLogger.ErrorC("failed to load token info : %s1", OVERRIDE_USECASEID_API_NOT_EXIST, OVERRIDE_USECASEID_API_NOT_EXIST, OVERRIDE_USECASEID_API_NOT_EXIST, OVERRIDE_USECASEID_API_NOT_EXIST, OVERRIDE_USECASEID_API_NOT_EXIST, e.Message);
            }
        }

        /// <summary>
        /// Writes every client's map to its own file, serializing under tokenlock and writing
        /// outside it. With no clients at all it calls ClearSAccessToken instead. Any failure also
        /// calls it, which empties the memory cache and deletes the cache files.
        /// </summary>
        private void SaveTokenCache()
        {
            try
            {
                FSLogger.DebugC("SaveTokenCache", OVERRIDE_USECASEID_API_NOT_EXIST);

                Dictionary<string, string> json = new Dictionary<string, string>();
                lock (tokenlock)
                {
                    // Save for per clientID
                    foreach (var item in tokenCache)
                    {
                        json.Add(item.Key, JsonMap.Serialize(item.Value));
                    }
                }

                if (json.Count > 0)
                {
                    foreach (var item in json)
                    {
                        // FileMode.Create truncates an existing file, so each file holds only the
                        // latest snapshot.
                        using (var fileStream = File.Open(TokenCachePath(item.Key), FileMode.Create))
                        {
                            using (var writer = new StreamWriter(fileStream))
                            {
                                writer.WriteLine(item.Value);
                            }
                        }

                    }
                }
                else
                {
                    FSLogger.ErrorC("tokenInfo cache is null", OVERRIDE_USECASEID_API_NOT_EXIST);
                    this.ClearSAccessToken();
                }
            }
            catch (Exception e)
            {
                FSLogger.ErrorC("failed to save sac : %s1", OVERRIDE_USECASEID_API_NOT_EXIST, OVERRIDE_USECASEID_API_NOT_EXIST, OVERRIDE_USECASEID_API_NOT_EXIST, OVERRIDE_USECASEID_API_NOT_EXIST, OVERRIDE_USECASEID_API_NOT_EXIST, e.Message);

                this.ClearSAccessToken();
            }
        }

        /// <summary>
        /// Writes one client's map to its file. If the client is no longer in memory, or the write
        /// fails, the file is deleted, so a later load can't bring the old entries back.
        /// </summary>
        private void SaveSAccessTokenForClientID(string clientID)
        {
            var path = TokenCachePath(clientID);
            try
            {
                FSLogger.DebugC("SaveSAccessTokenForClientID. %s1", OVERRIDE_USECASEID_API_NOT_EXIST, OVERRIDE_USECASEID_API_NOT_EXIST, OVERRIDE_USECASEID_API_NOT_EXIST, OVERRIDE_USECASEID_API_NOT_EXIST, OVERRIDE_USECASEID_API_NOT_EXIST, clientID);

                string json = null;
                lock (tokenlock)
                {
                    if (tokenCache.ContainsKey(clientID))
                    {
                        json= JsonMap.Serialize(tokenCache[clientID]);
                    }
                }

                if (json != null)
                {
                    using (var fileStream = File.Open(path, FileMode.Create))
                    {
                        using (var writer = new StreamWriter(fileStream))
                        {
                            writer.WriteLine(json);
                        }
                    }
                }
                else
                {
                    FSLogger.ErrorC("tokenInfo cache is null", OVERRIDE_USECASEID_API_NOT_EXIST);
                    File.Delete(path);
                }
            }
            catch (Exception e)
            {
                FSLogger.ErrorC("failed to save sac : %s1", OVERRIDE_USECASEID_API_NOT_EXIST, OVERRIDE_USECASEID_API_NOT_EXIST, OVERRIDE_USECASEID_API_NOT_EXIST, OVERRIDE_USECASEID_API_NOT_EXIST, OVERRIDE_USECASEID_API_NOT_EXIST, e.Message);
                File.Delete(path);
            }
        }

        /// <summary>
        /// Cached token record, serialized to the cache files through JsonMap. ExpiredTime and
        /// RefreshTokenExpiredTime are absolute values on the FSLogger.CurrentUTCLong clock. Reset
        /// is set by the Reset methods and makes Update renew the token.
        /// </summary>
        internal class TokenInfo
        {
            public string SAccessToken { get; set; }
            public string SClientID { get; set; }
            public string SApiUrl { get; set; }
            public long ExpiredTime { get; set; }
            public string RefreshToken { get; set; }
            public long RefreshTokenExpiredTime { get; set; }
            
            /// <summary>
            /// The ssp_domain from the auth-code response; without it UpdateSAccessTokenAsync skips
            /// the refresh-token path.
            /// </summary>
            public string AuthServerUrl { get; set; }
            public bool Reset { get; set; } = false;
        }

        /// <summary>
        /// Thrown by GetSAccessToken on timeout or when no token is available after the update.
        /// </summary>
        internal class SATException : Exception
        {
            public SATException() { }
            public SATException(string message) : base(message) { }
            public SATException(string message, Exception inner) : base(message, inner) { }
        }

    }
}
