using Microsoft.FSharp.Core;
using Questions;

namespace ViewModel.RandomQuestion
{
    public partial class RandomQuestionVM
    {
        /// <summary>
        /// On opening, the attempts are read and the sample shown last time comes back (newQ
        /// reproduces the stored sampling, or draws a fresh one when there is none).
        /// </summary>
        internal void startWithStoredOrNewSample()
        {
            refreshAttempts();
            FSharpResult<QorSampledRQL, string> result = newQ();
            if (result.IsError)
            {
                Log.Error(result.ErrorValue);
                return;
            }
            var vm = new ViewModel.Question.QuestionInteractionVM(result.ResultValue, fullAccess, settingsOption, new GraphRendering.RandomQuestionSampler.SubmitOnUnitHandler(this));
            addQVM(new SampledRQLVM(new ViewModel.Question.QuestionVM(ViewModel.Question.QuestionVMDU.NewInteraction(vm), qNumInQset, FSharpOption<int>.Some(questionVMs.Count))));
            refreshAttempts();
        }
    }
}
