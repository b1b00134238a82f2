namespace Questions
{
    public abstract partial class QPF
    {
        /// <summary>
        /// True when the random values subs make this template a concrete question part: every
        /// formula it needs substitutes, simplifies and, where the answer is a number, evaluates.
        /// </summary>
        public bool IsValidContext(Mathematics.SymbolicAlgebra.Substitution.Substitutions subs)
        {
            return this.ReplaceAndEval(subs).IsSome;
        }
    }
}
