/*
 * Models six drawable shape forms as a tagged class hierarchy: a base class with an integer tag,
 * one nested subclass per form, and a static factory for each. Hashing, equality and ordering all
 * switch on the tag, separate different cases first, and then walk the case's fields in
 * declaration order with F#'s generic comparers. Replace returns a new shape with substitutions
 * pushed into every point and formula field. The index-driven polygon keeps its index letter free
 * inside its point template. Values cannot change once built.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Diagnostics;
using System.Linq;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;

namespace GraphTypes
{
    /// <summary>
    /// A region or outline to draw: circle, ellipse, polygon (listed, or n points given by a formula in
    /// i), half plane, or a dot.
    /// </summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.SumType)]
    public abstract partial class Shape : IEquatable<Shape>, IStructuralEquatable, IComparable<Shape>, IComparable, IStructuralComparable
    {
        /// <summary>
        /// These values match the tags the subclass constructors pass to the base and the UnionCase
        /// numbers. Replace switches on these names, while hashing, equality, ordering and ToString
        /// switch on bare literals, so the two must stay in step.
        /// </summary>
        public static class Tags
        {
            public const int Circle = 0;
            public const int Ellipse = 1;
            public const int Polygon = 2;
            public const int PolygonFa = 3;
            public const int HalfPlane = 4;
            public const int Point = 5;
        }

        /// <summary>
        /// Fixed at construction. It selects the subclass to cast to in every switch and ranks the
        /// cases in CompareTo.
        /// </summary>
        internal readonly int _tag;
        /// <summary>
        /// Internal, so only subclasses in this assembly set a tag; outside code builds shapes
        /// through the New factories.
        /// </summary>
        internal Shape(int tag) { _tag = tag; }
        public int Tag => _tag;
        [CompilationMapping(SourceConstructFlags.UnionCase, 0)]
        public static Shape NewCircle(global::GraphTypes.Point _center, global::Formulas.Formula _radius) => new Circle(_center, _radius);
        public bool IsCircle => _tag == 0;
        [CompilationMapping(SourceConstructFlags.UnionCase, 1)]
        public static Shape NewEllipse(global::GraphTypes.Point _point, global::Formulas.Formula _a, global::Formulas.Formula _b, global::Formulas.Formula _rotation) => new Ellipse(_point, _a, _b, _rotation);
        public bool IsEllipse => _tag == 1;
        [CompilationMapping(SourceConstructFlags.UnionCase, 2)]
        public static Shape NewPolygon(FSharpList<global::GraphTypes.Point> _points) => new Polygon(_points);
        public bool IsPolygon => _tag == 2;
        [CompilationMapping(SourceConstructFlags.UnionCase, 3)]
        public static Shape NewPolygonFa(global::GraphTypes.Point _pointi, char _i, global::Formulas.Formula _n) => new PolygonFa(_pointi, _i, _n);
        public bool IsPolygonFa => _tag == 3;
        [CompilationMapping(SourceConstructFlags.UnionCase, 4)]
        public static Shape NewHalfPlane(global::GraphTypes.Point _p1, global::GraphTypes.Point _p2) => new HalfPlane(_p1, _p2);
        public bool IsHalfPlane => _tag == 4;
        [CompilationMapping(SourceConstructFlags.UnionCase, 5)]
        public static Shape NewPoint(global::GraphTypes.Point item1, double _size) => new Point(item1, _size);
        public bool IsPoint => _tag == 5;

        [Serializable]
        public class Circle : Shape
        {
            internal readonly global::GraphTypes.Point _center;
            internal readonly global::Formulas.Formula _radius;
            internal Circle(global::GraphTypes.Point _center, global::Formulas.Formula _radius) : base(0)
            {
                this._center = _center;
                this._radius = _radius;
            }
            [CompilationMapping(SourceConstructFlags.Field, 0, 0)]
            public global::GraphTypes.Point center => _center;
            [CompilationMapping(SourceConstructFlags.Field, 0, 1)]
            public global::Formulas.Formula radius => _radius;
        }
        [Serializable]
        public class Ellipse : Shape
        {
            internal readonly global::GraphTypes.Point _point;
            internal readonly global::Formulas.Formula _a;
            internal readonly global::Formulas.Formula _b;
            internal readonly global::Formulas.Formula _rotation;
            internal Ellipse(global::GraphTypes.Point _point, global::Formulas.Formula _a, global::Formulas.Formula _b, global::Formulas.Formula _rotation) : base(1)
            {
                this._point = _point;
                this._a = _a;
                this._b = _b;
                this._rotation = _rotation;
            }
            [CompilationMapping(SourceConstructFlags.Field, 1, 0)]
            public global::GraphTypes.Point point => _point;
            [CompilationMapping(SourceConstructFlags.Field, 1, 1)]
            public global::Formulas.Formula a => _a;
            [CompilationMapping(SourceConstructFlags.Field, 1, 2)]
            public global::Formulas.Formula b => _b;
            [CompilationMapping(SourceConstructFlags.Field, 1, 3)]
            public global::Formulas.Formula rotation => _rotation;
        }
        [Serializable]
        public class Polygon : Shape
        {
            /// <summary>
            /// Order matters: equality and comparison use F# list structure, so the same points in
            /// a different order make a different shape.
            /// </summary>
            internal readonly FSharpList<global::GraphTypes.Point> _points;
            internal Polygon(FSharpList<global::GraphTypes.Point> _points) : base(2)
            {
                this._points = _points;
            }
            [CompilationMapping(SourceConstructFlags.Field, 2, 0)]
            public FSharpList<global::GraphTypes.Point> points => _points;
        }
        [Serializable]
        public class PolygonFa : Shape
        {
            internal readonly global::GraphTypes.Point _pointi;
            /// <summary>
            /// The letter takes part in hashing, equality and ordering, so two templates that
            /// differ only in their index letter are distinct shapes.
            /// </summary>
            internal readonly char _i;
            internal readonly global::Formulas.Formula _n;
            internal PolygonFa(global::GraphTypes.Point _pointi, char _i, global::Formulas.Formula _n) : base(3)
            {
                this._pointi = _pointi;
                this._i = _i;
                this._n = _n;
            }
            [CompilationMapping(SourceConstructFlags.Field, 3, 0)]
            public global::GraphTypes.Point pointi => _pointi;
            [CompilationMapping(SourceConstructFlags.Field, 3, 1)]
            public char i => _i;
            [CompilationMapping(SourceConstructFlags.Field, 3, 2)]
            public global::Formulas.Formula n => _n;
        }
        [Serializable]
        public class HalfPlane : Shape
        {
            internal readonly global::GraphTypes.Point _p1;
            internal readonly global::GraphTypes.Point _p2;
            internal HalfPlane(global::GraphTypes.Point _p1, global::GraphTypes.Point _p2) : base(4)
            {
                this._p1 = _p1;
                this._p2 = _p2;
            }
            [CompilationMapping(SourceConstructFlags.Field, 4, 0)]
            public global::GraphTypes.Point p1 => _p1;
            [CompilationMapping(SourceConstructFlags.Field, 4, 1)]
            public global::GraphTypes.Point p2 => _p2;
        }
        [Serializable]
        public class Point : Shape
        {
            /// <summary>
            /// Compared before _size, so shapes at different positions order by position, whatever
            /// their sizes.
            /// </summary>
            internal readonly global::GraphTypes.Point item1;
            internal readonly double _size;
            internal Point(global::GraphTypes.Point item1, double _size) : base(5)
            {
                this.item1 = item1;
                this._size = _size;
            }
            [CompilationMapping(SourceConstructFlags.Field, 5, 0)]
            public global::GraphTypes.Point Item1 => item1;
            [CompilationMapping(SourceConstructFlags.Field, 5, 1)]
            public double size => _size;
        }

        /// <summary>
        /// Seeds with the tag, then folds each field in declaration order with num = C + (fieldHash
        /// + (num &lt;&lt; 6) + (num &gt;&gt; 2)). For a Circle the first step adds 0 &lt;&lt; 6 =
        /// 0 and 0 &gt;&gt; 2 = 0, giving C plus the center's hash. A HalfPlane starts from 4 and
        /// adds 4 &lt;&lt; 6 = 256 and 4 &gt;&gt; 2 = 1.
        /// </summary>
        public int GetHashCode(IEqualityComparer comp)
        {
            int num = _tag;
            switch (_tag)
            {
                case 0:
                {
                    var c = (Circle)this;
                    num = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<global::GraphTypes.Point>(comp, c._center) + ((num << 6) + (num >> 2)));
                    num = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<global::Formulas.Formula>(comp, c._radius) + ((num << 6) + (num >> 2)));
                    return num;
                }
                case 1:
                {
                    var c = (Ellipse)this;
                    num = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<global::GraphTypes.Point>(comp, c._point) + ((num << 6) + (num >> 2)));
                    num = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<global::Formulas.Formula>(comp, c._a) + ((num << 6) + (num >> 2)));
                    num = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<global::Formulas.Formula>(comp, c._b) + ((num << 6) + (num >> 2)));
                    num = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<global::Formulas.Formula>(comp, c._rotation) + ((num << 6) + (num >> 2)));
                    return num;
                }
                case 2:
                {
                    var c = (Polygon)this;
                    num = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<FSharpList<global::GraphTypes.Point>>(comp, c._points) + ((num << 6) + (num >> 2)));
                    return num;
                }
                case 3:
                {
                    var c = (PolygonFa)this;
                    num = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<global::GraphTypes.Point>(comp, c._pointi) + ((num << 6) + (num >> 2)));
                    // The char and double fields go through the same generic hashing path as the
                    // object fields.
                    num = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<char>(comp, c._i) + ((num << 6) + (num >> 2)));
                    num = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<global::Formulas.Formula>(comp, c._n) + ((num << 6) + (num >> 2)));
                    return num;
                }
                case 4:
                {
                    var c = (HalfPlane)this;
                    num = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<global::GraphTypes.Point>(comp, c._p1) + ((num << 6) + (num >> 2)));
                    num = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<global::GraphTypes.Point>(comp, c._p2) + ((num << 6) + (num >> 2)));
                    return num;
                }
                case 5:
                {
                    var c = (Point)this;
                    num = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<global::GraphTypes.Point>(comp, c.item1) + ((num << 6) + (num >> 2)));
                    num = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<double>(comp, c._size) + ((num << 6) + (num >> 2)));
                    return num;
                }
                // Reached only by a tag outside 0 to 5, which the factories never produce; the
                // hash is then the tag alone.
                default:
                    return num;
            }
        }
        /// <summary>
        /// Uses F#'s generic equality comparer, so the point list and formulas are hashed
        /// structurally.
        /// </summary>
        public sealed override int GetHashCode() => GetHashCode(LanguagePrimitives.GenericEqualityComparer);

        public bool Equals(object obj, IEqualityComparer comp)
        {
            // A null, a non-Shape or a different case is unequal before any field is read. This
            // also guarantees that both casts in each branch below match.
            if (!(obj is Shape that) || that._tag != _tag) return false;
            switch (_tag)
            {
                case 0:
                {
                    var a = (Circle)this;
                    var b = (Circle)that;
                    return LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<global::GraphTypes.Point>(comp, a._center, b._center) && LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<global::Formulas.Formula>(comp, a._radius, b._radius);
                }
                case 1:
                {
                    var a = (Ellipse)this;
                    var b = (Ellipse)that;
                    return LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<global::GraphTypes.Point>(comp, a._point, b._point) && LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<global::Formulas.Formula>(comp, a._a, b._a) && LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<global::Formulas.Formula>(comp, a._b, b._b) && LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<global::Formulas.Formula>(comp, a._rotation, b._rotation);
                }
                case 2:
                {
                    var a = (Polygon)this;
                    var b = (Polygon)that;
                    // F# list equality compares element by element, so lists of different lengths
                    // are unequal.
                    return LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<FSharpList<global::GraphTypes.Point>>(comp, a._points, b._points);
                }
                case 3:
                {
                    var a = (PolygonFa)this;
                    var b = (PolygonFa)that;
                    return LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<global::GraphTypes.Point>(comp, a._pointi, b._pointi) && LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<char>(comp, a._i, b._i) && LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<global::Formulas.Formula>(comp, a._n, b._n);
                }
                case 4:
                {
                    var a = (HalfPlane)this;
                    var b = (HalfPlane)that;
                    return LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<global::GraphTypes.Point>(comp, a._p1, b._p1) && LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<global::GraphTypes.Point>(comp, a._p2, b._p2);
                }
                case 5:
                {
                    var a = (Point)this;
                    var b = (Point)that;
                    return LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<global::GraphTypes.Point>(comp, a.item1, b.item1) && LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<double>(comp, a._size, b._size);
                }
                // Reached only when both values carry the same tag outside 0 to 5; with no fields
                // to compare, they count as equal.
                default:
                    return true;
            }
        }
        /// <summary>
        /// Passes F#'s ER comparer, under which NaN equals NaN, so a Point whose size is NaN equals
        /// itself.
        /// </summary>
        public bool Equals(Shape obj) => Equals(obj, LanguagePrimitives.GenericEqualityERComparer);
        public sealed override bool Equals(object obj) => obj is Shape that && Equals(that);

        public int CompareTo(object obj, IComparer comp)
        {
            // The cast throws InvalidCastException for a non-Shape argument; a null argument
            // passes the cast and is handled next.
            var that = (Shape)obj;
            if (that == null) return 1;
            // Cases rank by tag in the order Circle, Ellipse, Polygon, PolygonFa, HalfPlane,
            // Point. For example, a Circle sorts before any Point, whatever the fields.
            if (_tag != that._tag) return _tag < that._tag ? -1 : 1;
            switch (_tag)
            {
                case 0:
                {
                    var a = (Circle)this;
                    var b = (Circle)that;
                    int r;
                    // Fields compare lexicographically in declaration order and the first nonzero
                    // result decides, so the radius matters only when the centres compare equal.
                    r = LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<global::GraphTypes.Point>(comp, a._center, b._center);
                    if (r != 0) return r;
                    return LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<global::Formulas.Formula>(comp, a._radius, b._radius);
                }
                case 1:
                {
                    var a = (Ellipse)this;
                    var b = (Ellipse)that;
                    int r;
                    r = LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<global::GraphTypes.Point>(comp, a._point, b._point);
                    if (r != 0) return r;
                    r = LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<global::Formulas.Formula>(comp, a._a, b._a);
                    if (r != 0) return r;
                    r = LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<global::Formulas.Formula>(comp, a._b, b._b);
                    if (r != 0) return r;
                    return LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<global::Formulas.Formula>(comp, a._rotation, b._rotation);
                }
                case 2:
                {
                    var a = (Polygon)this;
                    var b = (Polygon)that;
                    int r;
                    // F# lists compare element by element, and a list that is a strict prefix of
                    // another sorts first.
                    return LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<FSharpList<global::GraphTypes.Point>>(comp, a._points, b._points);
                }
                case 3:
                {
                    var a = (PolygonFa)this;
                    var b = (PolygonFa)that;
                    int r;
                    r = LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<global::GraphTypes.Point>(comp, a._pointi, b._pointi);
                    if (r != 0) return r;
                    // For equal templates, the index letter breaks the tie by character code
                    // before the count formula is looked at.
                    r = LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<char>(comp, a._i, b._i);
                    if (r != 0) return r;
                    return LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<global::Formulas.Formula>(comp, a._n, b._n);
                }
                case 4:
                {
                    var a = (HalfPlane)this;
                    var b = (HalfPlane)that;
                    int r;
                    r = LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<global::GraphTypes.Point>(comp, a._p1, b._p1);
                    if (r != 0) return r;
                    return LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<global::GraphTypes.Point>(comp, a._p2, b._p2);
                }
                case 5:
                {
                    var a = (Point)this;
                    var b = (Point)that;
                    int r;
                    r = LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<global::GraphTypes.Point>(comp, a.item1, b.item1);
                    if (r != 0) return r;
                    // The size decides only when the two positions compare equal.
                    return LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<double>(comp, a._size, b._size);
                }
                default:
                    // Reached only when both values carry the same tag outside 0 to 5, so they are
                    // ranked equal.
                    return 0;
            }
        }
        public int CompareTo(Shape obj) => CompareTo(obj, LanguagePrimitives.GenericComparer);
        public int CompareTo(object obj) => CompareTo(obj, LanguagePrimitives.GenericComparer);

        /// <summary>
        /// Each case prints its name and its fields, joined by commas in declaration order. The
        /// polygon's list is printed through the list's own ToString.
        /// </summary>
        public override string ToString()
        {
            switch (_tag)
            {
                case 0: { var c = (Circle)this; return "Circle (" + string.Join(", ", new object[] { c._center, c._radius }) + ")"; }
                case 1: { var c = (Ellipse)this; return "Ellipse (" + string.Join(", ", new object[] { c._point, c._a, c._b, c._rotation }) + ")"; }
                case 2: { var c = (Polygon)this; return "Polygon (" + string.Join(", ", new object[] { c._points }) + ")"; }
                case 3: { var c = (PolygonFa)this; return "PolygonFa (" + string.Join(", ", new object[] { c._pointi, c._i, c._n }) + ")"; }
                case 4: { var c = (HalfPlane)this; return "HalfPlane (" + string.Join(", ", new object[] { c._p1, c._p2 }) + ")"; }
                case 5: { var c = (Point)this; return "Point (" + string.Join(", ", new object[] { c.item1, c._size }) + ")"; }
                default: return base.ToString();
            }
        }

        /// <summary>
        /// Builds a new shape of the same case. Points go through Point.Replace and formulas
        /// through Formula.replace, and every field gets the same substitutions except the
        /// PolygonFa template.
        /// </summary>
        public Shape Replace(global::Mathematics.SymbolicAlgebra.Substitution.Substitutions subs)
        {
            switch (_tag)
            {
                case Tags.Circle:
                {
                    var c = (Circle)this;
                    return NewCircle(c._center.Replace(subs), global::Mathematics.SymbolicAlgebra.Substitution.Formula.replace(subs, c._radius));
                }
                case Tags.Ellipse:
                {
                    var e = (Ellipse)this;
                    return NewEllipse(e._point.Replace(subs), global::Mathematics.SymbolicAlgebra.Substitution.Formula.replace(subs, e._a), global::Mathematics.SymbolicAlgebra.Substitution.Formula.replace(subs, e._b), global::Mathematics.SymbolicAlgebra.Substitution.Formula.replace(subs, e._rotation));
                }
                case Tags.Polygon:
                    // Applies the substitution to each point and keeps the list order.
                    return NewPolygon(ListModule.Map(FSharpFunc<global::GraphTypes.Point, global::GraphTypes.Point>.FromConverter(p => p.Replace(subs)), ((Polygon)this)._points));
                case Tags.PolygonFa:
                {
                    // The index letter is bound by the polygon, so it is kept out of the point.
                    var pf = (PolygonFa)this;
                    // Keeps every formula entry whose letter differs from _i and passes all data
                    // entries through unchanged. For example, with _i = 'k' and formula entries
                    // for k and r, the template sees only r, so k stays free.
                    var inner = new global::Mathematics.SymbolicAlgebra.Substitution.Substitutions(subs.formulaEntries.Where(t => t.Item1 != pf._i).ToImmutableArray(),
                        FSharpOption<IReadOnlyCollection<Tuple<char, global::Formulas.UnivariateDataF>>>.Some(subs.dataEntries));
                    // _n is substituted with the unfiltered set, so an entry for the index letter
                    // does apply to the count formula. The letter itself is copied unchanged.
                    return NewPolygonFa(pf._pointi.Replace(inner), pf._i, global::Mathematics.SymbolicAlgebra.Substitution.Formula.replace(subs, pf._n));
                }
                case Tags.HalfPlane:
                {
                    var h = (HalfPlane)this;
                    return NewHalfPlane(h._p1.Replace(subs), h._p2.Replace(subs));
                }
                // The Point case ends up here. Its position is substituted and its size is copied
                // as is.
                default:
                {
                    var pt = (Point)this;
                    return NewPoint(pt.item1.Replace(subs), pt._size);
                }
            }
        }
    }
}
