using Microsoft.AppCenter.Analytics;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Control;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using M = Model.UsersAndInstitutions;
using System.Text;
using System.Threading.Tasks;
using Microsoft.Identity.Client;
using static Microsoft.FSharp.Core.ExtraTopLevelOperators;
using Microsoft.AppCenter.Crashes;
using NameParser;
using Gjallarhorn;
using System.Runtime.InteropServices;
using ServerComm;
using GraphRendering;

namespace Authentication {
    [Serializable]
    public partial class AzureAuthenticationService : IAuthenticationService {
        internal FSharpFunc<IPublicClientApplication, Task> platformAuthAction;
        internal object parentActivityOrWindow;
        internal PlatformType.OS deviceOS;
        internal string appId;
        internal string[] scopes;

        /// <summary>
        /// Silent acquisition is tried first. An MsalUiRequiredException means no usable cached
        /// account, so the interactive flow runs. Any other exception reaches the outer catch and
        /// becomes OtherError.
        /// </summary>
        async Task<FSharpResult<AuthenticationResult, LoginError>> IAuthenticationService.Authenticate(M.AuthenticationProvider provider, bool useEmbeddedWebView) {

            async Task<FSharpResult<AuthenticationResult, LoginError>> authenticateAux() {
                var pca = await getPca(provider, PolicyType.UserFlow);
                try {
                    await pca.CcaSafeAcquireTokenSilentAsync(scopes);
                    return FSharpResult<AuthenticationResult, LoginError>.NewOk(AuthenticationResult.AlreadyAuthenticated);
                }
                catch (MsalUiRequiredException) {
                    return await normalFlow();
                }
            }

            async Task<FSharpResult<AuthenticationResult, LoginError>> normalFlow() { //no previous authentication result
                var pca = await getPca(provider, PolicyType.UserFlow);
                var ar = await pca.CcaAcquireTokenAsync(scopes, useEmbeddedWebView, parentActivityOrWindow, platformAuthAction);
                if (ar.IsOk)
                    return FSharpResult<AuthenticationResult, LoginError>.NewOk(ar.ResultValue);

                // Any failed interactive sign-in, not only a password-reset request, opens the
                // reset flow. A successful reset recurses into normalFlow, so the user can be led
                // through sign-in and reset repeatedly with no limit other than their own choices.
                var resetResult = await localAccountPasswordReset();
                if (resetResult.IsPasswordResetSuccess)
                    return await normalFlow();
                return FSharpResult<AuthenticationResult, LoginError>.NewError(resetResult);
            }

            try {
                return await authenticateAux();
            }
            catch (Exception ex) {
                Log.Error($"Error on login authentifcation of CcaAcquire. Error:{ex}");
                return FSharpResult<AuthenticationResult, LoginError>.NewError(LoginError.OtherError);
            }
        }

        Task<LoginError> IAuthenticationService.PasswordReset() {
            var self = this;
            return self.localAccountPasswordReset();
        }

        async Task<FSharpResult<RefreshAccessTokenResult, string>> IAuthenticationService.RefreshAccessToken(M.B2CData b2cd) {
            return await new AuthenticationService(Configuration.B2CConfig)
                    .RefreshTokenIfAccessTokenExpired(b2cd.RefreshInfo)
                    .ContinueWith(t => {
                        try {
                            if (t.Status == TaskStatus.RanToCompletion)
                                return FSharpResult<RefreshAccessTokenResult, string>.NewOk(t.Result);
                            else
                                return FSharpResult<RefreshAccessTokenResult, string>.NewError("Unreachable error code4");
                        }
                        catch (Exception ex) {
                            Log.Error($"Error while trying to refresh access token. Error:{ex}");
                            return FSharpResult<RefreshAccessTokenResult, string>.NewError("Unreachable error code6");
                        }

                    });
        }


        async Task IAuthenticationService.LogoutAsync(M.B2CData b2cData) {
            const string failureFallback = "idp";

            Func<IPublicClientApplication, Task> removeAccounts = async (pca) => //Remove the accounts from cache of PCA
            {
                var accounts = (await pca.GetAccountsAsync());
                if (accounts != null) //account can be null when logging out in Android (seems like its already been removed?)
                    foreach (var acct in accounts)
                        await pca.RemoveAsync(acct).ContinueWithOnAnyThread(t => { /* do nothing */ }); //Shouldn't need to use ContextInsensitive version since not used with WebView and UI....but being safe.
            };

            // For local-account login info, the provider is derived from the local account.
            // Otherwise the provider recorded on the B2C info is used.
            var chosenProvider = b2cData.LoginInfo.Match((M.LocalAccountAndTokens lAndT) => M.authProviderFromAccountA(lAndT.LocalAccount), b2c => b2c.Account);

            // Local accounts clear their own PCA cache. Every other provider clears the cache of
            // the fallback provider's PCA.
            if (chosenProvider == M.AuthenticationProvider.LocalAccount)
                await removeAccounts(await getPca(chosenProvider, PolicyType.UserFlow));
            else
                await removeAccounts(await getPca(PlatformConfig.Instance.FailureEmergencyFallbackProvider, PolicyType.UserFlow));

            // A failed sign-out is only logged. The account cache has already been cleared by this
            // point, so logout still completes.
            try {
                // A local-account logout signs out against the fallback provider's name. An
                // Unknown provider uses the literal "idp".
                var logoutUri = (
                    (chosenProvider == M.AuthenticationProvider.LocalAccount) ?
                    Configuration.B2CConfig.LogoutUriString(M.authProviderAsString(PlatformConfig.Instance.FailureEmergencyFallbackProvider)) :
                    Configuration.B2CConfig.LogoutUriString(chosenProvider == M.AuthenticationProvider.Unknown ? failureFallback : M.authProviderAsString(chosenProvider)));

                var response = await (new AuthenticationService(Configuration.B2CConfig)).SignOut(b2cData.LoginInfo, logoutUri);

                Log.Info($"Successful OpenID Logout. Log Uri: {logoutUri}");
            }
            catch (Exception ex) {
                Log.Error($"Error Logging out via OpenId Connect. {ex}");
            }
        }


        internal async Task<IPublicClientApplication> getPca(M.AuthenticationProvider authProvider, PolicyType policyType) {
            var configForProvider = Configuration.B2CConfig.getPCAConfig(authProvider, policyType, Platform.Instance.PlatformLocalAccounts);

            var pcaOpt = await PublicClientWrapper.ValidateAndCreateApplication(configForProvider, withLogging: true, deviceOS: deviceOS, applicationId: appId);
            // A None result throws here. Inside Authenticate this surfaces as OtherError.
            return pcaOpt.Value;
        }

        /// <summary>
        /// Base64url to base64 with padding restored, e.g. a 10-character segment gets (4 - 10 % 4)
        /// % 4 = 2 '=' to reach 12, and a 12-character one gets (4 - 0) % 4 = 0. Input that is
        /// still not valid base64 makes FromBase64String throw FormatException.
        /// </summary>
        internal string base64UrlDecode(string s) {
            string s2 = s.Replace('-', '+').Replace('_', '/');
            string temp = s2.PadRight(s2.Length + (4 - s.Length % 4) % 4, '=');
            byte[] bytes = Convert.FromBase64String(temp);
            return Encoding.UTF8.GetString(bytes, 0, bytes.Length);
        }

        internal JObject getJObjFromToken(string token) {
            var self = this;
            // The claims are the second dot-separated segment of the JWT. A string with no '.'
            // throws IndexOutOfRangeException here.
            return JObject.Parse(self.base64UrlDecode(token.Split('.')[1]));
        }

        internal FSharpResult<Newtonsoft.Json.Linq.JToken, string> getUserId(string token) {
            var self = this;
            JObject obj = self.getJObjFromToken((token));

            // A missing "sub" claim gives a null JToken, which OfObj turns into None. An F# None
            // is null at runtime, hence the null check.
            var oId = Microsoft.FSharp.Core.OptionModule.OfObj(obj["sub"]);
            if (oId == null)
                return FSharpResult<JToken, string>.NewError("No user id found");
            return FSharpResult<JToken, string>.NewOk(oId.Value);
        }

        internal FSharpResult<M.UserInfo, string> getUserInfo(string idToken) {
            var self = this;

            //Get 'idp'
            JObject obj = self.getJObjFromToken((idToken));
            var unparsedAuthProvider = AuthFlowClosures.TryGetJsonProperty(obj, "idp");

            M.AuthenticationProvider parseAuthProvider(string s) {
                switch (s) {
                    case "live.com":
                        return M.AuthenticationProvider.Microsoft;
                    case "google.com":
                        return M.AuthenticationProvider.Google;
                    default:
                        // Prefix match, so any path under these hosts maps to the provider.
                        if (s.StartsWith("https://login.microsoftonline.com"))
                            return M.AuthenticationProvider.Self;
                        else if (s.StartsWith("https://appleid.apple.com"))
                            return M.AuthenticationProvider.Apple;
                        else {
                            Log.Error($"Could not parse auth provider: {s}");
                            return M.AuthenticationProvider.Unknown;
                        }
                }
            }

            var authProvider =
                unparsedAuthProvider.IsSome ?
                parseAuthProvider(unparsedAuthProvider.Value.ToString()) :
                M.AuthenticationProvider.Unknown;

            var parseNameAndProvider = M.getUserInfoParser(authProvider);

            var assignedName = AuthFlowClosures.TryGetJsonProperty(obj, "given_name");
            var assignedLast = AuthFlowClosures.TryGetJsonProperty(obj, "family_name");
            var assignedFullName = AuthFlowClosures.TryGetJsonProperty(obj, "name"); //Ah Full...hmm...guess we have to parse this

            FSharpResult<Tuple<string, string>, string> splitFullName(JToken full) {
                var splitName = new HumanName(full.ToString());
                // Apple sign-ins always get the fixed placeholder names, even when the full name
                // parses.
                if (splitName.IsUnparsable || authProvider == M.AuthenticationProvider.Apple)
                    return FSharpResult<Tuple<string, string>, string>.NewOk(new Tuple<string, string>("WelviLin", "User"));
                else
                    return FSharpResult<Tuple<string, string>, string>.NewOk(new Tuple<string, string>(splitName.First, splitName.Last));
            }

            FSharpResult<Tuple<string, string>, string> result;
            // Given and family names are used only when both are present. Otherwise the full
            // "name" claim is split, and with neither the result is an error.
            if (assignedName.IsSome && assignedLast.IsSome)
                result = FSharpResult<Tuple<string, string>, string>.NewOk(new Tuple<string, string>(assignedName.Value.ToString(), assignedLast.Value.ToString()));
            else if (assignedFullName.IsSome)
                result = splitFullName(assignedFullName.Value);
            else
                result = FSharpResult<Tuple<string, string>, string>.NewError("Could not find firstname and lastname");

            // parseNameAndProvider runs only on an Ok name pair. An error passes through
            // unchanged.
            var rootSync = Microsoft.FSharp.Core.ResultModule.Bind(parseNameAndProvider, result); //Use vanilla, because our results are not async
            if (rootSync.IsError) {
                // Only claim names are logged, not their values.
                var propertyNames = String.Join(";", obj.Properties().Select(p => p.Name).ToArray());
                Log.Error($"Failure to getUserInfo. Auth Provider: {authProvider} Error: {rootSync.ErrorValue} Properties: {propertyNames}");
            }

            return rootSync;
        }

        /// <summary>
        /// This opens the browser window to allow the user to change the password for a local account, but without
        /// their ever having to log in to the local account.
        /// 
        /// It simply changes the password.
        /// </summary>
        internal async Task<LoginError> localAccountPasswordReset() {
            var pca = await getPca(M.AuthenticationProvider.Self, PolicyType.ResetPassword);

            var b2c_reset_config = Configuration.B2CConfig.getPCAConfig(M.AuthenticationProvider.Self, PolicyType.ResetPassword, Platform.Instance.PlatformLocalAccounts);

            try {
                var acquireBuilder = pca.AcquireTokenInteractive(scopes)
                    .WithParentActivityOrWindow(parentActivityOrWindow)
                    .WithAuthority(b2c_reset_config.Authority, true);

                // The platform hook runs on the reset PCA before the interactive request executes,
                // as it does in the normal sign-in flow.
                await platformAuthAction.Invoke(pca);
                await acquireBuilder.ExecuteAsync();

                Log.Info($"Acquired token from PCA in Password Reset");

                //If we got past here, then everything ran smoothly
                return LoginError.PasswordResetSuccess;
            }
            catch (Exception e) {
                Log.Info($"Error encountered while Password Reset: {e.Message}. Exception Object: {e}");
                // An empty exception message is replaced by the fallback message, so parseMessage
                // always gets text to classify.
                var pwdReset =
                    string.IsNullOrEmpty(e.Message) ?
                    MakeAndroidMessageHandleINotPlayWellWithFSharp().Item1 :
                    e.Message;

                //Sometimes, for some reason, e.Message can be an empty string

                var reply = pwdReset.Apply(MessageModule.parseMessage).Match(
                    onAADB2CPasswordResetError: m => LoginError.NewPasswordResetNotHandledError(m),
                    onAADB2CPasswordResetForgotten: m => LoginError.UserSelectedCancel,
                    onNetFail: m => LoginError.NewPasswordResetNotHandledError("Networking error"),
                    onCancel: m => LoginError.UserSelectedCancel,
                    onB2CResetEmailInUse: m => LoginError.NewEmailAddressExists(m)
                    );
                return reply;

            }
        }

        //Remove accounts from PCA
        internal async Task<Microsoft.FSharp.Core.Unit> removeAccounts(IPublicClientApplication pca) {
            var accounts = (await pca.GetAccountsAsync());
            if (accounts != null) //account can be null when logging out in Android (seems like its already been removed?)
                foreach (var acct in accounts)
                    _ = pca.RemoveAsync(acct); //Do in background, don't await
            // F# unit is represented as null.
            return null;
        }
    }


    [Serializable]
    public partial class AuthenticationStore {
        internal Gjallarhorn.ISignal<bool> isAuthenticated;
        internal Gjallarhorn.ISignal<FSharpOption<M.AuthenticationProvider>> authProvider;
        internal IAuthenticationService authService;
        internal FSharpFunc<FSharpResult<M.B2CData, LoginError>, Microsoft.FSharp.Core.Unit> setB2CDataResult;
        internal Gjallarhorn.ISignal<FSharpResult<M.B2CData, LoginError>> b2cDataResult;
        internal FSharpEvent<Microsoft.FSharp.Core.Unit> loggedOut;

        /// <summary>
        /// This function is so that Elmish components can call asynchronously.
        /// </summary>
        public FSharpAsync<FSharpResult<Microsoft.FSharp.Core.Unit, LoginError>> Login(
            FSharpFunc<string, FSharpFunc<M.UserInfo, FSharpAsync<FSharpResult<Microsoft.FSharp.Core.Unit, LoginError>>>> createOrUpdateUser,
            M.AuthenticationProvider provider) {

            var self = this;
            // The embedded web view is used only when the provider is Unknown.
            bool useEmbeddedWebView = provider == M.AuthenticationProvider.Unknown;

            return self.login(createOrUpdateUser, provider, useEmbeddedWebView);

        }


        /// <summary>
        /// This function is so that Elmish components can call asynchronously.
        /// </summary>
        public FSharpAsync<FSharpResult<string, string>> ChangePassword() =>
            Queuer.queue(
                Microsoft.FSharp.Core.FSharpResult<string, string>.NewError("Another operation in progress."), "ChangePassword",
                DefaultAsyncBuilder.Delay(FuncConvert.FromFunc(() => maybeChangePassword())));

        public FSharpFunc<Microsoft.FSharp.Core.Unit, FSharpAsync<Microsoft.FSharp.Core.Unit>> Logout =>
            FuncConvert.FromFunc((Microsoft.FSharp.Core.Unit _) => logout());

        public Gjallarhorn.ISignal<bool> IsAuthenticated => isAuthenticated;
        public Gjallarhorn.ISignal<FSharpOption<M.AuthenticationProvider>> AuthProvider => authProvider;

        /// <summary>
        /// Delayed so the event and the store update happen only when the async is run, not when
        /// logout() is called.
        /// </summary>
        internal FSharpAsync<Microsoft.FSharp.Core.Unit> logout() => DefaultAsyncBuilder.Delay(FuncConvert.FromFunc(() => {
            var self = this;

            //Set A2O of B2C data to None. This then cascades through my signals, such that IsAuthenticated on the Elmish side is false, 
            //Which causes the relevant UI to load. - Can now update A2O B2C or just serialize to local DB.
            self.loggedOut.Trigger(null); //Resetting all of the signals gets done in Facade as it takes time

            self.setB2CDataResult.Invoke(FSharpResult<M.B2CData, LoginError>.NewError(LoginError.LoggedOut));
            return DefaultAsyncBuilder.Zero();
        }));


        /// <summary>
        /// Returns the access token, if any, and whether it is newly obtained. Runs through the
        /// queue, so it is serialized with login and password change.
        /// </summary>
        internal FSharpAsync<Tuple<FSharpOption<string>, bool>>
                tryRefreshReturningNewAccessToken() => Queuer.queue(new Tuple<FSharpOption<string>, bool>(null, false), "tryRefreshReturningNewAccessToken",
                DefaultAsyncBuilder.Delay(FuncConvert.FromFunc(() => {
                    var self = this;

                    async Task<Tuple<FSharpOption<string>, bool>> refresh(M.B2CData b2cd) {
                        var ar = await self.authService.RefreshAccessToken(b2cd);
                        if (ar.IsOk) {
                            var tupleOpt = ar.ResultValue.OptionOfResultTuple(); //Should only matter if it was refreshed or not.
                            if (tupleOpt != null) {
                                var tuple = tupleOpt.Value;
                                var wasRefreshedOrNewObtained = tuple.Item3;
                                if (wasRefreshedOrNewObtained) {
                                    var newAccessToken = tuple.Item1;

                                    //set the new access token --- maybe event this is too cascading
                                    var newLoginInfo =
                                        M.B2CLoginInfo.LoginInfoFromB2CWithEncryptSerialize(
                                            self.b2cDataResult.Value.ResultValue.LoginInfo,
                                            newAccessToken);
                                    var newB2CData =
                                        new M.B2CData(newLoginInfo, b2cd.Account);
                                    self.setB2CDataResult.Invoke(FSharpResult<M.B2CData, LoginError>.NewOk(newB2CData));
                                    return new Tuple<FSharpOption<string>, bool>(FSharpOption<string>.Some(newAccessToken), true);
                                } else {
                                    //The callers will know, that there access token we return is not new, the specific handlers that matter will handle the fact that it is a new access token
                                    return new Tuple<FSharpOption<string>, bool>(FSharpOption<string>.Some(self.b2cDataResult.Value.ResultValue.AccessToken), false);
                                }
                            } else {
                                Log.Warning("Refreshing b2c Data, but control path is Unreachable");
                                return new Tuple<FSharpOption<string>, bool>(FSharpOption<string>.None, false);
                            }
                        } else {
                            var e = ar.ErrorValue;
                            Log.Error($"Failed to refresh Access Token. Error: {e}");
                            //Set authenticationResult to error it'll eventually hit a Login call at some point in time that will get the new access token that way
                            self.setB2CDataResult.Invoke(FSharpResult<M.B2CData, LoginError>.NewError(LoginError.NewRefreshTokenFail(e)));
                            return new Tuple<FSharpOption<string>, bool>(FSharpOption<string>.None, false);
                        }
                    }

                    var current = self.b2cDataResult.Value;
                    // A stored error short-circuits with no call to the service. After a refresh
                    // failure, no further refresh is attempted until a login replaces the stored
                    // error.
                    if (current.IsError)
                        return FSharpAsync.AwaitTask(Task.FromResult(new Tuple<FSharpOption<string>, bool>(FSharpOption<string>.None, false)));
                    return FSharpAsync.AwaitTask(refresh(current.ResultValue));
                }))
        );

        internal FSharpAsync<FSharpResult<Microsoft.FSharp.Core.Unit, LoginError>> login(
            FSharpFunc<string, FSharpFunc<M.UserInfo, FSharpAsync<FSharpResult<Microsoft.FSharp.Core.Unit, LoginError>>>> createOrUpdateUser,
            M.AuthenticationProvider provider, bool useEmbeddedWebView)
            => Queuer.queue(FSharpResult<Microsoft.FSharp.Core.Unit, LoginError>.NewError(LoginError.NewAuthServiceError("Queue timeout")), "login",
                DefaultAsyncBuilder.Delay(FuncConvert.FromFunc(() => {
                    var self = this;

                    async Task<FSharpResult<M.B2CData, LoginError>> loginAuxAction() {
                        var fsResult = await self.authService.Authenticate(provider, useEmbeddedWebView);
                        if (fsResult.IsError)
                            return FSharpResult<M.B2CData, LoginError>.NewError(fsResult.ErrorValue);

                        //set shared accessResult var
                        try {
                            // Any exception while obtaining B2C data becomes an AuthServiceError.
                            // The result is stored even when it is an error.
                            var result = await FSharpAsync.StartAsTask(M.B2CData.obtainNewOrCachedB2CData(M.B2CData.newOrCached(fsResult.ResultValue)), null, null);
                            self.setB2CDataResult.Invoke(result);
                            return result;
                        }
                        catch (Exception) {
                            Log.Error($"Unreachable code (loginAuxAction). Provider = {provider}");
                            return FSharpResult<M.B2CData, LoginError>.NewError(LoginError.NewAuthServiceError("Unrechable error2"));
                        }
                    }

                    async Task<FSharpResult<Microsoft.FSharp.Core.Unit, LoginError>> loginProcedure() {
                        var b2cdResult = await loginAuxAction();
                        try {
                            await self.b2cDataResult.WaitUntil(b2cDResult1 => !self.b2cDataResult.Value.IsOk, 60000, LoginError.ServerResponseTimeout);
                            if (b2cdResult.IsOk) {
                                var tokenStrings = M.B2CData.getB2CTokenStrings(b2cdResult.ResultValue);
                                var createOrUpdate =
                                    createOrUpdateUser
                                        .Invoke(M.parseJwtToken(tokenStrings.Item1, tokenStrings.Item2))
                                        .Invoke(self.b2cDataResult.Value.ResultValue.Account);
                                return await FSharpAsync.StartAsTask(createOrUpdate, null, null);
                            }
                            else {
                                var err = b2cdResult.ErrorValue;
                                Log.Error($"LoginError in runLoginProcedureReturnsResult: {err}");
                                return FSharpResult<Microsoft.FSharp.Core.Unit, LoginError>.NewError(err);
                            }
                        }
                        catch (Exception ex) {
                            // Any exception here, including the wait's timeout, becomes an
                            // AuthServiceError carrying the full exception text.
                            return FSharpResult<Microsoft.FSharp.Core.Unit, LoginError>.NewError(LoginError.NewAuthServiceError(ex.ToString()));
                        }
                    }

                    return FSharpAsync.AwaitTask(loginProcedure());
                })));
    }
}
