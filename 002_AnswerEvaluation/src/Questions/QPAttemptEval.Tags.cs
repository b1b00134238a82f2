namespace Questions
{
    public partial class QPAttemptEval
    {
        public static class Tags
        {
            public const int Right = RightTag;
            public const int Wrong = WrongTag;
            public const int GaveUp = GaveUpTag;
            public const int RightButNotFinal = RightButNotFinalTag;
        }

        /// <summary>
        /// One evaluation for several answered items: Right when all are right, the first Wrong
        /// when one is wrong, GaveUp when one was given up, and otherwise right but not final,
        /// for Unsimplified only when every unfinished item is Unsimplified.
        /// </summary>
        public static QPAttemptEval Merge(System.Collections.Immutable.ImmutableArray<QPAttemptEval> evaluations)
        {
            QPIncompleteness first = null;
            bool allUnsimplified = true;
            foreach (var e in evaluations)
            {
                if (e._tag == WrongTag) return e;
            }
            foreach (var e in evaluations)
            {
                if (e._tag == GaveUpTag) return e;
            }
            foreach (var e in evaluations)
            {
                if (e is RightButNotFinal r)
                {
                    if (first == null) first = r.item;
                    if (!r.item.Equals(QPIncompleteness.Unsimplified)) allUnsimplified = false;
                }
            }
            if (first == null) return Right;
            return NewRightButNotFinal(allUnsimplified ? QPIncompleteness.Unsimplified : first);
        }
    }
}
