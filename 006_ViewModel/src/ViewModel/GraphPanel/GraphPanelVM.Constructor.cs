/*
 * Builds a graph panel's view model in one pass. It gathers float starting values from the
 * controls, from the variables of the graphs in graph figures, and from the first step; it
 * combines these with the formula and dataset substitutions into the MutableVarHolder and makes
 * the machine figures. It then counts, per step, what appears, and both appear lookups read from
 * that one array. The generator constructor at the end stores the starting state of that count.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using FSUtils;
using Gjallarhorn.Internal;
using GraphRendering;
using GraphTypes;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;

namespace ViewModel.GraphPanel
{
    public partial class GraphPanelVM
    {
        /// <summary>
        /// The state of a graph panel shown to the learner: its variables (starting from the
        /// controls, the interactive graph elements and the first step, unless overrideInit gives
        /// other values), its figures made ready to draw, and the current step. The timer runs the
        /// transitions between steps.
        /// </summary>
        public GraphPanelVM(GPanel graphPanel, bool authorized, bool smallPreview, bool hideSubscribeMessage, bool interactable,
            FSharpOption<ImmutableArray<ValueTuple<char, double>>> overrideInit, FSharpOption<bool> forceStartPaused, DisposableTimer timer)
        {
            this.graphPanel = graphPanel;
            this.authorized = authorized;
            this.smallPreview = smallPreview;
            this.hideSubscribeMessage = hideSubscribeMessage;
            this.interactable = interactable;
            this.overrideInit = overrideInit;
            // A missing forceStartPaused counts as not forcing a paused start.
            this.forceStartPaused = Operators.DefaultArg(forceStartPaused, false);
            this.timer = timer;
            gStepList = graphPanel.GSteps.GStepList;
            fTs = ListModule.Map(GraphBindingHelpers.FirstOfPairSelector.Instance, gStepList);

            // A builder is used so that the first step's values below can overwrite entries in
            // place by index.
            var floats = ImmutableArray.CreateBuilder<ValueTuple<char, double>>();
            floats.AddRange(ImmArray.chooseV(new GraphBindingHelpers.InitialFloatMapper { @this = this }, graphPanel.Controls));
            foreach (var figure in graphPanel.Figures)
            {
                if (figure is Figure.GraphFigure gf)
                {
                    foreach (var g in gf.Item.GraphsAppearing) GraphBindingHelpers.CollectVariableInits(this, floats, g.Item1);
                }
            }
            // The first step's values apply from the start, unless overrideInit sets the variable.
            if (!gStepList.IsEmpty)
            {
                // Only step 0 is read here, and a variable whose value is None leaves any entry
                // gathered earlier as it is.
                foreach (var (c, v) in graphPanel.GSteps.VarsWithValues(0, true))
                {
                    if (v.IsSome)
                    {
                        var value = getInit(c, v.Value);
                        // Only the first entry for the char is replaced. For example, if a control
                        // gave ('a', 1) and step 0 gives a = 5, index 0 becomes ('a', getInit('a',
                        // 5)); a 'b' found nowhere earlier is appended instead.
                        int i = floats.ToList().FindIndex(cv => cv.Item1 == c);
                        if (i >= 0) floats[i] = (c, value); else floats.Add((c, value));
                    }
                }
            }
            var datasets = ImmArray.chooseV(GraphBindingHelpers.DatasetOptionMapper.Instance, graphPanel.Controls);
            var formulas = ImmArray.chooseV(GraphBindingHelpers.FormulaOptionMapper.Instance, graphPanel.Controls);
            var nonFloats = new Mathematics.SymbolicAlgebra.Substitution.Substitutions(formulas, FSharpOption<IReadOnlyCollection<Tuple<char, Formulas.UnivariateDataF>>>.Some(datasets));
            mutables = new MutableVarHolder.MutableVarHolder(floats.ToImmutable(), nonFloats, graphPanel.ManipulablesCondition);
            machineFigures = ListModule.Map(new GraphBindingHelpers.MachineFigureFactory { @this = this }, graphPanel.Figures);

            // The generator starts from the beginning: a counter of 0, no enumerator yet, and
            // state 0.
            int[] appearsAtStartOfGStep = SeqModule.ToArray(new GraphBindingHelpers.StepCountGenerator(this, new FSharpRef<int>(0), null, 0, 0));
            appearAtStartOfGStep = new GraphBindingHelpers.AppearStartLookup(appearsAtStartOfGStep);
            appearAtEndOfGStep = new GraphBindingHelpers.AppearEndLookup(appearsAtStartOfGStep);
            currentGStep = new Mutable<int>(0);
            // With no steps, the appear index is 0 and appearAtEndOfGStep is never called;
            // otherwise it starts at the value for the end of step 0.
            currentGAppear = new Mutable<int>(gStepList.IsEmpty ? 0 : appearAtEndOfGStep.Invoke(0));
        }
    }
}

namespace GraphRendering
{
    internal static partial class GraphBindingHelpers
    {
        internal sealed partial class StepCountGenerator
        {
            /// <summary>
            /// Stores the panel, the shared counter and the enumerator position that the step-count
            /// sequence resumes from on each move.
            /// </summary>
            public StepCountGenerator(ViewModel.GraphPanel.GraphPanelVM @this, FSharpRef<int> app, IEnumerator<Tuple<EduTypes.FormulaTerm, FSharpOption<GraphTypes.Transition>>> @enum, int state, int current)
            {
                this.@this = @this;
                this.app = app;
                this.@enum = @enum;
                this.state = state;
                this.current = current;
            }
        }
    }
}
