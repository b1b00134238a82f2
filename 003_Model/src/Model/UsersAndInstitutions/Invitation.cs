/*
 * Holds an invitee's first name, last name and email, the kind of invitation, when it was made,
 * and an institutional status.
 */
using System;

namespace Model.UsersAndInstitutions
{
    [Serializable]
    public partial class Invitation
    {
        internal String lastName;
        internal Model.UsersAndInstitutions.InvitationType invitationType;
        internal FSUtils.Instant invitationDate;
        internal Model.UsersAndInstitutions.InstitutionalStatus instStatus;
        internal string firstName;
        internal string email;
    }
}
