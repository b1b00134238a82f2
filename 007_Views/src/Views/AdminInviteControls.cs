/*
 * Holds the state behind the admin invitation controls: a radio-button group that picks an
 * invitation type, a class picker that maps its selected index back to a class, and a row that
 * shows an invite code's domain. InvitationTypeButtons shows two of its three radio buttons
 * depending on singleSignOn and reads the checked one back as an InvitationType. ClassNamesPicker
 * owns a binding that it releases on dispose.
 */
using System;

using Xamarin.Forms;

using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;

using Gjallarhorn;

namespace Views {
  namespace Admin {
    [Serializable]
    internal partial class InvitationTypeButtons {
      /// <summary>
      /// With singleSignOn the list is school login then any login; otherwise it is create login
      /// then any login, so only two buttons are ever shown.
      /// </summary>
      internal FSharpList<View> Views => singleSignOn ?
      FSharpList<View>.Cons(schoolLoginRB, FSharpList<View>.Cons(anyLoginRB, FSharpList<View>.Empty))
      : FSharpList<View>.Cons(createLoginRB, FSharpList<View>.Cons(anyLoginRB, FSharpList<View>.Empty))
      ;

      internal bool singleSignOn;
      internal RadioButton createLoginRB;
      internal RadioButton schoolLoginRB;
      internal RadioButton anyLoginRB;

      /// <summary>
      /// createLoginRB is checked first, then schoolLoginRB; any other state, including no button
      /// checked, gives SuggestAnyAccount.
      /// </summary>
      internal Model.UsersAndInstitutions.InvitationType GetInvitationType () =>
          createLoginRB.IsChecked ? Model.UsersAndInstitutions.InvitationType.CreateADUser :
          schoolLoginRB.IsChecked ? Model.UsersAndInstitutions.InvitationType.SuggestUseSchoolAccount : Model.UsersAndInstitutions.InvitationType.SuggestAnyAccount;
    }

    [Serializable]
    public partial class ClassNamesPicker : IDisposable {
      internal ISignal<Model.UsersAndInstitutions.Class[]> classes;
      internal BasicViewsAndStyling.Pickers.Standard picker;
      internal IDisposable binding;

      /// <summary>
      /// Only the binding is released here; the picker and the classes signal are left alone.
      /// </summary>
      void IDisposable.Dispose () => binding.Dispose();
      /// <summary>
      /// Index 0 ("None") and -1 (nothing picked) both give None. Index k is classes.Value[k - 1],
      /// the picker's items being "None" and then the class names.
      /// </summary>
      public FSharpOption<Model.UsersAndInstitutions.Class> SelectedClassOpt => picker.SelectedIndex <= 0 ? 
        null : new FSharpOption<Model.UsersAndInstitutions.Class>(classes.Value[picker.SelectedIndex - 1]);
    }

    [Serializable]
    internal partial class InviteCodeRow {
      internal Model.UsersAndInstitutions.InviteCodeDisplayData icdd;
      /// <summary>
      /// When icdd.Domain is None the label shows "-"; otherwise the domain goes through
      /// AtPrefixer. Each read of this property builds a new label.
      /// </summary>
      internal View EmailL => new BasicViewsAndStyling.Labels.StandardSized() {
        Text = Operators.DefaultArg(
            OptionModule.Map<string, string>(QuestionViews.InviteCallbacks.AtPrefixer.Instance, icdd.Domain), "-")
        , TextColor = Xamarin.Forms.Color.Gray
      };
    }
  }// ns
}// root ns
