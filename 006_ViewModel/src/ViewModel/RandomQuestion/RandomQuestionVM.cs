using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using Gjallarhorn;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Questions;

namespace ViewModel.RandomQuestion
{
    using QP = Questions.Question2;
    ///Interface specification for RandomQuestionVM with bindings.
    [Serializable]
    public partial class RandomQuestionVM : IDisposable
    {
        internal RandomQuestionList randomQuestionList;
        internal FSharpOption<int> qNumInQset;
        internal bool fullAccess;
        internal FSharpOption<ViewModel.Question.AssignmentSettingsVM> settingsOption;
        internal FSharpFunc<Unit, Unit> actionOnSubmission;
        internal FSUtils.SimpleCD disposable;
        internal IMutatable<Questions.Attempts.RQLAttempts> rqlAttempts;
        internal ISignal<RQLEvaluation> rqlEvalS;
        internal ISignal<bool> isSatisfied;
        internal FSharpEvent<Unit> showOutOfSampledError;
        internal List<SampledRQLVM> questionVMs;
        internal FSharpEvent<SampledRQLVM> qvmAdded;
        internal ISignal<RQLTodoStatus> todoStatus;

        public RandomQuestionVM(
            RandomQuestionList randomQuestionList,
            FSharpOption<int> qNumInQset,
            bool fullAccess,
            FSharpOption<ViewModel.Question.AssignmentSettingsVM> settingsOption,
            FSharpFunc<Unit, Unit> actionOnSubmission // Should save answers, stop timer, etc.
            )
        {
            this.randomQuestionList = randomQuestionList;
            this.qNumInQset = qNumInQset;
            this.fullAccess = fullAccess;
            this.settingsOption = settingsOption;
            this.actionOnSubmission = actionOnSubmission;
            disposable = new FSUtils.SimpleCD();
            rqlAttempts = new Gjallarhorn.Internal.Mutable<Questions.Attempts.RQLAttempts>(new Questions.Attempts.RQLAttempts(randomQuestionList, ImmutableArray<Questions.Attempts.QorSampledRQLAttempts>.Empty));
            // The evaluation of the attempts grouped by sampled variant (see refreshAttempts).
            rqlEvalS = disposable.Track(Signal.Map(FuncConvert.FromFunc<Questions.Attempts.RQLAttempts, RQLEvaluation>(attempts =>
                RQLEvaluation.FromRQLAttempts(attempts)), rqlAttempts));
            // Satisfied once the completion condition is met. newQ uses this to decide
            // whether a stored sampling may be reused.
            isSatisfied = disposable.Track(Signal.Map(FuncConvert.FromFunc<RQLEvaluation, bool>(e => e.CCIsSatisfied), rqlEvalS));
            showOutOfSampledError = new FSharpEvent<Unit>();

            // This sets up the questions that are currently available at start. In the current setup, it should be something that's stored for later evaluation.
            questionVMs = new List<SampledRQLVM>();
            qvmAdded = new FSharpEvent<SampledRQLVM>();
            // Whether every drawn variant is finished and whether the completion condition is met.
            todoStatus = Signal.Map(FuncConvert.FromFunc<RQLEvaluation, RQLTodoStatus>(RQLTodoStatus.FromRQLEvaluation), rqlEvalS);
            startWithStoredOrNewSample();
        }

        void IDisposable.Dispose() { disposable.Dispose(); }

        ///Gives evaluation of the random question list' current version.
        public ISignal<RQLEvaluation> RqlEval => rqlEvalS;

        ///Random question list associated with this ViewModel.
        public RandomQuestionList RQL => randomQuestionList;
        public List<SampledRQLVM> QuestionVMs => questionVMs;

        public void AddQuestionManually() { addNewSampledQuestion(); }
        public IEvent<FSharpHandler<SampledRQLVM>, SampledRQLVM> QvmAdded => qvmAdded.Publish;

        public ISignal<RQLTodoStatus> TodoStatus => todoStatus;

        public IEvent<FSharpHandler<Unit>, Unit> OutOfSamplesError => showOutOfSampledError.Publish;

        internal void refreshAttempts()
        {
            Tuple<FSUtils.Instant, FSUtils.Instant> dateRange = ViewModel.Question.AssignmentSettingsVM.UpdatedDateRangeFromVMOpt(settingsOption);
            // Item1 is the end and Item2 the start. rqlAttemptStatus takes the end before the
            // start.
            FSUtils.Instant endDtmVal = dateRange.Item1;
            FSUtils.Instant startDtmVal = dateRange.Item2;
            FSharpOption<Replacements> samplingReplacement = LocalDbTypesQueries.Attempts.GetRQLSampling(randomQuestionList.Code);
            rqlAttempts.Value = LocalDb.Attempts.rqlAttemptStatus(randomQuestionList, true, endDtmVal, startDtmVal, samplingReplacement);
        }

        // Methods for setting up and working with the created QVMs
        internal FSharpResult<QorSampledRQL, string> newQ()
        {
            // A stored sampling is reproduced. Without one, a fresh question is sampled.
            FSharpOption<Replacements> samplingReplacement = LocalDbTypesQueries.Attempts.GetRQLSampling(randomQuestionList.Code);
            if (samplingReplacement != null)
            {
                FSharpOption<QorSampledRQL> reproduced = QorSampledRQL.TryReproduceSampledRQL(randomQuestionList, samplingReplacement.Value);
                // If reproduction fails, this returns an error and leaves the stored sampling in
                // place.
                if (reproduced == null)
                {
                    return FSharpResult<QorSampledRQL, string>.NewError("Could not reproduce question.");
                }
                QorSampledRQL newQ = reproduced.Value;
                Tuple<FSUtils.Instant, FSUtils.Instant> dateRange = ViewModel.Question.AssignmentSettingsVM.UpdatedDateRangeFromVMOpt(settingsOption);
                FSUtils.Instant endDtmVal = dateRange.Item1;
                FSUtils.Instant startDtmVal = dateRange.Item2;
                ImmutableArray<ImmutableArray<QorSampledRQLAttempt>> attInfos =
                    FSUtils.ImmArray.mapi<QP, ImmutableArray<QorSampledRQLAttempt>>(
                        new GraphRendering.RandomQuestionSampler.AttemptsFetcher(newQ, startDtmVal, endDtmVal),
                        newQ.QData.QPs);
                // If the list is already satisfied and any part of the reproduced variant has
                // attempts in the date range, the stored sampling is dropped and a fresh question
                // drawn.
                if (isSatisfied.Value && SeqModule.Exists(GraphRendering.RandomQuestionSampler.HasAttemptsPredicate.Instance, attInfos))
                {
                    LocalDbTypesQueries.Attempts.DeleteRQLSampling(randomQuestionList.Code);
                    return GraphRendering.RandomQuestionSampler.SampleRandomQuestion(this, null);
                }
                return FSharpResult<QorSampledRQL, string>.NewOk(newQ);
            }
            return GraphRendering.RandomQuestionSampler.SampleRandomQuestion(this, null);
        }

        internal void addQVM(SampledRQLVM qvm)
        {
            // The view model is appended before the event fires, so handlers already see it in
            // QuestionVMs.
            questionVMs.Add(qvm);
            qvmAdded.Trigger(qvm);
        }

        internal void addNewSampledQuestion()
        {
            // Deleting the stored sampling first makes newQ draw a fresh question instead of
            // reproducing the old one.
            LocalDbTypesQueries.Attempts.DeleteRQLSampling(randomQuestionList.Code);
            addSampledQuestion();
        }

        /// <summary>
        /// Shows the question newQ gives (the stored sampling reproduced, or a fresh draw) as the
        /// next sample.
        /// </summary>
        internal void addSampledQuestion()
        {
            FSharpResult<QorSampledRQL, string> result = newQ();
            // On error the message is logged and no view model is added. After
            // addNewSampledQuestion the stored sampling is already gone at this point.
            if (result.IsError)
            {
                Log.Error(result.ErrorValue);
                return;
            }
            QorSampledRQL q = result.ResultValue;
            refreshAttempts(); // To make sure the replacement is available, and the best score, etc. is been changed, when we move on to a new question
            var vm = new ViewModel.Question.QuestionInteractionVM(q, fullAccess, settingsOption, new GraphRendering.RandomQuestionSampler.SubmitOnUnitHandler(this));
            // The position is the count before adding, so the first sampled question gets index 0.
            var qvm = new ViewModel.Question.QuestionVM(ViewModel.Question.QuestionVMDU.NewInteraction(vm), qNumInQset, FSharpOption<int>.Some(questionVMs.Count));
            addQVM(new SampledRQLVM(qvm));
        }

        internal void onSubmit()
        {
            // The sample is added before the caller's submission action runs. Attempts are
            // refreshed last.
            GraphRendering.RandomQuestionSampler.RefreshAndAddSample(this, null);
            actionOnSubmission.Invoke(null);
            refreshAttempts();
        }
    }
}
