/*
 * Holds ready-made variable formulas as static read-only fields, grouped in threes along the Latin
 * letters, then the Greek letters, then the vector characters. Each group appears in two forms.
 * One is a tuple built here by calling Formula.NewVar on literal characters. The other is a set of
 * single fields copied from the matching numbered tuple in Variables, or, for the char fields,
 * from SpecialVariableChars.VecCharTriple. All values are set once, when the class is first used,
 * and cannot be reassigned afterwards.
 */
using System;
using Formulas;

namespace AnswerEvaluation
{
    #region Predefined variable groups

    /// <summary>
    /// Holds only static readonly fields. C# runs their initializers in the order written the first
    /// time any member is touched, and reading Variables or SpecialVariableChars triggers those
    /// classes' own static setup first.
    /// </summary>
    internal static class PredefinedVariables
    {
        // ----- Separately defined variable sequences -----
        internal static readonly Tuple<char, char, char> CircledVecChars =
            new Tuple<char, char, char>('ⓘ', 'ⓙ', 'ⓚ');

        /// <summary>
        /// The three chars are listed last item first, but each reads its own item of
        /// VecCharTriple, so the listing order does not change any value.
        /// </summary>
        internal static readonly char KVecChar = SpecialVariableChars.VecCharTriple.Item3;
        internal static readonly char JVecChar = SpecialVariableChars.VecCharTriple.Item2;
        internal static readonly char IVecChar = SpecialVariableChars.VecCharTriple.Item1;

        /// <summary>
        /// The tuple items come from Formula.NewVar calls made here, while the single fields below
        /// read Variables.FormulaTripleOne instead, so editing one source does not update the
        /// other.
        /// </summary>
        internal static readonly Tuple<Formula, Formula, Formula> VarsAToC =
            new Tuple<Formula, Formula, Formula>(Formula.NewVar('a'), Formula.NewVar('b'), Formula.NewVar('c'));

        /// <summary>
        /// Item3, Item2 and Item1 of Variables.FormulaTripleOne go to Third, Second and First; what
        /// each holds is whatever Variables put in that triple.
        /// </summary>
        internal static readonly Formula VarsAToCThird = Variables.FormulaTripleOne.Item3;
        internal static readonly Formula VarsAToCSecond = Variables.FormulaTripleOne.Item2;
        internal static readonly Formula VarsAToCFirst = Variables.FormulaTripleOne.Item1;

        /// <summary>
        /// Each later Latin group follows the same pattern and pairs with the next numbered triple
        /// in Variables: d to f with Two, g to i with Three, and so on up to v to x with Eight.
        /// </summary>
        internal static readonly Tuple<Formula, Formula, Formula> VarsDToF =
            new Tuple<Formula, Formula, Formula>(Formula.NewVar('d'), Formula.NewVar('e'), Formula.NewVar('f'));

        internal static readonly Formula VarsDToFThird = Variables.FormulaTripleTwo.Item3;
        internal static readonly Formula VarsDToFSecond = Variables.FormulaTripleTwo.Item2;
        internal static readonly Formula VarsDToFFirst = Variables.FormulaTripleTwo.Item1;

        internal static readonly Tuple<Formula, Formula, Formula> VarsGToI =
            new Tuple<Formula, Formula, Formula>(Formula.NewVar('g'), Formula.NewVar('h'), Formula.NewVar('i'));

        internal static readonly Formula VarsGToIThird = Variables.FormulaTripleThree.Item3;
        internal static readonly Formula VarsGToISecond = Variables.FormulaTripleThree.Item2;
        internal static readonly Formula VarsGToIFirst = Variables.FormulaTripleThree.Item1;

        internal static readonly Tuple<Formula, Formula, Formula> VarsJToL =
            new Tuple<Formula, Formula, Formula>(Formula.NewVar('j'), Formula.NewVar('k'), Formula.NewVar('l'));

        internal static readonly Formula VarsJToLThird = Variables.FormulaTripleFour.Item3;
        internal static readonly Formula VarsJToLSecond = Variables.FormulaTripleFour.Item2;
        internal static readonly Formula VarsJToLFirst = Variables.FormulaTripleFour.Item1;

        internal static readonly Tuple<Formula, Formula, Formula> VarsMToO =
            new Tuple<Formula, Formula, Formula>(Formula.NewVar('m'), Formula.NewVar('n'), Formula.NewVar('o'));

        internal static readonly Formula VarsMToOThird = Variables.FormulaTripleFive.Item3;
        internal static readonly Formula VarsMToOSecond = Variables.FormulaTripleFive.Item2;
        internal static readonly Formula VarsMToOFirst = Variables.FormulaTripleFive.Item1;

        internal static readonly Tuple<Formula, Formula, Formula> VarsPToR =
            new Tuple<Formula, Formula, Formula>(Formula.NewVar('p'), Formula.NewVar('q'), Formula.NewVar('r'));

        internal static readonly Formula VarsPToRThird = Variables.FormulaTripleSix.Item3;
        internal static readonly Formula VarsPToRSecond = Variables.FormulaTripleSix.Item2;
        internal static readonly Formula VarsPToRFirst = Variables.FormulaTripleSix.Item1;

        internal static readonly Tuple<Formula, Formula, Formula> VarsSToU =
            new Tuple<Formula, Formula, Formula>(Formula.NewVar('s'), Formula.NewVar('t'), Formula.NewVar('u'));

        internal static readonly Formula VarsSToUThird = Variables.FormulaTripleSeven.Item3;
        internal static readonly Formula VarsSToUSecond = Variables.FormulaTripleSeven.Item2;
        internal static readonly Formula VarsSToUFirst = Variables.FormulaTripleSeven.Item1;

        internal static readonly Tuple<Formula, Formula, Formula> VarsVToX =
            new Tuple<Formula, Formula, Formula>(Formula.NewVar('v'), Formula.NewVar('w'), Formula.NewVar('x'));

        internal static readonly Formula VarsVToXThird = Variables.FormulaTripleEight.Item3;
        internal static readonly Formula VarsVToXSecond = Variables.FormulaTripleEight.Item2;
        internal static readonly Formula VarsVToXFirst = Variables.FormulaTripleEight.Item1;

        /// <summary>
        /// Only y and z remain after x, so this group is a pair and reads Variables.FormulaPairOne
        /// rather than a triple.
        /// </summary>
        internal static readonly Tuple<Formula, Formula> VarsYToZ =
            new Tuple<Formula, Formula>(Formula.NewVar('y'), Formula.NewVar('z'));
        internal static readonly Formula VarsYToZSecond = Variables.FormulaPairOne.Item2;
        internal static readonly Formula VarsYToZFirst = Variables.FormulaPairOne.Item1;

        /// <summary>
        /// The Greek groups start here, and their triples in Variables are numbered on from Nine.
        /// </summary>
        internal static readonly Tuple<Formula, Formula, Formula> VarsAlphaToGamma =
            new Tuple<Formula, Formula, Formula>(Formula.NewVar('α'), Formula.NewVar('β'), Formula.NewVar('γ'));

        internal static readonly Formula VarsAlphaToGammaThird = Variables.FormulaTripleNine.Item3;
        internal static readonly Formula VarsAlphaToGammaSecond = Variables.FormulaTripleNine.Item2;
        internal static readonly Formula VarsAlphaToGammaFirst = Variables.FormulaTripleNine.Item1;

        /// <summary>
        /// 'ϵ' here is the lunate epsilon U+03F5, not 'ε' U+03B5; the two are different chars and
        /// would count as different variables wherever chars are compared.
        /// </summary>
        internal static readonly Tuple<Formula, Formula, Formula> VarsDeltaToZeta =
            new Tuple<Formula, Formula, Formula>(Formula.NewVar('δ'), Formula.NewVar('ϵ'), Formula.NewVar('ζ'));

        /// <summary>
        /// Listed Second, Third, First, but each field reads its own item of FormulaTripleTen, so
        /// the order is harmless.
        /// </summary>
        internal static readonly Formula VarsDeltaToZetaSecond = Variables.FormulaTripleTen.Item2;
        internal static readonly Formula VarsDeltaToZetaThird = Variables.FormulaTripleTen.Item3;
        internal static readonly Formula VarsDeltaToZetaFirst = Variables.FormulaTripleTen.Item1;

        internal static readonly Tuple<Formula, Formula, Formula> VarsEtaToIota =
            new Tuple<Formula, Formula, Formula>(Formula.NewVar('η'), Formula.NewVar('θ'), Formula.NewVar('ι'));

        internal static readonly Formula VarsEtaToIotaThird = Variables.FormulaTripleEleven.Item3;
        internal static readonly Formula VarsEtaToIotaSecond = Variables.FormulaTripleEleven.Item2;
        internal static readonly Formula VarsEtaToIotaFirst = Variables.FormulaTripleEleven.Item1;

        internal static readonly Tuple<Formula, Formula, Formula> VarsKappaToMu =
            new Tuple<Formula, Formula, Formula>(Formula.NewVar('κ'), Formula.NewVar('λ'), Formula.NewVar('μ'));

        internal static readonly Formula VarsKappaToMuThird = Variables.FormulaTripleTwelve.Item3;
        internal static readonly Formula VarsKappaToMuSecond = Variables.FormulaTripleTwelve.Item2;
        internal static readonly Formula VarsKappaToMuFirst = Variables.FormulaTripleTwelve.Item1;

        /// <summary>
        /// Holds ξ, ρ, σ exactly as written. Letters skipped between groups, such as ν, ο, π, υ and
        /// ψ, have no predefined formula in this class.
        /// </summary>
        internal static readonly Tuple<Formula, Formula, Formula> VarsXiToSigma =
            new Tuple<Formula, Formula, Formula>(Formula.NewVar('ξ'), Formula.NewVar('ρ'), Formula.NewVar('σ'));

        internal static readonly Formula VarsXiToSigmaThird = Variables.FormulaTripleThirteen.Item3;
        internal static readonly Formula VarsXiToSigmaSecond = Variables.FormulaTripleThirteen.Item2;
        internal static readonly Formula VarsXiToSigmaFirst = Variables.FormulaTripleThirteen.Item1;

        /// <summary>
        /// 'φ' here is U+03C6 and differs from 'ϕ' U+03D5 in VarsPhiToOmega, so these two groups
        /// give distinct variables.
        /// </summary>
        internal static readonly Tuple<Formula, Formula, Formula> VarsTauToChi =
            new Tuple<Formula, Formula, Formula>(Formula.NewVar('τ'), Formula.NewVar('φ'), Formula.NewVar('χ'));

        internal static readonly Formula VarsTauToChiThird = Variables.FormulaTripleFourteen.Item3;
        internal static readonly Formula VarsTauToChiSecond = Variables.FormulaTripleFourteen.Item2;
        internal static readonly Formula VarsTauToChiFirst = Variables.FormulaTripleFourteen.Item1;

        /// <summary>
        /// Only two letters are left, so this group is a pair read from Variables.FormulaPairTwo;
        /// First is listed before Second here, which does not affect the values.
        /// </summary>
        internal static readonly Tuple<Formula, Formula> VarsPhiToOmega =
            new Tuple<Formula, Formula>(Formula.NewVar('ϕ'), Formula.NewVar('ω'));
        internal static readonly Formula VarsPhiToOmegaFirst = Variables.FormulaPairTwo.Item1;
        internal static readonly Formula VarsPhiToOmegaSecond = Variables.FormulaPairTwo.Item2;

        /// <summary>
        /// Uses iVecChar, jVecChar and kVecChar from SpecialVariableChars, separate fields from the
        /// VecCharTriple that feeds IVecChar, JVecChar and KVecChar above.
        /// </summary>
        internal static readonly Tuple<Formula, Formula, Formula> VecVars =
            new Tuple<Formula, Formula, Formula>(
                Formula.NewVar(SpecialVariableChars.iVecChar), Formula.NewVar(SpecialVariableChars.jVecChar),
                Formula.NewVar(SpecialVariableChars.kVecChar));

        /// <summary>
        /// The vector group reads the last numbered triple, FormulaTripleFifteen, again with Item3
        /// going to Third and Item1 to First.
        /// </summary>
        internal static readonly Formula VecVarsThird = Variables.FormulaTripleFifteen.Item3;
        internal static readonly Formula VecVarsSecond = Variables.FormulaTripleFifteen.Item2;
        internal static readonly Formula VecVarsFirst = Variables.FormulaTripleFifteen.Item1;
    }

    #endregion
}
