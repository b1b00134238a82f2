/*
 * Converts graph shapes built from formulas into shapes that can be re-evaluated quickly, and
 * computes their numeric form. FromShape turns each GraphTypes.Shape case into a FastShape case,
 * wrapping every formula in a MachineCalc and every point in a MachinePoint. SetVar pushes one
 * variable update into all of a shape's calculators, and Calculate then reads their current values
 * to build a CalculatedShape. Params reports which variable characters a shape depends on.
 * SubsWithLocal layers one local variable over a global substitution set, and UpdatingCondition
 * evaluates a statement against a given substitution set.
 */
namespace ViewModel.FastGraphs {
    using Microsoft.FSharp.Collections;
    using Microsoft.FSharp.Core;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Collections.Immutable;
    using System.Diagnostics;
    using System.Linq;
    using System.Runtime.CompilerServices;
    using FSUtils;
    using Formulas;
    
    /// <summary>
    /// A closed set of five shape cases told apart by the integer _tag: 0 Ellipse, 1 Polygon, 2
    /// PolygonFa, 3 HalfPlane, 4 Point. Every switch below casts this to the case class for its
    /// tag, so the tag passed to the base constructor must match the subclass.
    /// </summary>
    [Serializable]
    [RequireQualifiedAccess]
    [DebuggerDisplay("{__DebugDisplay(),nq}")]
    [CompilationMapping(SourceConstructFlags.SumType)]
    public abstract class FastShape : IEquatable<FastShape>, IStructuralEquatable {
        /// <summary>
        /// Ellipse case, tag 0; circles from FromShape also land here.
        /// </summary>
        [SpecialName]
        [DebuggerDisplay("{__DebugDisplay(),nq}")]
        [Serializable]
        public class Ellipse : FastShape {
            /// <summary>
            /// Centre; Calculate evaluates its XCalc and YCalc into the centre vector.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly MachinePoint _point;
            
            /// <summary>
            /// Semi-axis a. For a circle both semi-axes hold separate calculators built from the
            /// same radius formula.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly MachineCalc.MachineCalc SemiAxisA;
            
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly MachineCalc.MachineCalc SemiAxisB;
            
            /// <summary>
            /// Rotation angle, passed as θ to CalculatedShape.NewEllipse; a circle gets a
            /// calculator over the zero literal.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly MachineCalc.MachineCalc _θ;
            
            /// <summary>
            /// Tag 0 ties this object to the Ellipse branches of Params, SetVar and Calculate.
            /// </summary>
            [DebuggerNonUserCode]
            internal Ellipse(MachinePoint _point, MachineCalc.MachineCalc _a, MachineCalc.MachineCalc _b, MachineCalc.MachineCalc _θ) : 
                    base(0) {
                this._point = _point;
                this.SemiAxisA = _a;
                this.SemiAxisB = _b;
                this._θ = _θ;
            }
        }
        /// <summary>
        /// Polygon case, tag 1, with an explicit vertex list.
        /// </summary>
        [SpecialName]
        [DebuggerDisplay("{__DebugDisplay(),nq}")]
        [Serializable]
        public class Polygon : FastShape {
            /// <summary>
            /// Stored as the array passed in, so changes to its elements are seen by the shape.
            /// SetVar and Calculate walk it in index order.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly MachinePoint[] _points;
            
            [DebuggerNonUserCode]
            internal Polygon(MachinePoint[] _points) : 
                    base(1) {
                this._points = _points;
            }
        }
        /// <summary>
        /// PolygonFa case, tag 2: a polygon whose vertices are generated from one point pattern and
        /// a vertex count.
        /// </summary>
        [SpecialName]
        [DebuggerDisplay("{__DebugDisplay(),nq}")]
        [Serializable]
        public class PolygonFa : FastShape {
            /// <summary>
            /// Built by FromShape with the index character as Some(i); Calculate evaluates it once
            /// per index through CalculateWith.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly MachinePoint _pointi;
            
            /// <summary>
            /// Vertex count as a formula. Calculate rounds its value to an int and rejects
            /// negatives.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly MachineCalc.MachineCalc Count;
            
            [DebuggerNonUserCode]
            internal PolygonFa(MachinePoint _pointi, MachineCalc.MachineCalc _n) : 
                    base(2) {
                this._pointi = _pointi;
                this.Count = _n;
            }
        }
        /// <summary>
        /// HalfPlane case, tag 3, defined by two points.
        /// </summary>
        [SpecialName]
        [DebuggerDisplay("{__DebugDisplay(),nq}")]
        [Serializable]
        public class HalfPlane : FastShape {
            /// <summary>
            /// Start and End are evaluated into the two vectors passed to
            /// CalculatedShape.NewHalfPlane, in that order.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly MachinePoint Start;
            
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly MachinePoint End;
            
            [DebuggerNonUserCode]
            internal HalfPlane(MachinePoint _p1, MachinePoint _p2) : 
                    base(3) {
                this.Start = _p1;
                this.End = _p2;
            }
        }
        /// <summary>
        /// Point case, tag 4: a location with a display size.
        /// </summary>
        [SpecialName]
        [DebuggerDisplay("{__DebugDisplay(),nq}")]
        [Serializable]
        public class Point : FastShape {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly MachinePoint Location;
            
            /// <summary>
            /// A plain double, not a calculator, so SetVar never changes it and Params never lists
            /// it; Calculate passes it through as is.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly double _size;
            
            [DebuggerNonUserCode]
            internal Point(MachinePoint _p, double _size) : 
                    base(4) {
                this.Location = _p;
                this._size = _size;
            }
        }
        
        /// <summary>
        /// Set once by the case constructor and read by Tag, the switches and the equality checks.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly int _tag;
        
        [DebuggerNonUserCode]
        internal FastShape(int _tag) {
            this._tag = _tag;
        }
        
        /// <summary>
        /// Factory methods, one per case, each wrapping its arguments in the matching subclass.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.UnionCase, 0)]
        public static FastShape NewEllipse(MachinePoint _point, MachineCalc.MachineCalc _a, MachineCalc.MachineCalc _b, MachineCalc.MachineCalc _θ) {
            return new Ellipse( _point,  _a,  _b,  _θ);
        }
        
        [CompilationMapping(SourceConstructFlags.UnionCase, 1)]
        public static FastShape NewPolygon(MachinePoint[] _points) {
            return new Polygon( _points);
        }
        
        [CompilationMapping(SourceConstructFlags.UnionCase, 2)]
        public static FastShape NewPolygonFa(MachinePoint _pointi, MachineCalc.MachineCalc _n) {
            return new PolygonFa( _pointi,  _n);
        }
        
        [CompilationMapping(SourceConstructFlags.UnionCase, 3)]
        public static FastShape NewHalfPlane(MachinePoint _p1, MachinePoint _p2) {
            return new HalfPlane( _p1,  _p2);
        }
        
        [CompilationMapping(SourceConstructFlags.UnionCase, 4)]
        public static FastShape NewPoint(MachinePoint _p, double _size) {
            return new Point( _p,  _size);
        }
        
        /// <summary>
        /// Exposes _tag so callers can branch on the case without type tests.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [DebuggerNonUserCode]
        public int Tag {
            [DebuggerNonUserCode]
            get {
                return this._tag;
            }
        }
        
        /// <summary>
        /// FSUtils.ToStr.anyToString prints the case name with all its fields, non-public ones included.
        /// </summary>
        public override string ToString() {
            return FSUtils.ToStr.anyToString(this);
        }
        
        /// <summary>
        /// Hashing is delegated to FastGraphHelpers.HashFastShape with the given comparer; the null
        /// branch returns 0.
        /// </summary>
        public int GetHashCode(IEqualityComparer comp) {
            {
                FastShape origThis = this;
                if (origThis != null) {
                    return GraphRendering.FastGraphHelpers.HashFastShape(comp, origThis, null);
                }
                else {
                    return 0;
                }
            }
        }
        
        /// <summary>
        /// Uses the generic equality comparer, so the parameterless hash follows the same rules as
        /// comparer-based equality.
        /// </summary>
        public sealed override int GetHashCode() {
            return this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);
        }
        
        /// <summary>
        /// Two shapes compare equal only if they share a tag and EqualFastShapes accepts them under
        /// comp. A non-FastShape obj gives false, and the null-this branch is true only for a null
        /// obj.
        /// </summary>
        public bool Equals(object obj, IEqualityComparer comp) {
            {
                FastShape origThis = this;
                if (origThis != null) {
                    FastShape metaThis = (obj as FastShape);
                    if (metaThis != null) {
                        if (origThis._tag == metaThis._tag) {
                            return GraphRendering.FastGraphHelpers.EqualFastShapes(origThis, metaThis, comp, null);
                        }
                        else {
                            return false;
                        }
                    }
                    else {
                        return false;
                    }
                }
                else {
                    return (obj == null);
                }
            }
        }
        
        /// <summary>
        /// Set of variable characters the shape's calculators depend on, built as the union of each
        /// part's Variables set.
        /// </summary>
        public FSharpSet<char> Params {
            get {
                switch (this.Tag) {
                    case 1:
                        {
                            FastShape.Polygon polygon = ((FastShape.Polygon)this);
                            MachinePoint[] _points = polygon._points;
                            // Per-point variable sets are collected into a list and merged;
                            // UnionMany over an empty list yields the empty set.
                            FSharpList<FSharpSet<char>> variableSets = SeqModule.ToList<FSharpSet<char>>(new GraphRendering.FastGraphHelpers.MachinePointVariablesSeq(_points, null, 0, null));
                            FSharpSet<char> tmp = SetModule.UnionMany<char>(variableSets);
                            return tmp;
                        }
                    
                    case 2:
                        {
                            FastShape.PolygonFa polygonFa = ((FastShape.PolygonFa)this);
                            MachineCalc.MachineCalc _n = polygonFa.Count;
                            MachinePoint _pointi = polygonFa._pointi;
                            // Union of the pattern point's variables and the count formula's
                            // variables.
                            FSharpSet<char> tmp = SetModule.Union<char>(_pointi.Variables, _n.Variables);
                            return tmp;
                        }
                    
                    case 3:
                        {
                            FastShape.HalfPlane halfPlane = ((FastShape.HalfPlane)this);
                            MachinePoint _p2 = halfPlane.End;
                            MachinePoint _p1 = halfPlane.Start;
                            FSharpSet<char> tmp = SetModule.Union<char>(_p1.Variables, _p2.Variables);
                            return tmp;
                        }
                    
                    // Only the location counts, because the size is a fixed number.
                    case 4:
                        {
                            FastShape.Point point = ((FastShape.Point)this);
                            MachinePoint _p = point.Location;
                            FSharpSet<char> tmp = _p.Variables;
                            return tmp;
                        }
                    
                    // Tag 0 and any unknown tag take the Ellipse path; the cast throws
                    // InvalidCastException if the object is not actually an Ellipse.
                    case 0:
                    default:
                        {
                            FastShape.Ellipse ellipse = ((FastShape.Ellipse)this);
                            MachineCalc.MachineCalc _θ = ellipse._θ;
                            MachinePoint _point = ellipse._point;
                            MachineCalc.MachineCalc _b = ellipse.SemiAxisB;
                            MachineCalc.MachineCalc _a = ellipse.SemiAxisA;
                            // Centre, a, b and θ variables are unioned step by step; set union
                            // makes the grouping irrelevant to the result.
                            FSharpSet<char> tmp1 = SetModule.Union<char>(SetModule.Union<char>(_point.Variables, _a.Variables), _b.Variables);
                            FSharpSet<char> thetaVariables = _θ.Variables;
                            FSharpSet<char> Union2 = SetModule.Union<char>(tmp1, thetaVariables);
                            return Union2;
                        }
                }
            }
        }
        
        /// <summary>
        /// Forwards one MCUpdate to every calculator in the shape, so a later Calculate reflects
        /// the new variable value. The shape object itself is not replaced.
        /// </summary>
        public void SetVar(MachineCalc.MCUpdate mcu) {
            switch (this.Tag) {
                case 1:
                    {
                        FastShape.Polygon polygon = ((FastShape.Polygon)this);
                        MachinePoint[] _points = polygon._points;
                        // Each vertex gets the update on both coordinates; an empty array does
                        // nothing.
                        for (int index = 0; index <= (_points.Length - 1); index++) {
                            MachinePoint point = _points[index];
                            point.XCalc.SetVar(mcu);
                            point.YCalc.SetVar(mcu);
                        }

                        break;
                    }
                
                case 2:
                    {
                        FastShape.PolygonFa polygonFa = ((FastShape.PolygonFa)this);
                        MachineCalc.MachineCalc _n = polygonFa.Count;
                        MachinePoint _pointi = polygonFa._pointi;
                        _pointi.XCalc.SetVar(mcu);
                        _pointi.YCalc.SetVar(mcu);
                        // The count calculator is updated too, so the number of generated vertices
                        // can change with the variable.
                        _n.SetVar(mcu);
                        break;
                    }
                
                case 3:
                    {
                        FastShape.HalfPlane halfPlane = ((FastShape.HalfPlane)this);
                        MachinePoint _p2 = halfPlane.End;
                        MachinePoint _p1 = halfPlane.Start;
                        _p1.XCalc.SetVar(mcu);
                        _p1.YCalc.SetVar(mcu);
                        _p2.XCalc.SetVar(mcu);
                        _p2.YCalc.SetVar(mcu);
                        break;
                    }
                
                // Only the location coordinates are updated, not _size.
                case 4:
                    {
                        FastShape.Point point = ((FastShape.Point)this);
                        MachinePoint _p = point.Location;
                        _p.XCalc.SetVar(mcu);
                        _p.YCalc.SetVar(mcu);
                        break;
                    }
                
                // The Ellipse branch updates the centre coordinates, both semi-axes and the
                // rotation, the same calculators that Calculate reads.
                case 0:
                default:
                    {
                        FastShape.Ellipse ellipse = ((FastShape.Ellipse)this);
                        MachineCalc.MachineCalc _θ = ellipse._θ;
                        MachinePoint _point = ellipse._point;
                        MachineCalc.MachineCalc _b = ellipse.SemiAxisB;
                        MachineCalc.MachineCalc _a = ellipse.SemiAxisA;
                        _point.XCalc.SetVar(mcu);
                        _point.YCalc.SetVar(mcu);
                        _a.SetVar(mcu);
                        _b.SetVar(mcu);
                        _θ.SetVar(mcu);
                        break;
                    }
            }

        }
        
        /// <summary>
        /// Maps GraphTypes.Shape tags to FastShape cases: 0 Circle and 1 Ellipse to Ellipse, 2
        /// Polygon, 3 PolygonFa, 4 HalfPlane, 5 Point. The numbering differs from FastShape's own
        /// tags because Circle has no case of its own here.
        /// </summary>
        public static FastShape FromShape(GraphTypes.Shape s) {
            switch (s.Tag) {
                case 0:
                    {
                        GraphTypes.Shape.Circle circle = ((GraphTypes.Shape.Circle)s);
                        Formulas.Formula radius = circle.radius;
                        GraphTypes.Point center = circle.center;
                        // A circle with radius formula r becomes an ellipse with a = r, b = r and
                        // rotation 0, e.g. radius 2 gives axes 2 and 2, unrotated.
                        FastShape tmp = FastShape.NewEllipse(new MachinePoint(center, null), new MachineCalc.MachineCalc(radius, null, null), new MachineCalc.MachineCalc(radius, null, null), new MachineCalc.MachineCalc(NumericLiteralZ.FromZero(), null, null));
                        return tmp;
                    }
                
                case 2:
                    {
                        GraphTypes.Shape.Polygon polygon = ((GraphTypes.Shape.Polygon)s);
                        FSharpList<GraphTypes.Point> points = polygon.points;
                        // Points are turned into MachinePoints through MachinePointSeq and
                        // materialised into the array the Polygon case keeps.
                        FastShape tmp = FastShape.NewPolygon(SeqModule.ToArray<MachinePoint>(new GraphRendering.FastGraphHelpers.MachinePointSeq(points, null, 0, null)));
                        return tmp;
                    }
                
                case 3:
                    {
                        GraphTypes.Shape.PolygonFa polygonFa = ((GraphTypes.Shape.PolygonFa)s);
                        GraphTypes.Point pointi = polygonFa.pointi;
                        Formulas.Formula n = polygonFa.n;
                        char i = polygonFa.i;
                        // The index character i goes to the MachinePoint as Some(i), while the
                        // count formula gets no such option.
                        FastShape tmp = FastShape.NewPolygonFa(new MachinePoint(pointi, FSharpOption<char>.Some(i)), new MachineCalc.MachineCalc(n, null, null));
                        return tmp;
                    }
                
                case 4:
                    {
                        GraphTypes.Shape.HalfPlane halfPlane = ((GraphTypes.Shape.HalfPlane)s);
                        GraphTypes.Point p2 = halfPlane.p2;
                        GraphTypes.Point p1 = halfPlane.p1;
                        FastShape tmp = FastShape.NewHalfPlane(new MachinePoint(p1, null), new MachinePoint(p2, null));
                        return tmp;
                    }
                
                // The location comes from the case's first unnamed field, Item1; the size is kept
                // as a number.
                case 5:
                    {
                        GraphTypes.Shape.Point point = ((GraphTypes.Shape.Point)s);
                        double size = point.size;
                        GraphTypes.Point location = point.Item1;
                        FastShape tmp = FastShape.NewPoint(new MachinePoint(location, null), size);
                        return tmp;
                    }
                
                // Tag 1 and any unknown tag are treated as Ellipse, mapping a, b and rotation
                // one-to-one onto the calculators.
                case 1:
                default:
                    {
                        GraphTypes.Shape.Ellipse ellipse = ((GraphTypes.Shape.Ellipse)s);
                        Formulas.Formula rotation = ellipse.rotation;
                        GraphTypes.Point point = ellipse.point;
                        Formulas.Formula b = ellipse.b;
                        Formulas.Formula a = ellipse.a;
                        FastShape tmp = FastShape.NewEllipse(new MachinePoint(point, null), new MachineCalc.MachineCalc(a, null, null), new MachineCalc.MachineCalc(b, null, null), new MachineCalc.MachineCalc(rotation, null, null));
                        return tmp;
                    }
            }

        }
        
        /// <summary>
        /// Evaluates the calculators with their current variable values and builds the numeric
        /// shape. PolygonFa is emitted as an ordinary polygon, so callers see only four result
        /// kinds.
        /// </summary>
        public CalculatedShape Calculate() {
            switch (this.Tag) {
                case 1:
                    {
                        FastShape.Polygon polygon = ((FastShape.Polygon)this);
                        MachinePoint[] points = polygon._points;
                        // A null vertex array raises ArgumentNullException naming "array" before
                        // any evaluation.
                        if (points == null) {
                            throw new ArgumentNullException("array");
                        }

                        // The output array has one vector per vertex, filled in the same order as
                        // _points.
                        GraphTypes.Vector2D[] array = new GraphTypes.Vector2D[points.Length];
                        for (int index = 0; index <= (array.Length - 1); index++) {
                            array[index] = GraphRendering.FastGraphHelpers.ToV2D(points[index]);
                        }

                        GraphTypes.Vector2D[] calculatedPoints = array;
                        return CalculatedShape.NewPolygon(calculatedPoints);
                    }
                
                case 2:
                    {
                        FastShape.PolygonFa polygonFa = ((FastShape.PolygonFa)this);
                        MachineCalc.MachineCalc _n = polygonFa.Count;
                        MachinePoint _pointi = polygonFa._pointi;
                        double countValue = _n.Calculate();
                        // Math.Round uses round-half-to-even by default: 4.6 gives 5 vertices, 2.5
                        // gives 2 and 3.5 gives 4.
                        int n = (int)Math.Round(countValue);
                        // A negative count such as -1 is rejected before allocation; a count of 0
                        // passes and yields a polygon with no vertices.
                        if (n < 0) {
                            string message = LanguagePrimitives.ErrorStrings.InputMustBeNonNegativeString;
                            object[] objs = new object[3]{message, "count", n};
                            // The message puts the library's non-negative text on one line and
                            // "count = -1" on the next.
                            string msg1 = string.Format("{0}\n{1} = {2}", objs);
                            throw new ArgumentException(msg1, "count");
                        }

                        GraphTypes.Vector2D[] array = new GraphTypes.Vector2D[n];
                        for (int index = 0; index <= (array.Length - 1); index++) {
                            // Vertex k is the pattern point evaluated with the index variable set
                            // to k, for k from 0 to n-1.
                            array[index] = _pointi.CalculateWith(index);
                        }

                        GraphTypes.Vector2D[] points = array;
                        return CalculatedShape.NewPolygon(points);
                    }
                
                case 3:
                    {
                        FastShape.HalfPlane halfPlane = ((FastShape.HalfPlane)this);
                        MachinePoint _p2 = halfPlane.End;
                        MachinePoint _p1 = halfPlane.Start;
                        // Each point's X is evaluated before its Y, and Start before End.
                        GraphTypes.Vector2D p1 = new GraphTypes.Vector2D(_p1.XCalc.Calculate(), _p1.YCalc.Calculate());
                        GraphTypes.Vector2D p2 = new GraphTypes.Vector2D(_p2.XCalc.Calculate(), _p2.YCalc.Calculate());
                        CalculatedShape tmp = CalculatedShape.NewHalfPlane(p1, p2);
                        return tmp;
                    }
                
                case 4:
                    {
                        FastShape.Point point = ((FastShape.Point)this);
                        double _size = point._size;
                        MachinePoint _p = point.Location;
                        GraphTypes.Vector2D location = new GraphTypes.Vector2D(_p.XCalc.Calculate(), _p.YCalc.Calculate());
                        CalculatedShape tmp = CalculatedShape.NewPoint(location, _size);
                        return tmp;
                    }
                
                // Tag 0 and any unknown tag evaluate as Ellipse: centre from the point
                // calculators, then a, b and θ, each read once.
                case 0:
                default:
                    {
                        FastShape.Ellipse ellipse = ((FastShape.Ellipse)this);
                        MachineCalc.MachineCalc _θ = ellipse._θ;
                        MachinePoint _point = ellipse._point;
                        MachineCalc.MachineCalc _b = ellipse.SemiAxisB;
                        MachineCalc.MachineCalc _a = ellipse.SemiAxisA;
                        GraphTypes.Vector2D center = new GraphTypes.Vector2D(_point.XCalc.Calculate(), _point.YCalc.Calculate());
                        double a = _a.Calculate();
                        double b = _b.Calculate();
                        double θ = _θ.Calculate();
                        CalculatedShape tmp = CalculatedShape.NewEllipse(center, a, b, θ);
                        return tmp;
                    }
            }

        }
        
        /// <summary>
        /// Typed equality: a tag mismatch or a null argument returns false before
        /// StructurallyEqualFastShapes is called.
        /// </summary>
        public bool Equals(FastShape obj) {
            {
                FastShape origThis = this;
                if (origThis != null) {
                    if (obj != null) {
                        if (origThis._tag == obj._tag) {
                            return GraphRendering.FastGraphHelpers.StructurallyEqualFastShapes(origThis, obj, null);
                        }
                        else {
                            return false;
                        }
                    }
                    else {
                        return false;
                    }
                }
                else {
                    return (obj == null);
                }
            }
        }
        
        /// <summary>
        /// Non-FastShape arguments, null included, return false; anything else goes through the
        /// typed Equals.
        /// </summary>
        public sealed override bool Equals(object obj) {

            FastShape _tmpup = (obj as FastShape);
            if (_tmpup != null) {
                return this.Equals(_tmpup);
            }
            else {
                return false;
            }
        }
    }
    
    [CompilationMapping(SourceConstructFlags.ObjectType)]
    [Serializable]
    public partial class SubsWithLocal : MutableVarHolder.IGetSubs {
        /// <summary>
        /// The one variable whose global binding is overridden.
        /// </summary>
        internal char localVar;
        
        /// <summary>
        /// Source of every other substitution and of the data collection; it is read again on each
        /// Subs access.
        /// </summary>
        internal MutableVarHolder.IGetSubs globals;
        
        /// <summary>
        /// Number bound to localVar. It is a mutable field, so each Subs read uses whatever value
        /// it holds at that moment.
        /// </summary>
        internal double value;
        
        /// <summary>
        /// Builds a fresh Substitutions on every read, so changes to value or to the globals show
        /// up without rebuilding this object.
        /// </summary>
        Mathematics.SymbolicAlgebra.Substitution.Substitutions MutableVarHolder.IGetSubs.Subs {
            get {
                Mathematics.SymbolicAlgebra.Substitution.Substitutions globalsS = this.globals.Subs;
                // Drops any global pair for localVar, then appends the local one. With globals
                // x→1, y→2, localVar 'x' and value 3, the result is y→2, x→3.
                ImmutableArray<Tuple<char, Formulas.Formula>> immSubs = (from pair in globalsS.Formulas
                        where pair.Item1 != this.localVar
                        select pair).ToImmutableArray()
                        .Add(new Tuple<char, Formulas.Formula>(this.localVar, Formulas.Formula.Fl(this.value)));
                // The global data collection is passed through unchanged; only the formula pairs
                // are altered.
                return new Mathematics.SymbolicAlgebra.Substitution.Substitutions(immSubs, FSharpOption<IReadOnlyCollection<Tuple<char, Formulas.UnivariateDataF>>>.Some(globalsS.Data));
            }
        }
    }
    
    [CompilationMapping(SourceConstructFlags.ObjectType)]
    [Serializable]
    public partial class UpdatingCondition {
        /// <summary>
        /// The condition itself; evaluateWith substitutes into it but does not change the field.
        /// </summary>
        internal Formulas.Statement s;
        
        internal MutableVarHolder.IGetSubs igs;
        
        /// <summary>
        /// Replaces variables in s using subs, then evaluates the result. A determinable outcome is
        /// returned as is, and any other outcome counts as false.
        /// </summary>
        internal bool evaluateWith(Mathematics.SymbolicAlgebra.Substitution.Substitutions subs) {
            FSharpValueOption<bool> result = Mathematics.SymbolicAlgebra.Evaluation.Statement.evaluateWithoutSubs(Mathematics.SymbolicAlgebra.Substitution.Statement.replace(subs, this.s));
            // A non-zero tag means the value option holds a result, so its Item is returned.
            if (result.Tag != 0) {
                return result.Item;
            }
            else {
                // An unevaluable statement is logged and treated as false, so the condition fails
                // rather than throwing.
                Log.Error("Statement in G.Conditional not evaluatable.");
                return false;
            }

        }
    }
}
