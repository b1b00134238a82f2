using System;
using Gjallarhorn;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Model.UsersAndInstitutions;
using GraphRendering;

namespace ViewModel.Members
{
    public partial class MembersVM
    {
        /// <summary>
        /// The institution's members, narrowed by the search text (name or e-mail); they are
        /// fetched from the server now and whenever UpdateInstUsers runs.
        /// </summary>
        public MembersVM(ServerComm.ServerComm serverConnection, Institution institution)
        {
            ServerConnection = serverConnection;
            this.institution = institution;
            allMembers = Mutable.create(SetModule.Empty<Tuple<User, InstitutionalStatus>>());
            searchString = Mutable.create("");
            filteredMembers = SignalModule.map2(MemberOperations.UserSearchFilter.Instance, allMembers, searchString);
            FSharpAsync.Start(updateInstUsers(), null);
        }

        public ISignal<FSharpSet<Tuple<User, InstitutionalStatus>>> FilteredMembers => filteredMembers;
    }

    public partial class MembersAdminVM
    {
        /// <summary>
        /// The admin's view of the members: all of them, or those of one class of the institution,
        /// with a selection for removing several at once; the institution's classes are fetched now.
        /// </summary>
        public MembersAdminVM(ServerComm.ServerComm serverComm, Institution institution)
        {
            this.serverComm = serverComm;
            this.institution = institution;
            membersVM = new MembersVM(serverComm, institution);
            classUsers = Mutable.create<FSharpOption<User[]>>(null);
            selectedMembers = Mutable.create(SetModule.Empty<User>());
            allClasses = SignalModule.map(MemberOperations.ClassSetToArray.Instance, ServerComm.ServerCommData.InstClassesSimple);
            filteredUsersByClass = SignalModule.map2(new MemberOperations.FilterMembersByUsers { viewModel = this }, membersVM.filteredMembers, classUsers);
            FSharpAsync.Start(FSharpAsync.Ignore(serverComm.UpdateClasses.Invoke(null)), null);
        }

        public Institution Institution => institution;
    }

    public partial class ClassMembersVM
    {
        /// <summary>
        /// The members of one class beside the institution's other members; the class list is
        /// fetched now and again after each change of membership.
        /// </summary>
        public ClassMembersVM(ServerComm.ServerComm serverComm, MembersVM membersVM, Class currentClass)
        {
            this.serverComm = serverComm;
            this.membersVM = membersVM;
            this.currentClass = currentClass;
            classUsersResult = Mutable.create(FSharpResult<string, string>.NewOk(""));
            allClassMembers = Mutable.create(SetModule.Empty<Tuple<User, Role>>());
            classUsersChanged = new FSharpEvent<Unit>();
            msgResult = Mutable.create<FSharpOption<FSharpResult<string, string>>>(null);
            var reload = new MemberOperations.UpdateClassUsersStarter { viewModel = this };
            System.ObservableExtensions.Subscribe(classUsersChanged.Publish, _ => reload.Invoke(null));
            reload.Invoke(null);
        }
    }
}
