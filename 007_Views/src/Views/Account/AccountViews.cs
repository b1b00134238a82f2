/*
 * Builds the account page from signals. AccountV shows either the signed-in account or the sign-in
 * cards, depending on whether ServerCommData.UserData holds a user, and swaps the hosted view
 * whenever that changes. LoggedInAccountV lays out one long stack. Its sections are filled by
 * callback objects bound to server or view-model signals, or by button handlers, and every binding
 * and disposable view goes into its Subscriptions. InvitationsV and MembershipsV turn lists of
 * institutional statuses into rows made by a shared row builder, each with a different action.
 * LoginV builds four provider cards that share one LoginVM, whose message and enabled signals
 * drive the error label and the cards.
 */
using System;
using FSUtils;
using Gjallarhorn;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Model.UsersAndInstitutions;
using QuestionViews;
using ViewModel.Account;
using Views.BasicViewsAndStyling;
using Xamarin.Forms;
using static Views.XamarinHelpers;

namespace Views.Account
{
  public partial class AccountV
  {
    /// <summary>The account page: the signed-in user's account, or the sign-in cards.</summary>
    public AccountV(ServerComm.ServerComm sc, DisplayAlert displayAlert)
    {
      // Subscriptions collects the SerialDisposable and the binding, so disposing the page ends
      // them together; ContentHost is the one slot whose content changes.
      this.Subscriptions = new SimpleCD();
      this.ContentHost = new ContentView();
      // current holds the view shown now; each branch hands its new view to Switch before putting
      // it into ContentHost, and current itself is registered in Subscriptions.
      var current = new SerialDisposable();
      this.Subscriptions.Add(current);
      // Rebuilt only when the user signs in or out.
      this.Subscriptions.Add(bindUi(FuncConvert.FromAction<bool>(signedIn =>
      {
        // signedIn comes from mapping UserData through u != null; F# represents None as null, so
        // it is true exactly when a user is present.
        if (signedIn)
        {
          // A new LoggedInAccountV, with its own AccountVM and bindings, is constructed every time
          // the signal yields true; nothing is reused from an earlier sign-in.
          var v = new LoggedInAccountV(sc, displayAlert);
          current.Switch(v);
          this.ContentHost.Content = v;
        }
        else
        {
          // LoginV takes only sc; displayAlert is used on the signed-in side only.
          var v = new Views.Login.LoginV(sc);
          current.Switch(v);
          this.ContentHost.Content = v;
        }
      }), SignalModule.map(FuncConvert.FromFunc<FSharpOption<User>, bool>(u => u != null), ServerComm.ServerCommData.UserData)));
    }
  }

  public partial class LoggedInAccountV
  {
    /// <summary>
    /// The signed-in user: name and email, current institution, joining an institution by code,
    /// invitations, other memberships, the courses owned, an access code and the subscriptions on
    /// sale (asked of the server when the page opens), password, feedback, the introduction,
    /// removing answer data (staff), signing out, and the app's title and version.
    /// </summary>
    public LoggedInAccountV(ServerComm.ServerComm sc, DisplayAlert displayAlert)
    {
      // Every binding and disposable below goes into Subscriptions; the controls are created first
      // and placed by the final AddChildren, which fixes their order.
      this.Subscriptions = new SimpleCD();
      var vm = new AccountVM(sc);
      var nameL = new Labels.Standard();
      // Bound to UserData, so nameL is rewritten whenever the user record changes, not only at
      // construction.
      this.Subscriptions.Add(bindUi(new AccountCallbacks.NameLabelUpdater(nameL), ServerComm.ServerCommData.UserData));
      var inststatusCV = new ContentView();
      var deleteUserDataV = new DeleteUserDataV(vm, displayAlert);
      var experimentalV = new WelvilinInternalV();
      // The updater gets the same inststatusCV, deleteUserDataV and experimentalV instances that
      // are placed in the stack below, so whatever it does to them shows in place; it reruns on
      // every change of CurrentInstitutionalStatus.
      this.Subscriptions.Add(bindUi(new AccountCallbacks.StatusViewUpdater(inststatusCV, deleteUserDataV, experimentalV), ServerComm.ServerCommData.CurrentInstitutionalStatus));

      var codeE = new Entries.Medium { Placeholder = "Institution code", HorizontalOptions = LayoutOptions.FillAndExpand };
      var joinMsgL = new MsgLabel { IsVisible = false };
      // joinB starts disabled; afterwards its enabled state is set only by the handler that
      // receives each TextChanged event of codeE. The click handler gets codeE and joinMsgL, so it
      // reads the code from the one and reports in the other.
      var joinB = new SizedButton.RoundedWhite { Text = "Join", IsEnabled = false };
      AddButtonClick(joinB, new AccountCallbacks.StartJoinInstitution(sc, codeE, joinMsgL));
      var enable = new AccountCallbacks.EnableOnMinLengthHandler(joinB);
      codeE.TextChanged += (sender, e) => enable.Invoke(e);
      var joinRow = new StackLayout { Orientation = StackOrientation.Horizontal };
      AddChildren(joinRow, new View[] { codeE, joinB });

      var invitationsCV = new ContentView();
      // The updater receives this page and vm along with invitationsCV, and reruns on every value
      // of CurrInvitations.
      this.Subscriptions.Add(bindUi(new AccountCallbacks.InvitationsViewUpdater(this, vm, invitationsCV), ServerComm.ServerCommData.CurrInvitations));
      var invitationsMsgL = new MsgLabel { IsVisible = false };
      // invitationsMsgL and accountMsgL both start hidden and are bound to result signals of vm,
      // with null as the second argument.
      this.Subscriptions.Add(invitationsMsgL.BindToResultSignal(vm.InvitationsMsg, null));
      var institutionsCV = new ContentView();
      this.Subscriptions.Add(bindUi(new AccountCallbacks.MembershipsViewUpdater(sc, institutionsCV), vm.OtherInstitutalMemberships));

      // In-app purchases go through the store of the device's platform; elsewhere there is none.
      var inAppPlatform = DevicePlatform.deviceOS == PlatformType.OS.iOS ? FSharpOption<Model.Subscriptions.InAppPurchasePlatform>.Some(Model.Subscriptions.InAppPurchasePlatform.Apple)
        : DevicePlatform.deviceOS == PlatformType.OS.Android ? FSharpOption<Model.Subscriptions.InAppPurchasePlatform>.Some(Model.Subscriptions.InAppPurchasePlatform.Droid)
        : FSharpOption<Model.Subscriptions.InAppPurchasePlatform>.None;
      // iOS maps to Apple, Android to Droid and any other OS to None; SubscriptionVM receives that
      // option as its platform.
      var subscriptionVM = new ViewModel.Subscriptions.SubscriptionVM(sc, inAppPlatform);
      var ownedAccessV = new Subscription.OwnedAccessV();
      var purchasableV = new Subscription.PurchasableSubscriptionsV(subscriptionVM);
      var subscriptionCodeV = new Subscription.SubscriptionCodeV(sc);
      var titleV = new Views.TitleAndVersion.WelviLinTheLearningPlatformV(true);
      // These four are disposed with the page through Subscriptions.
      foreach (IDisposable d in new IDisposable[] { ownedAccessV, purchasableV, subscriptionVM, titleV }) this.Subscriptions.Add(d);
      // Starts the subscription refresh without waiting: the constructor returns at once, Ignore
      // discards the result, and null stands for None, so the default cancellation token is used.
      Microsoft.FSharp.Control.FSharpAsync.Start(Microsoft.FSharp.Control.FSharpAsync.Ignore(sc.UpdateSubscriptions()), null);

      var passwordB = new SizedButton.White { Text = "Change password" };
      AddButtonClick(passwordB, new AccountCallbacks.ChangePasswordHandler(vm));
      // The button sits inside passwordChangeV so the whole section is what
      // PasswordChangeVisibility receives; it reruns whenever AuthProvider changes.
      var passwordChangeV = new StackLayout();
      passwordChangeV.Children.Add(passwordB);
      this.Subscriptions.Add(bindUi(new AccountCallbacks.PasswordChangeVisibility(passwordChangeV), sc.AuthStore.AuthProvider));
      var accountMsgL = new MsgLabel { IsVisible = false };
      this.Subscriptions.Add(accountMsgL.BindToResultSignal(vm.AccountMsg, null));

      var feedbackB = new SizedButton.White { Text = "Send feedback" };
      AddButtonClick(feedbackB, new AccountCallbacks.ShowFeedbackHandler(sc, displayAlert));
      var introB = new SizedButton.White { Text = "Introduction" };
      AddButtonClick(introB, AccountCallbacks.ShowOnboardingAction.Instance);
      var logoutB = new SizedButton.Red { Text = "Sign out" };
      // Sign out goes through AddButtonAsyncClick, unlike the other buttons here.
      AddButtonAsyncClick(logoutB, new AccountCallbacks.LogoutHandler(sc));

      // scale comes from the static import of XamarinHelpers; padding and spacing both start from
      // 10 before scaling.
      this.Padding = new Thickness(scale(10.0));
      this.Spacing = scale(10.0);
      // The array order is the on-screen order, top to bottom; for owned access the page shows
      // ownedAccessV.ownedAccessSsg rather than ownedAccessV itself.
      AddChildren(this, new View[] {
        new Labels.Header1 { Text = "Account" }, nameL, inststatusCV,
        new Labels.Header2 { Text = "Join an institution" }, joinRow, joinMsgL,
        invitationsCV, invitationsMsgL, institutionsCV,
        new Labels.Header2 { Text = "Courses" }, ownedAccessV.ownedAccessSsg, subscriptionCodeV, purchasableV,
        passwordChangeV, accountMsgL, feedbackB, introB, deleteUserDataV, experimentalV, logoutB, titleV });
    }
  }

  partial class InvitationsV
  {
    /// <summary>The invitations to institutions, each with a button that accepts it.</summary>
    internal InvitationsV(FSharpList<InstitutionalStatus> invitations, AccountVM account)
    {
      this.Subscriptions = new SimpleCD();
      // One builder serves all rows; Invoke gives the views of one row, with an "Accept" button
      // wired to AcceptInvitationHandler. An empty list leaves only the header.
      var rows = new AccountCallbacks.StatusRowBuilder("Accept", new AccountCallbacks.AcceptInvitationHandler(account));
      this.Children.Add(new Labels.Header2 { Text = "Invitations" });
      foreach (InstitutionalStatus invitation in invitations)
      {
        var row = new StackLayout { Orientation = StackOrientation.Horizontal };
        AddChildren(row, rows.Invoke(invitation));
        this.Children.Add(row);
      }
    }
  }

  /// <summary>The institutions the user belongs to, each with a button that makes it the current one.</summary>
  [Serializable]
  internal class MembershipsV : StackLayout
  {
    internal MembershipsV(string title, FSharpList<InstitutionalStatus> memberships, ServerComm.ServerComm comm)
    {
      // Same row scheme as InvitationsV, with "Switch to" and SetCurrentStatusHandler; the header
      // text comes from the caller.
      var rows = new AccountCallbacks.StatusRowBuilder("Switch to", new AccountCallbacks.SetCurrentStatusHandler(comm));
      this.Children.Add(new Labels.Header2 { Text = title });
      foreach (InstitutionalStatus membership in memberships)
      {
        var row = new StackLayout { Orientation = StackOrientation.Horizontal };
        AddChildren(row, rows.Invoke(membership));
        this.Children.Add(row);
      }
    }
  }

  /// <summary>The institution the user is working in, and the role there.</summary>
  [Serializable]
  internal class CurrInstitutionalStatusV : StackLayout
  {
    internal CurrInstitutionalStatusV(FSharpOption<InstitutionalStatus> current)
    {
      // None is null at runtime in F#, so this branch is the Some case.
      if (current != null)
      {
        AddChildren(this, new View[] {
          new Labels.Header2 { Text = current.Value.Institution.Name },
          new Labels.StandardSized { Text = "Role: " + RoleModule.toString(current.Value.Role) } });
      }
      else
      {
        this.Children.Add(new Labels.StandardSized { Text = "You are not a member of an institution." });
      }
    }
  }

  /// <summary>For staff: removes the user's answer data once confirmed.</summary>
  [Serializable]
  internal class DeleteUserDataV : StackLayout
  {
    internal DeleteUserDataV(AccountVM account, DisplayAlert displayAlert)
    {
      var deleteB = new SizedButton.White { Text = "Delete my answer data" };
      // The handler shares the page's AccountVM, so the deletion runs through the same view model
      // as the rest of the page.
      AddButtonClick(deleteB, new AccountCallbacks.StartDeleteAttempts(account, displayAlert));
      AddChildren(this, new View[] { new Labels.Header2 { Text = "Answer data" }, deleteB });
    }
  }

  /// <summary>Shown only within the developers' own institution: the app's version details.</summary>
  [Serializable]
  internal class WelvilinInternalV : StackLayout
  {
    internal WelvilinInternalV()
    {
      // The version line is fixed at construction from AppVersions.currentVersion and
      // DevicePlatform.deviceOS.
      AddChildren(this, new View[] {
        new Labels.Header2 { Text = "Internal" },
        new Labels.StandardSized { Text = "Version " + AppVersions.currentVersion.ToString() + ", " + DevicePlatform.deviceOS.ToString() } });
    }
  }
}

namespace Views.Login
{
  internal partial class LoginCard
  {
    /// <summary>A card that signs in with one provider when tapped.</summary>
    internal LoginCard(string titleText, Model.UsersAndInstitutions.AuthenticationProvider authProvider, ViewModel.Login.LoginVM vm, Color textCol, Color bgCol)
    {
      // textCol and bgCol are kept in fields as well as applied to the title and the card.
      this.textCol = textCol;
      this.bgCol = bgCol;
      this.BackgroundColor = bgCol;
      this.svgV = new BasicViewsAndStyling.SkiaCanvasHolder("", null);
      this.title = new BasicViewsAndStyling.Labels.StandardSized { Text = titleText, TextColor = textCol, HorizontalTextAlignment = TextAlignment.Center };
      // The grid's width request is 300 units times the scale factor; the title sits in its cell
      // at column 0, row 0.
      this.contentGrid = new Grid { WidthRequest = 300.0 * DevicePlatform.scaleFactor };
      this.contentGrid.Children.Add(this.title, 0, 0);
      this.Content = this.contentGrid;
      // The tap is on the whole card; the handler gets the card itself, the provider and the
      // shared vm.
      AddTapGesture(this, new LoginPageBuilders.LoginClickHandler(this, authProvider, vm));
    }
  }

  public partial class LoginV
  {
    /// <summary>The sign-in cards, one for each provider, and the message of the last attempt.</summary>
    public LoginV(ServerComm.ServerComm sc)
    {
      this.Subscriptions = new FSUtils.SimpleCD();
      // All four cards share this one LoginVM, so its message and enabled signals cover every
      // provider.
      var vm = new ViewModel.Login.LoginVM(sc);
      var red = Palette.Red;
      var microsoft = new LoginCard("Sign in with Microsoft", Model.UsersAndInstitutions.AuthenticationProvider.WindowsLive, vm, Color.Black, Color.White);
      var google = new LoginCard("Sign in with Google", Model.UsersAndInstitutions.AuthenticationProvider.Google, vm, Color.Black, Color.White);
      var school = new LoginCard("Sign in with your school account", Model.UsersAndInstitutions.AuthenticationProvider.ActiveDirectory, vm, Color.Black, Color.White);
      // Only the email card is red with white text; the others are white with black text.
      var email = new LoginCard("Sign in with email", Model.UsersAndInstitutions.AuthenticationProvider.NativeB2C, vm, Color.White, red);
      // The cards are registered in Subscriptions, so they are disposed with the page.
      foreach (LoginCard c in new[] { microsoft, google, school, email }) this.Subscriptions.Add(c);
      var errorL = new MsgLabel { IsVisible = false };
      this.Subscriptions.Add(bindUi(new LoginPageBuilders.ErrorDisplayHandler(errorL), vm.UiLoginMessage));
      // EnabledStateHandler gets all four cards, so one UiEnabled value sets them together.
      this.Subscriptions.Add(bindUi(new LoginPageBuilders.EnabledStateHandler(microsoft, google, school, email), vm.UiEnabled));
      this.Children.Add(LoginPageBuilders.CreateCenteredStack(ListModule.OfArray(new View[] {
        new BasicViewsAndStyling.Labels.Header1 { Text = "Sign in" }, microsoft, google, school, email, errorL })));
    }
  }
}
