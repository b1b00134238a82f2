/*
 * Supplies the Invoke bodies of function objects that turn quiz answers, float properties,
 * formulas, formula properties and statements into strings, plus an equality test on doubles. Most
 * of them defer to ToString. Formulas go through TeX.Display.formulaDefault. The choice closure
 * forwards each case to the shared Instance of the matching single-type closure, so a choice
 * renders exactly as its float or formula would on its own.
 */
using System;
using Microsoft.FSharp.Core;
using EduTypes;
using Formulas;
using Questions;

namespace AnswerEvaluation
{
    internal static partial class QuizHelpers
    {
        internal sealed partial class IndexedAnswerToString
        {
            /// <summary>
            /// The answer's text, or an empty string when there is none.
            /// </summary>
            public override string Invoke(Tuple<int, FSharpOption<QPAns>> indexedAnswer) =>
                indexedAnswer.Item2 == null ? "" : indexedAnswer.Item2.Value.ToString();
        }

        internal sealed partial class FloatPropertiesToString
        {
            public override string Invoke(FloatProperties fp) => fp.ToString();
        }

        internal sealed partial class FormulaToString
        {
            public override string Invoke(Formula f) => TeX.Display.formulaDefault.Invoke(f);
        }

        internal sealed partial class FormulaChoiceToString
        {
            /// <summary>
            /// A Choice1Of2 holds FloatProperties and is rendered by FloatPropertiesToString; any
            /// other value is cast to Choice2Of2 and rendered as a formula.
            /// </summary>
            public override string Invoke(FSharpChoice<FloatProperties, Formula> choice) =>
                choice is FSharpChoice<FloatProperties, Formula>.Choice1Of2 fl
                    ? FloatPropertiesToString.Instance.Invoke(fl.Item)
                    : FormulaToString.Instance.Invoke(((FSharpChoice<FloatProperties, Formula>.Choice2Of2)choice).Item);
        }
    }

    internal static partial class FormulaOperations
    {
        internal sealed partial class FormulaPropertyToString
        {
            /// <summary>
            /// Gives the full text of the value, fields included, where FormulaPropertyLabel below
            /// gives only the runtime type name.
            /// </summary>
            public override string Invoke(FormulaProperty fp) => fp.ToString();
        }

        /// <summary>
        /// The name of the property's case.
        /// </summary>
        internal sealed partial class FormulaPropertyLabel
        {
            /// <summary>
            /// GetType().Name carries no field values, so two properties of the same case with
            /// different fields get the same label.
            /// </summary>
            public override string Invoke(FormulaProperty fp) => fp.GetType().Name;
        }

        internal sealed partial class StatementText
        {
            public override string Invoke(Statement s) => s.ToString();
        }

        /// <summary>
        /// The name of the statement's case.
        /// </summary>
        internal sealed partial class StatementLabel
        {
            /// <summary>
            /// As with FormulaPropertyLabel, statements of the same case with different contents
            /// share one label.
            /// </summary>
            public override string Invoke(Statement s) => s.GetType().Name;
        }
    }
}

namespace Mathematics
{
    public static partial class Statistics
    {
        public static partial class UnivariateData
        {
            internal sealed partial class ScalarPredicate
            {
                /// <summary>
                /// True for items equal to x.
                /// </summary>
                public override bool Invoke(double y) => y == x;
            }
        }
    }
}
