/*
 * Builds the calculation objects a graph is drawn from and keeps them in step with the graph's
 * variables. Points and transforms hold one MCalc per formula. Terms, conditions and bounding
 * boxes instead read the current substitutions from an IGetSubs each time they are evaluated.
 * FastGraph.SetVar forwards each MCUpdate to every calc inside a graphic, chosen by the kind of
 * graphic, and histograms rebuild their data only on updates that carry substitutions.
 * MachineGraph flattens the graph's graphics into one array, evaluates its bounds through CalcBB
 * and widens the drawing area for axis numbers drawn outside the plot.
 */
using System;
using System.Collections.Immutable;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using GraphRendering;
using MCalc = MachineCalc.MachineCalc;
using MCUpdate = MachineCalc.MCUpdate;
using Formula = Formulas.Formula;
using Substitutions = Mathematics.SymbolicAlgebra.Substitution.Substitutions;

namespace ViewModel.FastGraphs
{
    public partial class MachinePoint
    {
        /// <summary>
        /// A point whose coordinates are calculated from p's formulas; the optional letter is the
        /// parameter that CalculateWith sets.
        /// </summary>
        public MachinePoint(GraphTypes.Point p, FSharpOption<char> parameter)
        {
            // Both coordinates take the same optional parameter letter, and the third argument is
            // always None here.
            XCalc = new MCalc(p.X, parameter, FSharpOption<char>.None);
            YCalc = new MCalc(p.Y, parameter, FSharpOption<char>.None);
        }

        /// <summary>
        /// Every update goes to both coordinates, so x and y are never calculated from different
        /// variable values.
        /// </summary>
        public void SetVar(MCUpdate mcu)
        {
            XCalc.SetVar(mcu);
            YCalc.SetVar(mcu);
        }
    }

    public partial class MatrixTransform
    {
        public MatrixTransform(Formula a00, Formula a01, Formula a02, Formula a10, Formula a11, Formula a12)
        {
            Element00 = a00;
            Element01 = a01;
            Element02 = a02;
            Element10 = a10;
            Element11 = a11;
            Element12 = a12;
        }
    }

    public partial class FastTransform
    {
        /// <summary>
        /// The calcs of the six matrix elements, in the order 00, 01, 02, 10, 11, 12.
        /// </summary>
        public FastTransform(MCalc c00, MCalc c01, MCalc c02, MCalc c10, MCalc c11, MCalc c12)
        {
            Calc00 = c00;
            Calc01 = c01;
            Calc02 = c02;
            Calc10 = c10;
            Calc11 = c11;
            Calc12 = c12;
            // The six calcs are kept as one list so they can be handled together.
            mcs = ListModule.OfArray(new[] { c00, c01, c02, c10, c11, c12 });
            // Variables is the union of the variable sets of all six calcs. A transform with c00
            // using a and c12 using b and t has Variables {a, b, t}.
            Variables = SetModule.UnionMany(ListModule.Map(FastGraphHelpers.VariablesSelector.Instance, mcs));
        }
    }

    public partial class UpdatingFT
    {
        public UpdatingFT(EduTypes.FormulaTerm formulaData, MutableVarHolder.IGetSubs subsProvider)
        {
            FormulaData = formulaData;
            SubsProvider = subsProvider;
        }

        /// <summary>
        /// The term's TeX with the current values of its variables put in.
        /// </summary>
        public string GetTex() =>
            FormulaData.Replace(SubsProvider.Subs).GetTeX(FSharpList<Formulas.FTran>.Cons(Formulas.FTran.LightSimplify, FSharpList<Formulas.FTran>.Empty), EduTypes.FloatDisplay.DefaultFloatDisplay, null);
    }

    public partial class UpdatingCondition
    {
        public UpdatingCondition(Formulas.Statement s, MutableVarHolder.IGetSubs igs)
        {
            this.s = s;
            this.igs = igs;
        }

        /// <summary>
        /// Whether the condition holds for the current values of its variables.
        /// </summary>
        internal bool evaluate() => evaluateWith(igs.Subs);
    }

    public partial class SubsWithLocal
    {
        /// <summary>
        /// The globals plus one extra variable, localVar, fixed at value.
        /// </summary>
        public SubsWithLocal(MutableVarHolder.IGetSubs globals, char localVar, double value)
        {
            this.globals = globals;
            this.localVar = localVar;
            this.value = value;
        }
    }

    public partial class MutableFloat
    {
        public MutableFloat(double value, FSharpOption<char> var, FSharpList<char> adjusts)
        {
            Value = value;
            this.var = var;
            this.adjusts = adjusts;
        }
    }

    public partial class MutableData
    {
        public MutableData(Formulas.UnivariateDataF init)
        {
            // init is kept unchanged beside value, so RefreshData can substitute into the original
            // data rather than into data already substituted.
            this.init = init;
            value = init;
        }
    }

    public partial class AxisSettingsValue
    {
        /// <summary>
        /// The arguments come in the order EvaluateFrom passes them.
        /// </summary>
        public AxisSettingsValue(double min, double max, char var, GraphTypes.AxisType aType, AxisSpacingCombinedValue aNums, string labelTex, AxisSpacingCombinedValue gridSpacing, FSharpOption<EduTypes.Units> units)
        {
            this.min = min;
            this.max = max;
            this.var = var;
            this.aType = aType;
            this.aNums = aNums;
            this.labelTex = labelTex;
            GridSpacing = gridSpacing;
            Units = units;
        }
    }

    public abstract partial class AxisSpacingCombinedValue
    {
        /// <summary>
        /// True only for the _Adaptive case. Every other spacing, such as Fixed, gives false.
        /// </summary>
        public bool IsAdaptive => this is _Adaptive;

        public partial class Fixed
        {
            public double Item => item;
        }
    }

    public partial class CalcBB
    {
        /// <summary>
        /// The bounds of a graph, with its axis settings evaluated for the current values.
        /// </summary>
        public CalcBB(GraphTypes.BoundingBox bounds, MutableVarHolder.IGetSubs subsProvider)
        {
            // The variable letters and label TeX must be set before getXAS and getYAS run, because
            // both read them.
            Bounds = bounds;
            SubsProvider = subsProvider;
            xVar = bounds.XVar;
            yVar = bounds.YVar;
            xLabelTex = bounds.XLabelTex;
            yLabelTex = bounds.YLabelTex;
            XAxisSettings = getXAS();
            YAxisSettings = getYAS();
        }

        /// <summary>
        /// Each call evaluates again with the substitutions the provider holds at that moment.
        /// Values from the constructor are not updated by this.
        /// </summary>
        internal AxisSettingsValue getXAS() => AxisSettingsValue.EvaluateFrom(Bounds.XAxisSettings, SubsProvider.Subs, xVar, xLabelTex);

        internal AxisSettingsValue getYAS() => AxisSettingsValue.EvaluateFrom(Bounds.YAxisSettings, SubsProvider.Subs, yVar, yLabelTex);
    }

    public abstract partial class FastGraph
    {
        /// <summary>
        /// Passes a change of variables on to every calculation the graph holds. A draggable
        /// point also takes the new value of its own variable.
        /// </summary>
        public void SetVar(MCUpdate mcu)
        {
            // A graphic of a kind not listed here is left unchanged.
            switch (this)
            {
                case Parametric p:
                    p.Anchor.SetVar(mcu); p.FirstCalc.SetVar(mcu); p.SecondCalc.SetVar(mcu);
                    break;
                case Between b:
                    b.StartPoint.SetVar(mcu); b.EndPoint.SetVar(mcu); b.FirstCalc.SetVar(mcu); b.SecondCalc.SetVar(mcu);
                    break;
                case Bars bars:
                    // All four calcs of the bars receive the update.
                    bars.Heights.SetVar(mcu); bars.Counts.SetVar(mcu); bars._left.SetVar(mcu); bars.Widths.SetVar(mcu);
                    break;
                case Point pt:
                    pt.item1.SetVar(mcu);
                    break;
                case Line l:
                    l.item1.SetVar(mcu); l.item2.SetVar(mcu);
                    break;
                case Label lab:
                    lab.item1.SetVar(mcu);
                    break;
                case Contour c:
                    c.item.SetVar(mcu);
                    break;
                case DraggablePoint dp:
                    {
                        dp.item3.SetVar(mcu);
                        // Tag 0 carries one variable in setVar, and other tags carry an array. An
                        // update of Tag 0 setting ('a', 2.5) gives floats = [('a', 2.5)].
                        ImmutableArray<ValueTuple<char, double>> floats = mcu.Tag == 0 ? ImmutableArray.Create(mcu.setVar) : mcu.charFloats;
                        // The helper runs only when the point's x float has a variable (var is
                        // Some). An x without one is not touched here.
                        OptionModule.Iterate(new FastGraphHelpers.SetFloatForVariable(floats, dp.item1), dp.item1.var);
                        OptionModule.Iterate(new FastGraphHelpers.SetFloatForVariable(floats, dp.item2), dp.item2.var);
                        break;
                    }
                case ClickToToggleShape ts:
                    ts.item3.SetVar(mcu);
                    break;
                // Limit and the body both receive the update.
                case For f:
                    f.Limit.SetVar(mcu); f.item3.SetVar(mcu);
                    break;
                case ForFromTo ft:
                    ft._from.SetVar(mcu); ft._step.SetVar(mcu); ft._goesTo.SetVar(mcu); ft.item5.SetVar(mcu);
                    break;
                case Conditional cond:
                    // Only the body is updated here. Its condition object reads its own
                    // substitutions when it is evaluated.
                    cond.Body.SetVar(mcu);
                    break;
                case Shape s:
                    s.item1.SetVar(mcu);
                    break;
                case ArcOrSector a:
                    a.Center.SetVar(mcu); a._θ0.SetVar(mcu); a._θ1.SetVar(mcu); a.Radius.SetVar(mcu);
                    break;
                case DiscreteHistogram dh:
                    // A discrete histogram holds no calc of its own here, so only its data is
                    // refreshed.
                    RefreshData(dh.item1, mcu);
                    break;
                case ContinuousHistogram ch:
                    ch.item2.SetVar(mcu);
                    RefreshData(ch.item1, mcu);
                    break;
            }
        }

        /// <summary>
        /// A refresh brings new substitutions, so the data is worked out again from its source.
        /// </summary>
        static void RefreshData(MutableData data, MCUpdate mcu)
        {
            // Updates of Tag 0 carry no subs, so the data stays as it is.
            if (mcu.Tag != 0)
            {
                // Substituting into init and not into value keeps repeated updates from building
                // on each other.
                data.value = Mathematics.SymbolicAlgebra.Substitution.StatisticalFormula.replaceDataF(mcu.subs, data.init);
            }
        }
    }
}

namespace ViewModel.FastGraphs
{
    public partial class MachineGraph
    {
        /// <summary>
        /// A graph made ready to draw with the given variables: its graphics turned into fast
        /// graphs, its bounds into evaluated axis settings, and its size with room for axis numbers
        /// outside the plot when an axis is drawn at the plot's edge.
        /// </summary>
        public MachineGraph(GraphTypes.Graph graph, MutableVarHolder.MutableVarHolder mvh)
        {
            // Forces FastGraphHelpers' static initialisation to run before its helpers are used
            // below.
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(FastGraphHelpers).TypeHandle);
            graphBounds = graph.BB;
            graphDrawableWidth = graph.Width;
            graphDrawableHeight = graph.Height;
            // The strip for x-axis numbers is added only for an External axis. Any other axis type
            // adds 0.
            externalXTextHeight = graphBounds.XAxisSettings.AxisType == GraphTypes.AxisType.External ? externalXTextHeightConstant : 0.0;
            externalYTextWidth = graphBounds.YAxisSettings.AxisType == GraphTypes.AxisType.External ? externalYTextWidthConstant : 0.0;
            // With a drawable width of 300 and an External y axis, totalWidth is 300 plus
            // externalYTextWidthConstant. Otherwise it is 300.
            totalWidth = graphDrawableWidth + externalYTextWidth;
            totalHeight = graphDrawableHeight + externalXTextHeight;
            // A letter no formula of the content uses, for parameters the graph adds itself.
            obscureChar = '\uE000';
            boundsCalculator = new CalcBB(graphBounds, mvh);
            optionalTemplate = graph.Caption;
            // Each appearing graph gives an array of fast graphs, and these are joined into one
            // flat array. Positions in this array are the graphic indices used afterwards.
            graphics = FSUtils.ImmArray.concat(SeqModule.Map(new FastGraphHelpers.GetFastGraphsWithAppear { @this = this, VarHolder = mvh }, graph.GraphsAppearing));
            nMgs = graphics.Length;
            // The appearance of each graphic, in the same order as graphics.
            appearing = FSUtils.ImmArray.map(FastGraphHelpers.GetAppearance.Instance, graphics);
            creationCount++;
        }
    }
}
