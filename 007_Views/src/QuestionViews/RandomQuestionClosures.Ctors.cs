// Constructors of the closure classes of RandomQuestionClosures.cs: each stores the values its caller passes, in field order.
namespace QuestionViews {
  using System;
  using System.Collections.Generic;
  using System.Collections.Immutable;
  using System.Diagnostics;
  using System.Runtime.InteropServices;
  using Microsoft.FSharp.Core;
  using Microsoft.FSharp.Collections;
  using Microsoft.FSharp.Core.CompilerServices;
  using Gjallarhorn;
  using FSUtils;
  using Questions;
  using Questions.Attempts;
  using Xamarin.Forms;
  using ViewModel.RandomQuestion;
  using Views.BasicViewsAndStyling;
  using Views.TexViews;
  using static Views.XamarinHelpers;
  static partial class RandomQuestionClosures {
    partial class ConditionLabelUpdater {
      /// <summary>
      /// Captures the condition label together with its completion condition, so updates can be
      /// computed without looking the condition up again.
      /// </summary>
      internal ConditionLabelUpdater(Views.RandomQuestion.RQLConditionL @this, CompletionCondition Completion) {
        this.@this = @this;
        this.Completion = Completion;
      }
    }
    partial class StatusIconMapper {
      /// <summary>
      /// GridLength is a struct, so iconGridL is a copy, and later changes to the caller's variable
      /// do not reach this mapper.
      /// </summary>
      internal StatusIconMapper(Views.RandomQuestion.RQLProgressV @this, GridLength iconGridL) {
        this.@this = @this;
        this.iconGridL = iconGridL;
      }
    }
    partial class ProgressRowUpdater {
      /// <summary>
      /// Takes the same GridLength copy as StatusIconMapper, plus a reference to the row grid that
      /// it updates.
      /// </summary>
      internal ProgressRowUpdater(Views.RandomQuestion.RQLProgressV @this, GridLength iconGridL, SingleRowGrid Grid) {
        this.@this = @this;
        this.iconGridL = iconGridL;
        this.Grid = Grid;
      }
    }
    partial class ToggleHandler {
      internal ToggleHandler(Views.RandomQuestion.SingleRQLQV @this) {
        this.@this = @this;
      }
    }
    partial class ProgressBoxUpdater {
      /// <summary>
      /// The content view is held by reference, so updates replace content inside that one
      /// container.
      /// </summary>
      internal ProgressBoxUpdater(Views.RandomQuestion.SingleRQLQV @this, ContentView progBoxCV) {
        this.@this = @this;
        this.progBoxCV = progBoxCV;
      }
    }
    partial class ToggleInvoker {
      internal ToggleInvoker(Views.RandomQuestion.SingleRQLQV @this) {
        this.@this = @this;
      }
    }
    partial class TodoContentUpdater {
      internal TodoContentUpdater(Views.RandomQuestion.RQLTodoV @this) {
        this.@this = @this;
      }
    }
    partial class SingleQuestionViewFactory {
      /// <summary>
      /// The displayAlert delegate is passed through to each view that the factory builds, so every
      /// one of them reports alerts the same way.
      /// </summary>
      internal SingleQuestionViewFactory(Views.RandomQuestion.RandomQuestionListV @this, DisplayAlert displayAlert) {
        this.@this = @this;
        this.displayAlert = displayAlert;
      }
    }
    partial class SingleQuestionAdder {
      /// <summary>
      /// Captures the same pair of values as SingleQuestionViewFactory, namely the list view and
      /// the alert delegate.
      /// </summary>
      internal SingleQuestionAdder(Views.RandomQuestion.RandomQuestionListV @this, DisplayAlert displayAlert) {
        this.@this = @this;
        this.displayAlert = displayAlert;
      }
    }
    partial class AttemptViewFactory {
      /// <summary>
      /// qNumInQuestionSet is an F# option, and None is stored as null, so code reading this field
      /// should expect null.
      /// </summary>
      internal AttemptViewFactory(Views.RandomQuestion.RandomQuestionAttemptsV @this, FSharpOption<int> qNumInQuestionSet) {
        this.@this = @this;
        this.qNumInQuestionSet = qNumInQuestionSet;
      }
    }
  }
}
