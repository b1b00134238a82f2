/*
 * Builds the English feedback sentences shown when an answer is right so far but incomplete.
 * instruction turns each incompleteness case into an imperative sentence, while
 * lowerCaseRequirement turns it into a lower-case clause that correctedStr and
 * rightButIncompleteStr append to their own openings. The substitution case names its remaining
 * variables through remainingVariablesStr, which CharToStringConverter helps by turning each
 * variable into a string.
 */
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;

using FSUtils;

namespace Questions
{
    public static class QPIncompletenessModule
    {
        public static string remainingVariablesStr(FSharpSet<char> s)
        {
            // F# Set.toList returns elements in ascending order, so variables are named in sorted
            // order, e.g. {'y','x'} lists x before y.
            FSharpList<char> l = SetModule.ToList(s);
            // Exactly one variable gives the singular, e.g. "the variable x"; any other count,
            // including zero, takes the plural branch through combineStringsWithAnds.
            if (l.Length == 1)
                return "the variable " + l.Head.ToString();
            return "the variables " + Misc.combineStringsWithAnds(ListModule.Map<char, string>(CharToStringConverter.CharToStringConverterInstance, l));
        }

        public static string instruction(QPIncompleteness qpi)
        {
            // Each listed tag maps to a fixed sentence; any other tag is treated as
            // SubstitutionNeeded and cast, which throws for a case of another kind.
            switch (qpi.Tag)
            {
                case QPIncompleteness.Tags.AnswerMustBeSimplified: return "Simplify your answer.";
                case QPIncompleteness.Tags.AnswerMustSatisfyRequirement: return "Satisfy the requirement.";
                case QPIncompleteness.Tags.AnswerMustBeInteger: return "Express your answer as an integer.";
                case QPIncompleteness.Tags.AnswerMustBeDecimal: return "Express your answer as a decimal number.";
                case QPIncompleteness.Tags.AnswerRequiresCorrectForm: return "Put your answer in the right form.";
                case QPIncompleteness.Tags.AnswerRequiresCorrectPrecision: return "Give your answer to the right precision.";
                case QPIncompleteness.Tags.IncorrectAnswerReminder: return "Right so far. Keep going.";
                case QPIncompleteness.Tags.NoFinalAnswerHasBeenGiven: return "Solve the equation.";
                default:
                    var these = ((QPIncompleteness.SubstitutionNeeded)qpi)._variables;
                    // E.g. a single remaining variable x gives "Substitute for the variable x."
                    return "Substitute for " + remainingVariablesStr(these) + ".";
            }
        }

        // Required to amend things like "we are still missing ...".
        internal static string lowerCaseRequirement(QPIncompleteness qpi)
        {
            // Each clause is lower-case and ends with a period, so it completes a sentence opened
            // by a caller's prefix; unlisted tags are cast to SubstitutionNeeded as in
            // instruction.
            switch (qpi.Tag)
            {
                case QPIncompleteness.Tags.AnswerMustBeSimplified: return "it needs to be simplified.";
                case QPIncompleteness.Tags.AnswerMustSatisfyRequirement: return "it needs to satisfy the requirement.";
                case QPIncompleteness.Tags.AnswerMustBeInteger: return "the final answer should be an integer.";
                case QPIncompleteness.Tags.AnswerMustBeDecimal: return "the final answer should be a real number.";
                case QPIncompleteness.Tags.AnswerRequiresCorrectForm: return "not in the required form.";
                case QPIncompleteness.Tags.AnswerRequiresCorrectPrecision: return "not expressed to the right precision.";
                case QPIncompleteness.Tags.IncorrectAnswerReminder: return "a final answer is needed.";
                case QPIncompleteness.Tags.NoFinalAnswerHasBeenGiven: return "the equation needs solving.";
                default:
                    var these = ((QPIncompleteness.SubstitutionNeeded)qpi)._variables;
                    return remainingVariablesStr(these) + " need to be substituted for.";
            }
        }

        public static string correctedStr(QPIncompleteness qpi) =>
            "You corrected your answer but " + lowerCaseRequirement(qpi);

        /// <summary>
        /// E.g. AnswerMustBeInteger gives "Right so far but the final answer should be an integer."
        /// </summary>
        public static string rightButIncompleteStr(QPIncompleteness qpi) =>
            "Right so far but " + lowerCaseRequirement(qpi);

        [System.Serializable]
        internal sealed class CharToStringConverter : FSharpFunc<char, string>
        {
            internal CharToStringConverter() { }

            /// <summary>
            /// Lets ListModule.Map turn each variable character into a one-character string.
            /// </summary>
            public override string Invoke(char c) => c.ToString();

            internal static readonly CharToStringConverter CharToStringConverterInstance = new CharToStringConverter();
        }
    }
}
