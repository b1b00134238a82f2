/*
 * Parses TeX answers into F# Result values: matrices of numbers or formulas, ratios and coordinate
 * lists. The matrix methods first reject any null or empty cell with Empty, then parse every cell.
 * They accept the grid only when each cell succeeds, and keep its shape. The ratio and coordinate
 * editors do no empty check, so every parse failure they meet becomes CouldNotParse.
 */
using EduTypes;
using Formulas;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Questions;
using TeX;
using FSU2 = FSUtils.Extensions;
using static TeX.Parse;
namespace ViewModel.Question
{
    [Microsoft.FSharp.Core.RequireQualifiedAccess]
    public static class MatrixVM
    {

        public static FSharpResult<FloatProperties[,], QPAnsError> getParsed(string[,] m)
        {
            // Cast flattens the 2D array so that one Exists covers every cell. A single empty cell
            // returns Empty before any cell is parsed.
            if (SeqModule.Exists(
                FuncConvert.FromFunc((string s) => string.IsNullOrEmpty(s))
                , SeqModule.Cast<string>(m)))
                return FSharpResult<FloatProperties[,], QPAnsError>.NewError(QPAnsError.Empty);

            // IsSome is checked before Value is read. A None result is reported as CouldNotParse.
            var a = FSUtils.ValueOption.ofArray2D(
                Array2DModule.Map(FuncConvert.FromFunc((string s) => FloatPropertiesModule.fromTex(s)), m));
            return a.IsSome
                ? FSharpResult<FloatProperties[,], QPAnsError>.NewOk(a.Value)
                : FSharpResult<FloatProperties[,], QPAnsError>.NewError(QPAnsError.CouldNotParse);
        }



        /// <summary>
        /// A zero-size matrix passes both checks and returns Ok with an empty array.
        /// </summary>
        public static FSharpResult<Formula[,], QPAnsError> getParsedMatFormulas(string[,] m, ParsingContext settings)
        {
            if (SeqModule.Exists(
                FuncConvert.FromFunc((string s) => string.IsNullOrEmpty(s))
                , SeqModule.Cast<string>(m)))
                return FSharpResult<Formula[,], QPAnsError>.NewError(QPAnsError.Empty);

            var parsed = Array2DModule.Map(
                FuncConvert.FromFunc((string s)
                    => Parse.parseFormula(settings, s)),
                    m);
            // The FParseFail details are dropped. One failed cell fails the whole matrix with
            // CouldNotParse.
            if (SeqModule.ForAll(
                FuncConvert.FromFunc((FSharpResult<Formula, FParseFail> e) => e.IsOk),
                SeqModule.Cast<FSharpResult<Formula, FParseFail>>(parsed)))
                return FSharpResult<Formula[,], QPAnsError>.NewOk(
                    Array2DModule.Map(
                        FuncConvert.FromFunc((FSharpResult<Formula, FParseFail> e) => FSU2.UnwrapOk(e)), parsed));
            return FSharpResult<Formula[,], QPAnsError>.NewError(QPAnsError.CouldNotParse);
        }





    }
    [RequireQualifiedAccess]
    public static class RatioFormulaEditorVM
    {


        /// <summary>
        /// Both sides are always parsed with ParsingContext.Default, not caller settings. If either
        /// side fails, CouldNotParse is returned without saying which side.
        /// </summary>
        public static FSharpResult<QPAns, QPAnsError> getAns(string lTex, string rTex)
        {
            var l = parseFormula(ParsingContext.Default, lTex);
            var r = parseFormula(ParsingContext.Default, rTex);
            return (l.IsOk && r.IsOk)
                ? FSharpResult<QPAns, QPAnsError>.NewOk(QPAns.NewRatio(l.ResultValue, r.ResultValue))
                : FSharpResult<QPAns, QPAnsError>.NewError(QPAnsError.CouldNotParse);
        }
    }
    [RequireQualifiedAccess]
    public static class CoordFormulaEditorVM
    {

        /// <summary>
        /// An empty list passes ForAll and gives Ok with an empty list. Each failing entry is
        /// reduced to CouldNotParse.
        /// </summary>
        public static FSharpResult<FSharpList<Formula>, QPAnsError> getAns(FSharpList<string> texes, ParsingContext settings)
        {
            var parsed = ListModule.Map(
                FuncConvert.FromFunc((string s) => parseFormula(settings, s)), texes);
            if (ListModule.ForAll(
                FuncConvert.FromFunc((FSharpResult<Formula, FParseFail> e) => e.IsOk), parsed))
                return FSharpResult<FSharpList<Formula>, QPAnsError>.NewOk(
                    ListModule.Map(
                        FuncConvert.FromFunc((FSharpResult<Formula, FParseFail> e) => FSU2.UnwrapOk(e)), parsed));
            return FSharpResult<FSharpList<Formula>, QPAnsError>.NewError(QPAnsError.CouldNotParse);
        }

    }
}
