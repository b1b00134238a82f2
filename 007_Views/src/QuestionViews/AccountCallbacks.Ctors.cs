// Constructors of the closure classes of AccountCallbacks.cs: each stores the values its caller passes, in field order.
using System;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Xamarin.Forms;
using Model.UsersAndInstitutions;
namespace QuestionViews
{
  static partial class AccountCallbacks {
    partial class InvitationsViewUpdater {
      internal InvitationsViewUpdater(Views.Account.LoggedInAccountV Owner, ViewModel.Account.AccountVM Account, ContentView invitationsCV) {
        this.Owner = Owner;
        this.Account = Account;
        this.invitationsCV = invitationsCV;
      }
    }
  }
}
