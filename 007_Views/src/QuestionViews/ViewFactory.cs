/*
 * Turns a navigation page into something the main window can show, and gives the ViewType union
 * structural hashing and equality. NavPageHandler.Invoke drives it: it makes a fresh ConcurrentCD,
 * switches the SerialDisposable to it, logs the navigation, asks CreateViewType for a ViewType and
 * then asks CreateView for the Xamarin view that is shown. Each view model or view built along the
 * way is added to that container, so the container holds everything the current page created. The
 * small FSharpFunc subclasses adapt F# callbacks, events and sync starts to the shapes that the
 * views expect.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Model.Navigation;
using Views.ContentV;
using Views.MainWindow;
using Xamarin.Forms;

namespace QuestionViews
{
  internal static partial class ViewFactory
  {
    /// <summary>
    /// Added once in every Combine step, so it also enters the hash of a case whose only field
    /// values are zero.
    /// </summary>
    private const int HashSeed = -1640531527;

    /// <summary>
    /// Runs once, before the first use of any ViewFactory member, and sets two colour fields on
    /// IconDescription; code that reads those fields only sees them set after ViewFactory has been
    /// touched.
    /// </summary>
    static ViewFactory()
    {
      Views.MainWindow.Desktop.IconDescription.veryLightMSBrown = Color.FromRgb(244, 222, 225);
      Views.MainWindow.Desktop.IconDescription.mSBrownSlightlyLighter = Color.FromRgb(169, 77, 92);
    }

    /// <summary>
    /// Mixes the running hash with a new value as seed + value + (hash &lt;&lt; 6) + (hash &gt;&gt;
    /// 2), wrapping on overflow in the default unchecked context. Example: hash 0 and value 1 give
    /// 0 + 0 + 1, plus the seed. Since hash is shifted before value is added, the order of the
    /// Combine calls changes the result.
    /// </summary>
    private static int Combine(int hash, int value)
    {
      return HashSeed + (value + ((hash << 6) + (hash >> 2)));
    }

    /// <summary>
    /// A null string hashes to 0, which agrees with string.Equals treating two nulls as equal.
    /// </summary>
    private static int StringHash(string s)
    {
      return s != null ? s.GetHashCode() : 0;
    }

    /// <summary>
    /// Each case with fields starts from its own constant from 0 to 4, so equal field values in
    /// different cases still hash apart. Each case folds in exactly the fields that
    /// ViewTypeEqualsWithComparer compares, so values equal under the same comparer hash the same.
    /// Cases without fields fall to default and return their tag.
    /// </summary>
    internal static int ViewTypeHash(IEqualityComparer comp, ViewType value, Unit unitVar)
    {
      switch (value)
      {
        case ViewType.FixedPanel fixedPanel:
        {
          int hash = 0;
          // The refresh flag enters as 1 or 0, then the title, then the view hashed through the
          // comparer.
          hash = Combine(hash, fixedPanel._allowRefresh ? 1 : 0);
          hash = Combine(hash, StringHash(fixedPanel._title));
          hash = Combine(hash, LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<View>(comp, fixedPanel.item1));
          return hash;
        }
        case ViewType.ScrollingPanel scrollingPanel:
        {
          int hash = 1;
          hash = Combine(hash, scrollingPanel._allowRefresh ? 1 : 0);
          hash = Combine(hash, StringHash(scrollingPanel._title));
          hash = Combine(hash, LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<View>(comp, scrollingPanel.item1));
          return hash;
        }
        case ViewType.ActionPanel actionPanel:
        {
          int hash = 2;
          // ActionPanel has no refresh flag, so its action list takes the first slot, hashed with
          // the same comparer.
          hash = Combine(hash, actionPanel._actions.GetHashCode(comp));
          hash = Combine(hash, StringHash(actionPanel._title));
          hash = Combine(hash, LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<View>(comp, actionPanel.item1));
          return hash;
        }
        case ViewType.NotFound notFound:
        {
          int hash = 3;
          // NotFound hashes its instant, id and view type, and PermissionDenied hashes its instant
          // and reason; no view is involved in either case.
          FSUtils.Instant inst = notFound._inst;
          hash = Combine(hash, inst.GetHashCode(comp));
          hash = Combine(hash, StringHash(notFound._id));
          hash = Combine(hash, StringHash(notFound._viewType));
          return hash;
        }
        case ViewType.PermissionDenied permissionDenied:
        {
          int hash = 4;
          FSUtils.Instant inst = permissionDenied._inst;
          hash = Combine(hash, inst.GetHashCode(comp));
          hash = Combine(hash, StringHash(permissionDenied._reason));
          return hash;
        }
        default:
          // Cases without fields, such as Blank, are told apart by their tag alone.
          return value._tag;
      }
    }

    /// <summary>
    /// Precondition: other must be the same case as value, because each branch casts other straight
    /// to that case and the cast throws InvalidCastException otherwise. The comparer is passed on
    /// to the view, action list and instant comparisons.
    /// </summary>
    internal static bool ViewTypeEqualsWithComparer(ViewType value, ViewType other, IEqualityComparer comp, Unit unitVar)
    {
      switch (value)
      {
        case ViewType.FixedPanel fixedPanel:
        {
          ViewType.FixedPanel otherPanel = (ViewType.FixedPanel)other;
          // The && chain stops at the first difference, so the view comparison, which is the most
          // costly, runs first on every call.
          return LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<View>(comp, fixedPanel.item1, otherPanel.item1)
                 && string.Equals(fixedPanel._title, otherPanel._title)
                 && fixedPanel._allowRefresh == otherPanel._allowRefresh;
        }
        case ViewType.ScrollingPanel scrollingPanel:
        {
          ViewType.ScrollingPanel otherPanel = (ViewType.ScrollingPanel)other;
          return LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<View>(comp, scrollingPanel.item1, otherPanel.item1)
                 && string.Equals(scrollingPanel._title, otherPanel._title)
                 && scrollingPanel._allowRefresh == otherPanel._allowRefresh;
        }
        case ViewType.ActionPanel actionPanel:
        {
          ViewType.ActionPanel otherPanel = (ViewType.ActionPanel)other;
          return LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<View>(comp, actionPanel.item1, otherPanel.item1)
                 && string.Equals(actionPanel._title, otherPanel._title)
                 && actionPanel._actions.Equals(otherPanel._actions, comp);
        }
        case ViewType.NotFound notFound:
        {
          ViewType.NotFound otherNotFound = (ViewType.NotFound)other;
          FSUtils.Instant inst = notFound._inst;
          return string.Equals(notFound._viewType, otherNotFound._viewType)
                 && string.Equals(notFound._id, otherNotFound._id)
                 && inst.Equals(otherNotFound._inst, comp);
        }
        case ViewType.PermissionDenied permissionDenied:
        {
          ViewType.PermissionDenied otherDenied = (ViewType.PermissionDenied)other;
          FSUtils.Instant inst = permissionDenied._inst;
          return string.Equals(permissionDenied._reason, otherDenied._reason)
                 && inst.Equals(otherDenied._inst, comp);
        }
        default:
          // Two values of a case without fields are equal once the caller has matched their cases.
          return true;
      }
    }

    /// <summary>
    /// Same field checks as ViewTypeEqualsWithComparer, but with F#'s equivalence-relation generic
    /// equality, under which NaN equals NaN, and the parameterless Equals on instants.
    /// </summary>
    internal static bool ViewTypeEquals(ViewType value, ViewType other, Unit unitVar)
    {
      switch (value)
      {
        case ViewType.FixedPanel fixedPanel:
        {
          ViewType.FixedPanel otherPanel = (ViewType.FixedPanel)other;
          return LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<View>(fixedPanel.item1, otherPanel.item1)
                 && string.Equals(fixedPanel._title, otherPanel._title)
                 && fixedPanel._allowRefresh == otherPanel._allowRefresh;
        }
        case ViewType.ScrollingPanel scrollingPanel:
        {
          ViewType.ScrollingPanel otherPanel = (ViewType.ScrollingPanel)other;
          return LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<View>(scrollingPanel.item1, otherPanel.item1)
                 && string.Equals(scrollingPanel._title, otherPanel._title)
                 && scrollingPanel._allowRefresh == otherPanel._allowRefresh;
        }
        case ViewType.ActionPanel actionPanel:
        {
          ViewType.ActionPanel otherPanel = (ViewType.ActionPanel)other;
          return LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<View>(actionPanel.item1, otherPanel.item1)
                 && string.Equals(actionPanel._title, otherPanel._title)
                 && LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<FSharpList<ContentAction>>(actionPanel._actions, otherPanel._actions);
        }
        case ViewType.NotFound notFound:
        {
          ViewType.NotFound otherNotFound = (ViewType.NotFound)other;
          FSUtils.Instant inst = notFound._inst;
          return string.Equals(notFound._viewType, otherNotFound._viewType)
                 && string.Equals(notFound._id, otherNotFound._id)
                 && inst.Equals(otherNotFound._inst);
        }
        case ViewType.PermissionDenied permissionDenied:
        {
          ViewType.PermissionDenied otherDenied = (ViewType.PermissionDenied)other;
          FSUtils.Instant inst = permissionDenied._inst;
          return string.Equals(permissionDenied._reason, otherDenied._reason)
                 && inst.Equals(otherDenied._inst);
        }
        default:
          return true;
      }
    }

    /// <summary>
    /// Yields Share only when sharing is allowed, and Feedback always, so the list is either Share
    /// then Feedback, or Feedback alone.
    /// </summary>
    private static IEnumerable<ContentAction> NavPageActionSequence(bool allowShare, NavPageRecord npr)
    {
      if (allowShare)
      {
        yield return ContentAction.NewShare(npr);
      }
      yield return ContentAction.NewFeedback(npr);
    }

    internal static ViewType WrapInNavPanel(NavPage np, View view, string title, bool allowShare)
    {
      NavPageRecord npr = np.ToNavPageRecord;
      // SeqModule.ToList runs the iterator at once, so the panel gets a finished F# list built
      // from the record taken here.
      return ViewType.NewActionPanel(view, title, SeqModule.ToList(NavPageActionSequence(allowShare, npr)));
    }

    /// <summary>
    /// Builds the test view model and its control and adds both to cd. Share is offered only when
    /// assignment is None, which is null here, so an assigned test shows only Feedback.
    /// </summary>
    internal static ViewType CreateTestView(ServerComm.ServerComm sc,
                                            Views.XamarinHelpers.DisplayAlert displayAlert,
                                            NavPage np,
                                            FSUtils.ConcurrentCD cd,
                                            Questions.Test test,
                                            FSharpOption<Questions.TestAssignment> assignment,
                                            bool authorized)
    {
      // The null arguments are F# None options.
      ViewModel.Test.TestVM vm = new ViewModel.Test.TestVM(test, authorized, null, sc, assignment, null);
      cd.Add(vm);
      Views.Test.TestControlV v = new Views.Test.TestControlV(vm, displayAlert);
      cd.Add(v);

      return WrapInNavPanel(np, v, test.Title, assignment == null);
    }

    /// <summary>
    /// When invoked with unit, disables the stored button and then asks navigation to refresh the
    /// current page; the button is not enabled again here.
    /// </summary>
    internal sealed class DisableButtonAndRefresh : FSharpFunc<Unit, Unit>
    {
      public Views.BasicViewsAndStyling.SizedButton.White WhiteButton;

      internal DisableButtonAndRefresh(Views.BasicViewsAndStyling.SizedButton.White whiteButton)
      {
        WhiteButton = whiteButton;
      }

      public override Unit Invoke(Unit unitVar)
      {
        WhiteButton.IsEnabled = false;
        ViewModel.Navigation.refreshCurrentPage();
        return null;
      }
    }

    /// <summary>
    /// Adds the given handler to the RefreshView's Refreshing event; paired with
    /// RefreshingUnsubscriber as add and remove functions.
    /// </summary>
    internal sealed class RefreshingSubscriber : FSharpFunc<EventHandler, Unit>
    {
      public RefreshView eventTarget;

      internal RefreshingSubscriber(RefreshView eventTarget)
      {
        this.eventTarget = eventTarget;
      }

      public override Unit Invoke(EventHandler eventDelegate)
      {
        eventTarget.Refreshing += eventDelegate;
        return null;
      }
    }

    /// <summary>
    /// Removal only works when given the same delegate instance that was subscribed, because
    /// delegates are matched by target and method.
    /// </summary>
    internal sealed class RefreshingUnsubscriber : FSharpFunc<EventHandler, Unit>
    {
      public RefreshView eventTarget;

      internal RefreshingUnsubscriber(RefreshView eventTarget)
      {
        this.eventTarget = eventTarget;
      }

      public override Unit Invoke(EventHandler eventDelegate)
      {
        eventTarget.Refreshing -= eventDelegate;
        return null;
      }
    }

    /// <summary>
    /// Holds a curried F# callback that takes sender and then args; Invoke applies both arguments
    /// in one call through InvokeFast, discarding the unit result.
    /// </summary>
    internal sealed class CallbackEventHandler
    {
      public FSharpFunc<object, FSharpFunc<EventArgs, Unit>> callback;

      public CallbackEventHandler(FSharpFunc<object, FSharpFunc<EventArgs, Unit>> callback)
      {
        this.callback = callback;
      }

      internal void Invoke(object sender, EventArgs args)
      {
        FSharpFunc<object, EventArgs>.InvokeFast<Unit>(callback, sender, args);
      }
    }

    /// <summary>
    /// A stateless shared instance; each call wraps the callback in a new CallbackEventHandler, so
    /// converting the same callback twice gives two different delegates. To unsubscribe later, keep
    /// the delegate that was returned.
    /// </summary>
    internal sealed class CallbackToEventHandlerConverter : FSharpFunc<FSharpFunc<object, FSharpFunc<EventArgs, Unit>>, EventHandler>
    {
      internal static readonly CallbackToEventHandlerConverter Instance = new CallbackToEventHandlerConverter();

      internal CallbackToEventHandlerConverter()
      {
      }

      public override EventHandler Invoke(FSharpFunc<object, FSharpFunc<EventArgs, Unit>> callback)
      {
        return new EventHandler(new CallbackEventHandler(callback).Invoke);
      }
    }

    internal sealed class RefreshPageHandler : FSharpFunc<EventArgs, Unit>
    {
      internal static readonly RefreshPageHandler Instance = new RefreshPageHandler();

      internal RefreshPageHandler()
      {
      }

      /// <summary>
      /// Ignores the event args and only refreshes the current page.
      /// </summary>
      public override Unit Invoke(EventArgs args)
      {
        ViewModel.Navigation.refreshCurrentPage();
        return null;
      }
    }

    internal sealed class QuestionSyncStarter : FSharpFunc<Unit, Unit>
    {
      public ServerComm.ServerComm sc;

      internal QuestionSyncStarter(ServerComm.ServerComm sc)
      {
        this.sc = sc;
      }

      public override Unit Invoke(Unit unitVar)
      {
        // Passes null, F#'s unit value, and returns StartSync's result. RandomQuestionSyncStarter
        // below does the same.
        return sc.StartSync.Invoke(null);
      }
    }

    internal sealed class RandomQuestionSyncStarter : FSharpFunc<Unit, Unit>
    {
      public ServerComm.ServerComm sc;

      internal RandomQuestionSyncStarter(ServerComm.ServerComm sc)
      {
        this.sc = sc;
      }

      public override Unit Invoke(Unit unitVar)
      {
        return sc.StartSync.Invoke(null);
      }
    }

    internal sealed partial class NavPageHandler : FSharpFunc<NavPage, Unit>
    {
      /// <summary>
      /// Main window whose viewType and content are replaced on each navigation.
      /// </summary>
      public MainWindowV mainWindow;
      public ServerComm.ServerComm sc;
      public Views.XamarinHelpers.DisplayAlert displayAlert;
      public FSharpOption<ViewModel.FileLoaderSaver.FileLoaderSaver> fileLSOpt;
      /// <summary>
      /// Holds the container of the page now shown; Invoke switches it to each new container.
      /// </summary>
      public FSUtils.SerialDisposable sd;

      public override Unit Invoke(NavPage np)
      {
        // A fresh container per navigation collects every view and view model made for this page.
        FSUtils.ConcurrentCD cd = new FSUtils.ConcurrentCD(FSharpOption<string>.Some("D:\\a\\1\\s\\XFViews\\MainWindow.fs"), FSharpOption<int>.Some(111));
        // Switches before any view is built, since CreateViewType adds each object to cd as it
        // creates it.
        sd.Switch(cd);

        LogNavigation(np);

        ViewType viewType = CreateViewType(np, cd);
        // The view type is stored first, then the content gets both the type and the built view as
        // a pair.
        mainWindow.viewType.Value = viewType;
        IMainView mainView = mainWindow.mainV;
        mainView.Content = new Tuple<ViewType, View>(viewType, CreateView(viewType));
        return null;
      }

      /// <summary>
      /// Logs an event named Nav_ plus the page abbreviation. When Param is Some, it carries a
      /// single "param" entry; when Param is None, it carries an empty dictionary.
      /// </summary>
      private static void LogNavigation(NavPage np)
      {
        FSharpOption<string> param = np.Param;
        Tuple<string, string>[] parameters = param == null
          ? new Tuple<string, string>[0]
          : new[] { new Tuple<string, string>("param", param.Value) };
        Log.EventWithParameters(string.Concat("Nav_", np.Abbreviation),
                                ExtraTopLevelOperators.CreateDictionary<string, string>(parameters));
      }

      /// <summary>
      /// Maps each page case to a ViewType. Action panels come from WrapInNavPanel; other pages
      /// choose fixed or scrolling panels with their own title and refresh flag. Only Test,
      /// GraphPanel and Document pages record itemViewed.
      /// </summary>
      private ViewType CreateViewType(NavPage np, FSUtils.ConcurrentCD cd)
      {
        switch (np)
        {
          case NavPage.AssignedTest assignedTest:
            // Passes the assignment as Some, so CreateTestView leaves Share out.
            return CreateTestView(sc, displayAlert, np, cd, assignedTest.Item2,
                                  FSharpOption<Questions.TestAssignment>.Some(assignedTest.Item1),
                                  assignedTest.authorized);

          case NavPage.Test testPage:
          {
            Questions.Test test = testPage.test;
            ViewModel.Navigation.itemViewed(EduTypes.SearchResult.NewTest(test.ToTestSearchRecord()));
            return CreateTestView(sc, displayAlert, np, cd, test, null, testPage.authorized);
          }

          case NavPage.Q questionPage:
          {
            Questions.Question q = questionPage.q;
            Views.Test.TestItemV testItemV = new Views.Test.TestItemV(Questions.TestItem.NewQ(q), displayAlert, new QuestionSyncStarter(sc), questionPage.authorized, null, null);
            cd.Add(testItemV);
            // When the question data has no title, the panel title falls back to "Question".
            return WrapInNavPanel(np, testItemV, Operators.DefaultArg<string>(q.QData.Title, "Question"), true);
          }

          case NavPage.RQL rqlPage:
          {
            Questions.RandomQuestionList rql = rqlPage.rql;
            Views.Test.TestItemV testItemV = new Views.Test.TestItemV(Questions.TestItem.NewRQL(rql), displayAlert, new RandomQuestionSyncStarter(sc), rqlPage.authorized, null, null);
            cd.Add(testItemV);
            return WrapInNavPanel(np, testItemV, Operators.DefaultArg<string>(rql.Title, "Random Question"), true);
          }

          case NavPage.GraphPanel graphPanelPage:
          {
            GraphTypes.GPanel gp = graphPanelPage.gp;
            ViewModel.Navigation.itemViewed(EduTypes.SearchResult.NewGPanel(gp.ToGPanelRecord));
            // The GraphPanelV itself is added to cd for its lifetime, though the panel below is
            // given only its ContentLayout.
            Views.GraphPanel.GraphPanelV localGPV = new Views.GraphPanel.GraphPanelV(gp, graphPanelPage.authorized, false, false, true, null, null);
            // The padding is 8 multiplied by DevicePlatform.scaleFactor. The stack layout, not GraphPanelV
            // itself, is what gets placed in the panel.
            localGPV.ContentLayout.Padding = new Thickness(8.0 * DevicePlatform.scaleFactor);
            cd.Add(localGPV);
            return WrapInNavPanel(np, localGPV.ContentLayout, gp.Title, true);
          }

          case NavPage.Search searchPage:
          {
            Views.ContentSearch.ContentSearchV vc = new Views.ContentSearch.ContentSearchV(searchPage.initSearchFor, sc);
            cd.Add(vc);
            // Search, like Folder, is a fixed panel with refresh off and no action bar.
            return ViewType.NewFixedPanel(vc, "Search", false);
          }

          case NavPage.Folder folderPage:
          {
            EduTypes.FolderRecord folder = folderPage.f;
            Views.FolderV.FolderV folderV = new Views.FolderV.FolderV(folder, folderPage.path, sc);
            cd.Add(folderV);
            return ViewType.NewFixedPanel(folderV.ContentStack, folder.Name, false);
          }

          case NavPage.TestCreator testCreatorPage:
          {
            int userId = testCreatorPage.userId;
            short instId = testCreatorPage.instId;
            FSharpOption<Questions.Test> testOpt = testCreatorPage.tOpt;
            // With an existing test the creator edits it; with None it starts a new question set
            // for the same user and institution.
            ViewModel.TestCreator.TestCreatorVM vm = testOpt != null
              ? new ViewModel.TestCreator.TestCreatorVM(testOpt.Value, userId, instId, sc)
              : ViewModel.TestCreator.TestCreatorVM.NewQuestionSet(userId, instId, sc);
            Views.TestCreator.TestCreator testCreator = new Views.TestCreator.TestCreator(vm, sc, displayAlert);
            cd.Add(testCreator);
            return ViewType.NewScrollingPanel(testCreator.ContentHost, "Create Question Set", false);
          }

          case NavPage.Classes classesPage:
          {
            Views.Classes.ClassesV classesV = new Views.Classes.ClassesV(classesPage.inst, sc, displayAlert);
            cd.Add(classesV);
            return ViewType.NewScrollingPanel(classesV.StackContainer, "Classes", true);
          }

          case NavPage.Assignments assignmentsPage:
          {
            Views.Assignments.InstAssignmentsV iaV = new Views.Assignments.InstAssignmentsV(assignmentsPage.cis, sc, displayAlert);
            cd.Add(iaV);
            return ViewType.NewScrollingPanel(iaV, "Assignments", true);
          }

          case NavPage.Results resultsPage:
          {
            ViewModel.Results.ResultsViewType mkResultsViewType = ViewModel.Results.ResultsViewType.NewTestAssignment(resultsPage.ta, resultsPage.t);
            Views.AssignmentResults.ResultsV resultsV = new Views.AssignmentResults.ResultsV(mkResultsViewType, sc, fileLSOpt);
            cd.Add(resultsV);
            // Results is the only fixed panel with refresh on, and it shares fileLSOpt with Admin
            // and the timed report.
            return ViewType.NewFixedPanel(resultsV, "Markbook", true);
          }

          case NavPage.AdminPage adminPage:
          {
            Views.Admin.AdminV adminV = new Views.Admin.AdminV(adminPage.inst, sc, displayAlert, fileLSOpt);
            cd.Add(adminV);
            return ViewType.NewScrollingPanel(adminV, "Admin", true);
          }

          case NavPage.Document documentPage:
          {
            Document.Document document = documentPage.d;
            ViewModel.Navigation.itemViewed(EduTypes.SearchResult.NewDocument(document.ToDocumentRecord()));
            Views.DocumentV.DocumentV documentV = new Views.DocumentV.DocumentV(document, sc, displayAlert);
            cd.Add(documentV);
            return WrapInNavPanel(np, documentV, document.Title, true);
          }

          case NavPage.Members membersPage:
          {
            Views.Members.MembersV membersV = new Views.Members.MembersV(displayAlert, sc, membersPage.inst);
            cd.Add(membersV);
            return ViewType.NewScrollingPanel(membersV, "Members", true);
          }

          case NavPage.Member memberPage:
          {
            Views.Members.MemberActivityV memberActivityV = new Views.Members.MemberActivityV(memberPage.userId, sc);
            cd.Add(memberActivityV);
            return ViewType.NewScrollingPanel(memberActivityV, "Member", true);
          }

          case NavPage.MemberActivityReport reportPage:
          {
            Views.Members.MemberTimedActivityReportV reportV = new Views.Members.MemberTimedActivityReportV(reportPage.userId, reportPage.tar, sc, fileLSOpt);
            cd.Add(reportV);
            return ViewType.NewScrollingPanel(reportV, "Member Timed Activity", true);
          }

          case NavPage.PermissionDenied deniedPage:
            // PermissionDenied and NotFound create no views, so nothing is added to cd for them.
            return ViewType.NewPermissionDenied(deniedPage.reason, deniedPage.inst);

          case NavPage.NotFound notFoundPage:
            return ViewType.NewNotFound(notFoundPage.viewType, notFoundPage.id, notFoundPage.inst);

          default:
            // Account, Home and Login are matched through Is properties rather than type patterns.
            // Home and Login get empty titles, and Login alone turns refresh off. Any other page
            // becomes Blank.
            if (np.IsAccount)
            {
              Views.Account.AccountV a = new Views.Account.AccountV(sc, displayAlert);
              cd.Add(a);
              return ViewType.NewScrollingPanel(a.ContentHost, "Account", true);
            }
            if (np.IsHome)
            {
              Views.Home.HomeView homeView = new Views.Home.HomeView(sc);
              cd.Add(homeView);
              return ViewType.NewScrollingPanel(homeView, "", true);
            }
            if (np.IsLogin)
            {
              Views.Login.LoginV loginV = new Views.Login.LoginV(sc);
              cd.Add(loginV);
              return ViewType.NewScrollingPanel(loginV, "", false);
            }
            return ViewType.Blank;
        }
      }

      /// <summary>
      /// Fixed panels are shown as they are and scrolling panels inside a new ScrollView. Action
      /// panels become a PageWithActionPanel that also gets sc and displayAlert. The refresh flag
      /// is not read here. Blank and any other case get an empty ContentView.
      /// </summary>
      private View CreateView(ViewType viewType)
      {
        switch (viewType)
        {
          case ViewType.FixedPanel fixedPanel:
            return fixedPanel.item1;

          case ViewType.ScrollingPanel scrollingPanel:
          {
            ScrollView scrollView = new ScrollView();
            scrollView.Content = scrollingPanel.item1;
            return scrollView;
          }

          case ViewType.ActionPanel actionPanel:
            return new PageWithActionPanel(actionPanel.item1, actionPanel._title, actionPanel._actions, sc, displayAlert);

          case ViewType.NotFound notFound:
            // Logs the missing view type and id; the user sees a generic message with a try-again
            // option built from the instant.
            Log.Error(string.Format("Content {0} not found. Details: {1}", notFound._viewType, notFound._id));
            return ViewType.MessageAndTryAgain("Content not found: please check that app is updated.", notFound._inst);

          case ViewType.PermissionDenied permissionDenied:
            // The denial reason is shown to the user as the message.
            return ViewType.MessageAndTryAgain(permissionDenied._reason, permissionDenied._inst);

          default:
            return new ContentView();
        }
      }
    }
  }
}
