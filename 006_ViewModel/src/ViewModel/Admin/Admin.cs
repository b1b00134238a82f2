using System;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Control;
using Gjallarhorn;
using ServerComm;
using Model.UsersAndInstitutions;
using Microsoft.FSharp.Collections;
using System.Threading.Tasks;
using Unit = Microsoft.FSharp.Core.Unit;

namespace ViewModel.Admin
{
    /// <summary>
    /// The ViewModel that handles sending a single user invitation
    /// </summary>
    [Serializable]
    public partial class InviteUserVM
    {
        /// <summary>
        /// AdminVM supplies this as a wrapper around its own updateInvitations; the argument is
        /// ignored.
        /// </summary>
        internal FSharpFunc<Microsoft.FSharp.Core.Unit, FSharpAsync<Microsoft.FSharp.Core.Unit>> updateInvitations;
        internal ServerComm.ServerComm serverComm;
        internal Institution inst;
        internal IMutatable<FSharpOption<FSharpResult<string, string>>> msgResult;
        /// <summary>
        /// Sends the invitation to the server and updates the internal Query to reflect that status
        /// </summary>
        /// <param name="email">the email of the user being invited</param>
        /// <param name="role">the role the user will be given</param>
        /// <returns>Qeury</returns>
        public FSharpAsync<Microsoft.FSharp.Core.Unit> InviteUser(string firstName, string lastName, string email, Role role, InvitationType invType) =>
            ExtraTopLevelOperators.DefaultAsyncBuilder.Delay(FSharpFunc<Unit, FSharpAsync<Unit>>.FromConverter(_ => FSharpAsync.AwaitTask(inviteUserTask(firstName, lastName, email, role, invType))));

        private async Task inviteUserTask(string firstName, string lastName, string email, Role role, InvitationType invType)
        {
            // This uses the same rule and message as Validate. Invalid input ends before any
            // server call, so the invitation list is not refreshed.
            if (!Validation.isEmail(email) || !Validation.isValidWordString(firstName) || !Validation.isValidWordString(lastName))
            {
                msgResult.Value = FSharpOption<FSharpResult<string, string>>.Some(FSharpResult<string, string>.NewError("Please input a valid name and email."));
                return;
            }
            // The list is refreshed both before and after sending. On a send error only the first
            // refresh has run.
            await FSharpAsync.StartAsTask(this.updateInvitations.Invoke(null), null, null);
            var res = await FSharpAsync.StartAsTask(serverComm.SendInvitation(email, firstName, lastName, role, inst.Id, invType), null, null);
            if(res.IsError)
            {
                msgResult.Value = FSharpOption<FSharpResult<string, string>>.Some(FSharpResult<string, string>.NewError(res.ErrorValue));
                return;
            }
            // The second refresh is awaited before the success message is posted, so the message
            // follows the refreshed list.
            await FSharpAsync.StartAsTask(this.updateInvitations.Invoke(null), null, null);
            msgResult.Value = FSharpOption<FSharpResult<string, string>>.Some(FSharpResult<string, string>.NewOk($"Sent invitation to {email}"));  
        }
        /// <summary>
        /// Last response from server, if successful
        /// </summary>
        public ISignal<FSharpOption<FSharpResult<string, string>>> MsgResult => msgResult.AsSignal;

        /// <summary>
        /// Determines if the names and the email are valid
        /// </summary>
        /// <param name="firstName">User's first name</param>
        /// <param name="lastName">User's last name</param>
        /// <param name="email">User's email</param>
        /// <returns>Ok if valid, error message otherwise</returns>
        public static FSharpResult<Unit, string> Validate(string firstName, string lastName, string email)
        {
            // Being static, this lets the view check input before calling InviteUser, which
            // repeats the same check.
            if (Validation.isEmail(email) && Validation.isValidWordString(firstName) && Validation.isValidWordString(lastName))
                return FSharpResult<Unit, string>.NewOk(null);
            return FSharpResult<Unit, string>.NewError("Please input a valid name and email.");
        }
    }

    /// <summary>
    /// Is the ViewModel that allows the user to invite another user to this institution
    /// </summary>
    [Serializable]
    public partial class AdminVM
    {
        internal ServerComm.ServerComm serverComm;
        internal Institution institution;
        internal IMutatable<FSharpList<Tuple<string, InstitutionalStatus>>> invites;
        internal ISignal<Class[]> classes;
        /// <summary>
        /// Gets list of invitations in a signal. Must be triggered with UpdateInvitations when change?
        /// </summary>
        public IMutatable<FSharpList<Tuple<string, InstitutionalStatus>>> Invites => invites;

        /// <summary>
        /// Cancels a specific invite. This must be sent by the admin view to that user-institution combo
        ///    Note: This function does not overwrite a roled-user with invited status user
        ///          i.e., clicking invite for a user who, e.g., is an admin, will not overwrite their role
        /// </summary>
        /// <param name="email">the email of the invited user whose invitation is being cancelled</param>
        /// <returns>Query Result</returns>
        public FSharpAsync<FSharpResult<string, string>> CancelInvite(string email) =>
            ExtraTopLevelOperators.DefaultAsyncBuilder.Delay(FSharpFunc<Unit, FSharpAsync<FSharpResult<string, string>>>.FromConverter(_ => FSharpAsync.AwaitTask(cancelInviteTask(email))));

        private async Task<FSharpResult<string, string>> cancelInviteTask(string email)
        {
            // There is no try block, so an exception from the request or the reload reaches the
            // caller of CancelInvite.
            var res = await FSharpAsync.StartAsTask(serverComm.TryCancelInviation(email), null, null);
            // The invitation list is reloaded whatever the server answered, before the result is
            // examined.
            await FSharpAsync.StartAsTask(this.updateInvitations(), null, null);
            if(res.IsOk)
                return FSharpResult<string,string>.NewOk("Canceled invitation");
            return FSharpResult<string,string>.NewError(res.ErrorValue);
        }

        /// <summary>
        /// a list of the institution's classes
        /// </summary>
        public ISignal<Class[]> Classes => classes;

        /// <summary>
        /// An InviteUserVM ViewModel using this class
        /// </summary>
        public InviteUserVM InviteUserVM => new InviteUserVM(serverComm, institution, FSharpFunc<Unit, FSharpAsync<Unit>>.FromConverter(_ => updateInvitations()));

        /// <summary>
        /// An UploadUsersVM using this class
        /// </summary>
        public UploadUsersVM UploadUsersVM => new UploadUsersVM(serverComm, institution, FSharpFunc<Unit, FSharpAsync<Unit>>.FromConverter(_ => updateInvitations()));

        /// <summary>
        /// An InviteCodesVM ViewModel using this class
        /// </summary>
        public InviteCodesVM InviteCodesVM => new InviteCodesVM(serverComm,institution);
    }
}
