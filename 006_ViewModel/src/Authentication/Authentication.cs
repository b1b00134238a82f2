/*
 * Wraps an MSAL-based sign-in service and a store of authentication state for the app's view
 * models. AzureAuthenticationService implements IAuthenticationService by building an object from
 * GraphRendering.AuthFlowClosures around itself and running it with TaskBuilder.run. Each of those
 * objects receives the service instance, which gives it the internal fields and helpers. The
 * helpers decode the payload segment of a JWT into a JObject and read claims such as sub, idp and
 * the name fields. AuthenticationStore offers login, password change, logout and token refresh to
 * Elmish callers as delayed F# asyncs, sending login, password change and refresh through
 * Queuer.queue, and holds Gjallarhorn signals for authentication status and provider.
 */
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

        async Task<FSharpResult<AuthenticationResult, LoginError>> IAuthenticationService.Authenticate(M.AuthenticationProvider provider, bool useEmbeddedWebView) {
            // Awaits the task that TaskBuilder.run produces from the LoginWithErrorHandling
            // object, so its Ok or LoginError result passes through unchanged.
            return await FSharp.Control.Tasks.TaskBuilder.run(new GraphRendering.AuthFlowClosures.LoginWithErrorHandling(this, provider, useEmbeddedWebView));
        }

        Task<LoginError> IAuthenticationService.PasswordReset() {
            return FSharp.Control.Tasks.TaskBuilder.run(new GraphRendering.AuthFlowClosures.PasswordResetWithErrorHandling { @this = this });
        }

        async Task<FSharpResult<RefreshAccessTokenResult, string>> IAuthenticationService.RefreshAccessToken(M.B2CData b2cd) {
            return await FSharp.Control.Tasks.TaskBuilder.run(new GraphRendering.AuthFlowClosures.RefreshWithErrorHandling(this, b2cd));
        }


        async Task IAuthenticationService.LogoutAsync(M.B2CData b2cData) {
            await FSharp.Control.Tasks.TaskBuilder.run(new GraphRendering.AuthFlowClosures.RemoveAccountsForProvider(this, b2cData));
        }


        /// <summary>
        /// Builds the IPublicClientApplication for one provider and policy by running a
        /// CreatePcaStep object that carries this service.
        /// </summary>
        internal async Task<IPublicClientApplication> getPca(M.AuthenticationProvider authProvider, PolicyType policyType) {
            return await FSharp.Control.Tasks.TaskBuilder.run(new GraphRendering.AuthFlowClosures.CreatePcaStep { @this = this, authProvider = authProvider, policyType = policyType });
        }

        internal string base64UrlDecode(string s) {
            // Converts the URL-safe Base64 alphabet back to the standard one; each replacement
            // swaps one character, so the length stays equal to s.Length.
            string s2 = s.Replace('-', '+').Replace('_', '/');
            // Pads to a multiple of four with '='. For example, a 6-character segment gets (4 - 2)
            // % 4 = 2 pad characters to reach 8, and an 8-character one gets 0. A length with
            // remainder 1 gets 3 pads, which FromBase64String rejects by throwing.
            string temp = s2.PadRight(s2.Length + (4 - s.Length % 4) % 4, '=');
            byte[] bytes = Convert.FromBase64String(temp);
            return Encoding.UTF8.GetString(bytes, 0, bytes.Length);
        }

        internal JObject getJObjFromToken(string token) {
            var self = this;
            // Takes the second dot-separated segment, the JWT payload. A token with no dot has no
            // index 1 and throws; the decoded text must be a JSON object or Parse throws.
            return JObject.Parse(self.base64UrlDecode(token.Split('.')[1]));
        }

        internal FSharpResult<Newtonsoft.Json.Linq.JToken, string> getUserId(string token) {
            var self = this;
            JObject obj = self.getJObjFromToken((token));

            // A missing sub claim makes the indexer return null, and OfObj turns that into None,
            // which F# represents as null; hence the null check below.
            var oId = Microsoft.FSharp.Core.OptionModule.OfObj(obj["sub"]);
            if (oId == null)
                return FSharpResult<JToken, string>.NewError("No user id found");
            return FSharpResult<JToken, string>.NewOk(oId.Value);
        }

        internal FSharpResult<M.UserInfo, string> getUserInfo(string idToken) {
            var self = this;

            //Get 'idp'
            JObject obj = self.getJObjFromToken((idToken));
            // The idp claim decides the provider; when it is absent, the provider is Unknown
            // without calling parseAuthProvider.
            var unparsedAuthProvider = AuthFlowClosures.TryGetJsonProperty(obj, "idp");

            M.AuthenticationProvider parseAuthProvider(string s) {
                switch (s) {
                    case "live.com":
                        return M.AuthenticationProvider.Microsoft;
                    case "google.com":
                        return M.AuthenticationProvider.Google;
                    default:
                        // Unrecognised issuers are matched by URL prefix; anything else is logged
                        // and mapped to Unknown rather than failing.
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

            // EmailLookup is given the claims object and the parsed provider, and is used below as
            // the Bind function that turns the name pair into a UserInfo result.
            var parseNameAndProvider = new GraphRendering.AuthFlowClosures.EmailLookup(obj, authProvider);

            var assignedName = AuthFlowClosures.TryGetJsonProperty(obj, "given_name");
            var assignedLast = AuthFlowClosures.TryGetJsonProperty(obj, "family_name");
            var assignedFullName = AuthFlowClosures.TryGetJsonProperty(obj, "name"); //Ah Full...hmm...guess we have to parse this

            FSharpResult<Tuple<string, string>, string> splitFullName(JToken full) {
                var splitName = new HumanName(full.ToString());
                // Apple sign-ins, and names HumanName cannot parse, always get the fixed pair from
                // the literals here; this function never returns Error.
                if (splitName.IsUnparsable || authProvider == M.AuthenticationProvider.Apple)
                    return FSharpResult<Tuple<string, string>, string>.NewOk(new Tuple<string, string>("WelviLin", "User"));
                else
                    return FSharpResult<Tuple<string, string>, string>.NewOk(new Tuple<string, string>(splitName.First, splitName.Last));
            }

            FSharpResult<Tuple<string, string>, string> result;
            // Separate given_name and family_name win only when both exist; with just one of them,
            // the full name claim is parsed instead, and with neither and no name claim the result
            // is an Error.
            if (assignedName.IsSome && assignedLast.IsSome)
                result = FSharpResult<Tuple<string, string>, string>.NewOk(new Tuple<string, string>(assignedName.Value.ToString(), assignedLast.Value.ToString()));
            else if (assignedFullName.IsSome)
                result = splitFullName(assignedFullName.Value);
            else
                result = FSharpResult<Tuple<string, string>, string>.NewError("Could not find firstname and lastname");

            // Bind skips EmailLookup when the name step already failed, so that error reaches the
            // caller unchanged.
            var rootSync = Microsoft.FSharp.Core.ResultModule.Bind(parseNameAndProvider, result); //Use vanilla, because our results are not async
            if (rootSync.IsError) {
                // The log lists only claim names, joined with semicolons, not their values.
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
            // Runs the same PasswordResetWithErrorHandling object as the interface's
            // PasswordReset.
            return await FSharp.Control.Tasks.TaskBuilder.run(new GraphRendering.AuthFlowClosures.PasswordResetWithErrorHandling { @this = this });
        }

        //Remove accounts from PCA
        internal async Task<Microsoft.FSharp.Core.Unit> removeAccounts(IPublicClientApplication pca) {
            // Each removal is started but not awaited, so this returns before the accounts are
            // gone. The null returned is the F# unit value.
            var accounts = (await pca.GetAccountsAsync());
            if (accounts != null) //account can be null when logging out in Android (seems like its already been removed?)
                foreach (var acct in accounts)
                    _ = pca.RemoveAsync(acct); //Do in background, don't await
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
            // The embedded web view is chosen only for the Unknown provider; every named provider
            // uses the system browser.
            bool useEmbeddedWebView = provider == M.AuthenticationProvider.Unknown;

            // Returns the queued, delayed async from login; nothing runs until the caller starts
            // it.
            return self.login(createOrUpdateUser, provider, useEmbeddedWebView);

        }


        /// <summary>
        /// This function is so that Elmish components can call asynchronously.
        /// </summary>
        public FSharpAsync<FSharpResult<string, string>> ChangePassword() =>
            Queuer.queue(
                Microsoft.FSharp.Core.FSharpResult<string, string>.NewError("Another operation in progress."), "ChangePassword",
                DefaultAsyncBuilder.Delay(new GraphRendering.AuthFlowClosures.PasswordResetAsync(this)));

        /// <summary>
        /// Each call of the function creates a fresh delayed logout async.
        /// </summary>
        public FSharpFunc<Microsoft.FSharp.Core.Unit, FSharpAsync<Microsoft.FSharp.Core.Unit>> Logout =>
            FuncConvert.FromFunc((Microsoft.FSharp.Core.Unit _) => logout());

        public Gjallarhorn.ISignal<bool> IsAuthenticated => isAuthenticated;
        public Gjallarhorn.ISignal<FSharpOption<M.AuthenticationProvider>> AuthProvider => authProvider;

        /// <summary>
        /// Delayed so the service logout, the store update and the event happen only when the
        /// async is run, not when logout() is called.
        /// </summary>
        internal FSharpAsync<Microsoft.FSharp.Core.Unit> logout() => DefaultAsyncBuilder.Delay(new GraphRendering.AuthFlowClosures.LogoutFlow { @this = this });


        /// <summary>
        /// The refresh work is delayed and handed to Queuer.queue together with a preset tuple of
        /// None (null) and false. AccessTokenProvider receives this store.
        /// </summary>
        internal FSharpAsync<Tuple<FSharpOption<string>, bool>>
                tryRefreshReturningNewAccessToken() => Queuer.queue(new Tuple<FSharpOption<string>, bool>(null, false), "tryRefreshReturningNewAccessToken",
                DefaultAsyncBuilder.Delay(new GraphRendering.AuthFlowClosures.AccessTokenProvider { @this = this }));

        /// <summary>
        /// Login runs as an AuthenticateFlow object that receives the user-update callback, the
        /// provider and the web-view choice, queued under the name "login" with a preset "Queue
        /// timeout" AuthServiceError result.
        /// </summary>
        internal FSharpAsync<FSharpResult<Microsoft.FSharp.Core.Unit, LoginError>> login(
            FSharpFunc<string, FSharpFunc<M.UserInfo, FSharpAsync<FSharpResult<Microsoft.FSharp.Core.Unit, LoginError>>>> createOrUpdateUser,
            M.AuthenticationProvider provider, bool useEmbeddedWebView)
            => Queuer.queue(FSharpResult<Microsoft.FSharp.Core.Unit, LoginError>.NewError(LoginError.NewAuthServiceError("Queue timeout")), "login",
                DefaultAsyncBuilder.Delay(new GraphRendering.AuthFlowClosures.AuthenticateFlow { @this = this, createOrUpdateUser = createOrUpdateUser, provider = provider, useEmbeddedWebView = useEmbeddedWebView }));
    }
}
