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
using System.Reactive.Subjects;
using CBOR;
using XamarinHelpers;
using static DAG.Tree;

namespace Views.Home
{
    /// <summary>
    /// Mutable course selector. It owns its subscriptions, which end when it is disposed.
    /// </summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.ObjectType)]
    class CourseSelectorMutableV : StackLayout, IDisposable
    {
        /// <summary>
        /// Has to be assigned before Dispose, which calls it without a null check.
        /// </summary>
        internal FSUtils.SimpleCD Subscriptions;

        void IDisposable.Dispose()
        {
            Subscriptions.Dispose();
        }
    }
}
