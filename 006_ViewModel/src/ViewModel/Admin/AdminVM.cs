/*
 * Sends server requests for an institution's invitations as F# async values and keeps the
 * `invites` list of email and status pairs in step with the server. Each public async defers
 * starting its Task until it is run, so building the value sends nothing. A fetch replaces the
 * whole list. A cancel removes the matching emails locally when the server answers Ok, or when it
 * reports "User not found".
 */
using System;
using System.Threading.Tasks;
using Gjallarhorn;
using Model;
using Model.UsersAndInstitutions;
using static Model.ApiMessage;
using ServerComm;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Collections;

namespace ViewModel.Admin
{
  public partial class AdminVM
  {
    /// <summary>
    /// Delay waits to call updateInvitationsAsync until the async is started, so each run sends a
    /// new request instead of reusing one Task.
    /// </summary>
    public FSharpAsync<Unit> updateInvitations() =>
      ExtraTopLevelOperators.DefaultAsyncBuilder.Delay(
        FSharpFunc<Unit, FSharpAsync<Unit>>.FromConverter(_ => FSharpAsync.AwaitTask(updateInvitationsAsync())));

    private async Task updateInvitationsAsync()
    {
      var response = await FSharpAsync.StartAsTask(serverComm.sr.PostToServer.Invoke(Message.NewGetInstitutionInvitations(institution.Id)), null, null);
      if (response.IsInvitations)
      {
        var invites = ((Response.Invitations)response).Item;
        // Only the email and institutional status of each invitation are kept, and the mapped list
        // replaces `invites` outright rather than being merged into it.
        var emailStatus = ListModule.Map(FSharpFunc<Invitation, Tuple<string, InstitutionalStatus>>.FromConverter(inv => new Tuple<string, InstitutionalStatus>(inv.Email, inv.InstitutionalStatus)), invites);
        this.invites.Value = emailStatus;
      }
      else
        Log.Error("Unable to get invitations");
    }

    // This is also expected to remove the entry
    public static FSharpAsync<FSharpResult<string, string>> cancelInvite(AdminVM t, string email) =>
      ExtraTopLevelOperators.DefaultAsyncBuilder.Delay(
        FSharpFunc<Unit, FSharpAsync<FSharpResult<string, string>>>.FromConverter(_ => FSharpAsync.AwaitTask(cancelInviteAsync(t, email))));

    private async static Task<FSharpResult<string, string>> cancelInviteAsync(AdminVM t, string email)
    {
      var response = await FSharpAsync.StartAsTask(t.serverComm.sr.PostToServer.Invoke(Message.NewCancelInvitation(email, t.institution.Id)), null, null);
      if (response.IsOk)
      {
        RemoveInvitationsForEmail(t, email);
        return FSharpResult<string, string>.NewOk("Invite canceled");
      }
      else if (response.IsError && ((Response.Error)response).Item.Contains("User not found"))
      {
        // A "User not found" error still removes the local entry, because the server cannot hold
        // that invitation; the caller still gets the error text as an Error result.
        var error = ((Response.Error)response).Item;
        RemoveInvitationsForEmail(t, email);
        return FSharpResult<string, string>.NewError(error);
      }
      else if (response.IsError)
        return FSharpResult<string, string>.NewError(((Response.Error)response).Item);
      else
        return FSharpResult<string, string>.NewError("Unexpected Response type");
    }

    internal static void RemoveInvitationsForEmail(AdminVM t, string email)
    {
      // Keeps every pair whose email differs under an ordinal, case-sensitive comparison, so all
      // duplicates of the email are dropped; if the email is absent, the list's contents are
      // unchanged.
      t.invites.Value = ListModule.Filter(FSharpFunc<Tuple<string, InstitutionalStatus>, bool>.FromConverter(tupledArg =>
      {
        var invitedEmail = tupledArg.Item1;
        return !string.Equals(invitedEmail, email);
      }), t.invites.Value);
    }
  }
}
