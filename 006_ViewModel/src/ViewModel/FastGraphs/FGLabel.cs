/*
 * Defines two closed union types, in F# form, that describe where a graph label sits.
 * FGLabelRelPosition is either a Direction holding a MachineCalc angle expression or a Fixed
 * FGLabelFixedRelPosition. FGLabelPosition is either a Fixed Vector2D or a Relative placement made
 * of a MachinePoint anchor, an FGLabelRelPosition and a Vector2D offset. Both types compare and
 * hash structurally: they first match the case, then compare the fields. Params collects the
 * variable names the expression-backed parts depend on, SetVar forwards an MCUpdate to each
 * expression, and GetFGLabelFixedRelPosition evaluates a Direction angle into a concrete relative
 * position.
 */
namespace ViewModel.FastGraphs
{
    using System;
    using System.Collections.Generic;
    using System.Collections.Immutable;
    using Microsoft.FSharp.Core;
    using CSharpMath.SkiaSharp;
    using SkiaSharp;

    using GraphTypes;
    using Microsoft.FSharp.Collections;
    using CSharpMath.Rendering;
    using Microsoft.FSharp.Reflection;

    [global::System.Serializable]
    [global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Auto, CharSet = global::System.Runtime.InteropServices.CharSet.Auto)]
    [global::System.Diagnostics.DebuggerDisplay("{__DebugDisplay(),nq}")]
    [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.SumType)]
    [global::Microsoft.FSharp.Core.RequireQualifiedAccess]
    public abstract partial class FGLabelRelPosition : global::System.IEquatable<FGLabelRelPosition>, global::System.Collections.IStructuralEquatable {
        /// <summary>
        /// Internal so that only the nested Direction and Fixed classes in this assembly can
        /// derive; the casts in the members below rely on every instance being one of those two.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCode]
        internal FGLabelRelPosition() { }
        /// <summary>
        /// Factory for the Direction case (union tag 0); the angle is stored unevaluated and is
        /// only computed later by GetFGLabelFixedRelPosition.
        /// </summary>
        [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 0)]
        public static FGLabelRelPosition NewDirection(global::MachineCalc.MachineCalc _angle) {
            return new FGLabelRelPosition.Direction(_angle);
        }
        /// <summary>
        /// Factory for the Fixed case (union tag 1), wrapping a relative position that needs no
        /// evaluation.
        /// </summary>
        [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 1)]
        public static FGLabelRelPosition NewFixed(global::ViewModel.FastGraphs.FGLabelFixedRelPosition item) {
            return new FGLabelRelPosition.Fixed(item);
        }
        [global::System.Diagnostics.DebuggerNonUserCode]
        public override string ToString() {
            // FSUtils.ToStr.anyToString prints the case name with its fields in structured F# form.
            return FSUtils.ToStr.anyToString(this);
        }
        /// <summary>
        /// Hashes the case tag together with the case's single field through the given comparer.
        /// For Direction the tag is 0, so the mix term (0&lt;&lt;6)+(0&gt;&gt;2) is 0 and the
        /// result is the constant plus the angle's hash. For Fixed the tag is 1, so
        /// (1&lt;&lt;6)+(1&gt;&gt;2) = 64 is added to the item's hash, which makes the two cases
        /// mix the tag differently.
        /// </summary>
        public Int32 GetHashCode(global::System.Collections.IEqualityComparer comp) {
            if (this != null) {
                var num = 0;
                FGLabelRelPosition.Direction direction;
                if (this is FGLabelRelPosition.Direction)
                {
                    direction = (FGLabelRelPosition.Direction) this;
                    num = 0;
                    return -1640531527 + (global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<global::MachineCalc.MachineCalc>(comp, direction._angle) + ((num << 6) + (num >> 2)));
                }
                // Any instance that is not a Direction is treated as Fixed; with the constructors
                // internal, no other subclass can reach this cast from outside the assembly.
                var fixed_ = (FGLabelRelPosition.Fixed) this;
                num = 1;
                return -1640531527 + (fixed_.item.GetHashCode(comp) + ((num << 6) + (num >> 2)));
            }
            return 0;
        }
        [global::System.Diagnostics.DebuggerNonUserCode]
        public sealed override Int32 GetHashCode() {
            // Uses F#'s generic equality comparer, so the plain hash matches what the comparer
            // overload gives for the same instance.
            return GetHashCode(global::Microsoft.FSharp.Core.LanguagePrimitives.GenericEqualityComparer);
        }
        /// <summary>
        /// Comparer-based structural equality: returns false when obj is not an FGLabelRelPosition
        /// (null included) or is a different case, and otherwise compares the single field with the
        /// supplied comparer.
        /// </summary>
        public Boolean Equals(object obj, global::System.Collections.IEqualityComparer comp) {
            if (this != null) {
                var fgLabelRelPosition = obj as FGLabelRelPosition;
                if (fgLabelRelPosition != null) {
                    // Tag 1 for Fixed, 0 for Direction; equal tags guarantee that both as-casts
                    // below succeed.
                    var num = this is FGLabelRelPosition.Fixed ? 1 : 0;
                    var num2 = fgLabelRelPosition is FGLabelRelPosition.Fixed ? 1 : 0;
                    if (num == num2) {
                        FGLabelRelPosition.Direction direction, direction2;
                        if (this is FGLabelRelPosition.Direction)
                        {
                            direction = this as FGLabelRelPosition.Direction;
                            direction2 = fgLabelRelPosition as FGLabelRelPosition.Direction;
                            return global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<global::MachineCalc.MachineCalc>(comp, direction._angle, direction2._angle);
                        }
                        var fixed_ = this as FGLabelRelPosition.Fixed;
                        var fixed2 = fgLabelRelPosition as FGLabelRelPosition.Fixed;
                        var item = fixed_.item;
                        var item2 = fixed2.item;
                        return item.Equals(item2, comp);
                    }
                    return false;
                }
                return false;
            }
            return !(obj != null);
        }
        /// <summary>
        /// Variable names the placement depends on: a Direction yields its angle expression's
        /// Variables, while a Fixed position depends on none and gives an empty set.
        /// </summary>
        public FSharpSet<char> Params {
            get {
                if (this is FGLabelRelPosition.Direction) {
                    var direction = (FGLabelRelPosition.Direction) this;
                    return direction._angle.Variables;
                }
                else {
                    return SetModule.Empty<char>();
                }
            }
        }
        /// <summary>
        /// Passes the update to the angle expression so later evaluations can use it; a Fixed
        /// position has nothing to update, so the call does nothing.
        /// </summary>
        public void SetVar(MachineCalc.MCUpdate mcu) {
            if (this is FGLabelRelPosition.Direction) {
                var direction = (FGLabelRelPosition.Direction) this;
                direction._angle.SetVar(mcu);
            }
        }
        /// <summary>
        /// Turns this position into a concrete one. A Direction evaluates its angle with Calculate
        /// on every call and wraps the number with FGLabelFixedRelPosition.NewAtAngle, so the
        /// result reflects the expression's state at that moment, for example after SetVar. A Fixed
        /// returns its stored item unchanged.
        /// </summary>
        public FGLabelFixedRelPosition GetFGLabelFixedRelPosition() {
            if (this is FGLabelRelPosition.Direction) {
                var direction = (FGLabelRelPosition.Direction) this;
                var _angle = direction._angle;
                return FGLabelFixedRelPosition.NewAtAngle(_angle.Calculate());
            }
            return ((FGLabelRelPosition.Fixed) this).item;
        }
        /// <summary>
        /// Typed equality used by Equals(object). It uses the same tag check as the comparer
        /// overload, but compares Direction angles with F#'s equivalence-relation generic equality
        /// and Fixed items with their own Equals, with no comparer passed.
        /// </summary>
        public Boolean Equals(FGLabelRelPosition obj) {
            if (this != null) {
                if (obj != null) {
                    var num = this is FGLabelRelPosition.Fixed ? 1 : 0;
                    var num2 = obj is FGLabelRelPosition.Fixed ? 1 : 0;
                    if (num == num2) {
                        FGLabelRelPosition.Direction direction, direction2;
                        if (this is FGLabelRelPosition.Direction)
                        {
                            direction = this as FGLabelRelPosition.Direction;
                            direction2 = obj as FGLabelRelPosition.Direction;
                            return global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<global::MachineCalc.MachineCalc>(direction._angle, direction2._angle);
                        }
                        var fixed_ = this as FGLabelRelPosition.Fixed;
                        var fixed2 = obj as FGLabelRelPosition.Fixed;
                        return fixed_.item.Equals(fixed2.item);
                    }
                    return false;
                }
                return false;
            }
            return !(obj != null);
        }
        [global::System.Diagnostics.DebuggerNonUserCode]
        public sealed override Boolean Equals(object obj) {
            // Anything that is not an FGLabelRelPosition, null included, is unequal; otherwise the
            // typed overload decides.
            var fglabelRelPosition = obj as FGLabelRelPosition;
            if (fglabelRelPosition != null) return Equals(fglabelRelPosition);
            return false;
        }
        [global::System.Serializable]
        [global::System.Diagnostics.DebuggerDisplay("{__DebugDisplay(),nq}")]
        [global::System.Runtime.CompilerServices.SpecialName]
        public class Direction : FGLabelRelPosition {
            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            internal readonly global::MachineCalc.MachineCalc _angle;
            [global::System.Diagnostics.DebuggerNonUserCode]
            internal Direction(global::MachineCalc.MachineCalc _angle) {
                this._angle = _angle;
            }
        }
        [global::System.Serializable]
        [global::System.Diagnostics.DebuggerDisplay("{__DebugDisplay(),nq}")]
        [global::System.Runtime.CompilerServices.SpecialName]
        public class Fixed : FGLabelRelPosition {
            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            internal readonly global::ViewModel.FastGraphs.FGLabelFixedRelPosition item;
            [global::System.Diagnostics.DebuggerNonUserCode]
            internal Fixed(global::ViewModel.FastGraphs.FGLabelFixedRelPosition item) {
                this.item = item;
            }
        }
    }
    [global::System.Serializable]
    [global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Auto, CharSet = global::System.Runtime.InteropServices.CharSet.Auto)]
    [global::System.Diagnostics.DebuggerDisplay("{__DebugDisplay(),nq}")]
    [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.SumType)]
    [global::Microsoft.FSharp.Core.RequireQualifiedAccess]
    public abstract partial class FGLabelPosition : global::System.IEquatable<FGLabelPosition>, global::System.Collections.IStructuralEquatable {
        /// <summary>
        /// Internal so that only Fixed and Relative below can derive, which the unchecked casts in
        /// the members rely on.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCode]
        internal FGLabelPosition() { }
        /// <summary>
        /// Factory for the Fixed case (tag 0): an absolute Vector2D position that has no variables.
        /// </summary>
        [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 0)]
        public static FGLabelPosition NewFixed(global::GraphTypes.Vector2D item) {
            return new FGLabelPosition.Fixed(item);
        }
        /// <summary>
        /// Factory for the Relative case (tag 1). item1 is the MachinePoint anchor, item2 the
        /// relative placement around it and _offset an extra Vector2D offset. All three take part
        /// in equality and hashing, while only the first two take part in Params and SetVar.
        /// </summary>
        [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 1)]
        public static FGLabelPosition NewRelative(
          global::ViewModel.FastGraphs.MachinePoint item1,
          global::ViewModel.FastGraphs.FGLabelRelPosition item2,
          global::GraphTypes.Vector2D _offset) {
            return new FGLabelPosition.Relative(item1, item2, _offset);
        }
        [global::System.Diagnostics.DebuggerNonUserCode]
        public override string ToString() {
            return FSUtils.ToStr.anyToString(this);
        }
        /// <summary>
        /// Folds the fields into the hash in reverse order, starting from the tag. For Fixed the
        /// tag is 0 and the result is the constant plus the vector's hash. For Relative the tag is
        /// 1: h1 = constant + (offset hash + 64), then h2 = constant + (item2 hash + (h1&lt;&lt;6)
        /// + (h1&gt;&gt;2)), then result = constant + (item1 hash + (h2&lt;&lt;6) + (h2&gt;&gt;2)).
        /// Each field's contribution is thus shifted by the fields folded in before it.
        /// </summary>
        public Int32 GetHashCode(global::System.Collections.IEqualityComparer comp) {
            if (this != null) {
                var num = 0;
                FGLabelPosition.Fixed fixed_;
                global::GraphTypes.Vector2D item;
                if (this is FGLabelPosition.Fixed) {
                    fixed_ = (FGLabelPosition.Fixed) this;
                    num = 0;
                    var num2 = -1640531527;
                    item = fixed_.item;
                    return num2 + (item.GetHashCode(comp) + ((num << 6) + (num >> 2)));
                }
                // Any instance that is not Fixed is treated as Relative.
                var relative = (FGLabelPosition.Relative) this;
                num = 1;
                var num3 = -1640531527;
                item = relative._offset;
                num = num3 + (item.GetHashCode(comp) + ((num << 6) + (num >> 2)));
                num = -1640531527 + (relative.item2.GetHashCode(comp) + ((num << 6) + (num >> 2)));
                // The anchor is hashed through F#'s generic hashing with the same comparer, unlike
                // the other two fields, which hash themselves.
                return -1640531527 + (global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<global::ViewModel.FastGraphs.MachinePoint>(comp, relative.item1) + ((num << 6) + (num >> 2)));
            }
            return 0;
        }
        [global::System.Diagnostics.DebuggerNonUserCode]
        public sealed override Int32 GetHashCode() {
            return GetHashCode(global::Microsoft.FSharp.Core.LanguagePrimitives.GenericEqualityComparer);
        }
        /// <summary>
        /// Comparer-based equality: false for a non-FGLabelPosition or a different case. Fixed
        /// compares the vectors; Relative compares the anchor, then the inner relative position,
        /// then the offset, stopping at the first mismatch.
        /// </summary>
        public Boolean Equals(object obj, global::System.Collections.IEqualityComparer comp) {
            if (this != null) {
                var fgLabelPosition = obj as FGLabelPosition;
                if (fgLabelPosition != null) {
                    // Here the tag test asks whether the instance is Relative (1) or Fixed (0),
                    // the reverse of the case order in the factories.
                    var num = this is FGLabelPosition.Relative ? 1 : 0;
                    var num2 = fgLabelPosition is FGLabelPosition.Relative ? 1 : 0;
                    if (num == num2) {
                        FGLabelPosition.Fixed fixed_, fixed2;
                        global::GraphTypes.Vector2D item, item2;
                        if (this is FGLabelPosition.Fixed)
                        {
                            fixed_ = this as FGLabelPosition.Fixed;
                            fixed2 = fgLabelPosition as FGLabelPosition.Fixed;
                            item = fixed_.item;
                            item2 = fixed2.item;
                            return item.Equals(item2, comp);
                        }
                        var relative = this as FGLabelPosition.Relative;
                        var relative2 = fgLabelPosition as FGLabelPosition.Relative;
                        if (global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<global::ViewModel.FastGraphs.MachinePoint>(comp, relative.item1, relative2.item1)) {
                            var item2is = relative.item2;
                            var item2Eval = relative2.item2;
                            if (item2is.Equals(item2Eval, comp)) {
                                item = relative._offset;
                                item2 = relative2._offset;
                                return item.Equals(item2, comp);
                            }
                            return false;
                        }
                        return false;
                    }
                    return false;
                }
                return false;
            }
            return !(obj != null);
        }
        /// <summary>
        /// For Relative, the FSharpSet union (+) of the anchor's Variables and the inner position's
        /// Params. For example, an anchor using {a} and a Direction angle using {a, t} give {a, t},
        /// with the duplicate collapsed. A Fixed label position gives the empty set.
        /// </summary>
        public FSharpSet<char> Params {
            get {
                if (this is FGLabelPosition.Relative) {
                    var relative = (FGLabelPosition.Relative) this;
                    var item2 = relative.item2;
                    var item1 = relative.item1;
                    var variables = item1.Variables;
                    var item2Params = item2.Params;
                    return variables + item2Params;
                }
                else {
                    return SetModule.Empty<char>();
                }
            }
        }
        /// <summary>
        /// Forwards the update to the anchor's X and Y expressions and then to the inner relative
        /// position, which ignores it when it is Fixed. A Fixed label position holds no expressions
        /// and is left untouched.
        /// </summary>
        public void SetVar(MachineCalc.MCUpdate mcu) {
            if (this is FGLabelPosition.Relative) {
                var relative = (FGLabelPosition.Relative) this;
                var item2 = relative.item2;
                var item1 = relative.item1;
                item1.XCalc.SetVar(mcu);
                item1.YCalc.SetVar(mcu);
                item2.SetVar(mcu);
            }
        }
        /// <summary>
        /// Typed counterpart of the comparer overload, with the same case check and field order. It
        /// compares the anchor with F#'s equivalence-relation generic equality and the other two
        /// fields with their own Equals.
        /// </summary>
        public Boolean Equals(FGLabelPosition obj) {
            if (this != null) {
                if (obj != null) {
                    var num = this is FGLabelPosition.Relative ? 1 : 0;
                    var num2 = obj is FGLabelPosition.Relative ? 1 : 0;
                    if (num == num2) {
                        FGLabelPosition.Fixed fixed_, fixed2;
                        global::GraphTypes.Vector2D item;
                        if (this is FGLabelPosition.Fixed)
                        {
                            fixed_ = this as FGLabelPosition.Fixed;
                            fixed2 = obj as FGLabelPosition.Fixed;
                            item = fixed_.item;
                            return item.Equals(fixed2.item);
                        }
                        var relative = this as FGLabelPosition.Relative;
                        var relative2 = obj as FGLabelPosition.Relative;
                        if (global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<global::ViewModel.FastGraphs.MachinePoint>(relative.item1, relative2.item1)) {
                            if (relative.item2.Equals(relative2.item2)) {
                                item = relative._offset;
                                return item.Equals(relative2._offset);
                            }
                            return false;
                        }
                        return false;
                    }
                    return false;
                }
                return false;
            }
            return !(obj != null);
        }
        [global::System.Diagnostics.DebuggerNonUserCode]
        public sealed override Boolean Equals(object obj) {
            // As in FGLabelRelPosition, null or any other type compares unequal; otherwise the
            // typed overload decides.
            var fglabelPosition = obj as FGLabelPosition;
            if (fglabelPosition != null) return Equals(fglabelPosition);
            return false;
        }
        [global::System.Serializable]
        [global::System.Diagnostics.DebuggerDisplay("{__DebugDisplay(),nq}")]
        [global::System.Runtime.CompilerServices.SpecialName]
        public class Fixed : FGLabelPosition {
            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            internal readonly global::GraphTypes.Vector2D item;
            [global::System.Diagnostics.DebuggerNonUserCode]
            internal Fixed(global::GraphTypes.Vector2D item) {
                this.item = item;
            }
        }
        [global::System.Serializable]
        [global::System.Diagnostics.DebuggerDisplay("{__DebugDisplay(),nq}")]
        [global::System.Runtime.CompilerServices.SpecialName]
        public class Relative : FGLabelPosition {
            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            internal readonly global::ViewModel.FastGraphs.MachinePoint item1;
            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            internal readonly global::ViewModel.FastGraphs.FGLabelRelPosition item2;
            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            internal readonly global::GraphTypes.Vector2D _offset;
            [global::System.Diagnostics.DebuggerNonUserCode]
            internal Relative(
              global::ViewModel.FastGraphs.MachinePoint item1,
              global::ViewModel.FastGraphs.FGLabelRelPosition item2,
              global::GraphTypes.Vector2D _offset) {
                this.item1 = item1;
                this.item2 = item2;
                this._offset = _offset;
            }
        }
    }
}
