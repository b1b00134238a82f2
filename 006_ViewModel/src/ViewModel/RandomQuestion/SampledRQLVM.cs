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
        /// IsExpanded, VariantText and Score are null for those entries.
        /// </summary>
        public SampledRQLVM(ViewModel.Question.QuestionVM questionViewModel, IMutatable<bool> isExpanded = null, string variantText = null, ISignal<Questions.Score> scoreSignal = null)
        {
            this.questionViewModel = questionViewModel;
            this.isExpanded = isExpanded;
            this.variantText = variantText;
            this.scoreSignal = scoreSignal;
        }

        public ViewModel.Question.QuestionVM QVM => questionViewModel;
        public ISignal<Questions.Score> Score => scoreSignal;
        public IMutatable<bool> IsExpanded => isExpanded;
        public string VariantText => variantText;
    }
}
