using Gjallarhorn;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Model;
using Model.UsersAndInstitutions;
using ServerComm;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Unit = Microsoft.FSharp.Core.Unit;

namespace ViewModel.Members
{
    /// <summary>
    /// Handles the admin view related to users, including deleting or changing member status
    /// </summary>
    [Serializable]
    public partial class MembersAdminVM
    {
        internal ServerComm.ServerComm serverComm;
        internal Institution institution;
        /// <summary>
        /// None means no class is chosen. Some with an empty array means an empty class, or a
        /// failed or out-of-range load.
        /// </summary>
        internal IMutatable<FSharpOption<User[]>> classUsers;
        internal MembersVM membersVM;
        internal ISignal<Class[]> allClasses;
        internal IMutatable<FSharpSet<User>> selectedMembers;
        internal ISignal<FSharpSet<Tuple<User, InstitutionalStatus>>> filteredUsersByClass;
        /// <summary>
        /// "All Classes" and the names of the institution's classes. Used with SelectClass, where 0 is all members and 1-> n is an index into the classes
        /// </summary>
        public ISignal<string[]> AllClasses => SignalModule.map(GraphRendering.MemberOperations.ClassNamesArrayConverter.Instance, allClasses);

        /// <summary>
        /// The filtered users.
        /// </summary>
        public ISignal<FSharpSet<Tuple<User, InstitutionalStatus>>> FilteredUsersByClass => filteredUsersByClass;

        /// <summary>
        /// Select or deselect all members. If not all selected, select all,
        ///  otherwise, deselect all
        /// </summary>
        public void ToggleAll()
        {
            var fu = filteredUsersByClass.Value;
            // Only sizes are compared. A selection the same size as the filtered set counts as all
            // selected and is cleared, and two empty sets also lead to clearing.
            if (selectedMembers.Value.Count == fu.Count)
                selectedMembers.Value = SetModule.Empty<User>();
            else
                selectedMembers.Value = SetModule.Map(FSharpFunc<Tuple<User, InstitutionalStatus>, User>.FromConverter(tuple => tuple.Item1), fu);
        }

        /// <summary>
        /// selects or deselects a member, ignoring if they are not present in the filtered member list - ensures only members of the class are sent
        /// </summary>
        /// <param name="u">User to select or deselect</param>
        /// <param name="shouldSelect">If true, select, otherwise deselect</param>
        public void SelectDeselectMember(User u, bool shouldSelect)
        {
            if (shouldSelect)
            {
                // Selecting a user outside the current filter is ignored, so this method only ever
                // adds users of the shown class.
                if (SetModule.Exists(FSharpFunc<Tuple<User, InstitutionalStatus>, bool>.FromConverter(tuple => object.Equals(tuple.Item1, u)), filteredUsersByClass.Value))
                    selectedMembers.Value = selectedMembers.Value.Add(u);
            }
            else
            {
                // Deselection is unconditional, so users no longer in the filter can still be
                // removed.
                selectedMembers.Value = selectedMembers.Value.Remove(u);
            }
        }

        /// <summary>
        /// a list of all selected members
        /// </summary>
        public ISignal<FSharpSet<User>> SelectedMembers => selectedMembers.AsSignal;

        /// <summary>
        /// Delete selected users from institution. If responseOk, they are sent correctly to the server - no confirmation of user deletion is received!
        /// </summary>
        /// <returns>Result SendOk or some error message</returns>
        public FSharpAsync<FSharpResult<string, string>> DeletedSelectedUsers() =>
            ExtraTopLevelOperators.DefaultAsyncBuilder.Delay(new GraphRendering.MemberOperations.RemoveSelectedUsersAsync(this));

        /// <summary>
        /// Deletes the user with a given ID
        /// </summary>
        /// <param name="userId">The ID of the user to delete</param>
        /// <returns>Result SendOk or some error message</returns>
        public FSharpAsync<FSharpResult<string, string>> DeleteUser(int userId) =>
            ExtraTopLevelOperators.DefaultAsyncBuilder.Delay(new GraphRendering.MemberOperations.RemoveUserFromInstitutionAsync(this, userId));

        /// <summary>
        /// Updates a users role
        /// </summary>
        /// <param name="userId">the id of the user to update</param>
        /// <param name="role">the role to update to</param>
        /// <returns>Result SendOk or some error message</returns>
        public FSharpAsync<FSharpResult<string, string>> UpdateUserRole(int userId, Role role) =>
            ExtraTopLevelOperators.DefaultAsyncBuilder.Delay(new GraphRendering.MemberOperations.UpdateUserRoleAsync(this, userId, role));

        /// <summary>
        /// Selects a class to visualize - set to 0 to visualize all members
        /// </summary>
        /// <param name="i">Set to 0 for all members, or index+1 (0 + 1) for a class</param>
        public void SelectClass(int i)
        {
            // Null is how F# represents None, so 0 or any negative index clears the class filter
            // and shows all members.
            if (i <= 0)
                this.classUsers.Value = null;
            else if (i <= allClasses.Value.Length)
            {
                // Index 0 stands for all members, so classes are shifted by one: i = 1 picks
                // allClasses[0], and i = Length picks the last class.
                var klass = allClasses.Value[i - 1];
                // Fire-and-forget: classUsers changes only when the request finishes, and two
                // quick selections may finish in either order.
                FSharpAsync.Start(updateClassUsers(klass.Id), null);
            }
            else
            {
                Log.Error("Unexpected selection of class");
                // An out-of-range index shows an empty member list rather than falling back to all
                // members.
                classUsers.Value = FSharpOption<User[]>.Some(new User[] { });
            }
        }

        internal FSharpAsync<Unit> updateClassUsers(int classId) =>
            ExtraTopLevelOperators.DefaultAsyncBuilder.Delay(new GraphRendering.MemberOperations.FetchClassUsersAsync { viewModel = this, classId = classId });

        /// <summary>
        /// the members view model this class uses
        /// </summary>
        public MembersVM MembersVM => membersVM;
    }

    /// <summary>
    /// View model for viewing the users in a year
    /// </summary>
    [Serializable]
    public partial class ClassMembersVM
    {
        internal ServerComm.ServerComm serverComm;
        internal MembersVM membersVM;
        internal Class currentClass;
        internal IMutatable<FSharpResult<string, string>> classUsersResult;
        internal IMutatable<FSharpSet<Tuple<User, Role>>> allClassMembers;
        internal FSharpEvent<Unit> classUsersChanged;
        internal IMutatable<FSharpOption<FSharpResult<string, string>>> msgResult;
        /// <summary>
        /// Users in a class that the current user can also view per the insitutional restrictions
        /// </summary>
        public ISignal<Tuple<FSharpSet<Tuple<User, InstitutionalStatus>>, FSharpSet<Tuple<User, InstitutionalStatus>>>> FilteredUsers
            => SignalModule.map2(GraphRendering.MemberOperations.PartitionMembersByClass.Instance, allClassMembers, membersVM.filteredMembers);

        /// <summary>
        /// Function to add a user to a class, based on their user id
        /// </summary>
        /// <param name="userId">The user id of the user to add</param>
        /// <returns>Query result</returns>
        public FSharpFunc<b, FSharpAsync<Unit>> AddUserToClassByUserId<b>(int userId) => FSharpFunc<b, FSharpAsync<Unit>>.FromConverter(_ => addUserToClassByUserId(userId));


        /// <summary>
        /// Remove a user from the class
        /// </summary>
        /// <param name="u">User to remove</param>
        /// <returns>Query Result</returns>
        public FSharpFunc<a, FSharpAsync<Unit>> RemoveUserFromClass<a>(User u) => FSharpFunc<a, FSharpAsync<Unit>>.FromConverter(_ => removeUserFromClass(u));

        /// <summary>
        /// the members viewmodel for all users
        /// </summary>
        public MembersVM MembersVM => membersVM;

        /// <summary>
        /// The last text response from a query on the class users
        /// </summary>
        public ISignal<FSharpResult<string, string>> ClassUsersResult => classUsersResult;

        /// <summary>
        /// The last successful server response from a toggle class membership
        /// </summary>
        public ISignal<FSharpOption<FSharpResult<string, string>>> MsgResult => msgResult.AsSignal;

        //updates user list for class
        internal FSharpAsync<Unit> updateClassUsers() =>
            ExtraTopLevelOperators.DefaultAsyncBuilder.Delay(new GraphRendering.MemberOperations.FetchClassUsersOperation { viewModel = this });

        //removes a user from class
        internal FSharpAsync<Unit> removeUserFromClass(User u) =>
            ExtraTopLevelOperators.DefaultAsyncBuilder.Delay(new GraphRendering.MemberOperations.RemoveUserFromClassAsync { viewModel = this, user5 = u });

        //adds user to class
        internal FSharpAsync<Unit> addUserToClassByUserId(int userId) =>
            ExtraTopLevelOperators.DefaultAsyncBuilder.Delay(new GraphRendering.MemberOperations.AddUserToClassAsync { viewModel = this, userId = userId });

    }
}
