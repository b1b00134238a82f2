using System;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Gjallarhorn;
using FSUtils;
using GraphRendering;

namespace ViewModel.Document {
  public partial class SectionVM {
    /// <summary>
    /// A section of a lesson, numbered by prefix ("2.1.") at its level. requiredTIsBefore counts
    /// the questions that must be answered before it; its own content comes before its
    /// subsections, each of which starts where the previous one ended.
    /// </summary>
    public SectionVM (global::Document.Section section, FSharpOption<string> prefix, int sectionLevel, int sectionNumber, bool initExpanded,
                      int requiredTIsBefore, ISignal<FSharpOption<int>> indexOfTestItemRequiringCompletion) {
      this.section = section;
      this.prefix = prefix;
      this.sectionLevel = sectionLevel;
      this.sectionNumber = sectionNumber;
      this.initExpanded = initExpanded;
      this.requiredTIsBefore = requiredTIsBefore;
      this.indexOfTestItemRequiringCompletion = indexOfTestItemRequiringCompletion;
      currentRequiredTIs = requiredTIsBefore;
      var qReqCBef = new FSharpRef<int> (requiredTIsBefore + global::Document.DocumentElement.QuestionsRequiringCompletion (section.Content));
      subsectionsVMs = ListModule.MapIndexed (new Closures.SectionViewModelFactory { @this = this, qReqCBef = qReqCBef }, section.Subsections);
      reqTIsInside = qReqCBef.contents - requiredTIsBefore;
    }

    public FSharpOption<string> Prefix => prefix;
  }

  public partial class DocumentVM {
    /// <summary>
    /// A lesson: its questions (fetched where they are not stored here) and which are still
    /// unfinished; sections after the first unfinished required question stay hidden.
    /// </summary>
    public DocumentVM (global::Document.Document document, ServerComm.ServerComm sc) {
      fullTest = document.TestItems.Invoke (FSharpOption<FSharpFunc<EduTypes.TestItemByCode, FSharpValueOption<Questions.TestItem>>>.Some (new Closures.TestItemLookup (sc)));
      unfinishedStatuses = Mutable.create (getUnfinishedStatuses ());
      var firstRequired = SignalModule.map (new Closures.FirstRequiringCompletionIndex { @this = this }, unfinishedStatuses);
      endInstruction = SignalModule.map (new Closures.CompletionMessage { @this = this }, unfinishedStatuses);
      sectionVm = new SectionVM (document.Section, document.HasNumberedSections ? FSharpOption<string>.Some ("") : null, 0, 0, true, 0, firstRequired);
    }
  }
}
