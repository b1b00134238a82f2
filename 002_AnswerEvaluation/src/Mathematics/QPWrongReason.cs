/*
 * Models the reasons an answer can be marked wrong as a tagged union, where every value carries an
 * integer tag that identifies its case. Cases without data are shared singleton instances, and the
 * tags 1, 8 and 13 are built only by nested subclasses that carry an int or an
 * FPNotSatisfiedReason payload. Equality, ordering and hashing all check the tag first, then cast
 * both sides to the subclass that the tag implies and compare the payload. UserMessage maps each
 * case to a fixed English sentence, or to the payload's own message for tag 13.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.Globalization;
using Microsoft.FSharp.Core;
namespace Mathematics{
[Serializable]
public class QPWrongReason : IEquatable<QPWrongReason>, IStructuralEquatable, IComparable<QPWrongReason>, IComparable, IStructuralComparable{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal readonly int _tag;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal static readonly QPWrongReason _unique_Empty = new QPWrongReason(0);
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal static readonly QPWrongReason _unique_WrongNum = new QPWrongReason(2);
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal static readonly QPWrongReason _unique_WrongEq = new QPWrongReason(3);
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal static readonly QPWrongReason _unique_WrongFormula = new QPWrongReason(4);
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal static readonly QPWrongReason _unique_WrongRatio = new QPWrongReason(5);
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal static readonly QPWrongReason _unique_WrongNumAnswers = new QPWrongReason(6);
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal static readonly QPWrongReason _unique_MoreThan1FreeVar = new QPWrongReason(7);
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal static readonly QPWrongReason _unique_WrongOption = new QPWrongReason(9);
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal static readonly QPWrongReason _unique_WrongNumOptions = new QPWrongReason(10);
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal static readonly QPWrongReason _unique_InvalidCombination = new QPWrongReason(11);
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal static readonly QPWrongReason _unique_WrongOrder = new QPWrongReason(12);
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal static readonly QPWrongReason _unique_WrongSizeMatrix = new QPWrongReason(14);

    /// <summary>
    /// The constructor is internal, so outside code gets instances only from the static properties
    /// and the factory methods, which keeps tags and subclasses paired.
    /// </summary>
    internal QPWrongReason(int _tag) {this._tag = _tag;}

    /// <summary>
    /// Any int is accepted, including zero or negative counts, and each call allocates a new
    /// instance.
    /// </summary>
    public static QPWrongReason NewNumWrongItems(int _num) {return new NumWrongItems(_num);}
    public static QPWrongReason NewNanswersAreRight(int _num) {return new NanswersAreRight(_num);}
    public static QPWrongReason NewFPNotSatisfied(FPNotSatisfiedReason _reason) {return new FPNotSatisfied(_reason);}

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public int Tag {get {return _tag;}}

    public override string ToString() => FSUtils.ToStr.anyToString(this);

    [DebuggerBrowsable(DebuggerBrowsableState.Never)] public static QPWrongReason Empty {get{return _unique_Empty;}}
    [DebuggerBrowsable(DebuggerBrowsableState.Never)] public static QPWrongReason WrongNum {get{return _unique_WrongNum;}}
    [DebuggerBrowsable(DebuggerBrowsableState.Never)] public static QPWrongReason WrongEq {get{return _unique_WrongEq;}}
    [DebuggerBrowsable(DebuggerBrowsableState.Never)] public static QPWrongReason WrongFormula {get{return _unique_WrongFormula;}}
    [DebuggerBrowsable(DebuggerBrowsableState.Never)] public static QPWrongReason WrongRatio {get{return _unique_WrongRatio;}}
    [DebuggerBrowsable(DebuggerBrowsableState.Never)] public static QPWrongReason WrongNumAnswers {get{return _unique_WrongNumAnswers;}}
    [DebuggerBrowsable(DebuggerBrowsableState.Never)] public static QPWrongReason MoreThan1FreeVar {get{return _unique_MoreThan1FreeVar;}}
    [DebuggerBrowsable(DebuggerBrowsableState.Never)] public static QPWrongReason WrongOption {get{return _unique_WrongOption;}}
    [DebuggerBrowsable(DebuggerBrowsableState.Never)] public static QPWrongReason WrongNumOptions {get{return _unique_WrongNumOptions;}}
    [DebuggerBrowsable(DebuggerBrowsableState.Never)] public static QPWrongReason InvalidCombination {get{return _unique_InvalidCombination;}}
    [DebuggerBrowsable(DebuggerBrowsableState.Never)] public static QPWrongReason WrongOrder {get{return _unique_WrongOrder;}}
    [DebuggerBrowsable(DebuggerBrowsableState.Never)] public static QPWrongReason WrongSizeMatrix {get{return _unique_WrongSizeMatrix;}}

    [Serializable]
    public class NumWrongItems : QPWrongReason {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly int _num;
        /// <summary>
        /// The subclass fixes its tag to 1 so that the switches elsewhere can cast safely on that
        /// tag.
        /// </summary>
        internal NumWrongItems (int _num):base(1){this._num = _num;}
    }
    [Serializable]
    public class NanswersAreRight : QPWrongReason {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly int _num;
        internal NanswersAreRight (int _num):base(8){this._num = _num;}
    }
    [Serializable]
    public class FPNotSatisfied : QPWrongReason {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly FPNotSatisfiedReason _reason;
        internal FPNotSatisfied (FPNotSatisfiedReason _reason):base(13){this._reason = _reason;}
    }

    public int CompareTo(QPWrongReason obj) {
        if (obj == null) return 1;
        // Values of different cases are ordered by tag number. For example, Empty (0) sorts before
        // NumWrongItems (1), which sorts before WrongNum (2). The tags are small, so the
        // subtraction cannot overflow.
        if (_tag != obj._tag) return _tag - obj._tag;
        switch (Tag) {
            case 1: return ((NumWrongItems) this)._num.CompareTo(((NumWrongItems) obj)._num);
            case 8: return ((NanswersAreRight) this)._num.CompareTo(((NanswersAreRight) obj)._num);
            // This overload compares the payload with the F# generic comparer, while the
            // IStructuralComparable overload below passes on the comparer it was given.
            case 13: return ((FPNotSatisfied) this)._reason.CompareTo(((FPNotSatisfied)obj)._reason, LanguagePrimitives.GenericComparer);
            default: return 0;
        }
    }
    /// <summary>
    /// A non-null argument of another type throws InvalidCastException, while null reaches the
    /// typed overload and returns 1.
    /// </summary>
    public int CompareTo(object obj) {return CompareTo((QPWrongReason) obj);}

    public int CompareTo(object obj, IComparer comp) {
        // The hard cast means a foreign type throws here instead of producing an ordering.
        QPWrongReason obj_ = (QPWrongReason) obj;
        if (obj_ == null) return 1;
        if (_tag != obj_._tag) return _tag - obj_._tag;
        switch (Tag) {
            case 1: return ((NumWrongItems) this)._num.CompareTo(((NumWrongItems) obj_)._num);
            case 8: return ((NanswersAreRight) this)._num.CompareTo(((NanswersAreRight) obj_)._num);
            case 13: return ((FPNotSatisfied) this)._reason.CompareTo(((FPNotSatisfied)obj_)._reason, comp);
            default: return 0;
        }
    }
    public int GetHashCode(IEqualityComparer comp) {
        int tmp;
        switch (Tag) {
            case 1:
                tmp = 1;
                // The tag is mixed in as (tag << 6) + (tag >> 2). For tag 1 that is 64 + 0, so a
                // count of 5 hashes to -1640531527 + 5 + 64 = -1640531458. Tag 8 adds 514 and tag
                // 13 adds 835.
                return -1640531527 + (((NumWrongItems) this)._num + ((tmp << 6) + (tmp >> 2)));
            case 8:
                tmp = 8;
                return -1640531527 + (((NanswersAreRight) this)._num + ((tmp << 6) + (tmp >> 2)));
            case 13:
                tmp = 13;
                return -1640531527 + (((FPNotSatisfied) this)._reason.GetHashCode(comp) + ((tmp << 6) + (tmp >> 2)));
            default:
                // Cases without a payload hash to their tag number, so for example WrongEq hashes
                // to 3.
                return _tag;
        }
    }
    public sealed override int GetHashCode() {return GetHashCode(LanguagePrimitives.GenericEqualityComparer);}

    /// <summary>
    /// The payload for tag 13 is compared through the supplied comparer, while the int payloads of
    /// tags 1 and 8 are compared with ==.
    /// </summary>
    public bool Equals(object obj, IEqualityComparer comp){
        var tmp = obj as QPWrongReason;
        if (tmp == null) return false;
        if (_tag != tmp._tag) return false;
        switch (Tag) {
            case 1: return ((NumWrongItems) this)._num == ((NumWrongItems) tmp)._num;
            case 8: return ((NanswersAreRight) this)._num == ((NanswersAreRight) tmp)._num;
            case 13: return ((FPNotSatisfied) this)._reason.Equals(((FPNotSatisfied)tmp)._reason, comp);
            default: return true;
        }
    }

    public string UserMessage { get {
        switch (Tag) {
            case 1: {
                int num = ((NumWrongItems) this)._num;
                // A count of 1 gets singular wording. Other counts are formatted with the
                // invariant culture, so 3 gives "3 wrong items." whatever the current locale is.
                if (num == 1) return "1 wrong item.";
                return num.ToString(null, CultureInfo.InvariantCulture) + " wrong items.";
            }
            case 2: return "Wrong number.";
            case 3: return "Incorrect equation.";
            case 4: return "Incorrect formula.";
            case 5: return "Wrong ratio.";
            case 6: return "Wrong number of answers.";
            case 7: return "More than one free variable in the equation.";
            case 8: {
                int num = ((NanswersAreRight) this)._num;
                // Only 0 and 1 are spelled out in words. Any other value, including a negative
                // one, falls to the default branch, where it is formatted with the current
                // culture, so 4 gives "4 of your answers are right."
                switch (num) {
                    case 0: return "None of your answers are right.";
                    case 1: return "One of your answers is right.";
                    default: return num.ToString() + " of your answers are right.";
                }
            }
            case 9: return "Wrong option.";
            case 10: return "Wrong number of options chosen.";
            case 11: return "Invalid combination.";
            case 12: return "Items in wrong order.";
            // The text comes entirely from the wrapped FPNotSatisfiedReason.
            case 13: return ((FPNotSatisfied) this)._reason.UserMessage;
            case 14: return "Wrong size matrix";
            // Empty (tag 0) reaches this branch, so its message is the empty string.
            default: return "";
        }
    }}

    public bool Equals(QPWrongReason obj){
        if (obj == null) return false;
        if (_tag != obj._tag) return false;
        switch (Tag) {
            case 1: return ((NumWrongItems) this)._num == ((NumWrongItems) obj)._num;
            case 8: return ((NanswersAreRight) this)._num == ((NanswersAreRight) obj)._num;
            // Unlike the comparer overload, this compares the payload with its own Equals method.
            case 13: return ((FPNotSatisfied) this)._reason.Equals(((FPNotSatisfied) obj)._reason);
            default: return true;
        }
    }
    /// <summary>
    /// Null and objects of other types give false; everything else goes through the typed Equals,
    /// which checks the tag first and then the payload.
    /// </summary>
    public sealed override bool Equals(object obj){var tmp = obj as QPWrongReason;if (tmp != null) {return Equals(tmp);} else return false;}
}
}
