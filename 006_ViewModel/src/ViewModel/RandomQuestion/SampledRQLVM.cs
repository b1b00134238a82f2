using System;
using Gjallarhorn;

namespace ViewModel.RandomQuestion
{
    ///Used for showing all questions that have been sampled from an RQL
    [Serializable]
    public class SampledRQLVM
    {
        internal ViewModel.Question.QuestionVM questionViewModel;
        internal IMutatable<bool> isExpanded;
        internal string variantText;
        internal ISignal<Questions.Score> scoreSignal;

        /// <summary>
        /// Only the question view model is required. addNewSampledQuestion passes nothing else, so
        /// those entries start expanded, score as their question's evaluation does, and have no
        /// VariantText.
        /// </summary>
        public SampledRQLVM(ViewModel.Question.QuestionVM questionViewModel, IMutatable<bool> isExpanded = null, string variantText = null, ISignal<Questions.Score> scoreSignal = null)
        {
            this.questionViewModel = questionViewModel;
            this.isExpanded = isExpanded ?? Mutable.create(true);
            this.variantText = variantText;
            this.scoreSignal = scoreSignal ?? Signal.Map(Microsoft.FSharp.Core.FuncConvert.FromFunc<Questions.QorSampledRQLEvaluation, Questions.Score>(e => e.Score), questionViewModel.QEval);
        }

        public ViewModel.Question.QuestionVM QVM => questionViewModel;
        public ISignal<Questions.Score> Score => scoreSignal;
        public IMutatable<bool> IsExpanded => isExpanded;
        public string VariantText => variantText;
    }
}
