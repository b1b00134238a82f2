/*
 * Supplies F# function objects and a lazy sequence that the answer-evaluation code passes to F#
 * and FSUtils collection functions. QuestionFunctions holds closures that pair question parts with
 * their attempts, filter attempts by part number or by random question list code, and project
 * attempts to timestamps, answers and by-code keys. Its other closures group sampled attempts by
 * replacements and rebuild a sampled list from each group. DifficultyAdapters yields one
 * difficulty per test item through a resumable state machine, and maps test items to by-code keys
 * and search results. Stateless closures expose one shared static instance, while closures that
 * need a value take it through their constructor.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;

using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core.CompilerServices;

using FSUtils;
using Questions;

namespace AnswerEvaluation
{
    internal static class QuestionFunctions
    {
        /// Zips a question part with an empty set of attempts.
        [Serializable]
        internal sealed class EmptyAttemptsTupler : FSharpFunc<QPart, Tuple<QPart, ImmutableArray<QPAttemptData>>>
        {
            internal EmptyAttemptsTupler() { }

            /// <summary>
            /// Pairs the part with a zero-length array; ImmutableArray.Create with no items gives
            /// an empty array rather than a default one, so callers can read Length or enumerate it
            /// without an exception.
            /// </summary>
            public override Tuple<QPart, ImmutableArray<QPAttemptData>> Invoke(QPart qp) =>
                new Tuple<QPart, ImmutableArray<QPAttemptData>>(qp, ImmutableArray.Create<QPAttemptData>());

            /// <summary>
            /// Holds no state, so this single instance can serve every call.
            /// </summary>
            internal static readonly EmptyAttemptsTupler EmptyAttemptsTuplerInstance = new EmptyAttemptsTupler();
        }

        [Serializable]
        internal sealed class AttemptTimestampSelector : FSharpFunc<QorSampledRQLAttempt, Instant>
        {
            internal AttemptTimestampSelector() { }

            /// <summary>
            /// Projects an attempt to its timestamp, for use wherever a key function over attempts
            /// is needed.
            /// </summary>
            public override Instant Invoke(QorSampledRQLAttempt qpa) => qpa.timestamp;

            internal static readonly AttemptTimestampSelector AttemptTimestampSelectorInstance = new AttemptTimestampSelector();
        }

        [Serializable]
        internal sealed class PartNumberMatcher : FSharpFunc<QorSampledRQLAttempt, bool>
        {
            /// <summary>
            /// The part number is narrowed to short before comparing, so in the default unchecked
            /// context a value outside the short range wraps, e.g. 65538 becomes 2.
            /// </summary>
            public int partNumber;

            internal PartNumberMatcher(int partNumber)
            {
                this.partNumber = partNumber;
            }

            public override bool Invoke(QorSampledRQLAttempt qpa) => qpa.partNumber == (short)partNumber;
        }

        [Serializable]
        internal sealed class ToAttemptData : FSharpFunc<QorSampledRQLAttempt, QPAttemptData>
        {
            internal ToAttemptData() { }

            /// <summary>
            /// Keeps only the timestamp, answer and hint flag, dropping the item id and part number
            /// of the attempt.
            /// </summary>
            public override QPAttemptData Invoke(QorSampledRQLAttempt qpa) =>
                new QPAttemptData(qpa.timestamp, qpa.ans, qpa.hintUsed);

            internal static readonly ToAttemptData ToAttemptDataInstance = new ToAttemptData();
        }

        [Serializable]
        internal sealed class AttemptsByPartMapper : OptimizedClosures.FSharpFunc<int, QPart, Tuple<QPart, ImmutableArray<QPAttemptData>>>
        {
            /// <summary>
            /// Holds the attempts for all parts; each Invoke filters this whole array again, so the
            /// work grows with parts times attempts.
            /// </summary>
            public ImmutableArray<QorSampledRQLAttempt> sortedQpas;

            internal AttemptsByPartMapper(ImmutableArray<QorSampledRQLAttempt> sortedQpas)
            {
                this.sortedQpas = sortedQpas;
            }

            /// <summary>
            /// The int argument is the part number matched against each attempt, e.g. part number 1
            /// with attempts on parts 0, 1, 1 pairs the part with the two part-1 attempts converted
            /// to QPAttemptData.
            /// </summary>
            public override Tuple<QPart, ImmutableArray<QPAttemptData>> Invoke(int partNumber, QPart qp)
            {
                // A new PartNumberMatcher is built per call because it captures the part number.
                ImmutableArray<QorSampledRQLAttempt> partAttempts = ImmArray.filter<QorSampledRQLAttempt>(new PartNumberMatcher(partNumber), sortedQpas);
                return new Tuple<QPart, ImmutableArray<QPAttemptData>>(
                    qp,
                    ImmArray.map<QorSampledRQLAttempt, QPAttemptData>(ToAttemptData.ToAttemptDataInstance, partAttempts));
            }
        }

        [Serializable]
        internal sealed class AttemptAnswerSelector : FSharpFunc<QPAttemptData, QPAns>
        {
            internal AttemptAnswerSelector() { }

            public override QPAns Invoke(QPAttemptData ad) => ad.ans;

            internal static readonly AttemptAnswerSelector AttemptAnswerSelectorInstance = new AttemptAnswerSelector();
        }

        [Serializable]
        internal sealed class AttemptAnswersSelector : FSharpFunc<Tuple<QPart, ImmutableArray<QPAttemptData>>, ImmutableArray<QPAns>>
        {
            internal AttemptAnswersSelector() { }

            /// <summary>
            /// Drops the part from the pair and keeps only the answer of each attempt.
            /// </summary>
            public override ImmutableArray<QPAns> Invoke(Tuple<QPart, ImmutableArray<QPAttemptData>> tupledArg) =>
                ImmArray.map<QPAttemptData, QPAns>(AttemptAnswerSelector.AttemptAnswerSelectorInstance, tupledArg.Item2);

            internal static readonly AttemptAnswersSelector AttemptAnswersSelectorInstance = new AttemptAnswersSelector();
        }

        [Serializable]
        internal sealed class ValidAttemptsPredicate : FSharpFunc<Questions.Attempts.QorSampledRQLAttempts, bool>
        {
            internal ValidAttemptsPredicate() { }

            /// <summary>
            /// Wraps IsValid so it can be passed as a predicate to F# collection functions.
            /// </summary>
            public override bool Invoke(Questions.Attempts.QorSampledRQLAttempts qas) => qas.IsValid();

            internal static readonly ValidAttemptsPredicate ValidAttemptsPredicateInstance = new ValidAttemptsPredicate();
        }

        [Serializable]
        internal sealed class RandomQuestionListMatcher : FSharpFunc<QorSampledRQLAttempt, bool>
        {
            public RandomQuestionList QuestionList;

            internal RandomQuestionListMatcher(RandomQuestionList rql)
            {
                this.QuestionList = rql;
            }

            /// <summary>
            /// Question attempts never match; a random-list attempt matches when its list code
            /// equals the captured list's code, whatever replacements it was sampled with.
            /// </summary>
            public override bool Invoke(QorSampledRQLAttempt qpa)
            {
                QorSampledRQLId id = qpa.qOrSampledRQLId;
                if (id is QorSampledRQLId.Q)
                    return false;
                // Any id that is not Q is cast to RQL here, so a further id case would throw
                // InvalidCastException.
                return ((QorSampledRQLId.RQL)id).item.code == QuestionList.code;
            }
        }

        [Serializable]
        internal sealed class ReplacementsSelector : FSharpFunc<Tuple<RQLId, QorSampledRQLAttempt>, Replacements>
        {
            internal ReplacementsSelector() { }

            /// <summary>
            /// Uses the replacements of the random-list id as a key, so attempts sampled with equal
            /// replacements fall into one group.
            /// </summary>
            public override Replacements Invoke(Tuple<RQLId, QorSampledRQLAttempt> tupledArg) => tupledArg.Item1.replacements;

            internal static readonly ReplacementsSelector ReplacementsSelectorInstance = new ReplacementsSelector();
        }

        [Serializable]
        internal sealed class SampledAttemptTimestamp : FSharpFunc<QorSampledRQLAttempt, Instant>
        {
            internal SampledAttemptTimestamp() { }

            public override Instant Invoke(QorSampledRQLAttempt a) => a.timestamp;

            internal static readonly SampledAttemptTimestamp SampledAttemptTimestampInstance = new SampledAttemptTimestamp();
        }

        [Serializable]
        internal sealed class RqlAttemptExtractor : FSharpFunc<QorSampledRQLAttempt, FSharpValueOption<Tuple<RQLId, QorSampledRQLAttempt>>>
        {
            internal RqlAttemptExtractor() { }

            /// <summary>
            /// Returns ValueSome of the RQL id paired with the attempt, and ValueNone for question
            /// attempts, so a choose over attempts keeps only random-list attempts.
            /// </summary>
            public override FSharpValueOption<Tuple<RQLId, QorSampledRQLAttempt>> Invoke(QorSampledRQLAttempt a)
            {
                if (a.qOrSampledRQLId is QorSampledRQLId.RQL rqlId)
                    return FSharpValueOption<Tuple<RQLId, QorSampledRQLAttempt>>.NewValueSome(new Tuple<RQLId, QorSampledRQLAttempt>(rqlId.item, a));
                return FSharpValueOption<Tuple<RQLId, QorSampledRQLAttempt>>.ValueNone;
            }

            internal static readonly RqlAttemptExtractor RqlAttemptExtractorInstance = new RqlAttemptExtractor();
        }

        [Serializable]
        internal sealed class ReplacementsEqualityMatcher : FSharpFunc<Tuple<Replacements, ImmutableArray<Tuple<RQLId, QorSampledRQLAttempt>>>, bool>
        {
            public Replacements ReplacementSet;

            internal ReplacementsEqualityMatcher(Replacements pus)
            {
                this.ReplacementSet = pus;
            }

            /// <summary>
            /// Compares the group's replacements with the captured set through F# generic
            /// structural equality, not reference equality.
            /// </summary>
            public override bool Invoke(Tuple<Replacements, ImmutableArray<Tuple<RQLId, QorSampledRQLAttempt>>> tupledArg) =>
                tupledArg.Item1.Equals(ReplacementSet, LanguagePrimitives.GenericEqualityComparer);
        }

        [Serializable]
        internal sealed class SampledAttemptSelector : FSharpFunc<Tuple<RQLId, QorSampledRQLAttempt>, QorSampledRQLAttempt>
        {
            internal SampledAttemptSelector() { }

            public override QorSampledRQLAttempt Invoke(Tuple<RQLId, QorSampledRQLAttempt> tupledArg) => tupledArg.Item2;

            internal static readonly SampledAttemptSelector SampledAttemptSelectorInstance = new SampledAttemptSelector();
        }

        [Serializable]
        internal sealed class SampledAttemptsBuilder : FSharpFunc<Tuple<Replacements, ImmutableArray<Tuple<RQLId, QorSampledRQLAttempt>>>, FSharpValueOption<Questions.Attempts.QorSampledRQLAttempts>>
        {
            public RandomQuestionList SourceQuestionList;

            internal SampledAttemptsBuilder(RandomQuestionList rql)
            {
                this.SourceQuestionList = rql;
            }

            public override FSharpValueOption<Questions.Attempts.QorSampledRQLAttempts> Invoke(Tuple<Replacements, ImmutableArray<Tuple<RQLId, QorSampledRQLAttempt>>> tupledArg)
            {
                Replacements pus = tupledArg.Item1;
                ImmutableArray<Tuple<RQLId, QorSampledRQLAttempt>> attempts = tupledArg.Item2;
                // In F#, None is represented as null, so the null check below detects a list that
                // could not be reproduced from these replacements.
                FSharpOption<QorSampledRQL> reproduced = QorSampledRQL.TryReproduceSampledRQL(SourceQuestionList, pus);
                if (reproduced == null)
                {
                    // Logs and returns ValueNone instead of throwing, so one group that cannot be
                    // reproduced produces no value rather than an exception.
                    Log.Error("rql could not be reproduced" + SourceQuestionList.code.ToString());
                    return FSharpValueOption<Questions.Attempts.QorSampledRQLAttempts>.ValueNone;
                }
                // Builds the attempts from the reproduced list and the attempt half of each (id,
                // attempt) pair.
                return FSharpValueOption<Questions.Attempts.QorSampledRQLAttempts>.NewValueSome(
                    Questions.Attempts.QorSampledRQLAttempts.FromQPAttempts(
                        reproduced.Value,
                        ImmArray.map<Tuple<RQLId, QorSampledRQLAttempt>, QorSampledRQLAttempt>(SampledAttemptSelector.SampledAttemptSelectorInstance, attempts)));
            }
        }

        [Serializable]
        internal static class TestItemToByCodeConverter
        {
            internal static EduTypes.TestItemByCode Invoke(TestItem ti) => ti.ToTestItemByCode;
        }

        [Serializable]
        internal static class AttemptToByCodeConverter
        {
            internal static EduTypes.TestItemByCode Invoke(QorSampledRQLAttempt att)
            {
                // Question attempts map to a Q key with their question code; any other id is cast
                // to RQL, which throws for an id of another kind.
                QorSampledRQLId id = att.qOrSampledRQLId;
                if (id is QorSampledRQLId.Q q)
                    return new EduTypes.TestItemByCode(EduTypes.TestItemType.Q, q._qCode);
                var rqlId = (QorSampledRQLId.RQL)id;
                // Only the list code is kept and the replacements are dropped, so attempts on
                // different samples of one list share a key.
                return new EduTypes.TestItemByCode(EduTypes.TestItemType.RQL, rqlId.item.code);
            }
        }

        [Serializable]
        internal sealed class TestItemAttemptsFilter
        {
            public FSharpFunc<QorSampledRQLAttempt, bool> filter;

            public TestItemAttemptsFilter(FSharpFunc<QorSampledRQLAttempt, bool> filter)
            {
                this.filter = filter;
            }

            internal Questions.Attempts.TestItemAttempts Invoke(TestItem ti, IEnumerable<QorSampledRQLAttempt> atts)
            {
                // SeqModule.Filter is lazy; ToImmutableArray then enumerates atts once and stores
                // the kept attempts.
                IEnumerable<QorSampledRQLAttempt> filtered = SeqModule.Filter(filter, atts);
                return Questions.Attempts.TestItemAttempts.FromQPAttempts(ti, ImmutableArray.ToImmutableArray(filtered));
            }
        }
    }

    internal static class DifficultyAdapters
    {
        [Serializable]
        internal sealed class DifficultySequence : GeneratedSequenceBase<EduTypes.Difficulty>
        {
            public ImmutableArray<TestItem> tiList;
            public TestItem CurrentTestItem;
            public FSharpList<RandomQuestion> randomQuestions;
            public IEnumerator<TestItem> enumerator;
            /// <summary>
            /// 0 means not started, 2 follows a question item, 3 a random list with no questions, 4
            /// a random list with questions, and 5 finished; 1 is set while starting and is
            /// replaced before GenerateNext returns.
            /// </summary>
            public int State;
            public EduTypes.Difficulty current;

            public DifficultySequence(ImmutableArray<TestItem> tiList, TestItem ti, FSharpList<RandomQuestion> randomQuestions, IEnumerator<TestItem> enumerator, int state, EduTypes.Difficulty current)
            {
                this.tiList = tiList;
                this.CurrentTestItem = ti;
                this.randomQuestions = randomQuestions;
                this.enumerator = enumerator;
                this.State = state;
                this.current = current;
            }

            /// <summary>
            /// Returns 1 after setting current to the next value and 0 when the sequence has ended,
            /// e.g. items [question with difficulty d, list whose first question has difficulty r,
            /// empty list] yield d, r, then the default difficulty, then 0.
            /// </summary>
            public override int GenerateNext(ref IEnumerable<EduTypes.Difficulty> next)
            {
                switch (State)
                {
                    case 1:
                        return Finish();
                    case 2:
                        // Releases the reference to the previous item before advancing.
                        CurrentTestItem = null;
                        break;
                    case 3:
                    case 4:
                        // Drops the previous item and its question list before advancing.
                        randomQuestions = null;
                        CurrentTestItem = null;
                        break;
                    case 5:
                        current = default(EduTypes.Difficulty);
                        return 0;
                    default:
                        // Only on the first call from state 0 is the enumerator over tiList
                        // obtained.
                        enumerator = ((IEnumerable<TestItem>)tiList).GetEnumerator();
                        State = 1;
                        break;
                }

                if (!enumerator.MoveNext())
                    return Finish();

                CurrentTestItem = enumerator.Current;
                if (CurrentTestItem is TestItem.RandomListItem rqlItem)
                {
                    randomQuestions = rqlItem.item.rqs;
                    // TailOrNull is null only for an empty F# list, so this tests that the list
                    // has at least one question; only the head's difficulty is yielded.
                    if (randomQuestions.TailOrNull != null)
                    {
                        State = 4;
                        current = randomQuestions.HeadOrDefault.difficulty;
                        return 1;
                    }
                    State = 3;
                    // A random list with no questions yields the default difficulty instead of
                    // failing on an empty list.
                    current = EduTypes.DifficultyModule.Default;
                    return 1;
                }

                // Any item that is not a random list is cast to QuestionItem, so an item of
                // another kind would throw InvalidCastException.
                var qItem = (TestItem.QuestionItem)CurrentTestItem;
                State = 2;
                current = qItem.item.qData.difficulty;
                return 1;
            }

            private int Finish()
            {
                // Marks the sequence finished before disposing, so a later GenerateNext returns 0
                // through state 5.
                State = 5;
                enumerator?.Dispose();
                enumerator = null;
                current = default(EduTypes.Difficulty);
                return 0;
            }

            public override void Close()
            {
                Exception error = null;
                // State is set to 5 before Dispose, so the loop ends even when Dispose throws; the
                // exception is saved and rethrown after cleanup.
                while (State != 5)
                {
                    try
                    {
                        if (State != 0)
                        {
                            State = 5;
                            enumerator?.Dispose();
                        }
                        State = 5;
                        current = default(EduTypes.Difficulty);
                    }
                    catch (Exception e)
                    {
                        error = e;
                    }
                }
                if (error != null)
                    throw error;
            }

            /// <summary>
            /// Closing is needed only once enumeration has started and until it has finished.
            /// </summary>
            public override bool CheckClose => State != 0 && State != 5;

            public override EduTypes.Difficulty LastGenerated => current;

            /// <summary>
            /// Creates a new instance in state 0 over the same tiList, so each enumeration starts
            /// from the first item with its own enumerator.
            /// </summary>
            public override IEnumerator<EduTypes.Difficulty> GetFreshEnumerator() =>
                new DifficultySequence(tiList, null, null, null, 0, default(EduTypes.Difficulty));
        }

        [Serializable]
        internal sealed class TestItemByCodeMapper : FSharpFunc<TestItem, EduTypes.TestItemByCode>
        {
            internal TestItemByCodeMapper() { }

            public override EduTypes.TestItemByCode Invoke(TestItem t) => t.ToTestItemByCode;

            internal static readonly TestItemByCodeMapper TestItemByCodeMapperInstance = new TestItemByCodeMapper();
        }

        [Serializable]
        internal sealed class SearchResultMapper : FSharpFunc<TestItem, EduTypes.SearchResult>
        {
            internal SearchResultMapper() { }

            public override EduTypes.SearchResult Invoke(TestItem item)
            {
                // Random-list items become RandomQuestionList results through RQLToRQLRecord; any
                // other item is cast to QuestionItem and becomes a Question result.
                if (item is TestItem.RandomListItem rqlItem)
                    return EduTypes.SearchResult.NewRandomQuestionList(QorSampledRQL.RQLToRQLRecord(rqlItem.item));
                var qItem = (TestItem.QuestionItem)item;
                return EduTypes.SearchResult.NewQuestion(qItem.item.ToQuestionRecord);
            }

            internal static readonly SearchResultMapper SearchResultMapperInstance = new SearchResultMapper();
        }
    }
}
