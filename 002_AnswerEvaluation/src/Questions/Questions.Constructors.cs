/*
 * Constructors and read-only accessors for question, attempt and random-list types. Each
 * constructor stores its arguments unchanged, except RandomQuestionList's, which also derives the
 * bare questions, the cumulative weight shares and the merged tags from its weighted list. The
 * attempt types nest. QPAttemptData holds the time, answer and hint flag of one attempt.
 * QorSampledRQLAttempts groups these by part for one question or sampled variant, and RQLAttempts
 * gathers those for a whole list. QorSampledRQLAttempt carries the same data flat, together with
 * the id and part number.
 */
using System;
using System.Collections.Immutable;
using System.Linq;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using EduTypes;
using Formulas;
using GraphTypes;
using FSUtils;
using Mathematics.SymbolicAlgebra.Simplification;

namespace Questions
{
    public partial class RQPart
    {
        public RQPart(QPF qpf, FormulaTerm ft, FSharpList<SS> solutions, SimplificationLevel simplification, double partMarks, FSharpOption<FormulaTerm> hintOption)
        {
            this.qpf = qpf;
            this.ft = ft;
            this.solutions = solutions;
            this.simplification = simplification;
            this.partMarks = partMarks;
            this.hintOption = hintOption;
        }

        public SimplificationLevel Simplification => simplification;
    }

    public partial class RandomQuestion
    {
        /// <summary>
        /// Stores the arguments unchanged; gpanel is None for a question without a panel, and hints
        /// holds question-level hints, separate from each part's hintOption.
        /// </summary>
        public RandomQuestion(FSharpList<Tag> tags, FSharpList<RQPart> rqParts, RandomSubstitution randomSubstitution, FormulaTerm mainTex,
            FSharpOption<GPanel> gpanel, Difficulty difficulty, FSharpList<FormulaTerm> hints, ImmutableArray<Link> links)
        {
            this.tags = tags;
            this.rqParts = rqParts;
            this.randomSubstitution = randomSubstitution;
            this.mainTex = mainTex;
            this.gpanel = gpanel;
            this.difficulty = difficulty;
            this.hints = hints;
            this.links = links;
        }

        public FSharpList<FormulaTerm> Hints => hints;
    }

    public partial class RandomQuestionList
    {
        /// <summary>
        /// Each question comes with its weight. The cumulative shares of the weights pick a
        /// question at random, and the tags are those of the questions, each once.
        /// </summary>
        public RandomQuestionList(FSharpOption<string> title, FSharpList<Tuple<double, RandomQuestion>> rqsFreq, int code, CompletionCondition completion, double totalMarks)
        {
            this.title = title;
            this.rqsFreq = rqsFreq;
            this.code = code;
            this.completion = completion;
            this.totalMarks = totalMarks;
            // rqs keeps only the questions, in the same order as rqsFreq, so index i of rqs,
            // rqsFreq and cumulative all refer to the same question.
            this.rqs = ListModule.Map(FSharpFunc<Tuple<double, RandomQuestion>, RandomQuestion>.FromConverter(t => t.Item2), rqsFreq);
            // Negative weights are clamped to zero, so they add nothing to the total or to any
            // share.
            double total = rqsFreq.Sum(t => Math.Max(t.Item1, 0.0));
            double running = 0.0;
            var cumulative = new System.Collections.Generic.List<double>();
            // Each entry is the running fraction of the total up to and including that question;
            // e.g. weights 2, -1, 2 give total 4 and shares 0.5, 0.5, 1.0, so the clamped question
            // gets a zero-width share.
            foreach (var t in rqsFreq)
            {
                running += Math.Max(t.Item1, 0.0);
                // When every weight is zero or negative, total is 0 and each share is set to 1.0
                // instead of dividing by zero.
                cumulative.Add(total > 0.0 ? running / total : 1.0);
            }
            // The last share is exactly 1, so a draw below 1 always finds a question.
            if (cumulative.Count > 0)
                cumulative[cumulative.Count - 1] = 1.0;
            this.cumulative = ListModule.OfSeq(cumulative);
            // Reads each question's tags field, set by the RandomQuestion constructor, and drops
            // repeats across questions.
            this.tags = ListModule.OfSeq(this.rqs.SelectMany(rq => rq.tags).Distinct());
        }

        public FSharpList<Tuple<double, RandomQuestion>> RQsFreq => rqsFreq;
        public FSharpList<Tag> Tags => tags;
    }

    public partial class QorSampledRQL
    {
        public QorSampledRQL(QorSampledRQLId qOrSampledRqlId, QuestionData qData)
        {
            this.qOrSampledRqlId = qOrSampledRqlId;
            this.qData = qData;
        }

        public QorSampledRQLId QorSampledRqlId => qOrSampledRqlId;
        public QuestionData QData => qData;
    }

    public partial class QPAttemptData
    {
        public QPAttemptData(Instant timestamp, QPAns ans, bool hintUsed)
        {
            this.timestamp = timestamp;
            this.ans = ans;
            this.hintUsed = hintUsed;
        }

        public Instant Timestamp => timestamp;
        public QPAns Answer => ans;
        public bool HintUsed => hintUsed;
    }

    public partial class QorSampledRQLAttempt
    {
        /// <summary>
        /// Unlike QPAttemptData, this flat record carries its own id and part number, so one
        /// attempt identifies its question or variant and part without any grouping.
        /// </summary>
        public QorSampledRQLAttempt(QorSampledRQLId qOrSampledRQLId, short partNumber, Instant timestamp, QPAns ans, bool hintUsed)
        {
            this.qOrSampledRQLId = qOrSampledRQLId;
            this.partNumber = partNumber;
            this.timestamp = timestamp;
            this.ans = ans;
            this.hintUsed = hintUsed;
        }

        public QorSampledRQLId QOrSampledRQLId => qOrSampledRQLId;
        public short PartNumber => partNumber;
        public Instant Timestamp => timestamp;
        public QPAns Answer => ans;
        public bool HintUsed => hintUsed;
    }
}

namespace Questions.Attempts
{
    public partial class QorSampledRQLAttempts
    {
        /// <summary>
        /// attemptDataByQPart pairs each part with the attempts made on it, kept in the order the
        /// caller gives.
        /// </summary>
        public QorSampledRQLAttempts(QorSampledRQL sampledRql, ImmutableArray<Tuple<QPart, ImmutableArray<QPAttemptData>>> attemptDataByQPart)
        {
            this.SampledRql = sampledRql;
            this.attemptDataByQPart = attemptDataByQPart;
        }

        public QorSampledRQL QorSampledRQL => SampledRql;
        public ImmutableArray<Tuple<QPart, ImmutableArray<QPAttemptData>>> AttemptDataByQPart => attemptDataByQPart;
    }

    public partial class RQLAttempts
    {
        /// <summary>
        /// qas holds one attempts entry per question or sampled variant of the list, as given.
        /// </summary>
        public RQLAttempts(RandomQuestionList rql, ImmutableArray<QorSampledRQLAttempts> qas)
        {
            this.rql = rql;
            this.qas = qas;
        }

        public RandomQuestionList RQL => rql;
        public ImmutableArray<QorSampledRQLAttempts> QAs => qas;
    }
}
