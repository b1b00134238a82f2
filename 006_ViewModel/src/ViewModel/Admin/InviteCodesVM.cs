/*
 * Holds the invite-code state for an admin view and publishes it as read-only signals. The
 * internal mutable fields carry an alert, a class or message result, and the current list of
 * codes. GetCode and DeleteInviteCode do no work themselves: each wraps an InvitationHandlers
 * object, built with this instance and its arguments, in a delayed async.
 */
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Control;
using Gjallarhorn;

using Model.UsersAndInstitutions;

using GraphRendering;

namespace ViewModel.Admin {
    public partial class InviteCodesVM {

        internal ServerComm.ServerComm ServerClient;
        internal Institution inst;

        // Outputs
        //   One time alert messages
        internal IMutatable<FSharpOption<string>> inviteCodesDisplayAlert;
        internal IMutatable<FSharpOption<FSharpResult<string, string>>> instClassMsgLabelResult;

        internal IMutatable<FSharpOption<InviteCodeDisplayData[]>> inviteCodes;

        public FSharpAsync<Unit> GetCode(FSharpOption<Class> classOpt, FSharpOption<string> domainOpt) {
            // Delay defers the handler until the returned async is started, and each start runs it
            // again.
            return ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(
                new InvitationHandlers.CreateInviteCodeSubmit(this, classOpt, domainOpt));
        }

        public FSharpAsync<Unit> DeleteInviteCode(string code) =>
            ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(
                new InvitationHandlers.RemoveInviteCodeSubmit(this, code));

        /// <summary>
        /// These properties expose the internal mutables as signals, so consumers can observe
        /// changes but cannot write to them.
        /// </summary>
        public ISignal<FSharpOption<InviteCodeDisplayData[]>> InviteCodes => inviteCodes.AsSignal;
        public ISignal<FSharpOption<string>> InviteCodesDisplayAlert => inviteCodesDisplayAlert.AsSignal;
        public ISignal<FSharpOption<FSharpResult<string, string>>> InstClassMsgLabelResult => instClassMsgLabelResult.AsSignal;
    }
}
