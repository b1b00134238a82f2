using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Formulas;
using EduTypes;

namespace GraphTypes
{
    public partial class AxisSettings
    {
        /// <summary>
        /// An axis from min to max in the letter var. Unless told otherwise the axis is drawn in the
        /// graph, and numbers and grid spacing adapt to the range.
        /// </summary>
        public AxisSettings(Formula min, Formula max, FSharpOption<char> var, FSharpOption<bool> axisInGraph, FSharpOption<AxisNums> axisNums,
            FSharpOption<string> labelTex, FSharpOption<GridSep> gridSep, FSharpOption<Units> unit)
        {
            this.min = min;
            this.max = max;
            this.@var = var;
            this.axisInGraph = axisInGraph == null || axisInGraph.Value;
            this.axisNums = axisNums == null ? AxisNums.Adaptive : axisNums.Value;
            this.labelTex = labelTex;
            this.gridSep = gridSep == null ? GridSep.Adaptive : gridSep.Value;
            this.unit = unit;
            this.axisType = this.axisNums.Equals(AxisNums.Hidden) ? AxisType.Hidden
                : this.axisInGraph ? AxisType.Shown : AxisType.External;
        }
    }

    public partial class BoundingBox
    {
        /// <summary>
        /// The box of the two axes; x and y are the letters unless the settings name others, and
        /// each axis is labelled with its letter unless it has a label of its own.
        /// </summary>
        public BoundingBox(AxisSettings xSettings, AxisSettings ySettings, FSharpOption<Color> bgCol, FSharpOption<Color> axisCol, FSharpOption<Color> gridCol)
        {
            this.xSettings = xSettings;
            this.ySettings = ySettings;
            this.bgCol = bgCol;
            this.axisCol = axisCol;
            this.gridCol = gridCol;
            this.xVar = xSettings.@var == null ? 'x' : xSettings.@var.Value;
            this.yVar = ySettings.@var == null ? 'y' : ySettings.@var.Value;
            this.xLabelTex = xSettings.labelTex == null ? xVar.ToString() : xSettings.labelTex.Value;
            this.yLabelTex = ySettings.labelTex == null ? yVar.ToString() : ySettings.labelTex.Value;
        }
    }

    public partial class Graph
    {
        public Graph(IReadOnlyCollection<Tuple<Graph2, GStyle, GAppear>> graphsAppearing, BoundingBox bounds, FSharpOption<Formula> width, FSharpOption<Formula> height, FSharpOption<FormulaTerm> caption)
        {
            this.graphsAppearing = graphsAppearing;
            this.Bounds = bounds;
            this.width = width;
            this.height = height;
            this.caption = caption;
            this.GraphCount = graphsAppearing.Count;
        }
    }

    public partial class GPanel
    {
        /// <summary>
        /// A panel of figures and controls. Without tags it has none, without a condition the
        /// manipulables are always allowed, and it is laid out horizontally unless told otherwise.
        /// </summary>
        public GPanel(int code, string title, GSteps gSteps, FSharpList<Figure> figures, IReadOnlyCollection<GraphControl> controls,
            FSharpOption<FSharpList<Tag>> tags, FSharpOption<Statement> manipulablesCondition, FSharpOption<bool> verticallyOriented)
        {
            this.code = code;
            this.title = title;
            this.gsteps = gSteps;
            this.figures = figures;
            this.controls = controls;
            this.tags = tags;
            this.condition = manipulablesCondition;
            this.verticallyOriented = verticallyOriented != null && verticallyOriented.Value;
            this.graphs = ListModule.OfSeq(figures.OfType<Figure.GraphFigure>().Select(g => g.item));
        }
    }
}

namespace Intervals
{
    public partial class Interval
    {
        public Interval(IntervalBound startBound, IntervalBound endBound)
        {
            this.startBound = startBound;
            this.endBound = endBound;
        }

        /// <summary>The ends, as the answer input shows a previous answer.</summary>
        public IntervalBound StartBound => startBound;
        public IntervalBound EndBound => endBound;
    }
}
