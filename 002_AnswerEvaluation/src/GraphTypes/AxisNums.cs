/*
 * Describes how many gridlines or labels an axis gets, as a closed set of three cases: Adaptive
 * and Hidden, which carry no data, and Fixed, which wraps a formula. Code outside the assembly
 * gets values only through the static Adaptive and Hidden properties or NewFixed, because every
 * constructor is internal. Variables reports which formula variables a Fixed case depends on, and
 * AxisSettings merges that set with its other variable sets. Equality, hashing and ordering all
 * rank the cases by a tag (Adaptive 0, Hidden 1, Fixed 2) and look at the wrapped formula only
 * when both sides are Fixed.
 */
using System;
using System.Collections;
using System.Diagnostics;
using Microsoft.FSharp.Core;

namespace GraphTypes
{
    /// <summary>
    /// Union type for specifying the number of gridlines/labels on the axis
    /// </summary>
    [CompilationMapping(SourceConstructFlags.SumType)]
    [Serializable]
    [RequireQualifiedAccess]
    public abstract class AxisNums : IEquatable<AxisNums>, IStructuralEquatable, IComparable<AxisNums>, IComparable, IStructuralComparable
    {
        /// <summary>
        /// The unique instance of the Adaptive case.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly AxisNums _unique_Adaptive = new _Adaptive();

        /// <summary>
        /// Every call returns the same static instance. Equals still compares by case tag, so two
        /// Adaptive values are equal even if they are different objects.
        /// </summary>
        [DebuggerNonUserCode]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public static AxisNums Adaptive
        {
            [CompilationMapping(SourceConstructFlags.UnionCase, 0)]
            get { return _unique_Adaptive; }
        }

        /// <summary>
        /// The unique instance of the Hidden case.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly AxisNums _unique_Hidden = new _Hidden();

        /// <summary>
        /// Every call returns the shared Hidden instance. IsHidden and the tag code below identify
        /// this case with a type test, not by reference.
        /// </summary>
        [DebuggerNonUserCode]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public static AxisNums Hidden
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
        public static AxisNums NewFixed(Formulas.Formula item) { return new Fixed(item); }

        /// <summary>
        /// Adaptive case with no payload. The hash, equality and ordering code gives it tag 0 as
        /// the fallback when an instance is neither Fixed nor Hidden.
        /// </summary>
        [Serializable]
        internal class _Adaptive : AxisNums
        {
            [DebuggerNonUserCode]
            internal _Adaptive() { }
        }

        /// <summary>
        /// Hidden case with no payload, given tag 1 in hashing, equality and ordering.
        /// </summary>
        [Serializable]
        internal class _Hidden : AxisNums
        {
            [DebuggerNonUserCode]
            internal _Hidden() { }
        }

        /// <summary>
        /// This class implements a tag type in a tagged union.
        /// </summary>
        [Serializable]
        public class Fixed : AxisNums
        {
            /// <summary>
            /// Builds instances of the Fixed class.
            /// </summary>
            [DebuggerNonUserCode]
            internal Fixed(Formulas.Formula item) : base() { this.item = item; }

            /// <summary>
            /// Formula payload of the Fixed case, assigned once in the constructor. Variables,
            /// hashing, equality and comparison read this field directly.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly Formulas.Formula item;

            [CompilationMapping(SourceConstructFlags.Field, 2, 0)]
            [DebuggerNonUserCode]
            public Formulas.Formula Item { [DebuggerNonUserCode] get { return item; } }
        }

        /// <summary>
        /// The constructor is internal, so only types inside this assembly can derive new cases.
        /// Public callers are limited to the three cases declared here.
        /// </summary>
        [DebuggerNonUserCode]
        internal AxisNums() { }

        /// <summary>
        /// FSUtils.ToStr.anyToString prints the case name and, for Fixed, the formula in structured form.
        /// </summary>
        public override string ToString()
        {
            return FSUtils.ToStr.anyToString(this);
        }


        /// <summary>
        /// Returns the set of formula variable characters this setting depends on. A Fixed case
        /// returns its formula's Variables, and Adaptive and Hidden return the empty set, so they
        /// add nothing when AxisSettings takes the union.
        /// </summary>
        public Microsoft.FSharp.Collections.FSharpSet<char> Variables
        {
            get
            {
                AxisNums _unityVar0 = this;

                // The test is true for both Hidden and Adaptive, because only a Fixed instance
                // fails the negated check. That means the cast in the else branch always succeeds.
                if ((_unityVar0 is _Hidden) || !(_unityVar0 is Fixed))
                {
                    return Microsoft.FSharp.Collections.SetModule.Empty<char>();
                }
                else
                {
                    AxisNums.Fixed h_ = (AxisNums.Fixed)this;

                    return h_.item.Variables;
                }
            }
        }

        /// <summary>
        /// Delegates to the comparer overload using F#'s generic equality comparer, so plain .NET
        /// hashing and F# structural hashing give the same value.
        /// </summary>
        public sealed override int GetHashCode()
        {
            return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
        }

        /// <summary>
        /// Structural hash. A Fixed value mixes its formula's hash, taken with the supplied
        /// comparer, with its tag. Adaptive and Hidden return their tag directly, so they hash to 0
        /// and 1.
        /// </summary>
        public int GetHashCode(IEqualityComparer comp)
        {
            if (this != null)
            {
                int num = 0;
                if (this is AxisNums.Fixed)
                {
                    AxisNums.Fixed fixed_ = (AxisNums.Fixed)this;
                    num = 2;
                    // With num = 2, (2 << 6) + (2 >> 2) = 128 + 0 = 128. The result is therefore
                    // -1640531527 + formula hash + 128.
                    return -1640531527 + (fixed_.item.GetHashCode(comp) + ((num << 6) + (num >> 2)));
                }
                // Only Adaptive or Hidden get here, and their hash is simply their tag.
                AxisNums _unityVar0 = this;
                int num2;
                if (_unityVar0 is AxisNums.Fixed)
                {
                    num2 = 2;
                }
                else if (_unityVar0 is AxisNums._Hidden)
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
        /// Structural equality used by F# collections. It returns false when obj is not an AxisNums
        /// or when the tags differ. Two Fixed values compare their formulas with the supplied
        /// comparer.
        /// </summary>
        public bool Equals(object obj, IEqualityComparer comp)
        {
            if (this != null)
            {
                AxisNums axisNums = obj as AxisNums;
                if (axisNums != null)
                {
                    AxisNums _unityVar0 = this;
                    int num;
                    if (_unityVar0 is AxisNums.Fixed)
                    {
                        num = 2;
                    }
                    else if (_unityVar0 is AxisNums._Hidden)
                    {
                        num = 1;
                    }
                    else
                    {
                        num = 0;
                    }
                    AxisNums _unityVar2 = axisNums;
                    int num2;
                    if (_unityVar2 is AxisNums.Fixed)
                    {
                        num2 = 2;
                    }
                    else if (_unityVar2 is AxisNums._Hidden)
                    {
                        num2 = 1;
                    }
                    else
                    {
                        num2 = 0;
                    }
                    // Equal tags with Fixed on this side mean the other side is Fixed as well, so
                    // the second cast cannot fail.
                    if (num == num2)
                    {
                        if (this is AxisNums.Fixed)
                        {
                            AxisNums.Fixed fixed_ = (AxisNums.Fixed)this;
                            AxisNums.Fixed fixed_2 = (AxisNums.Fixed)axisNums;
                            return fixed_.item.Equals(fixed_2.item, comp);
                        }
                        // Two Adaptive values, or two Hidden values, are equal because there is no
                        // payload to compare.
                        return true;
                    }
                    return false;
                }
                return false;
            }
            return obj == null;
        }

        /// <summary>
        /// A null argument or a value of another type gives false. Otherwise it defers to the typed
        /// Equals, which compares Fixed formulas with their one-argument Equals rather than a
        /// comparer.
        /// </summary>
        public sealed override bool Equals(object obj)
        {
            AxisNums axisNums = obj as AxisNums;
            if (axisNums != null)
            {
                return this.Equals(axisNums);
            }
            return false;
        }

        /// <summary>
        /// Orders by tag first, giving Adaptive &lt; Hidden &lt; Fixed; for example, Hidden against
        /// Fixed returns 1 - 2 = -1. Only two Fixed values go on to compare their formulas, using
        /// F#'s generic comparer. A null argument sorts below any instance, so the method returns
        /// 1.
        /// </summary>
        public int CompareTo(AxisNums obj)
        {
            if (this != null)
            {
                if (obj != null)
                {
                    AxisNums _unityVar0 = this;
                    int num;
                    if (_unityVar0 is AxisNums.Fixed)
                    {
                        num = 2;
                    }
                    else if (_unityVar0 is AxisNums._Hidden)
                    {
                        num = 1;
                    }
                    else
                    {
                        num = 0;
                    }
                    AxisNums _unityVar2 = obj;
                    int num2;
                    if (_unityVar2 is AxisNums.Fixed)
                    {
                        num2 = 2;
                    }
                    else if (_unityVar2 is AxisNums._Hidden)
                    {
                        num2 = 1;
                    }
                    else
                    {
                        num2 = 0;
                    }
                    // Tags range from 0 to 2, so the difference is always between -2 and 2.
                    // Returning it directly is a valid sign-based comparison result.
                    int num3 = num - num2;
                    if (num3 == 0)
                    {
                        if (this is AxisNums.Fixed)
                        {
                            AxisNums.Fixed fixed_ = (AxisNums.Fixed)this;
                            AxisNums.Fixed fixed_2 = (AxisNums.Fixed)obj;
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
        /// Casts directly, so a non-null argument of another type throws InvalidCastException. A
        /// null argument reaches the typed overload and yields 1.
        /// </summary>
        public int CompareTo(object obj)
        {
            return this.CompareTo((AxisNums)obj);
        }

        /// <summary>
        /// Same ordering as CompareTo(AxisNums), except that two Fixed formulas are compared with
        /// the caller's comparer. The cast at the start throws for arguments of any other type.
        /// </summary>
        public int CompareTo(object obj, IComparer comp)
        {
            AxisNums axisNums = (AxisNums)obj;
            if (this != null)
            {
                if ((AxisNums)obj != null)
                {
                    AxisNums _unityVar0 = this;
                    int num;
                    if (_unityVar0 is AxisNums.Fixed)
                    {
                        num = 2;
                    }
                    else if (_unityVar0 is AxisNums._Hidden)
                    {
                        num = 1;
                    }
                    else
                    {
                        num = 0;
                    }
                    AxisNums _unityVar2 = axisNums;
                    int num2;
                    if (_unityVar2 is AxisNums.Fixed)
                    {
                        num2 = 2;
                    }
                    else if (_unityVar2 is AxisNums._Hidden)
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
                        if (this is AxisNums.Fixed)
                        {
                            AxisNums.Fixed fixed_ = (AxisNums.Fixed)this;
                            AxisNums.Fixed fixed_2 = (AxisNums.Fixed)axisNums;
                            return fixed_.item.CompareTo(fixed_2.item, comp);
                        }
                        return 0;
                    }
                    return num3;
                }
                return 1;
            }
            if ((AxisNums)obj != null)
            {
                return -1;
            }
            return 0;
        }

        /// <summary>
        /// Typed equality that follows the same tag rules as the comparer overload. Fixed payloads
        /// are compared with the formula's one-argument Equals, and a null argument gives false.
        /// </summary>
        public bool Equals(AxisNums obj)
        {
            if (this != null)
            {
                if (obj != null)
                {
                    AxisNums _unityVar0 = this;
                    int num;
                    if (_unityVar0 is AxisNums.Fixed)
                    {
                        num = 2;
                    }
                    else if (_unityVar0 is AxisNums._Hidden)
                    {
                        num = 1;
                    }
                    else
                    {
                        num = 0;
                    }
                    AxisNums _unityVar2 = obj;
                    int num2;
                    if (_unityVar2 is AxisNums.Fixed)
                    {
                        num2 = 2;
                    }
                    else if (_unityVar2 is AxisNums._Hidden)
                    {
                        num2 = 1;
                    }
                    else
                    {
                        num2 = 0;
                    }
                    if (num == num2)
                    {
                        if (this is AxisNums.Fixed)
                        {
                            AxisNums.Fixed fixed_ = (AxisNums.Fixed)this;
                            AxisNums.Fixed fixed_2 = (AxisNums.Fixed)obj;
                            return fixed_.item.Equals(fixed_2.item);
                        }
                        // Matching tags without a payload, meaning both Adaptive or both Hidden,
                        // are equal.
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
