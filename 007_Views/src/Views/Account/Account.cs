using BasicViewsAndStyling;
using CSharpMath.Rendering.FrontEnd;
using CSharpMath.SkiaSharp;
using CSharpMath.Xamarin;
using Gjallarhorn;
using Gjallarhorn.Bindable;
using Gjallarhorn.Skia;
using Grid = Xamarin.Forms.Grid;
using Gjallarhorn.Streams;
using Gjallarhorn.Validation;
using Gjallarhorn.XamarinForms;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control.Reactive.Builders;
using Microsoft.FSharp.Core.LanguagePrimitives.ErasedTypesHelpers;
using Microsoft.FSharp.Control.Reactive;
using Plugin.Toast;
using Rg.Plugins.Popup.Extensions;
using SkiaSharp;
using SkiaSharp.Views.Forms;
using Svg.Skia;
using System;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using ViewModel;
using static BasicViewsAndStyling.AccountScreenViews;
using static BasicViewsAndStyling.Pickers.Standard;
using static ViewModel.AccountViewModel;
using static ViewModel.Login.LoginVM;
using static ViewModel.Login.LoginVM.Recognized;
using Xamarin.Forms;
using SwipeCardView.Processors;
using XamarinHelpers;
using DryIoc;
using static BasicViewsAndStyling.Element;
using static BasicViewsAndStyling.TextVisualElements;
using UIConstants;
using Microsoft.FSharp.Core;
using Controls;
using Rg.Plugins.Popup.Pages;
using System.Reactive.Concurrency;
using static BasicViewsAndStyling.PaddedPopupPage;
using Model.UsersAndInstitutions;
using Fonts;
using static ViewModel.InstitutionAndClass;
using ModernHttpClient;
using System.Net.Http;
using AppStorage.AppSettings;
using ViewModel.Admin.Institutions;
using AppStorage;
using Rg.Plugins.Popup.Services;

namespace Views.Account
{
    /// <summary>
    /// Layout listing invitations. Disposing it releases its subscriptions.
    /// </summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.ObjectType)]
    class InvitationsV : StackLayout, IDisposable
    {
        internal FSUtils.SimpleCD Subscriptions;

        void IDisposable.Dispose()
        {
            Subscriptions.Dispose();
        }
    }
    /// <summary>
    /// Account layout shown once a user is signed in. It releases its subscriptions when disposed.
    /// </summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.ObjectType)]
    public class LoggedInAccountV : StackLayout, IDisposable
    {
        internal FSUtils.SimpleCD Subscriptions;

        void IDisposable.Dispose()
        {
            Subscriptions.Dispose();
        }
    }
    /// <summary>
    /// Not a view itself. It exposes ContentHost for hosting and owns subscriptions that must be
    /// released when it is disposed.
    /// </summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.ObjectType)]
    public class AccountV : IDisposable
    {
        internal FSUtils.SimpleCD Subscriptions;
        /// <summary>
        /// The view whose content this object swaps. Callers place it on screen.
        /// </summary>
        internal ContentView ContentHost;

        /// <summary>
        /// Disposes only the subscriptions. Views shown through ContentHost are not disposed here.
        /// </summary>
        void IDisposable.Dispose()
        {
            Subscriptions.Dispose();
        }
    }
}
