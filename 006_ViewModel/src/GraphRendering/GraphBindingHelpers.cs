/*
 * Collects initial values for a graph panel's variables and supplies the small function objects
 * that the panel hands to F# map, iterate and sequence functions. CollectVariableInits walks a
 * graph tree and, for each toggle or draggable point it meets, appends a (variable, value) pair to
 * a caller-owned builder, using CollectPointInits for point coordinates. Each value comes from the
 * panel's getInit, given the variable and a default taken from the graph. The other classes pair
 * option values with a control's variable, count steps in the panel's step list, look up
 * appearance ranges per step, and write animated or dragged values through the panel's mutables
 * with TrySetVars.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Core.CompilerServices;
using G = GraphTypes.Graph2;
using GC = GraphTypes.GraphControl;
using DraggablePoint = GraphTypes.DraggablePoint;
using Transition = GraphTypes.Transition;
using Figure = GraphTypes.Figure;
using FT = EduTypes.FormulaTerm;
using Formula = Formulas.Formula;
using Statement = Formulas.Statement;
using UnivariateDataF = Formulas.UnivariateDataF;
using GraphPanelVM = ViewModel.GraphPanel.GraphPanelVM;
using MachineFigure = ViewModel.GraphPanel.MachineFigure;

namespace GraphRendering
{
internal static partial class GraphBindingHelpers
{
    /// <summary>
    /// Appends entries in tree order, one per toggle variable or dragged point coordinate met; it
    /// does not check for duplicates, so a variable that occurs twice yields two entries. Graph
    /// kinds not matched below add nothing.
    /// </summary>
    internal static void CollectVariableInits(GraphPanelVM @this, ImmutableArray<ValueTuple<char, double>>.Builder b, G g)
    {
        // The loop replaces recursion for the last child of a node: For, ForFromTo and the else
        // part of Conditional reassign g and go round again, while Seq items and conditional
        // branches recurse.
        while (true)
        {
            GraphPanelVM a = @this;
            // A toggle's bool becomes 1.0 for true and 0.0 for false, and that is the default
            // handed to getInit.
            if (g is G.ClickToToggle toggle)
            {
                char c = toggle.var;
                double d = toggle.init ? 1.0 : 0.0;
                b.Add(new ValueTuple<char, double>(c, a.getInit(c, d)));
                return;
            }
            else if (g is G.ClickToToggleShape toggleShape)
            {
                char c = toggleShape.var;
                double d = toggleShape.init ? 1.0 : 0.0;
                b.Add(new ValueTuple<char, double>(c, a.getInit(c, d)));
                return;
            }
            else if (g is G.DraggablePointGeneral pointGeneral)
            {
                CollectPointInits(a, b, pointGeneral.Item);
                return;
            }
            else if (g is G.OpenClosedDraggable openClosed)
            {
                // Both the point's coordinates and the open/closed toggle are recorded, point
                // entries first, then the toggle with 1.0 when it starts closed.
                char c3 = openClosed.toggleVar;
                bool initClosed = openClosed.initClosed;
                DraggablePoint item = openClosed.Item1;
                CollectPointInits(a, b, item);
                double d2 = initClosed ? 1.0 : 0.0;
                b.Add(new ValueTuple<char, double>(c3, a.getInit(c3, d2)));
                return;
            }
            else if (g is G.For forG)
            {
                // Only the loop body is visited; the loop bounds play no part in the initial
                // values.
                g = forG.Item3;
                continue;
            }
            else if (g is G.ForFromTo forFromTo)
            {
                g = forFromTo.Item5;
                continue;
            }
            else if (g is G.Conditional conditional)
            {
                FSharpList<Tuple<Statement, G>> branches = conditional.Item1;
                G elseG = conditional.elseG;
                FSharpList<Tuple<Statement, G>> tailOrNull2 = branches.TailOrNull;
                // TailOrNull is null only for the empty list, so the loop visits each head exactly
                // once and stops on the empty tail.
                while (tailOrNull2 != null)
                {
                    Tuple<Statement, G> headOrDefault = branches.HeadOrDefault;
                    // Each branch is visited whatever its condition, so variables in every branch
                    // get entries.
                    CollectVariableInits(@this, b, headOrDefault.Item2);
                    branches = tailOrNull2;
                    tailOrNull2 = branches.TailOrNull;
                }
                // After the branches, the else graph is handled by the next pass of the outer
                // loop.
                g = elseG;
                continue;
            }
            else if (g is G.Seq seq)
            {
                FSharpList<G> fsharpList = seq.Item;
                FSharpList<G> tailOrNull = fsharpList.TailOrNull;
                while (tailOrNull != null)
                {
                    G head = fsharpList.HeadOrDefault;
                    // A Seq adds nothing itself; its items contribute in list order.
                    CollectVariableInits(@this, b, head);
                    fsharpList = tailOrNull;
                    tailOrNull = fsharpList.TailOrNull;
                }
                return;
            }
            else
            {
                return;
            }
        }
    }

    /// <summary>
    /// Looks at the x coordinate and then the y coordinate of a point. Only a coordinate with a
    /// drag variable (Some) adds an entry, so a point with neither variable adds none.
    /// </summary>
    internal static void CollectPointInits(GraphPanelVM @this, ImmutableArray<ValueTuple<char, double>>.Builder b, DraggablePoint dp)
    {
        GraphPanelVM a = @this;
        // Each pair links an optional drag variable with the formula for that coordinate's
        // starting position.
        Tuple<FSharpOption<char>, Formula> item = new Tuple<FSharpOption<char>, Formula>(dp.DragOptions.xVar, dp.Init.X);
        Tuple<FSharpOption<char>, Formula> item2 = new Tuple<FSharpOption<char>, Formula>(dp.DragOptions.yVar, dp.Init.Y);
        FSharpList<Tuple<FSharpOption<char>, Formula>> c = FSharpList<Tuple<FSharpOption<char>, Formula>>.Cons(item, FSharpList<Tuple<FSharpOption<char>, Formula>>.Cons(item2, FSharpList<Tuple<FSharpOption<char>, Formula>>.Empty));
        FSharpList<Tuple<FSharpOption<char>, Formula>> tailOrNull = c.TailOrNull;
        while (tailOrNull != null)
        {
            Tuple<FSharpOption<char>, Formula> head = c.HeadOrDefault;
            FSharpOption<char> item3 = head.Item1;
            Formula item4 = head.Item2;
            if (item3 != null)
            {
                char value = item3.Value;
                // The coordinate's formula is evaluated with toFl to a float, which becomes the
                // default handed to getInit. For example, with yVar = Some 'b' and Init.Y
                // evaluating to 3.5, the entry is ('b', getInit('b', 3.5)).
                b.Add(new ValueTuple<char, double>(value, a.getInit(value, Mathematics.SymbolicAlgebra.Evaluation.Formula.toFl(item4))));
            }
            c = tailOrNull;
            tailOrNull = c.TailOrNull;
        }
    }

    /// <summary>
    /// Picks the term from a (term, optional transition) step pair, dropping the transition.
    /// </summary>
    [global::System.Serializable]
    internal sealed class FirstOfPairSelector : FSharpFunc<Tuple<FT, FSharpOption<Transition>>, FT>
    {
        [DebuggerNonUserCode]
        internal FirstOfPairSelector()
        {
        }

        public override FT Invoke(Tuple<FT, FSharpOption<Transition>> tupledArg)
        {
            return tupledArg.Item1;
        }

        /// <summary>
        /// Stateless, so one shared instance is reused.
        /// </summary>
        internal static readonly FirstOfPairSelector Instance = new FirstOfPairSelector();
    }

    [global::System.Serializable]
    internal sealed class DefaultValueSelector : FSharpFunc<ValueTuple<char, FSharpValueOption<double>>, ValueTuple<char, double>>
    {
        [DebuggerNonUserCode]
        internal DefaultValueSelector()
        {
        }

        /// <summary>
        /// Turns a missing value into 0.0, so ('a', ValueNone) becomes ('a', 0.0) and ('a',
        /// ValueSome 2.0) stays ('a', 2.0).
        /// </summary>
        public override ValueTuple<char, double> Invoke(ValueTuple<char, FSharpValueOption<double>> _arg3)
        {
            FSharpValueOption<double> item = _arg3.Item2;
            return new ValueTuple<char, double>(_arg3.Item1, ValueOption.DefaultValue(0.0, item));
        }

        internal static readonly DefaultValueSelector Instance = new DefaultValueSelector();
    }

    /// <summary>
    /// Pairs a control's variable with the value getInit gives when the control's initial float is
    /// passed as the default.
    /// </summary>
    [global::System.Serializable]
    internal sealed class VarInitFromValue : FSharpFunc<double, ValueTuple<char, double>>
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public GraphPanelVM @this;
        public GC Source;

        public override ValueTuple<char, double> Invoke(double f)
        {
            GraphPanelVM @this = this.@this;
            char values = Source.Variable;
            char variable = Source.Variable;
            return new ValueTuple<char, double>(values, @this.getInit(variable, f));
        }
    }

    [global::System.Serializable]
    internal sealed class InitialFloatMapper : FSharpFunc<GC, FSharpValueOption<ValueTuple<char, double>>>
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public GraphPanelVM @this;

        /// <summary>
        /// ValueNone stays ValueNone. ValueSome f becomes ValueSome (g.Variable,
        /// getInit(g.Variable, f)), built with a VarInitFromValue tied to this panel and to g.
        /// </summary>
        public override FSharpValueOption<ValueTuple<char, double>> Invoke(GC g)
        {
            FSharpFunc<double, ValueTuple<char, double>> fsharpFunc = new VarInitFromValue { @this = this.@this, Source = g };
            return ValueOption.Map(fsharpFunc, g.InitialFloat);
        }
    }

    /// <summary>
    /// Used by DatasetOptionMapper to wrap a raw dataset as a Dataset value paired with the
    /// control's variable.
    /// </summary>
    [global::System.Serializable]
    internal sealed class DatasetMapper : FSharpFunc<ImmutableArray<double>, Tuple<char, UnivariateDataF>>
    {
        public GC Source;

        [DebuggerNonUserCode]
        internal DatasetMapper(GC g)
        {
            this.Source = g;
        }

        public override Tuple<char, UnivariateDataF> Invoke(ImmutableArray<double> d)
        {
            return new Tuple<char, UnivariateDataF>(Source.Variable, UnivariateDataF.NewDataset(d));
        }
    }

    /// <summary>
    /// match g.InitialDataset with
    ///                             | ValueNone -> ValueNone
    ///                             | ValueSome d -> ValueSome (g.Variable, UnivariateDataF.NewDataset(d))
    /// </summary>
    [global::System.Serializable]
    internal sealed class DatasetOptionMapper : FSharpFunc<GC, FSharpValueOption<Tuple<char, UnivariateDataF>>>
    {
        [DebuggerNonUserCode]
        internal DatasetOptionMapper()
        {
        }

        /// <summary>
        /// match g.InitialDataset with
        ///                             | ValueNone -> ValueNone
        ///                             | ValueSome d -> ValueSome (g.Variable, UnivariateDataF.NewDataset(d))
        /// </summary>
        public override FSharpValueOption<Tuple<char, UnivariateDataF>> Invoke(GC g)
        {
            FSharpFunc<ImmutableArray<double>, Tuple<char, UnivariateDataF>> fsharpFunc = new DatasetMapper(g);
            return ValueOption.Map(fsharpFunc, g.InitialDataset);
        }

        internal static readonly DatasetOptionMapper Instance = new DatasetOptionMapper();
    }

    /// <summary>
    /// Used by FormulaOptionMapper to pair a formula with the control's variable.
    /// </summary>
    [global::System.Serializable]
    internal sealed class FormulaVarPairer : FSharpFunc<Formula, Tuple<char, Formula>>
    {
        public GC Source;

        [DebuggerNonUserCode]
        internal FormulaVarPairer(GC g)
        {
            this.Source = g;
        }

        public override Tuple<char, Formula> Invoke(Formula d)
        {
            return new Tuple<char, Formula>(Source.Variable, d);
        }
    }

    /// <summary>
    /// match g.InitialFormula with
    ///                             | ValueNone -> ValueNone
    ///                             | ValueSome d -> ValueSome (g.Variable, d)
    /// </summary>
    [global::System.Serializable]
    internal sealed class FormulaOptionMapper : FSharpFunc<GC, FSharpValueOption<Tuple<char, Formula>>>
    {
        [DebuggerNonUserCode]
        internal FormulaOptionMapper()
        {
        }

        /// <summary>
        /// match g.InitialFormula with
        ///                             | ValueNone -> ValueNone
        ///                             | ValueSome d -> ValueSome (g.Variable, d)
        /// </summary>
        public override FSharpValueOption<Tuple<char, Formula>> Invoke(GC g)
        {
            FSharpFunc<Formula, Tuple<char, Formula>> fsharpFunc = new FormulaVarPairer(g);
            return ValueOption.Map(fsharpFunc, g.InitialFormula);
        }

        internal static readonly FormulaOptionMapper Instance = new FormulaOptionMapper();
    }

    [global::System.Serializable]
    internal sealed class MachineFigureFactory : FSharpFunc<Figure, MachineFigure>
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public GraphPanelVM @this;

        /// <summary>
        /// Builds each machine figure over the panel's mutables as the field stands when Invoke
        /// runs, not when the factory was made.
        /// </summary>
        public override MachineFigure Invoke(Figure fig)
        {
            GraphPanelVM @this = this.@this;
            Figure figure = fig;
            return MachineFigure.FromFigure(figure, @this.mutables);
        }
    }

    [global::System.Serializable]
    [CompilationMapping(SourceConstructFlags.Closure)]
    internal sealed partial class StepCountGenerator : GeneratedSequenceBase<int>
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public GraphPanelVM @this;
        /// <summary>
        /// The counter cell is written as the sequence runs, so anything else holding the same cell
        /// sees the totals grow.
        /// </summary>
        public FSharpRef<int> app;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public IEnumerator<Tuple<FT, FSharpOption<Transition>>> @enum;
        /// <summary>
        /// State 0 yields the start value, 1 opens the enumerator, 3 resumes after a yield, and 4
        /// means finished. Only 2 and 3 hold an open enumerator.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public int state;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public int current;

        /// <summary>
        /// Returns 1 when Current holds a new value and 0 when the sequence has ended. Example: app
        /// starts at 0 and the steps are (no transition, transition, no transition); the values are
        /// 0, 1, 3, 4.
        /// </summary>
        public override int GenerateNext(ref IEnumerable<int> next)
        {
            bool advance;
            switch (state)
            {
                case 1:
                    this.@enum = ((IEnumerable<Tuple<FT, FSharpOption<Transition>>>)this.@this.gStepList).GetEnumerator();
                    state = 2;
                    advance = true;
                    break;
                case 2:
                    advance = false;
                    break;
                case 3:
                    advance = true;
                    break;
                case 4:
                    this.current = 0;
                    return 0;
                // The first call yields the counter as it stands before any step is counted.
                default:
                    state = 1;
                    this.current = app.contents;
                    return 1;
            }
            // advance is true on the first pass and on each resume, so every call after the first
            // tries one more MoveNext.
            if (advance && this.@enum.MoveNext())
            {
                Tuple<FT, FSharpOption<Transition>> tuple = this.@enum.Current;
                FSharpOption<Transition> item = tuple.Item2;
                FSharpRef<int> counter = this.app;
                int num2 = app.contents;
                int num3;
                if (item != null)
                {
                    num3 = 2;
                }
                else
                {
                    num3 = 1;
                }
                // The total is written back into the shared cell before it is yielded, so the next
                // step adds to it.
                counter.contents = num2 + num3;
                state = 3;
                this.current = app.contents;
                return 1;
            }
            // Once the steps run out, the enumerator is disposed and the sequence stays in state
            // 4.
            state = 4;
            LanguagePrimitives.IntrinsicFunctions.Dispose(this.@enum);
            this.@enum = null;
            state = 4;
            this.current = 0;
            return 0;
        }

        /// <summary>
        /// Disposes the step enumerator if one is open and moves to state 4. If disposal throws,
        /// the exception is kept and thrown once the loop has finished.
        /// </summary>
        public override void Close()
        {
            Exception exception = null;
            while (state != 4)
            {
                try
                {
                    if (state == 2 || state == 3)
                    {
                        state = 4;
                        LanguagePrimitives.IntrinsicFunctions.Dispose(this.@enum);
                    }
                    state = 4;
                    this.current = 0;
                }
                catch (Exception ex)
                {
                    // A non-Exception object thrown by other code arrives wrapped; it is unwrapped
                    // so the thrown value is the inner exception.
                    object obj = (ex is RuntimeWrappedException) ? ((RuntimeWrappedException)ex).WrappedException : ex;
                    Exception ex2 = (Exception)obj;
                    exception = ex2;
                }
            }
            if (exception != null)
            {
                throw exception;
            }
        }

        /// <summary>
        /// True only in states 2 and 3, the states where an enumerator is held and Close has work
        /// to do.
        /// </summary>
        public override bool CheckClose
        {
            get
            {
                switch (state)
                {
                    case 0:
                    case 1:
                    case 4:
                        return false;
                    default:
                        return true;
                }
            }
        }

        [DebuggerNonUserCode]
        public override int LastGenerated
        {
            get
            {
                return this.current;
            }
        }

        [DebuggerNonUserCode]
        public override IEnumerator<int> GetFreshEnumerator()
        {
            // The new enumerator shares this panel and the same counter cell, so it starts from
            // whatever total app holds then.
            return new StepCountGenerator(@this, app, null, 0, 0);
        }
    }

    /// <summary>
    /// Gives the first appearance index of a step by reading the array at that step.
    /// </summary>
    [global::System.Serializable]
    internal sealed class AppearStartLookup : FSharpFunc<int, int>
    {
        public int[] appearsAtStartOfGStep;

        [DebuggerNonUserCode]
        internal AppearStartLookup(int[] appearsAtStartOfGStep)
        {
            this.appearsAtStartOfGStep = appearsAtStartOfGStep;
        }

        public override int Invoke(int gStep)
        {
            return appearsAtStartOfGStep[gStep];
        }
    }

    [global::System.Serializable]
    internal sealed class AppearEndLookup : FSharpFunc<int, int>
    {
        public int[] appearsAtStartOfGStep;
        [DebuggerNonUserCode]
        internal AppearEndLookup(int[] appearsAtStartOfGStep)
        {
            this.appearsAtStartOfGStep = appearsAtStartOfGStep;
        }

        public override int Invoke(int gStep)
        {
            // A step ends one before the next step starts. With [0, 2, 5], step 0 ends at 1 and
            // step 1 ends at 4. gStep + 1 must be a valid index, so the last valid gStep is the
            // array length minus 2.
            return appearsAtStartOfGStep[gStep + 1] - 1;
        }
    }

    /// <summary>
    /// Writes one value for its variable through TrySetVars and ignores the optional bool that
    /// comes back.
    /// </summary>
    [global::System.Serializable]
    internal sealed class VarSetter : FSharpFunc<double, Unit>
    {
        public GraphPanelVM Panel;
        public char Variable;

        [DebuggerNonUserCode]
        internal VarSetter(GraphPanelVM t, char c)
        {
            this.Panel = t;
            this.Variable = c;
        }

        public override Unit Invoke(double f)
        {
            FSharpOption<bool> fsharpOption = this.Panel.mutables.TrySetVars(ImmutableArray.Create<ValueTuple<char, double>>(new ValueTuple<char, double>(this.Variable, f)));
            return null;
        }
    }

    /// <summary>
    /// Disposes whatever it is given; used with option iteration so a missing value (None) is
    /// skipped.
    /// </summary>
    [global::System.Serializable]
    internal sealed class TimerDisposer : FSharpFunc<IDisposable, Unit>
    {
        [DebuggerNonUserCode]
        internal TimerDisposer()
        {
        }
        public override Unit Invoke(IDisposable ct)
        {
            ct.Dispose();
            return null;
        }

        internal static readonly TimerDisposer Instance = new TimerDisposer();
    }

    [global::System.Serializable]
    internal sealed class SubscriptionDisposer : FSharpFunc<IDisposable, Unit>
    {
        [DebuggerNonUserCode]
        internal SubscriptionDisposer()
        {
        }
        public override Unit Invoke(IDisposable ct)
        {
            ct.Dispose();
            return null;
        }

        internal static readonly SubscriptionDisposer Instance = new SubscriptionDisposer();
    }

    /// <summary>
    /// One timer tick of a transition. It moves tran.Var in a straight line from From to To over
    /// TimeInSeconds, measured from startTime, and finishes the step once that time has passed.
    /// </summary>
    [global::System.Serializable]
    internal sealed class TransitionAnimator : FSharpFunc<Unit, Unit>
    {
        public GraphPanelVM Panel;
        public int gStep;
        public Transition tran;
        public DateTime startTime;

        [DebuggerNonUserCode]
        internal TransitionAnimator(GraphPanelVM t, int gStep, Transition tran, DateTime startTime)
        {
            this.Panel = t;
            this.gStep = gStep;
            this.tran = tran;
            this.startTime = startTime;
        }

        public override Unit Invoke(Unit unitVar0)
        {
            // Elapsed time uses UtcNow, so startTime is expected in UTC as well.
            double num = (DateTime.UtcNow).Subtract(startTime).TotalSeconds;
            double num2;
            // Past the duration, the step is marked complete: currentGAppear moves to the step's
            // last appearance index, any running timer is disposed and cleared, and the value
            // snaps to To.
            if (num > tran.TimeInSeconds)
            {
                this.Panel.currentGAppear.Value = this.Panel.appearAtEndOfGStep.Invoke(gStep);
                OptionModule.Iterate<IDisposable>(SubscriptionDisposer.Instance, this.Panel.currentTimerOpt);
                this.Panel.currentTimerOpt = null;
                num2 = tran.To;
            }
            else
            {
                // Linear interpolation. With From = 2, To = 10, TimeInSeconds = 4 and 1 second
                // elapsed, the value is 2 + 0.25 × 8 = 4.
                num2 = tran.From + num / tran.TimeInSeconds * (tran.To - tran.From);
            }
            double f = num2;
            // The value is written on every tick, including the last one, and the bool result is
            // not used.
            FSharpOption<bool> fsharpOption = this.Panel.mutables.TrySetVars(ImmutableArray.Create<ValueTuple<char, double>>(new ValueTuple<char, double>(tran.Var, f)));
            return null;
        }
    }

    [global::System.Serializable]
    internal sealed class TimerDisposer2 : FSharpFunc<IDisposable, Unit>
    {
        [DebuggerNonUserCode]
        internal TimerDisposer2()
        {
        }
        public override Unit Invoke(IDisposable ct)
        {
            ct.Dispose();
            return null;
        }

        internal static readonly TimerDisposer2 Instance = new TimerDisposer2();
    }

    /// <summary>
    /// Takes the value out of a (variable, value) pair.
    /// </summary>
    [global::System.Serializable]
    internal sealed class ValueSelector : FSharpFunc<ValueTuple<char, double>, double>
    {
        [DebuggerNonUserCode]
        internal ValueSelector()
        {
        }
        public override double Invoke(ValueTuple<char, double> _arg2)
        {
            return _arg2.Item2;
        }

        internal static readonly ValueSelector Instance = new ValueSelector();
    }

    /// <summary>
    /// True when a pair's variable equals the stored char.
    /// </summary>
    [global::System.Serializable]
    internal sealed class CharMatcher : FSharpFunc<ValueTuple<char, double>, bool>
    {
        public char Variable;

        [DebuggerNonUserCode]
        internal CharMatcher(char c)
        {
            this.Variable = c;
        }

        public override bool Invoke(ValueTuple<char, double> _arg1)
        {
            return _arg1.Item1 == Variable;
        }
    }

    [global::System.Serializable]
    internal sealed class TryFindValue : FSharpFunc<ImmutableArray<ValueTuple<char, double>>, FSharpOption<double>>
    {
        public char Variable;
        [DebuggerNonUserCode]
        internal TryFindValue(char c)
        {
            this.Variable = c;
        }
        /// <summary>
        /// Takes the first pair whose variable matches, scanning in array order, and returns its
        /// value, or None when no pair matches. For example, [('x', 1.0), ('y', 2.0), ('y', 5.0)]
        /// searched for 'y' gives Some 2.0.
        /// </summary>
        public override FSharpOption<double> Invoke(ImmutableArray<ValueTuple<char, double>> m)
        {
            FSharpOption<ValueTuple<char, double>> source = SeqModule.TryFind<ValueTuple<char, double>>(new CharMatcher(Variable), m);
            FSharpFunc<ValueTuple<char, double>, double> fSharpFunc = ValueSelector.Instance;
            return OptionModule.Map<ValueTuple<char, double>, double>(fSharpFunc, source);
        }
    }
}
}
