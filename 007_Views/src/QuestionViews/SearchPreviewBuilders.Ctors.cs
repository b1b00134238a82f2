// Constructors of the closure classes of SearchPreviewBuilders.cs: each stores the values its caller passes, in field order.
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Diagnostics;
using System.Globalization;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Core.CompilerServices;
using Xamarin.Forms;
namespace QuestionViews
{
  static partial class SearchPreviewBuilders {
    partial class BulletViewSequence {
      /// <summary>
      /// Besides the bullet preview, its description and its bullets, it stores an enumerator over
      /// strings, a step index and a current view. These three are the sequence's running state,
      /// and the caller supplies their starting values.
      /// </summary>
      internal BulletViewSequence(Views.SearchPreview.BulletView @this, string description, IReadOnlyList<string> bullets, IEnumerator<string> @enum, int StepIndex, Xamarin.Forms.View current) {
        this.@this = @this;
        this.description = description;
        this.bullets = bullets;
        this.@enum = @enum;
        this.StepIndex = StepIndex;
        this.current = current;
      }
    }
    partial class TestItemsPreviewSequence {
      /// <summary>
      /// Each enumerated tuple pairs an int with a TestItem, so a step has both an item and its
      /// position. The item index and the current item, question and random list are stored next to
      /// the items and the authorized flag.
      /// </summary>
      internal TestItemsPreviewSequence(Views.SearchPreview.TestItemsPreview @this, ImmutableArray<Questions.TestItem> TestItems, bool authorized, int ItemIndex, Questions.TestItem CurrentItem, Questions.Question CurrentQuestion, Questions.RandomQuestionList CurrentRandomList, IEnumerator<Tuple<int, Questions.TestItem>> @enum, int StepIndex, Xamarin.Forms.View current) {
        this.@this = @this;
        this.TestItems = TestItems;
        this.authorized = authorized;
        this.ItemIndex = ItemIndex;
        this.CurrentItem = CurrentItem;
        this.CurrentQuestion = CurrentQuestion;
        this.CurrentRandomList = CurrentRandomList;
        this.@enum = @enum;
        this.StepIndex = StepIndex;
        this.current = current;
      }
    }
    partial class FiguresPreviewSequence {
      /// <summary>
      /// This follows the test items sequence, but over figure panels. Each enumerated tuple pairs
      /// an int with a GPanel, and CurrentPanel holds a single panel beside the step index and the
      /// current view.
      /// </summary>
      internal FiguresPreviewSequence(Views.SearchPreview.FiguresPreview @this, ImmutableArray<GraphTypes.GPanel> Panels, bool authorized, GraphTypes.GPanel CurrentPanel, IEnumerator<Tuple<int, GraphTypes.GPanel>> @enum, int StepIndex, Xamarin.Forms.View current) {
        this.@this = @this;
        this.Panels = Panels;
        this.authorized = authorized;
        this.CurrentPanel = CurrentPanel;
        this.@enum = @enum;
        this.StepIndex = StepIndex;
        this.current = current;
      }
    }
    partial class DocumentContentsSequence {
      /// <summary>
      /// Each contents entry pairs an F# list of ints with a section. The enumerator runs over that
      /// same pair type, so it can come straight from the contents list, which is enumerable.
      /// </summary>
      internal DocumentContentsSequence(Views.SearchPreview.DocumentContentsV @this, FSharpList<Tuple<FSharpList<int>, Document.Section>> contents, IEnumerator<Tuple<FSharpList<int>, Document.Section>> @enum, int StepIndex, Xamarin.Forms.View current) {
        this.@this = @this;
        this.contents = contents;
        this.@enum = @enum;
        this.StepIndex = StepIndex;
        this.current = current;
      }
    }
    partial class SearchResultPreviewUpdater {
      /// <summary>
      /// Keeps the result view, the search result, the server connection and a stack layout, each
      /// as passed.
      /// </summary>
      internal SearchResultPreviewUpdater(Views.SearchPreview.SearchResultView @this, EduTypes.SearchResult sr, ServerComm.ServerComm sc, Xamarin.Forms.StackLayout sl) {
        this.@this = @this;
        this.sr = sr;
        this.sc = sc;
        this.sl = sl;
      }
    }
    partial class SearchResultPreviewRefresher {
      /// <summary>
      /// Takes the preview, the server client, the preview label and a SerialDisposable that the
      /// caller creates and passes in.
      /// </summary>
      internal SearchResultPreviewRefresher(Views.SearchPreview.SearchResultPreview @this, ServerComm.ServerComm ServerClient, Xamarin.Forms.Label previewL, FSUtils.SerialDisposable serialDisp) {
        this.@this = @this;
        this.ServerClient = ServerClient;
        this.previewL = previewL;
        this.serialDisp = serialDisp;
      }
    }
  }
}
