/*
 * Declares the account views InvitationsV, LoggedInAccountV and AccountV. Each keeps a SimpleCD
 * named Subscriptions and passes disposal on to it through an explicit IDisposable.Dispose, so
 * releasing a view comes down to one Subscriptions.Dispose() call. InvitationsV and
 * LoggedInAccountV are StackLayouts. AccountV also holds a ContentView reference, ContentHost.
 */
using Views.BasicViewsAndStyling;
using CSharpMath.Rendering.FrontEnd;
using CSharpMath.SkiaSharp;
using Gjallarhorn;
using Grid = Xamarin.Forms.Grid;
using Microsoft.FSharp.Collections;
using FSharp.Control.Reactive;
using Rg.Plugins.Popup.Extensions;
using SkiaSharp;
using SkiaSharp.Views.Forms;
using System;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using ViewModel;
using static Views.BasicViewsAndStyling.Pickers.Standard;
using static ViewModel.Login.LoginVM;
using Xamarin.Forms;
using static Views.XamarinHelpers;
using Microsoft.FSharp.Core;
using Rg.Plugins.Popup.Pages;
using System.Reactive.Concurrency;
using static Views.BasicViewsAndStyling.PaddedPopupPage;
using Model.UsersAndInstitutions;
using System.Net.Http;
using Rg.Plugins.Popup.Services;

namespace Views.Account
{
    [Serializable]
    [CompilationMapping(SourceConstructFlags.ObjectType)]
    partial class InvitationsV : StackLayout, IDisposable
    {
        internal FSUtils.SimpleCD Subscriptions;

        /// <summary>
        /// The implementation is explicit, so only an IDisposable reference or a using statement
        /// can call it. It throws NullReferenceException if Subscriptions was never assigned.
        /// </summary>
        void IDisposable.Dispose()
        {
            Subscriptions.Dispose();
        }
    }
    [Serializable]
    [CompilationMapping(SourceConstructFlags.ObjectType)]
    public partial class LoggedInAccountV : StackLayout, IDisposable
    {
        internal FSUtils.SimpleCD Subscriptions;

        void IDisposable.Dispose()
        {
            Subscriptions.Dispose();
        }
    }
    [Serializable]
    [CompilationMapping(SourceConstructFlags.ObjectType)]
    public partial class AccountV : IDisposable
    {
        internal FSUtils.SimpleCD Subscriptions;
        /// <summary>
        /// Starts null until assigned, so any code that reads ContentHost has to run after it is
        /// set.
        /// </summary>
        internal ContentView ContentHost;

        void IDisposable.Dispose()
        {
            Subscriptions.Dispose();
        }
    }
}
