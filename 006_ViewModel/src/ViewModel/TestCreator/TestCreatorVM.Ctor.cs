using System;
using System.Collections.Immutable;
using Microsoft.FSharp.Core;
using Gjallarhorn;
using EduTypes;
using Questions;
using FSUtils;
using GraphRendering;

namespace ViewModel.TestCreator {
  public partial class TestCreatorVM {
    /// <summary>
    /// Edits the question set init: its items stand as search results that the creator adds to,
    /// removes and reorders. Saving needs unsaved edits, a non-empty set and the current user as
    /// its creator; assigning needs only a non-empty set (it saves first).
    /// </summary>
    public TestCreatorVM (Questions.Test init, int userId, short instId, ServerComm.ServerComm sc) {
      this.init = init;
      this.userId = userId;
      this.instId = instId;
      serverComm = sc;
      questionResults = Mutable.create (ImmArray.map (FuncConvert.FromFunc<TestItem, SearchResult> (toSearchResult), init.Items));
      hasUnsavedEdits = Mutable.create (false);
      guid = Mutable.create (init.Guid);
      createdByUser = Mutable.create (init.CreatedByUser == null ? userId : init.CreatedByUser.Value);
      title = Mutable.create (init.Title);
      queryString = init.CreatedByUser == null ? defQueryString : init.Guid.ToString ();
      isEmpty = SignalModule.map (TestCreatorContinuations.SearchResultsEmptyCheck.Instance, questionResults);
      var owned = new TestCreatorContinuations.OwnedEditableCheck { vm = this };
      var editsAndEmpty = SignalModule.map2 (FuncConvert.FromFunc<bool, bool, Tuple<bool, bool>> (Tuple.Create), hasUnsavedEdits, isEmpty);
      isSaveable = SignalModule.map2 (FuncConvert.FromFunc<Tuple<bool, bool>, int, bool> ((he, cbu) => owned.Invoke (he.Item1, he.Item2, cbu)), editsAndEmpty, createdByUser);
      isAssignable = SignalModule.map (TestCreatorContinuations.NegateBool.Instance, isEmpty);
    }

    /// <summary>A random question list item stands as its list record, a question as its record.</summary>
    static SearchResult toSearchResult (TestItem item) =>
      item is TestItem.RandomListItem rli
        ? SearchResult.NewRandomQuestionList (QorSampledRQL.RQLToRQLRecord (rli.Item))
        : SearchResult.NewQuestion (((TestItem.QuestionItem) item).Item.ToQuestionRecord);
  }
}
