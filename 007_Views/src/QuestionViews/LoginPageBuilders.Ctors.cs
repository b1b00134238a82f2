// Constructors of the closure classes of LoginPageBuilders.cs: each stores the values its caller passes, in field order.
using System;
using System.Threading;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using ViewModel.Login;
using Views;
using Xamarin.Forms;
namespace QuestionViews {
  static partial class LoginPageBuilders {
    partial class LoginClickHandler {
      internal LoginClickHandler(Views.Login.LoginCard @this, Model.UsersAndInstitutions.AuthenticationProvider authProvider, LoginVM vm) {
        this.@this = @this;
        this.authProvider = authProvider;
        this.vm = vm;
      }
    }
  }
}
