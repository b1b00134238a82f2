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
using SkiaSharp;
using Svg.Skia;
using CSharpMath.SkiaSharp;
using CSharpMath.Xamarin;
using PanCardView;
using PanCardView.Processors;
using CSharpMath.Rendering.FrontEnd;
using SkiaSharp.Views.Forms;
using DAG;
using FSUtils;
using XamarinHelpers;
using CSharpMath;
using AppStorage;
using Gjallarhorn;
using Gjallarhorn.Bindable;
using Gjallarhorn.Validation;
using Gjallarhorn.XamarinForms;
using Gjallarhorn.Streams;
using static ViewModel.Members.MemberActiveVM;
using Gjallarhorn.Skia;
using Tasks;
using CSharpMath.Atom;
using DryIoc;
using static Views.BasicViewsAndStyling.TextVisualElements;
using static ViewModel.Members.MemberActiveVM.NextQuestion;
using static ViewModel.Members.MemberActiveVM.LastQuestion;
using CSharpMath.Structures;
using CSharpMath.Rendering;
using System.Numerics;
using XamarinHelpers;
using Controls;
using ViewModel;
using static ViewModel.Login.LoginVM;
using static ViewModel.Login.LoginVM.Recognized;
using Model.Live;
using static ViewModel.Members.MemberActiveVM.ActiveQuestion;
using static ViewModel.Members.MemberActiveVM.ActiveAnswerOption;
using static CSharpMath.Atom.Atom;
using Fonts;
using System.Reactive.Concurrency;
using UIConstants;
using Plugin.Toast;

namespace Views.Members
{
    /// <summary>
    /// Layout for a member's active assignment. Disposing it releases the subscriptions it holds.
    /// </summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.ObjectType)]
    class AssignmentActiveV : StackLayout, IDisposable
    {
        /// <summary>
        /// Must be set before Dispose, which calls it unconditionally.
        /// </summary>
        internal FSUtils.SimpleCD Subscriptions;

        void IDisposable.Dispose()
        {
            Subscriptions.Dispose();
        }
    }
    /// <summary>
    /// Layout for an active question set. Like the assignment view, it ends all of its
    /// subscriptions in one Dispose call.
    /// </summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.ObjectType)]
    class QuestionSetActiveV : StackLayout, IDisposable
    {
        /// <summary>
        /// Every subscription this view makes goes here, so one Dispose stops them all.
        /// </summary>
        internal FSUtils.SimpleCD Subscriptions;

        void IDisposable.Dispose()
        {
            Subscriptions.Dispose();
        }
    }
}
