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
using LocalDbTypesQueries;
using System.Reactive.Concurrency;
using CSharpMath.Xamarin;
using CSharpMath.SkiaSharp;
using SkiaSharp;

namespace Views.Classes
{
    /// <summary>
    /// Layout that shows or edits a class. It owns its subscriptions and releases them all in one
    /// call when the view is disposed.
    /// </summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.ObjectType)]
    class ClassViewerEditor : StackLayout, IDisposable
    {
        /// <summary>
        /// Holds every subscription this view makes. It must be assigned before Dispose runs, or
        /// Dispose throws a NullReferenceException.
        /// </summary>
        internal FSUtils.SimpleCD Subscriptions;

        /// <summary>
        /// Explicit interface implementation, so it is reachable only through an IDisposable
        /// reference.
        /// </summary>
        void IDisposable.Dispose()
        {
            Subscriptions.Dispose();
        }
    }
}
