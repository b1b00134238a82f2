/*
 * Defines ViewType, the set of things the main window can show: three panel cases that carry a
 * view and title, two error cases that carry an Instant, and a single shared Blank value. Two
 * IMainView implementations receive a (ViewType, View) pair and use ViewType.Refreshes to decide
 * whether pull-to-refresh is on. RefreshingView toggles its own RefreshView and scroll
 * orientation. NonRefreshingView instead publishes the flag to
 * ViewModel.Navigation.refreshEnabled. MainWindowV holds the current main view, a mutable ViewType
 * and a disposable that it releases.
 */
namespace Views.MainWindow
{
    using FSUtils;
    using Gjallarhorn;
    using Microsoft.FSharp.Collections;
    using Microsoft.FSharp.Core;
    using System;
    using System.Collections;
    using System.Diagnostics;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    using Views.BasicViewsAndStyling;
    using Views.ContentV;
    using Xamarin.Forms;

    #region Disable warnings
    #pragma warning disable 1182          // Unused value in with expression
    #pragma warning disable 168           // Unused variable warning
    #endregion

    [Serializable, CompilationMapping(SourceConstructFlags.SumType), DebuggerDisplay("{__DebugDisplay(),nq}"), 
     RequireQualifiedAccess, StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    public partial class ViewType: IEquatable<ViewType>, IStructuralEquatable
    {
      /// <summary>
      /// Case number from 0 to 5, set by each subclass constructor; Refreshes and both Equals
      /// overloads switch or compare on it.
      /// </summary>
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal readonly int _tag;
      
      [DebuggerNonUserCode]
      internal ViewType(int _tag)
      {
        this._tag = _tag;
      }

      /// <summary>
      /// Blank has no fields, so every read of Blank returns this one shared instance with tag 5.
      /// </summary>
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal static readonly ViewType _unique_Blank = new ViewType(5);

      /// <summary>
      /// Each New factory builds the subclass whose constructor passes the matching tag; for
      /// example, NewFixedPanel gives tag 0 and NewPermissionDenied gives tag 4.
      /// </summary>
      [CompilationMapping(SourceConstructFlags.UnionCase, 0)]
      public static ViewType NewFixedPanel(View item1, string _title, bool _allowRefresh)
      {
        ViewType fixedPanel = new ViewType.FixedPanel(item1, _title, _allowRefresh);
        return fixedPanel;
      }

      [CompilationMapping(SourceConstructFlags.UnionCase, 1)]
      public static ViewType NewScrollingPanel(View item1, string _title, bool _allowRefresh)
      {
        ViewType scrollingPanel = new ViewType.ScrollingPanel(item1, _title, _allowRefresh);
        return scrollingPanel;
      }

      /// <summary>
      /// Unlike the other two panels, this case carries a list of actions instead of a refresh
      /// flag, and Refreshes is always false for it.
      /// </summary>
      [CompilationMapping(SourceConstructFlags.UnionCase, 2)]
      public static ViewType NewActionPanel(View item1, string _title, FSharpList<ContentAction> _actions)
      {
        ViewType actionPanel = new ViewType.ActionPanel(item1, _title, _actions);
        return actionPanel;
      }

      [CompilationMapping(SourceConstructFlags.UnionCase, 3)]
      public static ViewType NewNotFound(string _viewType, string _id, Instant _inst)
      {
        ViewType notFound = new ViewType.NotFound(_viewType, _id, _inst);
        return notFound;
      }

      [CompilationMapping(SourceConstructFlags.UnionCase, 4)]
      public static ViewType NewPermissionDenied(string _reason, Instant _inst)
      {
        ViewType permissionDenied = new ViewType.PermissionDenied(_reason, _inst);
        return permissionDenied;
      }

      [DebuggerBrowsable(DebuggerBrowsableState.Never), DebuggerNonUserCode]
      public static ViewType Blank
      {
        [CompilationMapping(SourceConstructFlags.UnionCase, 5)]
        get
        {
          return ViewType._unique_Blank;
        }
      }

      [DebuggerBrowsable(DebuggerBrowsableState.Never), DebuggerNonUserCode]
      public int Tag
      {
        [DebuggerNonUserCode]
        get
        {
          return this._tag;
        }
      }

      public override string ToString()
      {
        // The case name together with its fields.
        return FSUtils.ToStr.anyToString(this);
      }

      /// <summary>
      /// Hashing is delegated to ViewFactory.ViewTypeHash with the given comparer; the null branch
      /// returns 0.
      /// </summary>
      public int GetHashCode(IEqualityComparer comp)
      {
        if (this != null)
        {
          return QuestionViews.ViewFactory.ViewTypeHash(comp, this, null);
        }
        return 0;
      }

      /// <summary>
      /// Uses the generic equality comparer, so the hash stays consistent with the Equals overloads
      /// that delegate to ViewFactory.
      /// </summary>
      public sealed override int GetHashCode()
      {
        return this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);
      }

      /// <summary>
      /// Tags are compared first, so values of different cases are unequal without reaching the
      /// field comparison; if this is null, only a null obj counts as equal.
      /// </summary>
      public bool Equals(object obj, IEqualityComparer comp)
      {
        if (this != null)
        {
          ViewType that = obj as ViewType;
          if (that != null)
          {
            int num = this._tag;
            return num == that._tag && QuestionViews.ViewFactory.ViewTypeEqualsWithComparer(this, that, comp, null);
          }
          return false;
        }
        return object.ReferenceEquals(obj, null);
      }

      /// <summary>
      /// Builds a vertical stack, centered both ways, holding the message text, the instant as a
      /// local time string and a "Try again" button, in that order from top to bottom.
      /// </summary>
      public static View MessageAndTryAgain(string text, Instant inst)
      {
        BasicViewsAndStyling.Labels.StandardSized tmp;
        BasicViewsAndStyling.Labels.StandardSized tmp1 = new BasicViewsAndStyling.Labels.StandardSized();
        tmp1.Text = text;
        View horizontalOptions = tmp1;
        horizontalOptions.HorizontalOptions = LayoutOptions.Center;
        tmp = tmp1;
        BasicViewsAndStyling.Labels.StandardSized whenUpdated = tmp;
        BasicViewsAndStyling.Labels.StandardSized tmp2;
        BasicViewsAndStyling.Labels.StandardSized tmp3 = new BasicViewsAndStyling.Labels.StandardSized();
        tmp3.Text = inst.LocalTimeString(FSharpOption<bool>.Some(true));
        View horizontalOptions1 = tmp3;
        horizontalOptions1.HorizontalOptions = LayoutOptions.Center;
        tmp2 = tmp3;
        BasicViewsAndStyling.Labels.StandardSized whenUpdated1 = tmp2;
        SizedButton.White tmp4;
        SizedButton.White tmp5 = new SizedButton.White();
        tmp5.Text = "Try again";
        tmp4 = tmp5;
        // The click handler is built with the same button it is attached to, so it holds a
        // reference to that button.
        XamarinHelpers.AddButtonClick(tmp4, new QuestionViews.ViewFactory.DisableButtonAndRefresh(tmp4));
        SizedButton.White tryAgainButton = tmp4;
        StackLayout stackLayout = new StackLayout();
        XamarinHelpers.AddChildren(stackLayout, FSharpList<View>.Cons(whenUpdated, FSharpList<View>.Cons(whenUpdated1, FSharpList<View>.Cons(tryAgainButton, FSharpList<View>.Empty))));
        stackLayout.VerticalOptions = LayoutOptions.Center;
        stackLayout.HorizontalOptions = LayoutOptions.Center;
        return stackLayout;
      }

      /// <summary>
      /// FixedPanel and ScrollingPanel return their stored flag; for example, a FixedPanel built
      /// with false returns false. ActionPanel (tag 2) and Blank (tag 5) always return false.
      /// NotFound and PermissionDenied always return true.
      /// </summary>
      public bool Refreshes
      {
        get
        {
          switch (this.Tag)
          {
            case 0:
            {
              ViewType.FixedPanel fixedPanel = (ViewType.FixedPanel)this;
              bool _allowRefresh = fixedPanel._allowRefresh;
              return _allowRefresh;
            }
            case 1:
            {
              ViewType.ScrollingPanel scrollingPanel = (ViewType.ScrollingPanel)this;
              bool _allowRefresh1 = scrollingPanel._allowRefresh;
              return _allowRefresh1;
            }
            case 2:
            case 5:
            {
              return false;
            }
            // The only other tags the constructors produce are 3 (NotFound) and 4
            // (PermissionDenied), so both error cases always allow refresh.
            default:
            {
              return true;
            }
          }
        }
      }
      
      /// <summary>
      /// Same check as the comparer overload, but fields are compared through
      /// ViewFactory.ViewTypeEquals without a comparer.
      /// </summary>
      public bool Equals(ViewType obj)
      {
        if (this != null)
        {
          if (obj != null)
          {
            int num = this._tag;
            return num == obj._tag && QuestionViews.ViewFactory.ViewTypeEquals(this, obj, null);
          }
          return false;
        }
        return object.ReferenceEquals(obj, null);
      }
      
      /// <summary>
      /// A null obj or any non-ViewType object gives false before the typed Equals runs.
      /// </summary>
      public sealed override bool Equals(object obj)
      {
        ViewType that = obj as ViewType;
        return that != null && this.Equals(that);
      }
      
      [Serializable, SpecialName, DebuggerDisplay("{__DebugDisplay(),nq}")]
      public class FixedPanel: ViewType
      {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly View item1;
        
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly string _title;
        
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly bool _allowRefresh;
        
        [DebuggerNonUserCode]
        internal FixedPanel(View item1, string _title, bool _allowRefresh) : base(0)
        {
          this.item1 = item1;
          this._title = _title;
          this._allowRefresh = _allowRefresh;
        }
      }
      
      [Serializable, SpecialName, DebuggerDisplay("{__DebugDisplay(),nq}")]
      public class ScrollingPanel: ViewType
      {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly View item1;
        
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly string _title;
        
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly bool _allowRefresh;
        
        [DebuggerNonUserCode]
        internal ScrollingPanel(View item1, string _title, bool _allowRefresh) : base(1)
        {
          this.item1 = item1;
          this._title = _title;
          this._allowRefresh = _allowRefresh;
        }
      }
      
      [Serializable, SpecialName, DebuggerDisplay("{__DebugDisplay(),nq}")]
      public class ActionPanel: ViewType
      {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly View item1;
        
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly string _title;
        
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly FSharpList<ContentAction> _actions;
        
        [DebuggerNonUserCode]
        internal ActionPanel(View item1, string _title, FSharpList<ContentAction> _actions) : base(2)
        {
          this.item1 = item1;
          this._title = _title;
          this._actions = _actions;
        }
      }
      
      /// <summary>
      /// Records which kind of view and which id were requested, plus the Instant that
      /// MessageAndTryAgain-style views can show.
      /// </summary>
      [Serializable, SpecialName, DebuggerDisplay("{__DebugDisplay(),nq}")]
      public class NotFound: ViewType
      {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly string _viewType;
        
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly string _id;
        
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly Instant _inst;
        
        [DebuggerNonUserCode]
        internal NotFound(string _viewType, string _id, Instant _inst) : base(3)
        {
          this._viewType = _viewType;
          this._id = _id;
          this._inst = _inst;
        }
      }
      
      [Serializable, SpecialName, DebuggerDisplay("{__DebugDisplay(),nq}")]
      public class PermissionDenied: ViewType
      {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly string _reason;
        
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly Instant _inst;
        
        [DebuggerNonUserCode]
        internal PermissionDenied(string _reason, Instant _inst) : base(4)
        {
          this._reason = _reason;
          this._inst = _inst;
        }
      }
    }

    [Serializable, CompilationMapping(SourceConstructFlags.ObjectType)]
    public partial class RefreshingView:
      IMainView
    {
      
      /// <summary>
      /// Receives the displayed content, while the View property exposes refreshView instead.
      /// </summary>
      internal ScrollView scrollView;
      
      internal RefreshView refreshView;

      Tuple<ViewType, View> IMainView.Content
      {
        set
        {
          ViewType _arg = value.Item1;
          View height = value.Item2;
          // If the incoming view is a ScrollView, only its Content is placed here, so the content
          // sits directly in this.scrollView rather than in a second scroll view.
          this.scrollView.Content = (!(height is ScrollView) ? height : ((ScrollView)height).Content);
          // Any refresh indicator is cleared whenever new content is set.
          this.refreshView.IsRefreshing = false;
          ScrollView sV = this.scrollView;
          // Scrolling and the refresh control follow the same flag; for example, an ActionPanel
          // gets Neither orientation and a disabled refreshView.
          sV.Orientation = _arg.Refreshes ? ScrollOrientation.Vertical : ScrollOrientation.Neither;
          this.refreshView.IsEnabled = _arg.Refreshes;
        }
      }

      View Views.MainWindow.IMainView.View
      {
        get
        {
          return this.refreshView;
        }
      }
    }

    [Serializable, CompilationMapping(SourceConstructFlags.ObjectType)]
    public partial class NonRefreshingView:
      IMainView
    {
      
      /// <summary>
      /// Receives the content directly and is also what the View property returns.
      /// </summary>
      internal ContentView contentView;

      Tuple<ViewType, View> IMainView.Content
      {
        set
        {
          ViewType _arg = value.Item1;
          View center = value.Item2;
          ContentView content = this.contentView;
          content.Content = center;
          // This class has no refresh control of its own, so the flag is written to the shared
          // Navigation.refreshEnabled value instead.
          ViewModel.Navigation.refreshEnabled.Value = _arg.Refreshes;
        }
      }

      View Views.MainWindow.IMainView.View
      {
        get
        {
          return this.contentView;
        }
      }
    }

    [Serializable, CompilationMapping(SourceConstructFlags.ObjectType)]
    internal partial class MainWindowV:
      IDisposable
    {
      
      /// <summary>
      /// The current IMainView, either the refreshing or the non-refreshing variant.
      /// </summary>
      internal IMainView mainV;
      
      internal SimpleCD viewCD;
      
      /// <summary>
      /// Mutable holder for the ViewType currently being shown.
      /// </summary>
      internal IMutatable<ViewType> viewType;

      /// <summary>
      /// Only viewCD is disposed here; mainV and viewType are left as they are.
      /// </summary>
      void IDisposable.Dispose()
      {
        viewCD.Dispose();
      }
    }
}
