/*
 * Defines GStyle, a value type of three optional line attributes; Graph, whose width and height
 * are formulas evaluated on demand; and Figure, a union whose cases are graph, table and image.
 * Equality and hashing for GStyle and Figure go field by field through F# generic equality and
 * hashing helpers, with either a supplied comparer or the default one. Replace carries a
 * substitution set down from a Figure to its Graph or Table, or to an image's caption. It returns
 * new values rather than changing the receiver. A Graph's width and height fall back to the
 * formula 500 when unset, and reading them throws if evaluation gives no value.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Runtime.InteropServices;
using Formulas;
using Microsoft.FSharp.Core;

namespace GraphTypes
{
    /// <summary>
    /// Value type of three optional line attributes, where None in a field means that attribute is
    /// unset. Equality and hashing cover exactly these three fields, so two styles are equal only
    /// when every option matches.
    /// </summary>
    [Serializable]
    [Struct]
    [CompilationMapping(SourceConstructFlags.ObjectType)]
    public struct GStyle : IEquatable<GStyle>, IStructuralEquatable
    {
        /// <summary>
        /// Each option is None (null) when the matching constructor argument is omitted.
        /// </summary>
        internal FSharpOption<Color> color;
        internal FSharpOption<LineStyle> lineStyle;
        internal FSharpOption<LineWeight> lineWeight;

        /// <summary>
        /// Every parameter defaults to null, which is None for FSharpOption, so new GStyle() and
        /// default(GStyle) both leave all three attributes unset.
        /// </summary>
        public GStyle(
            [Optional][DefaultParameterValue(null)] FSharpOption<System.Drawing.Color> color,
            [Optional][DefaultParameterValue(null)] FSharpOption<LineStyle> lineStyle,
            [Optional][DefaultParameterValue(null)] FSharpOption<LineWeight> lineWeight
            )
        {
            this.color = color;
            this.lineStyle = lineStyle;
            this.lineWeight = lineWeight;
        }
        
        public FSharpOption<System.Drawing.Color> Color => color;
        public FSharpOption<LineStyle> LineStyle => lineStyle;
        public FSharpOption<LineWeight> LineWeight => lineWeight;

        /// <summary>
        /// Mixes the running hash with the next field's hash by adding the fixed constant, the new
        /// hash, acc shifted left 6 and acc shifted right 2. With acc 0 the shifts vanish, so the
        /// first step yields h - 1640531527.
        /// </summary>
        private static int Combine(int acc, int hash) => -1640531527 + (hash + ((acc << 6) + (acc >> 2)));

        /// <summary>
        /// Starts at 0 and folds in lineWeight, then lineStyle, then color. The order differs from
        /// Equals, but both use the same three fields, so styles that are equal under a comparer
        /// hash alike under it.
        /// </summary>
        public int GetHashCode(IEqualityComparer comp)
        {
            var hash = 0;
            hash = Combine(hash, LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, lineWeight));
            hash = Combine(hash, LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, lineStyle));
            hash = Combine(hash, LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, color));
            return hash;
        }

        public override int GetHashCode() => GetHashCode(LanguagePrimitives.GenericEqualityComparer);

        public bool Equals(object obj, IEqualityComparer comp)
        {
            // Null or any non-GStyle object is unequal. Otherwise fields are compared color first,
            // stopping at the first mismatch.
            if (!(obj is GStyle other))
                return false;
            return LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, color, other.color)
                && LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, lineStyle, other.lineStyle)
                && LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, lineWeight, other.lineWeight);
        }

        /// <summary>
        /// Uses F#'s equivalence-relation equality for each option rather than a supplied comparer.
        /// </summary>
        public bool Equals(GStyle obj)
        {
            return LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(color, obj.color)
                && LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(lineStyle, obj.lineStyle)
                && LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(lineWeight, obj.lineWeight);
        }

        /// <summary>
        /// A boxed GStyle is unboxed and compared through Equals(GStyle); anything else yields
        /// false.
        /// </summary>
        public override bool Equals(object obj) => obj is GStyle other && Equals(other);
    }


    [Serializable]
    [CompilationMapping(SourceConstructFlags.ObjectType)]
    public partial class Graph
    {
        /// <summary>
        /// None here means 500; Width, Height and Replace all apply that same default.
        /// </summary>
        internal FSharpOption<Formula> width;
        internal FSharpOption<Formula> height;
        /// <summary>
        /// Each entry pairs a sub-graph with its style and appearance, and Replace rewrites every
        /// entry through GraphStyleSubstitutor.
        /// </summary>
        internal IReadOnlyCollection<Tuple<Graph2, GStyle, GAppear>> graphsAppearing;
        internal FSharpOption<EduTypes.FormulaTerm> caption;
        internal BoundingBox Bounds;

        internal int GraphCount;

        public double Height
        {
            get
            {
                // Evaluates the stored height formula, or 500 when unset, with no inputs supplied,
                // then returns the result's ToFloat.
                var o = Mathematics.SymbolicAlgebra.Evaluation.Formula.evalWithoutInputs.Invoke(Operators.DefaultArg(height, NumericLiteralZ.FromInt32(500)));
                // Evaluation that yields None throws, and the message includes the formula that
                // failed.
                if (o.IsNone)
                {
                    var str = $"graph height not a float: {Operators.DefaultArg(height, NumericLiteralZ.FromInt32(500))}";
                    throw new Exception(str);
                }
                var r = o.Value;
                var f = r.ToFloat;
                return f * 1.0;
            }
        }
        public double Width
        {
            get
            {
                // Same evaluation as Height, but on failure the message does not include the
                // formula.
                var o = Mathematics.SymbolicAlgebra.Evaluation.Formula.evalWithoutInputs.Invoke(Operators.DefaultArg(width, NumericLiteralZ.FromInt32(500)));
                if (o.IsSome)
                {
                    var r = o.Value;
                    var f = r.ToFloat;
                    return f * 1.0;
                }
                throw new Exception("graph width not a float");
            }
        }

        /// <summary>
        /// Applies subs to width, height, bounds, each styled sub-graph and the caption. Width and
        /// height are defaulted to 500 before substitution and always stored as Some, so a graph
        /// built with None comes back holding explicit formulas.
        /// </summary>
        public Graph Replace(Mathematics.SymbolicAlgebra.Substitution.Substitutions subs) /*Pure function semantics*/ 
        {
            var nFormulas   = Operators.DefaultArg(width, NumericLiteralZ.FromInt32(500));
            var nFormulas2  = Mathematics.SymbolicAlgebra.Substitution.Formula.replace(subs, nFormulas);

            var nFormulasH  = Operators.DefaultArg(height, NumericLiteralZ.FromInt32(500));
            var nFormulasH2 = Mathematics.SymbolicAlgebra.Substitution.Formula.replace(subs, nFormulasH);

            var gs  = FSUtils.ImmArray.map<Tuple<Graph2, GStyle, GAppear>, Tuple<Graph2, GStyle, GAppear>>(new AnswerEvaluation.GraphComparers.GraphStyleSubstitutor(subs), graphsAppearing);
            return new Graph(
                gs,
                Bounds.Replace(subs),
                FSharpOption<Formula>.Some(nFormulas2),
                FSharpOption<Formula>.Some(nFormulasH2),
                OptionModule.Map<EduTypes.FormulaTerm, EduTypes.FormulaTerm>(new AnswerEvaluation.GraphComparers.FTSubstitutorC(subs), caption)
                );
        }
    }
    [Serializable]
    [RequireQualifiedAccess]
    [CompilationMapping(SourceConstructFlags.SumType)]
    public abstract partial class Figure : IEquatable<Figure>, IStructuralEquatable
    {
        /// <summary>
        /// Because the constructor is internal, code outside this assembly cannot add cases beyond
        /// the three nested classes.
        /// </summary>
        [DebuggerNonUserCode]
        internal Figure()
        {
        }

        /// <summary>
        /// Case tag 0 is the graph case. Tags 0, 1 and 2 are also the hash seeds GetHashCode uses
        /// for graph, table and image.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.UnionCase, 0)]
        public static Figure NewG(Graph item)
        {
            return new Figure.GraphFigure(item);
        }

        [CompilationMapping(SourceConstructFlags.UnionCase, 1)]
        public static Figure NewT(Table.Table item)
        {
            return new Figure.TableFigure(item);
        }

        /// <summary>
        /// The image case carries the image, an optional target width and an optional caption.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.UnionCase, 2)]
        public static Figure NewI(Image item1, FSharpOption<double> _targetWidth, FSharpOption<EduTypes.FormulaTerm> _caption)
        {
            return new Figure.ImageFigure(item1, _targetWidth, _caption);
        }

        /// <summary>
        /// FSUtils.ToStr.anyToString prints the case and its fields structurally, including non-public ones.
        /// </summary>
        public override string ToString() =>
            FSUtils.ToStr.anyToString(this);

        /// <summary>
        /// Same mixing step as GStyle.Combine.
        /// </summary>
        private static int Combine(int acc, int hash) => -1640531527 + (hash + ((acc << 6) + (acc >> 2)));

        /// <summary>
        /// The case tag seeds the hash, so cases with equal content hash apart. With an item hash
        /// of 10, a graph gives Combine(0, 10) = -1640531517, while a table gives Combine(1, 10) =
        /// -1640531453.
        /// </summary>
        public int GetHashCode(IEqualityComparer comp)
        {
            switch (this)
            {
                case TableFigure table:
                    return Combine(1, LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, table.item));
                case ImageFigure image:
                    // An image folds in the caption, then the target width, then the image itself.
                    // The image is hashed through its own GetHashCode(comp) rather than the
                    // generic helper.
                    var hash = 2;
                    hash = Combine(hash, LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, image._caption));
                    hash = Combine(hash, LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, image._targetWidth));
                    return Combine(hash, image.item1.GetHashCode(comp));
                // Any case that is neither a table nor an image is cast to GraphFigure.
                default:
                    return Combine(0, LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, ((GraphFigure)this).item));
            }
        }

        public sealed override int GetHashCode() => GetHashCode(LanguagePrimitives.GenericEqualityComparer);

        public bool Equals(object obj, IEqualityComparer comp)
        {
            // Null or a non-Figure is unequal, and so is a different case, before any field is
            // compared.
            var other = obj as Figure;
            if (other == null)
                return false;
            switch (this)
            {
                case TableFigure table:
                    return other is TableFigure otherTable
                        && LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, table.item, otherTable.item);
                case ImageFigure image:
                    // Compares the image first, then target width, then caption, stopping at the
                    // first mismatch.
                    return other is ImageFigure otherImage
                        && image.item1.Equals(otherImage.item1, comp)
                        && LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, image._targetWidth, otherImage._targetWidth)
                        && LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, image._caption, otherImage._caption);
                default:
                    return other is GraphFigure otherGraph
                        && LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, ((GraphFigure)this).item, otherGraph.item);
            }
        }

        /// <summary>
        /// Table and graph delegate to their own Replace. An image keeps its picture and target
        /// width, and only its caption is substituted.
        /// </summary>
        public Figure Replace(Mathematics.SymbolicAlgebra.Substitution.Substitutions subs)
        {
            switch (this)
            {
                case TableFigure table:
                    return NewT(table.item.Replace(subs));
                case ImageFigure image:
                    return NewI(image.item1, image._targetWidth,
                        OptionModule.Map<EduTypes.FormulaTerm, EduTypes.FormulaTerm>(new AnswerEvaluation.TransitionHelpers.SubstituteFtFunc(subs), image._caption));
                default:
                    return NewG(((GraphFigure)this).item.Replace(subs));
            }
        }

        /// <summary>
        /// Same case-by-case checks as Equals(object, comp), but with F#'s equivalence-relation
        /// equality and no supplied comparer.
        /// </summary>
        public bool Equals(Figure obj)
        {
            if (obj == null)
                return false;
            switch (this)
            {
                case TableFigure table:
                    return obj is TableFigure otherTable
                        && LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(table.item, otherTable.item);
                case ImageFigure image:
                    return obj is ImageFigure otherImage
                        && image.item1.Equals(otherImage.item1)
                        && LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(image._targetWidth, otherImage._targetWidth)
                        && LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(image._caption, otherImage._caption);
                default:
                    return obj is GraphFigure otherGraph
                        && LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(((GraphFigure)this).item, otherGraph.item);
            }
        }

        /// <summary>
        /// Routes through Equals(Figure), so null and non-Figure objects are unequal. Being sealed,
        /// it cannot be overridden by any case class.
        /// </summary>
        public sealed override bool Equals(object obj)
        {
            var other = obj as Figure;
            return other != null && Equals(other);
        }

        /// <summary>
        /// Graph case; the field is hidden from the debugger view and exposed through Item.
        /// </summary>
        [Serializable]
        public class GraphFigure : Figure
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly Graph item;

            [DebuggerNonUserCode]
            internal GraphFigure(Graph item) {
                this.item = item;
            }

            [DebuggerNonUserCode]
            [CompilationMapping(SourceConstructFlags.Field, 0, 0)]
            public Graph Item
            {
                [DebuggerNonUserCode]
                get
                {
                    return item;
                }
            }
        }

        /// <summary>
        /// Table case, with mapping tag 1; its Replace goes through Table.Replace.
        /// </summary>
        [Serializable]
        public class TableFigure : Figure
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly Table.Table item;

            [DebuggerNonUserCode]
            internal TableFigure(Table.Table item) {
                this.item = item;
            }

            [DebuggerNonUserCode]
            [CompilationMapping(SourceConstructFlags.Field, 1, 0)]
            public Table.Table Item
            {
                [DebuggerNonUserCode]
                get
                {
                    return item;
                }
            }
        }

        /// <summary>
        /// Image case, with mapping tag 2; its three fields are exposed through Item1, targetWidth
        /// and caption.
        /// </summary>
        [Serializable]
        public class ImageFigure : Figure
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly Image item1;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly FSharpOption<double> _targetWidth;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly FSharpOption<EduTypes.FormulaTerm> _caption;

            [DebuggerNonUserCode]
            internal ImageFigure(Image item1, FSharpOption<double> _targetWidth, FSharpOption<EduTypes.FormulaTerm> _caption) {
                this.item1 = item1;
                this._targetWidth = _targetWidth;
                this._caption = _caption;
            }

            [DebuggerNonUserCode]
            [CompilationMapping(SourceConstructFlags.Field, 2, 0)]
            public Image Item1
            {
                [DebuggerNonUserCode]
                get
                {
                    return item1;
                }
            }

            /// <summary>
            /// CompilationMapping marks this as field 1 of case 2. Figure.Replace passes the value
            /// through unchanged.
            /// </summary>
            [DebuggerNonUserCode]
            [CompilationMapping(SourceConstructFlags.Field, 2, 1)]
            public FSharpOption<double> targetWidth
            {
                [DebuggerNonUserCode]
                get
                {
                    return _targetWidth;
                }
            }

            /// <summary>
            /// Field 2 of case 2. It is the only image field that Replace substitutes into.
            /// </summary>
            [DebuggerNonUserCode]
            [CompilationMapping(SourceConstructFlags.Field, 2, 2)]
            public FSharpOption<EduTypes.FormulaTerm> caption
            {
                [DebuggerNonUserCode]
                get
                {
                    return _caption;
                }
            }
        }
    }
}
