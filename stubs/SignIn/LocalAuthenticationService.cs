// Sign-in stand-in: signs a local account in behind Authentication.IAuthenticationService, in place of Azure AD B2C through MSAL, with tokens the replacement backend (stubs/Server) accepts.
using System;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using Authentication;
using FSUtils;
using Microsoft.FSharp.Core;
using Model.UsersAndInstitutions;

namespace SignIn
{
    /// <summary>
    /// One local account: whichever provider the login page asks for, this account signs in (as a
    /// local account) and gets a token signed with the shared secret, valid for TokenLifetime.
    /// Refreshing gives a new token until the account logs out. A local account has no password,
    /// so there is none to reset.
    /// </summary>
    public sealed class LocalAuthenticationService : IAuthenticationService
    {
        public static readonly TimeSpan TokenLifetime = TimeSpan.FromHours(1);

        readonly byte[] secret;
        readonly string email, firstName, lastName;
        readonly Guid accountGuid;
        volatile bool loggedOut;

        /// <summary>The account with this e-mail and name; secret null takes LocalTokens.DefaultSecret().</summary>
        public LocalAuthenticationService(string email, string firstName, string lastName, byte[] secret = null)
        {
            this.email = email;
            this.firstName = firstName;
            this.lastName = lastName;
            this.secret = secret ?? LocalTokens.DefaultSecret();
            // The same e-mail is the same account on every run.
            var hash = SHA256.HashData(Encoding.UTF8.GetBytes(email.Trim().ToLowerInvariant()));
            accountGuid = new Guid(hash.AsSpan(0, 16));
        }

        /// <summary>
        /// The account named by SIGNIN_EMAIL, SIGNIN_FIRST_NAME and SIGNIN_LAST_NAME; without them,
        /// the user of this machine (user@localhost).
        /// </summary>
        public static LocalAuthenticationService FromEnvironment()
        {
            string Env(string name, string otherwise)
            {
                var v = Environment.GetEnvironmentVariable(name);
                return string.IsNullOrWhiteSpace(v) ? otherwise : v.Trim();
            }
            var user = Environment.UserName;
            return new LocalAuthenticationService(Env("SIGNIN_EMAIL", user + "@localhost"), Env("SIGNIN_FIRST_NAME", user), Env("SIGNIN_LAST_NAME", "Local"));
        }

        public string AccountIdentifier => accountGuid.ToString();

        Tuple<string, Instant> NewToken()
        {
            var expires = DateTimeOffset.UtcNow + TokenLifetime;
            var token = LocalTokens.Issue(secret, new LocalTokenClaims
            {
                Subject = AccountIdentifier, Email = email, GivenName = firstName, FamilyName = lastName, Expires = expires,
            });
            return Tuple.Create(token, Instant.FromDateTimeOffset(expires));
        }

        public Task<FSharpResult<AuthenticationResult, LoginError>> Authenticate(AuthenticationProvider p, bool isB2Csign)
        {
            loggedOut = false;
            var t = NewToken();
            var info = new UserInfo(firstName, lastName, email, accountGuid, AuthenticationProvider.Local);
            return Task.FromResult(FSharpResult<AuthenticationResult, LoginError>.NewOk(new AuthenticationResult(info, t.Item1, t.Item2, AccountIdentifier)));
        }

        public Task<LoginError> PasswordReset() =>
            Task.FromResult(LoginError.NewPasswordResetNotHandledError("A local account has no password to reset."));

        public Task<FSharpResult<RefreshAccessTokenResult, string>> RefreshAccessToken(B2CData b2CData)
        {
            if (b2CData == null || b2CData.AccountIdentifier != AccountIdentifier)
                return Task.FromResult(FSharpResult<RefreshAccessTokenResult, string>.NewError("This account is not signed in here."));
            if (loggedOut)
                return Task.FromResult(FSharpResult<RefreshAccessTokenResult, string>.NewError("The account has logged out."));
            var t = NewToken();
            return Task.FromResult(FSharpResult<RefreshAccessTokenResult, string>.NewOk(new RefreshAccessTokenResult(t.Item1, t.Item2)));
        }

        public Task LogoutAsync(B2CData b2CData)
        {
            if (b2CData == null || b2CData.AccountIdentifier == AccountIdentifier) loggedOut = true;
            return Task.CompletedTask;
        }
    }
}
