/*
 * Function objects (FSharpFunc subclasses) that back the member-management view models. They
 * filter institution members by search text or class membership, list class names, and send add,
 * remove and role-change messages to the server, turning each response into view-model state or a
 * status Result. The async operations follow one chain: a starter closure builds a Message and
 * calls the view model's server responder, a Bind closure runs that request and passes its value
 * to a handler, and the handler writes the view model's mutable cells and returns an async that
 * has already completed. Several handlers start the MembersVM refresh in the background, so the
 * member list reloads without the caller waiting for it.
 */
using System;
using System.Collections.Generic;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Core.CompilerServices;
using Gjallarhorn;
using static Model.ApiMessage;
using Model.UsersAndInstitutions;

namespace GraphRendering
{
    internal static partial class MemberOperations
    {
        /// <summary>
        /// Predicate for a member tuple: true when the user's FullName or Email contains the search
        /// text, ignoring case. For example, "SMI" matches a user named "Jane Smith" whatever the
        /// email is.
        /// </summary>
        [Serializable]
        internal sealed class UserSearchPredicate : FSharpFunc<Tuple<User, InstitutionalStatus>, bool>
        {
            /// <summary>
            /// Search text captured by the filter for one pass; it must be non-null, because Invoke
            /// lowercases it for each member.
            /// </summary>
            public string searchText;

            internal UserSearchPredicate(string searchText)
            {
                this.searchText = searchText;
            }

            /// <summary>
            /// Only Item1 (the user) is read; the institutional status plays no part in text
            /// search.
            /// </summary>
            public override bool Invoke(Tuple<User, InstitutionalStatus> tupledArg)
            {
                User user = tupledArg.Item1;
                // Both sides are lowercased on every call with the current culture; the email is
                // checked only when the full name fails to match.
                if (user.FullName.ToLower().Contains(searchText.ToLower()))
                {
                    return true;
                }
                return user.Email.ToLower().Contains(searchText.ToLower());
            }
        }

        /// <summary>
        /// Two-argument curried filter, (members, text) to members, built on OptimizedClosures so
        /// that a call with both arguments needs no intermediate closure. It captures no state, so
        /// the single Instance is shared.
        /// </summary>
        [Serializable]
        internal sealed class UserSearchFilter : OptimizedClosures.FSharpFunc<FSharpSet<Tuple<User, InstitutionalStatus>>, string, FSharpSet<Tuple<User, InstitutionalStatus>>>
        {
            internal UserSearchFilter()
            {
            }

            public override FSharpSet<Tuple<User, InstitutionalStatus>> Invoke(FSharpSet<Tuple<User, InstitutionalStatus>> instUsers, string s)
            {
                // Null or empty text returns the input set itself, not a copy. Without this check
                // a null string would reach the predicate and throw on ToLower, and an empty
                // string would pay for a full pass that keeps every member.
                if (string.IsNullOrEmpty(s))
                {
                    return instUsers;
                }
                // Builds one predicate per call, so the text is fixed for that whole Set.filter
                // pass; the result set keeps the ordering of the input set.
                return SetModule.Filter<Tuple<User, InstitutionalStatus>>(new UserSearchPredicate(s), instUsers);
            }

            /// <summary>
            /// Shared instance, since the closure carries no per-call data.
            /// </summary>
            internal static readonly UserSearchFilter Instance = new UserSearchFilter();
        }

        /// <summary>
        /// Unit-to-async wrapper around the view model's updateInstUsers; Invoke only returns the
        /// async that method gives back, and starting it is left to the caller.
        /// </summary>
        [Serializable]
        internal sealed class UpdateInstUsersAction : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            /// <summary>
            /// View model whose refresh operation is wrapped.
            /// </summary>
            public ViewModel.Members.MembersVM viewModel;

            internal UpdateInstUsersAction(ViewModel.Members.MembersVM viewModel)
            {
                this.viewModel = viewModel;
            }

            public override FSharpAsync<Unit> Invoke(Unit unitVar)
            {
                return viewModel.updateInstUsers();
            }
        }

        [Serializable]
        internal sealed partial class RoleToStatusMapper : FSharpFunc<Tuple<User, Role>, Tuple<User, InstitutionalStatus>>
        {
            /// <summary>
            /// Source of the institution that is paired with every role during mapping.
            /// </summary>
            public ViewModel.Members.MembersVM viewModel;
            internal RoleToStatusMapper(ViewModel.Members.MembersVM viewModel_) { this.viewModel = viewModel_; }

            /// <summary>
            /// Turns a (user, role) pair from the server into (user, InstitutionalStatus). The
            /// institution is read from the view model on each call, so every pair in one map
            /// shares whatever institution the view model holds at that moment.
            /// </summary>
            public override Tuple<User, InstitutionalStatus> Invoke(Tuple<User, Role> tupledArg)
            {
                User user = tupledArg.Item1;
                Role role = tupledArg.Item2;
                return new Tuple<User, InstitutionalStatus>(user, new InstitutionalStatus(this.viewModel.institution, role));
            }
        }

        [Serializable]
        internal sealed partial class InstitutionUsersHandler : FSharpFunc<Response, FSharpAsync<Unit>>
        {
            public ViewModel.Members.MembersVM viewModel;
            internal InstitutionUsersHandler(ViewModel.Members.MembersVM viewModel_) { this.viewModel = viewModel_; }

            /// <summary>
            /// Continuation for the GetInstitutionUsers request. Only an InstitutionUsers response
            /// changes state; it replaces allMembers wholesale. Any other response tag is logged
            /// and allMembers keeps its old value. Both paths return the builder's Zero, an async
            /// that completes with unit.
            /// </summary>
            public override FSharpAsync<Unit> Invoke(Response _arg1)
            {
                if (_arg1.Tag == Response.Tags.InstitutionUsers)
                {
                    Response.InstitutionUsers institutionUsers = (Response.InstitutionUsers)_arg1;
                    FSharpList<Tuple<User, Role>> items = institutionUsers.Item;
                    IMutatable<FSharpSet<Tuple<User, InstitutionalStatus>>> allMembers = this.viewModel.allMembers;
                    // Maps each (user, role) with RoleToStatusMapper and keeps the server's list
                    // order until the set is built.
                    FSharpList<Tuple<User, InstitutionalStatus>> statuses = ListModule.Map<Tuple<User, Role>, Tuple<User, InstitutionalStatus>>(new RoleToStatusMapper(this.viewModel), items);
                    // Building a set drops structurally equal duplicates and replaces the whole
                    // member set, so users missing from this response vanish rather than linger.
                    allMembers.Value = new FSharpSet<Tuple<User, InstitutionalStatus>>(statuses);
                    return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
                }
                // No exception is raised on an unexpected response; the caller's async still
                // completes normally.
                Log.Error("Unable to get institution users");
                return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
            }
        }

        /// <summary>
        /// Bind step: runs the Response-producing computation and feeds its result to binder, with
        /// ctxt carrying the continuation. It is the object form of a let! in an async block.
        /// </summary>
        [Serializable]
        internal sealed class ResponseBindAsync : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
        {
            /// <summary>
            /// Request whose Response is awaited.
            /// </summary>
            public FSharpAsync<Response> computation;
            /// <summary>
            /// Handler that receives the Response and yields the rest of the work as a unit async.
            /// </summary>
            public FSharpFunc<Response, FSharpAsync<Unit>> binder;

            internal ResponseBindAsync(FSharpAsync<Response> computation, FSharpFunc<Response, FSharpAsync<Unit>> binder)
            {
                this.computation = computation;
                this.binder = binder;
            }

            public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
            {
                // AsyncPrimitives.Bind runs computation and calls binder on success; failure or
                // cancellation of computation goes to ctxt and skips binder.
                return AsyncPrimitives.Bind<Unit, Response>(ctxt, computation, binder);
            }
        }

        [Serializable]
        internal sealed partial class FetchInstitutionUsersAsync : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            public ViewModel.Members.MembersVM viewModel;
            internal FetchInstitutionUsersAsync(ViewModel.Members.MembersVM viewModel_) { this.viewModel = viewModel_; }

            /// <summary>
            /// Refresh of the institution member list. It posts GetInstitutionUsers with the view
            /// model's institution Id and lets InstitutionUsersHandler store the result in
            /// allMembers.
            /// </summary>
            public override FSharpAsync<Unit> Invoke(Unit unitVar)
            {
                ServerComm.ServerComm serverComm = this.viewModel.ServerConnection;
                // The institution Id is read when Invoke runs, so a later institution change has
                // no effect on an async that has already been built.
                FSharpAsync<Response> computation = serverComm.responder.PostToServer.Invoke(Message.NewGetInstitutionUsers(this.viewModel.institution.Id));
                FSharpFunc<Response, FSharpAsync<Unit>> binder = new InstitutionUsersHandler(this.viewModel);
                // MakeAsync wraps the bind so it runs only when the returned async is started or
                // awaited.
                return AsyncPrimitives.MakeAsync<Unit>(new ResponseBindAsync(computation, binder));
            }
        }

        /// <summary>
        /// Converts a set of classes to an array in the set's ascending order; stateless, so
        /// Instance is shared.
        /// </summary>
        [Serializable]
        internal sealed class ClassSetToArray : FSharpFunc<FSharpSet<Class>, Class[]>
        {
            internal ClassSetToArray()
            {
            }

            public override Class[] Invoke(FSharpSet<Class> cs)
            {
                return SetModule.ToArray<Class>(cs);
            }

            internal static readonly ClassSetToArray Instance = new ClassSetToArray();
        }

        /// <summary>
        /// Predicate that compares users by Id alone, so two User values with the same Id but
        /// different other fields still match.
        /// </summary>
        [Serializable]
        internal sealed class UserMatchesById : FSharpFunc<User, bool>
        {
            /// <summary>
            /// User being looked up in an array.
            /// </summary>
            public User user2;

            internal UserMatchesById(User user2)
            {
                this.user2 = user2;
            }

            public override bool Invoke(User cu)
            {
                return cu.Id == user2.Id;
            }
        }

        /// <summary>
        /// Keeps a member tuple when its user's Id appears in cuarr. Each test scans the array, so
        /// a filter costs members × array length comparisons; for example, 50 members against 20
        /// class users make at most 1000 Id checks.
        /// </summary>
        [Serializable]
        internal sealed class UserInArrayPredicate : FSharpFunc<Tuple<User, InstitutionalStatus>, bool>
        {
            /// <summary>
            /// Users of the selected class; an empty array makes the predicate reject every member.
            /// </summary>
            public User[] cuarr;

            internal UserInArrayPredicate(User[] cuarr)
            {
                this.cuarr = cuarr;
            }

            public override bool Invoke(Tuple<User, InstitutionalStatus> tupledArg)
            {
                User user = tupledArg.Item1;
                // Array.exists stops at the first Id match.
                return ArrayModule.Exists<User>(new UserMatchesById(user), cuarr);
            }
        }

        [Serializable]
        internal sealed partial class FilterMembersByUsers : OptimizedClosures.FSharpFunc<FSharpSet<Tuple<User, InstitutionalStatus>>, FSharpOption<User[]>, FSharpSet<Tuple<User, InstitutionalStatus>>>
        {
            /// <summary>
            /// View model whose selection is cleared whenever the visible member list is
            /// recomputed.
            /// </summary>
            public ViewModel.Members.MembersAdminVM viewModel;

            /// <summary>
            /// Filters all members down to those of a class. None for the class users means no
            /// class filter and returns the members unchanged; Some of an array keeps only users
            /// whose Id is in it, so Some of an empty array gives an empty set.
            /// </summary>
            public override FSharpSet<Tuple<User, InstitutionalStatus>> Invoke(FSharpSet<Tuple<User, InstitutionalStatus>> ms, FSharpOption<User[]> cus)
            {
                // The selection is reset on every call, before filtering, so selected users can
                // never include someone the new filter hides, and switching class always starts
                // with no selection.
                this.viewModel.selectedMembers.Value = SetModule.Empty<User>();
                // F# represents None as null, so this test tells Some from None.
                if (cus != null)
                {
                    User[] classUsers = cus.Value;
                    return SetModule.Filter<Tuple<User, InstitutionalStatus>>(new UserInArrayPredicate(classUsers), ms);
                }
                return ms;
            }
        }

        /// <summary>
        /// Lazy sequence that yields "All Classes" followed by each class's Name. stateIndex drives
        /// it: 0 yields the header, 1 yields the names array as a nested sequence, 2 moves to the
        /// end, 3 is terminal.
        /// </summary>
        [Serializable]
        internal sealed class ClassNamesSequence : GeneratedSequenceBase<string>
        {
            /// <summary>
            /// Classes whose names follow the header entry.
            /// </summary>
            public Class[] classes;
            /// <summary>
            /// Position in the state machine; a fresh enumeration starts at 0.
            /// </summary>
            public int stateIndex;
            /// <summary>
            /// Last single value yielded, exposed through LastGenerated.
            /// </summary>
            public string current;

            public ClassNamesSequence(Class[] classes, int stateIndex, string current)
            {
                this.classes = classes;
                this.stateIndex = stateIndex;
                this.current = current;
            }

            /// <summary>
            /// GenerateNext reports 1 when current holds a new value, 2 when next holds a sequence
            /// to yield in full, and 0 when the sequence is finished.
            /// </summary>
            public override int GenerateNext(ref IEnumerable<string> next)
            {
                switch (stateIndex)
                {
                    // Second step: the names are built here, after the header has already been
                    // yielded.
                    case 1:
                        stateIndex = 2;
                        if (classes == null)
                        {
                            // Null classes throw only at this point, after "All Classes" has been
                            // produced, not when the sequence is created.
                            throw new ArgumentNullException("array");
                        }
                        // Names keep the order of the classes array, so for classes [A; B] the
                        // full output is "All Classes", "A", "B".
                        string[] names = new string[classes.Length];
                        for (int i = 0; i < names.Length; i++)
                        {
                            names[i] = classes[i].Name;
                        }
                        next = names;
                        // Return code 2 hands the names array to the base class, which yields each
                        // element before calling GenerateNext again.
                        return 2;
                    case 2:
                        // Reached after the nested names are exhausted; it moves to the terminal
                        // state and falls through to the end.
                        stateIndex = 3;
                        break;
                    case 3:
                        break;
                    // Initial state 0 (and any other unknown value) yields the header first.
                    default:
                        stateIndex = 1;
                        current = "All Classes";
                        return 1;
                }
                // End of sequence; current is cleared so LastGenerated returns null afterwards.
                current = null;
                return 0;
            }

            /// <summary>
            /// Closing jumps straight to the terminal state, so further GenerateNext calls return
            /// 0.
            /// </summary>
            public override void Close()
            {
                stateIndex = 3;
            }

            /// <summary>
            /// There are no resources to release on early disposal, so no close check is needed.
            /// </summary>
            public override bool CheckClose
            {
                get
                {
                    return false;
                }
            }

            public override string LastGenerated
            {
                get
                {
                    return current;
                }
            }

            /// <summary>
            /// Each GetEnumerator call gets a new instance at state 0, so the sequence can be
            /// enumerated more than once and always restarts at the header.
            /// </summary>
            public override IEnumerator<string> GetFreshEnumerator()
            {
                return new ClassNamesSequence(classes, 0, null);
            }
        }

        [Serializable]
        internal sealed class ClassNamesArrayConverter : FSharpFunc<Class[], string[]>
        {
            internal ClassNamesArrayConverter()
            {
            }

            /// <summary>
            /// Output length is classes.Length + 1: index 0 is "All Classes" and index i &gt; 0
            /// holds classes[i - 1].Name. For example, 3 classes give 4 entries.
            /// </summary>
            public override string[] Invoke(Class[] cs)
            {
                return SeqModule.ToArray<string>(new ClassNamesSequence(cs, 0, null));
            }

            /// <summary>
            /// Shared instance, since the converter holds no state.
            /// </summary>
            internal static readonly ClassNamesArrayConverter Instance = new ClassNamesArrayConverter();
        }

        [Serializable]
        internal sealed class ExtractUser : FSharpFunc<Tuple<User, InstitutionalStatus>, User>
        {
            internal ExtractUser()
            {
            }

            /// <summary>
            /// Projects a member tuple to its user and drops the institutional status.
            /// </summary>
            public override User Invoke(Tuple<User, InstitutionalStatus> tupledArg)
            {
                return tupledArg.Item1;
            }

            internal static readonly ExtractUser Instance = new ExtractUser();
        }

        /// <summary>
        /// Predicate matching a member tuple whose user has the same Id as user3; status and other
        /// user fields are ignored.
        /// </summary>
        [Serializable]
        internal sealed class StatusMatchesUser : FSharpFunc<Tuple<User, InstitutionalStatus>, bool>
        {
            /// <summary>
            /// User to match by Id.
            /// </summary>
            public User user3;

            internal StatusMatchesUser(User user3)
            {
                this.user3 = user3;
            }

            public override bool Invoke(Tuple<User, InstitutionalStatus> tupledArg)
            {
                User user = tupledArg.Item1;
                return user.Id == user3.Id;
            }
        }

        /// <summary>
        /// Builds one RemoveUserFromInstitution message per user for the batch removal.
        /// </summary>
        [Serializable]
        internal sealed class RemoveUserMessageMapper : FSharpFunc<User, Message>
        {
            public ViewModel.Members.MembersAdminVM viewModel;

            internal RemoveUserMessageMapper(ViewModel.Members.MembersAdminVM viewModel)
            {
                this.viewModel = viewModel;
            }

            /// <summary>
            /// The institution Id is read from the view model for each user, so all messages in one
            /// batch target the institution current at mapping time.
            /// </summary>
            public override Message Invoke(User u)
            {
                return Message.NewRemoveUserFromInstitution(u.Id, viewModel.institution.Id);
            }
        }

        /// <summary>
        /// Success test for a batch reply: only the Ok tag counts, and every other tag is a
        /// failure.
        /// </summary>
        [Serializable]
        internal sealed class IsSuccessResponse : FSharpFunc<Response, bool>
        {
            internal IsSuccessResponse()
            {
            }

            /// <summary>
            /// Checks the union tag only; any payload is ignored.
            /// </summary>
            public override bool Invoke(Response _arg3)
            {
                return _arg3.Tag == Response.Tags.Ok;
            }

            internal static readonly IsSuccessResponse Instance = new IsSuccessResponse();
        }

        /// <summary>
        /// Async that completes at once with the stored Result. The async succeeds even when the
        /// Result is an Error, so callers must read the Result itself.
        /// </summary>
        [Serializable]
        internal sealed class SuccessResultAsync : FSharpFunc<AsyncActivation<FSharpResult<string, string>>, AsyncReturn>
        {
            /// <summary>
            /// Status handed back to the awaiting caller.
            /// </summary>
            public FSharpResult<string, string> value;

            internal SuccessResultAsync(FSharpResult<string, string> value)
            {
                this.value = value;
            }

            public override AsyncReturn Invoke(AsyncActivation<FSharpResult<string, string>> ctxt)
            {
                return ctxt.OnSuccess(value);
            }
        }

        /// <summary>
        /// Continuation of the batch removal that turns the server outcome into a user-facing
        /// status. It always starts a member refresh first, whatever the outcome.
        /// </summary>
        [Serializable]
        internal sealed class RemoveUsersResultContinuation : FSharpFunc<FSharpResult<FSharpList<Response>, string>, FSharpAsync<FSharpResult<string, string>>>
        {
            public ViewModel.Members.MembersAdminVM viewModel;

            internal RemoveUsersResultContinuation(ViewModel.Members.MembersAdminVM viewModel)
            {
                this.viewModel = viewModel;
            }

            /// <summary>
            /// Outer Error (the batch call failed) gives "Unable to remove"; outer Ok with every
            /// response Ok gives "User(s) removed."; otherwise, "One or more users failed". For
            /// example, three replies [Ok; Error; Ok] give the Error case, and an empty reply list
            /// counts as all Ok.
            /// </summary>
            public override FSharpAsync<FSharpResult<string, string>> Invoke(FSharpResult<FSharpList<Response>, string> _arg2)
            {
                // Refreshing even on failure keeps the list in step when some removals in the
                // batch succeeded.
                FSharpAsync<Unit> update = viewModel.membersVM.UpdateInstUsers.Invoke(null);
                // Starts the refresh on the thread pool with the default cancellation token and
                // does not await it, so the status can reach the caller before allMembers is
                // updated.
                FSharpAsync.Start(update, null);
                FSharpResult<string, string> status;
                if (_arg2.IsOk)
                {
                    FSharpList<Response> results = _arg2.ResultValue;
                    if (ListModule.ForAll<Response>(IsSuccessResponse.Instance, results))
                    {
                        status = FSharpResult<string, string>.NewOk("User(s) removed.");
                    }
                    else
                    {
                        status = FSharpResult<string, string>.NewError("One or more users failed to be removed.");
                    }
                }
                else
                {
                    status = FSharpResult<string, string>.NewError("Unable to remove the user(s).");
                }
                // Wraps the chosen status in an async that completes at once.
                return AsyncPrimitives.MakeAsync<FSharpResult<string, string>>(new SuccessResultAsync(status));
            }
        }

        /// <summary>
        /// Bind step that runs the batch request and passes its Result of responses to the
        /// continuation.
        /// </summary>
        [Serializable]
        internal sealed class BindRemoveUsersResult : FSharpFunc<AsyncActivation<FSharpResult<string, string>>, AsyncReturn>
        {
            /// <summary>
            /// Batch request producing either all responses or an error string.
            /// </summary>
            public FSharpAsync<FSharpResult<FSharpList<Response>, string>> computation;
            /// <summary>
            /// Continuation mapping the batch outcome to a status message.
            /// </summary>
            public FSharpFunc<FSharpResult<FSharpList<Response>, string>, FSharpAsync<FSharpResult<string, string>>> binder;

            internal BindRemoveUsersResult(FSharpAsync<FSharpResult<FSharpList<Response>, string>> computation, FSharpFunc<FSharpResult<FSharpList<Response>, string>, FSharpAsync<FSharpResult<string, string>>> binder)
            {
                this.computation = computation;
                this.binder = binder;
            }

            public override AsyncReturn Invoke(AsyncActivation<FSharpResult<string, string>> ctxt)
            {
                // A failed or cancelled batch async goes to ctxt and skips the binder; only a
                // completed Result reaches the continuation.
                return AsyncPrimitives.Bind<FSharpResult<string, string>, FSharpResult<FSharpList<Response>, string>>(ctxt, computation, binder);
            }
        }

        [Serializable]
        internal sealed class RemoveSelectedUsersAsync : FSharpFunc<Unit, FSharpAsync<FSharpResult<string, string>>>
        {
            public ViewModel.Members.MembersAdminVM viewModel;

            internal RemoveSelectedUsersAsync(ViewModel.Members.MembersAdminVM viewModel)
            {
                this.viewModel = viewModel;
            }

            /// <summary>
            /// Removes every selected member from the institution with a single batch request and
            /// reports one combined status.
            /// </summary>
            public override FSharpAsync<FSharpResult<string, string>> Invoke(Unit unitVar)
            {
                // selectedMembers is read once, when Invoke runs; later selection changes do not
                // alter this batch. Set.toList gives the messages in ascending user order, and an
                // empty selection sends an empty list.
                FSharpList<Message> msgs = ListModule.Map<User, Message>(new RemoveUserMessageMapper(viewModel), SetModule.ToList<User>(viewModel.selectedMembers.Value));
                ServerComm.ServerComm serverComm = viewModel.serverComm;
                ServerComm.ServerResponder responder = serverComm.responder;
                // postManyToServer is curried: it is applied to unit first and then to the message
                // list.
                FSharpAsync<FSharpResult<FSharpList<Response>, string>> computation = responder.postManyToServer.Invoke(null).Invoke(msgs);
                // The continuation receives the same view model so it can refresh the members
                // after the batch.
                FSharpFunc<FSharpResult<FSharpList<Response>, string>, FSharpAsync<FSharpResult<string, string>>> binder = new RemoveUsersResultContinuation(viewModel);
                return AsyncPrimitives.MakeAsync<FSharpResult<string, string>>(new BindRemoveUsersResult(computation, binder));
            }
        }

        /// <summary>
        /// Async that completes at once with the removal status, whether Ok or Error.
        /// </summary>
        [Serializable]
        internal sealed class ResultCompletionAsync : FSharpFunc<AsyncActivation<FSharpResult<string, string>>, AsyncReturn>
        {
            /// <summary>
            /// Status returned to the caller.
            /// </summary>
            public FSharpResult<string, string> value;

            internal ResultCompletionAsync(FSharpResult<string, string> value)
            {
                this.value = value;
            }

            public override AsyncReturn Invoke(AsyncActivation<FSharpResult<string, string>> ctxt)
            {
                return ctxt.OnSuccess(value);
            }
        }

        /// <summary>
        /// Continuation for removing a single user from the institution.
        /// </summary>
        [Serializable]
        internal sealed class RemoveUserResponseHandler : FSharpFunc<Response, FSharpAsync<FSharpResult<string, string>>>
        {
            public ViewModel.Members.MembersAdminVM viewModel;

            internal RemoveUserResponseHandler(ViewModel.Members.MembersAdminVM viewModel)
            {
                this.viewModel = viewModel;
            }

            /// <summary>
            /// Only an Ok reply starts the background refresh. Any other tag, including a server
            /// Error, gives a fixed message, and the server's error text is not passed on.
            /// </summary>
            public override FSharpAsync<FSharpResult<string, string>> Invoke(Response _arg4)
            {
                FSharpResult<string, string> status;
                if (_arg4.Tag == Response.Tags.Ok)
                {
                    FSharpAsync<Unit> update = viewModel.membersVM.UpdateInstUsers.Invoke(null);
                    // Refresh is started and not awaited, as in the batch path.
                    FSharpAsync.Start(update, null);
                    status = FSharpResult<string, string>.NewOk("User removed.");
                }
                else
                {
                    status = FSharpResult<string, string>.NewError("Unable to remove the user.");
                }
                // Completes at once with the chosen status.
                return AsyncPrimitives.MakeAsync<FSharpResult<string, string>>(new ResultCompletionAsync(status));
            }
        }

        /// <summary>
        /// Bind step from the single-removal request to its response handler.
        /// </summary>
        [Serializable]
        internal sealed class BindRemoveUserResult : FSharpFunc<AsyncActivation<FSharpResult<string, string>>, AsyncReturn>
        {
            /// <summary>
            /// Request for one RemoveUserFromInstitution message.
            /// </summary>
            public FSharpAsync<Response> computation;
            /// <summary>
            /// Handler turning the reply into a status.
            /// </summary>
            public FSharpFunc<Response, FSharpAsync<FSharpResult<string, string>>> binder;

            internal BindRemoveUserResult(FSharpAsync<Response> computation, FSharpFunc<Response, FSharpAsync<FSharpResult<string, string>>> binder)
            {
                this.computation = computation;
                this.binder = binder;
            }

            public override AsyncReturn Invoke(AsyncActivation<FSharpResult<string, string>> ctxt)
            {
                // A failed request skips the handler and goes to ctxt.
                return AsyncPrimitives.Bind<FSharpResult<string, string>, Response>(ctxt, computation, binder);
            }
        }

        /// <summary>
        /// Builds the async that removes one user, by Id, from the view model's institution.
        /// </summary>
        [Serializable]
        internal sealed class RemoveUserFromInstitutionAsync : FSharpFunc<Unit, FSharpAsync<FSharpResult<string, string>>>
        {
            public ViewModel.Members.MembersAdminVM viewModel;
            /// <summary>
            /// Id of the user to remove, fixed when this object is created.
            /// </summary>
            public int userId;

            internal RemoveUserFromInstitutionAsync(ViewModel.Members.MembersAdminVM viewModel, int userId)
            {
                this.viewModel = viewModel;
                this.userId = userId;
            }

            public override FSharpAsync<FSharpResult<string, string>> Invoke(Unit unitVar)
            {
                ServerComm.ServerComm serverComm = viewModel.serverComm;
                // The institution Id is read when Invoke runs, not when this object is
                // constructed.
                FSharpAsync<Response> computation = serverComm.responder.PostToServer.Invoke(Message.NewRemoveUserFromInstitution(userId, viewModel.institution.Id));
                FSharpFunc<Response, FSharpAsync<FSharpResult<string, string>>> binder = new RemoveUserResponseHandler(viewModel);
                return AsyncPrimitives.MakeAsync<FSharpResult<string, string>>(new BindRemoveUserResult(computation, binder));
            }
        }

        /// <summary>
        /// Async that completes at once with the role-update status.
        /// </summary>
        [Serializable]
        internal sealed class ResultReturnAsync : FSharpFunc<AsyncActivation<FSharpResult<string, string>>, AsyncReturn>
        {
            /// <summary>
            /// Status returned to the caller.
            /// </summary>
            public FSharpResult<string, string> value;

            internal ResultReturnAsync(FSharpResult<string, string> value)
            {
                this.value = value;
            }

            public override AsyncReturn Invoke(AsyncActivation<FSharpResult<string, string>> ctxt)
            {
                return ctxt.OnSuccess(value);
            }
        }

        /// <summary>
        /// Continuation for a role change. Ok starts a background refresh so the new role shows in
        /// allMembers; any other tag gives a fixed error and the list is not reloaded.
        /// </summary>
        [Serializable]
        internal sealed class UpdateUserResponseHandler : FSharpFunc<Response, FSharpAsync<FSharpResult<string, string>>>
        {
            public ViewModel.Members.MembersAdminVM viewModel;

            internal UpdateUserResponseHandler(ViewModel.Members.MembersAdminVM viewModel)
            {
                this.viewModel = viewModel;
            }

            /// <summary>
            /// As with single removal, server error text is discarded in favour of a fixed message.
            /// </summary>
            public override FSharpAsync<FSharpResult<string, string>> Invoke(Response _arg5)
            {
                FSharpResult<string, string> status;
                if (_arg5.Tag == Response.Tags.Ok)
                {
                    FSharpAsync<Unit> update = viewModel.membersVM.UpdateInstUsers.Invoke(null);
                    FSharpAsync.Start(update, null);
                    status = FSharpResult<string, string>.NewOk("User updated.");
                }
                else
                {
                    status = FSharpResult<string, string>.NewError("Unable to update the user.");
                }
                return AsyncPrimitives.MakeAsync<FSharpResult<string, string>>(new ResultReturnAsync(status));
            }
        }

        /// <summary>
        /// Bind step from the UpdateUserRole request to its response handler.
        /// </summary>
        [Serializable]
        internal sealed class BindUpdateUserResult : FSharpFunc<AsyncActivation<FSharpResult<string, string>>, AsyncReturn>
        {
            /// <summary>
            /// Request carrying the role change.
            /// </summary>
            public FSharpAsync<Response> computation;
            /// <summary>
            /// Handler turning the reply into a status.
            /// </summary>
            public FSharpFunc<Response, FSharpAsync<FSharpResult<string, string>>> binder;

            internal BindUpdateUserResult(FSharpAsync<Response> computation, FSharpFunc<Response, FSharpAsync<FSharpResult<string, string>>> binder)
            {
                this.computation = computation;
                this.binder = binder;
            }

            public override AsyncReturn Invoke(AsyncActivation<FSharpResult<string, string>> ctxt)
            {
                // Only a completed Response reaches the handler; faults go to ctxt.
                return AsyncPrimitives.Bind<FSharpResult<string, string>, Response>(ctxt, computation, binder);
            }
        }

        /// <summary>
        /// Builds the async that sets one user's role in the view model's institution.
        /// </summary>
        [Serializable]
        internal sealed class UpdateUserRoleAsync : FSharpFunc<Unit, FSharpAsync<FSharpResult<string, string>>>
        {
            public ViewModel.Members.MembersAdminVM viewModel;
            /// <summary>
            /// Id of the user whose role changes.
            /// </summary>
            public int userId;
            /// <summary>
            /// New role sent to the server.
            /// </summary>
            public Role role;

            internal UpdateUserRoleAsync(ViewModel.Members.MembersAdminVM viewModel, int userId, Role role)
            {
                this.viewModel = viewModel;
                this.userId = userId;
                this.role = role;
            }

            public override FSharpAsync<FSharpResult<string, string>> Invoke(Unit unitVar)
            {
                ServerComm.ServerComm serverComm = viewModel.serverComm;
                // The message carries the user Id, the new role and the institution Id read at
                // Invoke time.
                FSharpAsync<Response> computation = serverComm.responder.PostToServer.Invoke(Message.NewUpdateUserRole(userId, role, viewModel.institution.Id));
                FSharpFunc<Response, FSharpAsync<FSharpResult<string, string>>> binder = new UpdateUserResponseHandler(viewModel);
                return AsyncPrimitives.MakeAsync<FSharpResult<string, string>>(new BindUpdateUserResult(computation, binder));
            }
        }

        /// <summary>
        /// Async that completes at once with unit; stateless, so one shared Instance is used.
        /// </summary>
        [Serializable]
        internal sealed class UnitCompletionAsync : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
        {
            internal UnitCompletionAsync()
            {
            }

            public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
            {
                return ctxt.OnSuccess(null);
            }

            internal static readonly UnitCompletionAsync Instance = new UnitCompletionAsync();
        }

        [Serializable]
        internal sealed partial class ClassUsersResponseHandler : FSharpFunc<FSharpResult<Tuple<User, Role>[], string>, FSharpAsync<Unit>>
        {
            public ViewModel.Members.MembersAdminVM viewModel;
            internal ClassUsersResponseHandler(ViewModel.Members.MembersAdminVM viewModel_) { this.viewModel = viewModel_; }

            /// <summary>
            /// Stores the user list of one class for FilterMembersByUsers. On error it stores Some
            /// of an empty array, not None, so the member view shows nobody rather than falling
            /// back to all members. On success the roles are dropped and only the users are kept.
            /// </summary>
            public override FSharpAsync<Unit> Invoke(FSharpResult<Tuple<User, Role>[], string> _arg1)
            {
                if (_arg1.IsError)
                {
                    this.viewModel.classUsers.Value = FSharpOption<User[]>.Some(new User[0]);
                }
                else
                {
                    // Roles returned by the server are not needed for filtering by Id, so only
                    // Item1 is copied below.
                    Tuple<User, Role>[] pairs = _arg1.ResultValue;
                    IMutatable<FSharpOption<User[]>> classUsers = this.viewModel.classUsers;
                    // A null array throws ArgumentNullException here; it is not treated as an
                    // empty class.
                    if (pairs == null)
                    {
                        throw new ArgumentNullException("array");
                    }
                    // Same length and order as the server array, so for example three pairs give
                    // three users.
                    User[] users = new User[pairs.Length];
                    for (int i = 0; i < users.Length; i++)
                    {
                        users[i] = pairs[i].Item1;
                    }
                    classUsers.Value = FSharpOption<User[]>.Some(users);
                }
                // Completes at once; the state change above is the whole effect.
                return AsyncPrimitives.MakeAsync<Unit>(UnitCompletionAsync.Instance);
            }
        }

        /// <summary>
        /// Bind step from the class-users request to ClassUsersResponseHandler.
        /// </summary>
        [Serializable]
        internal sealed class BindClassUsersResult : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
        {
            /// <summary>
            /// Request for one class's users, giving a Result.
            /// </summary>
            public FSharpAsync<FSharpResult<Tuple<User, Role>[], string>> computation;
            /// <summary>
            /// Handler that stores the users in classUsers.
            /// </summary>
            public FSharpFunc<FSharpResult<Tuple<User, Role>[], string>, FSharpAsync<Unit>> binder;

            internal BindClassUsersResult(FSharpAsync<FSharpResult<Tuple<User, Role>[], string>> computation, FSharpFunc<FSharpResult<Tuple<User, Role>[], string>, FSharpAsync<Unit>> binder)
            {
                this.computation = computation;
                this.binder = binder;
            }

            public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
            {
                // Faults in the request go to ctxt and skip the handler.
                return AsyncPrimitives.Bind<Unit, FSharpResult<Tuple<User, Role>[], string>>(ctxt, computation, binder);
            }
        }

        [Serializable]
        internal sealed partial class FetchClassUsersAsync : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            /// <summary>
            /// View model whose classUsers cell receives the result.
            /// </summary>
            public ViewModel.Members.MembersAdminVM viewModel;
            /// <summary>
            /// Class whose users are requested; it is fixed for this object.
            /// </summary>
            public int classId;

            /// <summary>
            /// Fetches a class's users through serverComm.GetClassUsers and stores them in
            /// classUsers via ClassUsersResponseHandler.
            /// </summary>
            public override FSharpAsync<Unit> Invoke(Unit unitVar)
            {
                FSharpAsync<FSharpResult<Tuple<User, Role>[], string>> computation = this.viewModel.serverComm.GetClassUsers(classId);
                FSharpFunc<FSharpResult<Tuple<User, Role>[], string>, FSharpAsync<Unit>> binder = new ClassUsersResponseHandler(this.viewModel);
                return AsyncPrimitives.MakeAsync<Unit>(new BindClassUsersResult(computation, binder));
            }
        }

        [Serializable]
        internal sealed partial class UpdateClassUsersStarter : FSharpFunc<Unit, Unit>
        {
            /// <summary>
            /// View model whose class member list is reloaded.
            /// </summary>
            public ViewModel.Members.ClassMembersVM viewModel;

            /// <summary>
            /// Starts updateClassUsers on the thread pool and returns unit at once, so the reload
            /// finishes after this call returns.
            /// </summary>
            public override Unit Invoke(Unit unitVar0)
            {
                FSharpAsync.Start(this.viewModel.updateClassUsers(), null);
                return null;
            }
        }

        /// <summary>
        /// Predicate testing whether a member, with its institutional role, is in the class set.
        /// </summary>
        [Serializable]
        internal sealed class ClassUserMembershipFilter : FSharpFunc<Tuple<User, InstitutionalStatus>, bool>
        {
            /// <summary>
            /// Class members as (user, role) pairs.
            /// </summary>
            public FSharpSet<Tuple<User, Role>> classUsers;

            internal ClassUserMembershipFilter(FSharpSet<Tuple<User, Role>> classUsers)
            {
                this.classUsers = classUsers;
            }

            /// <summary>
            /// Membership needs both the User and the Role to be structurally equal. For example,
            /// if the class holds (u, Student) and u's institutional role is Teacher, the test
            /// returns false.
            /// </summary>
            public override bool Invoke(Tuple<User, InstitutionalStatus> tupledArg)
            {
                User user = tupledArg.Item1;
                InstitutionalStatus status = tupledArg.Item2;
                return classUsers.Contains(new Tuple<User, Role>(user, status.Role));
            }
        }

        /// <summary>
        /// Splits all institution members into those in the class and those not in it; stateless,
        /// so Instance is shared.
        /// </summary>
        [Serializable]
        internal sealed class PartitionMembersByClass : OptimizedClosures.FSharpFunc<FSharpSet<Tuple<User, Role>>, FSharpSet<Tuple<User, InstitutionalStatus>>, Tuple<FSharpSet<Tuple<User, InstitutionalStatus>>, FSharpSet<Tuple<User, InstitutionalStatus>>>>
        {
            internal PartitionMembersByClass()
            {
            }

            /// <summary>
            /// Set.partition returns (matching, non-matching): Item1 holds the class members and
            /// Item2 holds everyone else, and each member lands in exactly one of them.
            /// </summary>
            public override Tuple<FSharpSet<Tuple<User, InstitutionalStatus>>, FSharpSet<Tuple<User, InstitutionalStatus>>> Invoke(FSharpSet<Tuple<User, Role>> classUsers, FSharpSet<Tuple<User, InstitutionalStatus>> allUsers)
            {
                return SetModule.Partition<Tuple<User, InstitutionalStatus>>(new ClassUserMembershipFilter(classUsers), allUsers);
            }

            internal static readonly PartitionMembersByClass Instance = new PartitionMembersByClass();
        }

        /// <summary>
        /// Ignores its argument and returns the view model's async that adds the captured user Id
        /// to the current class.
        /// </summary>
        [Serializable]
        internal sealed class UserIdToClassAdder<TArg> : FSharpFunc<TArg, FSharpAsync<Unit>>
        {
            /// <summary>
            /// View model that performs the add.
            /// </summary>
            public ViewModel.Members.ClassMembersVM viewModel;
            /// <summary>
            /// Id of the user to add.
            /// </summary>
            public int userId;

            internal UserIdToClassAdder(ViewModel.Members.ClassMembersVM viewModel, int userId)
            {
                this.viewModel = viewModel;
                this.userId = userId;
            }

            /// <summary>
            /// The argument's value and type play no part.
            /// </summary>
            public override FSharpAsync<Unit> Invoke(TArg _arg4)
            {
                return viewModel.addUserToClassByUserId(userId);
            }
        }

        /// <summary>
        /// Ignores its argument and returns the view model's async that removes the captured user
        /// from the current class.
        /// </summary>
        [Serializable]
        internal sealed class RemoveUserFromClassAction<TArg> : FSharpFunc<TArg, FSharpAsync<Unit>>
        {
            /// <summary>
            /// View model that performs the removal.
            /// </summary>
            public ViewModel.Members.ClassMembersVM viewModel;
            /// <summary>
            /// User to remove from the class.
            /// </summary>
            public User user4;

            internal RemoveUserFromClassAction(ViewModel.Members.ClassMembersVM viewModel, User user4)
            {
                this.viewModel = viewModel;
                this.user4 = user4;
            }

            /// <summary>
            /// The argument's value and type play no part.
            /// </summary>
            public override FSharpAsync<Unit> Invoke(TArg _arg5)
            {
                return viewModel.removeUserFromClass(user4);
            }
        }

        /// <summary>
        /// Async that completes at once with unit; shared through Instance.
        /// </summary>
        [Serializable]
        internal sealed class CompletedUnitAsync : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
        {
            internal CompletedUnitAsync()
            {
            }

            public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
            {
                return ctxt.OnSuccess(null);
            }

            internal static readonly CompletedUnitAsync Instance = new CompletedUnitAsync();
        }

        [Serializable]
        internal sealed partial class ClassUsersResultHandler : FSharpFunc<FSharpResult<Tuple<User, Role>[], string>, FSharpAsync<Unit>>
        {
            public ViewModel.Members.ClassMembersVM viewModel;
            internal ClassUsersResultHandler(ViewModel.Members.ClassMembersVM viewModel_) { this.viewModel = viewModel_; }

            /// <summary>
            /// Stores the class member fetch result. On error, allClassMembers keeps its old
            /// contents and only classUsersResult carries the message. On success, the member set
            /// is replaced first and then classUsersResult is set to Ok with an empty string.
            /// </summary>
            public override FSharpAsync<Unit> Invoke(FSharpResult<Tuple<User, Role>[], string> _arg1)
            {
                if (_arg1.IsError)
                {
                    string msg = _arg1.ErrorValue;
                    this.viewModel.classUsersResult.Value = FSharpResult<string, string>.NewError(msg);
                }
                else
                {
                    Tuple<User, Role>[] classUsers = _arg1.ResultValue;
                    // The set collapses duplicate (user, role) pairs and replaces the previous
                    // members as a whole.
                    this.viewModel.allClassMembers.Value = SetModule.OfArray<Tuple<User, Role>>(classUsers);
                    this.viewModel.classUsersResult.Value = FSharpResult<string, string>.NewOk("");
                }
                // Completes at once; the effect is the state written above.
                return AsyncPrimitives.MakeAsync<Unit>(CompletedUnitAsync.Instance);
            }
        }

        /// <summary>
        /// Bind step from the class-users request to ClassUsersResultHandler.
        /// </summary>
        [Serializable]
        internal sealed class BindClassUsersFetch : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
        {
            /// <summary>
            /// Request for the current class's users.
            /// </summary>
            public FSharpAsync<FSharpResult<Tuple<User, Role>[], string>> computation;
            /// <summary>
            /// Handler that writes allClassMembers and classUsersResult.
            /// </summary>
            public FSharpFunc<FSharpResult<Tuple<User, Role>[], string>, FSharpAsync<Unit>> binder;

            internal BindClassUsersFetch(FSharpAsync<FSharpResult<Tuple<User, Role>[], string>> computation, FSharpFunc<FSharpResult<Tuple<User, Role>[], string>, FSharpAsync<Unit>> binder)
            {
                this.computation = computation;
                this.binder = binder;
            }

            public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
            {
                // A faulted request goes to ctxt and leaves both cells unchanged.
                return AsyncPrimitives.Bind<Unit, FSharpResult<Tuple<User, Role>[], string>>(ctxt, computation, binder);
            }
        }

        [Serializable]
        internal sealed partial class FetchClassUsersOperation : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            /// <summary>
            /// View model providing serverComm and currentClass.
            /// </summary>
            public ViewModel.Members.ClassMembersVM viewModel;

            /// <summary>
            /// Loads the members of the view model's current class; currentClass.Id is read when
            /// Invoke runs.
            /// </summary>
            public override FSharpAsync<Unit> Invoke(Unit unitVar)
            {
                FSharpAsync<FSharpResult<Tuple<User, Role>[], string>> computation = this.viewModel.serverComm.GetClassUsers(this.viewModel.currentClass.Id);
                FSharpFunc<FSharpResult<Tuple<User, Role>[], string>, FSharpAsync<Unit>> binder = new ClassUsersResultHandler(this.viewModel);
                return AsyncPrimitives.MakeAsync<Unit>(new BindClassUsersFetch(computation, binder));
            }
        }

        [Serializable]
        internal sealed partial class RemoveUserFromClassResponseHandler : FSharpFunc<Response, FSharpAsync<Unit>>
        {
            public ViewModel.Members.ClassMembersVM viewModel;
            internal RemoveUserFromClassResponseHandler(ViewModel.Members.ClassMembersVM viewModel_) { this.viewModel = viewModel_; }

            /// <summary>
            /// Reply to a class removal. Ok raises classUsersChanged and clears any shown message.
            /// Error shows the server's own text. Any other tag is logged as an exception and shows
            /// a fixed message.
            /// </summary>
            public override FSharpAsync<Unit> Invoke(Response _arg2)
            {
                switch (_arg2.Tag)
                {
                    case Response.Tags.Ok:
                        // The event is raised first, so handlers run before msgResult is cleared.
                        this.viewModel.classUsersChanged.Trigger(null);
                        // null is F# None for msgResult, which clears the message slot.
                        this.viewModel.msgResult.Value = null;
                        return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
                    case Response.Tags.Error:
                        {
                            string s = ((Response.Error)_arg2).Item;
                            this.viewModel.msgResult.Value = FSharpOption<FSharpResult<string, string>>.Some(FSharpResult<string, string>.NewError(s));
                            return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
                        }
                    default:
                        // Log.Exception receives the exception object for logging; it is not
                        // thrown.
                        Log.Exception(new ArgumentException("Unexpected response from removeUserFromClass"), "Unexpected response");
                        this.viewModel.msgResult.Value = FSharpOption<FSharpResult<string, string>>.Some(FSharpResult<string, string>.NewError("Unable to remove user"));
                        return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
                }
            }
        }

        /// <summary>
        /// Bind step from the class-removal request to its response handler.
        /// </summary>
        [Serializable]
        internal sealed class BindRemoveFromClassResponse : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
        {
            /// <summary>
            /// Request for RemoveUserFromClassByUserId.
            /// </summary>
            public FSharpAsync<Response> computation;
            /// <summary>
            /// Handler that updates msgResult and raises classUsersChanged.
            /// </summary>
            public FSharpFunc<Response, FSharpAsync<Unit>> binder;

            internal BindRemoveFromClassResponse(FSharpAsync<Response> computation, FSharpFunc<Response, FSharpAsync<Unit>> binder)
            {
                this.computation = computation;
                this.binder = binder;
            }

            public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
            {
                // Only a completed Response reaches the handler.
                return AsyncPrimitives.Bind<Unit, Response>(ctxt, computation, binder);
            }
        }

        [Serializable]
        internal sealed partial class RemoveUserFromClassAsync : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            /// <summary>
            /// View model supplying serverComm and the current class.
            /// </summary>
            public ViewModel.Members.ClassMembersVM viewModel;
            /// <summary>
            /// User removed from the class.
            /// </summary>
            public User user5;

            /// <summary>
            /// Posts RemoveUserFromClassByUserId for user5 and the current class. msgResult is not
            /// cleared here; the handler clears it only on Ok.
            /// </summary>
            public override FSharpAsync<Unit> Invoke(Unit unitVar)
            {
                ServerComm.ServerComm serverComm = this.viewModel.serverComm;
                // The class Id is read when Invoke runs.
                FSharpAsync<Response> computation = serverComm.responder.PostToServer.Invoke(Message.NewRemoveUserFromClassByUserId(user5.Id, this.viewModel.currentClass.Id));
                FSharpFunc<Response, FSharpAsync<Unit>> binder = new RemoveUserFromClassResponseHandler(this.viewModel);
                return AsyncPrimitives.MakeAsync<Unit>(new BindRemoveFromClassResponse(computation, binder));
            }
        }

        /// <summary>
        /// Async that completes at once with unit; shared through Instance.
        /// </summary>
        [Serializable]
        internal sealed class NoOpCompletionAsync : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
        {
            internal NoOpCompletionAsync()
            {
            }

            public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
            {
                return ctxt.OnSuccess(null);
            }

            internal static readonly NoOpCompletionAsync Instance = new NoOpCompletionAsync();
        }

        [Serializable]
        internal sealed partial class AddUserToClassResponseHandler : FSharpFunc<Response, FSharpAsync<Unit>>
        {
            public ViewModel.Members.ClassMembersVM viewModel;
            internal AddUserToClassResponseHandler(ViewModel.Members.ClassMembersVM viewModel_) { this.viewModel = viewModel_; }

            /// <summary>
            /// Reply to a class add. Ok only raises classUsersChanged; msgResult needs no clearing
            /// here because AddUserToClassAsync cleared it before posting. Error shows the server
            /// text, and any other tag is logged and shows a fixed message.
            /// </summary>
            public override FSharpAsync<Unit> Invoke(Response _arg3)
            {
                switch (_arg3.Tag)
                {
                    case Response.Tags.Ok:
                        this.viewModel.classUsersChanged.Trigger(null);
                        break;
                    case Response.Tags.Error:
                        {
                            string s = ((Response.Error)_arg3).Item;
                            this.viewModel.msgResult.Value = FSharpOption<FSharpResult<string, string>>.Some(FSharpResult<string, string>.NewError(s));
                            break;
                        }
                    default:
                        Log.Exception(new ArgumentException("Unexpected response from addUserToClassByUserId"), "Unexpected response");
                        this.viewModel.msgResult.Value = FSharpOption<FSharpResult<string, string>>.Some(FSharpResult<string, string>.NewError("Unable to add user"));
                        break;
                }
                // Every branch ends by completing at once with unit.
                return AsyncPrimitives.MakeAsync<Unit>(NoOpCompletionAsync.Instance);
            }
        }

        /// <summary>
        /// Bind step from the class-add request to its response handler.
        /// </summary>
        [Serializable]
        internal sealed class BindAddUserToClassResponse : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
        {
            /// <summary>
            /// Request for AddUserToClassByUserId.
            /// </summary>
            public FSharpAsync<Response> computation;
            /// <summary>
            /// Handler that updates msgResult or raises classUsersChanged.
            /// </summary>
            public FSharpFunc<Response, FSharpAsync<Unit>> binder;

            internal BindAddUserToClassResponse(FSharpAsync<Response> computation, FSharpFunc<Response, FSharpAsync<Unit>> binder)
            {
                this.computation = computation;
                this.binder = binder;
            }

            public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
            {
                // A faulted request skips the handler.
                return AsyncPrimitives.Bind<Unit, Response>(ctxt, computation, binder);
            }
        }

        [Serializable]
        internal sealed partial class AddUserToClassAsync : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            /// <summary>
            /// View model supplying serverComm, msgResult and currentClass.
            /// </summary>
            public ViewModel.Members.ClassMembersVM viewModel;
            /// <summary>
            /// Id of the user added to the class.
            /// </summary>
            public int userId;

            /// <summary>
            /// Builds the add-to-class async. The old message is cleared and PostToServer is called
            /// when Invoke builds the async, not when the returned async later runs.
            /// </summary>
            public override FSharpAsync<Unit> Invoke(Unit unitVar)
            {
                // null is None, so a message from an earlier attempt disappears while this add is
                // pending.
                this.viewModel.msgResult.Value = null;
                ServerComm.ServerComm serverComm = this.viewModel.serverComm;
                // The message pairs the captured user Id with the current class Id read at this
                // moment.
                FSharpAsync<Response> computation = serverComm.responder.PostToServer.Invoke(Message.NewAddUserToClassByUserId(userId, this.viewModel.currentClass.Id));
                FSharpFunc<Response, FSharpAsync<Unit>> binder = new AddUserToClassResponseHandler(this.viewModel);
                return AsyncPrimitives.MakeAsync<Unit>(new BindAddUserToClassResponse(computation, binder));
            }
        }
    }
}
