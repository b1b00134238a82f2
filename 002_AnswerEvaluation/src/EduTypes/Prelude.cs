/*
 * Defines two tagged-union types used when checking numeric answers: FloatPrecision, which states
 * how precise a student's final answer must be and turns that rule into an instruction sentence,
 * and FloatDisplay, which chooses how a double is formatted as text. Each case is a nested
 * subclass carrying its payload, identified by an integer tag; outside code builds values only
 * through the static New* factories or shared-instance properties, since the constructors are
 * internal. Ordering, equality and hashing check the tag first and only then the payload, so
 * values of different cases never compare equal and sort by tag. FloatPrecision hands same-case
 * comparison and typed equality to FloatComparisonHelpers, whereas FloatDisplay compares its int
 * payloads itself.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.InteropServices;
using Microsoft.FSharp.Core;
using AnswerEvaluation;


namespace EduTypes
{
    [Serializable]
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    [RequireQualifiedAccess]
    [DebuggerDisplay("{__DebugDisplay(),nq}")]
    public abstract partial class FloatPrecision: IEquatable<FloatPrecision>, IComparable<FloatPrecision>, IComparable, IStructuralEquatable, IStructuralComparable
    {
        /// <summary>
        /// Case number set by each subclass constructor: 0 SF, 1 DP, 2 StandardForm, 3 Absolute, 4
        /// Relative; comparison, hashing and equality all branch on it.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly int _tag;

        /// <summary>
        /// Internal, so only the nested case classes choose a tag; callers go through the New*
        /// factories.
        /// </summary>
        [DebuggerNonUserCode]
        internal FloatPrecision(int _tag) => this._tag = _tag;

        /// <summary>
        /// Factories return the base type, so callers switch on Tag or type-test the result to read
        /// the payload.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.UnionCase, 0)]
        public static FloatPrecision NewSF(int item) => new SF(item);

        [CompilationMapping(SourceConstructFlags.UnionCase, 1)]
        public static FloatPrecision NewDP(int item) => new DP(item);

        [CompilationMapping(SourceConstructFlags.UnionCase, 2)]
        public static FloatPrecision NewStandardForm(int _sf) => new StandardForm(_sf);

        /// <summary>
        /// No range check is made on the error; the double is stored as given and later printed
        /// as-is by Instruction.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.UnionCase, 3)]
        public static FloatPrecision NewAbsolute(double _error) => new Absolute(_error);

        /// <summary>
        /// Stored as a fraction: Instruction multiplies it by 100, so 0.25 reads as 25%.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.UnionCase, 4)]
        public static FloatPrecision NewRelative(double _relError) => new Relative(_relError);

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [DebuggerNonUserCode]
        public int Tag => _tag;

        /// <summary>
        /// Text comes from FSUtils.ToStr.anyToString, not from Instruction; use Instruction for
        /// student-facing wording.
        /// </summary>
        public override string ToString() => FSUtils.ToStr.anyToString(this);

        /// <summary>
        /// Cases sort by tag before payload, so any SF value sorts before any DP value (0 - 1 =
        /// -1); only when both tags match is payload ordering left to
        /// FloatComparisonHelpers.CompareFloatPrecision.
        /// </summary>
        public int CompareTo(FloatPrecision obj) => this == null ? (obj == null ? 0 : -1) : (obj == null ? 1 : _tag == obj._tag ? FloatComparisonHelpers.CompareFloatPrecision(this, obj, null) : _tag - obj._tag);

        /// <summary>
        /// The cast throws InvalidCastException when obj is not a FloatPrecision instead of
        /// returning a sign.
        /// </summary>
        public int CompareTo(object obj) => CompareTo((FloatPrecision) obj);

        /// <summary>
        /// Same tag-first rule as the typed overload, with the comparer forwarded to the helper for
        /// the same-case payload comparison.
        /// </summary>
        public int CompareTo(object obj, IComparer comp) => this == null ? (obj == null ? 0 : -1) : ((FloatPrecision) obj) == null ? 1 : _tag == ((FloatPrecision) obj)._tag ? FloatComparisonHelpers.CompareFloatPrecisionWithComparer(comp, this, (FloatPrecision) obj, null) : _tag - ((FloatPrecision) obj)._tag;

        /// <summary>
        /// Each case adds (tag &lt;&lt; 6) + (tag &gt;&gt; 2) to a fixed offset, then the payload
        /// or its hash: SF with 3 figures gives offset + 0 + 3, DP with 3 places gives offset + 64
        /// + 3, so equal payloads under different cases hash apart.
        /// </summary>
        public int GetHashCode(IEqualityComparer comp)
        {
            if (this == null)
                return 0;
            switch (Tag)
            {
                case 0: return -1640531527 + (((0 << 6) + (0 >> 2)) + ((FloatPrecision.SF)this).item);
                case 1: return -1640531527 + (((1 << 6) + (1 >> 2)) + ((FloatPrecision.DP)this).item);
                case 2: return -1640531527 + (((2 << 6) + (2 >> 2)) + ((FloatPrecision.StandardForm)this)._sf);
                // Double payloads are hashed through the supplied comparer rather than added
                // directly like the int payloads.
                case 3: return -1640531527 + (((3 << 6) + (3 >> 2)) + LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<double>(comp, ((FloatPrecision.Absolute)this)._error));
                case 4: return -1640531527 + (((4 << 6) + (4 >> 2)) + LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<double>(comp, ((FloatPrecision.Relative)this)._relError));
                default: return 0;
            }
        }

        /// <summary>
        /// Uses the generic equality comparer so the parameterless hash matches the structural
        /// overload's default.
        /// </summary>
        public sealed override int GetHashCode() => GetHashCode(LanguagePrimitives.GenericEqualityComparer);

        /// <summary>
        /// Payloads are compared here with == on the raw fields, while the typed Equals goes
        /// through FloatComparisonHelpers; the two overloads are separate paths.
        /// </summary>
        public bool Equals(object obj, IEqualityComparer comp)
        {
            if (this == null)
                return obj == null;
            else if (obj is FloatPrecision _other)
            {
                // Differing tags return false before any cast, which keeps the casts in the switch
                // from failing.
                if (_tag != _other._tag)
                    return false;
                else
                    switch (Tag)
                    {
                        case 0: return ((FloatPrecision.SF)this).item == ((FloatPrecision.SF)_other).item;
                        case 1: return ((FloatPrecision.DP)this).item == ((FloatPrecision.DP)_other).item;
                        case 2: return ((FloatPrecision.StandardForm)this)._sf == ((FloatPrecision.StandardForm)_other)._sf;
                        case 3: return ((FloatPrecision.Absolute)this)._error == ((FloatPrecision.Absolute)_other)._error;
                        case 4: return ((FloatPrecision.Relative)this)._relError == ((FloatPrecision.Relative)_other)._relError;
                        default: throw new InvalidOperationException();
                    }
            }
            else
                return false;
        }

        /// <summary>
        /// Builds the sentence shown to the student for this rule; isPlural turns "answer" into
        /// "answer(s)". For example SF 3 with isPlural false gives "Give your final answer to 3
        /// significant figures."
        /// </summary>
        public string Instruction(bool isPlural)
        {
            // The trailing space belongs to the prefix, so each case appends text starting
            // directly with "to" or "in".
            var r = "Give your final answer" + (isPlural ? "(s) " : " ");
            switch (this)
            {
                case SF sf:
                    // Only exactly 1 takes the singular "figure"; every other value, including 0,
                    // uses the plural.
                    if (sf.item == 1)
                        return r + "to 1 significant figure.";
                    else
                        return r + $"to {sf.item} significant figures.";
                case DP dp:
                    // Counts above one read as decimal places, 1 is singular, 0 means whole
                    // numbers, and negative counts name a power of ten.
                    if (dp.item > 1)
                        return r + $"to " + dp.item.ToString() + " decimal places.";
                    else if (dp.item == 1)
                        return r + "to 1 decimal place.";
                    else if (dp.item == 0)
                        return r + "to the nearest integer.";
                    else
                    {
                        // A negative count names the rounding unit: DP -2 gives (int)Math.Pow(10,
                        // 2) = 100, so the text is "to the nearest 100."
                        var _r = "to the nearest " + ((int) Math.Pow(10,-dp.item)).ToString() + ".";
                        return r + _r;
                    }
                case StandardForm stf:
                    var sfT = stf.sf == 1 ? "1 significant figure." : stf.sf.ToString() + " significant figures.";
                    return r + "in standard form to " + sfT;
                // The absolute and relative cases replace the "Give your final answer" prefix with
                // their own "Your final answer" wording, leaving r unused.
                case Absolute absE:
                    var aStr = isPlural ? "Your final answer(s) " : "Your final answer ";
                    return aStr + "should be at most " + absE.error.ToString() + " away from the true value.";
                case Relative relE:
                    var aStr2 = isPlural ? "Your final answer(s) " : "Your final answer ";
                    var tot = aStr2 + "should be at most ";
                    // relError is a fraction: 0.25 * 100.0 prints as 25, giving "...at most 25%
                    // away from the true value."
                    return tot + (relE.relError * 100.0).ToString() + "% away from the true value.";
                default: throw new InvalidOperationException();
            }
        }

        /// <summary>
        /// Equal tags are required before FloatComparisonHelpers.FloatPrecisionEquals compares
        /// payloads; a null argument gives false.
        /// </summary>
        public bool Equals(FloatPrecision obj) => this == null ? obj == null : (obj == null ? false : _tag == obj._tag ? FloatComparisonHelpers.FloatPrecisionEquals(this, obj, null) : false);

        /// <summary>
        /// The as cast turns null or a non-FloatPrecision into false before the typed Equals is
        /// reached.
        /// </summary>
        public sealed override bool Equals(object obj)
        {
            var tmp = obj as FloatPrecision;
            return tmp != null && Equals(tmp);
        }

        /// <summary>
        /// Significant-figures case, tag 0; Item is the number of figures to keep.
        /// </summary>
        [Serializable]
        [DebuggerDisplay("{__DebugDisplay(),nq}")]
        public class SF : FloatPrecision
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly int item;

            [DebuggerNonUserCode]
            internal SF(int item) : base(0) => this.item = item;

            [DebuggerNonUserCode]
            [CompilationMapping(SourceConstructFlags.Field, 0, 0)]
            public int Item => item;

        }

        /// Decimal place, including zero and negative.
        [Serializable]
        [DebuggerDisplay("{__DebugDisplay(),nq}")]
        public class DP : FloatPrecision
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly int item;

            /// <summary>
            /// Tag 1; a zero or negative item is read by Instruction as nearest integer or nearest
            /// power of ten.
            /// </summary>
            [DebuggerNonUserCode]
            internal DP(int item) : base(1) => this.item = item;

            [DebuggerNonUserCode]
            [CompilationMapping(SourceConstructFlags.Field, 1, 0)]
            public int Item => item;
        }

        /// <summary>
        /// Standard-form case, tag 2; the payload, exposed as sf, is the significant-figure count
        /// named in the instruction.
        /// </summary>
        [Serializable]
        [DebuggerDisplay("{__DebugDisplay(),nq}")]
        public class StandardForm : FloatPrecision
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly int _sf;

            [DebuggerNonUserCode]
            internal StandardForm(int _sf) : base(2) => this._sf = _sf;

            [DebuggerNonUserCode]
            [CompilationMapping(SourceConstructFlags.Field, 2, 0)]
            public int sf => _sf;
        }

        /// Absolute precision: value should be within the specified value of the true answer
        [Serializable]
        [DebuggerDisplay("{__DebugDisplay(),nq}")]
        public class Absolute : FloatPrecision
        {
            /// <summary>
            /// Largest allowed distance from the true value, in the answer's own units.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly double _error;

            [DebuggerNonUserCode]
            internal Absolute(double _error) : base(3) => this._error = _error;

            [DebuggerNonUserCode]
            [CompilationMapping(SourceConstructFlags.Field, 3, 0)]
            public double error => _error;
        }

        /// Relative precision: value should be within this percentage of the true answer.
        [Serializable]
        [DebuggerDisplay("{__DebugDisplay(),nq}")]
        public class Relative : FloatPrecision
        {
            /// <summary>
            /// Allowed error as a fraction of the true value.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly double _relError;

            [DebuggerNonUserCode]
            internal Relative(double _relError) : base(4) => this._relError = _relError;

            [DebuggerNonUserCode]
            [CompilationMapping(SourceConstructFlags.Field, 4, 0)]
            public double relError => _relError;
        }
    }

    /// <summary>
    /// Chooses how a double becomes text; tags are 0 default, 1 DP, 2 SF and 3 system, with the
    /// payload-free cases 0 and 3 held as shared instances.
    /// </summary>
    [Serializable]
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    [DebuggerDisplay("{__DebugDisplay(),nq}")]
    public class FloatDisplay : IEquatable<FloatDisplay>, IComparable<FloatDisplay>, IComparable, IStructuralEquatable, IStructuralComparable
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly int _tag;

        /// <summary>
        /// Shared instance behind DefaultFloatDisplay, so every default value is the same
        /// reference.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly FloatDisplay _unique_DefaultFloatDisplay = new FloatDisplay(0);

        /// <summary>
        /// Shared instance for tag 3 behind SystemFloatDisplay.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly FloatDisplay _unique_SystemFloatDisplay = new FloatDisplay(3);

        /// <summary>
        /// Internal; outside code gets cases from NewDP, NewSF and the two static properties.
        /// </summary>
        [DebuggerNonUserCode]
        internal FloatDisplay(int _tag) => this._tag = _tag;

        [CompilationMapping(SourceConstructFlags.UnionCase, 1)]
        public static FloatDisplay NewDP(int item) => new DP(item);

        [CompilationMapping(SourceConstructFlags.UnionCase, 2)]
        public static FloatDisplay NewSF(int item) => new SF(item);

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [DebuggerNonUserCode]
        [CompilationMapping(SourceConstructFlags.UnionCase, 0)]
        public static FloatDisplay DefaultFloatDisplay => _unique_DefaultFloatDisplay;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [DebuggerNonUserCode]
        [CompilationMapping(SourceConstructFlags.UnionCase, 3)]
        public static FloatDisplay SystemFloatDisplay => _unique_SystemFloatDisplay;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [DebuggerNonUserCode]
        public int Tag => _tag;

        public override string ToString() => FSUtils.ToStr.anyToString(this);

        /// <summary>
        /// Orders by tag first, so Default &lt; DP &lt; SF &lt; System; within DP or SF the int
        /// payloads decide, and the payload-free cases compare as 0 with themselves.
        /// </summary>
        public int CompareTo(FloatDisplay obj)
        {
            if (this == null)
                return obj == null ? 0 : -1;
            if (obj == null)
                return 1;
            if (_tag != obj._tag)
                return _tag - obj._tag;
            switch (Tag)
            {
                case 1: return ((FloatDisplay.DP)this).item.CompareTo(((FloatDisplay.DP)obj).item);
                case 2: return ((FloatDisplay.SF)this).item.CompareTo(((FloatDisplay.SF)obj).item);
                default: return 0;
            }
        }

        public int CompareTo(object obj) => CompareTo((FloatDisplay) obj);

        /// <summary>
        /// Mirrors the typed CompareTo; the comparer goes unused because the payloads are plain
        /// ints.
        /// </summary>
        public int CompareTo(object obj, IComparer comp)
        {
            var other = (FloatDisplay) obj;
            if (this == null)
                return other == null ? 0 : -1;
            if (other == null)
                return 1;
            if (_tag != other._tag)
                return _tag - other._tag;
            switch (Tag)
            {
                case 1: return ((FloatDisplay.DP)this).item.CompareTo(((FloatDisplay.DP)other).item);
                case 2: return ((FloatDisplay.SF)this).item.CompareTo(((FloatDisplay.SF)other).item);
                default: return 0;
            }
        }

        /// <summary>
        /// DP and SF use the same tag mixing as FloatPrecision, giving offset + 64 + item and
        /// offset + 128 + item; the payload-free cases hash to their tag, 0 or 3.
        /// </summary>
        public int GetHashCode(IEqualityComparer comp)
        {
            if (this == null)
                return 0;
            switch (Tag)
            {
                case 1: return -1640531527 + (((1 << 6) + (1 >> 2)) + ((FloatDisplay.DP)this).item);
                case 2: return -1640531527 + (((2 << 6) + (2 >> 2)) + ((FloatDisplay.SF)this).item);
                default: return _tag;
            }
        }

        public sealed override int GetHashCode() => GetHashCode(LanguagePrimitives.GenericEqualityComparer);

        /// <summary>
        /// Tags 0 and 3 carry no payload, so a matching tag alone makes them equal.
        /// </summary>
        public bool Equals(object obj, IEqualityComparer comp)
        {
            if (this == null)
                return obj == null;
            else if (obj is FloatDisplay _other)
            {
                if (_tag != _other._tag)
                    return false;
                else
                    switch (Tag)
                    {
                        case 0: return true;
                        case 1: return ((FloatDisplay.DP)this).item == ((FloatDisplay.DP)_other).item;
                        case 2: return ((FloatDisplay.SF)this).item == ((FloatDisplay.SF)_other).item;
                        case 3: return true;
                        default: throw new InvalidOperationException();
                    }
            }
            else
                return false;
        }

        /// <summary>
        /// Formats f by case; only the system case prints the full double, the others round first.
        /// </summary>
        public string Display(double f)
        {
            switch (Tag)
            {
                case 0: 
                    // Rounds to two decimal places with halves away from zero and prints with the
                    // invariant culture, so 3.14159 becomes "3.14" and 7.126 becomes "7.13".
                    var x = Math.Round (f, 2, MidpointRounding.AwayFromZero);
                    return x.ToString(System.Globalization.CultureInfo.InvariantCulture);
                // Decimal-place formatting is delegated to FloatDisplayModule.displayDecimalPlaces
                // with the stored count.
                case 1: return FloatDisplayModule.displayDecimalPlaces(((FloatDisplay.DP)this).item, f);
                case 2:
                    // lgf is the power of ten of the leading digit; zero has no logarithm, so it
                    // is given exponent 0.
                    var lgf = f == 0.0 ? 0.0 : System.Math.Floor (Math.Log10(Math.Abs(f)));
                    var sf = ((FloatDisplay.SF)this).item;
                    // Converts significant figures to decimal places: 1234.5 with 3 figures has
                    // lgf = 3, so dp = 3 - 1 - 3 = -1; 0.00456 with 2 figures has lgf = -3, so dp
                    // = 2 - 1 + 3 = 4; 0 with 3 figures gives dp = 2.
                    var dp = sf - 1 - (int)lgf;
                    return FloatDisplayModule.displayDecimalPlaces(dp, f);
                // Invariant culture keeps the decimal separator a dot whatever the machine's
                // locale.
                case 3: return f.ToString(System.Globalization.CultureInfo.InvariantCulture);
                default: throw new InvalidOperationException();
            }
        }

        /// <summary>
        /// Needs the same tag and, for DP and SF, the same int; Default and System equal only
        /// themselves.
        /// </summary>
        public bool Equals(FloatDisplay obj)
        {
            if (this == null)
                return obj == null;
            if (obj == null || _tag != obj._tag)
                return false;
            switch (Tag)
            {
                case 1: return ((FloatDisplay.DP)this).item == ((FloatDisplay.DP)obj).item;
                case 2: return ((FloatDisplay.SF)this).item == ((FloatDisplay.SF)obj).item;
                default: return true;
            }
        }

        public sealed override bool Equals(object obj)
        {
            var tmp = obj as FloatDisplay;
            return tmp != null && Equals(tmp);
        }

        /// <summary>
        /// Decimal-places display case, tag 1; Item is passed straight to displayDecimalPlaces.
        /// </summary>
        [Serializable]
        [DebuggerDisplay("{__DebugDisplay(),nq}")]
        public class DP : FloatDisplay
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly int item;

            [DebuggerNonUserCode]
            internal DP(int item) : base(1) => this.item = item;

            [DebuggerNonUserCode]
            [CompilationMapping(SourceConstructFlags.Field, 1, 0)]
            public int Item => item;
        }

        /// <summary>
        /// Significant-figures display case, tag 2; Display turns Item into a decimal-place count
        /// before formatting.
        /// </summary>
        [Serializable]
        [DebuggerDisplay("{__DebugDisplay(),nq}")]
        public class SF : FloatDisplay
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly int item;

            [DebuggerNonUserCode]
            internal SF(int item) : base(2) => this.item = item;

            [DebuggerNonUserCode]
            [CompilationMapping(SourceConstructFlags.Field, 2, 0)]
            public int Item => item;
        }
    }
}
