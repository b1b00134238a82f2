/*
 * Holds the view-model state for an assignment's timing and for answering one question part, built
 * on Gjallarhorn mutables and signals. AssignmentSettingsVM works out the window in which an
 * assignment or exam is open and records when a timed exam is started, which feeds its IsStarted
 * signal. QPInteractionVM keeps a part's submitted attempts, its hint use and any unsubmitted
 * draft answer, sending each accepted submission to Attempts. QPVM is a two-case type: Interaction
 * wraps a live QPInteractionVM, while ViewAttempts holds a fixed list of past answers and answers
 * the same queries with constant signals.
 */
using System;
using System.Collections;
using System.Collections.Immutable;
using Gjallarhorn;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Control;
using Model.Activity;
using Questions;
using ServerComm;
using FSUtils;
using LocalDbTypesQueries;


namespace ViewModel.Question
{
    using ValueOption = Microsoft.FSharp.Core.ValueOption;
    [Serializable]
    public partial class AssignmentSettingsVM : IDisposable
    {
        //external
        internal readonly TestAssignment TestAssignment;
        internal readonly ServerComm.ServerComm ServerConnection;
        internal readonly SimpleCD Cleanup;
        internal readonly Activity activity;

        //internal
        internal readonly IMutatable<FSharpValueOption<Instant>> assignmentStart;
        /// <summary>
        /// Derived from assignmentStart, so it only turns true once getAssignmentDates has run for
        /// an exam and found a recorded start time; for a plain assignment it keeps whatever
        /// assignmentStart was given.
        /// </summary>
        public ISignal<bool> IsStarted => SignalModule.map(FuncConvert.FromFunc<FSharpValueOption<Instant>, bool>(dt => dt.IsSome), assignmentStart);

        public void StartAssignment()
        {
            // The activity is recorded before the range is recomputed, because for an exam
            // getAssignmentDates derives the start from what GetActivity returns for this same
            // activity.
            var tt = new TimedActivity(activity, Instant.Now);
            Activities.AddTimedActivity(tt);
            assignmentDateRange.Value = getAssignmentDates();
            // Fire-and-forget: the sync is started with a unit argument, its result is ignored and
            // this method does not wait for it.
            FSharpAsync.Start(FSharpAsync.Ignore(ServerConnection.SyncActivities.Invoke(null)), null);
        }

        internal readonly IMutatable<Tuple<Instant, Instant>> assignmentDateRange;
        internal readonly FSharpOption<DueVM> dvmOpt;
        public FSharpOption<DueVM> DVMOpt => dvmOpt;
        public AssignmentSettings AssignmentSettings => TestAssignment.AssignmentSettings;

        /// <summary>
        /// True when there is no due date, or when the current instant is later than the due
        /// instant.
        /// </summary>
        public bool CanEditQuestions => 
            TestAssignment.AssignmentSettings.DueOpt is FSharpOption<Instant> due
                ? LanguagePrimitives.HashCompare.GenericGreaterThanIntrinsic(Instant.Now, due.Value)
                : true;

        public ISignal<Tuple<Instant, Instant>> AssignmentDateRange => assignmentDateRange;

        /// <summary>
        /// A null option stands for None and yields the widest possible range. Otherwise the range
        /// is recomputed and written back to the mutable so that subscribers to AssignmentDateRange
        /// see the new value before it is returned.
        /// </summary>
        public static Tuple<Instant, Instant> UpdatedDateRangeFromVMOpt(FSharpOption<AssignmentSettingsVM> asvmo)
        {
            if (asvmo == null)
            {
                return Tuple.Create(Instant.MinValue, Instant.MaxValue);
            }
            else
            {
                var asvm = asvmo.Value;
                asvm.assignmentDateRange.Value = asvm.getAssignmentDates();
                return asvm.assignmentDateRange.Value;
            }
        }

        void IDisposable.Dispose() => Cleanup.Dispose();

        /// <summary>
        /// Returns the (start, end) window. An assignment runs from Instant.MinValue to its due
        /// time, or to Instant.MaxValue when it has none. Any other settings case throws
        /// InvalidCastException.
        /// </summary>
        internal Tuple<Instant, Instant> getAssignmentDates()
        {
            switch (TestAssignment.AssignmentSettings)
            {
                case AssignmentSettings.Assignment asg:
                    var dueOpt = asg.due;
                    return Tuple.Create(
                        Instant.MinValue,
                        dueOpt == null ? Instant.MaxValue : dueOpt.Value.Due);
                case AssignmentSettings.Exam x:
                    var exam = x.Item;
                    // Looks up whether this exam's activity has a recorded start; the result is
                    // also stored in assignmentStart as a side effect, so calling this method
                    // updates IsStarted.
                    var stOpt = ValueOption.Map(
                        FuncConvert.FromFunc<TimedActivity, Instant>(a => a.Time),
                        LocalDbTypesQueries.Activities.GetActivity(activity));
                    assignmentStart.Value = stOpt;
                    if (stOpt.IsNone)
                    {
                        var startTime = exam.StartTime;
                        var now = Instant.Now;
                        // Not started yet: the start is the later of the scheduled start and now.
                        // Example: scheduled 9:00, now 10:00, so the window is 10:00 to EndTime.
                        var effectiveStartTime = LanguagePrimitives.HashCompare.GenericLessThanIntrinsic(startTime, now) ? now : startTime;
                        return Tuple.Create(effectiveStartTime, exam.EndTime);
                    }
                    else
                    {
                        var startTime = stOpt.Item;
                        var lengthEnd = startTime + exam.ExamLength;
                        // Started: the end is the earlier of start plus ExamLength and the exam's
                        // EndTime. Example: started 10:00, length 90 minutes, EndTime 11:00, so
                        // lengthEnd is 11:30 and the window is 10:00 to 11:00.
                        var endTime = LanguagePrimitives.HashCompare.GenericLessThanIntrinsic(lengthEnd, exam.EndTime) ? lengthEnd : exam.EndTime;
                        return Tuple.Create(startTime, endTime);
                    }
                default:
                    throw new InvalidCastException();
            }
        }
    }

    [Serializable]
    public partial class QPInteractionVM
    {
        // external
        internal readonly QPart qpart;
        internal readonly QorSampledRQLId qOrSampledRQLId;
        internal readonly short partNumber;
        internal readonly bool fullAccess;
        internal readonly FSharpFunc<Unit, Unit> actionOnSubmission;
        //internal
        internal readonly IMutatable<bool> hintUsed;
        internal readonly IMutatable<ImmutableArray<QorSampledRQLAttempt>> submittedAttempts;
        internal readonly ISignal<ImmutableArray<Tuple<QPAns, QPAttemptEval>>> submittedAnsWithEvals;
        internal readonly ISignal<FSharpValueOption<QorSampledRQLAttempt>> lastSubmittedAttempt;
        internal readonly ISignal<FSharpValueOption<QPEval>> currQPEval;
        internal readonly ISignal<bool> explanationVisible;
        internal readonly ISignal<bool> editable;
        internal readonly ISignal<HintSolButtonStatus> hintSolButtonStatus;
        internal readonly UnsubmittedAnswers.QOrSampledRQlPart UnsubmittedPart;
        internal readonly ISignal<bool> SubmitAvailable, HintButtonShown;

        /// <summary>
        /// Keeps the shared UnsubmittedAnswers.dct in step with a draft answer for this part. When
        /// nothing has been submitted yet, any draft is stored, overwriting an earlier one under
        /// the same key.
        /// </summary>
        public void UpdateUnsubmittedAnswersDict(QPAns unsubmittedAnswer)
        {
            var lastSubmittedAttempt1 = lastSubmittedAttempt.Value;
            if (lastSubmittedAttempt1.IsSome)
            {
                var attempt = lastSubmittedAttempt1.Item;
                // An answer that differs from the last one submitted is kept; the same answer
                // is not unsubmitted, so any kept one goes.
                if (!attempt.Answer.Equals(unsubmittedAnswer))
                {
                    FSUtils.Extensions.OverwriteExistingOrInsertNew(UnsubmittedAnswers.dct, UnsubmittedPart, unsubmittedAnswer);
                }
                else
                {
                    var b = UnsubmittedAnswers.dct.Remove(UnsubmittedPart);
                }
            }
            else
            {
                FSUtils.Extensions.OverwriteExistingOrInsertNew(UnsubmittedAnswers.dct, UnsubmittedPart, unsubmittedAnswer);
            }
        }

        /// <summary>
        /// The hint is only exposed with full access; null here means no hint.
        /// </summary>
        public FSharpOption<string> Hint => fullAccess ? qpart.Hint : null;

        /// <summary>
        /// Wraps submit as an F# function value so callers can invoke it with a QPAns.
        /// </summary>
        public FSharpFunc<QPAns, Unit> Submit => FuncConvert.FromAction<QPAns>(submit);

        public ISignal<bool> SubmitEnabled => SubmitAvailable;

        public QPart QPart => qpart;

        public IMutatable<bool> HintUsed => hintUsed;
        public ISignal<HintSolButtonStatus> HintSolButtonStatus => hintSolButtonStatus;
        /// <summary>
        /// Acts on the button's current state. Nothing ignores the click, Hint marks the hint as
        /// used and records it, and Sol gives up by submitting QPAns.GiveUp, which goes through the
        /// same evaluation and storage as any answer.
        /// </summary>
        public void HintSolButtonClicked()
        {
            switch (hintSolButtonStatus.Value)
            {
                case ViewModel.Question.HintSolButtonStatus.Nothing:
                    return;
                case ViewModel.Question.HintSolButtonStatus.Hint:
                    // Set before the hint is recorded so that later attempts built in submit carry
                    // hintUsed as true.
                    hintUsed.Value = true;
                    switch (qOrSampledRQLId)
                    {
                        case QorSampledRQLId.RQL rql:
                            var rqlId = rql.Item;
                            var code = rqlId.Code;
                            var replacements = rqlId.Replacements;
                            // For a sampled question the hint is keyed by code, the replacement
                            // index narrowed to short, and the part number; a plain question
                            // passes null for the replacement.
                            Attempts.AddHintIfNotPresent(code, new short?((short)replacements.Item), partNumber);
                            break;
                        case QorSampledRQLId.Q q:
                            Attempts.AddHintIfNotPresent(q.qCode, null, partNumber);
                            break;
                        default:
                            throw new InvalidCastException();
                    }
                    break;
                case ViewModel.Question.HintSolButtonStatus.Sol:
                    submit(QPAns.GiveUp);
                    break;
                default:
                    throw new MatchFailureException("D:\\a\\1\\s\\ViewModels\\QuestionVM.fs", 252, 14);
            }
        }
        public ISignal<bool> HintSolButtonVisible => HintButtonShown;

        public ISignal<bool> ExplanationVisible => explanationVisible;

        /// <summary>
        /// Only answers that EvaluateQPAns can evaluate are kept; if it returns None the answer is
        /// dropped with no attempt stored and no callback run.
        /// </summary>
        internal void submit(QPAns answer)
        {
            var evalOpt = QPAttemptEval.EvaluateQPAns(qpart.QP, answer);
            if (evalOpt.IsSome)
            {
                // The attempt is stamped with the current instant and with whether a hint was used
                // at this moment.
                var attempt = new QorSampledRQLAttempt(qOrSampledRQLId, partNumber, Instant.Now, answer,
                    hintUsed.Value);
                Attempts.AddAttempt(attempt);

                // ImmutableArray.Add returns a new array, so the mutable is reassigned, which
                // notifies signals derived from submittedAttempts.
                submittedAttempts.Value = submittedAttempts.Value.Add(attempt);
                // The callback runs after the attempt has been stored both in Attempts and in
                // submittedAttempts.
                actionOnSubmission.Invoke(null);
            }
            
        }
    }

    /// <summary>
    /// Equality and hashing are structural over the case and its fields, so two ViewAttempts with
    /// equal part, number and answers are equal even when they are different instances.
    /// </summary>
    [Serializable]
    public abstract class QPVM : IEquatable<QPVM>, IStructuralEquatable
    {
        /// <summary>
        /// Wraps a live interaction; its signals change as attempts are submitted.
        /// </summary>
        public class Interaction : QPVM
        {
            internal readonly QPInteractionVM item;
            internal Interaction(QPInteractionVM item) => this.item = item;
            public QPInteractionVM Item => item;
        }

        /// <summary>
        /// Read-only case: fixed answers with their evaluations, with no submission possible.
        /// </summary>
        public class ViewAttempts : QPVM
        {
            internal readonly QPart _qpart;
            internal readonly int _partNumber;
            internal readonly ImmutableArray<Tuple<QPAns, QPAttemptEval>> _ansAndEvals;
            internal ViewAttempts(QPart _qpart, int _partNumber, ImmutableArray<Tuple<QPAns, QPAttemptEval>> _ansAndEvals) { this._qpart = _qpart; this._partNumber = _partNumber; this._ansAndEvals = _ansAndEvals; }
        }

        public static QPVM NewInteraction(QPInteractionVM item) => new Interaction(item);

        public static QPVM NewViewAttempts(QPart _qpart, int _partNumber, ImmutableArray<Tuple<QPAns, QPAttemptEval>> _ansAndEvals) => new ViewAttempts(_qpart, _partNumber, _ansAndEvals);

        internal QPVM() { }

        public override string ToString() =>
            FSUtils.ToStr.anyToString(this);

        /// <summary>
        /// Seeds num with the case tag (0 for Interaction, 1 for ViewAttempts), then mixes in each
        /// field by adding its hash, num shifted left 6, num shifted right 2, and a fixed constant.
        /// For ViewAttempts the first step with num 1 adds 64 plus 0, so it is the constant plus
        /// the answers' hash plus 64.
        /// </summary>
        public int GetHashCode(IEqualityComparer comp)
        {
            if (this != null)
            {
                int num = 0;
                Interaction interaction = this as Interaction;
                if (interaction != null)
                {
                    Interaction interaction2 = interaction;
                    num = 0;
                    num = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<QPInteractionVM>(comp, interaction2.item) + ((num << 6) + (num >> 2)));
                }
                else
                {
                    // Fields are mixed as answers, part number, then part; changing this order
                    // changes the hash values produced.
                    ViewAttempts viewAttempts = (ViewAttempts)this;
                    num = 1;
                    num = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<ImmutableArray<Tuple<QPAns, QPAttemptEval>>>(comp, viewAttempts._ansAndEvals) + ((num << 6) + (num >> 2)));
                    num = -1640531527 + (viewAttempts._partNumber + ((num << 6) + (num >> 2)));
                    num = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<QPart>(comp, viewAttempts._qpart) + ((num << 6) + (num >> 2)));
                }
                return num;
            }
            return 0;
        }

        /// <summary>
        /// Uses the generic equality comparer so that it agrees with Equals(QPVM).
        /// </summary>
        public sealed override int GetHashCode() => GetHashCode(LanguagePrimitives.GenericEqualityComparer);

        /// <summary>
        /// Compares case tags first, so an Interaction never equals a ViewAttempts; within a case,
        /// fields are compared with the given comparer, and any mismatch returns false.
        /// </summary>
        public bool Equals(object obj, IEqualityComparer comp)
        {
            if (this != null)
            {
                QPVM qPVM = obj as QPVM;
                if (qPVM != null)
                {
                    int num = (this is ViewAttempts) ? 1 : 0;
                    int num2 = (qPVM is ViewAttempts) ? 1 : 0;
                    if (num == num2)
                    {
                        Interaction interaction;
                        Interaction interaction2;
                        if (this is Interaction)
                        {
                            interaction = (Interaction)this;
                            interaction2 = (Interaction)qPVM;
                            return LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<QPInteractionVM>(comp, interaction.item, interaction2.item);
                        }
                        ViewAttempts viewAttempts = (ViewAttempts)this;
                        ViewAttempts viewAttempts2 = (ViewAttempts)qPVM;
                        if (LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<QPart>(comp, viewAttempts._qpart, viewAttempts2._qpart))
                        {
                            if (viewAttempts._partNumber == viewAttempts2._partNumber)
                            {
                                return LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<ImmutableArray<Tuple<QPAns, QPAttemptEval>>>(comp, viewAttempts._ansAndEvals, viewAttempts2._ansAndEvals);
                            }
                            return false;
                        }
                        return false;
                    }
                    return false;
                }
                return false;
            }
            return obj == null;
        }

        /// <summary>
        /// Every QPVM exposes its part; for Interaction it is read from the wrapped view model.
        /// </summary>
        public QPart QPart
        {
            get
            {
                if (this is ViewAttempts)
                {
                    ViewAttempts viewAttempts = (ViewAttempts)this;
                    return viewAttempts._qpart;
                }
                Interaction interaction = (Interaction)this;
                return interaction.item.qpart;
            }
        }

        /// <summary>
        /// ViewAttempts gives a constant signal over its stored list, while Interaction returns the
        /// live signal that follows submissions.
        /// </summary>
        public ISignal<ImmutableArray<Tuple<QPAns, QPAttemptEval>>> PrevAnsWithEvals
        {
            get
            {
                if (this is ViewAttempts)
                {
                    ViewAttempts viewAttempts = (ViewAttempts)this;
                    return SignalModule.constant(viewAttempts._ansAndEvals);
                }
                Interaction interaction = (Interaction)this;
                return interaction.item.submittedAnsWithEvals;
            }
        }

        /// <summary>
        /// A ViewAttempts value is never editable; Interaction defers to its own editable signal.
        /// </summary>
        public ISignal<bool> Editable
        {
            get
            {
                if (this is ViewAttempts)
                {
                    return SignalModule.constant(false);
                }
                Interaction interaction = (Interaction)this;
                return interaction.item.editable;
            }
        }

        /// <summary>
        /// Returns None (null) for ViewAttempts, so callers can tell whether interaction is
        /// possible.
        /// </summary>
        public FSharpOption<QPInteractionVM> QPInteractionVM
        {
            get
            {
                if (this is ViewAttempts)
                {
                    return null;
                }
                Interaction interaction = (Interaction)this;
                return FSharpOption<QPInteractionVM>.Some(interaction.item);
            }
        }

        /// <summary>
        /// For ViewAttempts the status is computed once from the evaluations of the stored attempts
        /// and wrapped as a constant signal; it does not change afterwards.
        /// </summary>
        public ISignal<FSharpValueOption<QPEval>> CurrQpEvalStatus
        {
            get
            {
                if (this is ViewAttempts)
                {
                    ViewAttempts viewAttempts = (ViewAttempts)this;
                    var status = QPEval.EvaluateQPEvals(ImmArray.map(
                        FuncConvert.FromFunc<Tuple<QPAns, QPAttemptEval>, QPAttemptEval>(x => x.Item2),
                        viewAttempts._ansAndEvals));
                    return SignalModule.constant(status);
                }
                Interaction interaction = (Interaction)this;
                return interaction.item.currQPEval;
            }
        }

        /// <summary>
        /// Same case-then-fields comparison as Equals(object, IEqualityComparer), but with the
        /// default equality for each field.
        /// </summary>
        public bool Equals(QPVM obj)
        {
            if (this != null)
            {
                if (obj != null)
                {
                    var n1 = (this is ViewAttempts) ? 1 : 0;
                    var n2 = (obj is ViewAttempts) ? 1 : 0;
                    if (n1 == n2)
                    {
                        Interaction interaction;
                        Interaction interaction2;
                        if (this is Interaction)
                        {
                            interaction = (Interaction)this;
                            interaction2 = (Interaction)obj;
                            return LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<QPInteractionVM>(interaction.item, interaction2.item);
                        }
                        ViewAttempts viewAttempts = (ViewAttempts)this;
                        ViewAttempts viewAttempts2 = (ViewAttempts)obj;
                        if (LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<QPart>(viewAttempts._qpart, viewAttempts2._qpart))
                        {
                            if (viewAttempts._partNumber == viewAttempts2._partNumber)
                            {
                                return LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<ImmutableArray<Tuple<QPAns, QPAttemptEval>>>(viewAttempts._ansAndEvals, viewAttempts2._ansAndEvals);
                            }
                            return false;
                        }
                        return false;
                    }
                    return false;
                }
                return false;
            }
            return obj == null;
        }
        
        /// <summary>
        /// Anything that is not a QPVM, including null, is unequal; otherwise the typed Equals
        /// decides.
        /// </summary>
        public sealed override bool Equals(object obj)
        {
            QPVM qpvm = obj as QPVM;
            if (qpvm != null)
            {
                return Equals(qpvm);
            }
            return false;
        }
    }
}
