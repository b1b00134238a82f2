/*
 * AdminV is a StackLayout that keeps its subscriptions in one SimpleCD field. Disposing the view
 * through IDisposable forwards to Subscriptions.Dispose(), so the view's teardown is that single
 * call.
 */
using Views.BasicViewsAndStyling;
using Microsoft.FSharp.Collections;
using FSharp.Control.Reactive;
using Microsoft.FSharp.Core;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Pages;
using System;
using System.Reactive.Concurrency;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Reactive.Threading.Tasks;
using ViewModel;
using ViewModel.Members;
using Xamarin.Forms;
using static Views.XamarinHelpers;
using static ViewModel.Login.LoginVM;
using Views.BasicViewsAndStyling;
using Views.Members;
using static Views.Members.UserDetailsPopup;

namespace Views.Admin{
    [Serializable]
    [CompilationMapping(SourceConstructFlags.ObjectType)]
    public partial class AdminV : StackLayout, IDisposable
    {
        internal FSUtils.SimpleCD Subscriptions;

        /// <summary>
        /// Reachable only through IDisposable, and this requires Subscriptions to be non-null.
        /// </summary>
        void IDisposable.Dispose()
        {
            Subscriptions.Dispose();
        }
    }
}
