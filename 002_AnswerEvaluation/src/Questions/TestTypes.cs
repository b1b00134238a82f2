/*
 * Models a test as an ordered array of items, each either one question or a random question list,
 * and groups a learner's timestamped part attempts under those items. TestItem and
 * TestItemAttempts are two-case unions with tag-first structural equality and hashing, and
 * TestItem also supplies marks, a by-code form and difficulties. Test is identified only by its
 * guid and converts its items into records and search results. For a question, attempts are split
 * per question part; for a random list, they are filtered to that list, grouped by sampling
 * (Replacements) and built into one QorSampledRQLAttempts per group.
 * TestItemAttempts.FromQPAttempts picks between these two paths from the TestItem case.
 */
namespace Questions {
  using System;
  using System.Collections;
  using System.Collections.Generic;
  using System.Collections.Immutable;
  using System.Diagnostics;
  using System.Runtime.CompilerServices;
  using AnswerEvaluation;
  using FSUtils;
  using Microsoft.FSharp.Collections;
  using Microsoft.FSharp.Core;
  using static Microsoft.FSharp.Core.LanguagePrimitives;
  using Questions.Attempts;
  using static FSUtils.ImmArray;
  
  /// <summary>
  /// Two-case union: QuestionItem wraps a Question and RandomListItem wraps a RandomQuestionList;
  /// NewQ and NewRQL are the factories for each case.
  /// </summary>
  [Serializable]
  public abstract class TestItem : IEquatable<TestItem>, IStructuralEquatable {
    /// <summary>
    /// The constructor is internal, so code outside this assembly cannot add cases; several members
    /// cast every non-RandomListItem to QuestionItem, which relies on there being only these two
    /// cases.
    /// </summary>
    [DebuggerNonUserCode]
    internal TestItem() {}
    [CompilationMapping(SourceConstructFlags.UnionCase, 0)]
    public static TestItem NewQ(Question item) {
      return new TestItem.QuestionItem(item);
    }

    [CompilationMapping(SourceConstructFlags.UnionCase, 1)]
    public static TestItem NewRQL(RandomQuestionList item) {
      return new TestItem.RandomListItem(item);
    }

    public override String ToString() {
      return FSUtils.ToStr.anyToString(this);
    }

    /// <summary>
    /// The case tag is folded into the hash so the two cases spread apart: for QuestionItem num1 is
    /// 0, so the shift term is 0 and the hash is the constant plus the item hash; for
    /// RandomListItem num1 is 1, so (1 &lt;&lt; 6) + (1 &gt;&gt; 2) = 64 is added as well.
    /// </summary>
    public int GetHashCode(IEqualityComparer comp) {
      if (this != null) {
        int num1 = 0;
        if (this is TestItem.QuestionItem) {
          TestItem.QuestionItem q = (TestItem.QuestionItem) this;
          num1 = 0;
          num1 = -1640531527 + (HashCompare.GenericHashWithComparerIntrinsic<Question>(comp, q.item) + ((num1 << 6) + (num1 >> 2)));
        } else {
          TestItem.RandomListItem rql = (TestItem.RandomListItem) this;
          num1 = 1;
          num1 = -1640531527 + (HashCompare.GenericHashWithComparerIntrinsic<RandomQuestionList>(comp, rql.item) + ((num1 << 6) + (num1 >> 2)));
        }

        return num1;
      } else {
        return 0;
      }
    }

    /// <summary>
    /// Delegates to the comparer overload with F#'s generic equality comparer, so plain hashing
    /// follows the same structural rules as Equals.
    /// </summary>
    public sealed override int GetHashCode() {
      return this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);
    }

    /// <summary>
    /// Equality is checked tag first: a QuestionItem never equals a RandomListItem, and only
    /// same-case items compare their payloads through the supplied comparer.
    /// </summary>
    public bool Equals(Object obj, IEqualityComparer comp) {
      if (this != null) {
        TestItem tiOther = obj as TestItem;
        if (tiOther != null) {
          int tag1 = (this is TestItem.RandomListItem)?1:0;
          int tag2 = (tiOther is TestItem.RandomListItem)?1:0;
          if (tag1 == tag2) {
            if (this is TestItem.QuestionItem) {
              TestItem.QuestionItem q0 = (TestItem.QuestionItem) this;
              TestItem.QuestionItem q1 = (TestItem.QuestionItem) tiOther;
              return HashCompare.GenericEqualityWithComparerIntrinsic<Question>(comp, q0.item, q1.item);
            } else {
              TestItem.RandomListItem rql0 = (TestItem.RandomListItem) this;
              TestItem.RandomListItem rql1 = (TestItem.RandomListItem) tiOther;
              return HashCompare.GenericEqualityWithComparerIntrinsic<RandomQuestionList>(comp, rql0.item, rql1.item);
            }
          } else {
            return false;
          }
        } else {
          return false;
        }
      } else {
        return obj == null;
      }
    }

    /// <summary>
    /// A random list contributes its totalMarks, while a single question contributes the Marks of
    /// its QuestionData.
    /// </summary>
    public double Marks {
      get {
        if (this is TestItem.RandomListItem) {
          TestItem.RandomListItem _arg1 = (TestItem.RandomListItem) this;
          RandomQuestionList _arg2 = _arg1.item;
          return _arg2.totalMarks;
        } else {
          TestItem.QuestionItem _arg3 = (TestItem.QuestionItem) this;
          Question _arg4 = _arg3.item;
          QuestionData _arg5 = _arg4.qData;
          return _arg5.Marks;
        }
      }
    }

    /// <summary>
    /// F# None arrives as null here, so exactly one option must hold a value: Some question with
    /// None list gives NewQ, None with Some list gives NewRQL, and both None or both Some throw.
    /// </summary>
    public static TestItem FromOptions(FSharpOption<Question> qOpt, FSharpOption<RandomQuestionList> rqlOpt) {
      if (qOpt == null) {
        if (rqlOpt != null) {
          RandomQuestionList rql = rqlOpt.Value;
          return TestItem.NewRQL(rql);
        } else {
          throw new Exception("Invalid combination of qOpt and rqlOpt.");
        }
      } else {
        FSharpOption<Question> opt = qOpt;
        if (rqlOpt == null) {
          Question q = opt.Value;
          return TestItem.NewQ(q);
        } else {
          throw new Exception("Invalid combination of qOpt and rqlOpt.");
        }
      }
    }

    /// <summary>
    /// Reduces the item to a type tag (Q or RQL) plus the code of the wrapped question or list,
    /// dropping all other data.
    /// </summary>
    public EduTypes.TestItemByCode ToTestItemByCode {
      get {
        if (this is TestItem.RandomListItem) {
          TestItem.RandomListItem _arg1 = (TestItem.RandomListItem) this;
          RandomQuestionList _arg2 = _arg1.item;
          return new EduTypes.TestItemByCode(EduTypes.TestItemType.RQL, _arg2.code);
        } else {
          TestItem.QuestionItem _arg3 = (TestItem.QuestionItem) this;
          Question _arg4 = _arg3.item;
          return new EduTypes.TestItemByCode(EduTypes.TestItemType.Q, _arg4.code);
        }
      }
    }

    /// <summary>
    /// Difficulties are produced lazily by DifficultySequence over the items, started from null
    /// fields, zero and a default Difficulty, and then collected into an F# list.
    /// </summary>
    public static FSharpList<EduTypes.Difficulty> Difficulties(ImmutableArray<TestItem> tiList) {
      EduTypes.Difficulty z = default;
      return SeqModule.ToList<EduTypes.Difficulty>(new DifficultyAdapters.DifficultySequence(tiList, null, null, null, 0, z));
    }

    /// <summary>
    /// Same tag-first comparison as the comparer overload, but payloads are compared with F#'s
    /// equivalence-relation equality rather than a caller-supplied comparer.
    /// </summary>
    public bool Equals(TestItem obj) {
      if (this != null) {
        if (obj != null) {
          int tag1 = (this is TestItem.RandomListItem)?1:0;
          int tag2 = (obj is TestItem.RandomListItem)?1:0;
          if (tag1 == tag2) {
            if (this is TestItem.QuestionItem) {
              TestItem.QuestionItem q0 = (TestItem.QuestionItem) this;
              TestItem.QuestionItem q1 = (TestItem.QuestionItem) obj;
              return HashCompare.GenericEqualityERIntrinsic<Question>(q0.item, q1.item);
            } else {
              TestItem.RandomListItem rql0 = (TestItem.RandomListItem) this;
              TestItem.RandomListItem rql1 = (TestItem.RandomListItem) obj;
              return HashCompare.GenericEqualityERIntrinsic<RandomQuestionList>(rql0.item, rql1.item);
            }
          } else {
            return false;
          }
        } else {
          return false;
        }
      } else {
        return obj == null;
      }
    }

    /// <summary>
    /// Anything that is not a TestItem, including null, is unequal; otherwise the typed overload
    /// decides.
    /// </summary>
    public sealed override bool Equals(Object obj) {
      TestItem tiOther = obj as TestItem;
      if (tiOther != null) {
        return this.Equals(tiOther);
      } else {
        return false;
      }
    }

    /// <summary>
    /// Case 0 of the union, holding a single Question.
    /// </summary>
    [Serializable]
    [DebuggerDisplay("{__DebugDisplay(),nq}")]
    [SpecialName]
    public class QuestionItem : TestItem {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal readonly Question item;
      [DebuggerNonUserCode]
      internal QuestionItem(Question item) {
        this.item = item;
      }
      [CompilationMapping(SourceConstructFlags.Field, 0, 0)]
      [DebuggerNonUserCode]
      public Question Item {
        [DebuggerNonUserCode]
        get {
          return this.item;
        }
      }
    }

    /// <summary>
    /// Case 1 of the union, holding a RandomQuestionList.
    /// </summary>
    [Serializable]
    [DebuggerDisplay("{__DebugDisplay(),nq}")]
    [SpecialName]
    public class RandomListItem : TestItem {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal readonly RandomQuestionList item;
      [DebuggerNonUserCode]
      internal RandomListItem(RandomQuestionList item) {
        this.item = item;
      }
      [CompilationMapping(SourceConstructFlags.Field, 1, 0)]
      [DebuggerNonUserCode]
      public RandomQuestionList Item {
        [DebuggerNonUserCode]
        get {
          return this.item;
        }
      }
    }
  }

  [Serializable]
  public partial class Test {
      internal String title;
      internal FSharpList<EduTypes.Tag> tags;
      internal FSharpOption<Int16> instId;
      /// <summary>
      /// The guid is the test's identity: Equals and GetHashCode read only this field.
      /// </summary>
      internal Guid guid;
      internal String description;
      internal FSharpOption<Int32> createdByUser;
      /// <summary>
      /// Items keep the test's order, and ToTestRecord, SearchResultItems and avgDifficulty all map
      /// over this array.
      /// </summary>
      public ImmutableArray<TestItem> Items;
      /// <summary>
      /// Two tests with the same guid are equal even if their titles, tags or items differ, and
      /// this stays consistent with GetHashCode below.
      /// </summary>
      public override bool Equals(object yObj) {
        Test yTest = yObj as Test;
        if (yTest != null) {
          Test y = yTest;
          return HashCompare.GenericEqualityIntrinsic<Guid>(this.guid, y.guid);
        } else {
          return false;
        }
      }
      public override int GetHashCode() {
        Guid uuid = this.guid;
        return uuid.GetHashCode();
      }
      /// <summary>
      /// Builds a record from guid, title, tags, creator and instId, with each item reduced by
      /// TestItemByCodeMapper to its by-code form.
      /// </summary>
      public EduTypes.TestRecord ToTestRecord {
        get {
          Guid _arg1 = this.guid;
          string _arg2 = this.title;
          ImmutableArray<TestItem> _arg4 = this.Items;
          ImmutableArray<EduTypes.TestItemByCode> _arg3 =
            ImmArray.map<TestItem,EduTypes.TestItemByCode>(DifficultyAdapters.TestItemByCodeMapper.TestItemByCodeMapperInstance, _arg4);
          return new EduTypes.TestRecord(_arg1, _arg2, _arg3, this.tags, this.createdByUser, this.instId);
        }
      }
      /// <summary>
      /// One search result per item, in item order, produced by SearchResultMapper.
      /// </summary>
      public ImmutableArray<EduTypes.SearchResult> SearchResultItems {
        get {
          ImmutableArray<TestItem> _arg1 = this.Items;
          return ImmArray.map<TestItem,EduTypes.SearchResult>(DifficultyAdapters.SearchResultMapper.SearchResultMapperInstance, _arg1);
        }
      }
      /// <summary>
      /// Feeds the list from TestItem.Difficulties into DisplayDifficultyFromItems to get the
      /// test's display difficulty.
      /// </summary>
      internal EduTypes.DifficultyModule.DisplayDifficulty avgDifficulty() {
        return EduTypes.DifficultyModule.DisplayDifficulty.DisplayDifficultyFromItems(TestItem.Difficulties(this.Items));
      }
  }
}
namespace Questions.Attempts {
  using System;
  using System.Collections;
  using System.Collections.Generic;
  using System.Collections.Immutable;
  using System.Diagnostics;
  using System.Linq;
  using System.Runtime.CompilerServices;
  using AnswerEvaluation;
  using FSUtils;
  using Microsoft.FSharp.Collections;
  using Microsoft.FSharp.Core;
  using static Microsoft.FSharp.Core.LanguagePrimitives;
  using Questions;
  using static FSUtils.ImmArray;
  
  [Serializable]
  public partial class QorSampledRQLAttempts {
    /// <summary>
    /// The question, or sampled question from a random list, whose parts the attempts belong to.
    /// </summary>
    internal QorSampledRQL SampledRql;
    /// <summary>
    /// One entry per part of SampledRql.qData.qparts, in part order, pairing the part with its
    /// attempt data.
    /// </summary>
    internal ImmutableArray<Tuple<QPart,ImmutableArray<QPAttemptData>>> attemptDataByQPart;
    /// <summary>
    /// The mapper is applied to each part of q.qData.qparts, so the result has one tuple per part,
    /// in the same order, even before any attempt exists.
    /// </summary>
    public static QorSampledRQLAttempts Empty(QorSampledRQL q) {
      QorSampledRQL q1 = q;
      ImmutableArray<QPart> _arg4 = q.qData.qparts;
      ImmutableArray<Tuple<QPart,ImmutableArray<QPAttemptData>>> _arg3 =
        ImmArray.map<QPart,Tuple<QPart,ImmutableArray<QPAttemptData>>>(QuestionFunctions.EmptyAttemptsTupler.EmptyAttemptsTuplerInstance, _arg4);
      return new QorSampledRQLAttempts(q1, _arg3);
    }
    public static QorSampledRQLAttempts FromQPAttempts(QorSampledRQL q, ImmutableArray<QorSampledRQLAttempt> qpas) {
      // Attempts are sorted ascending by timestamp first, so the per-part mapper sees them in
      // chronological order.
      ImmutableArray<QorSampledRQLAttempt> sortedByTimestampAscending =
        ImmArray.sortBy<QorSampledRQLAttempt,Instant>(
          QuestionFunctions.AttemptTimestampSelector.AttemptTimestampSelectorInstance, qpas);
      FSharpFunc<int,FSharpFunc<QPart,Tuple<QPart,ImmutableArray<QPAttemptData>>>> projection =
        new QuestionFunctions.AttemptsByPartMapper(sortedByTimestampAscending);
      // mapi hands the mapper each part's index along with the part; the result therefore has
      // exactly one tuple per part.
      ImmutableArray<Tuple<QPart,ImmutableArray<QPAttemptData>>> attemptsByQPart =
        ImmArray.mapi<QPart,Tuple<QPart,ImmutableArray<QPAttemptData>>>(projection, q.qData.qparts);
      return new QorSampledRQLAttempts(q, attemptsByQPart);
    }
    /// <summary>
    /// Projects each part's attempt data to its answers, keeping part order, and lets
    /// SampledRql.ValidateAnswers judge the whole set.
    /// </summary>
    public bool IsValid() {
      QorSampledRQL _arg2 = this.SampledRql;
      ImmutableArray<Tuple<QPart,ImmutableArray<QPAttemptData>>> _arg1 = this.attemptDataByQPart;
      ImmutableArray<ImmutableArray<QuestionAnswer>> _arg3 =
        ImmArray.map<Tuple<QPart,ImmutableArray<QPAttemptData>>,ImmutableArray<QuestionAnswer>>(
          QuestionFunctions.AttemptAnswersSelector.AttemptAnswersSelectorInstance, _arg1);
      return _arg2.ValidateAnswers(_arg3);
    }
  }

  [Serializable]
  public partial class RQLAttempts {
    /// <summary>
    /// The random question list these attempts were made against.
    /// </summary>
    internal RandomQuestionList rql;
    /// <summary>
    /// One attempts set per sampling of the list that survived grouping and building.
    /// </summary>
    internal ImmutableArray<QorSampledRQLAttempts> qas;
    /// <summary>
    /// True only when every per-sampling attempts set is valid; with no sampling at all ForAll
    /// gives true.
    /// </summary>
    public bool IsValid() {
      ImmutableArray<QorSampledRQLAttempts> _arg1 = this.qas;
      return SeqModule.ForAll<QorSampledRQLAttempts>(
        QuestionFunctions.ValidAttemptsPredicate.ValidAttemptsPredicateInstance, _arg1);
    }
    /// <summary>
    /// Keeps the attempts that RandomQuestionListMatcher accepts for rql, groups them by sampling
    /// and builds one QorSampledRQLAttempts per group; possiblyUnattemptedSampling, when given,
    /// makes sure that sampling gets a group even without attempts.
    /// </summary>
    public static RQLAttempts StatusesFromQPAttemptsAtRQL(RandomQuestionList rql,
      ImmutableArray<QorSampledRQLAttempt> qpas, FSharpOption<Replacements> possiblyUnattemptedSampling) {
      Tuple<ImmutableArray<QorSampledRQLAttempt>,ImmutableArray<QorSampledRQLAttempt>> tuple1 =
        ImmArray.partition<QorSampledRQLAttempt>(new QuestionFunctions.RandomQuestionListMatcher(rql), qpas);
      ImmutableArray<QorSampledRQLAttempt> goodR = tuple1.Item1;
      ImmutableArray<QorSampledRQLAttempt> badR = tuple1.Item2;
      // Rejected attempts are only logged with the list's code; they are not used further.
      if (!badR.IsEmpty) {
        string _arg1 = "qpas had some None replacements for rql code ";
        int num2 = rql.code;
        string _arg2 = _arg1 + num2.ToString();
        Log.Error(_arg2);
      }
      QuestionFunctions.ReplacementsSelector rView = QuestionFunctions.ReplacementsSelector.ReplacementsSelectorInstance;
      // Sorting happens before grouping so that the attempts reach the grouping step in ascending
      // time order.
      ImmutableArray<QorSampledRQLAttempt> sortedAscGood =
        ImmArray.sortBy<QorSampledRQLAttempt,Instant>(
          QuestionFunctions.SampledAttemptTimestamp.SampledAttemptTimestampInstance, goodR);
      // RqlAttemptExtractor keeps only attempts it can turn into an (RQLId, attempt) pair, and the
      // pairs are then grouped by their Replacements key.
      ImmutableArray<Tuple<Replacements,ImmutableArray<Tuple<RQLId,QorSampledRQLAttempt>>>> partitioned =
        ImmArray.groupBy<Tuple<RQLId,QorSampledRQLAttempt>,Replacements>(rView,
          ImmArray.chooseV<QorSampledRQLAttempt,Tuple<RQLId,QorSampledRQLAttempt>>(
            QuestionFunctions.RqlAttemptExtractor.RqlAttemptExtractorInstance, sortedAscGood));
      ImmutableArray<Tuple<Replacements,ImmutableArray<Tuple<RQLId,QorSampledRQLAttempt>>>> preAttempts;
      FSharpOption<Replacements> _arg3 = possiblyUnattemptedSampling;
      // With no sampling supplied, the groups are used as they are.
      if (_arg3 == null) {
        preAttempts = partitioned;
      } else {
        FSharpOption<Replacements> _arg4 = _arg3;
        Replacements sampling = _arg4.Value;
        QuestionFunctions.ReplacementsEqualityMatcher matchValue =
          new QuestionFunctions.ReplacementsEqualityMatcher(sampling);
        // If some group already has this sampling's Replacements, no extra group is needed.
        if (SeqModule.Exists<Tuple<Replacements,ImmutableArray<Tuple<RQLId,QorSampledRQLAttempt>>>>(
            matchValue, partitioned)) {
          preAttempts = partitioned;
        } else {
          // Otherwise an empty group is appended for the sampling; e.g. attempts under samplings
          // A, A and B plus an unattempted sampling C give groups A (2), B (1) and C (0).
          preAttempts =
            partitioned.Add(
              new Tuple<Replacements,ImmutableArray<Tuple<RQLId,QorSampledRQLAttempt>>>(sampling,
                ImmutableArray<Tuple<RQLId,QorSampledRQLAttempt>>.Empty));
        }
      }
      ImmutableArray<Tuple<Replacements,ImmutableArray<Tuple<RQLId,QorSampledRQLAttempt>>>> byScnd = preAttempts;
      // SampledAttemptsBuilder turns each group into a QorSampledRQLAttempts for rql; groups for
      // which it gives no value are dropped.
      ImmutableArray<QorSampledRQLAttempts> qAttempts =
        ImmArray.chooseV<Tuple<Replacements,ImmutableArray<Tuple<RQLId,QorSampledRQLAttempt>>>,QorSampledRQLAttempts>(
          new QuestionFunctions.SampledAttemptsBuilder(rql), byScnd);
      return new RQLAttempts(rql, qAttempts);
    }
  }

  [Serializable]
  [RequireQualifiedAccess]
  [DebuggerDisplay("{__DebugDisplay(),nq}")]
  public abstract partial class TestItemAttempts : IEquatable<TestItemAttempts>, IStructuralEquatable {
    /// <summary>
    /// Two-case union parallel to TestItem: QuestionAttempts for a single question and
    /// RandomListAttempts for a random list; the internal constructor leaves only these cases.
    /// </summary>
    [DebuggerNonUserCode]
    internal TestItemAttempts() {}
    [CompilationMapping(SourceConstructFlags.UnionCase, 0)]
    public static TestItemAttempts NewQ(QorSampledRQLAttempts item) {
      return new TestItemAttempts.QuestionAttempts(item);
    }

    [CompilationMapping(SourceConstructFlags.UnionCase, 1)]
    public static TestItemAttempts NewRQL(RQLAttempts item) {
      return new TestItemAttempts.RandomListAttempts(item);
    }

    public override String ToString() {
      return FSUtils.ToStr.anyToString(this);
    }

    /// <summary>
    /// Same hash scheme as TestItem: QuestionAttempts adds 0 from the tag and RandomListAttempts
    /// adds 64 on top of the constant and the payload hash.
    /// </summary>
    public int GetHashCode(IEqualityComparer comp) {
      if (this != null) {
        int num1 = 0;
        if (this is TestItemAttempts.QuestionAttempts) {
          TestItemAttempts.QuestionAttempts q = (TestItemAttempts.QuestionAttempts) this;
          num1 = 0;
          num1 = -1640531527 + (HashCompare.GenericHashWithComparerIntrinsic<QorSampledRQLAttempts>(comp, q.item) + ((num1 << 6) + (num1 >> 2)));
        } else {
          TestItemAttempts.RandomListAttempts rql = (TestItemAttempts.RandomListAttempts) this;
          num1 = 1;
          num1 = -1640531527 + (HashCompare.GenericHashWithComparerIntrinsic<RQLAttempts>(comp, rql.item) + ((num1 << 6) + (num1 >> 2)));
        }

        return num1;
      } else {
        return 0;
      }
    }

    public sealed override int GetHashCode() {
      return this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);
    }

    /// <summary>
    /// Cases are compared by tag first, so attempts of different cases never match; same-case
    /// payloads use the given comparer.
    /// </summary>
    public bool Equals(Object obj, IEqualityComparer comp) {
      if (this != null) {
        TestItemAttempts tiOther = obj as TestItemAttempts;
        if (tiOther != null) {
          int tag1 = (this is TestItemAttempts.RandomListAttempts)?1:0;
          int tag2 = (tiOther is TestItemAttempts.RandomListAttempts)?1:0;
          if (tag1 == tag2) {
            if (this is TestItemAttempts.QuestionAttempts) {
              TestItemAttempts.QuestionAttempts q0 = (TestItemAttempts.QuestionAttempts) this;
              TestItemAttempts.QuestionAttempts q1 = (TestItemAttempts.QuestionAttempts) tiOther;
              return HashCompare.GenericEqualityWithComparerIntrinsic<QorSampledRQLAttempts>(comp, q0.item, q1.item);
            } else {
              TestItemAttempts.RandomListAttempts rql0 = (TestItemAttempts.RandomListAttempts) this;
              TestItemAttempts.RandomListAttempts rql1 = (TestItemAttempts.RandomListAttempts) tiOther;
              return HashCompare.GenericEqualityWithComparerIntrinsic<RQLAttempts>(comp, rql0.item, rql1.item);
            }
          } else {
            return false;
          }
        } else {
          return false;
        }
      } else {
        return obj == null;
      }
    }

    /// <summary>
    /// Chooses the path from the item's case and passes the whole qpas array along; filtering to
    /// the item happens only in the random-list path.
    /// </summary>
    public static TestItemAttempts FromQPAttempts(TestItem ti, ImmutableArray<QorSampledRQLAttempt> qpas) {
      if (ti is TestItem.RandomListItem) {
        TestItem.RandomListItem _arg1 = (TestItem.RandomListItem) ti;
        RandomQuestionList _arg2 = _arg1.item;
        // Passing null means no extra sampling, so only samplings that actually appear in qpas get
        // an entry.
        return TestItemAttempts.NewRQL(RQLAttempts.StatusesFromQPAttemptsAtRQL(_arg2, qpas, null));
      } else {
        TestItem.QuestionItem _arg3 = (TestItem.QuestionItem) ti;
        Question _arg4 = _arg3.item;
        // The Question is first wrapped with QorSampledRQL.FromQuestion, then its attempts are
        // split per part.
        return TestItemAttempts.NewQ(QorSampledRQLAttempts.FromQPAttempts(QorSampledRQL.FromQuestion(_arg4), qpas));
      }
    }

    /// <summary>
    /// Tag-first equality using F#'s equivalence-relation comparison on the payloads.
    /// </summary>
    public bool Equals(TestItemAttempts obj) {
      if (this != null) {
        if (obj != null) {
          int tag1 = (this is TestItemAttempts.RandomListAttempts)?1:0;
          int tag2 = (obj is TestItemAttempts.RandomListAttempts)?1:0;
          if (tag1 == tag2) {
            if (this is TestItemAttempts.QuestionAttempts) {
              TestItemAttempts.QuestionAttempts q0 = (TestItemAttempts.QuestionAttempts) this;
              TestItemAttempts.QuestionAttempts q1 = (TestItemAttempts.QuestionAttempts) obj;
              return HashCompare.GenericEqualityERIntrinsic<QorSampledRQLAttempts>(q0.item, q1.item);
            } else {
              TestItemAttempts.RandomListAttempts rql0 = (TestItemAttempts.RandomListAttempts) this;
              TestItemAttempts.RandomListAttempts rql1 = (TestItemAttempts.RandomListAttempts) obj;
              return HashCompare.GenericEqualityERIntrinsic<RQLAttempts>(rql0.item, rql1.item);
            }
          } else {
            return false;
          }
        } else {
          return false;
        }
      } else {
        return obj == null;
      }
    }

    /// <summary>
    /// Non-TestItemAttempts objects and null are unequal; otherwise the typed overload decides.
    /// </summary>
    public sealed override bool Equals(Object obj) {
      TestItemAttempts tiOther = obj as TestItemAttempts;
      if (tiOther != null) {
        return this.Equals(tiOther);
      } else {
        return false;
      }
    }

    /// <summary>
    /// Case 0, holding the per-part attempts of a single question.
    /// </summary>
    [Serializable]
    [DebuggerDisplay("{__DebugDisplay(),nq}")]
    [SpecialName]
    public class QuestionAttempts : TestItemAttempts {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal readonly QorSampledRQLAttempts item;
      [DebuggerNonUserCode]
      internal QuestionAttempts(QorSampledRQLAttempts item) {
        this.item = item;
      }
      [CompilationMapping(SourceConstructFlags.Field, 0, 0)]
      [DebuggerNonUserCode]
      public QorSampledRQLAttempts Item {
        [DebuggerNonUserCode]
        get {
          return this.item;
        }
      }
    }

    /// <summary>
    /// Case 1, holding the per-sampling attempts of a random question list.
    /// </summary>
    [Serializable]
    [DebuggerDisplay("{__DebugDisplay(),nq}")]
    [SpecialName]
    public class RandomListAttempts : TestItemAttempts {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal readonly RQLAttempts item;
      [DebuggerNonUserCode]
      internal RandomListAttempts(RQLAttempts item) {
        this.item = item;
      }
      [CompilationMapping(SourceConstructFlags.Field, 1, 0)]
      [DebuggerNonUserCode]
      public RQLAttempts Item {
        [DebuggerNonUserCode]
        get {
          return this.item;
        }
      }
    }
  }
}
