// Constructors of the closure classes of InviteCallbacks.cs: each stores the values its caller passes, in field order.
namespace QuestionViews
{
    using Microsoft.FSharp.Collections;
    using Microsoft.FSharp.Control;
    using Microsoft.FSharp.Core;
    using Model.Navigation;
    using Model.UsersAndInstitutions;
    using System;
    using System.Collections.Generic;
    using System.Collections.Immutable;
    using System.Globalization;
    using Xamarin.Forms;
    using Views;
    using Views.Admin;
    using Views.BasicViewsAndStyling;
    using static Views.BasicViewsAndStyling.Entries;
    using static Views.BasicViewsAndStyling.Labels;
    using static Views.BasicViewsAndStyling.Pickers;
    using static Views.BasicViewsAndStyling.RoundButton;
    using static Views.BasicViewsAndStyling.SizedButton;
    using static Views.BasicViewsAndStyling.StripedGrid;
    using static Views.XamarinHelpers;
    using Standard = Views.BasicViewsAndStyling.Pickers.Standard;
    using ViewModel;
    using ViewModel.Admin;
  static partial class InviteCallbacks {
    partial class ClassPickerBinder {
      /// <summary>
      /// Captures the picker that the closure belongs to, so each invocation acts on that picker.
      /// </summary>
      internal ClassPickerBinder(ClassNamesPicker @this) {
        this.@this = @this;
      }
    }
    partial class InviteUserDialogOpener {
      /// <summary>
      /// The view model is stored in its own field beside the admin view, so the closure can reach
      /// it directly without going through AdminV.
      /// </summary>
      internal InviteUserDialogOpener(AdminV @this, AdminVM vm) {
        this.@this = @this;
        this.vm = vm;
      }
    }
  }
}
