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
    public class MembersAdminVM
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
        /// The names of the institution's classes. Used with SelectClass, where 0 is all members and 1-> n is an index into this list
        /// </summary>
        public ISignal<string[]> AllClasses => SignalModule.map(FSharpFunc<Class[], string[]>.FromConverter(cs => cs.Select(c => c.Name).ToArray()), allClasses);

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
            ExtraTopLevelOperators.DefaultAsyncBuilder.Delay(FSharpFunc<Unit, FSharpAsync<FSharpResult<string, string>>>.FromConverter(_ => FSharpAsync.AwaitTask(deleteSelectedUsersTask())));

        /// <summary>
        /// The selection is taken and cleared first. Then come the request, the class reload and
        /// the updateUsers flag, in that order. Any exception on the way restores the taken
        /// selection and becomes an Error result.
        /// </summary>
        private async Task<FSharpResult<string, string>> deleteSelectedUsersTask()
        {
            // The snapshot is taken before clearing, so the ids sent and the restore in the catch
            // block refer to the same members.
            var sel = selectedMembers.Value.ToArray();
            try
            {
                // The selection is cleared before the request is awaited, so the view drops it
                // while the deletion is in flight.
                selectedMembers.Value = SetModule.Empty<User>();
                // Every selected user is mapped to an invalidated status. An empty selection still
                // sends a request, with an empty dictionary.
                var idict = new Dictionary<int, InstitutionalStatus>();
                foreach (var user in sel)
                    idict.Add(user.Id, InstitutionalStatus.NewInvalidated());
                var resp = await FSharpAsync.StartAsTask(serverComm.UpdateUserInsitutionalStatuses(idict), null, null);

                // do these regardless of success - so a user isn't left with an old class name
                if (OptionModule.IsSome(classUsers.Value))
                    await FSharpAsync.StartAsTask(updateClassUsers(classUsers.Value.Value[0].Id), null, null);
                // This is set after both Ok and Error answers; only an exception skips it.
                membersVM.updateUsers = true;

                if (resp.IsOk)
                    return FSharpResult<string, string>.NewOk("Deleted selected users");
                else
                    return FSharpResult<string, string>.NewError(resp.ErrorValue);
            }
            catch (Exception e)
            {
                // Restoring the selection lets the user retry. This also happens when the
                // exception came after the request had been sent.
                selectedMembers.Value = SetModule.OfSeq(sel);
                return FSharpResult<string, string>.NewError(e.Message);
            }
        }

        /// <summary>
        /// Deletes the user with a given ID
        /// </summary>
        /// <param name="userId">The ID of the user to delete</param>
        /// <returns>Result SendOk or some error message</returns>
        public FSharpAsync<FSharpResult<string, string>> DeleteUser(int userId) =>
            ExtraTopLevelOperators.DefaultAsyncBuilder.Delay(FSharpFunc<Unit, FSharpAsync<FSharpResult<string, string>>>.FromConverter(_ => FSharpAsync.AwaitTask(deleteUserTask(userId))));

        /// <summary>
        /// Unlike the batch deletion, nothing here is caught, so an exception reaches the caller of
        /// the async. The user also stays in selectedMembers if they were selected.
        /// </summary>
        private async Task<FSharpResult<string, string>> deleteUserTask(int userId)
        {
            var resp = await FSharpAsync.StartAsTask(serverComm.UpdateUserInsitutionalStatuses(new Dictionary<int, InstitutionalStatus>() { { userId, InstitutionalStatus.NewInvalidated() } }), null, null);
            if (OptionModule.IsSome(classUsers.Value))
                await FSharpAsync.StartAsTask(updateClassUsers(classUsers.Value.Value[0].Id), null, null);
            membersVM.updateUsers = true;
            if (resp.IsOk)
                return FSharpResult<string, string>.NewOk("User Deleted");
            else
                return FSharpResult<string, string>.NewError(resp.ErrorValue);
        }

        /// <summary>
        /// Updates a users role
        /// </summary>
        /// <param name="userId">the id of the user to update</param>
        /// <param name="role">the role to update to</param>
        /// <returns>Result SendOk or some error message</returns>
        public FSharpAsync<FSharpResult<string, string>> UpdateUserRole(int userId, Role role) =>
            ExtraTopLevelOperators.DefaultAsyncBuilder.Delay(FSharpFunc<Unit, FSharpAsync<FSharpResult<string, string>>>.FromConverter(_ => FSharpAsync.AwaitTask(updateUserRoleTask(userId, role))));

        /// <summary>
        /// Unlike the deletions, classUsers is not reloaded here. Only the updateUsers flag is set,
        /// whatever the answer.
        /// </summary>
        private async Task<FSharpResult<string, string>> updateUserRoleTask(int userId, Role role)
        {
            // The status always carries this view model's institution id, with the same two flag
            // values for every role change.
            var ist = new InstitutionalStatus(userId, institution.Id, role, true, false);
            var res = await FSharpAsync.StartAsTask(serverComm.UpdateUserInsitutionalStatuses(new Dictionary<int, InstitutionalStatus>() { { userId, ist } }), null, null);
            membersVM.updateUsers = true;
            if (res.IsOk)
                return FSharpResult<string, string>.NewOk("Updated user role");
            else
                return FSharpResult<string, string>.NewError(res.ErrorValue);
        }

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
            ExtraTopLevelOperators.DefaultAsyncBuilder.Delay(FSharpFunc<Unit, FSharpAsync<Unit>>.FromConverter(_ => FSharpAsync.AwaitTask(updateClassUsersTask(classId))));

        /// <summary>
        /// Every outcome ends in Some, never None. An empty class and a failed request both give an
        /// empty array, so the view stays filtered.
        /// </summary>
        private async Task updateClassUsersTask(int classId)
        {
            var rem = await FSharpAsync.StartAsTask(serverComm.GetClassUsers(classId), null, null);
            if(rem.IsOk)
            {
                FSharpList<User> resp = rem.ResultValue;
                if (!resp.IsEmpty)
                    classUsers.Value = FSharpOption<User[]>.Some(resp.ToArray());
                else
                    classUsers.Value = FSharpOption<User[]>.Some(new User[] { });
            }
            else
            {
                classUsers.Value = FSharpOption<User[]>.Some(new User[] { });
                Log.Error(rem.ErrorValue);
            }
        }

        /// <summary>
        /// the members view model this class uses
        /// </summary>
        public MembersVM MembersVM => membersVM;
    }

    /// <summary>
    /// View model for viewing the users in a year
    /// </summary>
    [Serializable]
    public class ClassMembersVM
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
        {
            get
            {
                var clm = allClassMembers;
                var fm = membersVM.filteredMembers;
                // Item1 is every class member with a status derived from their class role; Item2
                // keeps those also in membersVM.filteredMembers. With class members A, B, C and
                // filtered members A, C, D, Item1 is {A, B, C} and Item2 is {A, C}.
                return SignalModule.map2(FuncConvert.FromFunc((FSharpSet<Tuple<User, Role>> allMems, FSharpSet<Tuple<User, InstitutionalStatus>> currMems) =>
                {
                    // Matching is by user alone, so statuses in filteredMembers are dropped and
                    // the class role decides the shown status.
                    var newFM = SetModule.Map(FSharpFunc<Tuple<User, InstitutionalStatus>, User>.FromConverter(tuple => tuple.Item1), currMems);
                    var allMapped = SetModule.Map(FSharpFunc<Tuple<User, Role>, Tuple<User, InstitutionalStatus>>.FromConverter(tuple => new Tuple<User, InstitutionalStatus>(tuple.Item1, tuple.Item2.ToInstitutionalStatus())), allMems);
                    var res = SetModule.Filter(FSharpFunc<Tuple<User, InstitutionalStatus>, bool>.FromConverter(tuple => SetModule.Contains(tuple.Item1, newFM)), allMapped);
                    return new Tuple<FSharpSet<Tuple<User, InstitutionalStatus>>, FSharpSet<Tuple<User, InstitutionalStatus>>>(allMapped, res);
                }), clm, fm);
            }
        }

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
            ExtraTopLevelOperators.DefaultAsyncBuilder.Delay(FSharpFunc<Unit, FSharpAsync<Unit>>.FromConverter(_ => FSharpAsync.AwaitTask(updateClassUsersTask())));

        /// <summary>
        /// Newly returned users are merged into allClassMembers. Entries are only removed here when
        /// the server returns an empty list or an error.
        /// </summary>
        private async Task updateClassUsersTask()
        {
            var res = await FSharpAsync.StartAsTask(serverComm.GetClassUsers(currentClass.Id), null, null);
            if(res.IsOk)
            {
                FSharpList<User> resp = res.ResultValue;
                if (!resp.IsEmpty)
                {
                    // fill in roles
                    var knownUsers = SetModule.OfSeq(allClassMembers.Value.Select(t => t.Item1));
                    var usersWithRoles = new List<Tuple<User, Role>>();
                    // Roles are fetched only for users not already held, one awaited request per
                    // user in turn, so existing entries keep their roles.
                    foreach (var m in resp.Where(user => !knownUsers.Contains(user)))
                    {
                        var roleRes = await FSharpAsync.StartAsTask(serverComm.GetUserCourseRole(currentClass.Id, m.Id), null, null);
                        if (roleRes.IsOk)
                            usersWithRoles.Add(new Tuple<User, Role>(m, roleRes.ResultValue));
                        else
                            usersWithRoles.Add(new Tuple<User, Role>(m, new Role(false,false,false,false,false,false,false)));
                    }
                    allClassMembers.Value = SetModule.Union(allClassMembers.Value, SetModule.OfSeq(usersWithRoles));
                    classUsersChanged.Trigger(null);
                }
                else
                {
                    allClassMembers.Value = SetModule.Empty<Tuple<User,Role>>();
                    classUsersChanged.Trigger(null);
                }
                // An empty Ok marks a successful load with no message to show.
                classUsersResult.Value = FSharpResult<string, string>.NewOk("");
                
            }
            else
            {
                allClassMembers.Value = SetModule.Empty<Tuple<User, Role>>();
                classUsersChanged.Trigger(null);
                classUsersResult.Value = FSharpResult<string, string>.NewError(res.ErrorValue);
            }
        }

        //removes a user from class
        internal FSharpAsync<Unit> removeUserFromClass(User u) =>
            ExtraTopLevelOperators.DefaultAsyncBuilder.Delay(FSharpFunc<Unit, FSharpAsync<Unit>>.FromConverter(_ => FSharpAsync.AwaitTask(removeUserFromClassTask(u))));

        private async Task removeUserFromClassTask(User u)
        {
            try
            {
                // Adding and removing both go through ToggleUserClassMembership with the same
                // arguments.
                var l = serverComm.ToggleUserClassMembership(u.Id, currentClass.Id);
                var result = await FSharpAsync.StartAsTask(l.AsyncResult, null, null);
                if (result.IsOk)
                    msgResult.Value = FSharpOption<FSharpResult<string,string>>.Some(FSharpResult<string,string>.NewOk($"Removed {u.Username} from class {currentClass.Name}"));
                else
                    msgResult.Value = FSharpOption<FSharpResult<string, string>>.Some(FSharpResult<string, string>.NewError(result.ErrorValue));
                // The user is dropped locally after both Ok and Error answers; only an exception
                // leaves the set unchanged.
                allClassMembers.Value = SetModule.Filter(FSharpFunc<Tuple<User, Role>, bool>.FromConverter(t => !object.Equals(t.Item1, u)), allClassMembers.Value);
                classUsersChanged.Trigger(null);
            }
            catch (Exception e)
            {
                msgResult.Value = FSharpOption<FSharpResult<string, string>>.Some(FSharpResult<string, string>.NewError(e.Message));
            }
        }

        //adds user to class
        internal FSharpAsync<Unit> addUserToClassByUserId(int userId) =>
            ExtraTopLevelOperators.DefaultAsyncBuilder.Delay(FSharpFunc<Unit, FSharpAsync<Unit>>.FromConverter(_ => FSharpAsync.AwaitTask(addUserToClassByUserIdTask(userId))));

        private async Task addUserToClassByUserIdTask(int userId)
        {
            IProgressObservable<Unit, string> res;
            try
            {
                res = serverComm.ToggleUserClassMembership(userId, currentClass.Id);
                var result = await FSharpAsync.StartAsTask(res.AsyncResult, null, null);
                if (result.IsOk)
                    msgResult.Value = FSharpOption<FSharpResult<string, string>>.Some(FSharpResult<string, string>.NewOk("Added user " + userId + " to class"));
                else
                    msgResult.Value = FSharpOption<FSharpResult<string, string>>.Some(FSharpResult<string,string>.NewError(result.ErrorValue));
            }
            catch (Exception e)
            {
                msgResult.Value = FSharpOption<FSharpResult<string, string>>.Some(FSharpResult<string, string>.NewError(e.Message));
            }

            // This reload runs after success, error or exception, and it is what gives the added
            // user a role. It lies outside the try, so a failed reload propagates to the caller.
            await FSharpAsync.StartAsTask(updateClassUsers(), null, null);
        }

    }
}
