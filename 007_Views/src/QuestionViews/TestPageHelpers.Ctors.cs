// Constructors of the closure classes of TestPageHelpers.cs: each stores the values its caller passes, in field order.
using System;
using Microsoft.FSharp.Core;
using Views;
using ViewModel;
using static Views.XamarinHelpers;
namespace QuestionViews
{
  static partial class TestPageHelpers {
    partial class NavClickClosure {
      /// <summary>
      /// Keeps the summary page and the item number to navigate to.
      /// </summary>
      internal NavClickClosure(Views.Test.SummaryPage @this, int itemNo) {
        this.@this = @this;
        this.itemNo = itemNo;
      }
    }
    partial class NavClickIndexClosure {
      /// <summary>
      /// Has the same shape as NavClickClosure, but its int is named index. The two are separate
      /// classes, so the class a caller builds decides which field is read.
      /// </summary>
      internal NavClickIndexClosure(Views.Test.SummaryPage @this, int index) {
        this.@this = @this;
        this.index = index;
      }
    }
    partial class SummaryRowBuilder {
      /// <summary>
      /// Captures the grid and two Instant values. Note that the parameter order is until before
      /// from, and the assignments keep that order.
      /// </summary>
      internal SummaryRowBuilder(Views.Test.SummaryPage @this, Xamarin.Forms.Grid tableInfo, FSUtils.Instant until, FSUtils.Instant @from) {
        this.@this = @this;
        this.tableInfo = tableInfo;
        this.until = until;
        this.@from = @from;
      }
    }
    partial class ConfirmStartHandler {
      /// <summary>
      /// Keeps the page and the navigation item number. ExamStartPrompt below stores the same pair
      /// plus the exam settings.
      /// </summary>
      internal ConfirmStartHandler(Views.Test.SummaryPage @this, int clickNavItem) {
        this.@this = @this;
        this.clickNavItem = clickNavItem;
      }
    }
    partial class ExamStartPrompt {
      internal ExamStartPrompt(Views.Test.SummaryPage @this, int clickNavItem, Questions.ExamSettings es) {
        this.@this = @this;
        this.clickNavItem = clickNavItem;
        this.es = es;
      }
    }
    partial class PrevNextAsyncClickFunc {
      /// <summary>
      /// The only captured value is the button itself.
      /// </summary>
      internal PrevNextAsyncClickFunc(Views.Test.PrevNextButton @this) {
        this.@this = @this;
      }
    }
    partial class ClickWithDelay {
      /// <summary>
      /// Like PrevNextAsyncClickFunc, this captures nothing but the button.
      /// </summary>
      internal ClickWithDelay(Views.Test.PrevNextButton @this) {
        this.@this = @this;
      }
    }
    partial class TestItemUpdater {
      /// <summary>
      /// Captures the test view, its view model, the alert function and three views: the assignment
      /// info bar, the title host and the item host.
      /// </summary>
      internal TestItemUpdater(Views.Test.TestControlV @this, ViewModel.Test.TestVM vm, Views.XamarinHelpers.DisplayAlert displayAlert, Xamarin.Forms.View assignmentInfoBar, Xamarin.Forms.ContentView titleCV, Xamarin.Forms.ContentView itemV) {
        this.@this = @this;
        this.vm = vm;
        this.displayAlert = displayAlert;
        this.assignmentInfoBar = assignmentInfoBar;
        this.titleCV = titleCV;
        this.itemV = itemV;
      }
    }
  }
}
