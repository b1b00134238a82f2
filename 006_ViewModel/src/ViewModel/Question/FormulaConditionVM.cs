/*
 * Parses a TeX formula answer with the given parsing settings and wraps the result as a Fa answer.
 */
using Microsoft.FSharp.Core;
using Questions;

namespace ViewModel.Question {
	public static class FormulaConditionVM {
		public static FSharpResult<QPAns, QPAnsError> getAns(string tex, TeX.ParsingContext settings) {
			if(string.IsNullOrEmpty(tex)) return FSharpResult<QPAns, QPAnsError>.NewError(QPAnsError.Empty);
			var parsed = TeX.Parse.parseFormula(settings, tex);
			// The parser's error detail is dropped. Every parse failure becomes CouldNotParse.
			if(parsed.IsError) return FSharpResult<QPAns, QPAnsError>.NewError(QPAnsError.CouldNotParse);
			return FSharpResult<QPAns, QPAnsError>.NewOk(QPAns.NewFa(parsed.ResultValue));
		}
	}
}
