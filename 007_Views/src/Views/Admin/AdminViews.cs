/*
 * Builds the admin screens of an institution with Xamarin.Forms: the main admin page, the list of
 * open invitations, and pop-ups for class invite codes, inviting one user and uploading users from
 * a file. Each view creates its controls and hands button clicks to InviteCallbacks objects. It
 * ties view-model signals to the UI with bindUi and keeps the returned subscriptions in a
 * SimpleCD. The view models hold the data and messages, and the views pass the controls to the
 * callbacks, which read them when clicked. The class picker and the invitation-type radio buttons
 * are shared by the two file and code pop-ups.
 */
using System;
using System.Linq;
using FSUtils;
using Gjallarhorn;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Model.UsersAndInstitutions;
using QuestionViews;
using ViewModel.Admin;
using Views.BasicViewsAndStyling;
using Xamarin.Forms;
using static Views.XamarinHelpers;

namespace Views.Admin
{
  public partial class AdminV
  {
    /// <summary>
    /// The admin page of an institution: invite codes, inviting one user, uploading users from a
    /// file (where files can be loaded), the members page, and the invitations still open.
    /// </summary>
    public AdminV(Institution inst, ServerComm.ServerComm sc, DisplayAlert displayAlert, FSharpOption<ViewModel.FileLoaderSaver.FileLoaderSaver> fileLSOpt)
    {
      // Subscriptions must exist before the bindUi call at the end of the constructor adds to it.
      this.Subscriptions = new SimpleCD();
      // One AdminVM is shared by every callback below, so all the buttons act on the same
      // institution and connection.
      var vm = new AdminVM(sc, inst);
      var codesB = new SizedButton.Red { Text = "Class invite codes" };
      AddButtonClick(codesB, new InviteCallbacks.InviteCodeDialogOpener(sc, displayAlert, vm));
      var inviteB = new SizedButton.Red { Text = "Invite a user" };
      AddButtonClick(inviteB, new InviteCallbacks.InviteUserDialogOpener(this, vm));
      // With no file loader the option is null, so the upload button is hidden. Its callback still
      // receives the option as it is.
      var uploadB = new SizedButton.Red { Text = "Upload users", IsVisible = fileLSOpt != null };
      AddButtonClick(uploadB, new InviteCallbacks.UploadUsersDialogOpener(displayAlert, fileLSOpt, vm));
      var membersB = new SizedButton.White { Text = "Members" };
      // The members action captures nothing, so the shared Instance is used.
      AddButtonClick(membersB, InviteCallbacks.NavigateMembersAction.Instance);
      // The container starts hidden and is handed to the InvitesPanelUpdater, which is bound to
      // vm.Invites.
      var invitesCV = new ContentView { IsVisible = false };
      // Padding and spacing both go through scale with the same value, so they stay equal.
      this.Padding = new Thickness(scale(10.0));
      this.Spacing = scale(10.0);
      AddChildren(this, new View[] { new Labels.Header1 { Text = inst.Name }, codesB, inviteB, uploadB, membersB, invitesCV });
      // The subscription returned by bindUi is kept in Subscriptions with the page's other
      // bindings.
      this.Subscriptions.Add(bindUi(new InviteCallbacks.InvitesPanelUpdater(vm, invitesCV), vm.Invites));
    }
  }

  /// <summary>The invitations not yet taken up, each with a button that cancels it.</summary>
  [Serializable]
  internal class InvitesV : StackLayout
  {
    internal InvitesV(FSharpList<Tuple<string, InstitutionalStatus>> invites, AdminVM vm)
    {
      // One message label is shared by all the rows, because every cancel callback gets the same
      // msgL.
      var msgL = new MsgLabel { IsVisible = false };
      AddChildren(this, new View[] { new Labels.Header2 { Text = "Open invitations" }, msgL });
      // An empty invite list leaves just the header and the hidden label.
      foreach (Tuple<string, InstitutionalStatus> invite in invites)
      {
        // The email is copied per iteration, so each cancel callback keeps its own invite's email.
        string email = invite.Item1;
        var cancelB = new StyledButton.Borderless { Text = "\uE835" };
        AddButtonAsyncClick(cancelB, new InviteCallbacks.CancelInviteDelayed(vm, email, msgL));
        // Each row shows the email, the role name and the cancel button side by side. The email
        // label expands to take the free width.
        var row = new StackLayout { Orientation = StackOrientation.Horizontal };
        AddChildren(row, new View[] {
          new Labels.StandardSized { Text = email, HorizontalOptions = LayoutOptions.FillAndExpand },
          new Labels.StandardSized { Text = RoleModule.toString(invite.Item2.Role) }, cancelB });
        this.Children.Add(row);
      }
    }
  }

  internal partial class InvitationTypeButtons
  {
    /// <summary>
    /// The ways an invited user may sign in: by a new account or (with single sign-on) the
    /// school's login, or any of them; the first is chosen.
    /// </summary>
    internal InvitationTypeButtons(bool singleSignOn)
    {
      this.singleSignOn = singleSignOn;
      // A fresh GUID as the group name gives these three radio buttons their own group. This way
      // two InvitationTypeButtons on one screen never uncheck each other's buttons.
      string group = Guid.NewGuid().ToString();
      this.createLoginRB = new RadioButton { Content = "Create an account", GroupName = group };
      this.schoolLoginRB = new RadioButton { Content = "Log in with the school's account", GroupName = group };
      this.anyLoginRB = new RadioButton { Content = "Create an account or log in", GroupName = group };
      // Exactly one button starts checked: the school login under single sign-on, otherwise
      // account creation. anyLoginRB never starts checked.
      if (singleSignOn) this.schoolLoginRB.IsChecked = true; else this.createLoginRB.IsChecked = true;
    }
  }

  public partial class ClassNamesPicker
  {
    /// <summary>A picker of "None" and the class names, following the classes.</summary>
    public ClassNamesPicker(ISignal<Class[]> classes)
    {
      this.classes = classes;
      this.picker = new Pickers.Standard { Title = "Class" };
      // The bindUi result is kept in binding. The upload and invite-code pop-ups then add the
      // picker itself to their Subscriptions.
      this.binding = bindUi(new InviteCallbacks.ClassPickerBinder(this), classes);
    }
  }

  internal partial class InviteCodeRow
  {
    internal InviteCodeRow(InviteCodeDisplayData icdd)
    {
      this.icdd = icdd;
    }

    /// <summary>
    /// Each read of CodeL or ClassL builds a new label from icdd.
    /// </summary>
    internal View CodeL => new Labels.StandardSizedBold { Text = this.icdd.Code };

    /// <summary>
    /// DefaultArg shows "-" when the class name option is None.
    /// </summary>
    internal View ClassL => new Labels.StandardSized { Text = Operators.DefaultArg(this.icdd.ClassName, "-") };
  }

  partial class InviteUserToInstitutionV
  {
    /// <summary>The popup that invites one user by name, email and role.</summary>
    internal InviteUserToInstitutionV(InviteUserVM vm)
      : base(null)
    {
      // Subscriptions must exist before the bindUi call below adds to it.
      this.Subscriptions = new SimpleCD();
      // In the order InviteUserAction reads the picker: 0 Admin, 1 Student, 2 Tutor.
      var rolePicker = new Pickers.Standard { Title = "Role", ItemsSource = new[] { Role.Admin, Role.Student, Role.Tutor }.Select(RoleModule.toString).ToArray(), SelectedIndex = 0 };
      var firstNameEntry = new Entries.Medium { Placeholder = "First name" };
      var lastNameEntry = new Entries.Medium { Placeholder = "Last name" };
      var emailEntry = new Entries.Medium { Placeholder = "Email", Keyboard = Keyboard.Email };
      // Passing false means single sign-on is off, so "Create an account" starts checked.
      var invButtons = new InvitationTypeButtons(false);
      var msgLabel = new MsgLabel { IsVisible = false };
      var inviteB = new SizedButton.Red { Text = "Invite" };
      // The invite action gets the picker and the entries themselves, not their values, so it
      // reads them at click time.
      AddButtonAsyncClick(inviteB, new InviteCallbacks.InviteUserAction(vm, rolePicker, firstNameEntry, lastNameEntry, emailEntry, invButtons));
      // InviteResultHandler is bound to vm.MsgResult and is given the three entries as well as the
      // label.
      this.Subscriptions.Add(bindUi(new InviteCallbacks.InviteResultHandler(firstNameEntry, lastNameEntry, emailEntry, msgLabel), vm.MsgResult));
      // MemberDetailsSequence starts with null, 0 and null for its last three values. ToList runs
      // it to the end to build the pop-up's body list.
      this.Content = PaddedPopupPage.StandardPopup("Invite a user",
        SeqModule.ToList(new InviteCallbacks.MemberDetailsSequence(rolePicker, firstNameEntry, lastNameEntry, emailEntry, invButtons, msgLabel, null, 0, null)),
        ListModule.OfArray(new Button[] { inviteB, PaddedPopupPage.PopupCancelB() }));
    }
  }

  partial class UploadUsersV
  {
    /// <summary>
    /// The popup that invites users listed in a file: download the template, load the filled file,
    /// check the users read from it, then add them (to a class, if one is chosen).
    /// </summary>
    internal UploadUsersV(UploadUsersVM vm, ISignal<Class[]> classes, ViewModel.FileLoaderSaver.FileLoaderSaver fls, DisplayAlert displayAlert)
      : base(null)
    {
      this.Subscriptions = new SimpleCD();
      var classP = new ClassNamesPicker(classes);
      // The picker goes into Subscriptions alongside the bindUi results.
      this.Subscriptions.Add(classP);
      var downloadTemplateMsg = new MsgLabel { IsVisible = false };
      var loadUsersMsg = new MsgLabel { IsVisible = false };
      // Each step has its own message label. The template label goes to SaveTemplateStart, while
      // the other two are bound to the view model's signals below.
      var addUsersMsg = new MsgLabel { IsVisible = false };
      // As in the single invite, the invitation type starts at "Create an account".
      var invButtons = new InvitationTypeButtons(false);
      var downloadTemplateB = new SizedButton.White { Text = "Download template" };
      AddButtonAsyncClick(downloadTemplateB, new InviteCallbacks.SaveTemplateStart(fls, downloadTemplateMsg));
      var loadUsersB = new SizedButton.White { Text = "Load users" };
      // The load callback gets the invitation buttons themselves, so it reads the choice when the
      // button is clicked.
      AddButtonAsyncClick(loadUsersB, new InviteCallbacks.UploadFileAsync(vm, fls, invButtons));
      var invitingStudentsSsg = new StripedGrid.ScrollingStripedGrid();
      // "Add users" starts disabled. InvitingStudentsHandler, bound to vm.InvitingStudents,
      // receives this button together with the grid.
      var confirmB = new SizedButton.Red { Text = "Add users", IsEnabled = false };
      AddButtonAsyncClick(confirmB, new InviteCallbacks.AddMultipleUsersAsync(vm, classP));
      this.Subscriptions.Add(bindUi(new InviteCallbacks.InvitingStudentsHandler(confirmB, invitingStudentsSsg), vm.InvitingStudents));
      this.Subscriptions.Add(loadUsersMsg.BindToResultSignal(vm.LoadUsersMsg, null));
      this.Subscriptions.Add(addUsersMsg.BindToResultSignal(vm.AddUsersMsg, null));
      // BindToSignal with a title returns a function, and invoking it on vm.DisplayAlertMsg gives
      // the subscription.
      this.Subscriptions.Add(displayAlert.BindToSignal("Upload users", null).Invoke(vm.DisplayAlertMsg));
      this.Content = PaddedPopupPage.StandardPopup("Upload users",
        SeqModule.ToList(new InviteCallbacks.InviteStepsSequence(classP, downloadTemplateMsg, loadUsersMsg, addUsersMsg, invButtons, loadUsersB, invitingStudentsSsg, downloadTemplateB, null, 0, null)),
        ListModule.OfArray(new Button[] { confirmB, PaddedPopupPage.PopupCancelB() }));
    }
  }

  partial class InstitutionClassInviteCodeV
  {
    /// <summary>
    /// The popup of class invite codes: make a code for a class (limited to an email domain when
    /// the switch is on), and the codes already made, each removable.
    /// </summary>
    internal InstitutionClassInviteCodeV(ServerComm.ServerComm sc, InviteCodesVM vm, ISignal<Class[]> classes, DisplayAlert displayAlert)
      : base(null)
    {
      this.Subscriptions = new SimpleCD();
      var classP = new ClassNamesPicker(classes);
      this.Subscriptions.Add(classP);
      // The default domain fills the entry and is also given to the toggle handler.
      const string domainDefault = "school.edu";
      var domainS = new StyledSwitch { IsToggled = false };
      // The entry starts disabled to match the switch, which starts off.
      var domainE = new Entries.Medium { Text = domainDefault, IsEnabled = false };
      var toggle = new InviteCallbacks.EntryToggleHandler(domainDefault, domainE);
      // Only the event args are passed on to the toggle handler; the sender is dropped.
      domainS.Toggled += (sender, e) => toggle.Invoke(e);
      var domainRow = new StackLayout { Orientation = StackOrientation.Horizontal };
      AddChildren(domainRow, new View[] { new Labels.StandardSized { Text = "Only emails at:" }, domainS, domainE });
      var msgL = new MsgLabel { IsVisible = false };
      var getCodeB = new SizedButton.Red { Text = "Get code" };
      // The fetcher gets the switch and the entry, so the domain limit is read when "Get code" is
      // pressed.
      AddButtonAsyncClick(getCodeB, new InviteCallbacks.InviteCodeFetcher(vm, classP, domainS, domainE));
      var inviteCodesSsg = new StripedGrid.ScrollingStripedGrid();
      this.Subscriptions.Add(bindUi(new InviteCallbacks.InviteCodesDisplayHandler(vm, inviteCodesSsg), vm.InviteCodes));
      this.Subscriptions.Add(msgL.BindToResultSignal(vm.InstClassMsgLabelResult, null));
      this.Subscriptions.Add(displayAlert.BindToSignal("Invite codes", null).Invoke(vm.InviteCodesDisplayAlert));
      // Unlike the other pop-ups, the body here is a fixed list, and the only footer button is
      // Cancel.
      this.Content = PaddedPopupPage.StandardPopup("Class invite codes",
        ListModule.OfArray(new View[] { classP.picker, domainRow, getCodeB, msgL, inviteCodesSsg }),
        ListModule.OfArray(new Button[] { PaddedPopupPage.PopupCancelB() }));
    }
  }
}
