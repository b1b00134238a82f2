using System;
using System.Collections.Immutable;
using System.Linq;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Questions;

namespace ViewModel.Question
{
    using QP = Questions.Question2;
    ///Viewmodel for a possible parse as a QuestionPart of a UIValue.
    ///The logic here is: Since we have awarded marks, don't bother checking other parses, and don't allow the editor to change it.
    [Serializable]
    public class UIQPVM
    {
        internal FSharpOption<bool> topLevel;
        internal ImmutableArray<Tuple<QPAns, QPAttemptEval>> prevAnswersAndEvals;

        public UIQPVM(FSharpOption<bool> topLevel, ImmutableArray<Tuple<QPAns, QPAttemptEval>> prevAnswersAndEvals)
        {
            this.topLevel = topLevel;
            this.prevAnswersAndEvals = prevAnswersAndEvals;
        }

        /// <summary>
        /// Combines only the evaluations of earlier attempts, not their answers. Returns false when
        /// EvaluateQPEvals yields no value.
        /// </summary>
        public bool ShowSeparatorForScalarQP()
        {
            FSharpValueOption<QPEval> evaluation = QPEval.EvaluateQPEvals(
                FSUtils.ImmArray.map<Tuple<QPAns, QPAttemptEval>, QPAttemptEval>(
                    FuncConvert.FromFunc<Tuple<QPAns, QPAttemptEval>, QPAttemptEval>(answerAndEval => answerAndEval.Item2),
                    prevAnswersAndEvals));
            if (evaluation.IsSome)
            {
                return evaluation.Value.IsOkAndNotEqAnswerToScalar;
            }
            return false;
        }

        public bool AllowEqAnswer(NamedVarCond nvc)
        {
            bool defaultTopLevelVal = true; //The primary question form should not be overwritten
            // An absent topLevel counts as true, so only an explicit false blocks the equation
            // answer by itself.
            bool topLevelVal = Operators.DefaultArg(topLevel, defaultTopLevelVal);
            // Any earlier OK answer not equal to the scalar, or a disabled condition, blocks it
            // whatever topLevel says.
            if (prevAnswersAndEvals.Any(answerAndEval => answerAndEval.Item2.IsOkAndNotEqAnswerToScalar)
                || nvc.Equals(NamedVarCond.Disabled))
            {
                return false;
            }
            return topLevelVal;
        }

        public FSharpOption<char> PreviousEqFreeVar(FSharpSet<char> boundVars)
        {
            // Free variables of each earlier answer, excluding boundVars. Entries for which the
            // chooser yields nothing are skipped.
            ImmutableArray<FSharpSet<char>> freeVars =
                FSUtils.ImmArray.chooseV<Tuple<QPAns, QPAttemptEval>, FSharpSet<char>>(
                    new GraphRendering.Functions.FreeVariablesExcluding(boundVars),
                    prevAnswersAndEvals);
            // An F# set lists its elements in ascending order, so this gives the smallest free
            // variable over all answers. For example {'y'} and {'x','y'} give 'x'. Gives None when
            // there are none.
            return ListModule.TryHead(SetModule.ToList(SetModule.UnionMany(freeVars)));
        }
    }

    ///The UIValue given should not be changeable. You can just copy the reference up until the point it gets replaced by a constant
    ///Viewmodel for a QuestionPart that must be displayed but is not a suggested display of a QA or a derived DependentVar.
    [Serializable]
    public class FixedAnsEvalVM
    {
        internal double qpMarks;
        internal QP qp;
        internal ImmutableArray<Tuple<QPAns, QPAttemptEval>> prevAnswersAndEvals;
        internal Questions.QPEval evaluation;
        internal QPAns ans;
        internal System.Drawing.Color tint;

        public FixedAnsEvalVM(double qpMarks, QP qp, ImmutableArray<Tuple<QPAns, QPAttemptEval>> prevAnswersAndEvals, Questions.QPEval evaluation, QPAns ans)
        {
            this.qpMarks = qpMarks;
            this.qp = qp;
            this.prevAnswersAndEvals = prevAnswersAndEvals;
            this.evaluation = evaluation;
            this.ans = ans;
            // The tint is fixed here from the evaluation passed in. Color returns this stored
            // value and never recomputes it.
            switch (evaluation.Tag)
            {
                // The tags are those of QPEval: right answers green, corrected ones blue,
                // unfinished forms orange, and wrong or given-up answers grey.
                case Questions.QPEval.Tags.Right:                        tint = System.Drawing.Color.PaleGreen; break;
                case Questions.QPEval.Tags.Corrected:                    tint = System.Drawing.Color.LightBlue; break;
                case Questions.QPEval.Tags.RightButNotFinal:             tint = System.Drawing.Color.Orange; break;
                case Questions.QPEval.Tags.CorrectedButNotFinal:         tint = System.Drawing.Color.Orange; break;
                case Questions.QPEval.Tags.GaveUp:
                case Questions.QPEval.Tags.Wrong:
                default:                                                 tint = System.Drawing.Color.LightGray; break;
            }
        }

        public System.Drawing.Color Color => tint;
        public QP QP => qp;
        public QPAns Ans => ans;
        public Questions.QPEval QPEval => evaluation;

        /// <summary>
        /// Only right and corrected answers are left uncrossed. Every other tag is crossed out,
        /// including the right-but-not-final forms.
        /// </summary>
        public bool IsCrossedOut
        {
            get
            {
                switch (evaluation.Tag)
                {
                    case Questions.QPEval.Tags.Right:
                    case Questions.QPEval.Tags.Corrected:
                        return false;
                    default:
                        return true;
                }
            }
        }

        public string ScoreLabelText
        {
            get
            {
                // A final mark shows the score for qpMarks. Otherwise the maximum is shown in
                // invariant culture, so qpMarks 2.5 gives "-/2.5".
                if (evaluation.MarkIsFinal) return evaluation.Score(qpMarks).ToString();
                else return "-/" + qpMarks.ToString(System.Globalization.CultureInfo.InvariantCulture);
            }
        }

        /// <summary>
        /// Only an OK evaluation can have a separator. The flag picks which earlier answers count:
        /// those not equal to the scalar, or all score-affecting ones.
        /// </summary>
        public bool ShouldShowSeparator(bool ignorePrevOkEquations)
        {
            if (evaluation.IsOK)
            {
                if (ignorePrevOkEquations)
                {
                    return prevAnswersAndEvals.Any(answerAndEval => answerAndEval.Item2.IsOkAndNotEqAnswerToScalar);
                }
                else return prevAnswersAndEvals.Any(answerAndEval => answerAndEval.Item2.IsOkAndScoreAffecting);
            }
            else return false;
        }
    }
}
