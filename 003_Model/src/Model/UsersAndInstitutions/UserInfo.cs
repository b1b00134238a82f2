/*
 * Holds a user's name and email, the provider that authenticated them, and a Guid user identifier.
 */
using System;


namespace Model.UsersAndInstitutions
{
    [Serializable]
    public partial class UserInfo
    {
        internal string lastName;
        internal string firstName;
        internal string email;
        internal Model.UsersAndInstitutions.AuthenticationProvider authProvider;
        internal Guid aDUserId;
    }

}
