/*
 * Parses a list of TeX strings into a single formula-list answer. Every string must parse, or the
 * first error in the list is returned.
 */
using Formulas;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Questions;
using TeX;
using FSU2 = FSUtils.Extensions;
using static TeX.Parse;
namespace ViewModel.Question
{
    [RequireQualifiedAccess]
public static class FormulaSetVM {

    public static FSharpResult<QPAns, QPAnsError> getAns(FSharpList<string> texes, ParsingContext settings) {
        var parsed = ListModule.Map(
            FuncConvert.FromFunc((string s) =>
            {
                // A null or empty string is marked Empty without calling the parser, so it is
                // reported apart from text that fails to parse.
                if (string.IsNullOrEmpty(s))
                    return FSharpResult<Formula, QPAnsError>.NewError(QPAnsError.Empty);
                var p = parseFormula(settings, s); // s is nonempty.
                return p.IsOk
                    ? FSharpResult<Formula, QPAnsError>.NewOk(p.ResultValue)
                    : FSharpResult<Formula, QPAnsError>.NewError(QPAnsError.CouldNotParse);
            })
            , texes);
        // ForAll is true for an empty list, so no strings give Ok with an empty FaList.
        var okp = ListModule.ForAll(
            FuncConvert.FromFunc((FSharpResult<Formula, QPAnsError> r) => r.IsOk), parsed);
        if (okp)
            return FSharpResult<QPAns, QPAnsError>.NewOk(QPAns.NewFaList(
                ListModule.Map(
                    FuncConvert.FromFunc((FSharpResult<Formula, QPAnsError> r) => FSU2.UnwrapOk(r)), parsed)));
        // Find cannot miss here, since okp being false means an error exists. For example, ["",
        // "x+"] reports Empty because that error comes first.
        var e = ListModule.Find(
            FuncConvert.FromFunc((FSharpResult<Formula, QPAnsError> r) => r.IsError), parsed);
        return FSharpResult<QPAns, QPAnsError>.NewError(FSU2.UnwrapError(e));

    }

}

}
