/*
 * Models an item's outline as one of four shape cases: ellipse, polygon, half-plane or point. Each
 * case is a nested subclass that passes a fixed integer tag to the base class. Outside the
 * assembly, shapes are built only through the New* factory methods, because the constructors are
 * internal. The tag drives both the point test in Contains and the ordering and equality members.
 * Those members order by tag first and hand same-case pairs to FastGraphHelpers, so the comparison
 * and equality helpers only receive two shapes of the same case.
 */
namespace ViewModel.FastGraphs
{
    using System;
    using System.Collections;
    using System.Diagnostics;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    using Microsoft.FSharp.Collections;
    using Microsoft.FSharp.Core;
    using GraphRendering;

    /// <summary>
    /// Represents the outline of an item in ideal coordinates - the x axis and y axis have the
    /// identical scale. This is necessary to compute distances using vectors, transform shapes, etc.
    /// </summary>
    [Serializable]
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    [RequireQualifiedAccess]
    [DebuggerDisplay("{__DebugDisplay(),nq}")]
    [CompilationMapping(SourceConstructFlags.SumType)]
    public abstract class CalculatedShape : IEquatable<CalculatedShape>, IStructuralEquatable, IComparable<CalculatedShape>, IComparable, IStructuralComparable
    {
        /// <summary>
        /// Case number fixed by each subclass constructor: 0 Ellipse, 1 Polygon, 2 HalfPlane, 3
        /// Point; Contains casts `this` based on this value, so a mismatched tag would cause an
        /// invalid cast.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly int _tag;

        [DebuggerNonUserCode]
        internal CalculatedShape(int _tag)
        {
            this._tag = _tag;
        }

        /// <summary>
        /// Builds an ellipse centred at _point with semi-axes _a along its own x axis and _b along
        /// its own y axis, turned by _θ radians.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.UnionCase, 0)]
        public static CalculatedShape NewEllipse(GraphTypes.Vector2D _point, double _a, double _b, double _θ)
        {
            return new CalculatedShape.Ellipse(_point, _a, _b, _θ);
        }

        /// <summary>
        /// The array is stored as given, so later changes to it by the caller change the shape.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.UnionCase, 1)]
        public static CalculatedShape NewPolygon(GraphTypes.Vector2D[] _points)
        {
            return new CalculatedShape.Polygon(_points);
        }

        /// <summary>
        /// The line through _p1 and _p2 bounds the half-plane; their order decides which side
        /// counts as inside.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.UnionCase, 2)]
        public static CalculatedShape NewHalfPlane(GraphTypes.Vector2D _p1, GraphTypes.Vector2D _p2)
        {
            return new CalculatedShape.HalfPlane(_p1, _p2);
        }

        [CompilationMapping(SourceConstructFlags.UnionCase, 3)]
        public static CalculatedShape NewPoint(GraphTypes.Vector2D _p, double _size)
        {
            return new CalculatedShape.Point(_p, _size);
        }

        [DebuggerNonUserCode]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public int Tag
        {
            [DebuggerNonUserCode]
            get
            {
                return this._tag;
            }
        }

        public override string ToString() => FSUtils.ToStr.anyToString(this);

        /// <summary>
        /// Shapes of different cases order by tag difference, so every Ellipse sorts before every
        /// Polygon, HalfPlane or Point; same-case pairs are compared by FastGraphHelpers, and a
        /// null sorts before any shape.
        /// </summary>
        public int CompareTo(CalculatedShape obj)
        {
            if (this != null)
            {
                if (obj != null)
                {
                    var thisTag = this._tag;
                    var objTag = obj._tag;
                    return thisTag == objTag ? FastGraphHelpers.CompareCalculatedShapes(this, obj, null) : thisTag - objTag;
                }

                return 1;
            }

            if (obj != null)
            {
                return -1;
            }

            return 0;
        }

        /// <summary>
        /// An argument that is not a CalculatedShape throws InvalidCastException from the cast.
        /// </summary>
        public int CompareTo(object obj) => this.CompareTo((CalculatedShape)obj);

        /// <summary>
        /// Same ordering as the typed overload, but same-case pairs are compared using the supplied
        /// comparer.
        /// </summary>
        public int CompareTo(object obj, IComparer comp)
        {
            var objTemp = (CalculatedShape)obj;
            if (this != null)
            {
                if (obj != null)
                {
                    var thisTag = this._tag;
                    var objTemp1 = objTemp._tag;
                    return thisTag == objTemp1 ? FastGraphHelpers.CompareCalculatedShapesWith(comp, this, objTemp, null) : thisTag - objTemp1;
                }

                return 1;
            }

            if (obj != null)
            {
                return -1;
            }

            return 0;
        }

        public int GetHashCode(IEqualityComparer comp)
        {
            if (this is object)
            {
                return FastGraphHelpers.HashCalculatedShape(comp, this, null);
            }

            return 0;
        }

        /// <summary>
        /// Hashes with the generic equality comparer through the same helper as the comparer
        /// overload.
        /// </summary>
        public sealed override int GetHashCode() => this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);

        /// <summary>
        /// A non-shape or a different case is unequal; same-case pairs are compared field by field
        /// using the given comparer.
        /// </summary>
        public bool Equals(object obj, IEqualityComparer comp)
        {
            if (this != null)
            {
                var objTemp = obj as CalculatedShape;
                if (objTemp != null)
                {
                    var thisTag = this._tag;
                    var objTempTag = objTemp._tag;
                    if (thisTag == objTempTag)
                    {
                        return FastGraphHelpers.EqualCalculatedShapes(this, objTemp, comp, null);
                    }

                    return false;
                }

                return false;
            }

            return obj == null;
        }

        /// <summary>
        /// Checks if the shape contains the given point - note that these calculations are ONLY VALID IN IDEAL SPACE.
        /// </summary>
        public bool Contains(GraphTypes.Vector2D p)
        {
            // Unknown tags fall through to the ellipse branch together with tag 0.
            switch (this.Tag)
            {
                case 0:
                default:
                    var ellipse = (CalculatedShape.Ellipse)this;
                    {
                        var θ = ellipse._θ;
                        var point = ellipse._point;
                        var b = ellipse._b;
                        var a = ellipse._a;
                        // Maps p into the ellipse's unit frame: shift to the centre, undo the
                        // rotation, then divide by the semi-axes. For example, with centre (0,0),
                        // a=2, b=1 and θ=0, p=(1,0.5) becomes (0.5,0.5), whose length of about
                        // 0.707 is within 1, so p is inside.
                        var c = p - point;
                        var d = c.Rotate(-θ);
                        var e = new GraphTypes.Vector2D(d.X / a, d.Y / b);
                        return e.Length <= 1;
                    }

                case 1:
                    var polygon = (CalculatedShape.Polygon)this;
                    {
                        var pts = polygon._points;
                        // Offsets every vertex by p, so the winding is measured around p as the
                        // origin.
                        var arrayTemp = pts ?? throw new ArgumentNullException("array");
                        var array = new GraphTypes.Vector2D[arrayTemp.Length];
                        for (var i = 0; i < array.Length; i++)
                        {
                            ref var arrayRef = ref array[i];
                            var point = arrayTemp[i];
                            arrayRef = point - p;
                        }

                        var v = array;
                        // A polygon with no vertices contains nothing.
                        if (ArrayModule.IsEmpty(v))
                        {
                            return false;
                        }

                        // Sums the turn, in whole revolutions, from the first vertex's angle
                        // through each later vertex. Subtracting Math.Round(s) keeps each step
                        // within half a turn, so angle wrap-around cancels. For the square
                        // (1,1),(-1,1),(-1,-1),(1,-1) around the origin, each step is 0.25, the
                        // total is 0.75, and it rounds to 1.
                        var β = v[0].Angle;
                        double s = 0, sAccum = 0;
                        for (var i = 1; i < v.Length; i++)
                        {
                            // s is the turn from the first vertex minus the turn already counted,
                            // so only the new step remains.
                            s = (v[i].Angle - β) / (2 * Math.PI) - sAccum;
                            var sPrime = s - Math.Round(s);
                            sAccum += sPrime;
                        }

                        // Math.Round rounds an exact half to the even value, so a total of 0.5
                        // gives 0.
                        return (int)Math.Round(sAccum) != 0;
                    }

                case 2:
                    var halfPlane = (CalculatedShape.HalfPlane)this;
                    {
                        var p2 = halfPlane._p2;
                        var p1 = halfPlane._p1;
                        // Points where this cross3 value is zero, which lie on the line through p1
                        // and p2, count as inside.
                        return GraphTypes.Vector2D.cross3(p - p1, p2 - p1) <= 0;
                    }

                case 3:
                    var pointShape = (CalculatedShape.Point)this;
                    {
                        var location = pointShape._p;
                        // Exact coordinate comparison; _size plays no part in this test.
                        return location.X == p.X && location.Y == p.Y;
                    }
            }
        }

        /// <summary>
        /// Same-case shapes use a structural helper that takes no comparer, unlike the comparer
        /// overload.
        /// </summary>
        public bool Equals(CalculatedShape obj)
        {
            if (this != null)
            {
                if (obj != null)
                {
                    var thisTag = this._tag;
                    var objTag = obj._tag;
                    return thisTag == objTag ? FastGraphHelpers.StructurallyEqualCalculatedShapes(this, obj, null) : false;
                }

                return false;
            }

            return obj == null;
        }

        /// <summary>
        /// A null or non-shape argument gives false without calling the typed overload.
        /// </summary>
        public sealed override bool Equals(object obj)
        {
            var objTemp = obj as CalculatedShape;
            return objTemp != null && this.Equals(objTemp);
        }

        [Serializable]
        [SpecialName]
        [DebuggerDisplay("{__DebugDisplay(),nq}")]
        public class Ellipse : CalculatedShape
        {
            /// <summary>
            /// Centre of the ellipse in ideal coordinates.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly GraphTypes.Vector2D _point;

            /// <summary>
            /// Semi-axis along the ellipse's own x axis; Contains divides by it, so zero would give
            /// infinite or NaN coordinates.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly double _a;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly double _b;

            /// <summary>
            /// Rotation in radians; Contains rotates by its negative to undo it.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly double _θ;

            [DebuggerNonUserCode]
            internal Ellipse(GraphTypes.Vector2D _point, double _a, double _b, double _θ)
                : base(0)
            {
                this._point = _point;
                this._a = _a;
                this._b = _b;
                this._θ = _θ;
            }
        }

        [Serializable]
        [SpecialName]
        [DebuggerDisplay("{__DebugDisplay(),nq}")]
        public class Polygon : CalculatedShape
        {
            /// <summary>
            /// Vertices in order; Contains treats the winding around a point as containment.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly GraphTypes.Vector2D[] _points;

            [DebuggerNonUserCode]
            internal Polygon(GraphTypes.Vector2D[] _points)
                : base(1)
            {
                this._points = _points;
            }
        }

        [Serializable]
        [SpecialName]
        [DebuggerDisplay("{__DebugDisplay(),nq}")]
        public class HalfPlane : CalculatedShape
        {
            /// <summary>
            /// Together with _p2 this defines the boundary line; swapping the two points flips the
            /// inside side.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly GraphTypes.Vector2D _p1;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly GraphTypes.Vector2D _p2;

            [DebuggerNonUserCode]
            internal HalfPlane(GraphTypes.Vector2D _p1, GraphTypes.Vector2D _p2)
                : base(2)
            {
                this._p1 = _p1;
                this._p2 = _p2;
            }
        }

        [Serializable]
        [SpecialName]
        [DebuggerDisplay("{__DebugDisplay(),nq}")]
        public class Point : CalculatedShape
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly GraphTypes.Vector2D _p;

            /// <summary>
            /// Stored with the point but not read by Contains.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly double _size;

            [DebuggerNonUserCode]
            internal Point(GraphTypes.Vector2D _p, double _size)
                : base(3)
            {
                this._p = _p;
                this._size = _size;
            }
        }
    }
}
