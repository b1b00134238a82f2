/*
 * Represents the reasons an answer can fail a check as a closed set of 21 cases, each identified
 * by an integer tag from 0 to 20. Eighteen cases carry no data and are served as shared static
 * instances through properties. Three cases carry data and are built through the New… factories as
 * nested subclasses: one holds a parameter character and a flag, one holds a list of characters
 * and a flag, and one holds a list of nested reasons. Equality, hashing and ordering all compare
 * the tag first and look at the payload only when tags match, with same-tag ordering and
 * object-based equality handed to FPReasonComparers. UserMessage turns a reason into the text
 * shown to the learner.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;

using AnswerEvaluation;




namespace Mathematics {



/// <summary>
/// The SumType mapping lets F# code see this class as a union, and RequireQualifiedAccess makes F#
/// callers write FPNotSatisfiedReason.Case rather than a bare case name.
/// </summary>
[Serializable]
[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
[RequireQualifiedAccess]
[DebuggerDisplay("{__DebugDisplay(),nq}")]
[CompilationMapping(SourceConstructFlags.SumType)]
public class FPNotSatisfiedReason : IEquatable<FPNotSatisfiedReason>, IStructuralEquatable, System.IComparable<FPNotSatisfiedReason>, IComparable, IStructuralComparable {
  /// <summary>
  /// Identifies the case, from 0 through 20. Every comparison, hash and message switch dispatches
  /// on this value, and the nested subclasses fix it through the base constructor as 12, 13 or 20.
  /// </summary>
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  internal readonly int _tag;

  /// <summary>
  /// Payload-less cases each get one shared instance, and their properties return it. Every read of
  /// RelNotSatisfied therefore yields the same object, and no per-use allocation happens.
  /// </summary>
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  internal static readonly FPNotSatisfiedReason _unique_RelNotSatisfied = new FPNotSatisfiedReason(0);

  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  internal static readonly FPNotSatisfiedReason _unique_NotExpandedPoly = new FPNotSatisfiedReason(1);

  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  internal static readonly FPNotSatisfiedReason _unique_NotFactorizedPoly = new FPNotSatisfiedReason(2);

  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  internal static readonly FPNotSatisfiedReason _unique_NotAFactor = new FPNotSatisfiedReason(3);

  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  internal static readonly FPNotSatisfiedReason _unique_IntegerRequired = new FPNotSatisfiedReason(4);
  [DebuggerNonUserCode]
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  public static FPNotSatisfiedReason RelNotSatisfied {
    // The UnionCase number on the getter must equal the tag passed to the shared instance, or F#
    // pattern matching and the switches below would disagree about which case this is.
    [CompilationMapping(SourceConstructFlags.UnionCase, 0)]
    get { return _unique_RelNotSatisfied; }
  }
  [DebuggerNonUserCode]
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  public static FPNotSatisfiedReason NotExpandedPoly {
    [CompilationMapping(SourceConstructFlags.UnionCase, 1)]
    get { return _unique_NotExpandedPoly; }
  }
  [DebuggerNonUserCode]
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  public static FPNotSatisfiedReason NotFactorizedPoly {
    [CompilationMapping(SourceConstructFlags.UnionCase, 2)]
    get { return _unique_NotFactorizedPoly; }
  }
  [DebuggerNonUserCode]
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  public static FPNotSatisfiedReason NotAFactor {
    [CompilationMapping(SourceConstructFlags.UnionCase, 3)]
    get { return _unique_NotAFactor; }
  }
  [DebuggerNonUserCode]
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  public static FPNotSatisfiedReason IntegerRequired {
    [CompilationMapping(SourceConstructFlags.UnionCase, 4)]
    get { return _unique_IntegerRequired; }
  }

  /// <summary>
  /// Internal, so code outside the assembly gets instances only through the static properties and
  /// the New… factories. A tag passed here must match the numbering used by UserMessage, Equals and
  /// GetHashCode.
  /// </summary>
  [DebuggerNonUserCode]
  internal FPNotSatisfiedReason(int _tag) {
    this._tag = _tag;
  }


  [DebuggerNonUserCode]
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  public int Tag {
    [DebuggerNonUserCode]
    get { return _tag; }
  }

  /// <summary>
  /// FSUtils.ToStr.anyToString prints the case name and any fields in structured form, for diagnostics rather than
  /// learner text. UserMessage gives the learner text.
  /// </summary>
  public override string ToString() {
    return FSUtils.ToStr.anyToString(this);
  }

  /// <summary>
  /// Orders reasons by tag first, and null sorts before any reason. Only when both tags match is
  /// the payload compared, and that comparison is delegated to FPReasonComparers.CompareReasons.
  /// </summary>
  public int CompareTo(FPNotSatisfiedReason obj) {
    if (this != null) {
      if (obj != null) {
        int num = this._tag;
        int tag = obj._tag;
        if (num == tag) {
          return FPReasonComparers.CompareReasons(this, obj, null);
        }

        // Tags lie in 0..20, so the difference cannot overflow. For example, NotAFactor (3)
        // against IntegerRequired (4) gives -1, so cases order by tag number, not by name.
        return num - tag;
      }

      return 1;
    }

    if (obj != null) {
      return -1;
    }

    return 0;
  }
  /// <summary>
  /// A null argument casts to a null reference and yields 1. A non-null argument of another type
  /// makes the cast throw InvalidCastException.
  /// </summary>
  public int CompareTo(object obj) {
    return this.CompareTo((FPNotSatisfiedReason)obj);
  }
  /// <summary>
  /// Follows the same tag-first rule as the typed overload, but passes the caller's comparer on so
  /// that same-tag payloads are compared with it.
  /// </summary>
  public int CompareTo(object obj, IComparer comp) {
    FPNotSatisfiedReason fPNotSatisfiedReason = (FPNotSatisfiedReason)obj;
    if (this != null) {
      if (obj != null) {
        int num = this._tag;
        int tag = fPNotSatisfiedReason._tag;
        if (num == tag) {
          return FPReasonComparers.CompareReasonsWith(comp, this, fPNotSatisfiedReason, null);
        }

        return num - tag;
      }

      return 1;
    }

    if (obj == null) {
      return 0;
    }

    return -1;
  }
  /// <summary>
  /// Payload-less cases hash to their tag. The data-carrying cases start from a seed built from the
  /// tag and then mix in each field with shifts and a fixed constant, so equal payloads give equal
  /// hashes.
  /// </summary>
  public int GetHashCode(IEqualityComparer comp) {
    if (this != null) {
      int num = 0;
      switch (this.Tag) {
        default:
          return this._tag;
        case 12: {
          FPNotSatisfiedReason.ParamDoesntDescFamily paramDoesntDescFamily = (FPNotSatisfiedReason.ParamDoesntDescFamily)(object)this;
          // The seed is tag<<6 plus tag>>2 plus the constant, and one more when the flag is set.
          // For tag 12 that is 768 + 3 before the constant.
          num = (12 << 6) + (12 >> 2) - 1640531527 + (paramDoesntDescFamily._isMultiplicative ? 1 : 0);
          // The character is folded into both halves of the int. For 'C' (67) this gives 67 |
          // (67<<16) = 4390979, which is then added to the shifted seed.
          num = -1640531527 + (paramDoesntDescFamily._c | (paramDoesntDescFamily._c << 16)) + ((num << 6) + (num >> 2));
          return num;
        }
        case 13: {
          FPNotSatisfiedReason.TooManyParams tooManyParams = (FPNotSatisfiedReason.TooManyParams)(object)this;
          num = (13 << 6) + (13 >> 2) - 1640531527 + (tooManyParams._isMultiplicative ? 1 : 0);
          // The character list is hashed with the supplied comparer, so the hash follows the
          // list's element order.
          num = -1640531527 + tooManyParams._chars.GetHashCode(comp) + ((num << 6) + (num >> 2));
          return num;
        }
        case 20: {
          FPNotSatisfiedReason.Concat concat = (FPNotSatisfiedReason.Concat)(object)this;
          num = (20 << 6) + (20 >> 2) - 1640531527;
          // Nested reasons are hashed through the list with the supplied comparer, which reaches
          // back into this method for each element.
          num = -1640531527 + concat._reasons.GetHashCode(comp) + ((num << 6) + (num >> 2));
          return num;
        }
        // These cases carry no fields, and equal tags mean equal values for them. Returning the
        // tag therefore keeps hashes consistent with Equals.
        case 0:
        case 1:
        case 2:
        case 3:
        case 4:
        case 5:
        case 6:
        case 7:
        case 8:
        case 9:
        case 10:
        case 11:
        case 14:
        case 15:
        case 16:
        case 17:
        case 18:
        case 19:
          return this._tag;
      }
    }

    return 0;
  }

  /// <summary>
  /// Uses the F# generic equality comparer, so the default hash matches the structural Equals
  /// below.
  /// </summary>
  public sealed override int GetHashCode() {
    return this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);
  }
  /// <summary>
  /// The object-and-comparer form of equality is delegated entirely to
  /// FPReasonComparers.ReasonsEqual.
  /// </summary>
  public bool Equals(object obj, IEqualityComparer comp) {
    if (this != null) {
      return FPReasonComparers.ReasonsEqual(this, obj, comp, null);
    }

    return obj == null;
  }

  /// <summary>
  /// Builds the learner-facing text from the tag alone for payload-less cases, and from the fields
  /// for tags 12, 13 and 20.
  /// </summary>
  public string UserMessage {
    get {
      switch (Tag) {
        // Covers tag 0 (RelNotSatisfied) and any tag not listed in the cases below.
        default:
          return "Relation not satisfied.";
        case 1:
          return "Not an expanded polynomial.";
        case 2:
          return "Not a factorized polynomial.";
        case 3:
          return "Not a factor.";
        case 4:
          return "Should be an integer.";
        case 5:
          return "Should be a prime.";
        case 6:
          return "Should have a square factor.";
        case 7:
          return "Should be coprime.";
        case 8:
          return "Answer should be a fraction or integer.";
        case 9:
          return "Answer should be in partial fractions.";
        case 10:
          return "Should be a family of functions with a parameter.";
        case 11:
          return "Missing constant of integration.";
        case 12: {
          FPNotSatisfiedReason.ParamDoesntDescFamily paramDoesntDescFamily = (FPNotSatisfiedReason.ParamDoesntDescFamily)(object)this;
          // The flag chooses the wording: false speaks of a constant of integration, true of a
          // parameter. For ('C', false) the text reads "The parameter C isn't a standard constant
          // of integration…", because the char is appended as its own character.
          if (!paramDoesntDescFamily._isMultiplicative)
            return "The parameter " + paramDoesntDescFamily._c + " isn't a standard constant of integration and doesn't describe the whole family of solutions.";
          return "The parameter " + paramDoesntDescFamily._c + " here doesn't describe the whole family of answers.";
        }
        case 13: {
          FPNotSatisfiedReason.TooManyParams tooManyParams = (FPNotSatisfiedReason.TooManyParams)(object)this;
          // The flag picks "constants of integration" when false and "parameters" when true. Each
          // character goes through CharToStringConverter, and the results are joined with commas
          // inside $\{…\}$ so they display as a set.
          return "You have used several " + ((!tooManyParams._isMultiplicative) ? "constants of integration" : "parameters") + ": $\\{" + StringModule.Concat(",", ListModule.Map(FPReasonComparers.CharToStringConverter.Instance, tooManyParams._chars)) + "\\}$. It's best to use only one.";
        }
        case 14:
          return "Formula could not be evaluated.";
        case 15:
          return "Not possible to get this right.";
        case 16:
          return "Incorrect formula.";
        case 17:
          return "Not in the right form.";
        case 18:
          return "Incorrect.";
        case 19:
          return "Answer should be in the simplest form.";
        // Each nested reason is mapped through ReasonMessageSelector, and the results are joined
        // with single spaces. An empty list gives an empty string.
        case 20: {
          FPNotSatisfiedReason.Concat concat = (FPNotSatisfiedReason.Concat)(object)this;
          return StringModule.Concat(" ", ListModule.Map(
            FPReasonComparers.ReasonMessageSelector.Instance, concat._reasons));
        }
      }
    }
  }
  /// <summary>
  /// Two reasons are equal only when their tags match. Beyond that, payload-less cases need nothing
  /// more, while the data cases compare every field.
  /// </summary>
  public bool Equals(FPNotSatisfiedReason obj) {
    if (this != null) {
      if (obj != null) {
        int num = this._tag;
        int tag = obj._tag;
        if (num == tag) {
          switch (this.Tag) {
            default:
              return true;
            case 12: {
              FPNotSatisfiedReason.ParamDoesntDescFamily paramDoesntDescFamily = (FPNotSatisfiedReason.ParamDoesntDescFamily)(object)this;
              FPNotSatisfiedReason.ParamDoesntDescFamily paramDoesntDescFamily2 = (FPNotSatisfiedReason.ParamDoesntDescFamily)(object)obj;
              // Both the character and the flag must match, so ('C', true) and ('C', false) are
              // unequal.
              if (paramDoesntDescFamily._c == paramDoesntDescFamily2._c)
                return paramDoesntDescFamily._isMultiplicative == paramDoesntDescFamily2._isMultiplicative;
              return false;
            }
            case 13: {
              FPNotSatisfiedReason.TooManyParams tooManyParams = (FPNotSatisfiedReason.TooManyParams)(object)this;
              FPNotSatisfiedReason.TooManyParams tooManyParams2 = (FPNotSatisfiedReason.TooManyParams)(object)obj;
              // Compares the lists element by element in order, then the flag. Because of the
              // ordering, ['C';'K'] and ['K';'C'] are not equal.
              if (LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(tooManyParams._chars, tooManyParams2._chars))
                return tooManyParams._isMultiplicative == tooManyParams2._isMultiplicative;
              return false;
            }
            case 20: {
              FPNotSatisfiedReason.Concat concat = (FPNotSatisfiedReason.Concat)(object)this;
              FPNotSatisfiedReason.Concat concat2 = (FPNotSatisfiedReason.Concat)(object)obj;
              // List equality is positional, so the same reasons in a different order count as a
              // different Concat.
              return LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(concat._reasons, concat2._reasons);
            }
            case 0:
            case 1:
            case 2:
            case 3:
            case 4:
            case 5:
            case 6:
            case 7:
            case 8:
            case 9:
            case 10:
            case 11:
            case 14:
            case 15:
            case 16:
            case 17:
            case 18:
            case 19:
              return true;
          }
        }

        // Different tags are never equal, even for cases whose messages might read alike.
        return false;
      }

      return false;
    }

    // Treats two nulls as equal.
    return obj == null;
  }
  /// <summary>
  /// Null and objects of any other type compare unequal. Otherwise the typed overload decides.
  /// </summary>
  public sealed override bool Equals(object obj) {
    FPNotSatisfiedReason fPNotSatisfiedReason = obj as FPNotSatisfiedReason;
    if (fPNotSatisfiedReason != null) {
      return this.Equals(fPNotSatisfiedReason);
    }

    return false;
  }

  /// <summary>
  /// Carries tag 12. _c is the offending parameter letter, and _isMultiplicative only changes the
  /// message wording, but it still takes part in equality and hashing.
  /// </summary>
  [Serializable, SpecialName]
  [DebuggerDisplay("{__DebugDisplay(),nq}")]
  public class ParamDoesntDescFamily : FPNotSatisfiedReason {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal readonly char _c;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal readonly bool _isMultiplicative;

    [DebuggerNonUserCode]
    internal ParamDoesntDescFamily(char _c, bool _isMultiplicative)
      : base(12) {
      this._c = _c;
      this._isMultiplicative = _isMultiplicative;
    }
  }

  /// <summary>
  /// Carries tag 13. _chars lists the parameter letters used, in order, and _isMultiplicative
  /// switches the message between constants of integration and parameters.
  /// </summary>
  [Serializable, SpecialName]
  [DebuggerDisplay("{__DebugDisplay(),nq}")]
  public class TooManyParams : FPNotSatisfiedReason {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal readonly FSharpList<char> _chars;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal readonly bool _isMultiplicative;

    [DebuggerNonUserCode]
    internal TooManyParams(FSharpList<char> _chars, bool _isMultiplicative)
      : base(13) {
      this._chars = _chars;
      this._isMultiplicative = _isMultiplicative;
    }
  }

  /// <summary>
  /// Carries tag 20. It groups several reasons so that their messages are reported together, in
  /// list order.
  /// </summary>
  [Serializable, SpecialName]
  [DebuggerDisplay("{__DebugDisplay(),nq}")]
  public class Concat : FPNotSatisfiedReason {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal readonly FSharpList<FPNotSatisfiedReason> _reasons;

    [DebuggerNonUserCode]
    internal Concat(FSharpList<FPNotSatisfiedReason> _reasons)
      : base(20) {
      this._reasons = _reasons;
    }
  }

  /// <summary>
  /// Tags 5 to 11 and 14 to 19 use the same sharing scheme. The fields are declared out of tag
  /// order, but each instance carries the tag the switches expect.
  /// </summary>
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  internal static readonly FPNotSatisfiedReason _unique_FractionOrInteger = new FPNotSatisfiedReason(8);

  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  internal static readonly FPNotSatisfiedReason _unique_FamilyOfFns = new FPNotSatisfiedReason(10);

  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  internal static readonly FPNotSatisfiedReason _unique_PartialFractions = new FPNotSatisfiedReason(9);

  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  internal static readonly FPNotSatisfiedReason _unique_ShouldBeCoprime = new FPNotSatisfiedReason(7);

  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  internal static readonly FPNotSatisfiedReason _unique_MissingIntConst = new FPNotSatisfiedReason(11);

  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  internal static readonly FPNotSatisfiedReason _unique_PrimeRequired = new FPNotSatisfiedReason(5);

  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  internal static readonly FPNotSatisfiedReason _unique_SquareFactReq = new FPNotSatisfiedReason(6);

  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  internal static readonly FPNotSatisfiedReason _unique_NotPossible = new FPNotSatisfiedReason(15);

  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  internal static readonly FPNotSatisfiedReason _unique_UnevaluateableFormula = new FPNotSatisfiedReason(14);

  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  internal static readonly FPNotSatisfiedReason _unique_SimplestForm = new FPNotSatisfiedReason(19);

  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  internal static readonly FPNotSatisfiedReason _unique_NotRightForm = new FPNotSatisfiedReason(17);

  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  internal static readonly FPNotSatisfiedReason _unique_WrongFormula = new FPNotSatisfiedReason(16);

  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  internal static readonly FPNotSatisfiedReason _unique_Incorrect = new FPNotSatisfiedReason(18);
  [DebuggerNonUserCode]
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  public static FPNotSatisfiedReason PrimeRequired {
    [CompilationMapping(SourceConstructFlags.UnionCase, 5)]
    get { return _unique_PrimeRequired; }
  }
  [DebuggerNonUserCode]
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  public static FPNotSatisfiedReason SquareFactReq {
    [CompilationMapping(SourceConstructFlags.UnionCase, 6)]
    get { return _unique_SquareFactReq; }
  }
  [DebuggerNonUserCode]
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  public static FPNotSatisfiedReason FractionOrInteger {
    [CompilationMapping(SourceConstructFlags.UnionCase, 8)]
    get { return _unique_FractionOrInteger; }
  }
  [DebuggerNonUserCode]
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  public static FPNotSatisfiedReason FamilyOfFns {
    [CompilationMapping(SourceConstructFlags.UnionCase, 10)]
    get { return _unique_FamilyOfFns; }
  }
  [DebuggerNonUserCode]
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  public static FPNotSatisfiedReason PartialFractions {
    [CompilationMapping(SourceConstructFlags.UnionCase, 9)]
    get { return _unique_PartialFractions; }
  }
  [DebuggerNonUserCode]
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  public static FPNotSatisfiedReason ShouldBeCoprime {
    [CompilationMapping(SourceConstructFlags.UnionCase, 7)]
    get { return _unique_ShouldBeCoprime; }
  }
  [DebuggerNonUserCode]
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  public static FPNotSatisfiedReason MissingIntConst {
    [CompilationMapping(SourceConstructFlags.UnionCase, 11)]
    get { return _unique_MissingIntConst; }
  }
  /// <summary>
  /// Allocates a new instance on each call, so two ParamDoesntDescFamily values are equal by
  /// content, not by reference.
  /// </summary>
  [CompilationMapping(SourceConstructFlags.UnionCase, 12)]
  public static FPNotSatisfiedReason NewParamDoesntDescFamily(char _c, bool _isMultiplicative) {
    return new ParamDoesntDescFamily(_c, _isMultiplicative);
  }
  /// <summary>
  /// The list is stored as given, so its order determines both the displayed set and the result of
  /// equality.
  /// </summary>
  [CompilationMapping(SourceConstructFlags.UnionCase, 13)]
  public static FPNotSatisfiedReason NewTooManyParams(FSharpList<char> _chars, bool _isMultiplicative) {
    return new TooManyParams(_chars, _isMultiplicative);
  }
  [DebuggerNonUserCode]
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  public static FPNotSatisfiedReason UnevaluateableFormula {
    [CompilationMapping(SourceConstructFlags.UnionCase, 14)]
    get { return _unique_UnevaluateableFormula; }
  }
  [DebuggerNonUserCode]
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  public static FPNotSatisfiedReason NotPossible {
    [CompilationMapping(SourceConstructFlags.UnionCase, 15)]
    get { return _unique_NotPossible; }
  }
  [DebuggerNonUserCode]
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  public static FPNotSatisfiedReason WrongFormula {
    [CompilationMapping(SourceConstructFlags.UnionCase, 16)]
    get { return _unique_WrongFormula; }
  }
  [DebuggerNonUserCode]
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  public static FPNotSatisfiedReason NotRightForm {
    [CompilationMapping(SourceConstructFlags.UnionCase, 17)]
    get { return _unique_NotRightForm; }
  }
  [DebuggerNonUserCode]
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  public static FPNotSatisfiedReason Incorrect {
    [CompilationMapping(SourceConstructFlags.UnionCase, 18)]
    get { return _unique_Incorrect; }
  }
  [DebuggerNonUserCode]
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  public static FPNotSatisfiedReason SimplestForm {
    [CompilationMapping(SourceConstructFlags.UnionCase, 19)]
    get { return _unique_SimplestForm; }
  }
  /// <summary>
  /// Nests reasons without flattening: a Concat inside the list stays a single element, and its
  /// message is whatever ReasonMessageSelector produces for it.
  /// </summary>
  [CompilationMapping(SourceConstructFlags.UnionCase, 20)]
  public static FPNotSatisfiedReason NewConcat(FSharpList<FPNotSatisfiedReason> _reasons) {
    return new Concat(_reasons);
  }
}


}
