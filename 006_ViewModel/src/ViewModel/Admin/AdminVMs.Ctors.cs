/*
 * Constructors of three admin view models. Each stores the server connection and institution it is
 * given, and creates its observable message cells empty, with null as the F# None. InviteUserVM
 * and UploadUsersVM also keep the callback for the invitation list. InviteCodesVM starts fetching
 * its codes as soon as it is built.
 */
using System.Collections.Immutable;
using Gjallarhorn;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Model.UsersAndInstitutions;
using Mutable = Gjallarhorn.Internal;

namespace ViewModel.Admin
{
    public partial class InviteUserVM
    {
        /// <summary>Invites people to the institution; updateInvitations refreshes the admin's invitation list.</summary>
        public InviteUserVM(ServerComm.ServerComm serverComm, Institution inst, FSharpFunc<Unit, FSharpAsync<Unit>> updateInvitations)
        {
            this.serverComm = serverComm;
            this.inst = inst;
            this.updateInvitations = updateInvitations;
            // The cell starts with no result message. A null FSharpOption is how F# represents
            // None.
            this.msgResult = new Mutable.Mutable<FSharpOption<FSharpResult<string, string>>>(null);
        }
    }

    public partial class UploadUsersVM
    {
        /// <summary>Invites the people listed in a file; updateInvitations refreshes the admin's invitation list.</summary>
        public UploadUsersVM(ServerComm.ServerComm serverClient, Institution institution, FSharpFunc<Unit, FSharpAsync<Unit>> updateInvitations)
        {
            this.ServerClient = serverClient;
            this.institution = institution;
            this.updateInvitations = updateInvitations;
            // All four cells start as None: no add result, no alert, no load result and no list of
            // people being invited.
            this.addUsersMsg = new Mutable.Mutable<FSharpOption<FSharpResult<string, string>>>(null);
            this.displayAlertMsg = new Mutable.Mutable<FSharpOption<string>>(null);
            this.loadUsersMsg = new Mutable.Mutable<FSharpOption<FSharpResult<string, string>>>(null);
            this.invitingStudents = new Mutable.Mutable<FSharpOption<ImmutableArray<Invitation>>>(null);
        }
    }

    public partial class InviteCodesVM
    {
        /// <summary>The codes for joining the institution: none are shown until they are fetched, which starts now.</summary>
        public InviteCodesVM(ServerComm.ServerComm serverClient, Institution inst)
        {
            this.ServerClient = serverClient;
            this.inst = inst;
            this.inviteCodesDisplayAlert = new Mutable.Mutable<FSharpOption<string>>(null);
            this.instClassMsgLabelResult = new Mutable.Mutable<FSharpOption<FSharpResult<string, string>>>(null);
            this.inviteCodes = new Mutable.Mutable<FSharpOption<InviteCodeDisplayData[]>>(null);
            // FSharpAsync.Start runs the fetch on the thread pool without waiting for it, and null
            // passes no cancellation token. It is the last step, so every field and cell is
            // already set when the asynchronous work begins.
            FSharpAsync.Start(updateInvitationCodes(), null);
        }
    }
}
