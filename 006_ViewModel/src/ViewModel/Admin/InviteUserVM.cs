/*
 * Validates a single invitation to the institution, sends it, and reports the outcome through
 * msgResult. invite returns a delayed async, and inviteAsync clears msgResult, then runs Validate.
 * Only when validation succeeds does it build the Invitation and post it. On success it starts a
 * refresh through updateInvitations without awaiting it, so the message is set before the list
 * reloads.
 */
using System;
using System.Threading.Tasks;
using Gjallarhorn;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Control;
using Model;
using Model.UsersAndInstitutions;
using static Model.ApiMessage;
using ServerComm;

namespace ViewModel.Admin
{
  public partial class InviteUserVM
  {
    private static FSharpAsync<Unit> invite(InviteUserVM t, string firstName, string lastName, string email, Role role, InvitationType invType) =>
      ExtraTopLevelOperators.DefaultAsyncBuilder.Delay(
        FSharpFunc<Unit, FSharpAsync<Unit>>.FromConverter(_ => FSharpAsync.AwaitTask(inviteAsync(t, firstName, lastName, email, role, invType))));

    private async static Task inviteAsync(InviteUserVM t, string firstName, string lastName, string email, Role role, InvitationType invType)
    {
      t.msgResult.Value = null;

      // If validation fails, its error text is shown unchanged and no request is sent.
      var valid = ViewModel.Admin.InviteUserVM.Validate(firstName, lastName, email);

      if (valid.IsOk)
      {
        // The email is lowercased with the current culture and the names are kept as typed; the
        // invitation is stamped with the current instant.
        var newInvitation = new Invitation(firstName, lastName, email.ToLower(), new InstitutionalStatus(t.inst, role), FSUtils.Instant.Now, invType);
        var res = await FSharpAsync.StartAsTask(t.serverComm.sr.PostToServer.Invoke(Message.NewInviteUserToInstitution(newInvitation)), null, null);
        if (res.IsOk)
        {
          // Invoke(null) passes F# unit; Start runs the refresh in the background while the
          // success message is set without waiting for it.
          var refreshInvitations = t.updateInvitations.Invoke(null);
          FSharpAsync.Start(refreshInvitations, null);
          t.msgResult.Value = FSharpOption<FSharpResult<string, string>>.Some(FSharpResult<string, string>.NewOk("The member has been added successfully."));
        }
        else if (res.IsError)
        {
          var error = ((Response.Error)res).Item;
          t.msgResult.Value = FSharpOption<FSharpResult<string, string>>.Some(FSharpResult<string, string>.NewError(error));
        }
        else
        {
          // An unexpected response type is logged, and the user sees a generic retry message
          // instead of details.
          Log.Error("Unexpected response type for InviteUser");
          t.msgResult.Value = FSharpOption<FSharpResult<string, string>>.Some(FSharpResult<string, string>.NewError("Unable to invite the user, please try again later."));
        }
      }
      else
      {
        var error = valid.ErrorValue;
        t.msgResult.Value = FSharpOption<FSharpResult<string, string>>.Some(FSharpResult<string, string>.NewError(error));
      }
    }
  }
}
