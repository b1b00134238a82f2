/*
 * Holds the settings for graphing one axis and exposes them read-only: bounds as formulas, an
 * optional variable letter, whether the axis sits in the graph, the axis type, label count, an
 * optional TeX label, grid spacing and optional units. Variables collects every formula variable
 * the axis depends on. Replace builds a new instance with substitutions applied and leaves this
 * one unchanged.
 */
using System;
using Microsoft.FSharp.Core;
using Formulas;

namespace GraphTypes
{
    /// <summary>
    /// Class which contains all the necessary information to graph an axis
    /// </summary>
    [CompilationMapping(SourceConstructFlags.ObjectType)]
    [Serializable]
    public partial class AxisSettings
    {
        public Formula Min
        {
            get { return min; }
        }

        public Formula Max
        {
            get { return max; }
        }

        public FSharpOption<char> Var
        {
            get { return @var; }
        }

        public bool AxisInGraph
        {
            get { return axisInGraph; }
        }

        public AxisType AxisType
        {
            get { return axisType; }
        }

        public AxisNums AxisNums
        {
            get { return axisNums; }
        }

        public FSharpOption<string> LabelTex
        {
            get { return labelTex; }
        }

        public GridSep GridSep
        {
            get { return gridSep; }
        }

        public FSharpOption<EduTypes.Units> Unit
        {
            get { return unit; }
        }

        /// <summary>
        /// The + operator on FSharpSet is set union, so a variable used in several parts appears
        /// once. Adaptive and Hidden cases of AxisNums and GridSep contribute the empty set.
        /// </summary>
        public Microsoft.FSharp.Collections.FSharpSet<char> Variables
        {
            get { return min.Variables + max.Variables + axisNums.Variables + gridSep.Variables; }
        }

        /// <summary>
        /// Applies the substitutions to min and max and passes the other fields to the constructor
        /// as they are, wrapping axisInGraph, axisNums and gridSep in Some.
        /// </summary>
        public AxisSettings Replace(Mathematics.SymbolicAlgebra.Substitution.Substitutions subs)
        {
            return new AxisSettings(Mathematics.SymbolicAlgebra.Substitution.Formula.replace(subs, min), Mathematics.SymbolicAlgebra.Substitution.Formula.replace(subs, max), @var, FSharpOption<bool>.Some(axisInGraph), FSharpOption<AxisNums>.Some(axisNums), labelTex, FSharpOption<GridSep>.Some(gridSep), unit);
        }

        /// <summary>
        /// True only when the axis type is External; every other AxisType gives false.
        /// </summary>
        public bool SpaceNeededForExternalNumbers
        {
            get
            {
                return axisType == GraphTypes.AxisType.External;
            }
        }

        /// <summary>
        /// Backing fields for the properties above. Because they are internal, BoundingBox reads
        /// min and max directly instead of going through the properties.
        /// </summary>
        internal FSharpOption<char> @var;
        internal FSharpOption<EduTypes.Units> unit;
        internal Formula min;
        internal Formula max;
        internal FSharpOption<string> labelTex;
        internal AxisNums axisNums;
        internal bool axisInGraph;
        internal GridSep gridSep;
        internal AxisType axisType;
    }
}
