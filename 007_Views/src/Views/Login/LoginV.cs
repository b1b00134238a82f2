/*
 * LoginV is a public StackLayout holding a SimpleCD of subscriptions. Disposing it through
 * IDisposable calls Subscriptions.Dispose(), and that is its only cleanup.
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
using Views.BasicViewsAndStyling;

namespace Views.Login
{
    [Serializable]
    [CompilationMapping(SourceConstructFlags.ObjectType)]
    public partial class LoginV : StackLayout, IDisposable
    {
        internal FSUtils.SimpleCD Subscriptions;

        /// <summary>
        /// The implementation is explicit, so callers need an IDisposable reference, and
        /// Subscriptions must be non-null.
        /// </summary>
        void IDisposable.Dispose()
        {
            Subscriptions.Dispose();
        }
    }
}
