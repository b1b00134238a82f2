/*
 * Both member result screens follow one pattern. The constructor builds a view model from its ids
 * and the server connection, and bindUi links a screen loader to one of that view model's values.
 * It then places the ContentView given to the loader in the layout. The binding returned by bindUi
 * is added to Subscriptions, so it is covered when IDisposable.Dispose calls
 * Subscriptions.Dispose().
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
using SkiaSharp;
using CSharpMath.SkiaSharp;
using PanCardView;
using CSharpMath.Rendering.FrontEnd;
using SkiaSharp.Views.Forms;
using FSUtils;
using static Views.XamarinHelpers;
using CSharpMath;
using Gjallarhorn;
using CSharpMath.Atom;
using CSharpMath.Structures;
using CSharpMath.Rendering;
using System.Numerics;
using static Views.XamarinHelpers;
using ViewModel;
using static ViewModel.Login.LoginVM;
using System.Reactive.Concurrency;

namespace Views.Members
{
    [Serializable]
    [CompilationMapping(SourceConstructFlags.ObjectType)]
    class AssignmentActiveV : StackLayout, IDisposable
    {
        internal FSUtils.SimpleCD Subscriptions;

        /// <summary>The results of the assignment of the given id, once it and its test are loaded.</summary>
        internal AssignmentActiveV(int taId, ServerComm.ServerComm sc, FSharpOption<ViewModel.FileLoaderSaver.FileLoaderSaver> fileSaverOpt)
        {
            // Must be created before the Add below, because Add would otherwise throw
            // NullReferenceException. Dispose also relies on it.
            Subscriptions = new SimpleCD();
            var vm = new ViewModel.Members.MemberAssignmentActiveVM(taId, sc);
            var cv = new ContentView();
            // The loader receives this view, the connection, the optional file saver and cv.
            // bindUi links the loader to vm.TestAssignmentAndTest, and the returned binding is
            // kept so it goes with the view on disposal.
            Subscriptions.Add(bindUi(new QuestionViews.ScreenLoaders.TestAssignmentLoader(this, sc, fileSaverOpt, cv), vm.TestAssignmentAndTest));
            // cv is added after the binding is set up and is the only child this constructor adds.
            Children.Add(cv);
        }

        void IDisposable.Dispose()
        {
            Subscriptions.Dispose();
        }
    }
    [Serializable]
    [CompilationMapping(SourceConstructFlags.ObjectType)]
    class QuestionSetActiveV : StackLayout, IDisposable
    {
        internal FSUtils.SimpleCD Subscriptions;

        /// <summary>The member's results in the question set of the given test, once the test is loaded.</summary>
        internal QuestionSetActiveV(int userId, Guid testGuid, ServerComm.ServerComm sc, FSharpOption<ViewModel.FileLoaderSaver.FileLoaderSaver> fileSaverOpt)
        {
            Subscriptions = new SimpleCD();
            // The view model is built from the user id and test Guid. Unlike AssignmentActiveV,
            // the loader below is handed this view model instead of the view itself.
            var vm = new ViewModel.Members.MemberQuestionSetActiveVM(userId, testGuid, sc);
            var cv = new ContentView();
            // Here the binding follows vm.Test rather than an assignment-and-test value. The
            // returned binding joins Subscriptions in the same way.
            Subscriptions.Add(bindUi(new QuestionViews.ScreenLoaders.TestQuestionSetLoader(vm, sc, fileSaverOpt, cv), vm.Test));
            Children.Add(cv);
        }

        void IDisposable.Dispose()
        {
            Subscriptions.Dispose();
        }
    }
}
