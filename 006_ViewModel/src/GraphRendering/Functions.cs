/*
 * Provides the small function objects and helpers that the question and assignment view models
 * hand to F# collection, option, result and sequence functions. They cover several jobs: wiring
 * timers that refresh a shared current-time cell, building due-date text, deciding hint and
 * solution buttons, evaluating stored attempts for each question part, and parsing typed answers
 * into floats, integers, complex numbers or formulas. Stateless ones share a single static
 * Instance. The others capture a view model or a value in public fields, which must be set before
 * Invoke runs because nothing checks them for null. Two classes are resumable sequences that
 * record their progress in a position field and release their inner enumerator when done.
 */
namespace GraphRendering {
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    using EduTypes;
    using FSUtils;
    using Gjallarhorn;
    using Microsoft.FSharp.Collections;
    using Microsoft.FSharp.Core;
    using Model.Activity;
    using Questions;
    using TeX;
    using ViewModel.Question;
    using Unit = Microsoft.FSharp.Core.Unit;
    using FParseFail = TeX.Parse.FParseFail;
    using QP = Questions.Question2;
    
    
    internal static class Functions {
        
        /// <summary>
        /// The static constructor sets this once to three bound kinds in a fixed order. Unlike
        /// AllIntervalBoundValues, it is built here and not taken from the view model.
        /// </summary>
        [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
        internal static readonly Intervals.IntervalBoundEnum[] IntervalBoundValues;
        
        /// <summary>
        /// Entry i is the symbol for AllIntervalBoundValues[i], not for IntervalBoundValues[i], so
        /// this array matches the longer array in length and order.
        /// </summary>
        [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
        internal static readonly string[] IntervalBoundNames;
        
        /// <summary>
        /// Holds the same array reference as IntervalsAndInequalitiesVM.allIntervalBoundEnums
        /// rather than a copy, so a change made through either name is seen through both.
        /// </summary>
        [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
        internal static readonly Intervals.IntervalBoundEnum[] AllIntervalBoundValues;
        
        [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
        internal static readonly string[] IntervalBoundDisplayNames;

        /// <summary>
        /// Returns the one shared formatter for each type argument, because a static field in a
        /// generic class exists once per closed type. The caller passes the current instant first,
        /// then a pair whose second item is the due instant.
        /// </summary>
        internal static FSharpFunc<Instant, FSharpFunc<Tuple<T, Instant>, FSharpOption<string>>> GetDueTextFormatter<T>() {
            return DueTextFormatter<T>.Instance;
        }
        
        /// <summary>
        /// Finds the first pair whose index equals i, then returns that pair's answer option. A
        /// missing index and an index present with None both give None, so only HasAnswerForPart
        /// can tell them apart. Example: for [(0, None), (2, Some a)], i = 2 gives Some a, while i
        /// = 0 and i = 1 both give None.
        /// </summary>
        internal static FSharpOption<QPAns> FindAnswerByPart(Tuple<int, FSharpOption<QPAns>>[] o, int i) {
            return Microsoft.FSharp.Core.OptionModule.Bind<Tuple<int, FSharpOption<QPAns>>, QPAns>(OptionAnswerSelector.Instance, Microsoft.FSharp.Collections.ArrayModule.TryFind<Tuple<int, FSharpOption<QPAns>>>(new IndexMatcher(i), o));
        }
        
        /// <summary>
        /// True when any pair carries index i, even when its answer is None. With the pairs from
        /// the example above, i = 0 gives true although FindAnswerByPart gives None.
        /// </summary>
        internal static bool HasAnswerForPart(Tuple<int, FSharpOption<QPAns>>[] o, int i) {
            return Microsoft.FSharp.Collections.ArrayModule.Exists<Tuple<int, FSharpOption<QPAns>>>(new IndexPairMatcher(i), o);
        }
        
        /// <summary>
        /// Tries a float reading first and falls back to the TeX formula parser only when that
        /// fails, so text accepted by both comes back as Choice1Of2. A float reading cannot fail,
        /// so every FParseFail comes from the formula parser.
        /// </summary>
        internal static FSharpResult<FSharpChoice<FloatProperties, Formulas.Formula>, FParseFail> ParseAnswerOrFormula(ParsingContext settings, string s) {
            FSharpValueOption<FloatProperties> matchValue = FloatPropertiesModule.fromTex(s);
            if (matchValue.IsNone) {
                // A parsed formula is wrapped as Choice2Of2, and a parse failure passes through
                // unchanged as the Error case.
                return Microsoft.FSharp.Core.ResultModule.Map<Formulas.Formula, FSharpChoice<FloatProperties, Formulas.Formula>, FParseFail>(FormulaChoiceWrapper.Instance, TeX.Parse.parseFormula(settings, s));
            }
            else {
                FloatProperties t = matchValue.Item;
                return FSharpResult<FSharpChoice<FloatProperties, Formulas.Formula>, FParseFail>.NewOk(FSharpChoice<FloatProperties, Formulas.Formula>.NewChoice1Of2(t));
            }
        }
        
        /// <summary>
        /// IntervalBoundDisplayNames is only sized here and is never filled, so its entries stay
        /// null. The names are written into IntervalBoundNames instead.
        /// </summary>
        static Functions() {
            // Fields are assigned in order of need: AllIntervalBoundValues must be read before the
            // two name arrays can be given its length.
            IntervalBoundValues = new Intervals.IntervalBoundEnum[] {
                Intervals.IntervalBoundEnum.Closed,
                Intervals.IntervalBoundEnum.OpenBounded,
                Intervals.IntervalBoundEnum.Infinite
            };
            AllIntervalBoundValues = IntervalsAndInequalitiesVM.allIntervalBoundEnums;
            // Each name is the inequality symbol of the bound kind at the same index.
            if (AllIntervalBoundValues == null) {
                // An exception here aborts type initialization, so every later use of Functions
                // throws TypeInitializationException, not just the interval fields.
                throw new ArgumentNullException("array");
            }
            IntervalBoundDisplayNames = new string[AllIntervalBoundValues.Length];
            var names = new string[AllIntervalBoundValues.Length];
            for (int index = 0; index < names.Length; index = index + 1) {
                names[index] = IntervalsAndInequalitiesVM.IntervalBoundSymbol(AllIntervalBoundValues[index]);
            }
            // The field is assigned only after the loop has filled every entry, so it never refers
            // to a partly filled array.
            IntervalBoundNames = names;
        }
        
        /// <summary>
        /// Subscribes a handler to the captured timer's Elapsed event. Removal through
        /// RemoveElapsedHandler matches delegates by equality. ElapsedHandlerFactory makes a new
        /// delegate on each call, so keep the delegate it returns and pass that same one here and
        /// to the remover.
        /// </summary>
        [Serializable()]
        internal sealed class AddElapsedHandler : Microsoft.FSharp.Core.FSharpFunc<System.Timers.ElapsedEventHandler, Unit> {
            
            public System.Timers.Timer timer;
            [DebuggerNonUserCode()]
            internal AddElapsedHandler(System.Timers.Timer timer) {
                this.timer = timer;
            }
            public override Unit Invoke(System.Timers.ElapsedEventHandler eventDelegate) {
                timer.Elapsed += eventDelegate;
                // Null is how F# represents the unit value, so returning it here means the call
                // has no result.
                return null;
            }
        }

        /// <summary>
        /// Undoes AddElapsedHandler for the same timer. It detaches only a delegate equal to one
        /// attached earlier, not a fresh delegate built from the same callback.
        /// </summary>
        [Serializable()]
        internal sealed class RemoveElapsedHandler : Microsoft.FSharp.Core.FSharpFunc<System.Timers.ElapsedEventHandler, Unit> {
            
            public System.Timers.Timer timer;
            [DebuggerNonUserCode()]
            internal RemoveElapsedHandler(System.Timers.Timer timer) {
                this.timer = timer;
            }
            public override Unit Invoke(System.Timers.ElapsedEventHandler eventDelegate) {
                timer.Elapsed -= eventDelegate;
                return null;
            }
        }

        /// <summary>
        /// Adapts a curried F# callback, which takes the sender and then the event args, to the
        /// two-parameter method an ElapsedEventHandler needs. InvokeFast applies both arguments in
        /// one call when the callback supports that, and otherwise applies them one at a time.
        /// </summary>
        [Serializable()]
        [StructLayout(LayoutKind.Auto, CharSet=CharSet.Auto)]
        [CompilationMappingAttribute(SourceConstructFlags.Closure)]
        internal sealed class ElapsedCallbackInvoker {
            
            [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
            public FSharpFunc<object, FSharpFunc<System.Timers.ElapsedEventArgs, Unit>> callback;
            
            public ElapsedCallbackInvoker(FSharpFunc<object, FSharpFunc<System.Timers.ElapsedEventArgs, Unit>> callback) {
                this.callback = callback;
            }

            internal void Invoke(object delegateArg0, System.Timers.ElapsedEventArgs delegateArg1) {
                 // The callback's unit result is discarded, because an event handler returns void.
                 FSharpFunc<object, System.Timers.ElapsedEventArgs>.InvokeFast<Unit>(callback, delegateArg0, delegateArg1);
            }
        }

        /// <summary>
        /// Turns a curried callback into an ElapsedEventHandler. Each call builds a new invoker and
        /// a new delegate, so two calls with the same callback give delegates that do not compare
        /// equal.
        /// </summary>
        [Serializable()]
        internal sealed class ElapsedHandlerFactory : Microsoft.FSharp.Core.FSharpFunc<FSharpFunc<object, FSharpFunc<System.Timers.ElapsedEventArgs, Unit>>, System.Timers.ElapsedEventHandler> {
            
            internal static readonly ElapsedHandlerFactory Instance = new ElapsedHandlerFactory();
            [DebuggerNonUserCode()]
            internal ElapsedHandlerFactory() {
            }
            public override System.Timers.ElapsedEventHandler Invoke(FSharpFunc<object, FSharpFunc<System.Timers.ElapsedEventArgs, Unit>> callback) {
                return new System.Timers.ElapsedEventHandler(new ElapsedCallbackInvoker(callback).Invoke);
            }
        }

        /// <summary>
        /// Timer tick action that writes Instant.Now into a shared mutable cell. Readers of that
        /// cell see time move only when the timer fires, in steps of the timer interval, not
        /// continuously.
        /// </summary>
        [Serializable()]
        internal sealed class UpdateCurrentUtc : Microsoft.FSharp.Core.FSharpFunc<System.Timers.ElapsedEventArgs, Unit> {
            
            public IMutatable<Instant> currentUtcDto;
            [DebuggerNonUserCode()]
            internal UpdateCurrentUtc(IMutatable<Instant> currentUtcDto) {
                this.currentUtcDto = currentUtcDto;
            }
            /// <summary>
            /// The tick's event args are ignored; only the moment the tick runs matters.
            /// </summary>
            public override Unit Invoke(System.Timers.ElapsedEventArgs _arg1) {
                currentUtcDto.Value = Instant.Now;
                return null;
            }
        }

        /// <summary>
        /// Curried predicate that is true when ct is at or before the pair's second instant; the
        /// first item is never looked at. Example: if ct equals that instant, the result is true,
        /// while DueTextFormatter at the same moment gives None.
        /// </summary>
        [Serializable()]
        internal sealed class InstantLessOrEqual : Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<Instant, Tuple<Instant, Instant>, bool> {
            
            internal static readonly InstantLessOrEqual Instance = new InstantLessOrEqual();
            [DebuggerNonUserCode()]
            internal InstantLessOrEqual() {
            }
            public override bool Invoke(Instant ct, Tuple<Instant, Instant> tupledArg) {
                return LanguagePrimitives.HashCompare.GenericLessOrEqualIntrinsic<Instant>(ct, tupledArg.Item2);
            }
        }

        /// <summary>
        /// Gives due text only while ct is strictly before the due instant; at or after it the
        /// result is None. The first item of the pair, of type T, is ignored, which is why one
        /// instance serves any T.
        /// </summary>
        [Serializable()]
        internal sealed class DueTextFormatter<T> : Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<Instant, Tuple<T, Instant>, FSharpOption<string>> {
            
            internal static readonly DueTextFormatter<T> Instance = new DueTextFormatter<T>();
            [DebuggerNonUserCode()]
            internal DueTextFormatter() {
            }
            public override FSharpOption<string> Invoke(Instant ct, Tuple<T, Instant> _arg1) {
                Instant dueDto = _arg1.Item2;
                if (LanguagePrimitives.HashCompare.GenericLessThanIntrinsic<Instant>(ct, dueDto)) {
                    // The text is "Due: " followed by the due instant's local time string, with
                    // the remaining-time text appended directly and no separator inserted here.
                    return FSharpOption<string>.Some(("Due: " + dueDto.LocalTimeString(null)) + DueVM.remainingTimeUserDisplay(dueDto));
                }
                else {
                    return FSharpOption<string>.None;
                }
            }
        }

        /// <summary>
        /// Returns only the remaining-time text for the due instant. It adds neither the "Due: "
        /// prefix nor the strictly-before check that DueTextFormatter applies.
        /// </summary>
        [Serializable()]
        internal sealed class RemainingTimeFormatter : Microsoft.FSharp.Core.FSharpFunc<Instant, string> {
            
            internal static readonly RemainingTimeFormatter Instance = new RemainingTimeFormatter();
            [DebuggerNonUserCode()]
            internal RemainingTimeFormatter() {
            }
            public override string Invoke(Instant dueDto) {
                return DueVM.remainingTimeUserDisplay(dueDto);
            }
        }

        /// <summary>
        /// Predicate on value options of instants that keeps those carrying a value.
        /// </summary>
        [Serializable()]
        internal sealed class IsSomeInstant : Microsoft.FSharp.Core.FSharpFunc<FSharpValueOption<Instant>, bool> {
            
            internal static readonly IsSomeInstant Instance = new IsSomeInstant();
            [DebuggerNonUserCode()]
            internal IsSomeInstant() {
            }
            public override bool Invoke(FSharpValueOption<Instant> s) {
                return s.IsSome;
            }
        }

        /// <summary>
        /// Projects an activity to its time, for use as a key by the caller.
        /// </summary>
        [Serializable()]
        internal sealed class ActivityTimeSelector : Microsoft.FSharp.Core.FSharpFunc<TimedActivity, Instant> {
            
            internal static readonly ActivityTimeSelector Instance = new ActivityTimeSelector();
            [DebuggerNonUserCode()]
            internal ActivityTimeSelector() {
            }
            public override Instant Invoke(TimedActivity ta) {
                return ta.Time;
            }
        }

        /// <summary>
        /// Decides whether solutions may be shown, given whether the due time has not yet passed.
        /// Without full access the result is false. With full access it is true after the due time,
        /// and before it follows AllowShowSolutionsBeforeDue. Example: full access, before due,
        /// setting false gives false.
        /// </summary>
        [Serializable()]
        internal sealed class SolutionsAllowedFilter : Microsoft.FSharp.Core.FSharpFunc<bool, bool> {
            
            [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
            public QPInteractionVM @this;
            
            public AssignmentSettingsVM assignmentVm;
            public override bool Invoke(bool beforeDue) {
                if (this.@this.fullAccess) {
                    if (beforeDue) {
                        return assignmentVm.TestAssignment.AssignmentSettings.AllowShowSolutionsBeforeDue;
                    }
                    else {
                        return true;
                    }
                }
                else {
                    return false;
                }
            }
        }

        /// <summary>
        /// Same shape as SolutionsAllowedFilter, but before the due time it allows access unless
        /// the assignment settings are the Exam case. Example: full access with Exam settings gives
        /// false before the due time and true after it; without full access the result is false
        /// either way.
        /// </summary>
        [Serializable()]
        internal sealed class NotExamFilter : Microsoft.FSharp.Core.FSharpFunc<bool, bool> {
            
            [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
            public QPInteractionVM @this;
            
            public AssignmentSettingsVM assignmentVm;
            public override bool Invoke(bool beforeDue) {
                if (this.@this.fullAccess) {
                    if (beforeDue) {
                        return !(assignmentVm.TestAssignment.AssignmentSettings is Questions.AssignmentSettings.Exam);
                    }
                    else {
                        return true;
                    }
                }
                else {
                    return false;
                }
            }
        }

        /// <summary>
        /// Pairs the captured attempt's answer with an evaluation, so later steps can use both the
        /// answer and its result.
        /// </summary>
        [Serializable()]
        internal sealed class PairAnswerWithEval : Microsoft.FSharp.Core.FSharpFunc<QPAttemptEval, Tuple<QPAns, QPAttemptEval>> {
            
            public QorSampledRQLAttempt attempt;
            [DebuggerNonUserCode()]
            internal PairAnswerWithEval(QorSampledRQLAttempt attempt) {
                this.attempt = attempt;
            }
            public override Tuple<QPAns, QPAttemptEval> Invoke(QPAttemptEval qpae) {
                return new Tuple<QPAns, QPAttemptEval>(attempt.Answer, qpae);
            }
        }

        /// <summary>
        /// Evaluates one attempt's answer against the question of the captured view model's current
        /// part. When EvaluateQPAns yields no value, the attempt yields none as well; otherwise the
        /// answer and its evaluation come back together.
        /// </summary>
        [Serializable()]
        internal sealed class EvaluateAttemptOption : Microsoft.FSharp.Core.FSharpFunc<QorSampledRQLAttempt, FSharpValueOption<Tuple<QPAns, QPAttemptEval>>> {
            
            [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
            public QPInteractionVM @this;
            public override FSharpValueOption<Tuple<QPAns, QPAttemptEval>> Invoke(QorSampledRQLAttempt att) {
                return Microsoft.FSharp.Core.ValueOption.Map<QPAttemptEval, Tuple<QPAns, QPAttemptEval>>(new PairAnswerWithEval(att), QPAttemptEval.EvaluateQPAns(this.@this.qpart.QP, att.Answer));
            }
        }

        /// <summary>
        /// Evaluates every attempt through EvaluateAttemptOption and keeps only those that produced
        /// an evaluation. Attempts that cannot be evaluated are dropped silently rather than
        /// reported, and each call builds a new per-attempt function around the same view model.
        /// </summary>
        [Serializable()]
        internal sealed class EvaluateAttemptsChoose : Microsoft.FSharp.Core.FSharpFunc<System.Collections.Immutable.ImmutableArray<QorSampledRQLAttempt>, System.Collections.Immutable.ImmutableArray<Tuple<QPAns, QPAttemptEval>>> {
            
            [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
            public QPInteractionVM @this;
            public override System.Collections.Immutable.ImmutableArray<Tuple<QPAns, QPAttemptEval>> Invoke(System.Collections.Immutable.ImmutableArray<QorSampledRQLAttempt> atts) {
                return FSUtils.ImmArray.chooseV<QorSampledRQLAttempt, Tuple<QPAns, QPAttemptEval>>(new EvaluateAttemptOption { @this = this.@this }, atts);
            }
        }

        [Serializable()]
        internal sealed class TryLastAttempt : Microsoft.FSharp.Core.FSharpFunc<System.Collections.Immutable.ImmutableArray<QorSampledRQLAttempt>, FSharpValueOption<QorSampledRQLAttempt>> {
            
            internal static readonly TryLastAttempt Instance = new TryLastAttempt();
            [DebuggerNonUserCode()]
            internal TryLastAttempt() {
            }
            public override FSharpValueOption<QorSampledRQLAttempt> Invoke(System.Collections.Immutable.ImmutableArray<QorSampledRQLAttempt> ia) {
                return FSUtils.ImmArray.tryLastV(ia);
            }
        }

        /// <summary>
        /// Drops the answer and keeps the evaluation. AttemptEvalFromPair, AttemptEvalFromTuple and
        /// AttemptEvalOfPair below do the same.
        /// </summary>
        [Serializable()]
        internal sealed class AttemptEvalSelector : Microsoft.FSharp.Core.FSharpFunc<Tuple<QPAns, QPAttemptEval>, QPAttemptEval> {
            
            internal static readonly AttemptEvalSelector Instance = new AttemptEvalSelector();
            [DebuggerNonUserCode()]
            internal AttemptEvalSelector() {
            }
            public override QPAttemptEval Invoke(Tuple<QPAns, QPAttemptEval> tupledArg) {
                return tupledArg.Item2;
            }
        }

        /// <summary>
        /// Keeps only the per-attempt evaluations and combines them through QPEval.EvaluateQPEvals,
        /// whose result may hold no overall evaluation. The answers themselves do not take part in
        /// the combined result.
        /// </summary>
        [Serializable()]
        internal sealed class EvaluateAnswers : Microsoft.FSharp.Core.FSharpFunc<System.Collections.Immutable.ImmutableArray<Tuple<QPAns, QPAttemptEval>>, FSharpValueOption<QPEval>> {
            
            internal static readonly EvaluateAnswers Instance = new EvaluateAnswers();
            [DebuggerNonUserCode()]
            internal EvaluateAnswers() {
            }
            public override FSharpValueOption<QPEval> Invoke(System.Collections.Immutable.ImmutableArray<Tuple<QPAns, QPAttemptEval>> ansAndEvals) {
                return QPEval.EvaluateQPEvals(FSUtils.ImmArray.map<Tuple<QPAns, QPAttemptEval>, QPAttemptEval>(AttemptEvalSelector.Instance, ansAndEvals));
            }
        }

        /// <summary>
        /// With no current evaluation the hint is not shown. Otherwise, evaluation tags 1, 4 and 5
        /// give false, tag 2 defers to the second flag, and any other tag gives true. Example: tag
        /// 2 with sse false gives false, while tag 3 gives true whatever sse is.
        /// </summary>
        [Serializable()]
        internal sealed class HintVisibilityCheck : Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<FSharpValueOption<QPEval>, bool, bool> {
            
            internal static readonly HintVisibilityCheck Instance = new HintVisibilityCheck();
            [DebuggerNonUserCode()]
            internal HintVisibilityCheck() {
            }
            public override bool Invoke(FSharpValueOption<QPEval> curQpE, bool sse) {
                if (curQpE.IsNone) {
                    return false;
                }
                switch (curQpE.Item.Tag) {
                    case 1:
                    case 4:
                    case 5:
                        return false;
                    case 2:
                        return sse;
                    default:
                        return true;
                }
            }
        }

        /// <summary>
        /// Editing requires aa to be true. When it is, a part with no evaluation yet is editable,
        /// and an evaluated part follows the evaluation's IsEditable. Example: aa true with no
        /// evaluation gives true; aa false gives false whatever the evaluation holds.
        /// </summary>
        [Serializable()]
        internal sealed class IsEditableCheck : Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<FSharpValueOption<QPEval>, bool, bool> {
            
            internal static readonly IsEditableCheck Instance = new IsEditableCheck();
            [DebuggerNonUserCode()]
            internal IsEditableCheck() {
            }
            public override bool Invoke(FSharpValueOption<QPEval> curQpE, bool aa) {
                if (aa) {
                    if (curQpE.IsNone) {
                        return true;
                    }
                    else {
                        return curQpE.Item.IsEditable;
                    }
                }
                else {
                    return false;
                }
            }
        }

        /// <summary>
        /// Picks at most one button from five flags. Hint is chosen only when the part has a hint,
        /// she is true, hu is false and e is true. Otherwise Sol is chosen when aa, sse and e are
        /// all true, and Nothing is chosen otherwise. Every non-Nothing result needs e, so e false
        /// always gives Nothing.
        /// </summary>
        [Serializable()]
        internal sealed class HintSolButtonStatusSelector : Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<bool, bool, bool, bool, bool, HintSolButtonStatus> {
            
            [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
            public QPInteractionVM @this;
            public override HintSolButtonStatus Invoke(bool hu, bool e, bool aa, bool sse, bool she) {
                // Hint takes priority over Sol. Example: with a hint present, she true, hu true,
                // and aa, sse and e all true, the hint test fails on hu and the result is Sol.
                if ((@this.qpart.Hint != null)) {
                    if (she) {
                        if ((!hu & e)) {
                            return HintSolButtonStatus.Hint;
                        }
                        else if (((aa & sse) 
                                    & e)) {
                            return HintSolButtonStatus.Sol;
                        }
                        else {
                            return HintSolButtonStatus.Nothing;
                        }
                    }
                    else if (((aa & sse) 
                                & e)) {
                        return HintSolButtonStatus.Sol;
                    }
                    else {
                        return HintSolButtonStatus.Nothing;
                    }
                }
                else if (((aa & sse) 
                            & e)) {
                    return HintSolButtonStatus.Sol;
                }
                else {
                    return HintSolButtonStatus.Nothing;
                }
            }
        }

        /// <summary>
        /// Logical AND of two flags: e2 is returned as is when e1 holds, and false otherwise.
        /// </summary>
        [Serializable()]
        internal sealed class ConjunctionCheck : Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<bool, bool, bool> {
            
            internal static readonly ConjunctionCheck Instance = new ConjunctionCheck();
            [DebuggerNonUserCode()]
            internal ConjunctionCheck() {
            }
            public override bool Invoke(bool e1, bool e2) {
                if (e1) {
                    return e2;
                }
                else {
                    return false;
                }
            }
        }

        /// <summary>
        /// Maps the button status to whether any button is active. Values outside the three named
        /// cases throw MatchFailureException, so a new status value needs its own case here.
        /// </summary>
        [Serializable()]
        internal sealed class IsButtonActive : Microsoft.FSharp.Core.FSharpFunc<HintSolButtonStatus, bool> {
            
            internal static readonly IsButtonActive Instance = new IsButtonActive();
            [DebuggerNonUserCode()]
            internal IsButtonActive() {
            }
            public override bool Invoke(HintSolButtonStatus _arg1) {
                switch (_arg1) {
                    case HintSolButtonStatus.Nothing:
                        return false;
                    case HintSolButtonStatus.Hint:
                        return true;
                    case HintSolButtonStatus.Sol:
                        return true;
                    default:
                        throw new MatchFailureException("D:\\a\\1\\s\\ViewModels\\QuestionVM.fs", 264, 43);
                }
            }
        }

        /// <summary>
        /// Forwards an answer to the captured interaction's submit method; anything submit does
        /// happens synchronously inside Invoke.
        /// </summary>
        [Serializable()]
        internal sealed class SubmitAnswerAction : Microsoft.FSharp.Core.FSharpFunc<QPAns, Unit> {
            
            public QPInteractionVM interaction;
            [DebuggerNonUserCode()]
            internal SubmitAnswerAction(QPInteractionVM interaction) {
                this.interaction = interaction;
            }
            public override Unit Invoke(QPAns answer) {
                interaction.submit(answer);
                return null;
            }
        }

        [Serializable()]
        internal sealed class AttemptEvalFromPair : Microsoft.FSharp.Core.FSharpFunc<Tuple<QPAns, QPAttemptEval>, QPAttemptEval> {
            
            internal static readonly AttemptEvalFromPair Instance = new AttemptEvalFromPair();
            [DebuggerNonUserCode()]
            internal AttemptEvalFromPair() {
            }
            public override QPAttemptEval Invoke(Tuple<QPAns, QPAttemptEval> tupledArg) {
                return tupledArg.Item2;
            }
        }

        /// <summary>
        /// Builds the interaction view model for one part. The question id, access flag and
        /// assignment settings come from the owning question view model, and actionOnSubmission is
        /// passed through unchanged. The part number is cast to short, which in the default
        /// unchecked context turns 32768 into -32768.
        /// </summary>
        [Serializable()]
        internal sealed class InteractionVmFactory : Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<int, QPart, QPInteractionVM> {
            
            [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
            public QuestionInteractionVM @this;
            
            public FSharpFunc<Unit, Unit> actionOnSubmission;
            public override QPInteractionVM Invoke(int partNo, QPart qpart) {
                return new QPInteractionVM(qpart, this.@this.SampledQuestion.QorSampledRqlId, ((short)(partNo)), this.@this.fullAccess, this.@this.AssignmentSettings, actionOnSubmission);
            }
        }

        /// <summary>
        /// Wraps an interaction view model in the Interaction case of QPVM, beside the ViewAttempts
        /// case built by BuildAttemptsView.
        /// </summary>
        [Serializable()]
        internal sealed class WrapInteractionVm : Microsoft.FSharp.Core.FSharpFunc<QPInteractionVM, QPVM> {
            
            internal static readonly WrapInteractionVm Instance = new WrapInteractionVm();
            [DebuggerNonUserCode()]
            internal WrapInteractionVm() {
            }
            public override QPVM Invoke(QPInteractionVM arg0) {
                return QPVM.NewInteraction(arg0);
            }
        }

        /// <summary>
        /// Builds the question-level evaluation from one optional evaluation per part, paired with
        /// the owner's sampled question. Parts without an evaluation keep their place in the array
        /// as empty entries.
        /// </summary>
        [Serializable()]
        internal sealed class EvaluationFactory : Microsoft.FSharp.Core.FSharpFunc<System.Collections.Immutable.ImmutableArray<FSharpValueOption<QPEval>>, QorSampledRQLEvaluation> {
            
            public QuestionInteractionVM owner;
            [DebuggerNonUserCode()]
            internal EvaluationFactory(QuestionInteractionVM owner) {
                this.owner = owner;
            }
            public override QorSampledRQLEvaluation Invoke(System.Collections.Immutable.ImmutableArray<FSharpValueOption<QPEval>> evals) {
                return new QorSampledRQLEvaluation(owner.SampledQuestion, evals);
            }
        }

        /// <summary>
        /// Exposes a part view model's signal of its current evaluation, so callers can observe it
        /// rather than read it once.
        /// </summary>
        [Serializable()]
        internal sealed class CurrentEvalSelector : Microsoft.FSharp.Core.FSharpFunc<QPInteractionVM, ISignal<FSharpValueOption<QPEval>>> {
            
            internal static readonly CurrentEvalSelector Instance = new CurrentEvalSelector();
            [DebuggerNonUserCode()]
            internal CurrentEvalSelector() {
            }
            public override ISignal<FSharpValueOption<QPEval>> Invoke(QPInteractionVM qpivm) {
                return qpivm.currQPEval;
            }
        }

        /// <summary>
        /// Same pairing as PairAnswerWithEval, but the answer comes from stored attempt data rather
        /// than from a live attempt.
        /// </summary>
        [Serializable()]
        internal sealed class PairAnswerDataWithEval : Microsoft.FSharp.Core.FSharpFunc<QPAttemptEval, Tuple<QPAns, QPAttemptEval>> {
            
            public QPAttemptData qpad;
            [DebuggerNonUserCode()]
            internal PairAnswerDataWithEval(QPAttemptData qpad) {
                this.qpad = qpad;
            }
            public override Tuple<QPAns, QPAttemptEval> Invoke(QPAttemptEval qpae) {
                return new Tuple<QPAns, QPAttemptEval>(qpad.Answer, qpae);
            }
        }

        /// <summary>
        /// Re-evaluates a stored answer against the captured part's question each time it is
        /// called, rather than reading a saved result. A missing result from EvaluateQPAns becomes
        /// a missing value here.
        /// </summary>
        [Serializable()]
        internal sealed class EvaluateAttemptData : Microsoft.FSharp.Core.FSharpFunc<QPAttemptData, FSharpValueOption<Tuple<QPAns, QPAttemptEval>>> {
            
            public QPart qpart;
            [DebuggerNonUserCode()]
            internal EvaluateAttemptData(QPart qpart) {
                this.qpart = qpart;
            }
            public override FSharpValueOption<Tuple<QPAns, QPAttemptEval>> Invoke(QPAttemptData qpad) {
                return Microsoft.FSharp.Core.ValueOption.Map<QPAttemptEval, Tuple<QPAns, QPAttemptEval>>(new PairAnswerDataWithEval(qpad), QPAttemptEval.EvaluateQPAns(qpart.QP, qpad.Answer));
            }
        }

        /// <summary>
        /// Returns its input unchanged, which lets chooseV drop the options that are already empty
        /// and unwrap the rest.
        /// </summary>
        [Serializable()]
        internal sealed class IdentityOption : Microsoft.FSharp.Core.FSharpFunc<FSharpValueOption<Tuple<QPAns, QPAttemptEval>>, FSharpValueOption<Tuple<QPAns, QPAttemptEval>>> {
            
            internal static readonly IdentityOption Instance = new IdentityOption();
            [DebuggerNonUserCode()]
            internal IdentityOption() {
            }
            public override FSharpValueOption<Tuple<QPAns, QPAttemptEval>> Invoke(FSharpValueOption<Tuple<QPAns, QPAttemptEval>> x) {
                return x;
            }
        }

        /// <summary>
        /// Builds a read-only attempts view for one part in two passes. First every stored attempt
        /// is evaluated, keeping empty results in place; then the empty ones are removed. The part
        /// number is passed on as given, without any offset.
        /// </summary>
        [Serializable()]
        internal sealed class BuildAttemptsView : Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<int, Tuple<QPart, System.Collections.Immutable.ImmutableArray<QPAttemptData>>, QPVM> {
            
            internal static readonly BuildAttemptsView Instance = new BuildAttemptsView();
            [DebuggerNonUserCode()]
            internal BuildAttemptsView() {
            }
            public override QPVM Invoke(int partNo, Tuple<QPart, System.Collections.Immutable.ImmutableArray<QPAttemptData>> tupledArg) {
                QPart qpart = tupledArg.Item1;
                System.Collections.Immutable.ImmutableArray<QPAttemptData> atts = tupledArg.Item2;
                System.Collections.Immutable.ImmutableArray<FSharpValueOption<Tuple<QPAns, QPAttemptEval>>> evaluated = FSUtils.ImmArray.map<QPAttemptData, FSharpValueOption<Tuple<QPAns, QPAttemptEval>>>(new EvaluateAttemptData(qpart), atts);
                return QPVM.NewViewAttempts(qpart, partNo, FSUtils.ImmArray.chooseV<FSharpValueOption<Tuple<QPAns, QPAttemptEval>>, Tuple<QPAns, QPAttemptEval>>(IdentityOption.Instance, evaluated));
            }
        }

        /// <summary>
        /// Builds a one-based label from a zero-based question index, with a one-based sampling
        /// suffix when the question has a sampling number. Example: qn 2 with samplingNumber Some 0
        /// gives "3.1", and with None gives "3". The invariant culture keeps the digits the same in
        /// every locale.
        /// </summary>
        [Serializable()]
        internal sealed class SamplingLabelFormatter : Microsoft.FSharp.Core.FSharpFunc<int, string> {
            
            [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
            public QuestionVM @this;
            public override string Invoke(int qn) {
                string questionLabel = (qn + 1).ToString(null, System.Globalization.CultureInfo.InvariantCulture);
                FSharpOption<int> matchValue = this.@this.samplingNumber;
                string samplingLabel;
                // F# represents None of an option as null, so a non-null value here means Some.
                if ((matchValue != null)) {
                    int sn_ = matchValue.Value;
                    samplingLabel = "." + (sn_ + 1).ToString(null, System.Globalization.CultureInfo.InvariantCulture);
                }
                else {
                    samplingLabel = "";
                }
                return questionLabel + samplingLabel;
            }
        }

        /// <summary>
        /// Projects a question to the parsing context its answers are read with.
        /// </summary>
        [Serializable()]
        internal sealed class ParsingContextSelector : Microsoft.FSharp.Core.FSharpFunc<QP, ParsingContext> {
            
            internal static readonly ParsingContextSelector Instance = new ParsingContextSelector();
            [DebuggerNonUserCode()]
            internal ParsingContextSelector() {
            }
            public override ParsingContext Invoke(QP _arg1) {
                return _arg1.ParsingContext;
            }
        }

        /// <summary>
        /// Returns a pair's answer option. Used with Option.bind, a found pair whose answer is None
        /// still yields None.
        /// </summary>
        [Serializable()]
        internal sealed class OptionAnswerSelector : Microsoft.FSharp.Core.FSharpFunc<Tuple<int, FSharpOption<QPAns>>, FSharpOption<QPAns>> {
            
            internal static readonly OptionAnswerSelector Instance = new OptionAnswerSelector();
            [DebuggerNonUserCode()]
            internal OptionAnswerSelector() {
            }
            public override FSharpOption<QPAns> Invoke(Tuple<int, FSharpOption<QPAns>> tupledArg) {
                return tupledArg.Item2;
            }
        }

        /// <summary>
        /// Matches pairs whose index equals the captured index; the answer in the pair is not
        /// inspected.
        /// </summary>
        [Serializable()]
        internal sealed class IndexMatcher : Microsoft.FSharp.Core.FSharpFunc<Tuple<int, FSharpOption<QPAns>>, bool> {
            
            public int index;
            [DebuggerNonUserCode()]
            internal IndexMatcher(int index) {
                this.index = index;
            }
            public override bool Invoke(Tuple<int, FSharpOption<QPAns>> tupledArg) {
                int j = tupledArg.Item1;
                FSharpOption<QPAns> arg10 = tupledArg.Item2;
                return (j == index);
            }
        }

        /// <summary>
        /// Same index test as IndexMatcher, used by HasAnswerForPart through Array.exists.
        /// </summary>
        [Serializable()]
        internal sealed class IndexPairMatcher : Microsoft.FSharp.Core.FSharpFunc<Tuple<int, FSharpOption<QPAns>>, bool> {
            
            public int index;
            [DebuggerNonUserCode()]
            internal IndexPairMatcher(int index) {
                this.index = index;
            }
            public override bool Invoke(Tuple<int, FSharpOption<QPAns>> tupledArg) {
                int j = tupledArg.Item1;
                FSharpOption<QPAns> arg10 = tupledArg.Item2;
                return (j == index);
            }
        }

        /// <summary>
        /// Lazily walks the indices in orderVm.order and, for each item whose flag is true, calls
        /// its getter and yields one result. Items with a false flag are skipped. A getter
        /// returning None yields Ok with the index and no answer, and an Ok answer yields Ok with
        /// the index and Some answer. An Error is passed on without its index, so callers cannot
        /// tell which item failed.
        /// </summary>
        [Serializable()]
        [StructLayout(LayoutKind.Auto, CharSet=CharSet.Auto)]
        [CompilationMappingAttribute(SourceConstructFlags.Closure)]
        internal sealed class AnswerResultSequence : Microsoft.FSharp.Core.CompilerServices.GeneratedSequenceBase<FSharpResult<Tuple<int, FSharpOption<QPAns>>, QPAnsError>> {
            
            public OrderVM orderVm;
            
            public Tuple<bool, FSharpFunc<Unit, FSharpOption<FSharpResult<QPAns, QPAnsError>>>>[] itemVs;
            
            [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
            public IEnumerator<int> @enum;
            
            /// <summary>
            /// Progress state: 0 before starting, 1 while scanning, 2 just after yielding an item,
            /// and 3 when finished with the enumerator disposed.
            /// </summary>
            [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
            public int position;
            
            [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
            public FSharpResult<Tuple<int, FSharpOption<QPAns>>, QPAnsError> current;
            
            public AnswerResultSequence(OrderVM orderVm, Tuple<bool, FSharpFunc<Unit, FSharpOption<FSharpResult<QPAns, QPAnsError>>>>[] itemVs, IEnumerator<int> @enum, int position, FSharpResult<Tuple<int, FSharpOption<QPAns>>, QPAnsError> current) {
                this.orderVm = orderVm;
                this.itemVs = itemVs;
                this.@enum = @enum;
                this.position = position;
                this.current = current;
            }
            public override int GenerateNext(ref IEnumerable<FSharpResult<Tuple<int, FSharpOption<QPAns>>, QPAnsError>> next) {
                if (position != 3) {
                    if (position != 1) {
                        if (position != 2) {
                            // The order is read when enumeration begins, not when the sequence is
                            // built, so a change to orderVm.order made before the first MoveNext
                            // is seen.
                            @enum = ((IEnumerable<int>)orderVm.order).GetEnumerator();
                            position = 1;
                        }
                        while (@enum.MoveNext()) {
                            int i = @enum.Current;
                            // Each index in the order is used directly as a position in itemVs, so
                            // an index outside that array makes the access throw.
                            Tuple<bool, FSharpFunc<Unit, FSharpOption<FSharpResult<QPAns, QPAnsError>>>> matchValue = this.itemVs[i];
                            bool b = matchValue.Item1;
                            FSharpFunc<Unit, FSharpOption<FSharpResult<QPAns, QPAnsError>>> bf = matchValue.Item2;
                            if (b) {
                                // Position is set to 2 before the getter runs, so if the getter
                                // throws, Close still sees an active state and disposes the index
                                // enumerator.
                                position = 2;
                                FSharpOption<FSharpResult<QPAns, QPAnsError>> answer = bf.Invoke(null);
                                FSharpResult<Tuple<int, FSharpOption<QPAns>>, QPAnsError> result;
                                if (answer == null) {
                                    result = FSharpResult<Tuple<int, FSharpOption<QPAns>>, QPAnsError>.NewOk(new Tuple<int, FSharpOption<QPAns>>(i, null));
                                }
                                else if (answer.Value.IsError) {
                                    result = FSharpResult<Tuple<int, FSharpOption<QPAns>>, QPAnsError>.NewError(answer.Value.ErrorValue);
                                }
                                else {
                                    result = FSharpResult<Tuple<int, FSharpOption<QPAns>>, QPAnsError>.NewOk(new Tuple<int, FSharpOption<QPAns>>(i, FSharpOption<QPAns>.Some(answer.Value.ResultValue)));
                                }
                                this.current = result;
                                return 1;
                            }
                        }
                    }
                    // Reached once the order is exhausted. The enumerator is disposed and cleared,
                    // and with position 3 any later call skips straight to returning 0.
                    position = 3;
                    Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.Dispose<IEnumerator<int>>(@enum);
                    @enum = null;
                    position = 3;
                }
                this.current = default(FSharpResult<Tuple<int, FSharpOption<QPAns>>, QPAnsError>);
                return 0;
            }
            /// <summary>
            /// Runs cleanup until the state reaches 3, disposing the enumerator only if enumeration
            /// had started. Position is set to 3 before Dispose, so even a throwing Dispose ends
            /// the loop after one pass. The caught exception, unwrapped if it is a
            /// RuntimeWrappedException, is then rethrown.
            /// </summary>
            public override void Close() {
                System.Exception error = null;
                while (position != 3) {
                    try {
                        if (position != 0) {
                            position = 3;
                            Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.Dispose<IEnumerator<int>>(@enum);
                        }
                        position = 3;
                        this.current = default(FSharpResult<Tuple<int, FSharpOption<QPAns>>, QPAnsError>);
                    }
                    catch (System.Exception e) {
                        RuntimeWrappedException wrapped = e as RuntimeWrappedException;
                        error = (wrapped != null) ? ((System.Exception)(wrapped.WrappedException)) : e;
                    }
                }
                if (error != null) {
                    throw error;
                }
            }
            /// <summary>
            /// Close needs to run only while enumeration is under way, not before it has started or
            /// after it has finished.
            /// </summary>
            public override bool CheckClose {
                get {
                    switch (position) {
                        case 0:
                            return false;
                        case 3:
                            return false;
                        default:
                            return true;
                    }
                }
            }
            public override FSharpResult<Tuple<int, FSharpOption<QPAns>>, QPAnsError> LastGenerated {
                [DebuggerNonUserCodeAttribute()]
                get {
                    return this.current;
                }
            }
            /// <summary>
            /// Every new enumeration starts from state 0 with the same order and items, so the
            /// getters run again each time the sequence is enumerated.
            /// </summary>
            [DebuggerNonUserCode()]
            public override IEnumerator<FSharpResult<Tuple<int, FSharpOption<QPAns>>, QPAnsError>> GetFreshEnumerator() {
                return new AnswerResultSequence(orderVm, itemVs, null, 0, default(FSharpResult<Tuple<int, FSharpOption<QPAns>>, QPAnsError>));
            }
        }

        /// <summary>
        /// True for Ok results and false for Error results.
        /// </summary>
        [Serializable()]
        internal sealed class IsNotError : Microsoft.FSharp.Core.FSharpFunc<FSharpResult<Tuple<int, FSharpOption<QPAns>>, QPAnsError>, bool> {
            
            internal static readonly IsNotError Instance = new IsNotError();
            [DebuggerNonUserCode()]
            internal IsNotError() {
            }
            public override bool Invoke(FSharpResult<Tuple<int, FSharpOption<QPAns>>, QPAnsError> arg00) {
                return !arg00.IsError;
            }
        }

        [Serializable()]
        internal sealed class IsOkResult : Microsoft.FSharp.Core.FSharpFunc<FSharpResult<Tuple<int, FSharpOption<QPAns>>, QPAnsError>, bool> {
            
            internal static readonly IsOkResult Instance = new IsOkResult();
            [DebuggerNonUserCode()]
            internal IsOkResult() {
            }
            public override bool Invoke(FSharpResult<Tuple<int, FSharpOption<QPAns>>, QPAnsError> arg00) {
                return FSUtils.Extensions.__n015f88f6d63c96af52f9f795<Tuple<int, FSharpOption<QPAns>>, QPAnsError>(arg00);
            }
        }

        /// <summary>
        /// Lazily yields each integer from 0 to upperBound - 1 that does not appear in
        /// excludedValues, in ascending order. Example: upperBound 5 with excludedValues [1, 3]
        /// yields 0, 2 and 4. An upperBound of 0 or less yields nothing, and duplicates in
        /// excludedValues change nothing.
        /// </summary>
        [Serializable()]
        [StructLayout(LayoutKind.Auto, CharSet=CharSet.Auto)]
        [CompilationMappingAttribute(SourceConstructFlags.Closure)]
        internal sealed class DistinctFromArraySequence : Microsoft.FSharp.Core.CompilerServices.GeneratedSequenceBase<int> {
            
            public int[] excludedValues;
            
            public int upperBound;
            
            [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
            public IEnumerator<int> @enum;
            
            /// <summary>
            /// Same states as in AnswerResultSequence: 0 not started, 1 scanning, 2 just yielded, 3
            /// finished.
            /// </summary>
            [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
            public int position;
            
            [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
            public int current;
            
            public DistinctFromArraySequence(int[] excludedValues, int upperBound, IEnumerator<int> @enum, int position, int current) {
                this.excludedValues = excludedValues;
                this.upperBound = upperBound;
                this.@enum = @enum;
                this.position = position;
                this.current = current;
            }
            public override int GenerateNext(ref IEnumerable<int> next) {
                if (position != 3) {
                    if (position != 1) {
                        if (position != 2) {
                            // The range includes both ends, so upperBound - 1 makes upperBound
                            // itself excluded; upperBound 3 gives candidates 0, 1 and 2.
                            @enum = Microsoft.FSharp.Core.Operators.OperatorIntrinsics.RangeInt32(0, 1, (upperBound - 1)).GetEnumerator();
                            position = 1;
                        }
                        while (@enum.MoveNext()) {
                            int ni = @enum.Current;
                            // The null check sits inside the loop, so a null excludedValues throws
                            // only once a candidate exists; with upperBound 0, no exception is
                            // raised.
                            if (excludedValues == null) {
                                throw new ArgumentNullException("array");
                            }
                            bool found = false;
                            // Linear scan that stops at the first match. Each candidate costs up
                            // to the length of excludedValues, so the total work grows with the
                            // product of both sizes.
                            for (int index = 0; (!found && (index < excludedValues.Length)); index = (index + 1)) {
                                found = (ni == excludedValues[index]);
                            }
                            if (found) {
                                continue;
                            }
                            // Position 2 records that a value was just yielded, so the next call
                            // resumes the while loop instead of creating a new range.
                            position = 2;
                            this.current = ni;
                            return 1;
                        }
                    }
                    position = 3;
                    Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.Dispose<IEnumerator<int>>(@enum);
                    @enum = null;
                    position = 3;
                }
                this.current = 0;
                return 0;
            }
            /// <summary>
            /// Same cleanup as AnswerResultSequence.Close: dispose the range enumerator if it was
            /// started, reset current to 0, and rethrow any exception caught on the way.
            /// </summary>
            public override void Close() {
                System.Exception error = null;
                while (position != 3) {
                    try {
                        if (position != 0) {
                            position = 3;
                            Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.Dispose<IEnumerator<int>>(@enum);
                        }
                        position = 3;
                        this.current = 0;
                    }
                    catch (System.Exception e) {
                        RuntimeWrappedException wrapped = e as RuntimeWrappedException;
                        error = (wrapped != null) ? ((System.Exception)(wrapped.WrappedException)) : e;
                    }
                }
                if (error != null) {
                    throw error;
                }
            }
            public override bool CheckClose {
                get {
                    switch (position) {
                        case 0:
                            return false;
                        case 3:
                            return false;
                        default:
                            return true;
                    }
                }
            }
            public override int LastGenerated {
                [DebuggerNonUserCodeAttribute()]
                get {
                    return this.current;
                }
            }
            [DebuggerNonUserCode()]
            public override IEnumerator<int> GetFreshEnumerator() {
                return new DistinctFromArraySequence(excludedValues, upperBound, null, 0, 0);
            }
        }

        /// <summary>
        /// Wraps a parsed formula as the formula case of an answer. FormulaAnswerMapper and
        /// FormulaAnswerConverter below do the same.
        /// </summary>
        [Serializable()]
        internal sealed class FormulaAnswerFactory : Microsoft.FSharp.Core.FSharpFunc<Formulas.Formula, QPAns> {
            
            internal static readonly FormulaAnswerFactory Instance = new FormulaAnswerFactory();
            [DebuggerNonUserCode()]
            internal FormulaAnswerFactory() {
            }
            public override QPAns Invoke(Formulas.Formula arg0) {
                return QPAns.NewFa(arg0);
            }
        }

        /// <summary>
        /// Applies the captured mapping to an Ok formula and passes an FParseFail through
        /// unchanged.
        /// </summary>
        [Serializable()]
        internal sealed class MapResultWith : Microsoft.FSharp.Core.FSharpFunc<FSharpResult<Formulas.Formula, FParseFail>, FSharpResult<QPAns, FParseFail>> {
            
            [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
            public FSharpFunc<Formulas.Formula, QPAns> mapping;
            [DebuggerNonUserCode()]
            internal MapResultWith(FSharpFunc<Formulas.Formula, QPAns> mapping) {
                this.mapping = mapping;
            }
            public override FSharpResult<QPAns, FParseFail> Invoke(FSharpResult<Formulas.Formula, FParseFail> result) {
                return Microsoft.FSharp.Core.ResultModule.Map<Formulas.Formula, QPAns, FParseFail>(mapping, result);
            }
        }

        /// <summary>
        /// Parses the text as a TeX formula with the captured context and hands the result to
        /// func2. Combined with MapResultWith, this turns text into an answer or a parse failure.
        /// </summary>
        [Serializable()]
        internal sealed class ParseFormulaThen : Microsoft.FSharp.Core.FSharpFunc<string, FSharpResult<QPAns, FParseFail>> {
            
            public ParsingContext settings;
            
            [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
            public FSharpFunc<FSharpResult<Formulas.Formula, FParseFail>, FSharpResult<QPAns, FParseFail>> func2;
            [DebuggerNonUserCode()]
            internal ParseFormulaThen(ParsingContext settings, FSharpFunc<FSharpResult<Formulas.Formula, FParseFail>, FSharpResult<QPAns, FParseFail>> func2) {
                this.settings = settings;
                this.func2 = func2;
            }
            public override FSharpResult<QPAns, FParseFail> Invoke(string x) {
                return func2.Invoke(TeX.Parse.parseFormula(settings, x));
            }
        }

        [Serializable()]
        internal sealed class FormulaAnswerMapper : Microsoft.FSharp.Core.FSharpFunc<Formulas.Formula, QPAns> {
            
            internal static readonly FormulaAnswerMapper Instance = new FormulaAnswerMapper();
            [DebuggerNonUserCode()]
            internal FormulaAnswerMapper() {
            }
            public override QPAns Invoke(Formulas.Formula arg0) {
                return QPAns.NewFa(arg0);
            }
        }

        /// <summary>
        /// Reads text as a float answer when possible and otherwise as a formula answer, following
        /// the same order as ParseAnswerOrFormula but producing an answer directly. A float reading
        /// cannot fail, so every error comes from formula parsing.
        /// </summary>
        [Serializable()]
        internal sealed class ParseAnswerText : Microsoft.FSharp.Core.FSharpFunc<string, FSharpResult<QPAns, FParseFail>> {
            
            public ParsingContext settings;
            [DebuggerNonUserCode()]
            internal ParseAnswerText(ParsingContext settings) {
                this.settings = settings;
            }
            public override FSharpResult<QPAns, FParseFail> Invoke(string s) {
                FSharpValueOption<FloatProperties> matchValue = FloatPropertiesModule.fromTex(s);
                if (matchValue.IsNone) {
                    return Microsoft.FSharp.Core.ResultModule.Map<Formulas.Formula, QPAns, FParseFail>(FormulaAnswerMapper.Instance, TeX.Parse.parseFormula(settings, s));
                }
                else {
                    FloatProperties t = matchValue.Item;
                    return FSharpResult<QPAns, FParseFail>.NewOk(QPAns.NewFl(t));
                }
            }
        }

        [Serializable()]
        internal sealed class FormulaChoiceWrapper : Microsoft.FSharp.Core.FSharpFunc<Formulas.Formula, FSharpChoice<FloatProperties, Formulas.Formula>> {
            
            internal static readonly FormulaChoiceWrapper Instance = new FormulaChoiceWrapper();
            [DebuggerNonUserCode()]
            internal FormulaChoiceWrapper() {
            }
            public override FSharpChoice<FloatProperties, Formulas.Formula> Invoke(Formulas.Formula arg0) {
                return FSharpChoice<FloatProperties, Formulas.Formula>.NewChoice2Of2(arg0);
            }
        }

        [Serializable()]
        internal sealed class FormulaAnswerConverter : Microsoft.FSharp.Core.FSharpFunc<Formulas.Formula, QPAns> {
            
            internal static readonly FormulaAnswerConverter Instance = new FormulaAnswerConverter();
            [DebuggerNonUserCode()]
            internal FormulaAnswerConverter() {
            }
            public override QPAns Invoke(Formulas.Formula arg0) {
                return QPAns.NewFa(arg0);
            }
        }

        /// <summary>
        /// Tries an integer reading first and then a formula. The fallback uses
        /// ParsingContext.Default rather than a caller's context, so formula-specific settings from
        /// the question are not applied here.
        /// </summary>
        [Serializable()]
        internal sealed class ParseIntegerAnswer : Microsoft.FSharp.Core.FSharpFunc<string, FSharpResult<QPAns, FParseFail>> {
            
            internal static readonly ParseIntegerAnswer Instance = new ParseIntegerAnswer();
            [DebuggerNonUserCode()]
            internal ParseIntegerAnswer() {
            }
            public override FSharpResult<QPAns, FParseFail> Invoke(string s) {
                FSharpValueOption<int> matchValue = FSUtils.Parse.toInt(s);
                if (matchValue.IsNone) {
                    return Microsoft.FSharp.Core.ResultModule.Map<Formulas.Formula, QPAns, FParseFail>(FormulaAnswerConverter.Instance, TeX.Parse.parseFormula(ParsingContext.Default, s));
                }
                else {
                    int t = matchValue.Item;
                    return FSharpResult<QPAns, FParseFail>.NewOk(QPAns.NewInt(t));
                }
            }
        }

        /// <summary>
        /// Has no formula fallback: text that FSUtils.Parse.toComplex does not accept gives the
        /// ComplexFailed error.
        /// </summary>
        [Serializable()]
        internal sealed class ParseComplexAnswer : Microsoft.FSharp.Core.FSharpFunc<string, FSharpResult<QPAns, FParseFail>> {
            
            internal static readonly ParseComplexAnswer Instance = new ParseComplexAnswer();
            [DebuggerNonUserCode()]
            internal ParseComplexAnswer() {
            }
            public override FSharpResult<QPAns, FParseFail> Invoke(string s) {
                FSharpValueOption<System.Numerics.Complex> matchValue = FSUtils.Parse.toComplex(s);
                if (matchValue.IsNone) {
                    return FSharpResult<QPAns, FParseFail>.NewError(FParseFail.ComplexFailed);
                }
                else {
                    System.Numerics.Complex t = matchValue.Item;
                    return FSharpResult<QPAns, FParseFail>.NewOk(QPAns.NewComplex(t));
                }
            }
        }

        /// <summary>
        /// For a failed evaluation of a choice answer, returns the chosen index when the entry of l
        /// at that index has a false flag. Ok evaluations, non-choice answers and choices whose
        /// flag is true give none. Example: a failed pick of index 2 where l[2] carries false gives
        /// 2.
        /// </summary>
        [Serializable()]
        internal sealed class FirstIncorrectChoiceIndex : Microsoft.FSharp.Core.FSharpFunc<Tuple<QPAns, QPAttemptEval>, FSharpValueOption<int>> {
            
            [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
            public MCfVM @this;
            public override FSharpValueOption<int> Invoke(Tuple<QPAns, QPAttemptEval> tupledArg) {
                QPAns arg00 = tupledArg.Item1;
                QPAttemptEval arg10 = tupledArg.Item2;
                if (arg10.IsOk) {
                    return FSharpValueOption<int>.ValueNone;
                }
                else {
                    if (arg00 is QPAns.Choice) {
                        QPAns.Choice arg001 = ((QPAns.Choice)(arg00));
                        // The chosen index reads l directly, without first mapping it through p as
                        // ChoiceTextLookup does.
                        if (!this.@this.l[arg001.Item1].Item2) {
                            int i2 = arg001.Item1;
                            return FSharpValueOption<int>.NewValueSome(i2);
                        }
                        else {
                            return FSharpValueOption<int>.ValueNone;
                        }
                    }
                    else {
                        return FSharpValueOption<int>.ValueNone;
                    }
                }
            }
        }

        /// <summary>
        /// Keeps an index only when it is absent from the captured set, giving Some index or None
        /// for use with a choose function.
        /// </summary>
        [Serializable()]
        internal sealed class ExcludedIndexFilter : Microsoft.FSharp.Core.FSharpFunc<int, FSharpOption<int>> {
            
            public FSharpSet<int> indexesToExclude;
            [DebuggerNonUserCode()]
            internal ExcludedIndexFilter(FSharpSet<int> indexesToExclude) {
                this.indexesToExclude = indexesToExclude;
            }
            public override FSharpOption<int> Invoke(int ni) {
                if (indexesToExclude.Contains(ni)) {
                    return FSharpOption<int>.None;
                }
                else {
                    return FSharpOption<int>.Some(ni);
                }
            }
        }

        /// <summary>
        /// Maps position i through p first and then reads that entry of l, returning its text and
        /// flag.
        /// </summary>
        [Serializable()]
        internal sealed class ChoiceTextLookup : Microsoft.FSharp.Core.FSharpFunc<int, Tuple<string, bool>> {
            
            [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
            public MCfVM @this;
            public override Tuple<string, bool> Invoke(int i) {
                return this.@this.l[this.@this.p[i]];
            }
        }

        /// <summary>
        /// Curried equality test against a captured index, for searches such as find or exists.
        /// </summary>
        [Serializable()]
        internal sealed class EqualsToIndex : Microsoft.FSharp.Core.FSharpFunc<int, bool> {
            
            public int target;
            [DebuggerNonUserCode()]
            internal EqualsToIndex(int target) {
                this.target = target;
            }
            public override bool Invoke(int y) {
                return (target == y);
            }
        }

        [Serializable()]
        internal sealed class AttemptEvalFromTuple : Microsoft.FSharp.Core.FSharpFunc<Tuple<QPAns, QPAttemptEval>, QPAttemptEval> {
            
            internal static readonly AttemptEvalFromTuple Instance = new AttemptEvalFromTuple();
            [DebuggerNonUserCode()]
            internal AttemptEvalFromTuple() {
            }
            public override QPAttemptEval Invoke(Tuple<QPAns, QPAttemptEval> tupledArg) {
                return tupledArg.Item2;
            }
        }

        /// <summary>
        /// Equation answers count as not ok here whatever their evaluation says; every other answer
        /// follows its evaluation's IsOk.
        /// </summary>
        [Serializable()]
        internal sealed class IsOkIgnoringEquations : Microsoft.FSharp.Core.FSharpFunc<Tuple<QPAns, QPAttemptEval>, bool> {
            
            internal static readonly IsOkIgnoringEquations Instance = new IsOkIgnoringEquations();
            [DebuggerNonUserCode()]
            internal IsOkIgnoringEquations() {
            }
            public override bool Invoke(Tuple<QPAns, QPAttemptEval> tupledArg) {
                QPAns arg00 = tupledArg.Item1;
                QPAttemptEval arg10 = tupledArg.Item2;
                if (arg00.IsEquation) {
                    return false;
                }
                else {
                    return arg10.IsOk;
                }
            }
        }

        /// <summary>
        /// For equation answers, returns the equation's variables minus the captured bound set;
        /// other answers give none. Example: variables {x, y} with boundVars {x} give {y}, and an
        /// equation using only bound variables gives an empty set rather than none.
        /// </summary>
        [Serializable()]
        internal sealed class FreeVariablesExcluding : Microsoft.FSharp.Core.FSharpFunc<Tuple<QPAns, QPAttemptEval>, FSharpValueOption<FSharpSet<char>>> {
            
            public FSharpSet<char> boundVars;
            [DebuggerNonUserCode()]
            internal FreeVariablesExcluding(FSharpSet<char> boundVars) {
                this.boundVars = boundVars;
            }
            public override FSharpValueOption<FSharpSet<char>> Invoke(Tuple<QPAns, QPAttemptEval> tupledArg) {
                QPAns arg00 = tupledArg.Item1;
                if (arg00 is QPAns.Equation) {
                    QPAns.Equation arg001 = ((QPAns.Equation)(arg00));
                    Formulas.Equation e = arg001.Item;
                    return FSharpValueOption<FSharpSet<char>>.NewValueSome((e.Variables - boundVars));
                }
                else {
                    return FSharpValueOption<FSharpSet<char>>.ValueNone;
                }
            }
        }

        [Serializable()]
        internal sealed class AttemptEvalOfPair : Microsoft.FSharp.Core.FSharpFunc<Tuple<QPAns, QPAttemptEval>, QPAttemptEval> {
            
            internal static readonly AttemptEvalOfPair Instance = new AttemptEvalOfPair();
            [DebuggerNonUserCode()]
            internal AttemptEvalOfPair() {
            }
            public override QPAttemptEval Invoke(Tuple<QPAns, QPAttemptEval> tupledArg) {
                return tupledArg.Item2;
            }
        }

        /// <summary>
        /// Same rule as IsOkIgnoringEquations: equation answers are never counted as ok.
        /// </summary>
        [Serializable()]
        internal sealed class IsOkNonEquation : Microsoft.FSharp.Core.FSharpFunc<Tuple<QPAns, QPAttemptEval>, bool> {
            
            internal static readonly IsOkNonEquation Instance = new IsOkNonEquation();
            [DebuggerNonUserCode()]
            internal IsOkNonEquation() {
            }
            public override bool Invoke(Tuple<QPAns, QPAttemptEval> tupledArg) {
                QPAns arg00 = tupledArg.Item1;
                QPAttemptEval arg10 = tupledArg.Item2;
                if (arg00.IsEquation) {
                    return false;
                }
                else {
                    return arg10.IsOk;
                }
            }
        }

        /// <summary>
        /// Unlike the two equation-aware predicates above, this counts an ok equation answer as ok,
        /// because it looks only at the evaluation.
        /// </summary>
        [Serializable()]
        internal sealed class IsAttemptOk : Microsoft.FSharp.Core.FSharpFunc<Tuple<QPAns, QPAttemptEval>, bool> {
            
            internal static readonly IsAttemptOk Instance = new IsAttemptOk();
            [DebuggerNonUserCode()]
            internal IsAttemptOk() {
            }
            public override bool Invoke(Tuple<QPAns, QPAttemptEval> tupledArg) {
                return tupledArg.Item2.IsOk;
            }
        }
    }
}
