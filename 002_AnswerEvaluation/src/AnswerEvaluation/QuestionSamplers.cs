/*
 * Function objects that F# sequence and option code can call: one checks a single answer against a
 * question, one checks every answer of a part, and three build or try to reproduce sampled
 * random-question-list entries. PartAnswersValidator creates a ValidityPredicate per call and
 * hands it to SeqModule.ForAll. The other classes capture a list, id or replacements in public
 * fields at construction and combine them with the argument passed to Invoke.
 */
using System;
using System.Collections.Immutable;
using System.Diagnostics;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Questions;

namespace AnswerEvaluation
{
    internal static class QuestionSamplers
    {

        [Serializable]
        internal sealed class ValidityPredicate : FSharpFunc<Questions.QPAns, bool>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public Question2 objectArg;
            [DebuggerNonUserCode()]
            internal ValidityPredicate(Question2 objectArg)
            {
                this.objectArg = objectArg;
            }
            /// <summary>
            /// Delegates to IsValid on the captured question, so the result depends only on that
            /// question and this answer.
            /// </summary>
            public override bool Invoke(Questions.QPAns arg00)
            {
                return this.objectArg.IsValid(arg00);
            }
        }

        [Serializable]
        internal sealed class PartAnswersValidator : Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<Questions.QPart, ImmutableArray<Questions.QPAns>, bool>
        {
            [DebuggerNonUserCode()]
            internal PartAnswersValidator()
            {
            }
            /// <summary>
            /// Wraps the part's question in a new ValidityPredicate and asks SeqModule.ForAll
            /// whether every answer passes; ForAll yields true for an empty sequence, so a part
            /// with no answers counts as valid.
            /// </summary>
            public override bool Invoke(Questions.QPart qpart, ImmutableArray<Questions.QPAns> partAnswers)
            {
                Question2 a = qpart.qp;
                return SeqModule.ForAll<Questions.QPAns>(new QuestionSamplers.ValidityPredicate(a), partAnswers);
            }
            /// <summary>
            /// The class holds no fields, so this single shared instance can serve every call.
            /// </summary>
            internal static readonly QuestionSamplers.PartAnswersValidator Instance =  new QuestionSamplers.PartAnswersValidator();
        }

        [Serializable]
        internal sealed class SampledRqlFactory : FSharpFunc<Questions.QuestionData, Questions.QorSampledRQL>
        {
            public Questions.RQLId RqlId;
            [DebuggerNonUserCode()]
            internal SampledRqlFactory(Questions.RQLId rqlId)
            {
                this.RqlId = rqlId;
            }
            /// <summary>
            /// Tags the captured id as the RQL case of QorSampledRQLId and pairs it with the given
            /// question data.
            /// </summary>
            public override Questions.QorSampledRQL Invoke(Questions.QuestionData qData)
            {
                return new Questions.QorSampledRQL(Questions.QorSampledRQLId.NewRQL(this.RqlId), qData);
            }
        }

        [Serializable]
        internal sealed class RandomQuestionReproducer : FSharpFunc<Tuple<Questions.RandomQuestion, Questions.Replacements>, FSharpOption<Questions.QorSampledRQL>>
        {
            public Questions.RandomQuestionList QuestionList;
            [DebuggerNonUserCode()]
            internal RandomQuestionReproducer(Questions.RandomQuestionList rql)
            {
                this.QuestionList = rql;
            }
            /// <summary>
            /// Builds an RQL id from the captured list's code and the tuple's replacements, then
            /// leaves it to TryReproduceFromRandomQuestion whether an entry results, returned as an
            /// option.
            /// </summary>
            public override FSharpOption<Questions.QorSampledRQL> Invoke(Tuple<Questions.RandomQuestion, Questions.Replacements> tupledArg)
            {
                Questions.RandomQuestion item = tupledArg.Item1;
                Questions.Replacements item2 = tupledArg.Item2;
                return Questions.QorSampledRQL.TryReproduceFromRandomQuestion(item, new Questions.RQLId(this.QuestionList.code, item2));
            }
        }

        [Serializable]
        internal sealed class SampledRqlCreator : FSharpFunc<Questions.QuestionData, Questions.QorSampledRQL>
        {
            public Questions.RandomQuestionList QuestionList;
            public Questions.Replacements Replacements;
            [DebuggerNonUserCode()]
            internal SampledRqlCreator(Questions.RandomQuestionList rql, Questions.Replacements r)
            {
                this.QuestionList = rql;
                this.Replacements = r;
            }
            /// <summary>
            /// Gives the same shape of result as SampledRqlFactory, but builds a new RQLId from the
            /// list code and replacements on each call.
            /// </summary>
            public override Questions.QorSampledRQL Invoke(Questions.QuestionData qData)
            {
                return new Questions.QorSampledRQL(Questions.QorSampledRQLId.NewRQL(new Questions.RQLId(this.QuestionList.code, this.Replacements)), qData);
            }
        }

    }
}
