using System;
using System.Collections.Immutable;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Reflection;
using Gjallarhorn;
using Document;
using Questions;
using EduTypes;
using FSUtils;
using Mathematics;

namespace ViewModel.Document {
  /// <summary>
  /// Holds one section's position and its counts of items that require completion.
  /// </summary>
  [Serializable]
  [CompilationMapping(SourceConstructFlags.ObjectType)]
  public partial class SectionVM {
    internal int sectionNumber;
    internal int sectionLevel;
    internal global::Document.Section section;
    internal int requiredTIsBefore;

    internal FSharpOption<string> prefix;

    internal bool initExpanded;

    internal ISignal<FSharpOption<int>> indexOfTestItemRequiringCompletion;
    internal int currentRequiredTIs;

    internal FSharpList<SectionVM> subsectionsVMs;
    internal int reqTIsInside;

    public void EncounteredTestItemRequiringCompletion() {
      currentRequiredTIs = currentRequiredTIs + 1;
    }

    /// <summary>
    /// The count is captured when this property is read, so later calls to
    /// EncounteredTestItemRequiringCompletion do not affect the returned function. The section is
    /// visible when no item is pending, or when the pending index is at or beyond the count: with
    /// a count of 3, index 3 is visible and index 2 (a required item before it) hides it.
    /// </summary>
    public FSharpFunc<Unit,ISignal<bool>> GetIsVisible {
      get {
        return new GraphRendering.Closures.RequiredCompletionSignal (this, this.currentRequiredTIs);
      }
    }

    public int RequiredTIsInside {
      get {
        return this.reqTIsInside;
      }
    }
    /// <summary>
    /// With 2 required items before the section and 3 inside it, this returns 5.
    /// </summary>
    public int RequiredTIsAtEnd {
      get {
        return requiredTIsBefore + reqTIsInside;
      }
    }
    public int SectionLevel {
      get {
        return this.sectionLevel;
      }
    }
    public global::Document.Section Section {
      get {
        return this.section;
      }
    }
    public FSharpList<SectionVM> SubsectionVMs {
      get {
        return this.subsectionsVMs;
      }
    }
    public bool InitExpanded {
      get {
        return this.initExpanded;
      }
    }
  }

  [Serializable]
  [CompilationMapping(SourceConstructFlags.ObjectType)]
  public partial class DocumentVM {

    internal ImmutableArray<Tuple<TestItem,bool>> fullTest;
    internal IMutatable<ImmutableArray<bool>> unfinishedStatuses;
    internal SectionVM sectionVm;
    public SectionVM SectionVM {get { return this.sectionVm; }}

    /// <summary>
    /// Recomputes from fullTest and pushes the new array to the signal's subscribers.
    /// </summary>
    public void UpdateDocQuestionStatuses () {
      this.unfinishedStatuses.Value = getUnfinishedStatuses ();
    }

    internal ISignal<string> endInstruction;
    public ISignal<string> EndInstruction {get { return this.endInstruction; }}

    /// <summary>
    /// Level 3 and deeper, and any negative level, fall to 20.
    /// </summary>
    public static double SectionLevelFontSize (int sectionLevel) {
      switch (sectionLevel) {
        case 0:
          return 30.0;
        case 1:
          return 24.0;
        case 2:
          return 22.0;
        default:
          return 20.0;
      }
    }

    /// <summary>
    /// Numbered markers repeat every three levels: digits, then toAlphabets, then Roman. For
    /// itemNum 2 at level 4, 4 % 3 is 1, so the marker is toAlphabets(3) followed by ")". A
    /// negative level gives a negative remainder and takes the Roman branch. An unknown list type
    /// throws.
    /// </summary>
    public static string ListIcon (global::Document.ListType lt, int listLevel, int itemNum) { //note that itemNum is 0 based
      switch (lt) {
        case global::Document.ListType.Bullets: {
          return "•";
        }
        case global::Document.ListType.Numbered: {
          switch (listLevel % 3) {
            case 0: {
              return $"{itemNum + 1}.";
            }
            case 1: {
              return $"{Numeric.toAlphabets (itemNum + 1)})";
            }
            default: {
              return $"{Numeric.toRoman (itemNum + 1)}.";
            }
          }
        }
        default: {
          throw new MatchFailureException ("D:\\a\\1\\s\\ViewModels\\DocumentVM.fs", 118, 14);
        }
      }
    }

    /// <summary>
    /// One flag per fullTest entry, in the same order: whether the item is unfinished by the
    /// stored attempts.
    /// </summary>
    internal ImmutableArray<bool> getUnfinishedStatuses () {
      var fltd = fullTest;
      var unfinished = ImmArray.map (GraphRendering.Closures.IsUnfinishedTestItem.Instance, fltd);
      return unfinished;
    }

    /// <summary>
    /// Only the entries that require completion are candidates, so the index found counts the
    /// required items before the first unfinished one; a section compares it with the required
    /// items it has met. Returns None when nothing required is unfinished.
    /// </summary>
    internal FSharpOption<int> getIndexOfTestItemRequiringCompletion (ImmutableArray<bool> unfinished) {
      var candidateTpls = ImmArray.map2<Tuple<TestItem,bool>, bool, Tuple<bool,bool>> (
        GraphRendering.Closures.SplitTestItemFlag.Instance, fullTest, unfinished);
      var candidates = ImmArray.chooseV<Tuple<bool,bool>, bool> (
        GraphRendering.Closures.ValueSomeIfRequired.Instance, candidateTpls
      );
      var idxMaybe = SeqModule.TryFindIndex (FuncConvert.FromFunc<bool,bool> (x => x), candidates);
      return idxMaybe;
    }
  }
}
