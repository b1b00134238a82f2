/*
 * Models a worked-solution step as a closed union of five cases, each a nested subclass whose tag
 * fixes its kind. Callers build cases through the New* factories and test them with the Is*
 * properties or Tag. SolTex renders a step as TeX text, solving or simplifying at render time.
 * Replace applies substitutions to give a new step of the same case. Both recurse through Seq.
 * Equality and hashing check the tag and then delegate to QuizHelpers.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Diagnostics;
using System.Linq;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;

namespace Questions
{
    /// <summary>
    /// A step of a worked solution: text, solving an equation for a variable, simplifying a formula, a
    /// figure, or a sequence of steps.
    /// </summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.SumType)]
    public abstract partial class SS : IEquatable<SS>, IStructuralEquatable
    {
        /// <summary>
        /// Tag values stored in _tag and matched in SolTex and Replace; each must equal the number
        /// its case constructor passes to base.
        /// </summary>
        public static class Tags
        {
            public const int FromFT = 0;
            public const int Solve = 1;
            public const int Simplify = 2;
            public const int Figure = 3;
            public const int Seq = 4;
        }

        internal readonly int _tag;
        /// <summary>
        /// Internal so only this assembly's case classes derive; each passes its own fixed tag.
        /// </summary>
        internal SS(int tag) { _tag = tag; }
        public int Tag => _tag;
        [CompilationMapping(SourceConstructFlags.UnionCase, 0)]
        public static SS NewFromFT(global::EduTypes.FormulaTerm item) => new FromFT(item);
        public bool IsFromFT => _tag == 0;
        [CompilationMapping(SourceConstructFlags.UnionCase, 1)]
        public static SS NewSolve(char _solveFor, global::Formulas.Equation item2) => new Solve(_solveFor, item2);
        public bool IsSolve => _tag == 1;
        [CompilationMapping(SourceConstructFlags.UnionCase, 2)]
        public static SS NewSimplify(global::Formulas.Formula item1, global::Mathematics.SymbolicAlgebra.Simplification.SimplificationLevel item2) => new Simplify(item1, item2);
        public bool IsSimplify => _tag == 2;
        [CompilationMapping(SourceConstructFlags.UnionCase, 3)]
        public static SS NewFigure(global::GraphTypes.Figure item) => new Figure(item);
        public bool IsFigure => _tag == 3;
        [CompilationMapping(SourceConstructFlags.UnionCase, 4)]
        public static SS NewSeq(FSharpList<global::Questions.SS> item) => new Seq(item);
        public bool IsSeq => _tag == 4;

        /// <summary>
        /// Case classes keep their fields readonly and their constructors internal, so a step is
        /// made only through the New* factories and its fields cannot be reassigned.
        /// </summary>
        [Serializable]
        public class FromFT : SS
        {
            internal readonly global::EduTypes.FormulaTerm item;
            internal FromFT(global::EduTypes.FormulaTerm item) : base(0)
            {
                this.item = item;
            }
            [CompilationMapping(SourceConstructFlags.Field, 0, 0)]
            public global::EduTypes.FormulaTerm Item => item;
        }
        [Serializable]
        public class Solve : SS
        {
            internal readonly char _solveFor;
            internal readonly global::Formulas.Equation item2;
            internal Solve(char _solveFor, global::Formulas.Equation item2) : base(1)
            {
                this._solveFor = _solveFor;
                this.item2 = item2;
            }
            [CompilationMapping(SourceConstructFlags.Field, 1, 0)]
            public char solveFor => _solveFor;
            [CompilationMapping(SourceConstructFlags.Field, 1, 1)]
            public global::Formulas.Equation Item2 => item2;
        }
        [Serializable]
        public class Simplify : SS
        {
            internal readonly global::Formulas.Formula item1;
            internal readonly global::Mathematics.SymbolicAlgebra.Simplification.SimplificationLevel item2;
            internal Simplify(global::Formulas.Formula item1, global::Mathematics.SymbolicAlgebra.Simplification.SimplificationLevel item2) : base(2)
            {
                this.item1 = item1;
                this.item2 = item2;
            }
            [CompilationMapping(SourceConstructFlags.Field, 2, 0)]
            public global::Formulas.Formula Item1 => item1;
            [CompilationMapping(SourceConstructFlags.Field, 2, 1)]
            public global::Mathematics.SymbolicAlgebra.Simplification.SimplificationLevel Item2 => item2;
        }
        [Serializable]
        public class Figure : SS
        {
            internal readonly global::GraphTypes.Figure item;
            internal Figure(global::GraphTypes.Figure item) : base(3)
            {
                this.item = item;
            }
            [CompilationMapping(SourceConstructFlags.Field, 3, 0)]
            public global::GraphTypes.Figure Item => item;
        }
        [Serializable]
        public class Seq : SS
        {
            internal readonly FSharpList<global::Questions.SS> item;
            internal Seq(FSharpList<global::Questions.SS> item) : base(4)
            {
                this.item = item;
            }
            [CompilationMapping(SourceConstructFlags.Field, 4, 0)]
            public FSharpList<global::Questions.SS> Item => item;
        }

        /// <summary>
        /// Hashing is delegated to QuizHelpers.ComputeSSHash and sealed, so no case class can
        /// change it.
        /// </summary>
        public int GetHashCode(IEqualityComparer comp) => global::AnswerEvaluation.QuizHelpers.ComputeSSHash(comp, this, null);
        public sealed override int GetHashCode() => GetHashCode(LanguagePrimitives.GenericEqualityComparer);

        /// <summary>
        /// Steps of different cases are unequal before QuizHelpers is consulted; null or a non-SS
        /// object gives false.
        /// </summary>
        public bool Equals(object obj, IEqualityComparer comp) =>
            obj is SS that && that._tag == _tag && global::AnswerEvaluation.QuizHelpers.SSEqualsWithComparer(this, that, comp, null);
        public bool Equals(SS obj) => Equals(obj, LanguagePrimitives.GenericEqualityERComparer);
        public sealed override bool Equals(object obj) => obj is SS that && Equals(that);

        /// <summary>
        /// Prints the case name and its fields, e.g. a Solve step as "Solve (x, equation)", using
        /// each field's own ToString.
        /// </summary>
        public override string ToString()
        {
            switch (_tag)
            {
                case 0: { var c = (FromFT)this; return "FromFT (" + string.Join(", ", new object[] { c.item }) + ")"; }
                case 1: { var c = (Solve)this; return "Solve (" + string.Join(", ", new object[] { c._solveFor, c.item2 }) + ")"; }
                case 2: { var c = (Simplify)this; return "Simplify (" + string.Join(", ", new object[] { c.item1, c.item2 }) + ")"; }
                case 3: { var c = (Figure)this; return "Figure (" + string.Join(", ", new object[] { c.item }) + ")"; }
                case 4: { var c = (Seq)this; return "Seq (" + string.Join(", ", new object[] { c.item }) + ")"; }
                default: return base.ToString();
            }
        }

        /// <summary>
        /// The step as TeX in text mode.
        /// </summary>
        public string SolTex
        {
            get
            {
                switch (_tag)
                {
                    case Tags.FromFT:
                        // Renders the formula term with light simplification and the default float
                        // display.
                        return ((FromFT)this).item.GetTeX(FSharpList<global::Formulas.FTran>.Cons(global::Formulas.FTran.LightSimplify, FSharpList<global::Formulas.FTran>.Empty), global::EduTypes.FloatDisplay.DefaultFloatDisplay, null);
                    case Tags.Solve:
                    {
                        var s = (Solve)this;
                        // Solves over the reals for the named variable.
                        var sols = global::Mathematics.SymbolicAlgebra.Solver.solveEqForVar(global::Mathematics.SymbolicAlgebra.Solver.RealOrComplex.Real, s._solveFor, s.item2);
                        // Each solution becomes its own "$x=...$" math span, joined by " or ";
                        // e.g. solutions f1 and f2 for x give "$x=f1$ or $x=f2$".
                        if (sols.IsSome && !sols.Item.IsEmpty)
                        {
                            var parts = new List<string>();
                            foreach (var f in sols.Item)
                                parts.Add("$" + s._solveFor.ToString() + "=" + global::TeX.Display.formulaDefault.Invoke(f) + "$");
                            return string.Join(" or ", parts);
                        }
                        // When the solver returns None or an empty list, the unsolved equation is
                        // shown instead.
                        return "$" + global::TeX.Display.equation(global::EduTypes.FloatDisplay.DefaultFloatDisplay, s.item2) + "$";
                    }
                    case Tags.Simplify:
                    {
                        var s = (Simplify)this;
                        // Simplifies at the step's own level; if simplification returns None, the
                        // original formula is displayed.
                        var simplified = global::Mathematics.SymbolicAlgebra.Simplification.Simplify.simplify(s.item2, s.item1);
                        return "$" + global::TeX.Display.formulaDefault.Invoke(simplified.IsSome ? simplified.Item : s.item1) + "$";
                    }
                    case Tags.Seq:
                    {
                        var parts = new List<string>();
                        // Each child renders through its own SolTex, recursing into nested Seq
                        // steps, and the parts are joined with single spaces; an empty Seq gives
                        // an empty string.
                        foreach (var ss in ((Seq)this).item)
                            parts.Add(ss.SolTex);
                        return string.Join(" ", parts);
                    }
                    // A Figure step reaches this branch and renders as an empty string.
                    default:
                        return "";
                }
            }
        }

        /// <summary>
        /// Returns a new step of the same case with subs applied to its formula, equation, term or
        /// figure, keeping Solve's variable and Simplify's level unchanged.
        /// </summary>
        public SS Replace(global::Mathematics.SymbolicAlgebra.Substitution.Substitutions subs)
        {
            switch (_tag)
            {
                case Tags.FromFT:
                    return NewFromFT(((FromFT)this).item.Replace(subs));
                case Tags.Solve:
                {
                    var s = (Solve)this;
                    return NewSolve(s._solveFor, global::Mathematics.SymbolicAlgebra.Substitution.Equation.replace(subs, s.item2));
                }
                case Tags.Simplify:
                {
                    var s = (Simplify)this;
                    return NewSimplify(global::Mathematics.SymbolicAlgebra.Substitution.Formula.replace(subs, s.item1), s.item2);
                }
                case Tags.Figure:
                    return NewFigure(((Figure)this).item.Replace(subs));
                // Of the five tags only Seq reaches this branch; its children are replaced one by
                // one, keeping their order.
                default:
                    return NewSeq(ListModule.Map(FSharpFunc<SS, SS>.FromConverter(ss => ss.Replace(subs)), ((Seq)this).item));
            }
        }
    }
}
