using System;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Gjallarhorn;
using System.Collections.Immutable;
using GraphTypes;
using ViewModel.MutableVarHolder;
using FSUtils;

namespace ViewModel.GraphPanel
{
    using ValueOption = Microsoft.FSharp.Core.ValueOption;
    /// <summary>
    /// Viewmodel for a graph panel.  The reason one wants a VM around a GraphPanel is that GraphPanel is immutable.
    /// Whereas a viewmodel is mutable and has a current state.
    /// 
    /// The current step is the count of GSteps from the beginning of the question to the current gstep.
    /// 
    /// Since the transitions can have some width, the actual appear can also be some point in the transition.
    /// </summary>
    [Serializable]
    public partial class GraphPanelVM
        : IDisposable
    {
        /// <summary>
        /// Whether steps of this graph panel may be clicked on.
        /// </summary>
        public bool Authorized { get { return authorized; } }

        public FSharpList<EduTypes.FormulaTerm> FTs { get { return fTs; } }

        public bool SmallPreview { get { return smallPreview; } }

        public IMutatable<int> CurrentAppear { get { return currentGAppear; } }

        public ViewModel.MutableVarHolder.MutableVarHolder Mutables
        {
            get { return this.mutables; }
        }

        /// <summary>
        /// graph panel
        /// </summary>
        public GPanel GraphPanel
        {
            get { return this.graphPanel; }
        }

        /// <summary>
        /// Subscribe message
        /// </summary>
        public bool HideSubscribeMessage { get { return hideSubscribeMessage; } }

        /// <summary>
        /// Is this GP interactable?
        /// </summary>
        public bool Interactable => interactable;

        /// <summary>
        /// to force a Graph panel to start paused, or run on start
        /// </summary>
        public bool ForceStartPaused => forceStartPaused;

        public FSharpList<MachineFigure> MachineFigures { get { return machineFigures; } }

        public IMutatable<int> CurrentStep { get { return currentGStep; } }

        /// <summary>
        /// Moves to the given step: the appear is set to the start of the step, the variables of the step are set,
        /// and the step's transition, if any, is run on the timer.
        /// </summary>
        /// <param name="gStep"></param>
        public void ClickOnStep(int gStep)
        {
            if (authorized)
            {
                // An out-of-range step throws here, before any state has changed. Item2 is the
                // step's optional transition.
                var t = gStepList[gStep].Item2;
                this.currentGStep.Value = gStep;
                // Order: appear goes to the start of the step, the step's variables are set, then
                // appear either jumps to the end or is animated.
                this.currentGAppear.Value = appearAtStartOfGStep.Invoke(gStep);

                var rendernow = graphPanel.GSteps.VarsWithValues(gStep, true);
                // Only variables that carry a value are set, one call each. The others keep their
                // current values.
                foreach (var (c, d) in rendernow)
                {
                    ValueOption.Iterate(
                    FuncConvert.FromAction<double>(v =>
                    {
                        this.mutables.TrySetVars(ImmutableArray.Create((c, v)));
                    }), d);
                }

                // Disposes any earlier timer so an old transition stops driving the appear value.
                OptionModule.Iterate(FuncConvert.FromAction<IDisposable>(x => x.Dispose()), this.currentTimerOpt);

                // F# None is null here.
                if (t == null) // simplest case: no transition
                {
                    // With no transition, the appear jumps straight to the end of the step.
                    this.currentGAppear.Value = appearAtEndOfGStep.Invoke(gStep);
                }
                else
                {
                    var tNonNull = t.Value;
                    // The start time lets the animator measure progress through the transition.
                    var startTime = DateTime.UtcNow;
                    FSharpFunc<Unit, Unit> a = new GraphRendering.GraphBindingHelpers.TransitionAnimator(this, gStep, tNonNull, startTime);
                    this.currentTimerOpt = FSharpOption<IDisposable>.Some(this.timer.StartTimer.Invoke(a));
                }
            }
        }

        /// <summary>
        /// Returns the override for c if overrideInit holds one, otherwise defaultVal. A null
        /// overrideInit is None and gives the default. With duplicate entries the first match wins.
        /// </summary>
        internal double getInit(char c, double defaultVal)
        {
            return OptionModule.DefaultValue(defaultVal, OptionModule.Bind(
                FSharpFunc<ImmutableArray<ValueTuple<char, double>>, FSharpOption<double>>.FromConverter(inits =>
                {
                    foreach (var (variable, value) in inits)
                    {
                        if (variable == c)
                        {
                            return FSharpOption<double>.Some(value);
                        }
                    }
                    return FSharpOption<double>.None;
                }), overrideInit));
        }

        void IDisposable.Dispose()
        {
            // Stops a running transition timer. Does nothing when none was started.
            OptionModule.Iterate(FuncConvert.FromAction<IDisposable>(d => d.Dispose()), this.currentTimerOpt);
        }

        internal DisposableTimer timer;

        internal bool smallPreview = false;

        /// <summary>
        /// Values of variables that override their initial values.
        /// </summary>
        internal FSharpOption<ImmutableArray<ValueTuple<char, double>>> overrideInit = null;

        /// <summary>
        /// Subscriber message
        /// </summary>
        internal bool hideSubscribeMessage;

        internal bool interactable = false;

        internal IMutatable<int> currentGAppear;

        internal IMutatable<int> currentGStep;

        internal bool authorized;
        internal FSharpList<Tuple<EduTypes.FormulaTerm, FSharpOption<Transition>>> gStepList;
        internal FSharpList<EduTypes.FormulaTerm> fTs;

        internal MutableVarHolder.MutableVarHolder mutables;

        internal FSharpList<MachineFigure> machineFigures;

        /// <summary>
        /// appear value at the start of a step
        /// </summary>
        internal FSharpFunc<int, int> appearAtStartOfGStep;
        /// <summary>
        /// appear value at the end of a step
        /// </summary>
        internal FSharpFunc<int, int> appearAtEndOfGStep;
        /// <summary>
        /// An option of the current timer; None when no transition has been started.
        /// </summary>
        internal FSharpOption<IDisposable> currentTimerOpt = null;
        /// <summary>
        /// The underlying graph panel.
        /// </summary>
        internal GraphTypes.GPanel graphPanel;
        internal bool forceStartPaused = false;
    }
}
