/*
 * Builds the Xamarin.Forms views that make up search-result previews. Four lazy view sequences
 * each yield a heading label first and then views for their items: bullets, test items, figure
 * panels and document contents. A StepIndex field records how far each sequence has run, and Close
 * disposes the item enumerator if enumeration stops early. Small function objects map indexes to
 * labels, fetch test items, pick graph panels and read result titles. Two callbacks replace a
 * layout's children: one with a single preview chosen by content kind, the other with a title and
 * detailed view. Preview objects are added to the owner's cd or disposables collections as they
 * are built.
 */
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
  static partial class SearchPreviewBuilders
  {
    [Serializable]
    internal sealed partial class BulletViewSequence : GeneratedSequenceBase<Xamarin.Forms.View>
    {
      /// <summary>
      /// Owner view; each bullet's TexTitleV is added to its cd collection before the bullet is
      /// yielded.
      /// </summary>
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public Views.SearchPreview.BulletView @this;
      /// <summary>
      /// Heading text, yielded as the first view before any bullet.
      /// </summary>
      public string description;
      public IReadOnlyList<string> bullets;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public IEnumerator<string> @enum;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public int StepIndex;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public Xamarin.Forms.View current;
      /// <summary>
      /// Returns 1 when current holds a new view and 0 when the sequence is over. For bullets
      /// ["a","b"] successive calls yield the heading, "• a", "• b", and then 0.
      /// </summary>
      public override int
      GenerateNext(ref IEnumerable<Xamarin.Forms.View> next)
      {
        var advance = true;
        switch (StepIndex)
        {
          // First call after the heading: opens the enumerator, then falls through to MoveNext in
          // this same call.
          case 1:
            @enum = bullets.GetEnumerator();
            StepIndex = 2;
            break;
          // State 2 only remains if MoveNext threw; a later call then skips MoveNext and goes
          // straight to disposal and the end.
          case 2:
            advance = false;
            break;
          // A bullet was yielded last time, so fall through and move to the next one.
          case 3:
            break;
          // Finished: every further call returns 0 with no view.
          case 4:
            current = null;
            return 0;
          // Fresh state: yields the heading without opening the enumerator, so even an empty
          // bullet list produces one view.
          default:
            StepIndex = 1;
            var pat = new Views.BasicViewsAndStyling.Labels.Standard();
            pat.FontSize = 20 * DevicePlatform.scaleFactor;
            pat.Text = description;
            current = pat;
            return 1;
        }
        if (advance && @enum.MoveNext())
        {
          var b = @enum.Current;
          // The font size of 17 here is not scaled by DevicePlatform.scaleFactor, unlike the heading's 20
          // and the margins.
          var v = new Views.TexView.TexTitleV(17f, "• " + b, default(ViewModel.Typesetting.Style));
          // The TexTitleV is registered with the owner, but what gets yielded is its skv view.
          @this.cd.Add(v);
          var v2 = v.skv;
          // Indents each bullet 15 × scaleFactor on the left and spaces it 15 × scaleFactor from
          // the view above.
          v2.Margin = new Thickness(15 * DevicePlatform.scaleFactor, 15 * DevicePlatform.scaleFactor, 0, 0);
          StepIndex = 3;
          current = v.skv;
          return 1;
        }
        // Bullets exhausted: the enumerator is disposed and cleared, and StepIndex is left at 4 so
        // a later Close returns at once.
        StepIndex = 4;
        LanguagePrimitives.IntrinsicFunctions.Dispose<IEnumerator<string>>(@enum);
        @enum = null;
        StepIndex = 4;
        current = null;
        return 0;
      }

      /// <summary>
      /// Ends an enumeration early. StepIndex is set to 4 before Dispose runs, so the loop makes
      /// one pass even when Dispose throws. That exception is kept and rethrown once the state is
      /// final.
      /// </summary>
      public override void Close()
      {
        Exception error = null;
        while (StepIndex != 4)
        {
          try
          {
            // States 0 and 1 have no open enumerator, so there is nothing to dispose.
            if (StepIndex != 0 && StepIndex != 1)
            {
              StepIndex = 4;
              LanguagePrimitives.IntrinsicFunctions.Dispose<IEnumerator<string>>(@enum);
            }
            StepIndex = 4;
            current = null;
          }
          catch (Exception e)
          {
            error = e;
          }
        }
        if (error != null)
        {
          throw error;
        }
      }

      /// <summary>
      /// True only in states 2 and 3, the states in which the bullet enumerator can be open.
      /// </summary>
      public override bool CheckClose => StepIndex != 0 && StepIndex != 1 && StepIndex != 4;

      [DebuggerNonUserCode]
      public override Xamarin.Forms.View LastGenerated => current;

      /// <summary>
      /// Builds a new instance from the same owner, description and bullets, so a repeat
      /// enumeration starts again at the heading.
      /// </summary>
      [DebuggerNonUserCode]
      public override IEnumerator<Xamarin.Forms.View> GetFreshEnumerator() =>
        new BulletViewSequence(@this, description, bullets, null, 0, null);
    }

    [Serializable]
    internal sealed partial class TestItemsPreviewSequence : GeneratedSequenceBase<Xamarin.Forms.View>
    {
      /// <summary>
      /// Owner view; question previews are added to its disposables collection and numberLabel
      /// supplies item labels.
      /// </summary>
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public Views.SearchPreview.TestItemsPreview @this;
      /// <summary>
      /// Items to preview, in order; their positions become the displayed numbers.
      /// </summary>
      public ImmutableArray<Questions.TestItem> TestItems;
      public bool authorized;
      /// <summary>
      /// Zero-based position of the item being shown, taken from the indexed enumerator.
      /// </summary>
      public int ItemIndex;
      public Questions.TestItem CurrentItem;
      /// <summary>
      /// Set only for plain question items, between yielding their label and yielding their
      /// preview.
      /// </summary>
      public Questions.Question CurrentQuestion;
      /// <summary>
      /// Set only for random-list items, between yielding their label and yielding their preview.
      /// </summary>
      public Questions.RandomQuestionList CurrentRandomList;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public IEnumerator<Tuple<int, Questions.TestItem>> @enum;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public int StepIndex;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public Xamarin.Forms.View current;
      /// <summary>
      /// Each item takes two calls, a label and then a preview. Two items therefore give five
      /// views: the heading plus two per item.
      /// </summary>
      public override int
      GenerateNext(ref IEnumerable<Xamarin.Forms.View> next)
      {
        var advance = true;
        switch (StepIndex)
        {
          case 1:
            // Indexed pairs each item with its zero-based position, which is later used for the
            // "#n" labels.
            @enum = SeqModule.Indexed<Questions.TestItem>(TestItems).GetEnumerator();
            StepIndex = 2;
            break;
          case 2:
            advance = false;
            break;
          // Second view for a plain question: a preview built from the question stored in the
          // previous call.
          case 3:
            StepIndex = 4;
            var v6 = new Views.SearchPreview.QuestionPreview(Questions.QorSampledRQL.FromQuestion(CurrentQuestion), authorized);
            @this.disposables.Add(v6);
            current = v6;
            return 1;
          // Clears the per-item fields before falling through to MoveNext for the next item.
          case 4:
            CurrentQuestion = null;
            CurrentItem = null;
            ItemIndex = 0;
            break;
          case 5:
            // Random lists are sampled with no replacements; a null option means no sample could
            // be produced.
            var qOption = Questions.QorSampledRQL.TryGenerateSampledRQL(CurrentRandomList, ImmutableArray<Questions.Replacements>.Empty);
            if (qOption == null)
            {
              Log.Error("Unable to generate RQL preview for code: " + CurrentRandomList.Code.ToString(CultureInfo.InvariantCulture));
              // On failure a plain "Unable to preview" label takes the preview's place and is not
              // added to disposables.
              StepIndex = 7;
              var v3 = new Views.BasicViewsAndStyling.Labels.StandardSized();
              v3.Text = ("Unable to preview");
              current = v3;
              return 1;
            }
            var qo = qOption.Value;
            StepIndex = 6;
            var v4 = new Views.SearchPreview.QuestionPreview(qo, authorized);
            @this.disposables.Add(v4);
            current = v4;
            return 1;
          // Both random-list outcomes clear the same per-item fields before the next MoveNext.
          case 6:
          case 7:
            CurrentRandomList = null;
            CurrentItem = null;
            ItemIndex = 0;
            break;
          case 8:
            current = null;
            return 0;
          // Fresh state: yields a gray "Questions" heading before any item.
          default:
            StepIndex = 1;
            var pat = new Views.BasicViewsAndStyling.Labels.MediumLarge();
            pat.TextColor = Xamarin.Forms.Color.Gray;
            pat.Text = "Questions";
            current = pat;
            return 1;
        }
        if (advance && @enum.MoveNext())
        {
          var b = @enum.Current;
          ItemIndex = b.Item1;
          CurrentItem = b.Item2;
          // Random-list items get their own bold label; for index 2 it reads "#3 (Random)".
          if (CurrentItem is Questions.TestItem.RandomListItem _rql)
          {
            CurrentRandomList = _rql.Item;
            StepIndex = 5;
            var v = new Views.BasicViewsAndStyling.Labels.StandardSizedBold();
            v.Text = "#" + (ItemIndex + 1) + " (Random)";
            current = v;
            return 1;
          }
          // Any item that is not a random list is cast to QuestionItem; another case would throw
          // InvalidCastException here.
          CurrentQuestion = ((Questions.TestItem.QuestionItem)CurrentItem).Item;
          StepIndex = 3;
          current = @this.numberLabel(ItemIndex);
          return 1;
        }
        // Items exhausted: dispose and clear the enumerator and park in the final state 8.
        StepIndex = 8;
        LanguagePrimitives.IntrinsicFunctions.Dispose<IEnumerator<Tuple<int, Questions.TestItem>>>(@enum);
        @enum = null;
        StepIndex = 8;
        current = null;
        return 0;
      }

      /// <summary>
      /// Same early-exit cleanup as the other sequences, with 8 as the final state. One pass always
      /// suffices because StepIndex is set before Dispose.
      /// </summary>
      public override void Close()
      {
        Exception error = null;
        while (StepIndex != 8)
        {
          try
          {
            if (StepIndex != 0 && StepIndex != 1)
            {
              StepIndex = 8;
              LanguagePrimitives.IntrinsicFunctions.Dispose<IEnumerator<Tuple<int, Questions.TestItem>>>(@enum);
            }
            StepIndex = 8;
            current = null;
          }
          catch (Exception e)
          {
            error = e;
          }
        }
        if (error != null)
        {
          throw error;
        }
      }

      /// <summary>
      /// True only while the indexed item enumerator can be open, meaning states 2 to 7.
      /// </summary>
      public override bool CheckClose => StepIndex != 0 && StepIndex != 1 && StepIndex != 8;

      [DebuggerNonUserCode]
      public override Xamarin.Forms.View LastGenerated => current;

      /// <summary>
      /// A new instance over the same owner, items and authorized flag, so each enumeration starts
      /// from the heading.
      /// </summary>
      [DebuggerNonUserCode]
      public override IEnumerator<Xamarin.Forms.View> GetFreshEnumerator() =>
        new TestItemsPreviewSequence(@this, TestItems, authorized, 0, null, null, null, null, 0, null);
    }

    [Serializable]
    internal sealed partial class FiguresPreviewSequence : GeneratedSequenceBase<Xamarin.Forms.View>
    {
      /// <summary>
      /// Owner view; graph panels are added to its disposables collection and numberLabel supplies
      /// their labels.
      /// </summary>
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public Views.SearchPreview.FiguresPreview @this;
      /// <summary>
      /// Panels to preview in order; each yields a number label followed by its panel view.
      /// </summary>
      public ImmutableArray<GraphTypes.GPanel> Panels;
      public bool authorized;
      /// <summary>
      /// Panel whose label was just yielded; its view is built on the next call and the field is
      /// then cleared.
      /// </summary>
      public GraphTypes.GPanel CurrentPanel;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public IEnumerator<Tuple<int, GraphTypes.GPanel>> @enum;
      /// <summary>
      /// States: 0 fresh, 1 heading yielded, 2 enumerator open, 3 number label yielded, 4 panel
      /// yielded, 5 finished.
      /// </summary>
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public int StepIndex;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public Xamarin.Forms.View current;
      /// <summary>
      /// With two panels, calls yield the heading, label 0, panel 0, label 1 and panel 1, and then
      /// return 0.
      /// </summary>
      public override int
      GenerateNext(ref IEnumerable<Xamarin.Forms.View> next)
      {
        var advance = true;
        switch (StepIndex)
        {
          case 1:
            @enum = SeqModule.Indexed<GraphTypes.GPanel>(Panels).GetEnumerator();
            StepIndex = 2;
            break;
          case 2:
            advance = false;
            break;
          case 3:
            StepIndex = 4;
            // The GraphPanelV is created with authorized and fixed flag values. The panel object
            // goes to disposables, but what is yielded is its ContentLayout.
            var v = new Views.GraphPanel.GraphPanelV(CurrentPanel, authorized, false, true, true,
                                          null, null);
            @this.disposables.Add(v);
            current = v.ContentLayout;
            return 1;
          // Drops the reference to the finished panel before moving to the next one.
          case 4:
            CurrentPanel = null;
            break;
          case 5:
            current = null;
            return 0;
          // Fresh state: yields a gray "Figures" heading.
          default:
            StepIndex = 1;
            var pat = new Views.BasicViewsAndStyling.Labels.MediumLarge();
            pat.TextColor = Color.Gray;
            pat.Text = "Figures";
            current = pat;
            return 1;
        }
        if (advance && @enum.MoveNext())
        {
          var b = @enum.Current;
          var i = b.Item1;
          CurrentPanel = b.Item2;
          StepIndex = 3;
          current = @this.numberLabel(i);
          return 1;
        }
        // Panels exhausted: dispose and clear the enumerator and stop in state 5.
        StepIndex = 5;
        LanguagePrimitives.IntrinsicFunctions.Dispose<IEnumerator<Tuple<int, GraphTypes.GPanel>>>(@enum);
        @enum = null;
        StepIndex = 5;
        current = null;
        return 0;
      }

      /// <summary>
      /// Early-exit cleanup with 5 as the final state. Any Dispose exception is rethrown after the
      /// state is set.
      /// </summary>
      public override void Close()
      {
        Exception error = null;
        while (StepIndex != 5)
        {
          try
          {
            if (StepIndex != 0 && StepIndex != 1)
            {
              StepIndex = 5;
              LanguagePrimitives.IntrinsicFunctions.Dispose<IEnumerator<Tuple<int, GraphTypes.GPanel>>>(@enum);
            }
            StepIndex = 5;
            current = null;
          }
          catch (Exception e)
          {
            error = e;
          }
        }
        if (error != null)
        {
          throw error;
        }
      }

      /// <summary>
      /// True only in states 2 to 4, where the panel enumerator can be open.
      /// </summary>
      public override bool CheckClose => StepIndex != 0 && StepIndex != 1 && StepIndex != 5;

      [DebuggerNonUserCode]
      public override Xamarin.Forms.View LastGenerated => current;

      /// <summary>
      /// A new instance over the same owner, panels and authorized flag, with nothing carried over
      /// from this run.
      /// </summary>
      [DebuggerNonUserCode]
      public override IEnumerator<Xamarin.Forms.View> GetFreshEnumerator() =>
        new FiguresPreviewSequence(@this, Panels, authorized, null, null, 0, null);
    }

    /// <summary>
    /// Turns a zero-based index into one-based invariant text, so 0 becomes "1"; used to number
    /// section paths.
    /// </summary>
    [Serializable]
    internal sealed class IndexToLabel : FSharpFunc<int, string>
    {
      [DebuggerNonUserCode]
      internal IndexToLabel()
      {
      }

      public override string
      Invoke(int i) => (i + 1).ToString(CultureInfo.InvariantCulture);

      internal static readonly SearchPreviewBuilders.IndexToLabel
      Instance = new SearchPreviewBuilders.IndexToLabel();
    }

    [Serializable]
    internal sealed partial class DocumentContentsSequence : GeneratedSequenceBase<Xamarin.Forms.View>
    {
      /// <summary>
      /// Owner view; each section title's TexTitleV is added to its cd collection.
      /// </summary>
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public Views.SearchPreview.DocumentContentsV @this;
      /// <summary>
      /// Each entry pairs a section's index path, one zero-based index per nesting level, with the
      /// section.
      /// </summary>
      public FSharpList<Tuple<FSharpList<int>, Document.Section>> contents;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public IEnumerator<Tuple<FSharpList<int>, Document.Section>> @enum;
      /// <summary>
      /// States: 0 fresh, 1 heading yielded, 2 enumerator open, 3 a section yielded, 4 finished.
      /// </summary>
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public int StepIndex;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public Xamarin.Forms.View current;
      /// <summary>
      /// Yields a "Contents" heading, then one typeset title per section in list order, and then
      /// returns 0.
      /// </summary>
      public override int
      GenerateNext(ref IEnumerable<Xamarin.Forms.View> next)
      {
        var advance = true;
        switch (StepIndex)
        {
          case 1:
            @enum = ((IEnumerable<Tuple<FSharpList<int>, Document.Section>>)contents).GetEnumerator();
            StepIndex = 2;
            break;
          case 2:
            advance = false;
            break;
          case 3:
            break;
          case 4:
            current = null;
            return 0;
          // Fresh state: the heading uses the same 20 × scaleFactor size as the bullet heading.
          default:
            StepIndex = 1;
            var pat = new Views.BasicViewsAndStyling.Labels.Standard();
            pat.FontSize = 20 * DevicePlatform.scaleFactor;
            pat.Text = "Contents";
            current = pat;
            return 1;
        }
        if (advance && @enum.MoveNext())
        {
          var b = @enum.Current;
          var i = b.Item1;
          var s = b.Item2;
          // The path is shown one-based and joined with dots, so [0;1;2] becomes "1.2.3".
          string i2 = StringModule.Concat(".", ListModule.Map<int, string>(SearchPreviewBuilders.IndexToLabel.Instance, i));
          // Deeper sections get smaller and more indented: a path of length 3 gives font 17 - 1.5
          // = 15.5 and an extra indent of 20 * scaleFactor on top of the base 15 * scaleFactor.
          float fontSize = 17f - (0.5f * i.Length);
          // A top-level path of length 1 gives no extra indent, and its font size above is 16.5.
          double hSep = 10 * (i.Length - 1) * 1 * DevicePlatform.scaleFactor;
          var v = new Views.TexView.TexTitleV(fontSize, i2 + " " + s.Title, default(ViewModel.Typesetting.Style));
          // Registered with the owner before its skv view is yielded.
          @this.cd.Add(v);
          var v2 = v.skv;
          v2.Margin = new Thickness(15 * DevicePlatform.scaleFactor + hSep, 15 * DevicePlatform.scaleFactor, 0, 0);
          StepIndex = 3;
          current = v.skv;
          return 1;
        }
        // Sections exhausted: dispose and clear the enumerator and stop in state 4.
        StepIndex = 4;
        LanguagePrimitives.IntrinsicFunctions.Dispose<IEnumerator<Tuple<FSharpList<int>, Document.Section>>>(@enum);
        @enum = null;
        StepIndex = 4;
        current = null;
        return 0;
      }

      /// <summary>
      /// Early-exit cleanup with 4 as the final state, rethrowing any Dispose exception after the
      /// state is set.
      /// </summary>
      public override void Close()
      {
        Exception error = null;
        while (StepIndex != 4)
        {
          try
          {
            if (StepIndex != 0 && StepIndex != 1)
            {
              StepIndex = 4;
              LanguagePrimitives.IntrinsicFunctions.Dispose<IEnumerator<Tuple<FSharpList<int>, Document.Section>>>(@enum);
            }
            StepIndex = 4;
            current = null;
          }
          catch (Exception e)
          {
            error = e;
          }
        }
        if (error != null)
        {
          throw error;
        }
      }

      /// <summary>
      /// True only in states 2 and 3, where the section enumerator can be open.
      /// </summary>
      public override bool CheckClose => StepIndex != 0 && StepIndex != 1 && StepIndex != 4;

      [DebuggerNonUserCode]
      public override Xamarin.Forms.View LastGenerated => current;

      /// <summary>
      /// A new instance over the same owner and contents list.
      /// </summary>
      [DebuggerNonUserCode]
      public override IEnumerator<Xamarin.Forms.View> GetFreshEnumerator() =>
        new DocumentContentsSequence(@this, contents, null, 0, null);
    }

    /// <summary>
    /// Wraps the server's test-item lookup as a function from a code to an optional item.
    /// </summary>
    [Serializable]
    internal sealed class TestItemByCodeFetcher : FSharpFunc<EduTypes.TestItemByCode, FSharpValueOption<Questions.TestItem>>
    {
      public ServerComm.ServerComm Server;
      [DebuggerNonUserCode]
      internal TestItemByCodeFetcher(ServerComm.ServerComm sc) => this.Server = sc;

      public override FSharpValueOption<Questions.TestItem>
      Invoke(EduTypes.TestItemByCode x)
      {
        // RunSynchronously blocks the calling thread until the lookup's async workflow completes,
        // and returns its result directly.
        var wO = Server.tryGetTestItem(x);
        var oO = FSharpAsync.RunSynchronously(wO, null, null);
        return oO;
      }
    }

    /// <summary>
    /// Keeps the test item of a pair and drops the bool.
    /// </summary>
    [Serializable]
    internal sealed class FirstOfTestItemPair : FSharpFunc<Tuple<Questions.TestItem, bool>, Questions.TestItem>
    {
      [DebuggerNonUserCode]
      internal FirstOfTestItemPair()
      {
      }

      public override Questions.TestItem
      Invoke(Tuple<Questions.TestItem, bool> pair) => pair.Item1;

      internal static readonly SearchPreviewBuilders.FirstOfTestItemPair
      Instance = new SearchPreviewBuilders.FirstOfTestItemPair();
    }

    /// <summary>
    /// Returns ValueSome with the panel for graph-panel document elements and ValueNone for every
    /// other element, which fits a choose-style filter.
    /// </summary>
    [Serializable]
    internal sealed class GraphPanelSelector : FSharpFunc<Document.DocumentElement, FSharpValueOption<GraphTypes.GPanel>>
    {
      [DebuggerNonUserCode]
      internal GraphPanelSelector()
      {
      }

      public override FSharpValueOption<GraphTypes.GPanel>
      Invoke(Document.DocumentElement element)
      {
        if (element is Document.DocumentElement.GPanel _pro)
        {
          return FSharpValueOption<GraphTypes.GPanel>.NewValueSome(_pro.Item);
        }
        return FSharpValueOption<GraphTypes.GPanel>.ValueNone;
      }

      internal static readonly SearchPreviewBuilders.GraphPanelSelector
      Instance = new SearchPreviewBuilders.GraphPanelSelector();
    }

    /// <summary>
    /// True only for search results whose union tag equals 5.
    /// </summary>
    [Serializable]
    internal sealed class SearchResultKindTest : FSharpFunc<EduTypes.SearchResult, bool>
    {
      [DebuggerNonUserCode]
      internal SearchResultKindTest()
      {
      }

      public override bool
      Invoke(EduTypes.SearchResult result) => result.Tag == 5;

      internal static readonly SearchPreviewBuilders.SearchResultKindTest
      Instance = new SearchPreviewBuilders.SearchResultKindTest();
    }

    /// <summary>
    /// Reads a search result's title.
    /// </summary>
    [Serializable]
    internal sealed class SearchResultTitleSelector : FSharpFunc<EduTypes.SearchResult, string>
    {
      [DebuggerNonUserCode]
      internal SearchResultTitleSelector()
      {
      }

      public override string
      Invoke(EduTypes.SearchResult sf) => sf.Title;

      internal static readonly SearchPreviewBuilders.SearchResultTitleSelector
      Instance = new SearchPreviewBuilders.SearchResultTitleSelector();
    }

    /// <summary>
    /// Reads a search result's title in the same way as the class above.
    /// </summary>
    [Serializable]
    internal sealed class SearchResultTitleProjector : FSharpFunc<EduTypes.SearchResult, string>
    {
      [DebuggerNonUserCode]
      internal SearchResultTitleProjector()
      {
      }

      public override string
      Invoke(EduTypes.SearchResult sf) => sf.Title;

      internal static readonly SearchPreviewBuilders.SearchResultTitleProjector
      Instance = new SearchPreviewBuilders.SearchResultTitleProjector();
    }

    [Serializable]
    internal sealed partial class SearchResultPreviewUpdater : FSharpFunc<FSharpOption<EduTypes.ContentResult<EduTypes.PreviewableContent>>, Microsoft.FSharp.Core.Unit>
    {
      /// <summary>
      /// Owner view; every content preview built here is added to its cd collection.
      /// </summary>
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public Views.SearchPreview.SearchResultView @this;
      public EduTypes.SearchResult sr;
      public ServerComm.ServerComm sc;
      /// <summary>
      /// Layout whose children are replaced with the single chosen view on each call.
      /// </summary>
      public Xamarin.Forms.StackLayout sl;
      /// <summary>
      /// Runs with None while content is loading and with Some once a result arrives. The layout
      /// ends up holding exactly one view: loading text, an error label or a content preview.
      /// </summary>
      public override Microsoft.FSharp.Core.Unit
      Invoke(FSharpOption<EduTypes.ContentResult<EduTypes.PreviewableContent>> crOpt)
      {
        View v;
        // A null FSharpOption is None, so the else branch shows "Loading...".
        if (crOpt != null)
        {
          var cr = crOpt;
          if (cr.Value.IsUnknownContent)
          {
            Log.Error("Content not found: " + sr);
            v = new Label { Text = "Content not found" };
          }
          else
          {
            // Any result that is not unknown content is treated as FoundContent, which carries the
            // content and the authorized flag.
            var _fc = (EduTypes.ContentResult<EduTypes.PreviewableContent>.FoundContent)cr.Value;
            var c = _fc.Item1;
            var authorized = _fc.authorized;
            if (c is EduTypes.PreviewableContent.QuestionContent _q)
            {
              var q = _q.Item;
              var qp = new Views.SearchPreview.QuestionPreview(Questions.QorSampledRQL.FromQuestion(q), authorized);
              @this.cd.Add(qp);
              v = qp;
            }
            else if (c is EduTypes.PreviewableContent.RandomQuestionListContent _rql)
            {
              var rql = _rql.Item;
              // Same sampling as the test-item sequence: no replacements, and a null option means
              // the preview falls back to a plain label.
              var qOption = Questions.QorSampledRQL.TryGenerateSampledRQL(rql, ImmutableArray<Questions.Replacements>.Empty);
              if (qOption == null)
              {
                Log.Error("Unable to generate RQL preview for code: " + rql.Code.ToString(CultureInfo.InvariantCulture));
                v = new Views.BasicViewsAndStyling.Labels.StandardSized { Text = ("Unable to preview") };
              }
              else
              {
                var q = qOption;
                var qo = q.Value;
                var qp = new Views.SearchPreview.QuestionPreview(qo, authorized);
                @this.cd.Add(qp);
                v = qp;
              }
            }
            else if (c is EduTypes.PreviewableContent.GraphContent _g)
            {
              var gp = _g.Item;
              // This panel is built with different flag values from the figure sequence; its
              // ContentLayout is padded 8 × scaleFactor before being shown.
              var gpView = new Views.GraphPanel.GraphPanelV(gp, authorized, false, false, true,
                                         null, null);
              var previewGP = gpView;
              var v2 = previewGP.ContentLayout;
              v2.Padding = new Thickness(8 * DevicePlatform.scaleFactor);
              @this.cd.Add(previewGP);
              v = previewGP.ContentLayout;
            }
            else if (c is EduTypes.PreviewableContent.TestContent _t)
            {
              var t = _t.Item;
              var tp = new Views.SearchPreview.TestPreview(t, authorized);
              @this.cd.Add(tp);
              v = tp;
            }
            else if (c is EduTypes.PreviewableContent.DocumentContent _d)
            {
              var d = _d.Item;
              // Document previews also receive the server connection.
              var dp = new Views.SearchPreview.DocumentPreview(d, authorized, sc);
              @this.cd.Add(dp);
              v = dp;
            }
            else
            {
              // Content that matches none of the cases above is cast to FolderRecordContent.
              var d = ((EduTypes.PreviewableContent.FolderRecordContent)c).Item;
              var fp = new Views.SearchPreview.FolderPreview(d);
              @this.cd.Add(fp);
              v = fp;
            }
          }
        }
        else
        {
          v = new Views.BasicViewsAndStyling.Labels.StandardSized { Text = ("Loading...") };
        }
        // Sets the layout's children to a one-element list, so whatever was there before is
        // replaced.
        Views.XamarinHelpers.SetChildren(sl, FSharpList<View>.Cons(v, FSharpList<View>.Empty));
        // Returning null is how the F# unit value is represented.
        return null;
      }
    }

    [Serializable]
    internal sealed partial class SearchResultPreviewRefresher : FSharpFunc<FSharpOption<EduTypes.SearchResult>, Microsoft.FSharp.Core.Unit>
    {
      /// <summary>
      /// Owner view; its sl layout is cleared and refilled on every call.
      /// </summary>
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public Views.SearchPreview.SearchResultPreview @this;
      public ServerComm.ServerComm ServerClient;
      /// <summary>
      /// Label that always stays first in the layout, whether or not a result is selected.
      /// </summary>
      public Xamarin.Forms.Label previewL;
      /// <summary>
      /// Receives the new SimpleCD holding this call's views through Switch.
      /// </summary>
      public FSUtils.SerialDisposable serialDisp;
      /// <summary>
      /// With Some result the layout shows previewL, then a typeset title, then the result's
      /// detailed view; with None it shows previewL alone.
      /// </summary>
      public override Microsoft.FSharp.Core.Unit
      Invoke(FSharpOption<EduTypes.SearchResult> sro)
      {
        // Children are removed before the new views are built and set.
        @this.sl.Children.Clear();
        var pat = @this.sl;
        FSharpList<View> pat2;
        if (sro != null)
        {
          var sro2 = sro;
          var sr = sro2.Value;
          var cd = new FSUtils.SimpleCD(FSharpOption<string>.Some("D:\\a\\1\\s\\XFViews\\SearchPreview.fs"),
                                        FSharpOption<int>.Some(202));
          // The result view starts from the server connection, and its sv view is what gets shown
          // below the title.
          var srv = new Views.SearchPreview.SearchResultView(sr, ServerClient);
          cd.Add(srv);
          var detailedSV = srv.sv;
          // The title is typeset at 22 × scaleFactorF and fills the row horizontally, centered
          // vertically.
          var titleTV = new Views.TexView.TexView(sr.Title, false, FSharpOption<float>.Some(22f * DevicePlatform.scaleFactorF),
                                                  FSharpOption<bool>.Some(true));
          titleTV.skv.HorizontalOptions = LayoutOptions.FillAndExpand;
          titleTV.skv.VerticalOptions = LayoutOptions.Center;
          cd.Add(titleTV);
          // Switch is called only after both views have been added to cd.
          serialDisp.Switch(cd);
          pat2 = FSharpList<View>.Cons(previewL, FSharpList<View>.Cons(
          titleTV.skv, FSharpList<View>.Cons(detailedSV, FSharpList<View>.Empty)));
        }
        else
        {
          pat2 = FSharpList<View>.Cons(previewL, FSharpList<View>.Empty);
        }
        Views.XamarinHelpers.SetChildren(pat, pat2);
        return null;
      }
    }
  }
}
