/*
 * Declares ClassesListV, a StackLayout, and ClassesV, which also holds a StackLayout reference
 * named StackContainer. Both keep a SimpleCD named Subscriptions and dispose it from an explicit
 * IDisposable.Dispose, so each view's teardown is that one call.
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
using ViewModel;
using static ViewModel.Classes.ClassesVM;
using LocalDbTypesQueries;

namespace Views.Classes
{
    [Serializable]
    [CompilationMapping(SourceConstructFlags.ObjectType)]
    partial class ClassesListV : StackLayout, IDisposable
    {
        internal FSUtils.SimpleCD Subscriptions;

        void IDisposable.Dispose()
        {
            Subscriptions.Dispose();
        }
    }
    [Serializable]
    [CompilationMapping(SourceConstructFlags.ObjectType)]
    public partial class ClassesV : IDisposable
    {
        internal FSUtils.SimpleCD Subscriptions;
        /// <summary>
        /// Starts null until assigned, so code that adds to StackContainer must run after it is
        /// set.
        /// </summary>
        internal StackLayout StackContainer;

        /// <summary>
        /// Disposes only Subscriptions. StackContainer is not touched here.
        /// </summary>
        void IDisposable.Dispose()
        {
            Subscriptions.Dispose();
        }
    }
}
