/*
 * Runs sign-in, silent token refresh, password reset, account removal and logout around an MSAL
 * public client application, built as chains of F# function objects. The task-based steps each
 * return a TaskBuilder.Step and pass their result to the next object through BindTask. tryWith
 * wrappers turn thrown exceptions into Result values, or log and swallow them. The async steps
 * near the end work on an AuthenticationStore: they read and set its current B2CData result, call
 * its authentication service and raise its logged-out event. Each task flow first gets a client
 * application from getPca for a provider and policy, and CreatePcaStep decides the per-provider
 * configuration.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Core.CompilerServices;
using Microsoft.Identity.Client;
using Newtonsoft.Json.Linq;
using TaskBuilder = FSharp.Control.Tasks.TaskBuilder;
using ContextSensitive = FSharp.Control.Tasks.V2.ContextSensitive;
using AccountList = System.Collections.Generic.IEnumerable<Microsoft.Identity.Client.IAccount>;
using AccountsRef = Microsoft.FSharp.Core.FSharpRef<System.Collections.Generic.IEnumerable<Microsoft.Identity.Client.IAccount>>;
using AppAuthenticationResult = Authentication.AuthenticationResult;
using AuthenticationProvider = Model.UsersAndInstitutions.AuthenticationProvider;
using AuthenticationProviderModule = Model.UsersAndInstitutions.AuthenticationProviderModule;
using AuthenticationStore = Authentication.AuthenticationStore;
using AzureAuthenticationService = Authentication.AzureAuthenticationService;
using B2CData = Model.UsersAndInstitutions.B2CData;
using B2CDataResult = Microsoft.FSharp.Core.FSharpResult<Model.UsersAndInstitutions.B2CData, Authentication.LoginError>;
using Instant = FSUtils.Instant;
using LoginError = Authentication.LoginError;
using LoginResult = Microsoft.FSharp.Core.FSharpResult<Authentication.AuthenticationResult, Authentication.LoginError>;
using PolicyType = Authentication.PolicyType;
using QueuerDetails = Authentication.Queuer.QueuerDetails;
using RefreshAccessTokenResult = Authentication.RefreshAccessTokenResult;
using RefreshResult = Microsoft.FSharp.Core.FSharpResult<Authentication.RefreshAccessTokenResult, string>;
using TokenTuple = System.Tuple<Microsoft.FSharp.Core.FSharpOption<string>, bool>;
using UnitResult = Microsoft.FSharp.Core.FSharpResult<Microsoft.FSharp.Core.Unit, Authentication.LoginError>;
using UserInfo = Model.UsersAndInstitutions.UserInfo;
using UserInfoResult = Microsoft.FSharp.Core.FSharpResult<Model.UsersAndInstitutions.UserInfo, string>;


namespace GraphRendering
{
    internal static partial class AuthFlowClosures
    {
        /// <summary>
        /// Created signaled, so the first WaitOne returns at once. Because it auto-resets, the next
        /// waiter then blocks until Set is called.
        /// </summary>
        internal static readonly AutoResetEvent AuthSignal = new AutoResetEvent(true);
        /// <summary>
        /// Ten-second span kept next to the signal for use as a wait timeout.
        /// </summary>
        internal static readonly TimeSpan ResetTimeout = TimeSpan.FromSeconds(10d);
        /// <summary>
        /// ConcurrentBag allows adds and takes from several threads without outside locking, but it
        /// keeps no order among the queued details.
        /// </summary>
        internal static readonly ConcurrentBag<QueuerDetails> PendingQueuerDetails = new ConcurrentBag<QueuerDetails>();

        /// <summary>
        /// The standard F# async builder. The AuthenticationStore steps use it for Return, Bind,
        /// Delay, Combine and Zero.
        /// </summary>
        private static FSharpAsyncBuilder AsyncBuilder => ExtraTopLevelOperators.DefaultAsyncBuilder;

        /// <summary>
        /// Awaits the task and feeds its result to the continuation, producing the builder's next
        /// step. Every task-to-continuation link in these flows goes through this helper, so
        /// changing it affects login, refresh, reset and removal alike.
        /// </summary>
        private static TaskBuilder.Step<TOut> BindTask<TIn, TOut>(Task<TIn> task, FSharpFunc<TIn, TaskBuilder.Step<TOut>> continuation)
        {
            // The Priority1 marker goes to the builder's bind operator together with the task to
            // choose the binding overload. The continuation is then applied to the resulting
            // binder.
            return TaskBuilder.BindS.op_GreaterGreaterEquals<TIn, TOut>(TaskBuilder.BindS.Priority1, task).Invoke(continuation);
        }

        internal static void LogAuthProviderMessage(AuthenticationProvider authProvider, LogLevel level, string message, bool containsPii)
        {
            // Messages that match cancellation or denial text are dropped before any formatting,
            // so routine user cancellations never reach the error log.
            if (IsIgnorableAuthMessage(message))
            {
                return;
            }
            // The formatted line carries the provider, the message, the level and the PII flag.
            // Only the Error level turns it into a logged MsalException; other levels build the
            // text and discard it.
            string text = string.Format("PCA {0}; MSG:{1}; L:{2}; PII:{3}", authProvider, message, level, containsPii);
            if (level == LogLevel.Error)
            {
                // The message is wrapped in an MsalException so it goes through the exception
                // logger with its own heading.
                Log.Exception(new MsalException(text), "Error from auth provider");
            }
        }

        /// <summary>
        /// Case-sensitive substring checks: a message that contains any of the three fragments
        /// anywhere is ignorable. A null message throws from Contains.
        /// </summary>
        internal static bool IsIgnorableAuthMessage(string message)
        {
            return message.Contains("ErrorCode: authentication_canceled")
                || message.Contains("ErrorCode: access_denied")
                || message.Contains("Authorization result was not successful. See error message for more details.");
        }

        /// <summary>
        /// The JObject indexer yields null for a missing property, and ValueOption.OfObj turns that
        /// into ValueNone. A present property, even one holding a JSON null token, becomes
        /// ValueSome.
        /// </summary>
        internal static FSharpValueOption<JToken> TryGetJsonProperty(JObject jObj, string prop)
        {
            return ValueOption.OfObj<JToken>(jObj[prop]);
        }

        /// <summary>
        /// Wraps Guid.TryParse as a value option. A well-formed GUID in any format Guid.TryParse
        /// accepts gives ValueSome; text such as "abc" gives ValueNone.
        /// </summary>
        internal static FSharpValueOption<Guid> TryParseGuid(string s)
        {
            Guid parsed;
            if (Guid.TryParse(s, out parsed))
            {
                return FSharpValueOption<Guid>.NewValueSome(parsed);
            }
            return FSharpValueOption<Guid>.ValueNone;
        }

        /// <summary>
        /// Fetches the client's cached accounts and writes them into the shared ref cell through
        /// AccountsSetter. The removal loop calls this after each removal so that its loop test
        /// sees the current list. The unit argument exists only to fit the call shape.
        /// </summary>
        internal static TaskBuilder.Step<Unit> GetAccountsAndStore(IPublicClientApplication pca, AccountsRef accounts, Unit unused)
        {
            return BindTask(pca.GetAccountsAsync(), new AccountsSetter(accounts));
        }

        /// <summary>
        /// Last step of interactive login: turns the MSAL token result into the app's login Result.
        /// </summary>
        internal sealed class UserInfoMapper : FSharpFunc<AuthenticationResult, TaskBuilder.Step<LoginResult>>
        {
            /// <summary>
            /// Service used to parse user details out of the ID token.
            /// </summary>
            public AzureAuthenticationService Service;

            internal UserInfoMapper(AzureAuthenticationService service)
            {
                Service = service;
            }

            public override TaskBuilder.Step<LoginResult> Invoke(AuthenticationResult msalResult)
            {
                // User details come from the ID token, not from the access token. A parse failure
                // is logged and returned as CouldNotParseUserInfo rather than thrown.
                UserInfoResult userInfo = Service.getUserInfo(msalResult.IdToken);
                LoginResult result;
                if (userInfo.IsError)
                {
                    Log.Error("Failed to parse user information. Error: " + userInfo.ErrorValue);
                    result = LoginResult.NewError(LoginError.CouldNotParseUserInfo);
                }
                else
                {
                    // The expiry becomes an Instant. The account's HomeAccountId identifier is
                    // kept so a later silent refresh can find the same cached account through
                    // AccountMatcher.
                    result = LoginResult.NewOk(new AppAuthenticationResult(userInfo.ResultValue, msalResult.AccessToken, Instant.FromDateTimeOffset(msalResult.ExpiresOn), msalResult.Account.HomeAccountId.Identifier));
                }
                // The step completes at once with the Result; no further awaiting follows.
                return TaskBuilder.Step<LoginResult>.NewReturn(result);
            }
        }

        /// <summary>
        /// Runs the interactive token request on the given client. It is reached only after the
        /// client's existing accounts have been removed.
        /// </summary>
        internal sealed class InteractiveLoginStep : FSharpFunc<Unit, TaskBuilder.Step<LoginResult>>
        {
            public AzureAuthenticationService Service;
            /// <summary>
            /// When true, asks MSAL for its embedded web view instead of the default browser
            /// choice.
            /// </summary>
            public bool useEmbeddedWebView;
            public IPublicClientApplication pca;

            internal InteractiveLoginStep(AzureAuthenticationService service, bool useEmbeddedWebView, IPublicClientApplication pca)
            {
                Service = service;
                this.useEmbeddedWebView = useEmbeddedWebView;
                this.pca = pca;
            }

            public override TaskBuilder.Step<LoginResult> Invoke(Unit unused)
            {
                // Scopes and the parent activity or window come from the service. The embedded web
                // view is requested only when the flag is set.
                AcquireTokenInteractiveParameterBuilder builder = pca.AcquireTokenInteractive(Service.scopes).WithParentActivityOrWindow(Service.parentActivityOrWindow);
                if (useEmbeddedWebView)
                {
                    builder = builder.WithUseEmbeddedWebView(true);
                }
                // The interactive task's result goes to UserInfoMapper. A failure here is thrown
                // and caught by LoginWithErrorHandling's handler.
                return BindTask(builder.ExecuteAsync(), new UserInfoMapper(Service));
            }
        }

        /// <summary>
        /// Clears the client's cached accounts before signing in, so the interactive step starts
        /// from an empty account cache.
        /// </summary>
        internal sealed class RemoveAccountsThenLogin : FSharpFunc<IPublicClientApplication, TaskBuilder.Step<LoginResult>>
        {
            public AzureAuthenticationService Service;
            public bool useEmbeddedWebView;

            internal RemoveAccountsThenLogin(AzureAuthenticationService service, bool useEmbeddedWebView)
            {
                Service = service;
                this.useEmbeddedWebView = useEmbeddedWebView;
            }

            public override TaskBuilder.Step<LoginResult> Invoke(IPublicClientApplication pca)
            {
                // Login continues only after removeAccounts has completed, and it uses the same
                // client instance.
                return BindTask(Service.removeAccounts(pca), new InteractiveLoginStep(Service, useEmbeddedWebView, pca));
            }
        }

        /// <summary>
        /// First step of login: gets the client for the chosen provider under the Authenticate
        /// policy, then goes on to account removal and interactive login.
        /// </summary>
        internal sealed class GetPcaForLogin : FSharpFunc<Unit, TaskBuilder.Step<LoginResult>>
        {
            public AzureAuthenticationService Service;
            public AuthenticationProvider provider;
            public bool useEmbeddedWebView;

            internal GetPcaForLogin(AzureAuthenticationService service, AuthenticationProvider provider, bool useEmbeddedWebView)
            {
                Service = service;
                this.provider = provider;
                this.useEmbeddedWebView = useEmbeddedWebView;
            }

            public override TaskBuilder.Step<LoginResult> Invoke(Unit unused)
            {
                // Even the Local provider uses the Authenticate policy here; the PasswordReset
                // policy is requested only by the reset flow.
                return BindTask(Service.getPca(provider, PolicyType.Authenticate), new RemoveAccountsThenLogin(Service, useEmbeddedWebView));
            }
        }

        /// <summary>
        /// Shared stateless instance that wraps a LoginError from the password reset flow into an
        /// Error login result.
        /// </summary>
        internal sealed class ReturnLoginError : FSharpFunc<LoginError, TaskBuilder.Step<LoginResult>>
        {
            internal static readonly ReturnLoginError Instance = new ReturnLoginError();

            internal ReturnLoginError()
            {
            }

            public override TaskBuilder.Step<LoginResult> Invoke(LoginError error)
            {
                return TaskBuilder.Step<LoginResult>.NewReturn(LoginResult.NewError(error));
            }
        }

        /// <summary>
        /// Maps login exceptions to LoginError values. The checks run in order and the first match
        /// decides the outcome.
        /// </summary>
        internal sealed class LoginExceptionHandler : FSharpFunc<Exception, TaskBuilder.Step<LoginResult>>
        {
            public AzureAuthenticationService Service;
            public AuthenticationProvider provider;

            internal LoginExceptionHandler(AzureAuthenticationService service, AuthenticationProvider provider)
            {
                Service = service;
                this.provider = provider;
            }

            public override TaskBuilder.Step<LoginResult> Invoke(Exception error)
            {
                MsalClientException clientError = error as MsalClientException;
                // A client-side "authentication_canceled" error code is treated as a user
                // cancellation and is not logged.
                if (clientError != null && string.Equals(clientError.ErrorCode, "authentication_canceled"))
                {
                    return TaskBuilder.Step<LoginResult>.NewReturn(LoginResult.NewError(LoginError.UserCancelledAuthentication));
                }
                MsalServiceException serviceError = error as MsalServiceException;
                // A service error whose message starts with this prefix is also mapped to a user
                // cancellation without logging.
                if (serviceError != null && serviceError.Message.StartsWith("AADB2C90091"))
                {
                    return TaskBuilder.Step<LoginResult>.NewReturn(LoginResult.NewError(LoginError.UserCancelledAuthentication));
                }
                // For the Local provider only, this service error prefix starts the local password
                // reset flow, and the LoginError it returns becomes the login error. Other
                // providers with the same prefix fall through to the generic case.
                if (serviceError != null && provider == AuthenticationProvider.Local && serviceError.Message.StartsWith("AADB2C90118"))
                {
                    return BindTask(Service.localAccountPasswordReset(), ReturnLoginError.Instance);
                }
                // Any other exception is logged with the provider and surfaced as AuthServiceError
                // carrying the exception message, so the caller can show it.
                Log.Exception(error, "Error authenticating on " + provider.ToString());
                return TaskBuilder.Step<LoginResult>.NewReturn(LoginResult.NewError(LoginError.NewAuthServiceError(error.Message)));
            }
        }

        /// <summary>
        /// Entry point of the login flow. tryWith routes exceptions thrown anywhere in the getPca,
        /// account removal or interactive steps to LoginExceptionHandler, so callers get a Result
        /// instead of an exception.
        /// </summary>
        internal sealed class LoginWithErrorHandling : FSharpFunc<Unit, TaskBuilder.Step<LoginResult>>
        {
            public AzureAuthenticationService Service;
            public AuthenticationProvider provider;
            public bool useEmbeddedWebView;

            internal LoginWithErrorHandling(AzureAuthenticationService service, AuthenticationProvider provider, bool useEmbeddedWebView)
            {
                Service = service;
                this.provider = provider;
                this.useEmbeddedWebView = useEmbeddedWebView;
            }

            public override TaskBuilder.Step<LoginResult> Invoke(Unit unused)
            {
                return TaskBuilder.tryWith<LoginResult>(new GetPcaForLogin(Service, provider, useEmbeddedWebView), new LoginExceptionHandler(Service, provider));
            }
        }

        /// <summary>
        /// Predicate for Seq.tryFind. It links an MSAL account to stored B2C data by ordinal
        /// equality of HomeAccountId.Identifier with the saved AccountIdentifier.
        /// </summary>
        internal sealed class AccountMatcher : FSharpFunc<IAccount, bool>
        {
            public B2CData B2CInfo;

            internal AccountMatcher(B2CData b2cInfo)
            {
                B2CInfo = b2cInfo;
            }

            public override bool Invoke(IAccount account)
            {
                return string.Equals(account.HomeAccountId.Identifier, B2CInfo.AccountIdentifier);
            }
        }

        /// <summary>
        /// Keeps only the new access token and its expiry. User details stay as they are already
        /// stored.
        /// </summary>
        internal sealed class RefreshResultMapper : FSharpFunc<AuthenticationResult, TaskBuilder.Step<RefreshResult>>
        {
            internal static readonly RefreshResultMapper Instance = new RefreshResultMapper();

            internal RefreshResultMapper()
            {
            }

            public override TaskBuilder.Step<RefreshResult> Invoke(AuthenticationResult msalResult)
            {
                RefreshAccessTokenResult refreshed = new RefreshAccessTokenResult(msalResult.AccessToken, Instant.FromDateTimeOffset(msalResult.ExpiresOn));
                return TaskBuilder.Step<RefreshResult>.NewReturn(RefreshResult.NewOk(refreshed));
            }
        }

        /// <summary>
        /// Picks the cached account that belongs to the stored B2C data and refreshes its token
        /// silently.
        /// </summary>
        internal sealed class SilentRefreshAccount : FSharpFunc<AccountList, TaskBuilder.Step<RefreshResult>>
        {
            public AzureAuthenticationService Service;
            public B2CData B2CInfo;
            public IPublicClientApplication pca;

            internal SilentRefreshAccount(AzureAuthenticationService service, B2CData b2cInfo, IPublicClientApplication pca)
            {
                Service = service;
                B2CInfo = b2cInfo;
                this.pca = pca;
            }

            public override TaskBuilder.Step<RefreshResult> Invoke(AccountList accounts)
            {
                // F# represents None as null, so the null check tells whether any account matched.
                // When several match, the first in the sequence is used.
                FSharpOption<IAccount> match = SeqModule.TryFind<IAccount>(new AccountMatcher(B2CInfo), accounts);
                if (match != null)
                {
                    AcquireTokenSilentParameterBuilder builder = pca.AcquireTokenSilent(Service.scopes, match.Value);
                    // Silent acquisition runs against the matched account with the service's
                    // scopes. A failure here, such as a need for UI, is thrown and handled by
                    // RefreshExceptionHandler.
                    return BindTask(builder.ExecuteAsync(), RefreshResultMapper.Instance);
                }
                // With no match the flow returns an Error instead of throwing, so
                // RefreshExceptionHandler never sees this case. The log reports how many accounts
                // were present, for example 0 after the cache was cleared.
                Log.Error(string.Format("Account not found for: {0}. Total accounts found: {1}", B2CInfo.AuthenticationProvider, SeqModule.Length<IAccount>(accounts)));
                return TaskBuilder.Step<RefreshResult>.NewReturn(RefreshResult.NewError("No account found to refresh"));
            }
        }

        /// <summary>
        /// Lists the client's cached accounts and passes them, with the client, to
        /// SilentRefreshAccount.
        /// </summary>
        internal sealed class FindAccountForRefresh : FSharpFunc<IPublicClientApplication, TaskBuilder.Step<RefreshResult>>
        {
            public AzureAuthenticationService Service;
            public B2CData B2CInfo;

            internal FindAccountForRefresh(AzureAuthenticationService service, B2CData b2cInfo)
            {
                Service = service;
                B2CInfo = b2cInfo;
            }

            public override TaskBuilder.Step<RefreshResult> Invoke(IPublicClientApplication pca)
            {
                return BindTask(pca.GetAccountsAsync(), new SilentRefreshAccount(Service, B2CInfo, pca));
            }
        }

        /// <summary>
        /// First refresh step. It uses the provider stored in the B2C data with the Authenticate
        /// policy, which is the same policy login used.
        /// </summary>
        internal sealed class RefreshTokenStart : FSharpFunc<Unit, TaskBuilder.Step<RefreshResult>>
        {
            public AzureAuthenticationService Service;
            public B2CData B2CInfo;

            internal RefreshTokenStart(AzureAuthenticationService service, B2CData b2cInfo)
            {
                Service = service;
                B2CInfo = b2cInfo;
            }

            public override TaskBuilder.Step<RefreshResult> Invoke(Unit unused)
            {
                return BindTask(Service.getPca(B2CInfo.AuthenticationProvider, PolicyType.Authenticate), new FindAccountForRefresh(Service, B2CInfo));
            }
        }

        /// <summary>
        /// Turns refresh exceptions into Error results that carry the exception message.
        /// </summary>
        internal sealed class RefreshExceptionHandler : FSharpFunc<Exception, TaskBuilder.Step<RefreshResult>>
        {
            internal static readonly RefreshExceptionHandler Instance = new RefreshExceptionHandler();

            internal RefreshExceptionHandler()
            {
            }

            public override TaskBuilder.Step<RefreshResult> Invoke(Exception error)
            {
                MsalUiRequiredException uiRequired = error as MsalUiRequiredException;
                if (uiRequired != null)
                {
                    Log.Exception(uiRequired, "UI login is required to refresh the token");
                    // A UI-required exception gets its own log text but produces the same Error
                    // shape, so callers cannot tell it apart from other failures except by the
                    // message.
                    return TaskBuilder.Step<RefreshResult>.NewReturn(RefreshResult.NewError(uiRequired.Message));
                }
                Log.Exception(error, "Error refreshing access token");
                return TaskBuilder.Step<RefreshResult>.NewReturn(RefreshResult.NewError(error.Message));
            }
        }

        /// <summary>
        /// Entry point of the silent refresh flow. Any exception from getPca, from listing accounts
        /// or from silent acquisition ends in RefreshExceptionHandler.
        /// </summary>
        internal sealed class RefreshWithErrorHandling : FSharpFunc<Unit, TaskBuilder.Step<RefreshResult>>
        {
            public AzureAuthenticationService Service;
            public B2CData B2CInfo;

            internal RefreshWithErrorHandling(AzureAuthenticationService service, B2CData b2cInfo)
            {
                Service = service;
                B2CInfo = b2cInfo;
            }

            public override TaskBuilder.Step<RefreshResult> Invoke(Unit unused)
            {
                return TaskBuilder.tryWith<RefreshResult>(new RefreshTokenStart(Service, B2CInfo), RefreshExceptionHandler.Instance);
            }
        }

        /// <summary>
        /// Terminal step that returns unit; null is the runtime value of F# unit.
        /// </summary>
        internal sealed class UnitReturn : FSharpFunc<Unit, TaskBuilder.Step<Unit>>
        {
            internal static readonly UnitReturn Instance = new UnitReturn();

            internal UnitReturn()
            {
            }

            public override TaskBuilder.Step<Unit> Invoke(Unit unused)
            {
                return TaskBuilder.Step<Unit>.NewReturn(null);
            }
        }

        /// <summary>
        /// Hands the removal to the service's removeAccounts for the given client, then finishes
        /// with unit.
        /// </summary>
        internal sealed class RemoveAccountsStep : FSharpFunc<IPublicClientApplication, TaskBuilder.Step<Unit>>
        {
            public AzureAuthenticationService Service;

            internal RemoveAccountsStep(AzureAuthenticationService service)
            {
                Service = service;
            }

            public override TaskBuilder.Step<Unit> Invoke(IPublicClientApplication pca)
            {
                return BindTask(Service.removeAccounts(pca), UnitReturn.Instance);
            }
        }

        /// <summary>
        /// Removes the cached accounts of the client configured for the stored provider under the
        /// Authenticate policy.
        /// </summary>
        internal sealed class RemoveAccountsForProvider : FSharpFunc<Unit, TaskBuilder.Step<Unit>>
        {
            public AzureAuthenticationService Service;
            public B2CData b2cData;

            internal RemoveAccountsForProvider(AzureAuthenticationService service, B2CData b2cData)
            {
                Service = service;
                this.b2cData = b2cData;
            }

            public override TaskBuilder.Step<Unit> Invoke(Unit unused)
            {
                return BindTask(Service.getPca(b2cData.AuthenticationProvider, PolicyType.Authenticate), new RemoveAccountsStep(Service));
            }
        }

        /// <summary>
        /// Resumes after an awaited non-generic task.
        /// </summary>
        internal sealed class AwaiterContinuation : FSharpFunc<Unit, TaskBuilder.Step<Unit>>
        {
            public TaskAwaiter Awaiter;

            internal AwaiterContinuation(TaskAwaiter awaiter)
            {
                Awaiter = awaiter;
            }

            public override TaskBuilder.Step<Unit> Invoke(Unit unused)
            {
                // GetResult rethrows the fault or cancellation of the awaited task, so it reaches
                // the enclosing tryWith instead of being lost.
                Awaiter.GetResult();
                return TaskBuilder.Step<Unit>.NewReturn(null);
            }
        }

        /// <summary>
        /// Final step of client creation: yields the built client once the platform step has
        /// finished.
        /// </summary>
        internal sealed class ReturnPca : FSharpFunc<Unit, TaskBuilder.Step<IPublicClientApplication>>
        {
            public IPublicClientApplication pca;

            internal ReturnPca(IPublicClientApplication pca)
            {
                this.pca = pca;
            }

            public override TaskBuilder.Step<IPublicClientApplication> Invoke(Unit unused)
            {
                return TaskBuilder.Step<IPublicClientApplication>.NewReturn(pca);
            }
        }

        internal sealed partial class CreatePcaStep : FSharpFunc<Unit, TaskBuilder.Step<IPublicClientApplication>>
        {
            /// <summary>
            /// Service that supplies appId, deviceOS and platformAuthAction.
            /// </summary>
            public AzureAuthenticationService @this;
            public AuthenticationProvider authProvider;
            /// <summary>
            /// Read only for the Local provider, where it chooses between the sign-in policy and
            /// the password reset policy.
            /// </summary>
            public PolicyType policyType;

            public override TaskBuilder.Step<IPublicClientApplication> Invoke(Unit unused)
            {
                string redirectUri = "msal" + @this.appId + "://auth";
                string authorityBase = "https://tenant.b2clogin.example/tfp/tenant.onmicrosoft.example/";
                string policy;
                // Each provider maps to one policy name, which is appended to the authority base;
                // Microsoft and MicrosoftWork share a policy. An unmatched provider, or an
                // unmatched policy type for Local, throws MatchFailureException.
                switch (authProvider)
                {
                    case AuthenticationProvider.Microsoft:
                    case AuthenticationProvider.MicrosoftWork:
                        policy = "B2C_1A_SignUpSignInMicrosoft";
                        break;
                    case AuthenticationProvider.Google:
                        policy = "B2C_1A_SignUpSignInGoogle";
                        break;
                    case AuthenticationProvider.Local:
                        if (policyType == PolicyType.Authenticate)
                        {
                            policy = "B2C_1A_SignUpSignInLocal";
                        }
                        else if (policyType == PolicyType.PasswordReset)
                        {
                            policy = "B2C_1_LocalPasswordReset";
                        }
                        else
                        {
                            throw new MatchFailureException("D:\\a\\1\\s\\ViewModels\\Authentication.fs", 76, 22);
                        }
                        break;
                    case AuthenticationProvider.Apple:
                        policy = "B2C_1_Apple";
                        break;
                    default:
                        throw new MatchFailureException("D:\\a\\1\\s\\ViewModels\\Authentication.fs", 76, 22);
                }
                string authority = authorityBase + policy;
                // Copied into a local so the logging lambda captures the provider value and not
                // the closure's field.
                AuthenticationProvider provider = authProvider;
                // Logging is registered at Warning level with PII logging off and reports to
                // LogAuthProviderMessage with this provider. The keychain group, redirect URI and
                // B2C authority complete the client setup.
                IPublicClientApplication pca = PublicClientApplicationBuilder.Create(@this.appId)
                    .WithLogging((level, message, containsPii) => LogAuthProviderMessage(provider, level, message, containsPii), LogLevel.Warning, false, null)
                    .WithIosKeychainSecurityGroup("com.example.MathsAppXF")
                    .WithRedirectUri(redirectUri)
                    .WithB2CAuthority(authority)
                    .Build();
                TaskBuilder.Step<Unit> platformStep;
                // On UWP the platform action receives the new client before it is returned. A task
                // that has already finished is completed inline, where GetResult rethrows any
                // failure; otherwise the step awaits it and resumes in AwaiterContinuation.
                if (@this.deviceOS == PlatformType.OS.UWP)
                {
                    TaskAwaiter awaiter = @this.platformAuthAction.Invoke(pca).GetAwaiter();
                    if (awaiter.IsCompleted)
                    {
                        awaiter.GetResult();
                        platformStep = TaskBuilder.Step<Unit>.NewReturn(null);
                    }
                    else
                    {
                        platformStep = TaskBuilder.Step<Unit>.NewAwait(awaiter, new AwaiterContinuation(awaiter));
                    }
                }
                else
                {
                    // Other platforms use an empty step, so the client is returned at once.
                    platformStep = ContextSensitive.task.Zero();
                }
                // Runs the platform step first and ReturnPca after it, so the caller never gets
                // the client before the platform action completes.
                return TaskBuilder.combine<IPublicClientApplication>(platformStep, new ReturnPca(pca));
            }
        }

        /// <summary>
        /// Last link of the ID-token parsing chain: combines the names, the email and the parsed
        /// object id into an Ok UserInfo.
        /// </summary>
        internal sealed class UserInfoBuilder : FSharpFunc<Guid, UserInfoResult>
        {
            public AuthenticationProvider authProvider;
            public string lastName;
            public string firstName;
            public string email;

            internal UserInfoBuilder(AuthenticationProvider authProvider, string lastName, string firstName, string email)
            {
                this.authProvider = authProvider;
                this.lastName = lastName;
                this.firstName = firstName;
                this.email = email;
            }

            public override UserInfoResult Invoke(Guid objectId)
            {
                // Argument order is first name, last name, email, object id, provider, which
                // differs from the order of the captured fields.
                return UserInfoResult.NewOk(new UserInfo(firstName, lastName, email, objectId, authProvider));
            }
        }

        /// <summary>
        /// Turns the "oid" token into a Guid through its string form.
        /// </summary>
        internal sealed class ObjectIdParser : FSharpFunc<JToken, UserInfoResult>
        {
            public AuthenticationProvider authProvider;
            public string lastName;
            public string firstName;
            public string email;

            internal ObjectIdParser(AuthenticationProvider authProvider, string lastName, string firstName, string email)
            {
                this.authProvider = authProvider;
                this.lastName = lastName;
                this.firstName = firstName;
                this.email = email;
            }

            public override UserInfoResult Invoke(JToken objectIdToken)
            {
                UserInfoBuilder builder = new UserInfoBuilder(authProvider, lastName, firstName, email);
                FSharpValueOption<Guid> parsed = TryParseGuid(objectIdToken.ToString());
                FSharpResult<Guid, string> objectId;
                if (parsed.IsNone)
                {
                    objectId = FSharpResult<Guid, string>.NewError("Could not parse oid guid");
                }
                else
                {
                    objectId = FSharpResult<Guid, string>.NewOk(parsed.Item);
                }
                // Result.bind calls UserInfoBuilder only for an Ok Guid. A value that does not
                // parse stops here with "Could not parse oid guid".
                return ResultModule.Bind(builder, objectId);
            }
        }

        /// <summary>
        /// Looks up "oid" once the email is known. A missing property stops the chain with "Could
        /// not find oid".
        /// </summary>
        internal sealed class ObjectIdLookup : FSharpFunc<string, UserInfoResult>
        {
            public JObject jObj;
            public AuthenticationProvider authProvider;
            public string lastName;
            public string firstName;

            internal ObjectIdLookup(JObject jObj, AuthenticationProvider authProvider, string lastName, string firstName)
            {
                this.jObj = jObj;
                this.authProvider = authProvider;
                this.lastName = lastName;
                this.firstName = firstName;
            }

            public override UserInfoResult Invoke(string email)
            {
                ObjectIdParser parser = new ObjectIdParser(authProvider, lastName, firstName, email);
                FSharpValueOption<JToken> found = TryGetJsonProperty(jObj, "oid");
                FSharpResult<JToken, string> objectIdToken;
                if (found.IsNone)
                {
                    objectIdToken = FSharpResult<JToken, string>.NewError("Could not find oid");
                }
                else
                {
                    objectIdToken = FSharpResult<JToken, string>.NewOk(found.Item);
                }
                return ResultModule.Bind(parser, objectIdToken);
            }
        }

        /// <summary>
        /// Step of the ID-token parsing chain that resolves the email and then goes on to the
        /// object id lookup. Each link uses Result.bind, so the first failure's message becomes the
        /// final error.
        /// </summary>
        internal sealed class EmailLookup : FSharpFunc<Tuple<string, string>, UserInfoResult>
        {
            public JObject jObj;
            public AuthenticationProvider authProvider;

            internal EmailLookup(JObject jObj, AuthenticationProvider authProvider)
            {
                this.jObj = jObj;
                this.authProvider = authProvider;
            }

            public override UserInfoResult Invoke(Tuple<string, string> names)
            {
                // The names tuple is ordered (first name, last name).
                string lastName = names.Item2;
                string firstName = names.Item1;
                ObjectIdLookup lookup = new ObjectIdLookup(jObj, authProvider, lastName, firstName);
                // A top-level "email" property wins. Only when it is absent does the code read a
                // list property: "emails" for AuthenticationProvider.Apple and "otherMails" for
                // every other provider.
                FSharpValueOption<JToken> email = TryGetJsonProperty(jObj, "email");
                FSharpResult<string, string> emailResult;
                if (email.IsNone)
                {
                    FSharpValueOption<JToken> emails;
                    if (authProvider == AuthenticationProvider.Apple)
                    {
                        emails = TryGetJsonProperty(jObj, "emails");
                    }
                    else
                    {
                        emails = TryGetJsonProperty(jObj, "otherMails");
                    }
                    if (emails.IsNone)
                    {
                        emailResult = FSharpResult<string, string>.NewError("Email not found");
                    }
                    else
                    {
                        // The first string in the list is used, and an empty list gives "No
                        // email". For example, a list of two entries gives Ok with the first one.
                        FSharpList<string> values = SeqModule.ToList(emails.Item.Values<string>());
                        if (!values.IsEmpty)
                        {
                            emailResult = FSharpResult<string, string>.NewOk(values.Head);
                        }
                        else
                        {
                            emailResult = FSharpResult<string, string>.NewError("No email");
                        }
                    }
                }
                else
                {
                    // The token's string form is used as is, without checking that it holds a
                    // string.
                    emailResult = FSharpResult<string, string>.NewOk(email.Item.ToString());
                }
                // Example: with an email present but no "oid" property, the whole chain returns
                // Error "Could not find oid".
                return ResultModule.Bind(lookup, emailResult);
            }
        }

        /// <summary>
        /// Hand-written lazy sequence of a JObject's property names. State 0 means not started, 1
        /// means the enumerator was just created, 2 means a name has been produced, and 3 means
        /// finished and disposed.
        /// </summary>
        internal sealed class PropertyNameSequence : GeneratedSequenceBase<string>
        {
            public JObject jObj;
            public IEnumerator<JProperty> @enum;
            public int State;
            public string current;

            public PropertyNameSequence(JObject jObj, IEnumerator<JProperty> @enum, int state, string current)
            {
                this.jObj = jObj;
                this.@enum = @enum;
                State = state;
                this.current = current;
            }

            /// <summary>
            /// Each call produces at most one name. It returns 1 with current set, or 0 once the
            /// properties run out; at that point the enumerator is disposed and the state becomes
            /// 3, so later calls return 0 at once.
            /// </summary>
            public override int GenerateNext(ref IEnumerable<string> next)
            {
                if (State == 3)
                {
                    current = null;
                    return 0;
                }
                bool advance;
                if (State == 0)
                {
                    // The property enumerator is created lazily on the first call, so constructing
                    // the sequence does not touch the JObject.
                    @enum = jObj.Properties().GetEnumerator();
                    State = 1;
                    advance = true;
                }
                else
                {
                    advance = State == 2;
                }
                if (advance && @enum.MoveNext())
                {
                    State = 2;
                    current = @enum.Current.Name;
                    return 1;
                }
                State = 3;
                @enum?.Dispose();
                @enum = null;
                current = null;
                return 0;
            }

            /// <summary>
            /// Cleanup for early termination: disposes the enumerator if one was started. The state
            /// is set to 3 before Dispose, so an exception from Dispose still ends the loop and is
            /// thrown afterwards.
            /// </summary>
            public override void Close()
            {
                Exception error = null;
                while (State != 3)
                {
                    try
                    {
                        if (State == 1 || State == 2)
                        {
                            State = 3;
                            @enum?.Dispose();
                        }
                        State = 3;
                        current = null;
                    }
                    catch (Exception e)
                    {
                        error = e;
                    }
                }
                if (error != null)
                {
                    throw error;
                }
            }

            /// <summary>
            /// Cleanup is needed only while an enumerator may be live, which means states 1 and 2.
            /// </summary>
            public override bool CheckClose => State != 0 && State != 3;

            public override string LastGenerated => current;

            /// <summary>
            /// Each new enumeration starts from state 0 over the same JObject, so enumerating twice
            /// reads the properties again.
            /// </summary>
            public override IEnumerator<string> GetFreshEnumerator()
            {
                return new PropertyNameSequence(jObj, null, 0, null);
            }
        }

        internal sealed partial class PasswordResetResultMapper : FSharpFunc<AuthenticationResult, TaskBuilder.Step<LoginError>>
        {
            public AzureAuthenticationService @this;
            internal PasswordResetResultMapper(AzureAuthenticationService this_) { this.@this = this_; }

            /// <summary>
            /// A reset counts as successful when a user id can be read from the returned ID token.
            /// Otherwise the error is logged and PasswordResetError is returned. Both outcomes are
            /// LoginError values, not an Error Result.
            /// </summary>
            public override TaskBuilder.Step<LoginError> Invoke(AuthenticationResult msalResult)
            {
                FSharpResult<JToken, string> userId = @this.getUserId(msalResult.IdToken);
                LoginError outcome;
                if (userId.IsError)
                {
                    Log.Error("Failed to reset the password. Error: " + userId.ErrorValue);
                    outcome = LoginError.PasswordResetError;
                }
                else
                {
                    outcome = LoginError.PasswordResetOk;
                }
                return TaskBuilder.Step<LoginError>.NewReturn(outcome);
            }
        }

        internal sealed partial class EmbeddedWebViewLogin : FSharpFunc<IPublicClientApplication, TaskBuilder.Step<LoginError>>
        {
            public AzureAuthenticationService @this;
            internal EmbeddedWebViewLogin(AzureAuthenticationService this_) { this.@this = this_; }

            public override TaskBuilder.Step<LoginError> Invoke(IPublicClientApplication pca)
            {
                // Password reset always uses the embedded web view, unlike login, where it is
                // optional.
                AcquireTokenInteractiveParameterBuilder builder = pca.AcquireTokenInteractive(@this.scopes).WithParentActivityOrWindow(@this.parentActivityOrWindow).WithUseEmbeddedWebView(true);
                return BindTask(builder.ExecuteAsync(), new PasswordResetResultMapper(@this));
            }
        }

        internal sealed partial class PasswordResetPcaStep : FSharpFunc<Unit, TaskBuilder.Step<LoginError>>
        {
            public AzureAuthenticationService @this;
            internal PasswordResetPcaStep(AzureAuthenticationService this_) { this.@this = this_; }

            public override TaskBuilder.Step<LoginError> Invoke(Unit unused)
            {
                // Gets the Local provider's client configured with the PasswordReset policy, then
                // runs the interactive step on it.
                return BindTask(@this.getPca(AuthenticationProvider.Local, PolicyType.PasswordReset), new EmbeddedWebViewLogin(@this));
            }
        }

        /// <summary>
        /// Every exception ends as PasswordResetError. Only the two cancellation cases skip
        /// logging.
        /// </summary>
        internal sealed class PasswordResetExceptionHandler : FSharpFunc<Exception, TaskBuilder.Step<LoginError>>
        {
            internal static readonly PasswordResetExceptionHandler Instance = new PasswordResetExceptionHandler();

            internal PasswordResetExceptionHandler()
            {
            }

            public override TaskBuilder.Step<LoginError> Invoke(Exception error)
            {
                MsalClientException clientError = error as MsalClientException;
                if (clientError != null && string.Equals(clientError.ErrorCode, "authentication_canceled"))
                {
                    return TaskBuilder.Step<LoginError>.NewReturn(LoginError.PasswordResetError);
                }
                MsalServiceException serviceError = error as MsalServiceException;
                if (serviceError != null && serviceError.Message.StartsWith("AADB2C90091"))
                {
                    return TaskBuilder.Step<LoginError>.NewReturn(LoginError.PasswordResetError);
                }
                Log.Exception(error, "Error resetting the password.");
                return TaskBuilder.Step<LoginError>.NewReturn(LoginError.PasswordResetError);
            }
        }

        internal sealed partial class PasswordResetWithErrorHandling : FSharpFunc<Unit, TaskBuilder.Step<LoginError>>
        {
            /// <summary>
            /// Service whose password reset client is used.
            /// </summary>
            public AzureAuthenticationService @this;

            public override TaskBuilder.Step<LoginError> Invoke(Unit unused)
            {
                // Entry point of the reset flow. The wrapper lets no exception escape, so callers
                // always receive a LoginError.
                return TaskBuilder.tryWith<LoginError>(new PasswordResetPcaStep(@this), PasswordResetExceptionHandler.Instance);
            }
        }

        /// <summary>
        /// Loop condition for account removal. It reads the ref cell on each test, so it sees the
        /// list stored after the previous removal.
        /// </summary>
        internal sealed class HasAccounts : FSharpFunc<Unit, bool>
        {
            public AccountsRef Accounts;

            internal HasAccounts(AccountsRef accounts)
            {
                Accounts = accounts;
            }

            public override bool Invoke(Unit unused)
            {
                return Accounts.contents.Any();
            }
        }

        /// <summary>
        /// Resumes after an awaited RemoveAsync. GetResult rethrows its failure; otherwise the
        /// account list is read again.
        /// </summary>
        internal sealed class RemoveAccountsContinuation : FSharpFunc<Unit, TaskBuilder.Step<Unit>>
        {
            public IPublicClientApplication pca;
            public AccountsRef Accounts;
            public TaskAwaiter Awaiter;

            internal RemoveAccountsContinuation(IPublicClientApplication pca, AccountsRef accounts, TaskAwaiter awaiter)
            {
                this.pca = pca;
                Accounts = accounts;
                Awaiter = awaiter;
            }

            public override TaskBuilder.Step<Unit> Invoke(Unit unused)
            {
                Awaiter.GetResult();
                return GetAccountsAndStore(pca, Accounts, null);
            }
        }

        /// <summary>
        /// One loop iteration: removes the first account of the current list, then refreshes the
        /// list. First needs a non-empty list, which HasAccounts checks before each call.
        /// </summary>
        internal sealed class RemoveAccountLoopBody : FSharpFunc<Unit, TaskBuilder.Step<Unit>>
        {
            public IPublicClientApplication pca;
            public AccountsRef Accounts;

            internal RemoveAccountLoopBody(IPublicClientApplication pca, AccountsRef accounts)
            {
                this.pca = pca;
                Accounts = accounts;
            }

            public override TaskBuilder.Step<Unit> Invoke(Unit unused)
            {
                // If RemoveAsync finished synchronously, the list is read again inline; otherwise
                // the step awaits and continues in RemoveAccountsContinuation.
                TaskAwaiter awaiter = pca.RemoveAsync(Accounts.contents.First()).GetAwaiter();
                if (awaiter.IsCompleted)
                {
                    awaiter.GetResult();
                    return GetAccountsAndStore(pca, Accounts, null);
                }
                return TaskBuilder.Step<Unit>.NewAwait(awaiter, new RemoveAccountsContinuation(pca, Accounts, awaiter));
            }
        }

        /// <summary>
        /// Starts the removal loop over a ref cell shared by the condition, the body and
        /// AccountsSetter.
        /// </summary>
        internal sealed class RemoveAccountsLoop : FSharpFunc<AccountList, TaskBuilder.Step<Unit>>
        {
            public IPublicClientApplication pca;

            internal RemoveAccountsLoop(IPublicClientApplication pca)
            {
                this.pca = pca;
            }

            public override TaskBuilder.Step<Unit> Invoke(AccountList accounts)
            {
                AccountsRef remaining = new AccountsRef(accounts);
                // Example: with two cached accounts the body runs twice, each time removing one
                // and reading the list again. The loop stops when a re-read returns no accounts;
                // an empty initial list skips the body entirely.
                return ContextSensitive.task.While(new HasAccounts(remaining), new RemoveAccountLoopBody(pca, remaining));
            }
        }

        internal sealed class GetAccountsThenLoop : FSharpFunc<Unit, TaskBuilder.Step<Unit>>
        {
            public IPublicClientApplication pca;

            internal GetAccountsThenLoop(IPublicClientApplication pca)
            {
                this.pca = pca;
            }

            public override TaskBuilder.Step<Unit> Invoke(Unit unused)
            {
                // The loop starts from the client's current cached accounts.
                return BindTask(pca.GetAccountsAsync(), new RemoveAccountsLoop(pca));
            }
        }

        /// <summary>
        /// Logs the failure and swallows it, so account removal always completes with unit.
        /// </summary>
        internal sealed class LogRemovalError : FSharpFunc<Exception, TaskBuilder.Step<Unit>>
        {
            internal static readonly LogRemovalError Instance = new LogRemovalError();

            internal LogRemovalError()
            {
            }

            public override TaskBuilder.Step<Unit> Invoke(Exception error)
            {
                Log.Exception(error, "Error removing accounts");
                return ContextSensitive.task.Zero();
            }
        }

        internal sealed class RemoveAccountsWithErrorHandling : FSharpFunc<Unit, TaskBuilder.Step<Unit>>
        {
            public IPublicClientApplication pca;

            internal RemoveAccountsWithErrorHandling(IPublicClientApplication pca)
            {
                this.pca = pca;
            }

            public override TaskBuilder.Step<Unit> Invoke(Unit unused)
            {
                // Entry point of account removal for an existing client. A failure partway leaves
                // any remaining accounts in place.
                return TaskBuilder.tryWith<Unit>(new GetAccountsThenLoop(pca), LogRemovalError.Instance);
            }
        }

        internal sealed class AccountsSetter : FSharpFunc<AccountList, TaskBuilder.Step<Unit>>
        {
            public AccountsRef Accounts;

            internal AccountsSetter(AccountsRef accounts)
            {
                Accounts = accounts;
            }

            public override TaskBuilder.Step<Unit> Invoke(AccountList accounts)
            {
                // Replaces the contents of the ref cell instead of appending to it.
                Accounts.contents = accounts;
                return ContextSensitive.task.Zero();
            }
        }

        /// <summary>
        /// Publishes a B2C data result to the mutable and persists it: an Ok result saves its data
        /// and an Error saves None.
        /// </summary>
        internal sealed class SaveB2CDataResult : FSharpFunc<B2CDataResult, Unit>
        {
            public Gjallarhorn.IMutatable<B2CDataResult> b2cDataResultMutable;

            internal SaveB2CDataResult(Gjallarhorn.IMutatable<B2CDataResult> b2cDataResultMutable)
            {
                this.b2cDataResultMutable = b2cDataResultMutable;
            }

            public override Unit Invoke(B2CDataResult value)
            {
                // The mutable is updated before the save, so observers see the new value even if
                // saving throws.
                b2cDataResultMutable.Value = value;
                FSharpOption<B2CData> saved;
                if (value.IsError)
                {
                    saved = null;
                }
                else
                {
                    saved = FSharpOption<B2CData>.Some(value.ResultValue);
                }
                LocalDb.Dictionary.saveB2CData(saved);
                return null;
            }
        }

        /// <summary>
        /// Predicate that is true for Ok results.
        /// </summary>
        internal sealed class IsSuccessful : FSharpFunc<B2CDataResult, bool>
        {
            internal static readonly IsSuccessful Instance = new IsSuccessful();

            internal IsSuccessful()
            {
            }

            public override bool Invoke(B2CDataResult value)
            {
                return !value.IsError;
            }
        }

        /// <summary>
        /// Extracts the provider from an Ok result; an Error gives None.
        /// </summary>
        internal sealed class ProviderFromResult : FSharpFunc<B2CDataResult, FSharpOption<AuthenticationProvider>>
        {
            internal static readonly ProviderFromResult Instance = new ProviderFromResult();

            internal ProviderFromResult()
            {
            }

            public override FSharpOption<AuthenticationProvider> Invoke(B2CDataResult value)
            {
                if (value.IsError)
                {
                    return null;
                }
                return FSharpOption<AuthenticationProvider>.Some(value.ResultValue.AuthenticationProvider);
            }
        }

        /// <summary>
        /// Maps the reset outcome to a user-facing message. Only PasswordResetOk counts as success,
        /// and every other LoginError gives the failure message.
        /// </summary>
        internal sealed class PasswordChangeMessage : FSharpFunc<LoginError, FSharpAsync<FSharpResult<string, string>>>
        {
            internal static readonly PasswordChangeMessage Instance = new PasswordChangeMessage();

            internal PasswordChangeMessage()
            {
            }

            public override FSharpAsync<FSharpResult<string, string>> Invoke(LoginError outcome)
            {
                FSharpResult<string, string> message;
                if (outcome.IsPasswordResetOk)
                {
                    message = FSharpResult<string, string>.NewOk("Password changed.");
                }
                else
                {
                    message = FSharpResult<string, string>.NewError("Unable to change the password.");
                }
                return AsyncBuilder.Return(message);
            }
        }

        internal sealed class PasswordResetAsync : FSharpFunc<Unit, FSharpAsync<FSharpResult<string, string>>>
        {
            public AuthenticationStore Store;

            internal PasswordResetAsync(AuthenticationStore store)
            {
                Store = store;
            }

            public override FSharpAsync<FSharpResult<string, string>> Invoke(Unit unused)
            {
                // The service's task-based reset is adapted to F# async, and its outcome is then
                // turned into a message.
                FSharpAsync<LoginError> reset = FSharpAsync.AwaitTask(Store.authService.PasswordReset());
                return AsyncBuilder.Bind(reset, PasswordChangeMessage.Instance);
            }
        }

        internal sealed class LogoutCall : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            public AuthenticationStore Store;

            internal LogoutCall(AuthenticationStore store)
            {
                Store = store;
            }

            public override FSharpAsync<Unit> Invoke(Unit unused)
            {
                // Defers to the store's logout, which builds its computation when invoked.
                return Store.logout();
            }
        }

        internal sealed partial class LogoutSignal : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            public AuthenticationStore @this;
            internal LogoutSignal(AuthenticationStore this_) { this.@this = this_; }

            public override FSharpAsync<Unit> Invoke(Unit unused)
            {
                // Sets the result to LoggedOut before raising loggedOut, so handlers of the event
                // already see the logged-out state.
                @this.setB2CDataResult.Invoke(B2CDataResult.NewError(LoginError.LoggedOut));
                @this.loggedOut.Trigger(null);
                return AsyncBuilder.Zero();
            }
        }

        internal sealed partial class LogoutFlow : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            public AuthenticationStore @this;

            public override FSharpAsync<Unit> Invoke(Unit unused)
            {
                // Service logout runs only when there is current Ok data. With an Error result,
                // such as after an earlier logout, only the local signal runs.
                B2CDataResult current = @this.b2cDataResult.Value;
                FSharpAsync<Unit> serviceLogout;
                if (current.IsError)
                {
                    serviceLogout = AsyncBuilder.Zero();
                }
                else
                {
                    serviceLogout = FSharpAsync.AwaitTask(@this.authService.LogoutAsync(current.ResultValue));
                }
                // Delay makes the signal run after the service logout completes, not when the flow
                // is built.
                FSharpAsync<Unit> signal = AsyncBuilder.Delay(new LogoutSignal(@this));
                return AsyncBuilder.Combine(serviceLogout, signal);
            }
        }

        /// <summary>
        /// Builds the (token, refreshed) tuple after a refresh: a failure gives (None, false) and a
        /// success gives (Some token, true).
        /// </summary>
        internal sealed class RefreshTokenTuple : FSharpFunc<Unit, FSharpAsync<TokenTuple>>
        {
            public RefreshResult refreshResult;

            internal RefreshTokenTuple(RefreshResult refreshResult)
            {
                this.refreshResult = refreshResult;
            }

            public override FSharpAsync<TokenTuple> Invoke(Unit unused)
            {
                TokenTuple tokens;
                if (refreshResult.IsError)
                {
                    tokens = new TokenTuple(null, false);
                }
                else
                {
                    tokens = new TokenTuple(FSharpOption<string>.Some(refreshResult.ResultValue.AccessToken), true);
                }
                return AsyncBuilder.Return(tokens);
            }
        }

        internal sealed partial class RefreshResultHandler : FSharpFunc<RefreshResult, FSharpAsync<TokenTuple>>
        {
            public AuthenticationStore @this;
            public B2CData oldB2cData;
            internal RefreshResultHandler(AuthenticationStore this_, B2CData oldB2cData_) { this.@this = this_; this.oldB2cData = oldB2cData_; }

            /// <summary>
            /// On failure the store is logged out before the tuple is produced.
            /// </summary>
            public override FSharpAsync<TokenTuple> Invoke(RefreshResult refreshResult)
            {
                FSharpAsync<Unit> update;
                if (refreshResult.IsError)
                {
                    Log.Error("Failed refresh. Logging out. Error: " + refreshResult.ErrorValue);
                    update = @this.logout();
                }
                else
                {
                    RefreshAccessTokenResult refreshed = refreshResult.ResultValue;
                    // On success only the token and expiry change; user name, email, account
                    // identifier and provider are copied from the previous data.
                    B2CData updated = new B2CData(refreshed.AccessToken, refreshed.AccessTokenExpiration, oldB2cData.UserName, oldB2cData.Email, oldB2cData.AccountIdentifier, oldB2cData.AuthenticationProvider);
                    @this.setB2CDataResult.Invoke(B2CDataResult.NewOk(updated));
                    update = AsyncBuilder.Zero();
                }
                // The tuple is built only after the logout or the update has run, because Combine
                // sequences the two.
                FSharpAsync<TokenTuple> tokens = AsyncBuilder.Delay(new RefreshTokenTuple(refreshResult));
                return AsyncBuilder.Combine(update, tokens);
            }
        }

        internal sealed partial class AccessTokenProvider : FSharpFunc<Unit, FSharpAsync<TokenTuple>>
        {
            public AuthenticationStore @this;

            public override FSharpAsync<TokenTuple> Invoke(Unit unused)
            {
                // Returns (Some token, false) when the stored expiry is strictly later than now,
                // without calling the service. An expiry equal to or before now triggers a
                // refresh. The second item is true only after a successful refresh.
                B2CDataResult current = @this.b2cDataResult.Value;
                if (!current.IsError)
                {
                    B2CData data = current.ResultValue;
                    if (LanguagePrimitives.HashCompare.GenericGreaterThanIntrinsic(data.AccessTokenExpiration, Instant.Now))
                    {
                        return AsyncBuilder.Return(new TokenTuple(FSharpOption<string>.Some(data.AccessToken), false));
                    }
                    FSharpAsync<RefreshResult> refresh = FSharpAsync.AwaitTask(@this.authService.RefreshAccessToken(data));
                    return AsyncBuilder.Bind(refresh, new RefreshResultHandler(@this, data));
                }
                // With no stored data the result is (None, false) and no refresh is tried.
                return AsyncBuilder.Return(new TokenTuple(null, false));
            }
        }

        /// <summary>
        /// Final step of a successful login: turns the outcome of saving the user into the B2C data
        /// result.
        /// </summary>
        internal sealed class LoginEventLogger : FSharpFunc<UnitResult, FSharpAsync<B2CDataResult>>
        {
            public AuthenticationProvider provider;
            public B2CData newStatus;

            internal LoginEventLogger(AuthenticationProvider provider, B2CData newStatus)
            {
                this.provider = provider;
                this.newStatus = newStatus;
            }

            public override FSharpAsync<B2CDataResult> Invoke(UnitResult saveResult)
            {
                B2CDataResult outcome;
                if (saveResult.IsError)
                {
                    // A failed save replaces the successful login with the save's error, so the
                    // store ends up with an Error result.
                    outcome = B2CDataResult.NewError(saveResult.ErrorValue);
                }
                else
                {
                    // A "login" analytics event with the provider's name is logged only when the
                    // save succeeded.
                    Log.EventWithParameters("login", ExtraTopLevelOperators.CreateDictionary(new[] { Tuple.Create("method", AuthenticationProviderModule.name(provider)) }));
                    outcome = B2CDataResult.NewOk(newStatus);
                }
                return AsyncBuilder.Return(outcome);
            }
        }

        internal sealed class CreateOrUpdateUserStep : FSharpFunc<Unit, FSharpAsync<B2CDataResult>>
        {
            public FSharpFunc<string, FSharpFunc<UserInfo, FSharpAsync<UnitResult>>> createOrUpdateUser;
            public AuthenticationProvider provider;
            public AppAuthenticationResult AuthResult;
            public B2CData newStatus;

            internal CreateOrUpdateUserStep(FSharpFunc<string, FSharpFunc<UserInfo, FSharpAsync<UnitResult>>> createOrUpdateUser, AuthenticationProvider provider, AppAuthenticationResult authResult, B2CData newStatus)
            {
                this.createOrUpdateUser = createOrUpdateUser;
                this.provider = provider;
                AuthResult = authResult;
                this.newStatus = newStatus;
            }

            public override FSharpAsync<B2CDataResult> Invoke(Unit unused)
            {
                // createOrUpdateUser is curried. It is called with the access token first and the
                // user info second.
                FSharpAsync<UnitResult> save = FSharpFunc<string, UserInfo>.InvokeFast(createOrUpdateUser, AuthResult.AccessToken, AuthResult.UserInfo);
                return AsyncBuilder.Bind(save, new LoginEventLogger(provider, newStatus));
            }
        }

        /// <summary>
        /// Drops the data so that an Ok B2C result maps to Ok unit.
        /// </summary>
        internal sealed class IgnoreB2CData : FSharpFunc<B2CData, Unit>
        {
            internal static readonly IgnoreB2CData Instance = new IgnoreB2CData();

            internal IgnoreB2CData()
            {
            }

            public override Unit Invoke(B2CData data)
            {
                return null;
            }
        }

        internal sealed partial class B2CResultSetter : FSharpFunc<B2CDataResult, FSharpAsync<UnitResult>>
        {
            public AuthenticationStore @this;
            internal B2CResultSetter(AuthenticationStore this_) { this.@this = this_; }

            public override FSharpAsync<UnitResult> Invoke(B2CDataResult result)
            {
                // The store receives the result whether it is Ok or Error, and the result is then
                // reported back with the data removed; an Error keeps its LoginError.
                @this.setB2CDataResult.Invoke(result);
                UnitResult mapped = ResultModule.Map(IgnoreB2CData.Instance, result);
                return AsyncBuilder.Return(mapped);
            }
        }

        internal sealed partial class AuthResultHandler : FSharpFunc<LoginResult, FSharpAsync<UnitResult>>
        {
            public AuthenticationStore @this;
            public FSharpFunc<string, FSharpFunc<UserInfo, FSharpAsync<UnitResult>>> createOrUpdateUser;
            public AuthenticationProvider provider;
            internal AuthResultHandler(AuthenticationStore this_, FSharpFunc<string, FSharpFunc<UserInfo, FSharpAsync<UnitResult>>> createOrUpdateUser_, AuthenticationProvider provider_) { this.@this = this_; this.createOrUpdateUser = createOrUpdateUser_; this.provider = provider_; }

            /// <summary>
            /// A failed login passes straight through as an Error B2C result. A successful one
            /// builds new B2C data, with the user's first name in the user-name slot, and saves the
            /// user before the result is stored.
            /// </summary>
            public override FSharpAsync<UnitResult> Invoke(LoginResult loginResult)
            {
                FSharpAsync<B2CDataResult> status;
                if (loginResult.IsError)
                {
                    status = AsyncBuilder.Return(B2CDataResult.NewError(loginResult.ErrorValue));
                }
                else
                {
                    AppAuthenticationResult authResult = loginResult.ResultValue;
                    B2CData newStatus = new B2CData(authResult.AccessToken, authResult.AccessTokenExpiration, authResult.UserInfo.FirstName, authResult.UserInfo.Email, authResult.AccountIdentifier, authResult.UserInfo.AuthProvider);
                    // Delay defers the save until the bind runs it.
                    status = AsyncBuilder.Delay(new CreateOrUpdateUserStep(createOrUpdateUser, provider, authResult, newStatus));
                }
                return AsyncBuilder.Bind(status, new B2CResultSetter(@this));
            }
        }

        internal sealed partial class AuthenticateFlow : FSharpFunc<Unit, FSharpAsync<UnitResult>>
        {
            public AuthenticationStore @this;
            public FSharpFunc<string, FSharpFunc<UserInfo, FSharpAsync<UnitResult>>> createOrUpdateUser;
            public AuthenticationProvider provider;
            public bool useEmbeddedWebView;

            public override FSharpAsync<UnitResult> Invoke(Unit unused)
            {
                // Entry point of the store's authenticate flow. It runs the service login, then
                // AuthResultHandler saves the user and stores the outcome.
                FSharpAsync<LoginResult> login = FSharpAsync.AwaitTask(@this.authService.Authenticate(provider, useEmbeddedWebView));
                return AsyncBuilder.Bind(login, new AuthResultHandler(@this, createOrUpdateUser, provider));
            }
        }
    }
}
