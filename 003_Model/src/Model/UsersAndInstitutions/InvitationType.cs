/*
 * Kinds of invitation: create a user, or which account to suggest.
 */
using System;

namespace Model.UsersAndInstitutions
{
    [Serializable]
    public enum InvitationType
    {
        CreateADUser = 0,
        SuggestUseSchoolAccount = 1,
        SuggestAnyAccount = 2,
    }

}
