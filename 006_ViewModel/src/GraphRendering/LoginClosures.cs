/*
 * Builds, as F# closure classes, the async sign-in flow for a login view model, plus helpers that
 * lift a User-to-string selector over an optional user. LoginStartComputation disables the UI,
 * shows a progress message and binds the server login result to LoginResultHandler through
 * LoginResultBinding. The handler writes either the error's user message or an empty success
 * message, then chains EnableUiContinuation through BindComputationStep and ComputationReturner,
 * so the UI is re-enabled only after the message is set. All steps share the view model's
 * uiEnabled and uiLoginMessage cells.
 */
using System;
using Authentication;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Model.UsersAndInstitutions;
using static Microsoft.FSharp.Core.ExtraTopLevelOperators;
using LoginVM = ViewModel.Login.LoginVM;

namespace GraphRendering {
    internal static class LoginClosures {
        [Serializable]
        internal sealed class UserFullNameSelector : FSharpFunc<User, string> {
            /// <summary>
            /// The selector holds no state, so this one instance can serve every caller.
            /// </summary>
            internal static readonly UserFullNameSelector Instance = new UserFullNameSelector();

            internal UserFullNameSelector() {
            }

            public override string Invoke(User u) {
                return u.FullName;
            }
        }

        [Serializable]
        internal sealed class OptionalUserNameMapper : FSharpFunc<FSharpOption<User>, FSharpOption<string>> {
            public FSharpFunc<User, string> mapping;

            internal OptionalUserNameMapper(FSharpFunc<User, string> mapping) {
                this.mapping = mapping;
            }

            public override FSharpOption<string> Invoke(FSharpOption<User> option) {
                // OptionModule.Map returns None for None without calling mapping; Some user
                // becomes Some of the selected text, e.g. Some(u) with UserFullNameSelector gives
                // Some(u.FullName).
                return OptionModule.Map(mapping, option);
            }
        }

        [Serializable]
        internal sealed class UserEmailSelector : FSharpFunc<User, string> {
            internal static readonly UserEmailSelector Instance = new UserEmailSelector();

            internal UserEmailSelector() {
            }

            public override string Invoke(User e) {
                return e.Email;
            }
        }

        /// <summary>
        /// Same shape as OptionalUserNameMapper; it accepts any User-to-string selector, such as
        /// UserEmailSelector.
        /// </summary>
        [Serializable]
        internal sealed class OptionalUserTextMapper : FSharpFunc<FSharpOption<User>, FSharpOption<string>> {
            public FSharpFunc<User, string> mapping;

            internal OptionalUserTextMapper(FSharpFunc<User, string> mapping) {
                this.mapping = mapping;
            }

            public override FSharpOption<string> Invoke(FSharpOption<User> option) {
                return OptionModule.Map(mapping, option);
            }
        }

        [Serializable]
        internal sealed class EnableUiContinuation : FSharpFunc<Unit, FSharpAsync<Unit>> {
            public LoginVM LoginViewModel;

            internal EnableUiContinuation(LoginVM loginViewModel) {
                LoginViewModel = loginViewModel;
            }

            public override FSharpAsync<Unit> Invoke(Unit unitVar) {
                // This runs only when the delayed async is executed, which LoginResultHandler
                // arranges to happen after the login message is written.
                LoginViewModel.uiEnabled.Value = true;
                return DefaultAsyncBuilder.Zero();
            }
        }

        [Serializable]
        internal sealed class ComputationReturner : FSharpFunc<Unit, FSharpAsync<Unit>> {
            public FSharpAsync<Unit> computation2;

            internal ComputationReturner(FSharpAsync<Unit> computation2) {
                this.computation2 = computation2;
            }

            public override FSharpAsync<Unit> Invoke(Unit unitVar0) {
                // The unit argument is ignored and the prebuilt async is returned unchanged, so a
                // ready computation can act as the continuation of a Bind.
                return computation2;
            }
        }

        [Serializable]
        internal sealed class BindComputationStep : FSharpFunc<AsyncActivation<Unit>, AsyncReturn> {
            public FSharpAsync<Unit> computation1;
            public FSharpFunc<Unit, FSharpAsync<Unit>> part2;

            internal BindComputationStep(FSharpAsync<Unit> computation1, FSharpFunc<Unit, FSharpAsync<Unit>> part2) {
                this.computation1 = computation1;
                this.part2 = part2;
            }

            public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt) {
                // Runs computation1 in the caller's activation context, then runs the async that
                // part2 returns, keeping the two steps in order.
                return AsyncPrimitives.Bind(ctxt, computation1, part2);
            }
        }

        [Serializable]
        internal sealed class LoginResultHandler : FSharpFunc<FSharpResult<Unit, LoginError>, FSharpAsync<Unit>> {
            public LoginVM LoginViewModel;
            public bool showDetailedErrors;

            internal LoginResultHandler(LoginVM loginViewModel, bool showDetailedErrors) {
                LoginViewModel = loginViewModel;
                this.showDetailedErrors = showDetailedErrors;
            }

            /// <summary>
            /// Handles both outcomes the same way after the message update: each branch ends by
            /// binding the UI-enable step, so uiEnabled is set back to true on error and on
            /// success.
            /// </summary>
            public override FSharpAsync<Unit> Invoke(FSharpResult<Unit, LoginError> result) {
                FSharpAsync<Unit> messageUpdate;
                if (result.IsError) {
                    // The flag decides how much detail UserErrorMessage puts in the Result it
                    // returns for display.
                    LoginViewModel.uiLoginMessage.Value = result.ErrorValue.UserErrorMessage(showDetailedErrors);
                    messageUpdate = DefaultAsyncBuilder.Zero();
                } else {
                    // An empty Ok replaces the earlier "Signing in..." text so no stale message
                    // remains after a successful login.
                    LoginViewModel.uiLoginMessage.Value = FSharpResult<string, string>.NewOk("");
                    messageUpdate = DefaultAsyncBuilder.Zero();
                }
                // Delay keeps the uiEnabled write from happening now; it runs only when the bound
                // chain reaches it.
                FSharpAsync<Unit> enableUi = DefaultAsyncBuilder.Delay(new EnableUiContinuation(LoginViewModel));
                FSharpFunc<Unit, FSharpAsync<Unit>> part2 = new ComputationReturner(enableUi);
                // MakeAsync only wraps the step; nothing in the chain runs until the returned
                // async is started.
                return AsyncPrimitives.MakeAsync<Unit>(new BindComputationStep(messageUpdate, part2));
            }
        }

        [Serializable]
        internal sealed class LoginResultBinding : FSharpFunc<AsyncActivation<Unit>, AsyncReturn> {
            public FSharpAsync<FSharpResult<Unit, LoginError>> computation;
            public FSharpFunc<FSharpResult<Unit, LoginError>, FSharpAsync<Unit>> binder;

            internal LoginResultBinding(FSharpAsync<FSharpResult<Unit, LoginError>> computation, FSharpFunc<FSharpResult<Unit, LoginError>, FSharpAsync<Unit>> binder) {
                this.computation = computation;
                this.binder = binder;
            }

            public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt) {
                // Passes the login Result to binder once the login async completes in this
                // context.
                return AsyncPrimitives.Bind(ctxt, computation, binder);
            }
        }

        [Serializable]
        internal sealed class LoginStartComputation : FSharpFunc<Unit, FSharpAsync<Unit>> {
            public LoginVM LoginViewModel;
            public AuthenticationProvider authProvider;
            public bool showDetailedErrors;

            internal LoginStartComputation(LoginVM loginViewModel, AuthenticationProvider authProvider, bool showDetailedErrors) {
                LoginViewModel = loginViewModel;
                this.authProvider = authProvider;
                this.showDetailedErrors = showDetailedErrors;
            }

            public override FSharpAsync<Unit> Invoke(Unit unitVar) {
                // These writes happen as soon as Invoke runs, before the login finishes; the UI
                // stays disabled until LoginResultHandler's chain re-enables it.
                LoginViewModel.uiEnabled.Value = false;
                LoginViewModel.uiLoginMessage.Value = FSharpResult<string, string>.NewOk("Signing in...");
                // The login async is handed to the binding below rather than awaited here.
                FSharpAsync<FSharpResult<Unit, LoginError>> login = LoginViewModel.ServerConnection.Login(authProvider);
                FSharpFunc<FSharpResult<Unit, LoginError>, FSharpAsync<Unit>> handler = new LoginResultHandler(LoginViewModel, showDetailedErrors);
                return AsyncPrimitives.MakeAsync<Unit>(new LoginResultBinding(login, handler));
            }
        }
    }
}
