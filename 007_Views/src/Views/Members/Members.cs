/*
 * Declares the member views. Four of them, MemberTimedActivityReportV (a ContentView), MembersCard
 * (a thin Card), MembersV and ClassMembersV, release their subscriptions by calling
 * Subscriptions.Dispose() from an explicit IDisposable.Dispose. UserDetailsPopup, a
 * PaddedPopupPage, is declared without IDisposable and keeps references to a message label and a
 * standard role picker.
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
using Gjallarhorn;
using ViewModel;
using static ViewModel.Login.LoginVM;
using Xamarin.Forms;
using ViewModel;
using static ViewModel.Members.MembersAdminVM;
using Svg;
using static Views.XamarinHelpers;
using FSharp.Control;
using Rg.Plugins.Popup.Extensions;
using static Views.BasicViewsAndStyling.Card;
using System.Reactive.Threading.Tasks;
using SkiaSharp.Views.Forms;
using static Views.BasicViewsAndStyling.PaddedPopupPage;
using static Views.BasicViewsAndStyling.Pickers.Standard;
using Model.UsersAndInstitutions;
using CSharpMath.Rendering;
using System.Reactive.Disposables.Fluent;

namespace Views.Members
{
    [Serializable]
    [CompilationMapping(SourceConstructFlags.ObjectType)]
    public partial class MemberTimedActivityReportV : ContentView, IDisposable
    {
        internal FSUtils.SimpleCD Subscriptions;

        /// <summary>
        /// This is only reachable through IDisposable, and it throws if Subscriptions is null.
        /// </summary>
        void IDisposable.Dispose()
        {
            Subscriptions.Dispose();
        }
    }
    [Serializable]
    [CompilationMapping(SourceConstructFlags.ObjectType)]
    partial class MembersCard : Views.BasicViewsAndStyling.Card.Thin, IDisposable
    {
        internal FSUtils.SimpleCD Subscriptions;

        void IDisposable.Dispose()
        {
            Subscriptions.Dispose();
        }
    }
    [Serializable]
    [CompilationMapping(SourceConstructFlags.ObjectType)]
    partial class UserDetailsPopup : Views.BasicViewsAndStyling.PaddedPopupPage
    {
        /// <summary>
        /// Both fields start null until assigned, so code that uses msgLabel or rolePicker must run
        /// after they are set.
        /// </summary>
        internal MsgLabel msgLabel;
        internal Views.BasicViewsAndStyling.Pickers.Standard rolePicker;
    }
    [Serializable]
    [CompilationMapping(SourceConstructFlags.ObjectType)]
    public partial class MembersV : StackLayout, IDisposable
    {
        /// <summary>
        /// Needs Subscriptions to be non-null when the view is disposed through an IDisposable
        /// reference.
        /// </summary>
        void IDisposable.Dispose()
        {
            Subscriptions.Dispose();
        }
    }
    [Serializable]
    [CompilationMapping(SourceConstructFlags.ObjectType)]
    public partial class ClassMembersV : StackLayout, IDisposable
    {
        /// <summary>
        /// Follows the same rule as MembersV: only an IDisposable reference can call it, and
        /// Subscriptions must already be assigned.
        /// </summary>
        void IDisposable.Dispose()
        {
            Subscriptions.Dispose();
        }
    }
}
