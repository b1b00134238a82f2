/*
 * Sends server requests for an institution's join codes and shows the results in the observable
 * `inviteCodes` array and in the message and alert fields. Every entry point wraps its Task in
 * Deferred, so a request goes out only when the returned F# async runs, and again on each run.
 * Each operation first clears instClassMsgLabelResult so that an old message does not stay on
 * screen; adding a code also clears the alert. Adding and removing edit the local array directly
 * instead of fetching the codes again.
 */
using System;
using System.Threading.Tasks;
using Gjallarhorn;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using static Microsoft.FSharp.Core.FSharpOption<string>;
using Model;
using Model.UsersAndInstitutions;
using static Model.ApiMessage;
using ServerComm;

namespace ViewModel.Admin
{
  public partial class InviteCodesVM
  {
    /// <summary>
    /// Without Delay, calling start would launch the Task as soon as the async value is built, not
    /// when it is run.
    /// </summary>
    private static FSharpAsync<Unit> Deferred(Func<Task> start) =>
      ExtraTopLevelOperators.DefaultAsyncBuilder.Delay(
        FSharpFunc<Unit, FSharpAsync<Unit>>.FromConverter(_ => FSharpAsync.AwaitTask(start())));

    public FSharpAsync<Unit> updateInvitationCodes() =>
      Deferred(() => updateInvitationCodesAsync());

    private async Task updateInvitationCodesAsync()
    {
      instClassMsgLabelResult.Value = null;
      var response = await FSharpAsync.StartAsTask(ServerClient.sr.PostToServer.Invoke(Message.NewGetCodesForJoiningInstitution(inst.Id)), null, null);
      if (response.IsCodesForJoiningInstitution)
      {
        var items = ((Response.CodesForJoiningInstitution)response).Item;
        // The server's array replaces any codes already held; a failed fetch leaves the old value
        // and only sets the error message.
        inviteCodes.Value = FSharpOption<InviteCodeDisplayData[]>.Some(items);
      }
      else
      {
        instClassMsgLabelResult.Value = FSharpOption<FSharpResult<string, string>>.
          Some(FSharpResult<string, string>.NewError("Could not retrieve codes."));
      }
    }

    public static FSharpAsync<Unit> addInviteCode(InviteCodesVM t, FSharpOption<Class> classOpt, FSharpOption<string> domainOpt) =>
      Deferred(() => addInviteCodeAsync(t, classOpt, domainOpt));

    private async static Task addInviteCodeAsync(InviteCodesVM t, FSharpOption<Class> classOpt, FSharpOption<string> domainOpt)
    {
      t.instClassMsgLabelResult.Value = null;
      t.inviteCodesDisplayAlert.Value = null;

      // A null F# option is None, meaning no user data is present; in that case only the error is
      // shown and no request is sent.
      if (ServerCommData.UserData.Value == null)
        t.instClassMsgLabelResult.Value = FSharpOption<FSharpResult<string, string>>
          .Some(FSharpResult<string, string>.NewError("User not recognised."));

      else
      {
        var email = ServerCommData.UserData.Value.Value.Email;

        if (domainOpt != null)
          // Verify that domain*@org.com is an email format
          if (!Validation.isEmail("dn@" + domainOpt.Value))
          {
            t.instClassMsgLabelResult.Value = FSharpOption<FSharpResult<string, string>>
              .Some(FSharpResult<string, string>.NewError("Enter a valid email suffix."));
            return;
          }

        // The class option is reduced to its Id for the request, and None passes through as None.
        var response = await FSharpAsync.StartAsTask(t.ServerClient.sr.PostToServer.Invoke(Message.NewCreateCodeToAddToInstitution(t.inst.Id, OptionModule.Map(FSharpFunc<Class, int>.FromConverter(c => c.Id), classOpt), domainOpt)), null, null);

        if (response.IsCodeString)
        {
          var codeInserted = ((Response.CodeString)response).code;

          // If codes were never loaded (None), the new code starts a one-element array; otherwise
          // it is appended. The display entry stores the class name rather than the Id.
          t.inviteCodes.Value = t.inviteCodes.Value == null
            ? FSharpOption<InviteCodeDisplayData[]>.Some(new InviteCodeDisplayData[] { new InviteCodeDisplayData(codeInserted, OptionModule.Map(FSharpFunc<Class, string>.FromConverter(c => c.Name), classOpt), domainOpt) })
            : FSharpOption<InviteCodeDisplayData[]>.Some(ArrayModule.Append(t.inviteCodes.Value.Value, new InviteCodeDisplayData[] { new InviteCodeDisplayData(codeInserted, OptionModule.Map(FSharpFunc<Class, string>.FromConverter(c => c.Name), classOpt), domainOpt) }));

          // A null code is shown as empty text; the email comes from the user data read earlier,
          // not from the server response.
          t.inviteCodesDisplayAlert.Value = Some("Code generated: " + (codeInserted ?? "") + "\nAn email has been sent to " + email + " for forwarding to students.");
        }
        else
        {
          t.instClassMsgLabelResult.Value = FSharpOption<FSharpResult<string, string>>.
            Some(FSharpResult<string, string>.NewError("Unable to generate code"));
        }
      }
    }

    internal static FSharpAsync<Unit> removeCode(InviteCodesVM t, string code) =>
      Deferred(() => removeCodeAsync(t, code));

    private async static Task removeCodeAsync(InviteCodesVM t, string code)
    {
      t.instClassMsgLabelResult.Value = null;
      var response = await FSharpAsync.StartAsTask(t.ServerClient.sr.PostToServer.Invoke(Message.NewRemoveInviteCode(code, t.inst.Id)), null, null);
      FSharpResult<string, string> result;
      if (response.IsOk)
      {
        // If codes were never loaded, the array stays None; otherwise every entry whose Code
        // matches by ordinal comparison is removed.
        t.inviteCodes.Value = t.inviteCodes.Value == null
          ? null
          : FSharpOption<InviteCodeDisplayData[]>.Some(ArrayModule.Filter(FSharpFunc<InviteCodeDisplayData, bool>.FromConverter(icdd => !string.Equals(icdd.Code, code)), t.inviteCodes.Value.Value));
        result = FSharpResult<string, string>.NewOk("Code removed.");
      }
      else
        result = FSharpResult<string, string>.NewError("Unable to delete code.");
      // The result is set on both paths, so the user always sees an outcome for the removal.
      t.instClassMsgLabelResult.Value = FSharpOption<FSharpResult<string, string>>.Some(result);
    }
  }
}
