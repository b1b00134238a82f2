/*
 * Turns randomized question templates into concrete questions by filling their formulas with
 * sampled substitutions. A RandomQuestionList holds RandomQuestions paired with frequencies.
 * Sampling it yields a RandomQuestion plus Replacements, whose item is the question's index in
 * rqs. TryReproduceQData turns such Replacements back into QuestionData, but only after every part
 * has accepted the substitutions. Each RQPart evaluates its formula and renders its hint under the
 * same substitutions. QorSampledRQL pairs either a fixed question code or a sampled list id with
 * its question data, and CompletionCondition is a two-case ordered union describing how many
 * correct variants a list requires.
 */
using System;
using System.Linq;
using System.Globalization;
using System.Collections.Immutable;

using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using static Microsoft.FSharp.Core.ExtraTopLevelOperators;

using Mathematics;
using Mathematics.SymbolicAlgebra;
using Mathematics.SymbolicAlgebra.Simplification;
using Mathematics.SymbolicAlgebra.Substitution;

using EduTypes;

using Formulas;
using GraphTypes;

using AnswerEvaluation;

using static Utils;

namespace Questions
{
    // Qpart and QuestionData support the substitution in a mathematical formula

    [System.Serializable]
    public partial class RQPart
    {
        internal QPF qpf;
        internal FormulaTerm ft;
        internal FSharpList<SS> solutions;
        internal SimplificationLevel simplification;
        internal Double partMarks;
        /// <summary>
        /// Optional hint formula; when present it is rendered to TeX with the substitutions applied
        /// each time a part is built.
        /// </summary>
        internal FSharpOption<FormulaTerm> hintOption;
        public FormulaTerm FT => ft;
        public Double Marks => partMarks;
        public FSharpList<SS> Sol => solutions;
        public QPF QPF => qpf;
        public FSharpValueOption<QPart> GetQPart(Substitutions subs)
        {
            {
                // The hint is rendered eagerly, before the formula is evaluated, using light
                // simplification and the default float display; a missing hint stays None.
                var stringOpt = OptionModule.Map(
                    FSharpFunc<FormulaTerm, string>.FromConverter(hint => hint.Replace(subs).GetTeX(
                        FSharpList<FTran>.Cons(FTran.LightSimplify, FSharpList<FTran>.Empty),
                        FloatDisplay.DefaultFloatDisplay,
                        null)),
                    hintOption);
                // ValueOption.Bind yields ValueNone when ReplaceAndEval cannot evaluate the
                // formula under these substitutions, so a failed evaluation produces no part
                // instead of an exception.
                return ValueOption.Bind(
                    new ClosureHelpers.TryBuildQPart(this, subs, stringOpt),
                    qpf.ReplaceAndEval(subs));
            }
        }
        public FSharpOption<FormulaTerm> Hint => hintOption;
    }

    [System.Serializable]
    public partial class RandomQuestion
    {
        internal FSharpList<Tag> tags;
        internal FSharpList<RQPart> rqParts;
        internal RandomSubstitution randomSubstitution;
        internal FormulaTerm mainTex;
        internal FSharpOption<GPanel> gpanel;
        internal Difficulty difficulty;
        internal FSharpList<FormulaTerm> hints;
        internal ImmutableArray<Link> links;
        public FormulaTerm TeX => mainTex;
        public RandomSubstitution RandomSubstitution => randomSubstitution;
        public FSharpList<RQPart> RQParts => rqParts;
        public FSharpList<Tag> Tags => tags;
        public FSharpOption<GPanel> Gpanel => gpanel;
        public Difficulty Difficulty => difficulty;
        public ImmutableArray<Link> Links => links;

        /// <summary>
        /// Samples substitutions with the list code and tags them with the question's index.
        /// Nothing is validated here; TryReproduceQData rejects unusable substitutions later.
        /// </summary>
        public Replacements GenerateValidReplacements(int rqlCode, int item)
        {
            var subs = RandomSubstitution.Sample(randomSubstitution, rqlCode);
            return new Replacements(subs, item);
        }

        /// <summary>
        /// Build a question from replacements and return it.
        /// If the replacements could not be used to build a valid question,
        /// returns null without generating an exception.
        /// </summary>
        public FSharpOption<QuestionData> TryReproduceQData(Substitutions subs, FSharpOption<string> title = null)
        {
            if (this.validateReplacements(subs))
            {
                var qparts = ListModule.Map(FSharpFunc<RQPart, QPart>.FromConverter(rqp => rqp.GetQPart(subs).Value), rqParts);
                var gpanelSub = OptionModule.Map(FSharpFunc<GPanel, GPanel>.FromConverter(gp => gp.Replace(subs)), gpanel);

                // The main text is rendered the same way as the hints: substitutions applied,
                // light simplification, default float display.
                var qdata = new QuestionData(
                    mainTex.Replace(subs).GetTeX(
                        FSharpList<FTran>.Cons(FTran.LightSimplify, FSharpList<FTran>.Empty),
                        FloatDisplay.DefaultFloatDisplay,
                        null),
                    qparts.ToImmutableArray(),
                    tags.ToImmutableArray(),
                    difficulty,
                    gpanelSub,
                    title,
                    links
                    );

                return FSharpOption<QuestionData>.Some(qdata);
            }
            // Null is how FSharpOption represents None, so callers receive None rather than an
            // exception.
            return null;
        }

        /// <summary>
        /// Every part must pass three checks: the formula accepts the context, the solutions'
        /// constraints hold, and the inequality check passes at the part's simplification level.
        /// All on an empty list returns true, so a question without parts accepts any
        /// substitutions.
        /// </summary>
        internal Boolean validateReplacements(Substitutions r)
        {
            return rqParts.All(rqp => rqp.qpf.IsValidContext(r) &&
                                        ValidateOnlyWithConstraint(rqp.Sol, r) &&
                                        ValidateIneqASS(rqp.Sol, rqp.simplification, r));
        }
    }

    /// <summary>
    /// Two-case union with an explicit ordering: every Streak sorts before every AtLeastNRight, and
    /// within a case the item decides. For example, Streak(5) &lt; AtLeastNRight(1) and Streak(2)
    /// &lt; Streak(3).
    /// </summary>
    [System.Serializable]
    [RequireQualifiedAccess]
    public abstract class CompletionCondition : IEquatable<CompletionCondition>, System.Collections.IStructuralEquatable, IComparable<CompletionCondition>, IComparable, System.Collections.IStructuralComparable
    {
        /// <summary>
        /// The internal constructor keeps subclasses inside this assembly, so the nested Streak and
        /// AtLeastNRight are the cases the code here expects.
        /// </summary>
        internal CompletionCondition() { }
        public static CompletionCondition NewStreak(int item) => new Streak(item);
        public static CompletionCondition NewAtLeastNRight(int item) => new AtLeastNRight(item);

        /// <summary>
        /// FSUtils.ToStr.anyToString prints the case name together with its item.
        /// </summary>
        public override string ToString() => FSUtils.ToStr.anyToString(this);

        [System.Serializable]
        public class Streak : CompletionCondition
        {
            internal readonly int item;
            internal Streak(int item) { this.item = item; }
            public int Item => item;
        }

        [System.Serializable]
        public class AtLeastNRight : CompletionCondition
        {
            internal readonly int item;
            internal AtLeastNRight(int item) { this.item = item; }
            public int Item => item;
        }

        /// <summary>
        /// Compares case first, then item with F#'s generic comparer. A non-null instance compared
        /// to null gives 1.
        /// </summary>
        public int CompareTo(CompletionCondition obj)=>
            this is null ? obj is null ? 0 :-1 : obj is null ? 1 : 
            this is AtLeastNRight && !(obj is AtLeastNRight) ? 1 :
            !(this is AtLeastNRight) && obj is AtLeastNRight ? -1 : 
            this is Streak this1 && obj is Streak that1 ? LanguagePrimitives.GenericComparer.Compare(this1.item, that1.item) :
            this is AtLeastNRight this2 && obj is AtLeastNRight that2 ? LanguagePrimitives.GenericComparer.Compare(this2.item, that2.item) : 0;
        /// <summary>
        /// The cast throws InvalidCastException when the argument is not a CompletionCondition.
        /// </summary>
        public int CompareTo(object obj) => CompareTo((CompletionCondition)obj);
        /// <summary>
        /// The supplied comparer is ignored; the ordering is always the one from the typed
        /// CompareTo.
        /// </summary>
        public int CompareTo(object obj, System.Collections.IComparer comp) => CompareTo((CompletionCondition)obj);

        /// <summary>
        /// The hash mixes the item with a per-case tag. For example, Streak(3) gives -1640531527 +
        /// 3 = -1640531524, while AtLeastNRight(3) adds 1 &lt;&lt; 6 = 64 and gives -1640531460, so
        /// equal items in different cases differ.
        /// </summary>
        public int GetHashCode(System.Collections.IEqualityComparer comp) => this is null ? 0 :
            this is Streak this1 ? -1640531527 + (this1.item + ((0 << 6) + (0 >> 2))) : 
            this is AtLeastNRight this2 ? -1640531527 + (this2.item + ((1 << 6) + (1 >> 2))) : 0;
        public sealed override int GetHashCode() => GetHashCode(LanguagePrimitives.GenericEqualityComparer);

        /// <summary>
        /// Two values are equal only when both are the same case and carry the same item. The
        /// comparer argument is unused.
        /// </summary>
        public Boolean Equals(object obj, System.Collections.IEqualityComparer comp) =>
            (this is null) ? obj is null :
            (obj is CompletionCondition that) && ((this is AtLeastNRight) ? (that is AtLeastNRight) :
            !(that is AtLeastNRight)) && ((this is Streak this1) && (that is Streak that1) && this1.item == that1.item ? true :
            (this is AtLeastNRight this2) && (that is AtLeastNRight that2) && this2.item == that2.item ? true : false);

        /// <summary>
        /// Both cases produce the same text when the item is 1. Otherwise, AtLeastNRight(3) gives
        /// "Answer 3 variants correctly." and Streak(3) gives "Answer 3 variants in a row
        /// correctly."
        /// </summary>
        public string Instruction
        {
            get
            {
                if (this is AtLeastNRight nRight)
                {
                    switch (nRight.item)
                    {
                        case 1: return "Answer 1 variant correctly.";
                        default: return $"Answer {nRight.item} variants correctly.";
                    }
                }
                // Anything that is not AtLeastNRight is cast to Streak; a further subclass would
                // make this cast throw.
                var streak = (Streak)this;
                switch (streak.item)
                {
                    case 1: return "Answer 1 variant correctly.";
                    default: return $"Answer {streak.item} variants in a row correctly.";
                }
            }
        }

        public Boolean Equals(CompletionCondition obj) =>
                    this is null ? obj is null :
                    obj is CompletionCondition that && ((this is AtLeastNRight) ? (that is AtLeastNRight) :
                    !(that is AtLeastNRight)) && ((this is Streak this1) && (that is Streak that1) && this1.item == that1.item ? true :
                    (this is AtLeastNRight this2) && (that is AtLeastNRight that2) && this2.item == that2.item);
        /// <summary>
        /// Any argument that is not a CompletionCondition, null included, is unequal.
        /// </summary>
        public sealed override Boolean Equals(object obj) => obj is CompletionCondition that && Equals(that);
    }

    [System.Serializable]
    [RequireQualifiedAccess]
    public partial class RandomQuestionList
    {
        internal FSharpOption<string> title;
        /// <summary>
        /// Each question is paired with a frequency; only questions with a positive frequency
        /// appear in FrequenciesArray.
        /// </summary>
        internal FSharpList<Tuple<Double, RandomQuestion>> rqsFreq;
        internal Int32 code;
        internal CompletionCondition completion;
        internal FSharpList<Double> cumulative;
        internal Double totalMarks;
        internal FSharpList<RandomQuestion> rqs;
        internal FSharpList<Tag> tags;

        public FSharpOption<Tuple<RandomQuestion, Replacements>> GenerateNewRQAndReplacements(ImmutableArray<Replacements> replacementsToAvoid)
        {
            // Delegates the sampling to ClosureHelpers.TryGenerateNewRQ, passing 100 and the
            // replacements that should not be produced again.
            return ClosureHelpers.TryGenerateNewRQ(this, replacementsToAvoid, 100);
        }

        public FSharpOption<QuestionData> TryReproduceQData(Replacements r)
        {
            // The index check turns an out-of-range item, such as one from a list whose questions
            // have changed, into None instead of an exception.
            if (0 <= r.item && r.item < this.rqs.Length)
            {
                return this.rqs[r.item].TryReproduceQData(r.subs, null);
            }
            return null;
        }

        public FSharpList<RandomQuestion> RandomQuestions => rqs;

        /// <summary>
        /// Zero or negative frequencies are dropped, so positions in this array need not match
        /// positions in rqsFreq.
        /// </summary>
        public Double[] FrequenciesArray => this.rqsFreq.Select(t => t.Item1).Where(x => x > 0).ToArray();
        public Int32 Code => code;
        public CompletionCondition CompletionCondition => completion;
        public Double Marks => totalMarks;

        public FSharpOption<string> Title => title;

        /// <summary>
        /// Two lists are equal exactly when their codes match. Any other argument, null included,
        /// is never equal.
        /// </summary>
        public override Boolean Equals(object yObj) =>
            yObj is RandomQuestionList rql && this.code == rql.code;
        /// <summary>
        /// Hashing by code alone keeps hashes consistent with Equals.
        /// </summary>
        public override int GetHashCode() => code;
        public DifficultyModule.DisplayDifficulty DisplayDifficulty
        {
            get
            {
                // Combines the difficulties of all questions in the list into one displayable
                // value.
                return DifficultyModule.DisplayDifficulty.DisplayDifficultyFromItems(
                    ListModule.Map(FSharpFunc<RandomQuestion, Difficulty>.FromConverter(rq => rq.difficulty), rqs));
            }
        }
    }

    [System.Serializable]
    public partial class QorSampledRQL
    {
        /// <summary>
        /// Identifies either a fixed question by code, or a sampled list by its code together with
        /// the replacements that reproduce the variant.
        /// </summary>
        internal QorSampledRQLId qOrSampledRqlId;
        internal QuestionData qData;
        public FSharpOption<Replacements> ReplacementsOpt
        {
            get
            {
                // A fixed question has no replacements, so the result is None.
                if (qOrSampledRqlId is QorSampledRQLId.Q)
                {
                    return null;
                }
                // Any value that is not Q is treated as RQL; its replacements are what
                // TryReproduceSampledRQL needs to rebuild the same variant.
                var rqlId = ((QorSampledRQLId.RQL)qOrSampledRqlId).item;
                return FSharpOption<Replacements>.Some(rqlId.replacements);
            }
        }

        public Boolean ValidateAnswers(ImmutableArray<ImmutableArray<QuestionAnswer>> parsedAnswers)
        {
            // Lengths are compared first because Zip stops at the shorter sequence. For example, 3
            // parts with 2 answer groups would otherwise check only 2 parts; here the result is
            // false.
            return parsedAnswers.Length == qData.qparts.Length &&
                        qData.qparts.Zip(parsedAnswers, (q, pa) => q.ValidateAnswers(pa)).All(x => x);
        }
        public static QorSampledRQL FromQuestion(Question q) => new QorSampledRQL(QorSampledRQLId.NewQ(q.code), q.qData);
        public static FSharpOption<QorSampledRQL> TryReproduceFromRandomQuestion(RandomQuestion rq, RQLId rqlId)
        {
            return OptionModule.Map(
                FSharpFunc<QuestionData, QorSampledRQL>.FromConverter(qd => new QorSampledRQL(QorSampledRQLId.NewRQL(rqlId), qd)),
                rq.TryReproduceQData(rqlId.replacements.subs, null));
        }

        /// <summary>
        /// Chains two steps: sample a question and replacements from the list, then rebuild its
        /// data under those replacements. None from either step gives None, and the id stores the
        /// list code so the variant can be reproduced.
        /// </summary>
        public static FSharpOption<QorSampledRQL> TryGenerateSampledRQL(RandomQuestionList rql, ImmutableArray<Replacements> replacementsToAvoid)
        {
            return OptionModule.Bind(
                FSharpFunc<Tuple<RandomQuestion, Replacements>, FSharpOption<QorSampledRQL>>.FromConverter(newRQ =>
                {
                    var rqlId = RQLId.NewRqlId(newRQ.Item2, rql.code);
                    return OptionModule.Map(
                        FSharpFunc<QuestionData, QorSampledRQL>.FromConverter(qdata => new QorSampledRQL(QorSampledRQLId.NewRQL(rqlId), qdata)),
                        newRQ.Item1.TryReproduceQData(rqlId.replacements.subs, null));
                }),
                rql.GenerateNewRQAndReplacements(replacementsToAvoid));
        }

        /// <summary>
        /// Rebuilds a previously sampled variant from stored replacements; None if the index is out
        /// of range or the substitutions no longer validate.
        /// </summary>
        public static FSharpOption<QorSampledRQL> TryReproduceSampledRQL(RandomQuestionList rql, Replacements r)
        {
            return OptionModule.Map(
                FSharpFunc<QuestionData, QorSampledRQL>.FromConverter(qdata =>
                {
                    var rqlId = RQLId.NewRqlId(r, rql.code);
                    return new QorSampledRQL(QorSampledRQLId.NewRQL(rqlId), qdata);
                }),
                rql.TryReproduceQData(r));
        }

        public static RQLRecord RQLToRQLRecord(RandomQuestionList rql)
        {
            // Samples one variant with nothing to avoid, only to obtain representative main text
            // for the record.
            var sampledOpt = TryGenerateSampledRQL(rql, ImmutableArray<Replacements>.Empty);
            if (sampledOpt is null)
            {
                Log.Error("Unable to generate an instance of the RQL for code: " + rql.code.ToString(CultureInfo.InvariantCulture));
                // When no variant can be built, the failure is logged and the record keeps an
                // empty main text instead of failing.
                return new RQLRecord(rql.code, "", rql.title, rql.tags, rql.DisplayDifficulty);
            }
            var sampled = sampledOpt.Value;
            return new RQLRecord(rql.code, sampled.qData.mainTex, rql.title, rql.tags, rql.DisplayDifficulty);
        }
    }
}
