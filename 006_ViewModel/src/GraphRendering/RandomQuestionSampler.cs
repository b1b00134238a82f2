using Microsoft.FSharp.Core;
using Questions;
using LocalDbTypesQueries;
using ViewModel.RandomQuestion;

namespace GraphRendering {
	internal static partial class RandomQuestionSampler {
		internal static FSharpResult<QorSampledRQL, string> SampleRandomQuestion(RandomQuestionVM @this, Unit unitVar0) {
			var _this = @this;
			var replacements = LocalDb.Attempts.randomQuestionReplacements(_this.randomQuestionList);
			var samplingOpt = QorSampledRQL.TryGenerateSampledRQL(_this.randomQuestionList, replacements);
			// A null result means no untried sampling remains. The view model's out-of-samples
			// event fires before the Error is returned.
			if(samplingOpt==null) {
				_this.showOutOfSampledError.Trigger(null);
				return FSharpResult<QorSampledRQL,string>.NewError("All random question samples tried.");
			}
			var sampled = samplingOpt.Value;
			// The replacements are stored before returning, so the next call's
			// randomQuestionReplacements includes this sampling.
			LocalDbTypesQueries.Attempts.SetRQLSampling(_this.randomQuestionList.Code,sampled.ReplacementsOpt.Value);
			return FSharpResult<QorSampledRQL,string>.NewOk(sampled);
		}
		internal static void RefreshAndAddSample(RandomQuestionVM @this, Unit unitVar0) {
			var _this = @this;
			_this.refreshAttempts();
			// A new sample is added only when every existing sample is finished and CCCompleted is
			// still false.
			var todo = _this.todoStatus.Value;
			if(
				todo.AllSamplesFinished &&
				!todo.CCCompleted
			) _this.addNewSampledQuestion();
		}
	}
}
