/*
 * Declares the authentication contract: sign-in, password reset, access-token refresh and logout.
 * Failures come back as F# Result errors or as a LoginError.
 */
using System.Threading.Tasks;
using Microsoft.FSharp.Core;
using Model.UsersAndInstitutions;

namespace Authentication {
    public interface IAuthenticationService {
        Task<FSharpResult<AuthenticationResult, LoginError>> Authenticate(AuthenticationProvider p, bool isB2Csign);
        Task<LoginError> PasswordReset();
        Task<FSharpResult<RefreshAccessTokenResult, string>> RefreshAccessToken(B2CData b2CData);
        Task LogoutAsync(B2CData b2CData);
    }
}
