/*
 * Holds an institution's members and a search string for the members view. updateInstUsers builds,
 * without starting, a workflow from a MemberOperations closure that gets this instance.
 */
using System;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Control;
using Gjallarhorn;
using ServerComm;
using Model.UsersAndInstitutions;
using System.Collections.Immutable;
using GraphRendering;

namespace ViewModel.Members
{
    public partial class MembersVM{

        internal ServerComm.ServerComm ServerConnection;
        internal Institution institution;

        /// <summary>
        /// Each read creates a new F# function object, and invoking it with unit gives an
        /// FSharpAsync that the caller must start.
        /// </summary>
        public FSharpFunc<Unit,FSharpAsync<Unit>> UpdateInstUsers => new MemberOperations.UpdateInstUsersAction(this);
        internal FSharpAsync<Unit> updateInstUsers() =>
            ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(new MemberOperations.FetchInstitutionUsersAsync(this));
        
        internal IMutatable<FSharpSet<Tuple<User, InstitutionalStatus>>> allMembers;
        internal IMutatable<string> searchString;
        public IMutatable<string> SearchString => searchString;
        internal ISignal<FSharpSet<Tuple<User,InstitutionalStatus>>> filteredMembers;
    }
}
