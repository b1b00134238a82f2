/*
 * Gives the control data types of a graph panel their constructors and read-only accessors, and
 * adds derived members to Graph, Figure and DraggablePoint. The constructors store each argument
 * as given, with no checks or defaults. Transition keeps its values in fields whose names differ
 * from its parameters and properties, and the properties map back to them. Graph fills a missing
 * width or height with 500, and DraggablePoint.XYFormulas picks either a drag variable or the
 * start coordinate for each axis.
 */
using System;
using System.Collections.Generic;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Formulas;

namespace GraphTypes
{
    public partial class SliderData
    {
        /// <summary>
        /// No order of min, initial and max is enforced here; a range with min above max, or an
        /// initial outside the range, is stored as it is.
        /// </summary>
        public SliderData(char variable, double min, double max, double initial, FSharpOption<string> showVar, FSharpOption<Tuple<double, bool>> animate, FSharpOption<double> step, int dp, GAppear appear, FSharpOption<EduTypes.Units> units)
        {
            this.variable = variable;
            this.min = min;
            this.max = max;
            this.initial = initial;
            this.showVar = showVar;
            this.animate = animate;
            this.step = step;
            this.dp = dp;
            this.appear = appear;
            this.units = units;
        }

        public char Variable => variable;
        public double Min => min;
        public double Max => max;
        public double Initial => initial;
        public FSharpOption<string> ShowVar => showVar;
        public FSharpOption<Tuple<double, bool>> Animate => animate;
        public FSharpOption<double> Step => step;
        public int Dp => dp;
        public GAppear Appear => appear;
        public FSharpOption<EduTypes.Units> Units => units;
    }

    public partial class EntryData
    {
        /// <summary>
        /// Unlike SliderData there is no range; integersOnly is stored, but nothing here rounds
        /// initial.
        /// </summary>
        public EntryData(char variable, double initial, FSharpOption<string> showVar, bool integersOnly, GAppear appear, FSharpOption<EduTypes.Units> units)
        {
            this.variable = variable;
            this.initial = initial;
            this.showVar = showVar;
            this.integersOnly = integersOnly;
            this.appear = appear;
            this.units = units;
        }

        public char Variable => variable;
        public double Initial => initial;
        public FSharpOption<string> ShowVar => showVar;
        public bool IntegersOnly => integersOnly;
        public GAppear Appear => appear;
        public FSharpOption<EduTypes.Units> Units => units;
    }

    public partial class GCSampledData
    {
        /// <summary>
        /// initN is stored as given; nothing here draws from dist.
        /// </summary>
        public GCSampledData(char variable, int initN, StatisticalTypes.Distribution dist, GAppear appear)
        {
            this.variable = variable;
            this.initN = initN;
            this.dist = dist;
            this.appear = appear;
        }

        public char Variable => variable;
        public int InitN => initN;
        public StatisticalTypes.Distribution Dist => dist;
        public GAppear Appear => appear;
    }

    public partial class GCFormulaInput
    {
        /// <summary>
        /// varsAllowed is stored as a list of letters; nothing here checks that initF uses only
        /// those letters.
        /// </summary>
        public GCFormulaInput(char variable, Formula initF, FSharpOption<string> showVar, FSharpList<char> varsAllowed, GAppear appear)
        {
            this.variable = variable;
            this.initF = initF;
            this.showVar = showVar;
            this.varsAllowed = varsAllowed;
            this.appear = appear;
        }

        public char Variable => variable;
        public Formula InitF => initF;
        public FSharpOption<string> ShowVar => showVar;
        public FSharpList<char> VarsAllowed => varsAllowed;
        public GAppear Appear => appear;
    }

    /// <summary>
    /// A step's animation: Var runs from From to To in TimeInSeconds; StickyBefore and
    /// StickyAfter say whether it holds its end values before and after the step.
    /// </summary>
    public partial class Transition
    {
        /// <summary>
        /// Parameters land in fields with other names: var in Variable, to in goesTo, stickyBefore
        /// in AppliesToStart and stickyAfter in AppliesToEnd; the properties below read those
        /// fields back, so a rename must keep each pair together.
        /// </summary>
        public Transition(char var, double timeInSeconds, double from, double to, bool stickyBefore, bool stickyAfter)
        {
            this.Variable = var;
            this.timeInSeconds = timeInSeconds;
            this.from = from;
            this.goesTo = to;
            this.AppliesToStart = stickyBefore;
            this.AppliesToEnd = stickyAfter;
        }

        public char Var => Variable;
        public double TimeInSeconds => timeInSeconds;
        public double From => from;
        public double To => goesTo;
        public bool StickyBefore => AppliesToStart;
        public bool StickyAfter => AppliesToEnd;
    }

    public partial class Graph
    {
        public IReadOnlyCollection<Tuple<Graph2, GStyle, GAppear>> GraphsAppearing => graphsAppearing;
        /// <summary>
        /// BB reads the Bounds member that the constructor sets from its bounds argument.
        /// </summary>
        public BoundingBox BB => Bounds;
        public FSharpOption<EduTypes.FormulaTerm> Caption => caption;

        /// <summary>
        /// The width and height formulas, 500 where the graph gives none (as Width and Height).
        /// </summary>
        public Formula WidthF => Operators.DefaultArg(width, NumericLiteralZ.FromInt32(500));
        /// <summary>
        /// DefaultArg returns the given height formula when it is Some and the number 500 when it
        /// is None, just as WidthF does for width.
        /// </summary>
        public Formula HeightF => Operators.DefaultArg(height, NumericLiteralZ.FromInt32(500));
    }

    public abstract partial class Figure
    {
        /// <summary>
        /// Each tests the runtime case by type; IsG holds for the same figures that the GPanel
        /// constructor collects with OfType&lt;Figure.GraphFigure&gt;.
        /// </summary>
        public bool IsG => this is GraphFigure;
        public bool IsT => this is TableFigure;
        public bool IsI => this is ImageFigure;
    }

    public partial class DraggablePoint
    {
        /// <summary>
        /// Where the point is drawn: each coordinate is its drag variable where it has one, so the
        /// point follows the drag, and its initial coordinate otherwise.
        /// </summary>
        public Tuple<Formula, Formula> XYFormulas =>
            Tuple.Create(
                dragOptions.xVar == null ? init.X : Formula.NewVar(dragOptions.xVar.Value),
                dragOptions.yVar == null ? init.Y : Formula.NewVar(dragOptions.yVar.Value));
    }
}
