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
using ViewModel;
using static ViewModel.Members.MembersAdminVM;
using Xamarin.Forms;
using Plugin.Toast;
using CSharpMath.Xamarin;
using System.Reactive.Threading.Tasks;
using Rg.Plugins.Popup.Extensions;
using static ViewModel.Members.MembersAdminVM.Validator;
using System.Reactive.Concurrency;
using Rg.Plugins.Popup.Pages;
using BasicViewsAndStyling;
using static ViewModel.Members.MembersAdminVM.UserParser;
using static ViewModel.Members.MembersAdminVM.UserParser.FailureMsg;
using Views.BasicViewsAndStyling;

namespace Views.Admin
{
    /// <summary>
    /// Popup for bulk user upload. Disposing it releases the subscriptions made for parsing and
    /// validating input.
    /// </summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.ObjectType)]
    class UploadUsersV : Views.BasicViewsAndStyling.PaddedPopupPage, IDisposable
    {
        /// <summary>
        /// Dispose calls this unconditionally, so the popup must set it during construction.
        /// </summary>
        internal FSUtils.SimpleCD Subscriptions;

        void IDisposable.Dispose()
        {
            Subscriptions.Dispose();
        }
    }
}
