using System;
using System.Reactive.Linq;
using FSharp.Core;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Control.Reactive;
using Gjallarhorn;
using Gjallarhorn.Bindable;
using Gjallarhorn.Validation;
using Gjallarhorn.XamarinForms;
using Xamarin.Forms;
using FSharp.Control.Reactive.Observable;
using Microsoft.FSharp.Control.Reactive;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using System.Reactive.Disposables;
using Microsoft.FSharp.Core.LanguagePrimitives.ErasedTypesHelpers;
using CSharpMath.Xamarin;
using Xamarin.Forms;
using Rg.Plugins.Popup.Extensions;
using Plugin.Toast;
using ViewModel;
using static ViewModel.Login.LoginVM;
using static ViewModel.Login.LoginVM.Recognized;
using static ViewModel.Members.MembersAdminVM;
using BasicViewsAndStyling;
using static ViewModel.Members.MembersAdminVM.Validator;
using ViewModel.Validators;

namespace Views.Admin
{
    /// <summary>
    /// Popup for class invite codes. Disposing it releases its subscriptions.
    /// </summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.ObjectType)]
    class InstitutionClassInviteCodeV : Views.BasicViewsAndStyling.PaddedPopupPage, IDisposable
    {
        /// <summary>
        /// Dispose calls this without a null check, so it must be set before disposal.
        /// </summary>
        internal FSUtils.SimpleCD Subscriptions;

        void IDisposable.Dispose()
        {
            Subscriptions.Dispose();
        }
    }
}
