using System;
using System.Collections.Immutable;
using Gjallarhorn;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Model.UsersAndInstitutions;
using EduTypes;
using Questions;
using GraphRendering;

namespace ViewModel.Account
{
    public partial class AccountVM
    {
        /// <summary>
        /// The signed-in user's account: messages of its actions, and the institutions it belongs
        /// to besides the current one.
        /// </summary>
        public AccountVM(ServerComm.ServerComm serverConnection)
        {
            ServerConnection = serverConnection;
            accountMsg = Mutable.create<FSharpOption<FSharpResult<string, string>>>(null);
            invitationsMsg = Mutable.create<FSharpOption<FSharpResult<string, string>>>(null);
            InstitutionMemberships = SignalModule.map2(AccountActions.StatusListFilter.Instance,
                ServerComm.ServerCommData.CurrentInstitutionalStatus, ServerComm.ServerCommData.CurrInstitutions);
        }
    }
}

namespace ViewModel.Login
{
    public partial class LoginVM
    {
        /// <summary>
        /// Sign-in: the message and the enabled state that the sign-in steps set are the ones the
        /// view reads.
        /// </summary>
        public LoginVM(ServerComm.ServerComm serverConnection)
        {
            ServerConnection = serverConnection;
            uiLoginMessage = Mutable.create(FSharpResult<string, string>.NewOk(""));
            uiEnabled = Mutable.create(true);
            LoginResultMessage = uiLoginMessage;
            EnabledState = uiEnabled;
            PrimaryErrorSignal = SignalModule.map(FuncConvert.FromFunc<FSharpResult<string, string>, FSharpOption<string>>(
                r => r.IsError ? FSharpOption<string>.Some(r.ErrorValue) : null), uiLoginMessage);
            SecondaryErrorSignal = SignalModule.constant<FSharpOption<string>>(null);
        }
    }
}

namespace ViewModel.Admin
{
    public partial class AdminVM
    {
        /// <summary>
        /// The institution's administration: its pending invitations and classes (both fetched now).
        /// </summary>
        public AdminVM(ServerComm.ServerComm serverComm, Institution institution)
        {
            this.serverComm = serverComm;
            this.institution = institution;
            invites = Mutable.create(FSharpList<Tuple<string, InstitutionalStatus>>.Empty);
            classes = SignalModule.map(MemberOperations.ClassSetToArray.Instance, ServerComm.ServerCommData.InstClassesSimple);
            FSharpAsync.Start(updateInvitations(), null);
            FSharpAsync.Start(FSharpAsync.Ignore(serverComm.UpdateClasses.Invoke(null)), null);
        }
    }
}

namespace ViewModel.Assignments
{
    public partial class InstAssignmentsVM
    {
        /// <summary>The institution's assignments and question sets; none until GetData runs.</summary>
        public InstAssignmentsVM(short institutionId, ServerComm.ServerComm serverConnection)
        {
            this.institutionId = institutionId;
            ServerConnection = serverConnection;
            assignedByMe = Mutable.create<FSharpOption<ImmutableArray<TestAssignment>>>(null);
            otherInstAssignments = Mutable.create<FSharpOption<ImmutableArray<TestAssignment>>>(null);
            institutionalTestRecords = Mutable.create<FSharpOption<ImmutableArray<TestRecord>>>(null);
        }
    }
}

namespace ViewModel.Classes
{
    public partial class ClassesVM
    {
        /// <summary>The institution's classes, none selected, with its members for the class views; the institution's classes and the user's own are fetched now.</summary>
        public ClassesVM(ServerComm.ServerComm serverComm, Institution inst)
        {
            this.serverComm = serverComm;
            this.inst = inst;
            membersVM = new ViewModel.Members.MembersVM(serverComm, inst);
            selectedClass = Mutable.create<FSharpOption<Class>>(null);
            classesMsgResult = Mutable.create<FSharpOption<FSharpResult<string, string>>>(null);
            FSharpAsync.Start(new GraphRendering.ClassUpdateClosures.UpdateClassesWorkflow { @this = this }.Invoke(null), null);
        }
    }
}
