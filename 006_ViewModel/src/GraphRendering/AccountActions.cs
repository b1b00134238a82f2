/*
 * Implements the account screen's actions as F# function objects and async steps that read and
 * write state on an AccountVM. StatusListFilter removes one optional institutional status from a
 * list using F# structural equality. AcceptInvitationAsync and ChangePasswordAsync follow the same
 * order: clear their message field, get an async call from the server connection, then bind a
 * handler that stores the outcome as Some result on that field. ClearUserDataAsync clears local
 * recent items and attempts at once, then returns an async that posts a delete request to the
 * server and ends with an empty step.
 */
using System;
using EduTypes;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;

namespace GraphRendering
{
    internal static class AccountActions
    {
        /// <summary>
        /// Predicate that keeps a status only when it differs from ciso; when ciso is None it never
        /// equals Some(is), so every status is kept.
        /// </summary>
        [Serializable]
        internal class StatusFilter : FSharpFunc<Model.UsersAndInstitutions.InstitutionalStatus, bool>
        {
            public FSharpOption<Model.UsersAndInstitutions.InstitutionalStatus> ciso;
            internal StatusFilter(FSharpOption<Model.UsersAndInstitutions.InstitutionalStatus> ciso) => this.ciso = ciso;

            public override bool Invoke(Model.UsersAndInstitutions.InstitutionalStatus @is)
            {
                // Wrapping the candidate in Some lets an optional selection be compared directly;
                // the comparison is F# generic structural equality, not reference equality.
                var candidate = FSharpOption<Model.UsersAndInstitutions.InstitutionalStatus>.Some(@is);
                return !LanguagePrimitives.HashCompare.GenericEqualityIntrinsic<FSharpOption<Model.UsersAndInstitutions.InstitutionalStatus>>(ciso, candidate);
            }
        }

        /// <summary>
        /// Curried two-argument filter: for ciso Some(a) and the list [a; b; a] it returns [b]; it
        /// builds a new list and leaves the input list as it was.
        /// </summary>
        [Serializable]
        internal class StatusListFilter : OptimizedClosures.FSharpFunc<FSharpOption<Model.UsersAndInstitutions.InstitutionalStatus>, FSharpList<Model.UsersAndInstitutions.InstitutionalStatus>, FSharpList<Model.UsersAndInstitutions.InstitutionalStatus>>
        {
            internal StatusListFilter() { }

            public override FSharpList<Model.UsersAndInstitutions.InstitutionalStatus> Invoke(FSharpOption<Model.UsersAndInstitutions.InstitutionalStatus> ciso, FSharpList<Model.UsersAndInstitutions.InstitutionalStatus> cis) => ListModule.Filter(new AccountActions.StatusFilter(ciso), cis);

            /// <summary>
            /// One shared instance is enough because this function object holds no state.
            /// </summary>
            internal static readonly AccountActions.StatusListFilter Instance = new AccountActions.StatusListFilter();
        }

        /// <summary>
        /// Success mapping for Result.Map, so it runs only on Ok and an Error string passes through
        /// untouched.
        /// </summary>
        [Serializable]
        internal class MembershipMessage : FSharpFunc<Unit, string>
        {
            public Model.UsersAndInstitutions.InstitutionalStatus Status;
            internal MembershipMessage(Model.UsersAndInstitutions.InstitutionalStatus status) => this.Status = status;

            /// <summary>
            /// Status.Institution.Name is read when the mapping runs, not when the object is built.
            /// </summary>
            public override string Invoke(Unit unit) => "You are now a member of " + Status.Institution.Name;
        }

        /// <summary>
        /// Continuation that runs after the server call to accept an invitation has produced its
        /// result.
        /// </summary>
        [Serializable]
        internal class InvitationResultHandler : FSharpFunc<FSharpResult<Unit, string>, FSharpAsync<Unit>>
        {
            public ViewModel.Account.AccountVM Account;
            public Model.UsersAndInstitutions.InstitutionalStatus Status;
            internal InvitationResultHandler(ViewModel.Account.AccountVM account, Model.UsersAndInstitutions.InstitutionalStatus status)
            {
                this.Account = account;
                this.Status = status;
            }

            public override FSharpAsync<Unit> Invoke(FSharpResult<Unit, string> result)
            {
                // Ok () becomes Ok "You are now a member of <name>" and Error e stays Error e;
                // Some marks a finished attempt, unlike the None set before the call.
                Account.invitationsMsg.Value = FSharpOption<FSharpResult<string, string>>.Some(ResultModule.Map(new AccountActions.MembershipMessage(Status), result));
                // Zero is an async that completes with unit, so this continuation finishes right
                // after the assignment.
                return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
            }
        }

        /// <summary>
        /// Async body that runs computation and hands its result to binder within the same
        /// activation context.
        /// </summary>
        [Serializable]
        internal class AcceptInvitationBinding : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
        {
            public FSharpAsync<FSharpResult<Unit, string>> computation;
            public FSharpFunc<FSharpResult<Unit, string>, FSharpAsync<Unit>> binder;
            internal AcceptInvitationBinding(FSharpAsync<FSharpResult<Unit, string>> computation, FSharpFunc<FSharpResult<Unit, string>, FSharpAsync<Unit>> binder)
            {
                this.computation = computation;
                this.binder = binder;
            }

            public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt) => AsyncPrimitives.Bind(ctxt, computation, binder);
        }

        /// <summary>
        /// Builds the whole accept-invitation async for one chosen status; the caller must start
        /// the returned async for the binding to run.
        /// </summary>
        [Serializable]
        internal class AcceptInvitationAsync : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            public ViewModel.Account.AccountVM Account;
            public Model.UsersAndInstitutions.InstitutionalStatus Status;
            internal AcceptInvitationAsync(ViewModel.Account.AccountVM account, Model.UsersAndInstitutions.InstitutionalStatus status)
            {
                this.Account = account;
                this.Status = status;
            }

            public override FSharpAsync<Unit> Invoke(Unit unit)
            {
                // Assigning null sets the option to None, which hides any message left from an
                // earlier attempt while this request is in progress.
                Account.invitationsMsg.Value = null;
                // The server connection is called here, when Invoke runs, to obtain the async that
                // performs the acceptance.
                FSharpAsync<FSharpResult<Unit, string>> acceptInvitation = Account.ServerConnection.AcceptInvitation(Status);
                FSharpFunc<FSharpResult<Unit, string>, FSharpAsync<Unit>> handler = new AccountActions.InvitationResultHandler(Account, Status);
                // Handler sees either Ok () or Error with a text, and writes invitationsMsg only
                // after the server result arrives.
                return AsyncPrimitives.MakeAsync(new AccountActions.AcceptInvitationBinding(acceptInvitation, handler));
            }
        }

        /// <summary>
        /// Stores the password-change result unchanged; both Ok and Error already carry display
        /// text.
        /// </summary>
        [Serializable]
        internal class AccountMessageHandler : FSharpFunc<FSharpResult<string, string>, FSharpAsync<Unit>>
        {
            public ViewModel.Account.AccountVM Account;
            internal AccountMessageHandler(ViewModel.Account.AccountVM account) => this.Account = account;

            public override FSharpAsync<Unit> Invoke(FSharpResult<string, string> result)
            {
                Account.accountMsg.Value = FSharpOption<FSharpResult<string, string>>.Some(result);
                return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
            }
        }

        /// <summary>
        /// Binds the password-change call to its result handler, in the same way
        /// AcceptInvitationBinding does for invitations.
        /// </summary>
        [Serializable]
        internal class ChangePasswordBinding : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
        {
            public FSharpAsync<FSharpResult<string, string>> computation;
            public FSharpFunc<FSharpResult<string, string>, FSharpAsync<Unit>> binder;
            internal ChangePasswordBinding(FSharpAsync<FSharpResult<string, string>> computation, FSharpFunc<FSharpResult<string, string>, FSharpAsync<Unit>> binder)
            {
                this.computation = computation;
                this.binder = binder;
            }

            public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt) => AsyncPrimitives.Bind(ctxt, computation, binder);
        }

        [Serializable]
        internal class ChangePasswordAsync : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            public ViewModel.Account.AccountVM Account;
            internal ChangePasswordAsync(ViewModel.Account.AccountVM account) => this.Account = account;

            public override FSharpAsync<Unit> Invoke(Unit unit)
            {
                // Clearing to None first keeps an old success or error text from showing during
                // the new request.
                Account.accountMsg.Value = null;
                FSharpAsync<FSharpResult<string, string>> changePassword;
                ServerComm.ServerComm server = Account.ServerConnection;
                // ChangePassword takes no arguments here; it goes through the auth store held by
                // the server connection.
                changePassword = server.authStore.ChangePassword();
                FSharpFunc<FSharpResult<string, string>, FSharpAsync<Unit>> handler = new AccountActions.AccountMessageHandler(Account);
                return AsyncPrimitives.MakeAsync(new AccountActions.ChangePasswordBinding(changePassword, handler));
            }
        }

        /// <summary>
        /// Async body that completes at once; null is the unit value passed to OnSuccess.
        /// </summary>
        [Serializable]
        internal class SuccessStep : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
        {
            internal SuccessStep() { }

            public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt) => ctxt.OnSuccess(null);

            internal static readonly AccountActions.SuccessStep Instance = new AccountActions.SuccessStep();
        }

        /// <summary>
        /// Continuation that ignores its input and returns an already-finished async, used as the
        /// last step after the server delete.
        /// </summary>
        [Serializable]
        internal class EmptyStep : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            internal EmptyStep() { }

            public override FSharpAsync<Unit> Invoke(Unit unit) => AsyncPrimitives.MakeAsync(AccountActions.SuccessStep.Instance);

            internal static readonly AccountActions.EmptyStep Instance = new AccountActions.EmptyStep();
        }

        /// <summary>
        /// Sequences two unit-returning asyncs: computation runs first, then binder receives its
        /// unit result.
        /// </summary>
        [Serializable]
        internal class UnitBinding : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
        {
            public FSharpAsync<Unit> computation;
            public FSharpFunc<Unit, FSharpAsync<Unit>> binder;
            internal UnitBinding(FSharpAsync<Unit> computation, FSharpFunc<Unit, FSharpAsync<Unit>> binder)
            {
                this.computation = computation;
                this.binder = binder;
            }

            public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt) => AsyncPrimitives.Bind(ctxt, computation, binder);
        }

        [Serializable]
        internal class ClearUserDataAsync : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            public ViewModel.Account.AccountVM Account;
            internal ClearUserDataAsync(ViewModel.Account.AccountVM account) => this.Account = account;

            public override FSharpAsync<Unit> Invoke(Unit unit)
            {
                // Both local clears run synchronously inside Invoke, before the returned async is
                // started, so local data is gone even if the async is never run.
                LocalDb.Dictionary.saveRecentItems(FSharpList<SearchResult>.Empty);
                LocalDbTypesQueries.Attempts.DeleteAttempts();
                FSharpAsync<Unit> deleteAttempts;
                ServerComm.ServerComm server = Account.ServerConnection;
                // Ignore throws away whatever the server sends back; only the completion of the
                // post matters.
                deleteAttempts = FSharpAsync.Ignore(server.responder.PostToServer.Invoke(Model.ApiMessage.Message.DeleteUserQuestionAttempts));
                FSharpFunc<Unit, FSharpAsync<Unit>> next = AccountActions.EmptyStep.Instance;
                return AsyncPrimitives.MakeAsync(new AccountActions.UnitBinding(deleteAttempts, next));
            }
        }
    }
}
