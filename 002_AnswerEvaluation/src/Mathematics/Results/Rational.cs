/*
 * An integer fraction. The arithmetic operators build their results through SimpRA, which divides
 * by Numeric.gcd and moves any sign to the numerator. The public constructor stores its arguments
 * unchanged. Equality, hashing and CompareTo work on the raw fields, so they match only fractions
 * written in the same form.
 */
namespace Mathematics.Results {
  using System;
  using System.Collections;
  using FSUtils;
  using Microsoft.FSharp.Core;

  [Serializable]
  [Struct]
  [CompilationMapping(SourceConstructFlags.ObjectType)]
  public partial struct Rational : IEquatable<Rational>, IStructuralEquatable, IComparable<Rational>, IComparable, IStructuralComparable {
    /// <summary>
    /// Carries the sign once a value has passed through SimpRA or Inverse; the constructor does not
    /// enforce this.
    /// </summary>
    internal int Numerator;
    internal int Denominator;

    /// <summary>
    /// No reduction here: new Rational(2, 4) does not equal new Rational(1, 2).
    /// </summary>
    public Rational(int n, int d) {
      this.Numerator = n;
      this.Denominator = d;
    }

    public int N { get { return Numerator; } }

    public int D { get { return Denominator; } }

    /// <summary>
    /// Zero has no inverse. Otherwise the fields swap and the sign moves to the numerator: -2/3
    /// gives (3 * -1, -2 * -1) = -3/2.
    /// </summary>
    public FSharpValueOption<Rational> Inverse {
      get {
        if (Numerator == 0) {
          return FSharpValueOption<Rational>.ValueNone;
        }
        return FSharpValueOption<Rational>.NewValueSome(new Rational(Denominator * Math.Sign(Numerator), Numerator * Math.Sign(Numerator)));
      }
    }

    /// <summary>
    /// When b is not positive, both parts are negated, so a negative denominator hands its sign to
    /// the numerator.
    /// </summary>
    public static Rational SimpRA(int a, int b) {
      var g = Numeric.gcd(a, b);
      if (b > 0) {
        return new Rational(a / g, b / g);
      }
      return new Rational(-a / g, -b / g);
    }

    public static Rational operator *(Rational x, Rational y) {
      return SimpRA(x.Numerator * y.Numerator, x.Denominator * y.Denominator);
    }

    /// <summary>
    /// 1/2 + 1/3 gives (1*3 + 2*1) / (2*3) = 5/6 before SimpRA.
    /// </summary>
    public static Rational operator +(Rational x, Rational y) {
      return SimpRA(x.Numerator * y.Denominator + x.Denominator * y.Numerator, x.Denominator * y.Denominator);
    }

    /// <summary>
    /// Negates y's numerator and reuses addition, so the result is also reduced by SimpRA.
    /// </summary>
    public static Rational operator -(Rational x, Rational y) {
      var neg = new Rational(-y.Numerator, y.Denominator);
      return x + neg;
    }

    /// <summary>
    /// Whole numbers print as the numerator alone; anything else prints as "n÷d".
    /// </summary>
    public override string ToString() {
      if (Denominator == 1) {
        return Numerator.ToString();
      }
      return Numerator.ToString() + "÷" + Denominator.ToString();
    }

    /// <summary>
    /// Orders by numerator, then denominator, not by value: 1/3 sorts after 1/2 because the
    /// numerators tie and 3 &gt; 2.
    /// </summary>
    public int CompareTo(Rational obj) {
      if (Numerator < obj.Numerator) { return -1; }
      if (Numerator > obj.Numerator) { return 1; }
      if (Denominator < obj.Denominator) { return -1; }
      return Denominator > obj.Denominator ? 1 : 0;
    }

    public int CompareTo(object obj) { return CompareTo((Rational)obj); }

    public int CompareTo(object obj, IComparer comp) {
      var other = (Rational)obj;
      return CompareTo(other);
    }

    /// <summary>
    /// Mixes Denominator, then Numerator, into the hash; comp is unused.
    /// </summary>
    public int GetHashCode(IEqualityComparer comp) {
      int hash = 0;
      hash = -1640531527 + (Denominator + ((hash << 6) + (hash >> 2)));
      hash = -1640531527 + (Numerator + ((hash << 6) + (hash >> 2)));
      return hash;
    }

    public override int GetHashCode() { return GetHashCode(LanguagePrimitives.GenericEqualityComparer); }

    public bool Equals(object obj, IEqualityComparer comp) {
      if (!(obj is Rational)) { return false; }
      var other = (Rational)obj;
      return Numerator == other.Numerator && Denominator == other.Denominator;
    }

    public bool Equals(Rational obj) {
      return Numerator == obj.Numerator && Denominator == obj.Denominator;
    }

    public override bool Equals(object obj) {
      if (!(obj is Rational)) { return false; }
      return Equals((Rational)obj);
    }
  }
}
