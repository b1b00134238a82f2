using System;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using ServerComm.Helpers;

namespace ServerComm
{
    public partial class ServerComm
    {
        /// <summary>
        /// The connection to the server for the signed-in user of authStore: requests carry that
        /// user's access token, and logging out forgets the server data held for the user.
        /// </summary>
        public ServerComm(Authentication.AuthenticationStore authStore)
        {
            this.authStore = authStore;
            this.responder = new ServerResponder { postManyToServer = NetworkPosterAndResponder.postManyToServer(authStore) };
            CommonExtensions.AddToObservable(authStore.loggedOut.Publish, GraphRendering.AccessWorkflows.LogoutResetAction.Instance);
        }

        /// <summary>
        /// Invites a person to the institution (one of the user's institutions) in the given role.
        /// </summary>
        public FSharpAsync<FSharpResult<Unit, string>> SendInvitation(string email, string firstName, string lastName, Model.UsersAndInstitutions.Role role, short instId, Model.UsersAndInstitutions.InvitationType invType) =>
            ExtraTopLevelOperators.DefaultAsyncBuilder.Delay(FuncConvert.FromFunc<Unit, FSharpAsync<FSharpResult<Unit, string>>>(_ =>
            {
                var status = ListModule.TryFind(FuncConvert.FromFunc<Model.UsersAndInstitutions.InstitutionalStatus, bool>(st => st.Institution.Id == instId), ServerCommDataStore.currInstitutions.Value);
                if (status == null)
                    return ExtraTopLevelOperators.DefaultAsyncBuilder.Return(FSharpResult<Unit, string>.NewError("Not a member of that institution"));
                var invitation = new Model.UsersAndInstitutions.Invitation(firstName, lastName, email.ToLower(), new Model.UsersAndInstitutions.InstitutionalStatus(status.Value.Institution, role), FSUtils.Instant.Now, invType);
                return FSUtils.Async.map(OkOrError, responder.PostToServer.Invoke(Model.ApiMessage.Message.NewInviteUserToInstitution(invitation)));
            }));

        /// <summary>Withdraws the invitation sent to the e-mail from the current institution.</summary>
        public FSharpAsync<FSharpResult<Unit, string>> TryCancelInviation(string email) =>
            ExtraTopLevelOperators.DefaultAsyncBuilder.Delay(FuncConvert.FromFunc<Unit, FSharpAsync<FSharpResult<Unit, string>>>(_ =>
            {
                var status = ServerCommDataStore.currInstStatus.Value;
                if (status == null)
                    return ExtraTopLevelOperators.DefaultAsyncBuilder.Return(FSharpResult<Unit, string>.NewError("No current institution"));
                return FSUtils.Async.map(OkOrError, responder.PostToServer.Invoke(Model.ApiMessage.Message.NewCancelInvitation(email, status.Value.Institution.Id)));
            }));

        private static readonly FSharpFunc<Model.ApiMessage.Response, FSharpResult<Unit, string>> OkOrError =
            FuncConvert.FromFunc<Model.ApiMessage.Response, FSharpResult<Unit, string>>(r =>
                r.IsOk ? FSharpResult<Unit, string>.NewOk(null)
                : r.IsError ? FSharpResult<Unit, string>.NewError(((Model.ApiMessage.Response.Error)r).Item)
                : FSharpResult<Unit, string>.NewError("Unexpected Response type"));

        /// <summary>The responder, under the name the workflows use.</summary>
        internal ServerResponder sr => responder;
    }
}
