using System;
using System.Collections.Immutable;
using System.Linq;
using Gjallarhorn;
using Microsoft.FSharp.Core;
using FSUtils;
using Questions;
using GraphRendering;

namespace ViewModel.Question
{
    // Constructors of the question view models. The signals are put together from the closures
    // in GraphRendering.Functions, which are the pieces these constructors are made of.

    public partial class DueVM
    {
        /// <summary>
        /// A one-second clock against the end of the date range: beforeDue and the due text follow
        /// it. Disposing the view model stops the clock.
        /// </summary>
        internal DueVM(ISignal<Tuple<Instant, Instant>> dateRange)
        {
            countdown = new SimpleCD();
            var currentUtc = new Gjallarhorn.Internal.Mutable<Instant>(Instant.Now);
            var timer = new System.Timers.Timer(1000.0) { AutoReset = true };
            var handler = Functions.ElapsedHandlerFactory.Instance.Invoke(
                FuncConvert.FromFunc<object, System.Timers.ElapsedEventArgs, Unit>((_, e) => new Functions.UpdateCurrentUtc(currentUtc).Invoke(e)));
            new Functions.AddElapsedHandler(timer).Invoke(handler);
            countdown.Add(System.Reactive.Disposables.Disposable.Create(() => new Functions.RemoveElapsedHandler(timer).Invoke(handler)));
            countdown.Add(timer);
            beforeDue = SignalModule.map2(Functions.InstantLessOrEqual.Instance, currentUtc, dateRange);
            text = SignalModule.map2(Functions.GetDueTextFormatter<Instant>(), currentUtc, dateRange);
            timer.Start();
        }
    }

    public partial class AssignmentSettingsVM
    {
        /// <summary>
        /// The settings of one assignment: the window comes from the settings and from the stored
        /// start of the assignment; a window that ends gets a due countdown.
        /// </summary>
        public AssignmentSettingsVM(TestAssignment testAssignment, ServerComm.ServerComm serverConnection)
        {
            TestAssignment = testAssignment;
            ServerConnection = serverConnection;
            Cleanup = new SimpleCD();
            activity = Model.Activity.Activity.NewAssignmentStarted(testAssignment.Id);
            var started = LocalDbTypesQueries.Activities.GetActivity(activity);
            assignmentStart = new Gjallarhorn.Internal.Mutable<FSharpValueOption<Instant>>(
                started.IsSome ? FSharpValueOption<Instant>.NewValueSome(started.Item.Time) : FSharpValueOption<Instant>.ValueNone);
            assignmentDateRange = new Gjallarhorn.Internal.Mutable<Tuple<Instant, Instant>>(Tuple.Create(Instant.MinValue, Instant.MaxValue));
            assignmentDateRange.Value = getAssignmentDates();
            dvmOpt = assignmentDateRange.Value.Item2.Equals(Instant.MaxValue)
                ? null
                : FSharpOption<DueVM>.Some(Cleanup.Track(new DueVM(assignmentDateRange)));
        }
    }

    public partial class QPInteractionVM
    {
        /// <summary>
        /// One answerable part: its stored attempts (in the assignment's window) are evaluated
        /// against the part, and the evaluation decides what may still be done with it.
        /// </summary>
        public QPInteractionVM(QPart qpart, QorSampledRQLId qOrSampledRQLId, short partNumber, bool fullAccess,
            FSharpOption<AssignmentSettingsVM> assignmentSettings, FSharpFunc<Unit, Unit> actionOnSubmission)
        {
            this.qpart = qpart;
            this.qOrSampledRQLId = qOrSampledRQLId;
            this.partNumber = partNumber;
            this.fullAccess = fullAccess;
            this.actionOnSubmission = actionOnSubmission;

            var range = AssignmentSettingsVM.UpdatedDateRangeFromVMOpt(assignmentSettings);
            var stored = StoredAttempts(qOrSampledRQLId, partNumber, range.Item1, range.Item2);
            submittedAttempts = new Gjallarhorn.Internal.Mutable<ImmutableArray<QorSampledRQLAttempt>>(stored);
            hintUsed = new Gjallarhorn.Internal.Mutable<bool>(stored.Any(a => a.HintUsed));
            submittedAnsWithEvals = SignalModule.map(new Functions.EvaluateAttemptsChoose { @this = this }, submittedAttempts);
            lastSubmittedAttempt = SignalModule.map(Functions.TryLastAttempt.Instance, submittedAttempts);
            currQPEval = SignalModule.map(Functions.EvaluateAnswers.Instance, submittedAnsWithEvals);

            var replacements = qOrSampledRQLId is QorSampledRQLId.RQL rql
                ? FSharpValueOption<Replacements>.NewValueSome(rql.Item.Replacements)
                : FSharpValueOption<Replacements>.ValueNone;
            UnsubmittedPart = new UnsubmittedAnswers.QOrSampledRQlPart(qOrSampledRQLId.Code, replacements, partNumber);

            // Without assignment settings the part is always open, and hints and solutions follow
            // the access alone. With settings, the due countdown decides (an exam closes at its end).
            ISignal<bool> solutionsAllowed, hintsAllowed, answeringAllowed;
            if (assignmentSettings == null)
            {
                solutionsAllowed = SignalModule.constant(fullAccess);
                hintsAllowed = SignalModule.constant(fullAccess);
                answeringAllowed = SignalModule.constant(true);
            }
            else
            {
                var asvm = assignmentSettings.Value;
                var beforeDue = asvm.dvmOpt == null ? SignalModule.constant(true) : asvm.dvmOpt.Value.beforeDue;
                solutionsAllowed = SignalModule.map(new Functions.SolutionsAllowedFilter { @this = this, assignmentVm = asvm }, beforeDue);
                hintsAllowed = SignalModule.map(new Functions.NotExamFilter { @this = this, assignmentVm = asvm }, beforeDue);
                answeringAllowed = asvm.AssignmentSettings is AssignmentSettings.Exam
                    ? beforeDue
                    : SignalModule.constant(true);
            }

            explanationVisible = SignalModule.map2(Functions.HintVisibilityCheck.Instance, currQPEval, solutionsAllowed);
            editable = SignalModule.map2(Functions.IsEditableCheck.Instance, currQPEval, answeringAllowed);
            var hintAndEditable = SignalModule.map2(FuncConvert.FromFunc<bool, bool, Tuple<bool, bool>>(Tuple.Create), hintUsed, editable);
            var answeringAndSolutions = SignalModule.map2(FuncConvert.FromFunc<bool, bool, Tuple<bool, bool>>(Tuple.Create), answeringAllowed, solutionsAllowed);
            var firstFour = SignalModule.map2(FuncConvert.FromFunc<Tuple<bool, bool>, Tuple<bool, bool>, Tuple<bool, bool, bool, bool>>(
                (he, aso) => Tuple.Create(he.Item1, he.Item2, aso.Item1, aso.Item2)), hintAndEditable, answeringAndSolutions);
            var selector = new Functions.HintSolButtonStatusSelector { @this = this };
            hintSolButtonStatus = SignalModule.map2(FuncConvert.FromFunc<Tuple<bool, bool, bool, bool>, bool, HintSolButtonStatus>(
                (f, she) => selector.Invoke(f.Item1, f.Item2, f.Item3, f.Item4, she)), firstFour, hintsAllowed);
            SubmitAvailable = SignalModule.map2(Functions.ConjunctionCheck.Instance, editable, answeringAllowed);
            HintButtonShown = SignalModule.map(Functions.IsButtonActive.Instance, hintSolButtonStatus);
        }

        /// <summary>
        /// The stored attempts on part partNumber of the question (or sampled variant) id, from
        /// from to until, oldest first.
        /// </summary>
        internal static ImmutableArray<QorSampledRQLAttempt> StoredAttempts(QorSampledRQLId id, int partNumber, Instant from, Instant until) =>
            LocalDbTypesQueries.Attempts.GetAttempts(id.Code, id.IsRQL, from, until)
                .Where(a => a.QOrSampledRQLId.Equals(id) && a.PartNumber == partNumber)
                .ToImmutableArray();

        /// <summary>
        /// The part's current evaluation (None before any answer is submitted).
        /// </summary>
        public ISignal<FSharpValueOption<QPEval>> CurrQPEval => currQPEval;
    }

    public partial class QuestionInteractionVM
    {
        /// <summary>
        /// One question that may be answered: one interaction per part, each told of submissions.
        /// </summary>
        public QuestionInteractionVM(QorSampledRQL sampledQuestion, bool fullAccess, FSharpOption<AssignmentSettingsVM> assignmentSettings,
            FSharpFunc<Unit, Unit> actionOnSubmission)
        {
            SampledQuestion = sampledQuestion;
            this.fullAccess = fullAccess;
            AssignmentSettings = assignmentSettings;
            QuestionPartInteractions = ImmArray.mapi(
                new Functions.InteractionVmFactory { @this = this, actionOnSubmission = actionOnSubmission },
                sampledQuestion.QData.QParts);
            QuestionPartViewModels = ImmArray.map(Functions.WrapInteractionVm.Instance, QuestionPartInteractions);
        }
    }

    public partial class QuestionViewAttemptsVM
    {
        /// <summary>
        /// The stored attempts of one question, shown part by part and not answerable.
        /// </summary>
        public QuestionViewAttemptsVM(Questions.Attempts.QorSampledRQLAttempts attempts)
        {
            Attempts = attempts;
            QuestionViewModels = ImmArray.mapi(Functions.BuildAttemptsView.Instance, attempts.AttemptDataByQPart);
        }
    }

    public partial class QuestionVM
    {
        /// <summary>
        /// qNumber is the question's place in its list (0-based) and samplingNumber the place of
        /// this variant among the random list's samples; they make the "3" or "3.2" label.
        /// </summary>
        public QuestionVM(QuestionVMDU qvmdu, FSharpOption<int> qNumber, FSharpOption<int> samplingNumber)
        {
            this.qvmdu = qvmdu;
            this.qNumber = qNumber;
            this.samplingNumber = samplingNumber;
            q = qvmdu.Q;
            nParts = q.QData.QParts.Length;
            questionNumberStr = OptionModule.Map(new Functions.SamplingLabelFormatter { @this = this }, qNumber);
        }
    }
}
