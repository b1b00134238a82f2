/*
 * Describes the spacing between gridlines as three cases: Adaptive and Hidden, which carry no
 * data, and Fixed, which wraps a formula for the spacing. Outside code builds values only through
 * the static Adaptive and Hidden properties or NewFixed, because the constructors are internal.
 * Variables exposes the formula variables of a Fixed spacing so AxisSettings can merge them.
 * Hashing, equality and ordering rank cases by a tag (Adaptive 0, Hidden 1, Fixed 2) and compare
 * formulas only when both sides are Fixed.
 */
using System;
using System.Collections;
using System.Diagnostics;
using Microsoft.FSharp.Core;

namespace GraphTypes
{
    /// <summary>
    /// Union type for specifying the distance between gridlines
    /// </summary>
    [CompilationMapping(SourceConstructFlags.SumType)]
    [Serializable]
    [RequireQualifiedAccess]
    public abstract class GridSep : IEquatable<GridSep>, IStructuralEquatable, IComparable<GridSep>, IComparable, IStructuralComparable
    {
        /// <summary>
        /// The unique instance of the Adaptive case.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly GridSep _unique_Adaptive = new _Adaptive();

        /// <summary>
        /// Every call returns the same static instance. Equality is decided by case tag, not by
        /// reference.
        /// </summary>
        [DebuggerNonUserCode]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public static GridSep Adaptive
        {
            [CompilationMapping(SourceConstructFlags.UnionCase, 0)]
            get { return _unique_Adaptive; }
        }

        /// <summary>
        /// The unique instance of the Hidden case.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly GridSep _unique_Hidden = new _Hidden();

        /// <summary>
        /// Every call returns the shared Hidden instance. IsHidden and the tag code recognise this
        /// case with a type test.
        /// </summary>
        [DebuggerNonUserCode]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public static GridSep Hidden
        {
            [CompilationMapping(SourceConstructFlags.UnionCase, 1)]
            get { return _unique_Hidden; }
        }

        /// <summary>
        /// Tests if this is an instance of the Hidden case.
        /// </summary>
        [DebuggerNonUserCode]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public bool IsHidden { [DebuggerNonUserCode] get { return this is _Hidden; } }

        /// <summary>
        /// Builds a new instance of the Fixed case.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.UnionCase, 2)]
        public static GridSep NewFixed(Formulas.Formula item) { return new Fixed(item); }

        /// <summary>
        /// Adaptive case with no payload. It gets tag 0 as the fallback when an instance is neither
        /// Fixed nor Hidden.
        /// </summary>
        [Serializable]
        internal class _Adaptive : GridSep
        {
            [DebuggerNonUserCode]
            internal _Adaptive() { }
        }

        /// <summary>
        /// Hidden case with no payload, given tag 1 in hashing, equality and ordering.
        /// </summary>
        [Serializable]
        internal class _Hidden : GridSep
        {
            [DebuggerNonUserCode]
            internal _Hidden() { }
        }

        /// <summary>
        /// This class implements a tag type in a tagged union.
        /// </summary>
        [Serializable]
        public class Fixed : GridSep
        {
            /// <summary>
            /// Builds instances of the Fixed class.
            /// </summary>
            [DebuggerNonUserCode]
            internal Fixed(Formulas.Formula item) : base() { this.item = item; }

            /// <summary>
            /// Spacing formula of the Fixed case, set once by the constructor. Variables, hashing,
            /// equality and comparison read it directly.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly Formulas.Formula item;

            [CompilationMapping(SourceConstructFlags.Field, 2, 0)]
            [DebuggerNonUserCode]
            public Formulas.Formula Item { [DebuggerNonUserCode] get { return item; } }
        }

        /// <summary>
        /// The internal constructor keeps derived cases inside this assembly, so public code sees
        /// only the three cases declared here.
        /// </summary>
        [DebuggerNonUserCode]
        internal GridSep() { }

        /// <summary>
        /// FSUtils.ToStr.anyToString prints the case name and, for Fixed, the formula in structured form.
        /// </summary>
        public override string ToString()
        {
            return FSUtils.ToStr.anyToString(this);
        }

        /// <summary>
        /// Returns the variable characters of the Fixed spacing formula. Adaptive and Hidden return
        /// the empty set and add nothing to the union in AxisSettings.Variables.
        /// </summary>
        public Microsoft.FSharp.Collections.FSharpSet<char> Variables
        {
            get
            {
                GridSep _unityVar0 = this;

                // Both Hidden and Adaptive satisfy this test, because only a Fixed instance fails
                // the negated check. The cast in the else branch therefore always succeeds.
                if ((_unityVar0 is _Hidden) || !(_unityVar0 is Fixed))
                {
                    return Microsoft.FSharp.Collections.SetModule.Empty<char>();
                }
                else
                {
                    GridSep.Fixed h_ = (GridSep.Fixed)this;

                    return h_.item.Variables;
                }
            }
        }

        /// <summary>
        /// Uses F#'s generic equality comparer so that plain hashing agrees with structural
        /// hashing.
        /// </summary>
        public sealed override int GetHashCode()
        {
            return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
        }

        /// <summary>
        /// A Fixed value combines its formula's hash, taken with the given comparer, with tag 2.
        /// Adaptive returns 0 and Hidden returns 1.
        /// </summary>
        public int GetHashCode(IEqualityComparer comp)
        {
            if (this != null)
            {
                int num = 0;
                if (this is GridSep.Fixed)
                {
                    GridSep.Fixed fixed_ = (GridSep.Fixed)this;
                    num = 2;
                    // With num = 2, the shift term is (2 << 6) + (2 >> 2) = 128. The hash is
                    // -1640531527 + formula hash + 128.
                    return -1640531527 + (fixed_.item.GetHashCode(comp) + ((num << 6) + (num >> 2)));
                }
                // Only Adaptive or Hidden get here, and their tag is the hash.
                GridSep _unityVar0 = this;
                int num2;
                if (_unityVar0 is GridSep.Fixed)
                {
                    num2 = 2;
                }
                else if (_unityVar0 is GridSep._Hidden)
                {
                    num2 = 1;
                }
                else
                {
                    num2 = 0;
                }
                return num2;
            }
            return 0;
        }

        /// <summary>
        /// Structural equality. It returns false for non-GridSep arguments and for different tags.
        /// Two Fixed values compare their formulas with the supplied comparer.
        /// </summary>
        public bool Equals(object obj, IEqualityComparer comp)
        {
            if (this != null)
            {
                GridSep gridSep = obj as GridSep;
                if (gridSep != null)
                {
                    GridSep _unityVar0 = this;
                    int num;
                    if (_unityVar0 is GridSep.Fixed)
                    {
                        num = 2;
                    }
                    else if (_unityVar0 is GridSep._Hidden)
                    {
                        num = 1;
                    }
                    else
                    {
                        num = 0;
                    }
                    GridSep _unityVar2 = gridSep;
                    int num2;
                    if (_unityVar2 is GridSep.Fixed)
                    {
                        num2 = 2;
                    }
                    else if (_unityVar2 is GridSep._Hidden)
                    {
                        num2 = 1;
                    }
                    else
                    {
                        num2 = 0;
                    }
                    // Matching tags with Fixed on this side mean the other value is Fixed too, so
                    // the second cast cannot fail.
                    if (num == num2)
                    {
                        if (this is GridSep.Fixed)
                        {
                            GridSep.Fixed fixed_ = (GridSep.Fixed)this;
                            GridSep.Fixed fixed_2 = (GridSep.Fixed)gridSep;
                            return fixed_.item.Equals(fixed_2.item, comp);
                        }
                        return true;
                    }
                    return false;
                }
                return false;
            }
            return obj == null;
        }

        /// <summary>
        /// A null argument or a value of another type gives false. Otherwise the typed Equals
        /// decides, comparing Fixed formulas with their one-argument Equals.
        /// </summary>
        public sealed override bool Equals(object obj)
        {
            GridSep gridSep = obj as GridSep;
            if (gridSep != null)
            {
                return this.Equals(gridSep);
            }
            return false;
        }

        /// <summary>
        /// Ranks Adaptive &lt; Hidden &lt; Fixed by tag difference; for example, Adaptive against
        /// Hidden gives 0 - 1 = -1. Two Fixed values fall through to comparing their formulas with
        /// F#'s generic comparer. A null argument sorts below any instance, so the result is 1.
        /// </summary>
        public int CompareTo(GridSep obj)
        {
            if (this != null)
            {
                if (obj != null)
                {
                    GridSep _unityVar0 = this;
                    int num;
                    if (_unityVar0 is GridSep.Fixed)
                    {
                        num = 2;
                    }
                    else if (_unityVar0 is GridSep._Hidden)
                    {
                        num = 1;
                    }
                    else
                    {
                        num = 0;
                    }
                    GridSep _unityVar2 = obj;
                    int num2;
                    if (_unityVar2 is GridSep.Fixed)
                    {
                        num2 = 2;
                    }
                    else if (_unityVar2 is GridSep._Hidden)
                    {
                        num2 = 1;
                    }
                    else
                    {
                        num2 = 0;
                    }
                    // The difference of two tags in 0..2 stays within -2..2, so it is returned as
                    // the ordering result as it stands.
                    int num3 = num - num2;
                    if (num3 == 0)
                    {
                        if (this is GridSep.Fixed)
                        {
                            GridSep.Fixed fixed_ = (GridSep.Fixed)this;
                            GridSep.Fixed fixed_2 = (GridSep.Fixed)obj;
                            return fixed_.item.CompareTo(fixed_2.item, LanguagePrimitives.GenericComparer);
                        }
                        return 0;
                    }
                    return num3;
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
        /// The direct cast throws InvalidCastException for a non-null argument of another type. A
        /// null argument reaches the typed overload and gives 1.
        /// </summary>
        public int CompareTo(object obj)
        {
            return this.CompareTo((GridSep)obj);
        }

        /// <summary>
        /// Same tag ordering as CompareTo(GridSep), but two Fixed formulas are compared with the
        /// caller's comparer. The cast at the start throws for arguments of other types.
        /// </summary>
        public int CompareTo(object obj, IComparer comp)
        {
            GridSep gridSep = (GridSep)obj;
            if (this != null)
            {
                if ((GridSep)obj != null)
                {
                    GridSep _unityVar0 = this;
                    int num;
                    if (_unityVar0 is GridSep.Fixed)
                    {
                        num = 2;
                    }
                    else if (_unityVar0 is GridSep._Hidden)
                    {
                        num = 1;
                    }
                    else
                    {
                        num = 0;
                    }
                    GridSep _unityVar2 = gridSep;
                    int num2;
                    if (_unityVar2 is GridSep.Fixed)
                    {
                        num2 = 2;
                    }
                    else if (_unityVar2 is GridSep._Hidden)
                    {
                        num2 = 1;
                    }
                    else
                    {
                        num2 = 0;
                    }
                    int num3 = num - num2;
                    if (num3 == 0)
                    {
                        if (this is GridSep.Fixed)
                        {
                            GridSep.Fixed fixed_ = (GridSep.Fixed)this;
                            GridSep.Fixed fixed_2 = (GridSep.Fixed)gridSep;
                            return fixed_.item.CompareTo(fixed_2.item, comp);
                        }
                        return 0;
                    }
                    return num3;
                }
                return 1;
            }
            if ((GridSep)obj != null)
            {
                return -1;
            }
            return 0;
        }

        /// <summary>
        /// Typed equality with the same tag rules as the comparer overload. Fixed formulas are
        /// compared with their one-argument Equals, and a null argument gives false.
        /// </summary>
        public bool Equals(GridSep obj)
        {
            if (this != null)
            {
                if (obj != null)
                {
                    GridSep _unityVar0 = this;
                    int num;
                    if (_unityVar0 is GridSep.Fixed)
                    {
                        num = 2;
                    }
                    else if (_unityVar0 is GridSep._Hidden)
                    {
                        num = 1;
                    }
                    else
                    {
                        num = 0;
                    }
                    GridSep _unityVar2 = obj;
                    int num2;
                    if (_unityVar2 is GridSep.Fixed)
                    {
                        num2 = 2;
                    }
                    else if (_unityVar2 is GridSep._Hidden)
                    {
                        num2 = 1;
                    }
                    else
                    {
                        num2 = 0;
                    }
                    if (num == num2)
                    {
                        if (this is GridSep.Fixed)
                        {
                            GridSep.Fixed fixed_ = (GridSep.Fixed)this;
                            GridSep.Fixed fixed_2 = (GridSep.Fixed)obj;
                            return fixed_.item.Equals(fixed_2.item);
                        }
                        // Matching payload-free cases, meaning both Adaptive or both Hidden, are
                        // equal.
                        return true;
                    }
                    return false;
                }
                return false;
            }
            return obj == null;
        }
    }
}
