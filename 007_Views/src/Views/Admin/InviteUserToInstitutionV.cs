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
using Gjallarhorn;
using Gjallarhorn.Bindable;
using Gjallarhorn.Validation;
using Gjallarhorn.XamarinForms;
using Gjallarhorn.Streams;
using ViewModel;
using static ViewModel.Login.LoginVM;
using static ViewModel.Login.LoginVM.Recognized;
using Xamarin.Forms;
using Rg.Plugins;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Extensions;

namespace Views.Admin
{
    /// <summary>
    /// Popup for inviting a user to an institution. Disposing it releases the subscriptions it made
    /// while it was open.
    /// </summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.ObjectType)]
    class InviteUserToInstitutionV : Views.BasicViewsAndStyling.PaddedPopupPage, IDisposable
    {
        /// <summary>
        /// Dispose calls this without a null check, so it has to be set before the popup is
        /// disposed.
        /// </summary>
        internal FSUtils.SimpleCD Subscriptions;

        void IDisposable.Dispose()
        {
            Subscriptions.Dispose();
        }
    }
}
