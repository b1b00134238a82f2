/*
 * UploadUsersV is a PaddedPopupPage that stores its subscriptions in a SimpleCD field. Its
 * explicit IDisposable.Dispose forwards directly to Subscriptions.Dispose(), so whoever disposes
 * the popup also disposes that SimpleCD.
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
using ViewModel;
using static ViewModel.Members.MembersAdminVM;
using Xamarin.Forms;
using System.Reactive.Threading.Tasks;
using Rg.Plugins.Popup.Extensions;
using System.Reactive.Concurrency;
using Rg.Plugins.Popup.Pages;
using Views.BasicViewsAndStyling;
using Views.BasicViewsAndStyling;

namespace Views.Admin
{
    [Serializable]
    [CompilationMapping(SourceConstructFlags.ObjectType)]
    partial class UploadUsersV : Views.BasicViewsAndStyling.PaddedPopupPage, IDisposable
    {
        internal FSUtils.SimpleCD Subscriptions;

        /// <summary>
        /// This is only callable through IDisposable, and it throws NullReferenceException when
        /// Subscriptions is still null.
        /// </summary>
        void IDisposable.Dispose()
        {
            Subscriptions.Dispose();
        }
    }
}
