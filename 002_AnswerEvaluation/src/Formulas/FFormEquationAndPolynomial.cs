/*
 * Defines a two-case form tag, an equation of two formulas, and a one-variable polynomial whose
 * coefficients are formulas. The tag holds either a pair of formula properties under Minus or the
 * one shared Integer value, and it gets structural equality and hashing. Polynomial arithmetic
 * builds each new coefficient array slot by slot with Formula's own +, - and * operators, and the
 * polynomial code never trims trailing slots. FromFormula turns a formula tree into a polynomial
 * by recursing over sums, products, negation, identity and literal non-negative integer powers.
 * Divide does long division recursively and relies on a caller-supplied simplify function to
 * shrink each remainder.
 */
using System;
using System.Collections;
using System.Collections.Immutable;
using System.Diagnostics;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using FSUtils;
using Mathematics.Results;

namespace Formulas
{
[Serializable]
[DebuggerDisplay("{__DebugDisplay(),nq}")]
[RequireQualifiedAccess]
[CompilationMapping(SourceConstructFlags.SumType)]
public abstract class FForm : IEquatable<FForm>, IStructuralEquatable
{
    /// <summary>
    /// The private constructor means cases can only be built from inside this class, through
    /// NewMinus or the Integer property.
    /// </summary>
    private FForm() { }

    [CompilationMapping(SourceConstructFlags.UnionCase, 0)]
    public static FForm NewMinus(FormulaProperty item1, FormulaProperty item2)
    {
        return new FForm.Minus(item1, item2);
    }

    [CompilationMapping(SourceConstructFlags.UnionCase, 1)]
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    [DebuggerNonUserCode]
    public static FForm Integer
    {
        get
        {
            // Every Integer value is this one shared instance, so reference equality also holds
            // between Integer values.
            return FForm._unique_Int;
        }
    }

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    [DebuggerNonUserCode]
    public bool IsInteger
    {
        [DebuggerNonUserCode]
        get
        {
            return this is FForm.IntegerCase;
        }
    }

    /// <summary>
    /// A Minus hash starts from item2's hash, mixes it with a fixed constant and shifts of a zero
    /// seed, then folds item1's hash into that result the same way. An Integer hashes to 1, so the
    /// two cases rarely collide on the tag alone.
    /// </summary>
    public int GetHashCode(IEqualityComparer comp)
    {
        object thisForm = this;
        if (thisForm == null)
        {
            return 0;
        }
        FForm.Minus forMinus;
        int num;
        int num2;
        if ((forMinus = (thisForm as FForm.Minus)) != null)
        {
            num = 0;
            num2 = (((-1640531527 + forMinus.item2.GetHashCode(comp)) + (num << 6)) + (num >> 2));
            return ((-1640531527 + forMinus.item1.GetHashCode(comp)) + (num2 << 6)) + (num2 >> 2);
        }
        FForm fForm = this;
        // Minus has already returned above, so only the Integer check decides the result here.
        if (fForm is FForm.IntegerCase)
        {
            num = (1);
        }
        else
        {
            num = (0);
        }
        int num3 = num;
        return num3;
    }

    public sealed override int GetHashCode()
    {
        return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
    }

    /// <summary>
    /// The case tags are compared first (1 for Integer, 0 otherwise), so an Integer never equals a
    /// Minus. Two Integers are equal with no further checks. Two Minus values are equal only when
    /// both items match under the given comparer.
    /// </summary>
    public bool Equals(object obj, IEqualityComparer comp)
    {
        FForm thisForm = this;
        if (thisForm != null)
        {
            FForm fForm;
            if ((fForm = (obj as FForm)) != null)
            {
                int num = thisForm is FForm.IntegerCase ? 1 : 0;
                int num2 = fForm is FForm.IntegerCase ? 1 : 0;
                if (num != num2)
                {
                    return false;
                }
                if (!(thisForm is FForm.Minus))
                {
                    return true;
                }
                FForm.Minus minus = (FForm.Minus)thisForm;
                // The cast is reached only when neither side is an Integer, because the tags
                // matched.
                FForm.Minus minus2 = (FForm.Minus)fForm;
                return minus.item1.Equals(minus2.item1, comp) && minus.item2.Equals(minus2.item2, comp);
            }
            else
            {
                return false;
            }
        }
        // Reached only when this is null: the result is true only if obj is null as well.
        return obj == null;
    }

    /// <summary>
    /// Integer carries no variables and gives the empty set. A Minus gives the set union of both
    /// properties' variables, so a variable shared by both appears once.
    /// </summary>
    public FSharpSet<char> Variables
    {
        get
        {
            FForm thisForm = this;
            FSharpSet<char> result;
            if (thisForm is FForm.IntegerCase)
            {
                result = SetModule.Empty<char>();
            }
            else
            {
                FForm.Minus minus = (FForm.Minus)thisForm;
                FormulaProperty item = minus.item2;
                FormulaProperty item2 = minus.item1;
                result = item2.Variables + item.Variables;
            }
            return result;
        }
    }

    /// <summary>
    /// Prints "Int" for the Integer case. A Minus prints through ToStr.typeProps with item1 then
    /// item2, which matches the field order.
    /// </summary>
    public override string ToString()
    {
        FForm thisForm = this;
        string result;
        if (thisForm is FForm.IntegerCase)
        {
            result = "Int";
        }
        else
        {
            FForm.Minus minus = (FForm.Minus)thisForm;
            FormulaProperty item = minus.item2;
            FormulaProperty item2 = minus.item1;
            result = ToStr.typeProps("Minus", ListModule.OfArray(new object[]
            {
                item2,
                item
            }));
        }
        return result;
    }

    /// <summary>
    /// Same decision steps as the comparer overload, but the items are compared with their own
    /// default Equals.
    /// </summary>
    public bool Equals(FForm obj)
    {
        FForm thisForm = this;
        bool result;
        if (thisForm != null)
        {
            if (obj != null)
            {
                int num = thisForm is FForm.IntegerCase ? 1 : 0;
                int num2 = obj is FForm.IntegerCase ? 1 : 0;
                if (num != num2)
                {
                    result = false;
                }
                else
                {
                    if (!(thisForm is FForm.Minus))
                    {
                        result = true;
                    }
                    else
                    {
                        FForm.Minus minus = (FForm.Minus)thisForm;
                        FForm.Minus minus2 = (FForm.Minus)obj;
                        result = (minus.item1.Equals(minus2.item1) && minus.item2.Equals(minus2.item2));
                    }
                }
            }
            else
            {
                result = false;
            }
        }
        else
        {
            result = (obj == null);
        }
        return result;
    }

    /// <summary>
    /// Any obj that is null or not an FForm gives false before the typed Equals runs.
    /// </summary>
    public sealed override bool Equals(object obj)
    {
        FForm fForm;
        return (fForm = (obj as FForm)) != null && Equals(fForm);
    }

    internal static readonly FForm _unique_Int = new FForm.IntegerCase();

    [Serializable]
    [DebuggerDisplay("{__DebugDisplay(),nq}")]
    public class Minus : FForm
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly FormulaProperty item1;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly FormulaProperty item2;

        /// <summary>
        /// The constructor is internal, so code outside the assembly builds Minus values through
        /// NewMinus.
        /// </summary>
        [DebuggerNonUserCode]
        internal Minus(FormulaProperty item1, FormulaProperty item2)
        {
            this.item1 = item1;
            this.item2 = item2;
        }

        [CompilationMapping(SourceConstructFlags.Field, 0, 0)]
        [DebuggerNonUserCode]
        public FormulaProperty Item1
        {
            [DebuggerNonUserCode]
            get
            {
                return item1;
            }
        }

        [CompilationMapping(SourceConstructFlags.Field, 0, 1)]
        [DebuggerNonUserCode]
        public FormulaProperty Item2
        {
            [DebuggerNonUserCode]
            get
            {
                return item2;
            }
        }
    }

    [Serializable]
    [DebuggerDisplay("{__DebugDisplay(),nq}")]
    internal class IntegerCase : FForm
    {
        [DebuggerNonUserCode]
        internal IntegerCase() { }
    }
}

[Serializable]
[CompilationMapping(SourceConstructFlags.ObjectType)]
public partial class Equation {

	//<summary>the right-hand side of the formula: on the left, we have "equals" and on the right we have this!</summary>
	internal Formula rhs;
	//<summary>the left-hand side of the formula: on the right, we have "equals" and on the left we have this!</summary>
	internal Formula lhs;

	/// <summary>
	/// Because the result is an FSharpSet, a variable used on both sides appears once.
	/// </summary>
	public FSharpSet<char> Variables
	{
		get
		{
			Equation thisFormula = this;
			return thisFormula.lhs.Variables + thisFormula.rhs.Variables;
		}
	}

	/// <summary>
	/// Renders as the left side, an equals sign, then the right side, with no spaces added.
	/// </summary>
	public override string ToString()
	{
		Equation thisFormula = this;
		return thisFormula.lhs.ToString() + "=" + thisFormula.rhs.ToString();
	}
}

/*
/<summary>A polynomial in one variable (x): a0 + a1(x) + a2(x^2) + ... + an(x^n), where n is a
/non-negative integer, and that a0,a1,a2,...,an are polynomials (possibly constant) in
/some "other" set of variables, not involving x.</summary>*/
[Serializable]
[CompilationMapping(SourceConstructFlags.ObjectType)]
public partial class Polynomial
{
		//<summary>Variable</summary>
		internal char @var;
		//<summary>Array of coefficients, where coefficients[i] is the coefficient of x^i.</summary>
		internal ImmutableArray<Formula> coefficients;

  //<summary>Method to get constructor parameters.</summary>
  public char Variable
  {get { return this.@var; }}

  //<summary>Method to get constructor parameters.</summary>
  public ImmutableArray<Formula> Coefficients
  {get { return this.coefficients; }}

  /// <summary>
  /// Takes the last slot of the array even if that slot holds a zero formula. An empty (zero)
  /// polynomial has no last slot, so the indexer throws.
  /// </summary>
  public Formula LeadingCoefficient
  {get { return this.coefficients[this.coefficients.Length - 1]; }}


  ///<summary>a*(x^n).</summary>
  public static Polynomial Monomial(char x, Formula coefficient, int n)
  {
    // Builds n+1 slots: indices below n get the rational 0/1 and index n gets the coefficient. For
    // example, n = 2 with coefficient a gives [0, 0, a], which is a·x².
    var monomial = new Polynomial(x, ImmArray.init<Formula>(n + 1, FuncConvert.FromFunc((int i) => i < n ? Formula.NewResult(Result.NewRA(new Rational(0, 1))) : coefficient)));
    return monomial;
  }

  ///<summary>
  ///In u + v, u and v are assumed to be defined in terms of the same
  ///variable ("x", for example). If v has higher degree than u, u
  ///is padded on the higher end with zeros.
  ///</summary>
  public static Polynomial operator + (Polynomial u, Polynomial v)
  {
    // Mixing variables is an error, not a padding case.
    if (u.@var != v.@var)
    {
      throw new Exception("polynomials have different variables");
    }
    else
    {
      int num = u.coefficients.Length;
      int num2 = v.coefficients.Length;
      int len;
      if (num < num2)
      {
        len = num2;
      }
      else
      {
        len = num;
      }
      // The result length is the longer of the two inputs, and the shorter one is read as zero
      // past its end. For example, [1, 2] + [3, 4, 5] gives [1+3, 2+4, 0+5], with each slot left
      // as a Formula sum.
      var Coefficients = ImmArray.init<Formula>(len, FuncConvert.FromFunc((int i) =>
        (i < u.Coefficients.Length ? u.Coefficients[i] : Formula.NewResult(Result.NewRA(new Rational(0, 1))))
        + (i < v.Coefficients.Length ? v.Coefficients[i] : Formula.NewResult(Result.NewRA(new Rational(0, 1))))));
      Polynomial polynomial = new Polynomial(u.@var, Coefficients);
      return polynomial;
    }
  }

  ///<summary>
  ///In u - v, u and v are assumed to be defined in terms of the same
  ///variable ("x", for example). If v has higher degree than u, u is
  ///padded on the higher end with zeros.
  ///</summary>
  public static Polynomial operator - (Polynomial u, Polynomial v)
  {
    if (u.@var != v.@var)
    {
      throw new Exception("polynomials have different variables");
    }
    else
    {
      int num = u.coefficients.Length;
      int num2 = v.coefficients.Length;
      int len;
      if (num < num2)
      {
        len = num2;
      }
      else
      {
        len = num;
      }
      // Padding works as in addition, and either side can be the shorter one. For example, [1] -
      // [2, 3] gives [1-2, 0-3].
      var Coefficients = ImmArray.init<Formula>(len, FuncConvert.FromFunc((int i) =>
        (i < u.Coefficients.Length ? u.Coefficients[i] : Formula.NewResult(Result.NewRA(new Rational(0, 1))))
        - (i < v.Coefficients.Length ? v.Coefficients[i] : Formula.NewResult(Result.NewRA(new Rational(0, 1))))));
      return new Polynomial(u.@var, Coefficients);
    }
  }


  ///<summary>In u * v, u and v are assumed to be defined in terms of the same variable ("x", for example).</summary>
  public static Polynomial operator *(Polynomial u, Polynomial v)
  {
    if (u.@var != v.@var)
    {
      throw new Exception("polynomials have different variables");
    }
    // A length of zero stands for the zero polynomial, so the product is the empty array in the
    // same variable.
    if (u.coefficients.Length - 1 == -1 || v.coefficients.Length - 1 == -1)
    {
      char @var = u.@var;
      ImmutableArray<Formula> Coefficients = ImmutableArray.Create<Formula>();
      Polynomial polynomial = new Polynomial(@var, Coefficients);
      return polynomial;
    }
    // The product degree is deg u + deg v, so the array needs that plus one slots. For example,
    // two linear inputs give 3 slots.
    int num = u.coefficients.Length - 1 + (v.coefficients.Length - 1) + 1;
    //set all to zero initially.
    Formula[] array = ArrayModule.Create<Formula>(num, Formula.NewResult(Result.NewRA(new Rational(0, 1))));
    for (int num2=0; num2 < u.coefficients.Length; num2++)
    {
      for (int j = 0; j < v.coefficients.Length; j++)
      {
        // Each pair of terms u_i·v_j adds into slot i+j. For example, [a0, a1]·[b0, b1] gives
        // [a0·b0, a0·b1 + a1·b0, a1·b1].
        array[num2 + j] = array[num2 + j] + u.coefficients[num2] * v.coefficients[j];
      }
    }
    return new Polynomial(u.@var, ImmutableArray.ToImmutableArray<Formula>(array));
  }


  ///<summary>
  ///Expresses f as a polynomial in x. A formula not involving x becomes a constant
  ///polynomial; returns None if f is not a polynomial in x.
  ///</summary>
  [CompilationArgumentCounts(new int[] { 1, 1 })]
  public static FSharpOption<Polynomial> FromFormula(char x, Formula f)
  {
    // The loop repeats only when an Identity wrapper is peeled off. Every other path returns
    // directly. Once f no longer mentions x, it falls through to the constant polynomial at the
    // end.
    while (f.Variables.Contains(x))
    {
      if (f is Formula.Var)
      {
        char item = ((Formula.Var)f).item;
        // A variable that contains x becomes [0, 1], which is 1·x, in that variable.
        return FSharpOption<Polynomial>.Some(new Polynomial(item, ImmutableArray.Create<Formula>(new Formula[]
        {
          Formula.NewResult(Result.NewRA(new Rational(0, 1))),
          Formula.NewResult(Result.NewRA(new Rational(1, 1)))
        })));
      }
      if (f is Formula.UnaryFormula)
      {
        Formula.UnaryFormula unary = (Formula.UnaryFormula)f;
        if (unary.item1 == Univariate.Neg)
        {
          Formula operand = unary.item2;
          // Negation is the zero polynomial minus the operand's polynomial. If the operand is not
          // a polynomial, the None (null) result passes through Option.Map unchanged.
          return OptionModule.Map<Polynomial, Polynomial>(FuncConvert.FromFunc((Polynomial p) => new Polynomial(x, ImmutableArray.Create<Formula>()) - p), FromFormula(x, operand));
        }
        if (unary.item1 == Univariate.Identity)
        {
          f = unary.item2;
          continue;
        }
        // Any other one-operand function applied to something containing x is not a polynomial, so
        // the result is None.
        return null;
      }
      if (f is Formula.Product)
      {
        FSharpList<Formula> factors = ((Formula.Product)f).item;
        FSharpList<FSharpOption<Polynomial>> terms = ListModule.Map<Formula, FSharpOption<Polynomial>>(FuncConvert.FromFunc((Formula P) => FromFormula(x, P)), factors);
        Polynomial initial = new Polynomial(x, ImmutableArray.Create<Formula>(new Formula[]
        {
          Formula.NewResult(Result.NewRA(new Rational(1, 1)))
        }));
        // The fold starts from the constant 1 and multiplies in each factor. Once the accumulator
        // or any factor is None (null in F#), the result stays None. For example, x·(x+1) gives
        // [0, 1]·[1, 1] = [0, 1, 1] in unsimplified formula terms.
        return ListModule.Fold<FSharpOption<Polynomial>, FSharpOption<Polynomial>>(FuncConvert.FromFunc((FSharpOption<Polynomial> acc, FSharpOption<Polynomial> elem) =>
          acc == null
          ? null:
          elem == null
          ? null:
          FSharpOption<Polynomial>.Some(acc.Value * elem.Value)), FSharpOption<Polynomial>.Some(initial), terms);
      }
      if (f is Formula.Sum)
      {
        FSharpList<Formula> summands = ((Formula.Sum)f).item;
        FSharpList<FSharpOption<Polynomial>> terms = ListModule.Map<Formula, FSharpOption<Polynomial>>(FuncConvert.FromFunc((Formula P) => FromFormula(x, P)), summands);
        Polynomial initial = new Polynomial(x, ImmutableArray.Create<Formula>());
        // The fold starts from the empty (zero) polynomial, so the first addition pads it with
        // zero slots. A summand that is not a polynomial makes the whole sum None.
        return ListModule.Fold<FSharpOption<Polynomial>, FSharpOption<Polynomial>>(FuncConvert.FromFunc((FSharpOption<Polynomial> acc, FSharpOption<Polynomial> elem) =>
          acc == null
          ? null:
          elem == null
          ? null:
          FSharpOption<Polynomial>.Some(acc.Value + elem.Value)), FSharpOption<Polynomial>.Some(initial), terms);
      }
      if (f is Formula.BinaryFormula)
      {
        Formula.BinaryFormula binary = (Formula.BinaryFormula)f;
        // Only a literal Result exponent is handled here. AsMaybeInt must give a non-negative
        // integer, or the form drops to None below.
        if (binary.item1 == Bivariate.Power && binary.item3 is Formula.Result)
        {
          FSharpOption<int> exponent = ResultAPs.AsMaybeInt(((Formula.Result)binary.item3).item);
          if (exponent != null && exponent.Value >= 0)
          {
            Formula baseFormula = binary.item2;
            int power = exponent.Value;
            if (baseFormula is Formula.Var && ((Formula.Var)baseFormula).item == x)
            {
              // The shortcut for a bare x gives 1·xⁿ directly, with no multiplication.
              return FSharpOption<Polynomial>.Some(
                Polynomial.Monomial(x, Formula.NewResult(Result.NewRA(new Rational(1, 1))), power));
            }
            return OptionModule.Map<Polynomial, Polynomial>(FuncConvert.FromFunc((Polynomial p) =>
            {
              Polynomial result = new Polynomial(x, ImmutableArray.Create<Formula>(Formula.NewResult(Result.NewRA(new Rational(1, 1)))));
              // Multiplies p into the constant 1 a total of power times, so an exponent of 0 gives
              // [1]. For example, (x+1)² gives [1, 1]·[1, 1] = [1, 2, 1] in formula terms.
              for (int n = 0; n < power; n++)
              {
                result = result * p;
              }
              return result;
            }), FromFormula(x, baseFormula));
          }
        }
        // Other two-operand forms, and powers with a non-literal, non-integer or negative
        // exponent, are reported as not a polynomial.
        return null;
      }
      return null;
    }
    // A formula without x becomes a one-slot constant polynomial that holds the whole formula.
    return FSharpOption<Polynomial>.Some(new Polynomial(x, ImmutableArray.Create<Formula>(f)));
  }

  ///<summary>
  ///Solves for u/v = q, giving the quotient and the remainder.
  ///</summary>
  public static FSharpValueOption<Tuple<Polynomial, Polynomial>> Divide(Polynomial u, Polynomial v, FSharpFunc<Polynomial, FSharpValueOption<Polynomial>> simplify)
  {
    // Dividing across different variables throws, as the arithmetic operators do.
    if (u.@var != v.@var)
    {
      throw new Exception("different variables");
    }
    else
    {
      char x = u.@var;
      int num = u.coefficients.Length - 1;
      // When u has the lower degree, division stops here: the quotient is zero (empty) and u
      // itself is the remainder.
      if (num < v.coefficients.Length - 1)
      {
        Polynomial quotient = new Polynomial(x, ImmutableArray.Create<Formula>());
        Tuple<Polynomial, Polynomial> Item = new Tuple<Polynomial, Polynomial>(quotient, u);
        return FSharpValueOption<Tuple<Polynomial, Polynomial>>.NewValueSome(Item);
      }
      else
      {
        // The next quotient term is lc(u)/lc(v)·x^(deg u − deg v), kept as an unevaluated Divide
        // formula. For example, a degree-3 u with leading 6 and a linear v with leading 2 give
        // (6/2)·x².
        Formula leadingQuotient = Formula.NewF2(Bivariate.Divide, u.LeadingCoefficient, v.LeadingCoefficient);
        int degree = (u.coefficients.Length - 1) - (v.coefficients.Length - 1);
        Polynomial quotient = Monomial(x, leadingQuotient, degree);
        // Subtracting quotient·v cancels u's leading term only in symbolic form. The array keeps
        // u's length, so simplify must trim it for the degree to drop. If simplify gives
        // ValueNone, the whole division gives ValueNone.
        FSharpValueOption<Polynomial> simplified = simplify.Invoke(u - quotient * v);
        if (simplified.IsNone)
        {
          return FSharpValueOption<Tuple<Polynomial, Polynomial>>.ValueNone;
        }
        else
        {
          Polynomial remainder = simplified.Item;
          // Divides the remainder again, adds this step's quotient term to the quotient that comes
          // back, and keeps the remainder from the deeper call.
          return ValueOption.Map<Tuple<Polynomial, Polynomial>, Tuple<Polynomial, Polynomial>>(
            FuncConvert.FromFunc((Tuple<Polynomial, Polynomial> P) => new Tuple<Polynomial, Polynomial>(quotient + P.Item1, P.Item2)),
            Divide(remainder, v, simplify));
        }
      }
    }
  }

  public override string ToString()
  {
    // Prints through ToStr.typeProps under the label "Variable", with the variable and coefficient
    // array given as one tuple.
    return ToStr.typeProps("Variable", ListModule.OfArray(new object[]
    {
      new Tuple<char, ImmutableArray<Formula>>(this.@var, this.coefficients)
    }));
  }
}
}
