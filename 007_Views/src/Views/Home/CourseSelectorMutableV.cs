/*
 * CourseSelectorMutableV is a StackLayout, internal to its assembly, that keeps one SimpleCD of
 * subscriptions. Its explicit IDisposable.Dispose forwards to Subscriptions.Dispose().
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
using System.Reactive.Subjects;
using static Views.XamarinHelpers;

namespace Views.Home
{
    [Serializable]
    [CompilationMapping(SourceConstructFlags.ObjectType)]
    class CourseSelectorMutableV : StackLayout, IDisposable
    {
        internal FSUtils.SimpleCD Subscriptions;

        /// <summary>
        /// This is only callable via IDisposable, and it throws if Subscriptions was never
        /// assigned.
        /// </summary>
        void IDisposable.Dispose()
        {
            Subscriptions.Dispose();
        }
    }
}
