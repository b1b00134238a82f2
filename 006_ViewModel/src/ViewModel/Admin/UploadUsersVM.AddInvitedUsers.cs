/*
 * Sends the uploaded list of invitations to the server in one request, tied to a class when
 * classIdOpt is Some. Errors go to addUsersMsg and success goes to displayAlertMsg. Both are
 * cleared at the start so that only this run's outcome is shown. On success, a refresh of the
 * invitation list is started without being awaited.
 */
using System;
using System.Threading.Tasks;
using System.Collections.Immutable;
using Gjallarhorn;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Control;
using static Microsoft.FSharp.Core.FSharpOption<string>;
using Model;
using Model.UsersAndInstitutions;
using static Model.ApiMessage;
using ServerComm;

namespace ViewModel.Admin
{
  public partial class UploadUsersVM
  {
    public static FSharpAsync<Unit> addInvitedUsers(UploadUsersVM t, FSharpOption<int> classIdOpt) =>
      ExtraTopLevelOperators.DefaultAsyncBuilder.Delay(
        FSharpFunc<Unit, FSharpAsync<Unit>>.FromConverter(_ => FSharpAsync.AwaitTask(addInvitedUsersAsync(t, classIdOpt))));

    private async static Task addInvitedUsersAsync(UploadUsersVM t, FSharpOption<int> classIdOpt)
    {
      t.addUsersMsg.Value = null;
      t.displayAlertMsg.Value = null;

      // If invitingStudents is None, nothing was uploaded, so no request is sent and an error
      // message is shown instead.
      if (t.invitingStudents.Value != null)
      {
        var invitations = t.invitingStudents.Value.Value;
        // classIdOpt is passed through unchanged; None sends the invitations without a class.
        var response = await FSharpAsync.StartAsTask(t.ServerClient.sr.PostToServer.Invoke(Message.NewInviteMultipleUsers(invitations, classIdOpt)), null, null);
        if (response.IsOk)
        {
          var refreshInvitations = t.updateInvitations.Invoke(null);
          // The refresh runs in the background, so the success alert is set without waiting for
          // the list to reload.
          FSharpAsync.Start(refreshInvitations, null);
          t.displayAlertMsg.Value = Some("The upload was successful, and invitations will be sent.");
        }
        else if (response.IsError)
        {
          var error = ((Response.Error)response).Item;
          t.addUsersMsg.Value = FSharpOption<FSharpResult<string, string>>.Some(FSharpResult<string, string>.NewError(error));
        }
        else
        {
          // Unexpected response types are logged as an exception, and the user sees a generic
          // error.
          Log.Exception(new System.ArgumentException("Unable to complete request for InviteMultipleUsers"), "");
          t.addUsersMsg.Value = FSharpOption<FSharpResult<string, string>>.Some(FSharpResult<string, string>.NewError("Unable to invite users"));
        }
      }
      else
      {
        t.addUsersMsg.Value = FSharpOption<FSharpResult<string, string>>.Some(FSharpResult<string, string>.NewError("You haven't uploaded any members"));
      }
    }
  }
}
