/*
 * Models what dragging a node does as a closed set of three cases, Normal, Constraint and
 * Function, each a nested subclass whose readonly fields are set once by its constructor. Callers
 * build values through NewNormal, NewConstraint and NewFunction. Every comparison, equality and
 * hash member first maps the case to a tag (Normal 0, Constraint 1, Function 2) and branches on
 * it. Ordering and equality then look at the case's fields in declaration order, and hashing folds
 * them in reverse. Part of the Constraint ordering and all of the Function ordering are decided by
 * AnswerEvaluation.GraphComparers. The shared xVar and yVar properties give one view of the axis
 * variables across cases, and the static Snap rounds a coordinate to an optional step.
 */
using System;
using System.Runtime.InteropServices;
using Microsoft.FSharp.Core;
using static System.Math;
using System.Collections;

using System.Diagnostics;

namespace GraphTypes
{
    /// <summary>What should dragging a node with the mouse do?</summary>
    [DebuggerDisplay("{__DebugDisplay(),nq}")]
    [StructLayout(LayoutKind.Auto,CharSet=CharSet.Auto)]
    [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.SumType)]
    [Microsoft.FSharp.Core.RequireQualifiedAccess()]
    [Serializable()]
    public abstract partial class DragOptions : IEquatable<DragOptions>, IStructuralEquatable, IComparable<DragOptions>, IComparable, IStructuralComparable {
        /// <summary>
        /// The base constructor is internal, so only types in this assembly can derive from
        /// DragOptions, which keeps the set of cases closed to the three nested classes that the
        /// tag logic below expects.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode()]
        internal DragOptions() { }
        /// <summary>
        /// Builds the Normal case; either axis variable and the snap step may be absent, given as
        /// None.
        /// </summary>
        [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 0)]
        public static DragOptions NewNormal(FSharpOption<char> _xVar, FSharpOption<char> _yVar, FSharpOption<double> _snap) {
            return new DragOptions.Normal(_xVar, _yVar, _snap);
        }
        /// <summary>
        /// Builds the Constraint case; unlike Normal, both axis variables are required chars here,
        /// and each axis has its own optional snap step.
        /// </summary>
        [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 1)]
        public static DragOptions NewConstraint(char _xVar, char _yVar, Point _parametric, char _parameter, Formulas.Formula _initial, Formulas.Formula _final, FSharpOption<double> _xSnap, FSharpOption<double> _ySnap) {
            return new DragOptions.Constraint(_xVar, _yVar, _parametric, _parameter, _initial, _final, _xSnap, _ySnap);
        }
        /// <summary>
        /// Builds the Function case from two required axis variables, a formula stored as item3,
        /// and an optional snap step for x only.
        /// </summary>
        [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 2)]
        public static DragOptions NewFunction(char _xVar, char _yVar, Formulas.Formula item3, FSharpOption<double> _xSnap) {
            return new DragOptions.Function(_xVar, _yVar, item3, _xSnap);
        }
        public override string ToString() {
            // FSUtils.ToStr.anyToString prints the structured case and its fields, including the private ones.
            return FSUtils.ToStr.anyToString(this);
        }
        /// <summary>
        /// Orders values first by case, so any Normal sorts before any Constraint, which sorts
        /// before any Function, and only values of the same case compare by fields. A null argument
        /// sorts before any value. Inside a case, each field is compared in turn and the first
        /// nonzero result is returned, so later fields only break ties.
        /// </summary>
        public int CompareTo(DragOptions obj) {
            if (this  == null) {
                if (obj == null) return 0;
                else return -1;
            }
            else {
                if (obj == null)
                  return 1;
                else {
                  // Anything that is neither Function nor Constraint gets tag 0, and the branch
                  // below then casts it to Normal, so a fourth case would fail with an
                  // InvalidCastException here.
                  int tag1 = this is DragOptions.Function ? 2 : (this is DragOptions.Constraint ? 1 : 0);
                  int tag2 = obj is DragOptions.Function ? 2 : (obj is DragOptions.Constraint ? 1 : 0);
                  // When the tags differ, their difference is returned: a Normal compared to a
                  // Function gives 0 - 2 = -2. Callers should rely only on its sign.
                  if (tag1 == tag2) {
                    if (this is DragOptions.Normal) {
                        DragOptions.Normal tmp0 = (DragOptions.Normal)this;
                        DragOptions.Normal tmp1 = (DragOptions.Normal)obj;
                        // Uses F# generic comparison on the optional chars, under which an absent
                        // variable sorts before a present one, and present ones compare by char
                        // value.
                        int num1 = LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<FSharpOption<char>>(LanguagePrimitives.GenericComparer, tmp0._xVar, tmp1._xVar);
                        // Both the negative and positive checks return num1 unchanged; only a tie
                        // falls through to the next field.
                        if (num1 < 0)
                          return num1;
                        if (num1 > 0)
                          return num1;
                        int num2 = LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<FSharpOption<char>>(LanguagePrimitives.GenericComparer, tmp0._yVar, tmp1._yVar);
                        if (num2 < 0)
                          return num2;
                        if (num2 > 0)
                          return num2;
                        // The snap step is the last Normal field, so its comparison result is the
                        // final answer for two Normals whose variables match.
                        return LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<FSharpOption<double>>(LanguagePrimitives.GenericComparer, tmp0._snap, tmp1._snap);
                    }
                    else if (this is DragOptions.Constraint) {
                        DragOptions.Constraint tmp2 = (DragOptions.Constraint)this;
                        DragOptions.Constraint tmp3 = (DragOptions.Constraint)obj;
                        // Constraint variables are plain chars compared by code value, so 'x'
                        // (120) sorts after 'a' (97) and before 'y' (121).
                        int num3 = tmp2._xVar < tmp3._xVar ? -1 : (tmp2._xVar > tmp3._xVar ? 1 : 0);
                        if (num3 < 0)
                          return num3;
                        if (num3 > 0)
                          return num3;
                        int num4 = tmp2._yVar < tmp3._yVar ? -1 : (tmp2._yVar > tmp3._yVar ? 1 : 0);
                        if (num4 < 0)
                          return num4;
                        if (num4 > 0)
                          return num4;
                        // The parametric Point is compared next, with the F# generic comparer,
                        // before any formula or snap field is considered.
                        int num5 = tmp2._parametric.CompareTo(tmp3._parametric, LanguagePrimitives.GenericComparer);
                        if (num5 < 0)
                          return num5;
                        if (num5 > 0)
                          return num5;
                        // Once xVar, yVar and parametric all tie, the result comes from
                        // GraphComparers.CompareConstraints, which receives both Constraint values
                        // and null.
                        return AnswerEvaluation.GraphComparers.CompareConstraints(tmp2, tmp3, null);
                    }
                    else return AnswerEvaluation.GraphComparers.CompareFunctions(this, obj, null);
                  }
                  else return tag1 - tag2;
                }
            }
        }
        /// <summary>
        /// Casts before comparing, so an argument that is not a DragOptions throws
        /// InvalidCastException, while a null argument passes through and yields 1.
        /// </summary>
        public int CompareTo(object obj) {
            return this.CompareTo((DragOptions)obj);
        }
        /// <summary>
        /// Follows the same case and field order as the typed CompareTo but passes the caller's
        /// comparer into every option comparison, the Point comparison and the GraphComparers
        /// helpers, so a custom comparer affects all field comparisons.
        /// </summary>
        public int CompareTo(object obj, IComparer comp) {
            // The cast runs before any null check, so a non-DragOptions argument throws here
            // rather than returning a result.
            DragOptions tmp0x = (DragOptions)obj;
            if (this  == null) {
                if ((DragOptions)obj == null) return 0;
                else return -1;
            }
            else {
                if ((DragOptions)obj == null)
                  return 1;
                else {
                  int tag1 = this is DragOptions.Function ? 2 : (this is DragOptions.Constraint ? 1 : 0);
                  int tag2 = tmp0x is DragOptions.Function ? 2 : (tmp0x is DragOptions.Constraint ? 1 : 0);
                  if (tag1 == tag2) {
                    if (this is DragOptions.Normal) {
                        DragOptions.Normal tmp1 = (DragOptions.Normal)this;
                        DragOptions.Normal tmp2 = (DragOptions.Normal)tmp0x;
                        int num1 = LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<FSharpOption<char>>(comp, tmp1._xVar, tmp2._xVar);
                        if (num1 < 0)
                          return num1;
                        if (num1 > 0)
                          return num1;
                        int num2 = LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<FSharpOption<char>>(comp, tmp1._yVar, tmp2._yVar);
                        if (num2 < 0)
                          return num2;
                        if (num2 > 0)
                          return num2;
                        return LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<FSharpOption<double>>(comp, tmp1._snap, tmp2._snap);
                    }
                    else if (this is DragOptions.Constraint) {
                        DragOptions.Constraint tmp3 = (DragOptions.Constraint)this;
                        DragOptions.Constraint tmp4 = (DragOptions.Constraint)tmp0x;
                        int num3 = tmp3._xVar < tmp4._xVar ? -1 : (tmp3._xVar > tmp4._xVar ? 1 : 0);
                        if (num3 < 0)
                          return num3;
                        if (num3 > 0)
                          return num3;
                        int num4 = tmp3._yVar < tmp4._yVar ? -1 : (tmp3._yVar > tmp4._yVar ? 1 : 0);
                        if (num4 < 0)
                          return num4;
                        if (num4 > 0)
                          return num4;
                        int num5 = tmp3._parametric.CompareTo(tmp4._parametric, comp);
                        if (num5 < 0)
                          return num5;
                        if (num5 > 0)
                          return num5;
                        // The comparer-aware helper is used here so that the caller's comparer
                        // also reaches the fields this method does not compare itself.
                        return AnswerEvaluation.GraphComparers.CompareConstraintsWithComparer(comp, tmp3, tmp4, null);
                    }
                    else return AnswerEvaluation.GraphComparers.CompareFunctionsWithComparer(comp, this, tmp0x, null);
                  }
                  else return tag1 - tag2;
                }
            }
        }
        /// <summary>
        /// Starts the running value at the case tag and folds in each field's hash from the last
        /// field back to the first, so equal values always give equal hashes and the same fields in
        /// different cases usually differ.
        /// </summary>
        public int GetHashCode(IEqualityComparer comp) {
            if (this  == null) {
                return 0;
            }
            else {
                int tag = 0;
                if (this is DragOptions.Normal) {
                    DragOptions.Normal tmp1 = (DragOptions.Normal)this;
                    tag = 0;
                    // Each step adds a fixed constant, the field's hash, and the previous value
                    // shifted left by 6 and right by 2. With the starting tag of 0 both shifts are
                    // 0, so the first step is just the constant plus the snap hash.
                    tag = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<FSharpOption<double>>(comp, tmp1._snap) + ((tag << 6) + (tag >> 2)));
                    tag = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<FSharpOption<char>>(comp, tmp1._yVar) + ((tag << 6) + (tag >> 2)));
                    tag = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<FSharpOption<char>>(comp, tmp1._xVar) + ((tag << 6) + (tag >> 2)));
                    return tag;
                }
                else if (this is DragOptions.Constraint) {
                    DragOptions.Constraint tmp2 = (DragOptions.Constraint)this;
                    tag = 1;
                    // For Constraint, the fold runs ySnap, xSnap, final, initial, parameter,
                    // parametric, yVar, xVar, the reverse of the field order, so every field that
                    // Equals compares also feeds the hash.
                    tag = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<FSharpOption<double>>(comp, tmp2._ySnap) + ((tag << 6) + (tag >> 2)));
                    tag = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<FSharpOption<double>>(comp, tmp2._xSnap) + ((tag << 6) + (tag >> 2)));
                    tag = -1640531527 + (tmp2._final.GetHashCode(comp) + ((tag << 6) + (tag >> 2)));
                    tag = -1640531527 + (tmp2._initial.GetHashCode(comp) + ((tag << 6) + (tag >> 2)));
                    // Chars are hashed by copying the code into the upper half of the int. For 'x'
                    // (120), 120 << 16 | 120 gives 7864440.
                    tag = -1640531527 + ((tmp2._parameter << 16 | tmp2._parameter) + ((tag << 6) + (tag >> 2)));
                    tag = -1640531527 + (tmp2._parametric.GetHashCode(comp) + ((tag << 6) + (tag >> 2)));
                    tag = -1640531527 + ((tmp2._yVar << 16 | tmp2._yVar) + ((tag << 6) + (tag >> 2)));
                    tag = -1640531527 + ((tmp2._xVar << 16 | tmp2._xVar) + ((tag << 6) + (tag >> 2)));
                    return tag;
                }
                else {
                  DragOptions.Function tmp3 = (DragOptions.Function)this;
                  tag = 2;
                  tag = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<FSharpOption<double>>(comp, tmp3._xSnap) + ((tag << 6) + (tag >> 2)));
                  tag = -1640531527 + (tmp3.item3.GetHashCode(comp) + ((tag << 6) + (tag >> 2)));
                  tag = -1640531527 + ((tmp3._yVar << 16 | tmp3._yVar) + ((tag << 6) + (tag >> 2)));
                  tag = -1640531527 + ((tmp3._xVar << 16 | tmp3._xVar) + ((tag << 6) + (tag >> 2)));
                  return tag;
                }
            }
        }
        /// <summary>
        /// Sealed so no case can change hashing; it runs the comparer-aware hash with the F#
        /// generic equality comparer.
        /// </summary>
        public sealed override int GetHashCode() {
            return this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);
        }
        /// <summary>
        /// Structural equality that passes the caller's comparer into the option, Point and Formula
        /// checks. Unlike the CompareTo overloads, an argument of another type is not cast but
        /// simply compares unequal.
        /// </summary>
        public bool Equals(object obj, IEqualityComparer comp) {
            if (this  == null) {
                return obj == null;
            }
            else {
                // The as cast turns any non-DragOptions argument, and null, into null, which
                // reaches the false branch at the end.
                DragOptions tmp0x = obj as DragOptions;
                if (tmp0x != null) {
                  int tag1 = this is DragOptions.Function ? 2 : (this is DragOptions.Constraint ? 1 : 0);
                  int tag2 = tmp0x is DragOptions.Function ? 2 : (tmp0x is DragOptions.Constraint ? 1 : 0);
                  if (tag1 == tag2) {
                    if (this is DragOptions.Normal) {
                        DragOptions.Normal tmp1 = (DragOptions.Normal)this;
                        DragOptions.Normal tmp2 = (DragOptions.Normal)tmp0x;
                        return LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<FSharpOption<char>>(comp, tmp1._xVar, tmp2._xVar) && (LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<FSharpOption<char>>(comp, tmp1._yVar, tmp2._yVar) && LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<FSharpOption<double>>(comp, tmp1._snap, tmp2._snap));
                    }
                    else if (this is DragOptions.Constraint) {
                        DragOptions.Constraint tmp3 = (DragOptions.Constraint)this;
                        DragOptions.Constraint tmp4 = (DragOptions.Constraint)tmp0x;
                        // The checks short-circuit in field order, so the Point and Formula
                        // comparisons run only once both chars match.
                        return tmp3._xVar == tmp4._xVar && (tmp3._yVar == tmp4._yVar && (((IStructuralEquatable)tmp3._parametric).Equals(tmp4._parametric, comp) && (tmp3._parameter == tmp4._parameter && ((IStructuralEquatable)tmp3._initial).Equals(tmp4._initial, comp) && ((IStructuralEquatable)tmp3._final).Equals(tmp4._final, comp) && (LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<FSharpOption<double>>(comp, tmp3._xSnap, tmp4._xSnap) && LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<FSharpOption<double>>(comp, tmp3._ySnap, tmp4._ySnap)))));
                    }
                    else {
                      DragOptions.Function tmp5 = (DragOptions.Function)this;
                      DragOptions.Function tmp6 = (DragOptions.Function)tmp0x;
                      return tmp5._xVar == tmp6._xVar && (tmp5._yVar == tmp6._yVar && (((IStructuralEquatable)tmp5.item3).Equals(tmp6.item3, comp) && (LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<FSharpOption<double>>(comp, tmp5._xSnap, tmp6._xSnap))));
                    }
                  }
                  else return false;
                }
                else return false;
            }
        }
        /// <summary>
        /// Gives one optional view of the x variable across all cases. Constraint and Function
        /// always have one, so it is wrapped in Some. Normal returns its own option, which may be
        /// None.
        /// </summary>
        public FSharpOption<char> xVar {
            get {
                DragOptions _this = this;
                return _this is DragOptions.Constraint ? FSharpOption<char>.Some(((DragOptions.Constraint)_this)._xVar) : (_this is DragOptions.Function ? FSharpOption<char>.Some(((DragOptions.Function)_this)._xVar) : ((DragOptions.Normal)_this)._xVar);
            }
        }
        /// <summary>
        /// Works the same as xVar for the y variable: wrapped in Some for Constraint and Function,
        /// and passed through unchanged for Normal.
        /// </summary>
        public FSharpOption<char> yVar {
            get {
                DragOptions _this = this;
                return _this is DragOptions.Constraint ? FSharpOption<char>.Some(((DragOptions.Constraint)_this)._yVar) : (_this is DragOptions.Function ? FSharpOption<char>.Some(((DragOptions.Function)_this)._yVar) : ((DragOptions.Normal)_this)._yVar);
            }
        }
        /// <summary>
        /// The argument counts let F# callers apply Snap one argument at a time, for example fixing
        /// the step and then snapping many values.
        /// </summary>
        [CompilationArgumentCounts(new int[] { 1, 1 })]
        public static double Snap(FSharpOption<double> snap, double v) {
            // A missing step is None, held as null, so the value comes back unchanged.
            if (snap == null) {
                return v;
            }
            else {
                FSharpOption<double> o = snap;
                double x = o.Value;
                // Rounds to the nearest multiple of the step. With step 0.5 and v 1.3, 1.3 / 0.5 =
                // 2.6 rounds to 3, giving 1.5. Math.Round sends halves to the even integer, so v
                // 1.25 gives 2.5, which rounds to 2, giving 1.0. A step of 0 makes the division
                // infinite or NaN, so the result is NaN.
                return Round(v / x) * x;
            }
        }
        /// <summary>
        /// Typed equality used by Equals(object). The option fields are compared with
        /// equivalence-relation semantics, under which a NaN snap step equals itself, so a value
        /// always equals itself and agrees with its hash.
        /// </summary>
        public bool Equals(DragOptions obj) {
            if (this  == null) {
                return obj == null;
            }
            else {
                if (obj != null) {
                  int tag1 = this is DragOptions.Function ? 2 : (this is DragOptions.Constraint ? 1 : 0);
                  int tag2 = obj is DragOptions.Function ? 2 : (obj is DragOptions.Constraint ? 1 : 0);
                  if (tag1 == tag2) {
                    if (this is DragOptions.Normal) {
                        DragOptions.Normal tmp1 = (DragOptions.Normal)this;
                        DragOptions.Normal tmp2 = (DragOptions.Normal)obj;
                        return LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<FSharpOption<char>>(tmp1._xVar, tmp2._xVar) && (LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<FSharpOption<char>>(tmp1._yVar, tmp2._yVar) && LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<FSharpOption<double>>(tmp1._snap, tmp2._snap));
                    }
                    else if (this is DragOptions.Constraint) {
                        DragOptions.Constraint tmp3 = (DragOptions.Constraint)this;
                        DragOptions.Constraint tmp4 = (DragOptions.Constraint)obj;
                        return tmp3._xVar == tmp4._xVar && (tmp3._yVar == tmp4._yVar && (tmp3._parametric.Equals(tmp4._parametric) && (tmp3._parameter == tmp4._parameter && tmp3._initial.Equals(tmp4._initial) && tmp3._final.Equals(tmp4._final) && (LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<FSharpOption<double>>(tmp3._xSnap, tmp4._xSnap) && LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<FSharpOption<double>>(tmp3._ySnap, tmp4._ySnap)))));
                    }
                    else {
                      DragOptions.Function tmp5 = (DragOptions.Function)this;
                      DragOptions.Function tmp6 = (DragOptions.Function)obj;
                      return tmp5._xVar == tmp6._xVar && (tmp5._yVar == tmp6._yVar && (tmp5.item3.Equals(tmp6.item3) && (LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<FSharpOption<double>>(tmp5._xSnap, tmp6._xSnap))));
                    }
                  }
                  else return false;
                }
                else return false;
            }
        }
        /// <summary>
        /// Sealed so every case shares this equality; an argument of another type becomes null
        /// through the as cast and compares unequal.
        /// </summary>
        public sealed override bool Equals(object obj) {
            return this.Equals(obj as DragOptions);
        }

        /// <summary>
        /// The free-drag case: both axis variables and the snap step are optional, and the base
        /// xVar and yVar properties pass these options through as they are.
        /// </summary>
        [Serializable()]
        [DebuggerDisplay("{__DebugDisplay(),nq}")]
        public class  Normal : DragOptions {
            /// <summary>
            /// Optional x variable; None is held as null and compares before any present char in
            /// CompareTo.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)] internal readonly FSharpOption<char> _xVar;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)] internal readonly FSharpOption<char> _yVar;
            /// <summary>
            /// Optional step in the form Snap expects; None leaves a coordinate unchanged when
            /// given to Snap.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)] internal readonly FSharpOption<double> _snap;
            [System.Diagnostics.DebuggerNonUserCode()]
            internal Normal(FSharpOption<char> _xVar, FSharpOption<char> _yVar, FSharpOption<double> _snap) {
                this._xVar = _xVar;
                this._yVar = _yVar;
                this._snap = _snap;
            }
            [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Field, 0, 0)]
            [System.Diagnostics.DebuggerNonUserCode()]
            public FSharpOption<char> xVar {
                get {
                  return this._xVar;
                }
            }
            [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Field, 0, 1)]
            [System.Diagnostics.DebuggerNonUserCode()]
            public FSharpOption<char> yVar {
                get {
                  return this._yVar;
                }
            }
            [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Field, 0, 2)]
            [System.Diagnostics.DebuggerNonUserCode()]
            public FSharpOption<double> snap {
                get {
                  return this._snap;
                }
            }
        }

        /// <summary>
        /// The constrained case: its axis variables are required, and its equality and hash cover
        /// all eight fields, while CompareTo itself inspects only the first three before
        /// delegating.
        /// </summary>
        [Serializable()]
        [DebuggerDisplay("{__DebugDisplay(),nq}")]
        public class  Constraint : DragOptions {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)] internal readonly char _xVar;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)] internal readonly char _yVar;
            /// <summary>
            /// Point field compared directly in CompareTo and by structural equality in Equals,
            /// using the caller's comparer where one is given.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)] internal readonly Point _parametric;
            /// <summary>
            /// Char field held alongside the parametric Point and hashed with the same shift-and-or
            /// scheme as the axis variables.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)] internal readonly char _parameter;
            /// <summary>
            /// The initial and final formulas are checked through their own Equals and GetHashCode;
            /// CompareTo does not look at them itself, leaving them to
            /// GraphComparers.CompareConstraints.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)] internal readonly Formulas.Formula _initial;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)] internal readonly Formulas.Formula _final;
            /// <summary>
            /// Each axis has its own optional snap step, unlike Normal's single step and Function's
            /// x-only step.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)] internal readonly FSharpOption<double> _xSnap;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)] internal readonly FSharpOption<double> _ySnap;
            [System.Diagnostics.DebuggerNonUserCode()]
            internal Constraint(char _xVar, char _yVar, Point _parametric, char _parameter, Formulas.Formula _initial, Formulas.Formula _final, FSharpOption<double> _xSnap, FSharpOption<double> _ySnap) {
                this._xVar = _xVar;
                this._yVar = _yVar;
                this._parametric = _parametric;
                this._parameter = _parameter;
                this._initial = _initial;
                this._final = _final;
                this._xSnap = _xSnap;
                this._ySnap = _ySnap;
            }
            [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Field, 1, 0)]
            [System.Diagnostics.DebuggerNonUserCode()]
            public char xVar {
                get {
                  return this._xVar;
                }
            }
            [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Field, 1, 1)]
            [System.Diagnostics.DebuggerNonUserCode()]
            public char yVar {
                get {
                  return this._yVar;
                }
            }
            [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Field, 1, 2)]
            [System.Diagnostics.DebuggerNonUserCode()]
            public Point parametric {
                get {
                  return this._parametric;
                }
            }
            [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Field, 1, 3)]
            [System.Diagnostics.DebuggerNonUserCode()]
            public char parameter {
                get {
                  return this._parameter;
                }
            }
            [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Field, 1, 4)]
            [System.Diagnostics.DebuggerNonUserCode()]
            public Formulas.Formula initial {
                get {
                  return this._initial;
                }
            }
            [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Field, 1, 5)]
            [System.Diagnostics.DebuggerNonUserCode()]
            public Formulas.Formula final {
                get {
                  return this._final;
                }
            }
            [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Field, 1, 6)]
            [System.Diagnostics.DebuggerNonUserCode()]
            public FSharpOption<double> xSnap {
                get {
                  return this._xSnap;
                }
            }
            [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Field, 1, 7)]
            [System.Diagnostics.DebuggerNonUserCode()]
            public FSharpOption<double> ySnap {
                get {
                  return this._ySnap;
                }
            }
        }

        /// <summary>
        /// The function case: two required axis variables, a formula and an x-only snap step. Its
        /// ordering is decided entirely by GraphComparers, but equality and hashing compare all
        /// four fields here.
        /// </summary>
        [Serializable()]
        [DebuggerDisplay("{__DebugDisplay(),nq}")]
        public class  Function : DragOptions {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)] internal readonly char _xVar;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)] internal readonly char _yVar;
            /// <summary>
            /// The formula field is named item3, and its public property below is Item3, so code in
            /// this assembly that reads the field directly must use the lowercase name.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)] internal readonly Formulas.Formula item3;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)] internal readonly FSharpOption<double> _xSnap;
            [System.Diagnostics.DebuggerNonUserCode()]
            internal Function(char _xVar, char _yVar, Formulas.Formula item3, FSharpOption<double> _xSnap) {
                this._xVar = _xVar;
                this._yVar = _yVar;
                this.item3 = item3;
                this._xSnap = _xSnap;
            }
            [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Field, 2, 0)]
            [System.Diagnostics.DebuggerNonUserCode()]
            public char xVar {
                get {
                  return this._xVar;
                }
            }
            [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Field, 2, 1)]
            [System.Diagnostics.DebuggerNonUserCode()]
            public char yVar {
                get {
                  return this._yVar;
                }
            }
            /// <summary>
            /// Public read-only access to the item3 formula, which Equals and GetHashCode compare
            /// through the formula's own structural equality and hash.
            /// </summary>
            [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Field, 2, 2)]
            [System.Diagnostics.DebuggerNonUserCode()]
            public Formulas.Formula Item3 {
                get {
                  return this.item3;
                }
            }
            [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Field, 2, 3)]
            [System.Diagnostics.DebuggerNonUserCode()]
            public FSharpOption<double> xSnap {
                get {
                  return this._xSnap;
                }
            }
        }
    }
}
