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
using Gjallarhorn;
using Gjallarhorn.Bindable;
using Gjallarhorn.Validation;
using Gjallarhorn.XamarinForms;
using Gjallarhorn.Streams;
using ViewModel;
using static ViewModel.Login.LoginVM;
using static ViewModel.Login.LoginVM.Recognized;
using Xamarin.Forms;
using Gjallarhorn.Skia;
using ViewModel;
using static ViewModel.Members.MemberActiveVM;
using static ViewModel.Members.MemberActiveVM.NextQuestion;
using static ViewModel.Members.MemberActiveVM.LastQuestion;
using static ViewModel.Members.MemberActiveVM.ActiveQuestion;
using static ViewModel.Members.MemberActiveVM.ActiveAnswerOption;
using Fonts;
using static ViewModel.Members.MembersAdminVM;
using static ViewModel.Members.MemberTimedActivityVM;
using Svg;
using Plugin.Toast;
using static Views.BasicViewsAndStyling.Element;
using XamarinHelpers;
using Model.TimedActivities;
using NodaTime;
using static Model.TimedActivities.ActivityState;
using PanCardView.EventArgs;
using FSharp.Control;
using Rg.Plugins.Popup.Extensions;
using PanCardView.Processors;
using Model.Admin.Institutions;
using Model.Admin;
using static ViewModel.Members.MemberTimedActivityVM.Receiver;
using static ViewModel.Members.MemberTimedActivityVM.ReportingOn;
using static ViewModel.Members.MemberTimedActivityVM.ReportOfConcern;
using static ViewModel.Members.MemberTimedActivityVM.BasicReportOfConcern;
using static ViewModel.Members.MemberTimedActivityVM.Sender;
using static ViewModel.Members.MemberTimedActivityVM.MemberTimedActivityReportVM.SendReportMsg.SendReportSuccess;
using static ViewModel.Members.MemberTimedActivityVM.MemberTimedActivityReportVM.SendReportMsg.SendReportFailure;
using ApplicationLayer.Activities.Logic;
using Component = Model.Reports.Component;
using ApplicationLayer.Activities.ResponseProcessing;
using static Views.BasicViewsAndStyling.Card;
using System.Reactive.Threading.Tasks;
using SkiaSharp.Views.Forms;
using DocumentFormat.OpenXml.Office2010.ExcelAc;
using LocalDbTypesQueries.Users;
using DocumentFormat.OpenXml.Presentation;
using Tasks;
using static Views.BasicViewsAndStyling.PaddedPopupPage;
using static Views.BasicViewsAndStyling.Pickers.Standard;
using Model.UsersAndInstitutions;
using Model.Moderator;
using CSharpMath.Rendering;
using static Views.BasicViewsAndStyling.TextVisualElements;
using System.Reactive.Disposables.Fluent;

namespace Views.Members
{
    /// <summary>
    /// Content view for a timed-activity report. Disposing it releases its subscriptions.
    /// </summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.ObjectType)]
    public class MemberTimedActivityReportV : ContentView, IDisposable
    {
        internal FSUtils.SimpleCD Subscriptions;

        void IDisposable.Dispose()
        {
            Subscriptions.Dispose();
        }
    }
    /// <summary>
    /// Card showing members. Its subscriptions end when the card is disposed.
    /// </summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.ObjectType)]
    class MembersCard : Views.BasicViewsAndStyling.Card.Thin, IDisposable
    {
        internal FSUtils.SimpleCD Subscriptions;

        void IDisposable.Dispose()
        {
            Subscriptions.Dispose();
        }
    }
    /// <summary>
    /// Popup with a user's details. It does not implement IDisposable, so nothing here releases
    /// subscriptions when it closes.
    /// </summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.ObjectType)]
    class UserDetailsPopup : Views.BasicViewsAndStyling.PaddedPopupPage
    {
        /// <summary>
        /// Shared with the confirmation closures, which receive this popup and act through its
        /// fields.
        /// </summary>
        internal ViewModel.Members.MembersAdminVM vm;
        internal DisplayAlert displayAlert;
        internal MsgLabel msgLabel;
        /// <summary>
        /// Stored position of the chosen role, kept so the role picker can be reset or read back.
        /// </summary>
        internal int rolePos;
        internal Views.BasicViewsAndStyling.Pickers.Standard rolePicker;

        /// <summary>
        /// Removes a user after confirmation. The work is wrapped in Delay, so nothing in the
        /// closure runs until the async is started.
        /// </summary>
        internal void deleteUser(Model.UsersAndInstitutions.User user) {
            Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> async = ExtraTopLevelOperators.DefaultAsyncBuilder
              .Delay<Microsoft.FSharp.Core.Unit>(new QuestionViews.MemberClosures.ConfirmUserRemoval(this, user));

            // StartImmediate runs the workflow synchronously on the calling thread up to its first
            // await, so it starts on the UI thread. Because the result is not awaited, this method
            // returns before the removal finishes. A null cancellation token means the default
            // token.
            Microsoft.FSharp.Control.FSharpAsync.StartImmediate(async, null);
        }

        /// <summary>
        /// Changes a user's role after confirmation, with the same deferred, fire-and-forget start
        /// as deleteUser.
        /// </summary>
        internal void updateUserRole(Model.UsersAndInstitutions.User user, Model.UsersAndInstitutions.Role role) {
            Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> async = ExtraTopLevelOperators.DefaultAsyncBuilder
              .Delay<Microsoft.FSharp.Core.Unit>(new QuestionViews.MemberClosures.RoleChangeConfirmation(this, user, role));

          // Starts immediately on the caller's thread. Callers must not assume the role has
          // changed when this returns.
          Microsoft.FSharp.Control.FSharpAsync.StartImmediate(async, null);
        }
    }
    /// <summary>
    /// Members screen. It holds the view model and the alert helper that the bulk-delete
    /// confirmation uses through this instance.
    /// </summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.ObjectType)]
    public class MembersV : StackLayout, IDisposable
    {
        internal DisplayAlert displayAlert;
        internal FSUtils.SimpleCD Subscriptions;
        internal ViewModel.Members.MembersAdminVM vm;

        void IDisposable.Dispose()
        {
            Subscriptions.Dispose();
        }

        /// <summary>
        /// Deletes the selected users in bulk after a confirmation. It returns as soon as the
        /// workflow reaches its first await.
        /// </summary>
        internal void deleteSelectedUsers() {
            Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> async = ExtraTopLevelOperators.DefaultAsyncBuilder
              .Delay<Microsoft.FSharp.Core.Unit>(new QuestionViews.MemberClosures.BulkDeleteConfirmation(this));

          // Fire-and-forget. A failure inside the workflow is not seen by this caller.
          Microsoft.FSharp.Control.FSharpAsync.StartImmediate(async, null);
        }
    }
    /// <summary>
    /// Layout for a class's members. Disposing it releases its subscriptions.
    /// </summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.ObjectType)]
    public class ClassMembersV : StackLayout, IDisposable
    {
        internal FSUtils.SimpleCD Subscriptions;

        void IDisposable.Dispose()
        {
            Subscriptions.Dispose();
        }
    }
}
