/*
 * Holds the app's sign-in state and its error cases. The store's constructor turns the saved
 * session into an Ok result or a LoggedOut error and keeps it in one mutable. The authenticated
 * flag and the provider are signals mapped from that mutable, and the result setter is built over
 * the same mutable, so all three share one state. The Azure service only keeps its settings.
 * LoginError cases are either shared single instances or subclasses that carry a detail string,
 * and each is marked by a tag number.
 */
using System;
using System.Threading.Tasks;
using Gjallarhorn;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Microsoft.Identity.Client;
using M = Model.UsersAndInstitutions;

namespace Authentication
{
    public partial class AuthenticationStore
    {
        /// <summary>
        /// The sign-in state of the app: it starts from the session saved on the device (none means
        /// logged out), and every new result is saved again.
        /// </summary>
        public AuthenticationStore(IAuthenticationService authService)
        {
            this.authService = authService;
            // A null result means no session was saved, so the store starts in the LoggedOut error
            // state rather than Ok.
            var saved = LocalDb.Dictionary.getB2cData();
            var start = saved == null
                ? FSharpResult<M.B2CData, LoginError>.NewError(LoginError.LoggedOut)
                : FSharpResult<M.B2CData, LoginError>.NewOk(saved.Value);
            // This mutable is the one source of truth; the signals below are maps of it, so they
            // recompute whenever a new result is set.
            var b2cDataResultMutable = new Gjallarhorn.Internal.Mutable<FSharpResult<M.B2CData, LoginError>>(start);
            this.b2cDataResult = b2cDataResultMutable;
            this.setB2CDataResult = new GraphRendering.AuthFlowClosures.SaveB2CDataResult(b2cDataResultMutable);
            this.isAuthenticated = SignalModule.map(GraphRendering.AuthFlowClosures.IsSuccessful.Instance, b2cDataResultMutable);
            this.authProvider = SignalModule.map(GraphRendering.AuthFlowClosures.ProviderFromResult.Instance, b2cDataResultMutable);
            // Logout listeners subscribe through LoggedOut, which exposes this event's Publish.
            this.loggedOut = new FSharpEvent<Microsoft.FSharp.Core.Unit>();
        }

        /// <summary>Raised when the user logs out.</summary>
        public IObservable<Microsoft.FSharp.Core.Unit> LoggedOut => loggedOut.Publish;
    }

    public partial class AzureAuthenticationService
    {
        /// <summary>
        /// Sign-in through MSAL: platformAuthAction prepares each client application on the
        /// platform, parentActivityOrWindow hosts the interactive pages.
        /// </summary>
        public AzureAuthenticationService(FSharpFunc<IPublicClientApplication, Task> platformAuthAction, object parentActivityOrWindow, PlatformType.OS deviceOS, string appId, string[] scopes)
        {
            // The constructor only stores its arguments; no MSAL client is created here.
            this.platformAuthAction = platformAuthAction;
            this.parentActivityOrWindow = parentActivityOrWindow;
            this.deviceOS = deviceOS;
            this.appId = appId;
            this.scopes = scopes;
        }
    }

    public partial class LoginError
    {
        /// <summary>
        /// Cases without data are shared instances, one per tag (7 and 9), so every use gives back
        /// the same object.
        /// </summary>
        internal static readonly LoginError _unique_OtherError = new LoginError(7);
        internal static readonly LoginError _unique_ServerResponseTimeout = new LoginError(9);

        public static LoginError OtherError => _unique_OtherError;
        public static LoginError ServerResponseTimeout => _unique_ServerResponseTimeout;
        /// <summary>The same case as PasswordResetOk.</summary>
        public static LoginError PasswordResetSuccess => _unique_PasswordResetOk;
        /// <summary>The same case as UserCancelledAuthentication.</summary>
        public static LoginError UserSelectedCancel => _unique_UserCancelledAuthentication;

        /// <summary>
        /// Cases with data build a new object on each call, holding the given detail string.
        /// </summary>
        public static LoginError NewRefreshTokenFail(string _detail) => new RefreshTokenFail(_detail);
        public static LoginError NewPasswordResetNotHandledError(string _detail) => new PasswordResetNotHandledError(_detail);
        public static LoginError NewEmailAddressExists(string _detail) => new EmailAddressExists(_detail);

        /// <summary>
        /// Both properties test tag 4, the one case behind PasswordResetOk and
        /// PasswordResetSuccess, so they always give the same answer.
        /// </summary>
        public bool IsPasswordResetOk => _tag == 4;
        public bool IsPasswordResetSuccess => _tag == 4;

        [Serializable]
        public class RefreshTokenFail : LoginError
        {
            internal readonly string _detail;
            /// <summary>
            /// Each subclass passes its own fixed tag to the base (8 here, 10 and 11 below), which
            /// sets it apart from the data-free cases.
            /// </summary>
            internal RefreshTokenFail(string _detail) : base(8) { this._detail = _detail; }
        }

        [Serializable]
        public class PasswordResetNotHandledError : LoginError
        {
            internal readonly string _detail;
            internal PasswordResetNotHandledError(string _detail) : base(10) { this._detail = _detail; }
        }

        [Serializable]
        public class EmailAddressExists : LoginError
        {
            internal readonly string _detail;
            internal EmailAddressExists(string _detail) : base(11) { this._detail = _detail; }
        }
    }

    public sealed partial class AuthenticationResult
    {
        /// <summary>The signed-in user's details.</summary>
        public M.UserInfo UserInfo => User;
    }

    internal static partial class Queuer
    {
        internal partial class QueuerDetails
        {
            /// <summary>
            /// Keeps the given details text as it is.
            /// </summary>
            internal QueuerDetails(string details) { this.details = details; }
        }
    }
}
