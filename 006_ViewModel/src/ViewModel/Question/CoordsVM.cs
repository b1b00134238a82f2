/*
 * Turns a list of TeX strings into a list of FloatProperties, or into an answer error saying why
 * that failed.
 */
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using System.Linq;
using EduTypes;
using Questions;

namespace ViewModel.Question {
	public static class CoordsVM {public static FSharpResult<FSharpList<FloatProperties>, QPAnsError>
			getAns(FSharpList<string> texes) {
		// This also holds for an empty list, which gives Empty. A mix of blank and filled strings
		// passes this check, and each blank one still goes to fromTex.
		if(ListModule.ForAll(FuncConvert.FromFunc<string, bool>(string.IsNullOrEmpty), texes)) return FSharpResult<FSharpList<FloatProperties>, QPAnsError>.NewError(QPAnsError.Empty);
		var parsed = FSUtils.ValueOption.ofList(ListModule.Map(FuncConvert.FromFunc<string, FSharpValueOption<FloatProperties>>(s => FloatPropertiesModule.fromTex(s)), texes));
		// ofList merges the per-string options into one. None here is reported as CouldNotParse.
		if(parsed.IsNone) return FSharpResult<FSharpList<FloatProperties>, QPAnsError>.NewError(QPAnsError.CouldNotParse);
		return FSharpResult<FSharpList<FloatProperties>, QPAnsError>.NewOk(parsed.Value);
	}}
}
