namespace Questions
{
    public partial class QPEval
    {
        public bool IsWrong => _tag == Tags.Wrong;
        public bool IsGaveUp => _tag == Tags.GaveUp;
        public bool IsCorrected => _tag == Tags.Corrected;
        public bool IsRightButNotFinal => _tag == Tags.RightButNotFinal;
        public bool IsCorrectedButNotFinal => _tag == Tags.CorrectedButNotFinal;
    }

    public partial class QPAttemptEval
    {
        /// <summary>
        /// Right, or right but not final for a reason other than being the equation whose answer
        /// is the scalar (as QPEval.IsOkAndNotEqAnswerToScalar).
        /// </summary>
        public bool IsOkAndNotEqAnswerToScalar
        {
            get
            {
                if (this is RightButNotFinal k) return !k.item.IsEquationAnswerToScalar;
                return _tag == RightTag;
            }
        }

        /// <summary>
        /// Every ok attempt (right, or right but not final) enters the part's evaluation.
        /// </summary>
        public bool IsOkAndScoreAffecting => IsOk;
    }
}
