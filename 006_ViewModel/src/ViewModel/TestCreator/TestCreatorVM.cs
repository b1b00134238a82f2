/*
 * Holds the editable state of a question set in observable cells, tracks whether it has unsaved
 * edits, and turns its current contents into a test record for loading, saving or assigning.
 * getTestRecord converts the current search results into item references by code, and CurrentTest
 * builds on that record. Save, SaveAs and AssignQuestionSet only wrap their work in delayed
 * asynchronous computations, so nothing runs until the caller starts them.
 */
using System;
using System.Collections.Immutable;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Reflection;
using Gjallarhorn;
using ServerComm;
using EduTypes;
using Questions;
using FSUtils;

namespace ViewModel.TestCreator {
  [Serializable]
  [CompilationMapping(SourceConstructFlags.ObjectType)]
  public partial class TestCreatorVM {
    internal int userId;
    public ServerComm.ServerComm serverComm;
    internal short instId;
    internal Questions.Test init;
    public Questions.Test InitTest {get { return init;}}
    internal IMutatable<ImmutableArray<SearchResult>> questionResults;
    public IMutatable<ImmutableArray<SearchResult>> QuestionResults {get { return questionResults;}}

    internal IMutatable<bool> hasUnsavedEdits;
    /// <summary>
    /// Exposes the mutable flag as a read-only signal; ReportChange sets it to true.
    /// </summary>
    public ISignal<bool> HasUnsavedEdits {get { return hasUnsavedEdits;}}
    internal IMutatable<Guid> guid;
    internal IMutatable<int> createdByUser;
    internal IMutatable<string> title;
    internal ISignal<bool> isEmpty;
    public ISignal<bool> IsEmpty {get { return isEmpty;}}
    internal ISignal<bool> isSaveable;
    public void ReportChange () { hasUnsavedEdits.Value = true; }

    public ISignal<bool> IsAssignable {get { return isAssignable;}}

    internal ISignal<bool> isAssignable;
    public ISignal<bool> IsSaveable {get { return isSaveable;}}
    public static TestCreatorVM NewQuestionSet (int userId, short instId, ServerComm.ServerComm sc) {
      // A new set gets a fresh Guid, a placeholder title, no items and no tags, and records the
      // given user and institution as creator and institution.
      var t = new Questions.Test (Guid.NewGuid (), "New question set"
                       , ImmutableArray<TestItem>.Empty, ListModule.Empty<Tag>(), ""
                       , FSharpOption<int>.Some (userId), FSharpOption<short>.Some (instId)
      );
      return new TestCreatorVM (t, userId, instId, sc) { queryString = defQueryString };
    }
    public FSharpAsync<FSharpValueOption<Questions.Test>> CurrentTest () {
      // The guid, title and creator cells are read when this method is called, so edits made
      // afterwards are not reflected in the returned computation.
      var tr = getTestRecord (guid.Value, title.Value, createdByUser.Value);
      return ViewModel.Test.Test.FromTestRecord (tr, serverComm);
    }

    internal TestRecord getTestRecord (Guid guid, string title, int createdByUser) {
      var tisBuilder = ImmutableArray.CreateBuilder<TestItemByCode> ();
      var srs = questionResults.Value;
      // Items keep the order of the search results. Questions become Q references and random
      // question lists become RQL references, each by code, and any other result is logged and
      // left out of the record.
      foreach (var sr in srs) {
        switch (sr.Tag) {
          case SearchResult.Tags.Question: {
            var sr_ = ((SearchResult.Question)sr);
            var qr = sr_.Item;
            tisBuilder.Add (new TestItemByCode (TestItemType.Q, qr.Code));
            break;
          }
          case SearchResult.Tags.RandomQuestionList: {
            var sr_ = ((SearchResult.RandomQuestionList)sr);
            var rlr = sr_.Item;
            tisBuilder.Add (new TestItemByCode (TestItemType.RQL, rlr.Code));
            break;
          }
          default: {
            Log.Error ("invalid content");
            break;
          }
        }
      }
      var tis = tisBuilder.ToImmutable ();
      // Tags are taken from the initial test, not from any edited value.
      return new TestRecord (guid, title, tis, init.Tags
                            , FSharpOption<int>.Some (createdByUser), FSharpOption<short>.Some (instId)
      );
    }

    internal FSharpAsync<FSharpResult<string,string>> save(SaveOperation saveOp) {
      // Because of Delay, the save continuation runs only when the returned async is started.
      return ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<FSharpResult<string,string>> (new GraphRendering.TestCreatorContinuations.SaveTestAsync { vm = this, saveOp = saveOp });
    }
    public FSharpAsync<FSharpResult<string,string>> Save () => this.save(SaveOperation.SaveOrCreate);
    /// <summary>
    /// Unlike Save, which passes SaveOrCreate, this passes a newly generated Guid together with the
    /// given title.
    /// </summary>
    public FSharpAsync<FSharpResult<string,string>> SaveAs(string title) => this.save (SaveOperation.NewSaveAs (Guid.NewGuid(), title));

    public FSharpAsync<FSharpResult<Unit,string>> AssignQuestionSet (AssignmentSettings settings, int classId) {
      // As with save, the assignment continuation runs only when the returned async is started.
      return ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<FSharpResult<Unit,string>> (
        new GraphRendering.TestCreatorContinuations.AssignAfterSaveAsync (this, settings, classId)
      );
    }
  }
}
