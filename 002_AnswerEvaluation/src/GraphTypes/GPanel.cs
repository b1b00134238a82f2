/*
 * Holds one graph panel's title, tags, step sequence, figures, controls and manipulables
 * condition, and exposes them through read-only properties that fill absent options with defaults.
 * Replace builds a substituted copy: the steps and each figure are rewritten through the same
 * Substitutions, while code, title and controls carry over. Identity rests on the integer code
 * alone, so Equals and GetHashCode agree, and two panels with equal codes match whatever their
 * contents.
 */
using System;
using System.Collections.Immutable;
using EduTypes;
using Formulas;
using AnswerEvaluation;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Reflection;
using Substitutions = Mathematics.SymbolicAlgebra.Substitution.Substitutions;


namespace GraphTypes
{
    [Serializable]
    public partial class GPanel
    {
        internal string title;
        internal FSharpOption<FSharpList<Tag>> tags;
        internal GSteps gsteps;
        internal FSharpList<Figure> figures;
        internal System.Collections.Generic.IReadOnlyCollection<GraphControl> controls;
        internal FSharpOption<Statement> condition;
        internal int code;
        internal bool verticallyOriented;
        internal FSharpList<Graph> graphs;
        internal int Rank;
        public int Code
        {
            get
            {
                return code;
            }
        }

        public string Title
        {
            get
            {
                return title;
            }
        }

        public GSteps GSteps
        {
            get
            {
                return gsteps;
            }
        }

        public FSharpList<Figure> Figures
        {
            get
            {
                return figures;
            }
        }

        /// <summary>
        /// A None tag option reads as the empty list.
        /// </summary>
        public FSharpList<Tag> Tags
        {
            get
            {
                return Operators.DefaultArg(tags, FSharpList<Tag>.Empty);
            }
        }

        public ImmutableArray<GraphControl> Controls
        {
            get
            {
                return ImmutableArray.ToImmutableArray(controls);
            }
        }

        public Statement ManipulablesCondition
        {
            get
            {
                // With no condition set, the getter falls back to Statement.True.
                return Operators.DefaultArg(condition, Statement.True);
            }
        }

        public GPanel Replace(Substitutions subs)
        {
            var self = this;
            // Tags and condition are passed as Some of their defaulted values, so the copy holds
            // explicit options even where this panel had None; the orientation flag is likewise
            // wrapped in Some.
            return new GPanel(code, title, gsteps.Replace(subs),
                Microsoft.FSharp.Collections.ListModule.Map<Figure, Figure>(new TransitionHelpers.SubstituteFigure(subs), figures),
                ImmutableArray.ToImmutableArray(controls),
                FSharpOption<FSharpList<Tag>>.Some(Operators.DefaultArg(tags, FSharpList<Tag>.Empty)),
                FSharpOption<Statement>.Some(Operators.DefaultArg(condition, Statement.True))
                ,FSharpOption<bool>.Some(self.VerticallyOriented));
        }

        public bool VerticallyOriented
        {
            get
            {
                return verticallyOriented;
            }
        }

        public override bool Equals(object yObj)
        {
            var GPanel_ = yObj as GPanel;
            if (GPanel_ == null)
            {
                // A null or non-GPanel argument is never equal.
                return false;
            }
            else
            {
                var that = GPanel_;
                // Only code is compared, so panels that differ in title, steps or figures still
                // compare equal when their codes match.
                return code == that.code;
            }
        }

        public override int GetHashCode()
        {
            // Returning code keeps hashing consistent with Equals, which also looks only at code.
            return code;
        }

        public GPanelRecord ToGPanelRecord
        {
            get
            {
                // Builds a new record from code and title only, on each access.
                return new GPanelRecord(code, title);
            }
        }
    }
}
