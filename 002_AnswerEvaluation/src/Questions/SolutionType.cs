/*
 * Models which kind of solution a question expects as a closed set of three cases: Formula with no
 * data, Real carrying a FloatPrecision, and Complex carrying a double precision. Callers obtain
 * values only through the Formula property and the NewReal and NewComplex factories, because every
 * constructor is internal. Equality, ordering and hashing all work the same way: first the case is
 * reduced to a tag (Formula 0, Real 1, Complex 2), and only when the tags match is the payload
 * compared. The typed Equals treats two NaN precisions as equal, while the comparer-based Equals
 * does not.
 */
using EduTypes;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Microsoft.FSharp.Core;

namespace Questions
{
    /// <summary>
    /// Subclasses outside this assembly cannot be created, so _Formula, Real and Complex are the
    /// only cases the type tests in the members below must handle.
    /// </summary>
    [Serializable]
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    [RequireQualifiedAccess]
    [DebuggerDisplay("{__DebugDisplay(),nq}")]
    [CompilationMapping(SourceConstructFlags.SumType)]
    public abstract class SolutionType : IEquatable<SolutionType>, IStructuralEquatable, IComparable<SolutionType>, IComparable, IStructuralComparable
    {
        /// <summary>
        /// Formula carries no data, so one shared instance is created when the type is loaded and
        /// reused for every Formula value.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly SolutionType _unique_Formula = new _Formula();
        [DebuggerNonUserCode]
        internal SolutionType()
        {

        }
        /// <summary>
        /// Returns the shared instance, so all Formula values are the same object and compare equal
        /// by reference as well as by Equals.
        /// </summary>
        [DebuggerNonUserCode]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public static SolutionType Formula
        {
            [CompilationMapping(SourceConstructFlags.UnionCase, 0)]
            get
            {
                return SolutionType._unique_Formula;
            }
        }
        /// <summary>
        /// Wraps the argument without checking it; a null item would only fail later, when
        /// comparison, equality or hashing calls into it.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.UnionCase, 1)]
        public static SolutionType NewReal(FloatPrecision item)
        {
            return new Real(item);
        }
        /// <summary>
        /// Stores the value as given, including NaN or negative numbers.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.UnionCase, 2)]
        public static SolutionType NewComplex(double _precision)
        {
            return new Complex(_precision);
        }

        public override string ToString()
        {
            // Prints the case name and its field through FSUtils.ToStr.anyToString, in F#
            // "%A" style.
            return FSUtils.ToStr.anyToString(this);
        }
        /// <summary>
        /// Orders by case first and by payload second, giving Formula &lt; Real &lt; Complex; a
        /// null argument sorts before any value.
        /// </summary>
        public int CompareTo(SolutionType obj)
        {
            if (this == null)
            {
                return (obj == null ? 0 : -1);
            }
            else
            {
                if (obj == null)
                {
                    return 1;
                }
                else
                {
                    // The tag is found by type tests, and any value that is neither Complex nor
                    // Real is taken as Formula (tag 0).
                    int num = this is SolutionType.Complex ? 2 : (this is SolutionType.Real ? 1 : 0);
                    int num2 = obj is SolutionType.Complex ? 2 : (obj is SolutionType.Real ? 1 : 0);
                    // The tag difference itself is returned when the cases differ, e.g. Real
                    // against Complex gives 1 - 2 = -1.
                    int num3 = num - num2;
                    if (num3 == 0)
                    {
                        SolutionType solutionType = this;
                        if (!(solutionType is SolutionType.Real))
                        {
                            if (!(solutionType is SolutionType.Complex))
                            {
                                // Two Formula values have no payload, so they are always equal in
                                // order.
                                return 0;
                            }
                            SolutionType.Complex complex = (SolutionType.Complex)this;
                            SolutionType.Complex complex2 = (SolutionType.Complex)obj;
                            IComparer genericComparer = LanguagePrimitives.GenericComparer;
                            double a = complex._precision;
                            double b = complex2._precision;
                            // The three explicit tests cover every ordinary double; none of them
                            // holds when either value is NaN.
                            if (a < b)
                            {
                                return -1;
                            }
                            if (a > b)
                            {
                                return 1;
                            }
                            if (a == b)
                            {
                                return 0;
                            }
                            // Reached only when a or b is NaN, leaving the ordering of NaN to the
                            // generic comparer.
                            return LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<double>(genericComparer, a, b);
                        }
                        else
                        {
                            SolutionType.Real real = (SolutionType.Real)this;
                            SolutionType.Real other = (SolutionType.Real)obj;
                            IComparer genericComparer = LanguagePrimitives.GenericComparer;
                            // Real payloads are ordered by FloatPrecision's own structural
                            // CompareTo with the default generic comparer.
                            return real.item.CompareTo(other.item, genericComparer);
                        }
                    }
                    else
                    {
                        return num3;
                    }
                }
            }
        }

        public int CompareTo(object obj)
        {
            // Any object that is not a SolutionType throws InvalidCastException here; null passes
            // the cast and yields 1.
            SolutionType other = (SolutionType)obj;
            return this.CompareTo(other);
        }
        /// <summary>
        /// Same ordering as CompareTo(SolutionType), but the supplied comparer is used for the Real
        /// payload and for the NaN fallback.
        /// </summary>
        public int CompareTo(object obj, IComparer comp)
        {
            SolutionType solutionType = (SolutionType)obj;
            if (this == null)
            {
                return ((solutionType == null) ? 0 : -1);
            }
            else
            {
                if (solutionType == null)
                {
                    return 1;
                }
                else
                {
                    int num = this is SolutionType.Complex ? 2 : (this is SolutionType.Real ? 1 : 0);
                    int num2 = solutionType is SolutionType.Complex ? 2 : (solutionType is SolutionType.Real ? 1 : 0);
                    int num3 = num - num2;
                    if (num3 == 0)
                    {
                        SolutionType solutionType2 = this;
                        if (!(solutionType2 is SolutionType.Real))
                        {
                            if (!(solutionType2 is SolutionType.Complex))
                            {
                                return 0;
                            }
                            SolutionType.Complex complex = (SolutionType.Complex)this;
                            SolutionType.Complex complex2 = (SolutionType.Complex)solutionType;
                            double a = complex._precision;
                            double b = complex2._precision;
                            if (a < b)
                            {
                                return -1;
                            }
                            if (a > b)
                            {
                                return 1;
                            }
                            if (a == b)
                            {
                                return 0;
                            }
                            // Only reached for NaN; the caller's comparer decides the result.
                            return LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<double>(comp, a, b);
                        }
                        else
                        {
                            SolutionType.Real real = (SolutionType.Real)this;
                            SolutionType.Real other = (SolutionType.Real)solutionType;
                            return real.item.CompareTo(other.item, comp);
                        }
                    }
                    else
                    {
                        return num3;
                    }
                }
            }
        }

        /// <summary>
        /// Mixes the case tag with the payload hash: tag t is turned into (t &lt;&lt; 6) + (t
        /// &gt;&gt; 2) and added to the payload hash and a fixed constant, with int overflow
        /// wrapping.
        /// </summary>
        public int GetHashCode(IEqualityComparer comp)
        {
            if (this == null)
            {
                return 0;
            }
            int num;
            SolutionType solutionType = this;
            if (!(solutionType is SolutionType.Real))
            {
                if (!(solutionType is SolutionType.Complex))
                {
                    // Only Formula reaches this branch, so the tag expression always yields 0 and
                    // every Formula value hashes to 0.
                    num = this is SolutionType.Complex ? 2 : (this is SolutionType.Real ? 1 : 0);
                }
                else
                {
                    SolutionType.Complex complex = (SolutionType.Complex)this;
                    num = 2;
                    // For tag 2, (2 << 6) + (2 >> 2) = 128 + 0 = 128, so the result is -1640531527
                    // + hash(precision) + 128.
                    num = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<double>(comp, complex._precision) + ((num << 6) + (num >> 2)));
                }
            }
            else
            {
                SolutionType.Real real = (SolutionType.Real)this;
                num = 1;
                // For tag 1, (1 << 6) + (1 >> 2) = 64 + 0 = 64, so the result is -1640531527 +
                // item's hash + 64.
                num = -1640531527 + (real.item.GetHashCode(comp) + ((num << 6) + (num >> 2)));
            }
            return num;
        }

        public sealed override int GetHashCode()
        {
            // Hashes with the same generic equality comparer that the structural members use by
            // default.
            return this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);
        }
        /// <summary>
        /// Structural equality: the cases must match, then the payloads are compared; an object
        /// that is not a SolutionType gives false rather than throwing.
        /// </summary>
        public bool Equals(object obj, IEqualityComparer comp)
        {
            if (this == null)
            {
                return (obj == null);
            }
            else
            {
                SolutionType solutionType = obj as SolutionType;
                if (solutionType == null)
                {
                    return false;
                }
                int num = this is SolutionType.Complex ? 2 : (this is SolutionType.Real ? 1 : 0);
                int num2 = solutionType is SolutionType.Complex ? 2 : (solutionType is SolutionType.Real ? 1 : 0);
                if (num == num2)
                {
                    SolutionType solutionType2 = this;
                    if (!(solutionType2 is SolutionType.Real))
                    {
                        if (!(solutionType2 is SolutionType.Complex))
                        {
                            return true;
                        }
                        SolutionType.Complex complex = (SolutionType.Complex)this;
                        SolutionType.Complex complex2 = (SolutionType.Complex)solutionType;
                        // Plain double equality, so two Complex values whose precision is NaN are
                        // unequal here, unlike in Equals(SolutionType).
                        return complex._precision == complex2._precision;
                    }
                    else
                    {
                        SolutionType.Real real = (SolutionType.Real)this;
                        SolutionType.Real real2 = (SolutionType.Real)solutionType;
                        // Real payloads are compared with the caller's comparer passed through.
                        return real.item.Equals(real2.item, comp);
                    }
                }
                else
                {
                    return false;
                }
            }
        }
        /// <summary>
        /// Typed equality: the same case test as above, but without a comparer, and NaN precisions
        /// count as equal.
        /// </summary>
        public bool Equals(SolutionType obj)
        {
            if (this == null)
            {
                return (obj == null);
            }
            else if (obj == null)
            {
                return false;
            }
            else
            {
                int num = this is SolutionType.Complex ? 2 : (this is SolutionType.Real ? 1 : 0);
                int num2 = obj is SolutionType.Complex ? 2 : (obj is SolutionType.Real ? 1 : 0);
                if (num == num2)
                {
                    SolutionType solutionType = this;
                    if (!(solutionType is SolutionType.Real))
                    {
                        if (!(solutionType is SolutionType.Complex))
                        {
                            return true;
                        }
                        SolutionType.Complex complex = (SolutionType.Complex)this;
                        SolutionType.Complex complex2 = (SolutionType.Complex)obj;
                        double precision = complex._precision;
                        double precision2 = complex2._precision;
                        // The NaN test makes Complex(NaN) equal to itself, so such values can be
                        // found again in hash-based collections.
                        return precision == precision2 || (double.IsNaN(precision) && double.IsNaN(precision2));
                    }
                    else
                    {
                        SolutionType.Real real = (SolutionType.Real)this;
                        SolutionType.Real second = (SolutionType.Real)obj;
                        // Real payloads use FloatPrecision's own Equals, with no comparer passed.
                        return real.item.Equals(second.item);
                    }
                }
                else
                {
                    return false;
                }
            }
        }
        public sealed override bool Equals(object obj)
        {
            // A null or non-SolutionType argument gives false; everything else goes to the typed
            // Equals.
            SolutionType solutionType = obj as SolutionType;
            return solutionType != null && this.Equals(solutionType);
        }
        /// <summary>
        /// The case class behind the shared Formula instance; it holds no fields, so all its
        /// instances are interchangeable.
        /// </summary>
        [Serializable]
        [SpecialName]
        [DebuggerDisplay("{__DebugDisplay(),nq}")]
        internal class _Formula : SolutionType
        {
            [DebuggerNonUserCode]
            internal _Formula()
            {

            }
        }
        /// <summary>
        /// Case holding a FloatPrecision payload, readable through Item.
        /// </summary>
        [Serializable]
        [SpecialName]
        [DebuggerDisplay("{__DebugDisplay(),nq}")]
        public class Real : SolutionType
        {
            /// <summary>
            /// Set once in the constructor and read directly by CompareTo, Equals and GetHashCode.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly FloatPrecision item;

            [DebuggerNonUserCode]
            internal Real(FloatPrecision item)
            {
                this.item = item;
            }
            [DebuggerNonUserCode]
            [CompilationMapping(SourceConstructFlags.Field, 1, 0)]
            public FloatPrecision Item
            {
                [DebuggerNonUserCode]
                get
                {
                    return this.item;
                }
            }
        }
        /// <summary>
        /// Case holding a double precision, exposed through the lowercase precision property.
        /// </summary>
        [Serializable]
        [SpecialName]
        [DebuggerDisplay("{__DebugDisplay(),nq}")]
        public class Complex : SolutionType
        {
            /// <summary>
            /// Read directly by the comparison, equality and hashing code; any double, including
            /// NaN, can be stored.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly double _precision;

            [DebuggerNonUserCode]
            internal Complex(double _precision)
            {
                this._precision = _precision;
            }
            [DebuggerNonUserCode]
            [CompilationMapping(SourceConstructFlags.Field, 2, 0)]
            public double precision
            {
                [DebuggerNonUserCode]
                get
                {
                    return this._precision;
                }
            }
        }
    }
}
