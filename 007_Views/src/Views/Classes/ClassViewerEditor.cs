/*
 * ClassViewerEditor is a StackLayout that owns one SimpleCD of subscriptions. Disposing it through
 * its explicit IDisposable.Dispose forwards to Subscriptions.Dispose(), and nothing else is
 * released.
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
using LocalDbTypesQueries;
using System.Reactive.Concurrency;
using CSharpMath.SkiaSharp;
using SkiaSharp;

namespace Views.Classes
{
    [Serializable]
    [CompilationMapping(SourceConstructFlags.ObjectType)]
    partial class ClassViewerEditor : StackLayout, IDisposable
    {
        internal FSUtils.SimpleCD Subscriptions;

        /// <summary>
        /// Needs an IDisposable reference to be called. It also requires Subscriptions to have been
        /// assigned.
        /// </summary>
        void IDisposable.Dispose()
        {
            Subscriptions.Dispose();
        }
    }
}
