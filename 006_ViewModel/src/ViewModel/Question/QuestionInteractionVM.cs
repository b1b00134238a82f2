/*
 * Exposes the question's combined evaluation as one signal, built from the current-evaluation
 * signal of each question part interaction.
 */
namespace ViewModel.Question
{
	/// <summary>
	/// This is the viewmodel for the Question interaction. It holds a question and combines the evaluations of its parts.
	/// </summary>
	public partial class QuestionInteractionVM
	{
        // Fields
        internal Questions.QorSampledRQL SampledQuestion;
        internal bool fullAccess;
        internal Microsoft.FSharp.Core.FSharpOption<AssignmentSettingsVM> AssignmentSettings;
        internal System.Collections.Immutable.ImmutableArray<QPInteractionVM> QuestionPartInteractions;
        internal System.Collections.Immutable.ImmutableArray<QPVM> QuestionPartViewModels;

        // Properties
        public Gjallarhorn.ISignal<Questions.QorSampledRQLEvaluation> QEval
        {
            // A new factory and signal are built on every read, so each caller gets its own signal
            // rather than a shared one.
            get
            {
                var factory = new GraphRendering.Functions.EvaluationFactory(this);
                // CurrentEvalSelector picks each part's optional evaluation signal, and the
                // factory combines that array into one evaluation.
                return FSUtils.Signal2.mapFromImmArray<Microsoft.FSharp.Core.FSharpValueOption<Questions.QPEval>, Questions.QorSampledRQLEvaluation>(factory, 
                    FSUtils.ImmArray.map<QPInteractionVM, Gjallarhorn.ISignal<Microsoft.FSharp.Core.FSharpValueOption<Questions.QPEval>>>(
                        GraphRendering.Functions.CurrentEvalSelector.Instance, QuestionPartInteractions));
            }
        }
	}
}
