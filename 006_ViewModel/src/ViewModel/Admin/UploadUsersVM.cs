/*
 * Parses uploaded file text into a preview of invitations, then submits them as a separate step.
 * LoadUsers runs at once: it clears the earlier outputs and parses with
 * InvitationHandlers.TryCombineFileText. It then sets either the invitation preview or an error
 * message. AddMultipleUsers returns a delayed async that wraps UploadUsersSubmit with this
 * instance. The outputs are published as read-only signals.
 */
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Control;
using Gjallarhorn;
using System.Collections.Immutable;

using Model.UsersAndInstitutions;

using GraphRendering;

namespace ViewModel.Admin {
    public partial class UploadUsersVM {

        internal FSharpFunc<Unit, FSharpAsync<Unit>>
            updateInvitations;

        internal ServerComm.ServerComm ServerClient;
        internal Institution institution;

        // Outputs
        internal IMutatable<FSharpOption<FSharpResult<string, string>>> addUsersMsg;
        internal IMutatable<FSharpOption<string>> displayAlertMsg;
        internal IMutatable<FSharpOption<FSharpResult<string, string>>> loadUsersMsg;
        internal IMutatable<FSharpOption<ImmutableArray<Invitation>>> invitingStudents;
        public void LoadUsers
            ( InvitationType invType
            , string[] fileText
            ) {
            // Null is how an F# option's None is represented. Clearing both outputs first keeps a
            // stale preview or message from an earlier load from lingering.
            invitingStudents.Value = null;
            loadUsersMsg.Value = null;
            // With no file texts there is nothing to parse. The result is Error "No file loaded.",
            // and the preview stays None.
            if (fileText.Length == 0) {
                loadUsersMsg.Value = FSharpOption<FSharpResult<string, string>>.Some(FSharpResult<string, string>.NewError($"No file loaded."));
                    return;
            }

            // nonempty combined text
            FSharpResult<ImmutableArray<Invitation>, string> maybeInvitations =
                InvitationHandlers.TryCombineFileText(this, invType, fileText);

            // On success only the preview is set and the message stays None. On failure the
            // parser's text becomes an Error message and the preview stays None, so at most one
            // output is Some after a call.
            if (maybeInvitations.IsOk) {
                ImmutableArray<Invitation> invitationsArray = maybeInvitations.ResultValue;
                invitingStudents.Value =
                    FSharpOption<ImmutableArray<Invitation>>.Some(invitationsArray);
                return;
            }
            var msg = maybeInvitations.ErrorValue;
            loadUsersMsg.Value =
                FSharpOption<FSharpResult<string, string>>.Some(
                    FSharpResult<string, string>.NewError(msg));
        }

        /// <summary>
        /// classIdOpt is passed to the handler unchanged. Nothing is uploaded until the returned
        /// async is started.
        /// </summary>
        public FSharpAsync<Unit> AddMultipleUsers(FSharpOption<int> classIdOpt) {
            return ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(
                new InvitationHandlers.UploadUsersSubmit(this, classIdOpt));
        }

        public ISignal<FSharpOption<FSharpResult<string, string>>> LoadUsersMsg => loadUsersMsg.AsSignal;
        public ISignal<FSharpOption<FSharpResult<string, string>>> AddUsersMsg => addUsersMsg.AsSignal;
        public ISignal<FSharpOption<string>> DisplayAlertMsg => displayAlertMsg.AsSignal;
        public ISignal<FSharpOption<ImmutableArray<Invitation>>> InvitingStudents => invitingStudents.AsSignal;
    }
}
