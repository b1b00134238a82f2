/*
 * Holds a user's identity and sign-in provider details together with an access token and the
 * instant at which it expires.
 */
using FSUtils;
using Microsoft.FSharp.Core;
using System;

namespace Model.UsersAndInstitutions
{
    [Serializable]
    [CompilationMapping(SourceConstructFlags.ObjectType)]
    public partial class B2CData
    {
        internal string userName;

        internal string email;

        internal AuthenticationProvider authProvider;

        internal string accountIdentifier;

        internal Instant accessTokenExpiration;

        internal string accessToken;
    }
}
