/*
 * InviteUserToInstitutionV is a PaddedPopupPage with one SimpleCD of subscriptions. Disposing the
 * popup through IDisposable calls Subscriptions.Dispose(), and that is the whole of its cleanup.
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
using Gjallarhorn;
using ViewModel;
using static ViewModel.Login.LoginVM;
using Xamarin.Forms;
using Rg.Plugins;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Extensions;

namespace Views.Admin
{
    [Serializable]
    [CompilationMapping(SourceConstructFlags.ObjectType)]
    partial class InviteUserToInstitutionV : Views.BasicViewsAndStyling.PaddedPopupPage, IDisposable
    {
        internal FSUtils.SimpleCD Subscriptions;

        /// <summary>
        /// The explicit interface implementation keeps Dispose off the popup's public members, and
        /// it needs Subscriptions assigned first.
        /// </summary>
        void IDisposable.Dispose()
        {
            Subscriptions.Dispose();
        }
    }
}
