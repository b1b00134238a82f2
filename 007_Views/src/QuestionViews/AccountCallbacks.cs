/*
 * Supplies the callbacks behind an account screen as F# function objects: each class keeps what it
 * needs in public fields set by its constructor, and does its work in Invoke. Some act directly on
 * views, such as building status rows, filling labels, toggling visibility or replacing a
 * ContentView's content. Others forward to ServerComm or AccountVM. The asynchronous flows are
 * chained: a Start class wraps the first step in Delay and launches it with FSharpAsync.Start, and
 * each step hands its result to the next through Bind. The delete flow moves to the UI context for
 * the confirmation alert, then to the thread pool for the deletion.
 */
using System;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Xamarin.Forms;
using Model.UsersAndInstitutions;

namespace QuestionViews
{
    internal static partial class AccountCallbacks
    {
        /// <summary>
        /// Nothing opens when this is called; the returned function starts opening url each time it
        /// is invoked with unit.
        /// </summary>
        internal static FSharpFunc<Unit, Unit> OpenUrlAction(string url)
        {
            return new OpenBrowserAction(url);
        }

        /// <summary>
        /// Turns an action that needs a status into a plain unit callback by keeping the status, so
        /// a button click can pass it along.
        /// </summary>
        internal sealed class StatusActionThunk : FSharpFunc<Unit, Unit>
        {
            public FSharpFunc<InstitutionalStatus, Unit> action;
            public InstitutionalStatus instStatus;

            internal StatusActionThunk(FSharpFunc<InstitutionalStatus, Unit> action, InstitutionalStatus instStatus)
            {
                this.action = action;
                this.instStatus = instStatus;
            }

            public override Unit Invoke(Unit unit)
            {
                return action.Invoke(instStatus);
            }
        }

        /// <summary>
        /// Builds one row for a status list: a label reading "Name (Role)" followed by a red button
        /// with actionText. For example, an institution named X with a role that prints as Staff
        /// gives the label "X (Staff)". The returned list always holds the label first and the
        /// button second.
        /// </summary>
        internal sealed class StatusRowBuilder : FSharpFunc<InstitutionalStatus, System.Collections.Generic.IEnumerable<View>>
        {
            public string actionText;
            public FSharpFunc<InstitutionalStatus, Unit> action;

            internal StatusRowBuilder(string actionText, FSharpFunc<InstitutionalStatus, Unit> action)
            {
                this.actionText = actionText;
                this.action = action;
            }

            public override System.Collections.Generic.IEnumerable<View> Invoke(InstitutionalStatus instStatus)
            {
                var nameLabel = new Views.BasicViewsAndStyling.Labels.MediumLarge();
                nameLabel.Text = string.Format("{0} ({1})", instStatus.Institution.Name, RoleModule.toString(instStatus.Role));
                // A new thunk is made for each row, so a click passes that row's own status to
                // action rather than a status shared between rows.
                FSharpFunc<Unit, Unit> onClick = new StatusActionThunk(action, instStatus);
                var button = new Views.BasicViewsAndStyling.SizedButton.RoundedRed();
                button.Text = actionText;
                // The click handler is attached through the helper, which takes an F# unit
                // function rather than a .NET event delegate.
                Views.XamarinHelpers.AddButtonClick(button, onClick);
                button.VerticalOptions = LayoutOptions.Center;
                return FSharpList<View>.Cons(nameLabel, FSharpList<View>.Cons(button, FSharpList<View>.Empty));
            }
        }

        /// <summary>
        /// Makes the given status the current one on the server connection. The status is always
        /// sent wrapped in Some, so this path never clears the current status.
        /// </summary>
        internal sealed class SetCurrentStatusHandler : FSharpFunc<InstitutionalStatus, Unit>
        {
            public ServerComm.ServerComm Comm;

            internal SetCurrentStatusHandler(ServerComm.ServerComm comm)
            {
                Comm = comm;
            }

            public override Unit Invoke(InstitutionalStatus status)
            {
                Comm.SetCurrentInstitutionalStatus(FSharpOption<InstitutionalStatus>.Some(status));
                // Unit has no value besides null in .NET interop, so null is the normal return for
                // every unit callback here.
                return null;
            }
        }

        /// <summary>
        /// Forwards the acceptance of an invitation for the given status to the account view model.
        /// </summary>
        internal sealed class AcceptInvitationHandler : FSharpFunc<InstitutionalStatus, Unit>
        {
            public ViewModel.Account.AccountVM Account;

            internal AcceptInvitationHandler(ViewModel.Account.AccountVM account)
            {
                Account = account;
            }

            public override Unit Invoke(InstitutionalStatus status)
            {
                Account.AcceptInvitation(status);
                return null;
            }
        }

        /// <summary>
        /// Final continuation of the join flow, used after the message has been shown; it just
        /// completes with unit.
        /// </summary>
        internal sealed class DelayedUnitAsync : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            internal static readonly DelayedUnitAsync Instance = new DelayedUnitAsync();

            internal DelayedUnitAsync()
            {
            }

            public override FSharpAsync<Unit> Invoke(Unit unit)
            {
                return ExtraTopLevelOperators.DefaultAsyncBuilder.Return<Unit>(null);
            }
        }

        /// <summary>
        /// Maps the result of a join attempt onto the message label. An Error keeps its text as the
        /// message. Ok becomes Ok with an empty string, because the label needs a string either
        /// way.
        /// </summary>
        internal sealed class ShowJoinResultHandler : FSharpFunc<FSharpResult<Unit, string>, FSharpAsync<Unit>>
        {
            public Views.XamarinHelpers.MsgLabel msgL;

            internal ShowJoinResultHandler(Views.XamarinHelpers.MsgLabel msgL)
            {
                this.msgL = msgL;
            }

            public override FSharpAsync<Unit> Invoke(FSharpResult<Unit, string> result)
            {
                FSharpResult<string, string> message = result.IsError
                    ? FSharpResult<string, string>.NewError(result.ErrorValue)
                    : FSharpResult<string, string>.NewOk("");
                // Waits for the label's own asynchronous show to finish before the flow completes.
                return ExtraTopLevelOperators.DefaultAsyncBuilder.Bind<Unit, Unit>(msgL.ShowAsync(message, null), DelayedUnitAsync.Instance);
            }
        }

        /// <summary>
        /// Runs the join request. The entry text is read when Invoke runs, not when the object is
        /// built, so the code the user typed before clicking is the one sent.
        /// </summary>
        internal sealed class JoinInstitutionAsync : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            public ServerComm.ServerComm Comm;
            public Views.BasicViewsAndStyling.Entries.Medium Entry;
            public Views.XamarinHelpers.MsgLabel msgL;

            internal JoinInstitutionAsync(ServerComm.ServerComm comm, Views.BasicViewsAndStyling.Entries.Medium entry, Views.XamarinHelpers.MsgLabel msgL)
            {
                Comm = comm;
                Entry = entry;
                this.msgL = msgL;
            }

            public override FSharpAsync<Unit> Invoke(Unit unit)
            {
                FSharpAsync<FSharpResult<Unit, string>> join = Comm.JoinInstitutionUsingCode(Views.XamarinHelpers.GetEntryText(Entry));
                // The server's result is passed on to ShowJoinResultHandler only after the request
                // completes.
                return ExtraTopLevelOperators.DefaultAsyncBuilder.Bind<FSharpResult<Unit, string>, Unit>(join, new ShowJoinResultHandler(msgL));
            }
        }

        /// <summary>
        /// Button callback for joining an institution. It returns at once and leaves the request
        /// running in the background.
        /// </summary>
        internal sealed class StartJoinInstitution : FSharpFunc<Unit, Unit>
        {
            public ServerComm.ServerComm Comm;
            public Views.BasicViewsAndStyling.Entries.Medium Entry;
            public Views.XamarinHelpers.MsgLabel msgL;

            internal StartJoinInstitution(ServerComm.ServerComm comm, Views.BasicViewsAndStyling.Entries.Medium entry, Views.XamarinHelpers.MsgLabel msgL)
            {
                Comm = comm;
                Entry = entry;
                this.msgL = msgL;
            }

            public override Unit Invoke(Unit unit)
            {
                // Delay keeps JoinInstitutionAsync from running, and so from reading the entry,
                // until the started work actually begins.
                FSharpAsync<Unit> work = ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(new JoinInstitutionAsync(Comm, Entry, msgL));
                // Started fire-and-forget: nothing waits for the outcome, which reaches the user
                // only through the message label.
                FSharpAsync.Start(work, null);
                return null;
            }
        }

        /// <summary>
        /// Subscribes the given delegate to the entry's TextChanged event.
        /// </summary>
        internal sealed class AddTextChangedHandler : FSharpFunc<EventHandler<TextChangedEventArgs>, Unit>
        {
            public Views.BasicViewsAndStyling.Entries.Medium Entry;

            internal AddTextChangedHandler(Views.BasicViewsAndStyling.Entries.Medium entry)
            {
                Entry = entry;
            }

            public override Unit Invoke(EventHandler<TextChangedEventArgs> eventDelegate)
            {
                Entry.TextChanged += eventDelegate;
                return null;
            }
        }

        /// <summary>
        /// Unsubscribes the given delegate. Removal only has an effect when the same delegate
        /// instance that was added is passed in.
        /// </summary>
        internal sealed class RemoveTextChangedHandler : FSharpFunc<EventHandler<TextChangedEventArgs>, Unit>
        {
            public Views.BasicViewsAndStyling.Entries.Medium Entry;

            internal RemoveTextChangedHandler(Views.BasicViewsAndStyling.Entries.Medium entry)
            {
                Entry = entry;
            }

            public override Unit Invoke(EventHandler<TextChangedEventArgs> eventDelegate)
            {
                Entry.TextChanged -= eventDelegate;
                return null;
            }
        }

        /// <summary>
        /// Adapts a curried F# callback, taking sender and then the event args, to the two-argument
        /// shape that EventHandler expects.
        /// </summary>
        internal sealed class TextChangedDelegate
        {
            public FSharpFunc<object, FSharpFunc<TextChangedEventArgs, Unit>> callback;

            public TextChangedDelegate(FSharpFunc<object, FSharpFunc<TextChangedEventArgs, Unit>> callback)
            {
                this.callback = callback;
            }

            internal void Invoke(object sender, TextChangedEventArgs args)
            {
                // InvokeFast applies both arguments in one call instead of building the partial
                // function for sender first.
                FSharpFunc<object, TextChangedEventArgs>.InvokeFast<Unit>(callback, sender, args);
            }
        }

        /// <summary>
        /// Turns curried callbacks into .NET event handlers. Each call creates a new delegate, so
        /// code that later removes a handler must keep the instance it added.
        /// </summary>
        internal sealed class TextChangedHandlerFactory : FSharpFunc<FSharpFunc<object, FSharpFunc<TextChangedEventArgs, Unit>>, EventHandler<TextChangedEventArgs>>
        {
            internal static readonly TextChangedHandlerFactory Instance = new TextChangedHandlerFactory();

            internal TextChangedHandlerFactory()
            {
            }

            public override EventHandler<TextChangedEventArgs> Invoke(FSharpFunc<object, FSharpFunc<TextChangedEventArgs, Unit>> callback)
            {
                return new EventHandler<TextChangedEventArgs>(new TextChangedDelegate(callback).Invoke);
            }
        }

        /// <summary>
        /// Enables the button only when the entry holds at least five characters.
        /// </summary>
        internal sealed class EnableOnMinLengthHandler : FSharpFunc<TextChangedEventArgs, Unit>
        {
            public Views.BasicViewsAndStyling.SizedButton.RoundedWhite Button;

            internal EnableOnMinLengthHandler(Views.BasicViewsAndStyling.SizedButton.RoundedWhite button)
            {
                Button = button;
            }

            public override Unit Invoke(TextChangedEventArgs e)
            {
                // For example, "abcd" (4 characters) disables the button and "abcde" (5
                // characters) enables it; the check runs on every text change.
                Button.IsEnabled = e.NewTextValue.Length >= 5;
                return null;
            }
        }

        /// <summary>
        /// Shows the onboarding screen when invoked; a single shared instance is enough because it
        /// holds no state.
        /// </summary>
        internal sealed class ShowOnboardingAction : FSharpFunc<Unit, Unit>
        {
            internal static readonly ShowOnboardingAction Instance = new ShowOnboardingAction();

            internal ShowOnboardingAction()
            {
            }

            public override Unit Invoke(Unit unit)
            {
                Views.Onboarding.OnboardingV.Show();
                return null;
            }
        }

        /// <summary>
        /// Final continuation of the delete flow; it completes with unit once the deletion has
        /// finished.
        /// </summary>
        internal sealed class DelayedCompleteAsync : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            internal static readonly DelayedCompleteAsync Instance = new DelayedCompleteAsync();

            internal DelayedCompleteAsync()
            {
            }

            public override FSharpAsync<Unit> Invoke(Unit unit)
            {
                return ExtraTopLevelOperators.DefaultAsyncBuilder.Return<Unit>(null);
            }
        }

        /// <summary>
        /// Last step of the delete flow, run on the thread pool. It keeps the user's answer from
        /// the alert.
        /// </summary>
        internal sealed class DeleteAttemptsIfConfirmed : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            public ViewModel.Account.AccountVM Account;
            public bool confirmed;

            internal DeleteAttemptsIfConfirmed(ViewModel.Account.AccountVM account, bool confirmed)
            {
                Account = account;
                this.confirmed = confirmed;
            }

            public override FSharpAsync<Unit> Invoke(Unit unit)
            {
                if (confirmed)
                {
                    // Only a confirmed answer deletes the attempts, and the flow waits for the
                    // deletion before completing.
                    return ExtraTopLevelOperators.DefaultAsyncBuilder.Bind<Unit, Unit>(Account.DeleteUserAttempts(), DelayedCompleteAsync.Instance);
                }
                // A declined or cancelled alert ends the flow with Zero, an async that does
                // nothing and returns unit.
                return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
            }
        }

        /// <summary>
        /// Receives the alert's answer and moves the rest of the work to the thread pool, so the
        /// deletion does not run on the UI context.
        /// </summary>
        internal sealed class ConfirmDeleteHandler : FSharpFunc<bool, FSharpAsync<Unit>>
        {
            public ViewModel.Account.AccountVM Account;

            internal ConfirmDeleteHandler(ViewModel.Account.AccountVM account)
            {
                Account = account;
            }

            public override FSharpAsync<Unit> Invoke(bool confirmed)
            {
                return ExtraTopLevelOperators.DefaultAsyncBuilder.Bind<Unit, Unit>(FSharpAsync.SwitchToThreadPool(), new DeleteAttemptsIfConfirmed(Account, confirmed));
            }
        }

        /// <summary>
        /// Shows a delete or cancel alert titled "Confirm". The boolean answer goes to
        /// ConfirmDeleteHandler, which decides whether anything is deleted.
        /// </summary>
        internal sealed class ShowDeleteConfirmation : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            public ViewModel.Account.AccountVM Account;
            public Views.XamarinHelpers.DisplayAlert displayAlert;

            internal ShowDeleteConfirmation(ViewModel.Account.AccountVM account, Views.XamarinHelpers.DisplayAlert displayAlert)
            {
                Account = account;
                this.displayAlert = displayAlert;
            }

            public override FSharpAsync<Unit> Invoke(Unit unit)
            {
                // The alert function takes the title and message as one tuple and returns an async
                // boolean.
                FSharpAsync<bool> confirmation = displayAlert.deleteCancel.Invoke(new Tuple<string, string>("Confirm", "Delete all your question attempts? This action cannot be undone."));
                return ExtraTopLevelOperators.DefaultAsyncBuilder.Bind<bool, Unit>(confirmation, new ConfirmDeleteHandler(Account));
            }
        }

        /// <summary>
        /// First step of the delete flow. It switches to the UI context before the alert, because
        /// the alert must be shown from there.
        /// </summary>
        internal sealed class DelayedDeleteFlow : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            public ViewModel.Account.AccountVM Account;
            public Views.XamarinHelpers.DisplayAlert displayAlert;

            internal DelayedDeleteFlow(ViewModel.Account.AccountVM account, Views.XamarinHelpers.DisplayAlert displayAlert)
            {
                Account = account;
                this.displayAlert = displayAlert;
            }

            public override FSharpAsync<Unit> Invoke(Unit unit)
            {
                return ExtraTopLevelOperators.DefaultAsyncBuilder.Bind<Unit, Unit>(Views.XamarinHelpers.switchToUiCtx, new ShowDeleteConfirmation(Account, displayAlert));
            }
        }

        /// <summary>
        /// Button callback for deleting attempts. It starts the whole chain and returns at once: UI
        /// switch, alert, thread pool switch, then deletion if confirmed.
        /// </summary>
        internal sealed class StartDeleteAttempts : FSharpFunc<Unit, Unit>
        {
            public ViewModel.Account.AccountVM Account;
            public Views.XamarinHelpers.DisplayAlert displayAlert;

            internal StartDeleteAttempts(ViewModel.Account.AccountVM account, Views.XamarinHelpers.DisplayAlert displayAlert)
            {
                Account = account;
                this.displayAlert = displayAlert;
            }

            public override Unit Invoke(Unit unit)
            {
                // Delay defers the UI switch until the work is started, so nothing runs while the
                // async is only being built.
                FSharpAsync<Unit> work = ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(new DelayedDeleteFlow(Account, displayAlert));
                FSharpAsync.Start(work, null);
                return null;
            }
        }

        /// <summary>
        /// Forwards a password change request to the account view model.
        /// </summary>
        internal sealed class ChangePasswordHandler : FSharpFunc<Unit, Unit>
        {
            public ViewModel.Account.AccountVM Account;

            internal ChangePasswordHandler(ViewModel.Account.AccountVM account)
            {
                Account = account;
            }

            public override Unit Invoke(Unit unit)
            {
                Account.ChangePassword();
                return null;
            }
        }

        /// <summary>
        /// Returns the logout async without starting it, so whoever receives it decides when it
        /// runs.
        /// </summary>
        internal sealed class LogoutHandler : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            public ServerComm.ServerComm Comm;

            internal LogoutHandler(ServerComm.ServerComm comm)
            {
                Comm = comm;
            }

            public override FSharpAsync<Unit> Invoke(Unit unit)
            {
                return Comm.Logout();
            }
        }

        /// <summary>
        /// Opens the feedback screen with the General feedback type, passing on the server
        /// connection and the alert helper.
        /// </summary>
        internal sealed class ShowFeedbackHandler : FSharpFunc<Unit, Unit>
        {
            public ServerComm.ServerComm Comm;
            public Views.XamarinHelpers.DisplayAlert displayAlert;

            internal ShowFeedbackHandler(ServerComm.ServerComm comm, Views.XamarinHelpers.DisplayAlert displayAlert)
            {
                Comm = comm;
                this.displayAlert = displayAlert;
            }

            public override Unit Invoke(Unit unit)
            {
                Views.Feedback.FeedbackV.Show(Model.ApiMessage.FeedbackType.General, Comm, displayAlert);
                return null;
            }
        }

        /// <summary>
        /// Refreshes the current status section from an optional status. It also sets which extra
        /// views are visible.
        /// </summary>
        internal sealed class StatusViewUpdater : FSharpFunc<FSharpOption<InstitutionalStatus>, Unit>
        {
            public ContentView inststatusCV;
            public Views.Account.DeleteUserDataV deleteUserDataV;
            public Views.Account.WelvilinInternalV experimentalV;

            internal StatusViewUpdater(ContentView inststatusCV, Views.Account.DeleteUserDataV deleteUserDataV, Views.Account.WelvilinInternalV experimentalV)
            {
                this.inststatusCV = inststatusCV;
                this.deleteUserDataV = deleteUserDataV;
                // The margin multiplies 10 by DevicePlatform.scaleFactor, so the vertical gap scales with
                // that platform factor; the same spacing is used for memberships and invitations
                // so the sections line up.
                this.experimentalV = experimentalV;
            }

            /// <summary>
            /// A new status view is built on every update and replaces the old content, with the
            /// same vertical margin as the other sections.
            /// </summary>
            public override Unit Invoke(FSharpOption<InstitutionalStatus> cio)
            {
                var statusView = new Views.Account.CurrInstitutionalStatusV(cio);
                statusView.Margin = new Thickness(0d, 10d * DevicePlatform.scaleFactor);
                inststatusCV.Content = statusView;
                // None is null in .NET interop, so the null check has to come first. The delete
                // view shows only when a status exists and its role counts as staff.
                deleteUserDataV.IsVisible = cio != null && RoleModule.isStaff(cio.Value.Role);
                // The internal view shows only when the current institution's name matches this
                // exact string, compared case-sensitively.
                experimentalV.IsVisible = cio != null && string.Equals(cio.Value.Institution.Name, "WelviLinAD");
                return null;
            }
        }

        /// <summary>
        /// Fills the memberships section from a list of statuses.
        /// </summary>
        internal sealed class MembershipsViewUpdater : FSharpFunc<FSharpList<InstitutionalStatus>, Unit>
        {
            public ServerComm.ServerComm Comm;
            public ContentView institutionsCV;

            internal MembershipsViewUpdater(ServerComm.ServerComm comm, ContentView institutionsCV)
            {
                Comm = comm;
                this.institutionsCV = institutionsCV;
            }

            public override Unit Invoke(FSharpList<InstitutionalStatus> iss)
            {
                // An empty list leaves the content null, which clears the section instead of
                // showing an empty view.
                Views.Account.MembershipsV memberships = null;
                if (!iss.IsEmpty)
                {
                    memberships = new Views.Account.MembershipsV("Other institutional memberships", iss, Comm);
                    memberships.Margin = new Thickness(0d, 10d * DevicePlatform.scaleFactor);
                }
                institutionsCV.Content = memberships;
                return null;
            }
        }

        internal sealed partial class InvitationsViewUpdater : FSharpFunc<FSharpList<InstitutionalStatus>, Unit>
        {
            /// <summary>
            /// Owner holds the subscriptions collection that each new invitations view is added to.
            /// </summary>
            public Views.Account.LoggedInAccountV Owner;
            public ViewModel.Account.AccountVM Account;
            public ContentView invitationsCV;

            /// <summary>
            /// Rebuilds the invitations section. An empty list clears it. A non-empty list gets a
            /// new view, which is also added to the owner's subscriptions before it is shown.
            /// </summary>
            public override Unit Invoke(FSharpList<InstitutionalStatus> cis)
            {
                Views.Account.InvitationsV invitations = null;
                if (!cis.IsEmpty)
                {
                    invitations = new Views.Account.InvitationsV(cis, Account);
                    invitations.Margin = new Thickness(0d, 10d * DevicePlatform.scaleFactor);
                    // The view is added before it becomes the content, so it is already in the
                    // owner's collection when it appears.
                    FSUtils.SimpleCD subscriptions = Owner.Subscriptions;
                    subscriptions.Add(invitations);
                }
                invitationsCV.Content = invitations;
                return null;
            }
        }

        /// <summary>
        /// Shows the password change section only when the account's provider is Email; None or any
        /// other provider hides it.
        /// </summary>
        internal sealed class PasswordChangeVisibility : FSharpFunc<FSharpOption<AuthenticationProvider>, Unit>
        {
            public StackLayout passwordChangeV;

            internal PasswordChangeVisibility(StackLayout passwordChangeV)
            {
                this.passwordChangeV = passwordChangeV;
            }

            public override Unit Invoke(FSharpOption<AuthenticationProvider> apo)
            {
                passwordChangeV.IsVisible = apo != null && apo.Value == AuthenticationProvider.Email;
                return null;
            }
        }

        /// <summary>
        /// Fills the name label with three spans: the full name, a gray " • " separator, and the
        /// gray email address.
        /// </summary>
        internal sealed class NameLabelUpdater : FSharpFunc<FSharpOption<User>, Unit>
        {
            public Views.BasicViewsAndStyling.Labels.Standard nameL;

            internal NameLabelUpdater(Views.BasicViewsAndStyling.Labels.Standard nameL)
            {
                this.nameL = nameL;
            }

            public override Unit Invoke(FSharpOption<User> ud)
            {
                // With no user (None), the label gets an empty formatted string instead of keeping
                // the previous user's text.
                if (ud == null)
                {
                    nameL.FormattedText = new FormattedString();
                    return null;
                }
                User user = ud.Value;
                var nameSpan = new Span();
                nameSpan.Text = user.FullName;
                var separatorSpan = new Span();
                separatorSpan.TextColor = Color.Gray;
                separatorSpan.Text = " • ";
                var emailSpan = new Span();
                emailSpan.TextColor = Color.Gray;
                emailSpan.Text = user.Email;
                nameL.FormattedText = Views.XamarinHelpers.CreateFormattedString(FSharpList<Span>.Cons(nameSpan, FSharpList<Span>.Cons(separatorSpan, FSharpList<Span>.Cons(emailSpan, FSharpList<Span>.Empty))));
                return null;
            }
        }

        /// <summary>
        /// Opens url in the system browser through Xamarin.Essentials each time it is invoked.
        /// </summary>
        internal sealed class OpenBrowserAction : FSharpFunc<Unit, Unit>
        {
            public string url;

            internal OpenBrowserAction(string url)
            {
                this.url = url;
            }

            public override Unit Invoke(Unit unit)
            {
                FSharpAsync<Unit> open = FSharpAsync.AwaitTask(Xamarin.Essentials.Browser.OpenAsync(url));
                // The browser task is started and not awaited, so the click returns at once and
                // its outcome is not observed here.
                FSharpAsync.Start(open, null);
                return null;
            }
        }
    }
}
