/*
 * Exposes predefined variable formulas and the special unit-vector characters under stable names,
 * and provides TryStripNegation, which removes one leading negation from a formula. The Variables
 * and SpecialVariableChars members forward to PredefinedVariables on each read. TryStripNegation
 * recurses only into the head of a product, and returns null, the F# None, when it finds no
 * negation.
 */
using System;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Mathematics.Results;
using AnswerEvaluation;

namespace Formulas
{
    /// <summary>
    /// Groups run alphabetically in threes, with y and z as a pair, then come the Greek groups,
    /// then the vector triple. The i, j and k vectors map to the first, second and third vector
    /// variables.
    /// </summary>
    public static class Variables
    {
        internal static Tuple<Formula, Formula, Formula> FormulaTripleOne => PredefinedVariables.VarsAToC;

        internal static Tuple<Formula, Formula, Formula> FormulaTripleTwo => PredefinedVariables.VarsDToF;

        internal static Tuple<Formula, Formula, Formula> FormulaTripleThree => PredefinedVariables.VarsGToI;

        internal static Tuple<Formula, Formula, Formula> FormulaTripleFour => PredefinedVariables.VarsJToL;

        internal static Tuple<Formula, Formula, Formula> FormulaTripleFive => PredefinedVariables.VarsMToO;

        internal static Tuple<Formula, Formula, Formula> FormulaTripleSix => PredefinedVariables.VarsPToR;

        internal static Tuple<Formula, Formula, Formula> FormulaTripleSeven => PredefinedVariables.VarsSToU;

        internal static Tuple<Formula, Formula, Formula> FormulaTripleEight => PredefinedVariables.VarsVToX;

        internal static Tuple<Formula, Formula> FormulaPairOne => PredefinedVariables.VarsYToZ;

        internal static Tuple<Formula, Formula, Formula> FormulaTripleNine => PredefinedVariables.VarsAlphaToGamma;

        internal static Tuple<Formula, Formula, Formula> FormulaTripleTen => PredefinedVariables.VarsDeltaToZeta;

        internal static Tuple<Formula, Formula, Formula> FormulaTripleEleven => PredefinedVariables.VarsEtaToIota;

        internal static Tuple<Formula, Formula, Formula> FormulaTripleTwelve => PredefinedVariables.VarsKappaToMu;

        internal static Tuple<Formula, Formula, Formula> FormulaTripleThirteen => PredefinedVariables.VarsXiToSigma;

        internal static Tuple<Formula, Formula, Formula> FormulaTripleFourteen => PredefinedVariables.VarsTauToChi;

        internal static Tuple<Formula, Formula> FormulaPairTwo => PredefinedVariables.VarsPhiToOmega;

        internal static Tuple<Formula, Formula, Formula> FormulaTripleFifteen => PredefinedVariables.VecVars;

        public static Formula kVec => PredefinedVariables.VecVarsThird;

        public static Formula jVec => PredefinedVariables.VecVarsSecond;

        public static Formula iVec => PredefinedVariables.VecVarsFirst;
    }

    /// <summary>
    /// 数式処理に使われる特殊な文字
    /// </summary>
    public static partial class SpecialVariableChars
    {
        /// <summary>
        /// These are the characters that SymbolTables.isVecChar tests and that BoldVectorSymbols
        /// produces.
        /// </summary>
        internal static Tuple<char, char, char> VecCharTriple => PredefinedVariables.CircledVecChars;

        public static char kVecChar => PredefinedVariables.KVecChar;

        public static char jVecChar => PredefinedVariables.JVecChar;

        public static char iVecChar => PredefinedVariables.IVecChar;
    }

    [AutoOpen]
    public static class FormulaExtensions
    {
        /// <summary>
        /// Tries three cases in order. First, a non-empty product whose first factor can itself be
        /// stripped, e.g. Product[Neg(y), x] becomes Product[y, x]. Second, a Result starting with
        /// a minus, which is negated. Third, a Neg unary, which returns its operand. Anything else,
        /// including a product whose head has no negation, gives null.
        /// </summary>
        public static FSharpOption<Formula> TryStripNegation(Formula f)
        {
            Formula.Product product;
            FSharpList<Formula> fSharpList;
            FSharpOption<Formula> fSharpOption;
            // TailOrNull is null only for the empty list, so this check ensures a head exists
            // before recursing on it.
            if (f.Tag == Formula.Tags.Product
                && (product = (Formula.Product)f).item.TailOrNull != null
                && (fSharpOption = TryStripNegation((fSharpList = product.item).HeadOrDefault)) != null)
            {
                Formula value = fSharpOption.Value;
                FSharpList<Formula> tail = fSharpList.TailOrNull;
                // The tail is reused unchanged, so only one sign is removed across the whole
                // product.
                return FSharpOption<Formula>.Some(Formula.NewProduct(FSharpList<Formula>.Cons(value, tail)));
            }
            Mathematics.Results.Result result;
            if (f.Tag == Formula.Tags.Result
                && (result = ((Formula.Result)f).item).StartsWithMinus)
            {
                return FSharpOption<Formula>.Some(Formula.NewResult(-result));
            }
            Formula.UnaryFormula f2;
            if (f.Tag == Formula.Tags.F1
                && (f2 = (Formula.UnaryFormula)f).item1 == Univariate.Neg)
            {
                return FSharpOption<Formula>.Some(f2.item2);
            }
            return null;
        }
    }
}
