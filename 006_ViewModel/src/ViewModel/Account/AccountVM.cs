/*
 * Collects account actions and their message state. AcceptInvitation and ChangePassword start F#
 * async workflows at once and do not wait for them. Each workflow is built from an AccountActions
 * closure that gets this instance, so it can use ServerConnection and set the message mutables.
 * AccountMsg and InvitationsMsg are read-only views of those mutables.
 */
using Gjallarhorn;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Model;
using Model.UsersAndInstitutions;
using ViewModel.Login;
using GraphRendering;


namespace ViewModel.Account{
    public partial class AccountVM{

        internal ServerComm.ServerComm ServerConnection;

        internal IMutatable<FSharpOption<FSharpResult<string,string>>> accountMsg;
        internal IMutatable<FSharpOption<FSharpResult<string,string>>> invitationsMsg;

        internal ISignal<FSharpList<InstitutionalStatus>> InstitutionMemberships;
        public ISignal<FSharpList<InstitutionalStatus>> OtherInstitutalMemberships => InstitutionMemberships;


        /// <summary>
        /// Passing null as the cancellation token option is F# None, so the default token is used
        /// and the caller gets nothing to await.
        /// </summary>
        public void AcceptInvitation(InstitutionalStatus @is) => 
            FSharpAsync.Start(
                ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(new AccountActions.AcceptInvitationAsync(this, @is)),
                null
            );
        
        public void ChangePassword() => 
            FSharpAsync.Start(
                ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(new AccountActions.ChangePasswordAsync(this)),
                null
            );
        
        public ISignal<FSharpOption<FSharpResult<string, string>>> AccountMsg => accountMsg.AsSignal;
        public ISignal<FSharpOption<FSharpResult<string, string>>> InvitationsMsg => invitationsMsg.AsSignal;


        /// <summary>
        /// Unlike the two methods above, this only builds a delayed workflow, and nothing runs
        /// until the caller starts or awaits it.
        /// </summary>
        public FSharpAsync<Unit> DeleteUserAttempts() =>
            ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(new AccountActions.ClearUserDataAsync(this));
    }
}
