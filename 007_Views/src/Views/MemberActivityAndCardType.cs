/*
 * Builds the parts of a member activity table and a type for kinds of member card.
 * TimedActivityReportRow turns one TimedActivityReport into views for its date, title, progress
 * and score, plus an icon. MemberActivityV holds a scrolling striped grid whose header is set by
 * setActivityTitle, and it disposes its collected disposables. MemberCardType has two cases: a
 * single shared Standard instance, and WithSelection, which carries a signal of selected users and
 * a callback for check changes.
 */
using System;

using Xamarin.Forms;

using FSUtils;

using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;

using Gjallarhorn;

using static Views.BasicViewsAndStyling.Labels;

namespace Views {
  namespace Members {
    [Serializable]
    internal class TimedActivityReportRow { 
      internal Model.Activity.TimedActivityReport timedActivityReport;
      /// <summary>
      /// This view and the three below it are built anew on every read. Nothing is cached, so each
      /// read gives a separate view.
      /// </summary>
      internal View DateV => new StandardSized() {
        Text = timedActivityReport.Time.LocalTimeString(null)
      };
      internal View TitleV => new StandardSized() {
        Text = timedActivityReport.Name
      };
      internal View ProgressV => new StandardSized() {
        Text = timedActivityReport.ActivityProgress.PercentageStr
      };
      internal View ScoreV => new StandardSized() {
        Text = timedActivityReport.Score.PercentageStr
      };

      internal BasicViewsAndStyling.SizedButton.RoundedDark viewActivityB;

      /// <summary>
      /// The icon is always ViewModel.IconVM.testIcon, not one taken from the report. It is sized
      /// at 40 times the platform scale factor.
      /// </summary>
      internal Views.IconV.IconV IconV { 
        get {
          EduTypes.Icon i;
          i = ViewModel.IconVM.testIcon;
          return new Views.IconV.IconV(i, 40 * DevicePlatform.scaleFactor);
        }
      }

    }// class

    [Serializable]
    public partial class MemberActivityV : StackLayout, IDisposable {
      internal SimpleCD disposables;
      internal BasicViewsAndStyling.StripedGrid.ScrollingStripedGrid usersActivitySsg;

      void IDisposable.Dispose() { disposables.Dispose(); }

      internal void setActivityTitle() {
        // Sets six header columns: Date, Type, Title, Progress, Score, and a last column with an
        // empty title.
        usersActivitySsg.SetHeader(FSharpList<string>.Cons("Date", FSharpList<string>.Cons("Type", FSharpList<string>.Cons("Title", FSharpList<string>.Cons("Progress", FSharpList<string>.Cons("Score", FSharpList<string>.Cons(""
          , FSharpList<string>.Empty)))))));

      }

    }// class
  }// ns

  namespace Members {
    [Serializable]
    internal abstract class MemberCardType {
      [Serializable]
      internal class _Standard : MemberCardType { } // class
        
      /// <summary>
      /// Standard always returns this one instance, so any two Standard values are the same object.
      /// </summary>
      internal static readonly MemberCardType _unique_Standard = new _Standard();
      internal static MemberCardType Standard
        => _unique_Standard;

      [Serializable]
      internal class WithSelection : MemberCardType { // class
        internal readonly ISignal<FSharpSet<Model.UsersAndInstitutions.User>> _selectedMembers;
        internal readonly FSharpFunc<bool,Unit> _onChecked;

        internal WithSelection(ISignal<FSharpSet<Model.UsersAndInstitutions.User>> _selectedMembers, FSharpFunc<bool,Unit> _onChecked) {
          this._selectedMembers = _selectedMembers;
          this._onChecked = _onChecked;
        }
      } // class
        
      /// <summary>
      /// Each call builds a new WithSelection from the given signal and callback.
      /// </summary>
      internal static MemberCardType NewWithSelection(ISignal<FSharpSet<Model.UsersAndInstitutions.User>> _selectedMembers, FSharpFunc<bool,Unit> _onChecked)
        => new WithSelection( _selectedMembers, _onChecked );

      /// <summary>
      /// Prints the case together with its fields.
      /// </summary>
      public override string ToString () =>
        FSUtils.ToStr.anyToString(this);

    }// abstract class
  }// ns
}// root ns
