/*
 * InstitutionClassInviteCodeV is a PaddedPopupPage that holds its subscriptions in a SimpleCD. Its
 * explicit IDisposable.Dispose forwards to Subscriptions.Dispose(), so disposing the popup is how
 * that SimpleCD gets disposed.
 */
using System;
using System.Reactive.Linq;
using Microsoft.FSharp.Core;
using FSharp.Control.Reactive;
using Gjallarhorn;
using Xamarin.Forms;
using static FSharp.Control.Reactive.ObservableModule;
using FSharp.Control.Reactive;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using System.Reactive.Disposables;
using Xamarin.Forms;
using Rg.Plugins.Popup.Extensions;
using ViewModel;
using static ViewModel.Login.LoginVM;
using static ViewModel.Members.MembersAdminVM;
using Views.BasicViewsAndStyling;

namespace Views.Admin
{
    [Serializable]
    [CompilationMapping(SourceConstructFlags.ObjectType)]
    partial class InstitutionClassInviteCodeV : Views.BasicViewsAndStyling.PaddedPopupPage, IDisposable
    {
        internal FSUtils.SimpleCD Subscriptions;

        /// <summary>
        /// Runs only when the popup is disposed through an IDisposable reference, and throws if
        /// Subscriptions is null.
        /// </summary>
        void IDisposable.Dispose()
        {
            Subscriptions.Dispose();
        }
    }
}
