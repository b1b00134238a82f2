/*
 * Defines an immutable formula tree as a class hierarchy shaped like an F# discriminated union.
 * Each node kind is a nested subclass with a fixed integer tag, except the two constants at tags 2
 * and 3, which are shared plain Formula instances. The New* factories and the Int and Fl helpers
 * build nodes, and the arithmetic operators assemble larger trees from them, flattening one level
 * of Sum and Product and folding a few integer cases into literals. Ordering, hashing and ToString
 * each test the concrete type or tag first and then recurse into the children, so every tag must
 * be handled in all three.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using static Mathematics.Numeric;
using Mathematics.Results;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;


namespace Formulas
{
  [System.Serializable()]
  [System.Diagnostics.DebuggerDisplay("{__DebugDisplay(),nq}")]
  public partial class Formula :
   IEquatable<Formula>,
   IStructuralEquatable,
   IComparable<Formula>,
   IComparable,
   IStructuralComparable
  {
    /// <summary>
    /// Hashes structurally by passing the F# generic equality comparer into
    /// GetHashCode(IEqualityComparer), so two separately built trees with the same shape and leaves
    /// get the same hash.
    /// </summary>
    public override int GetHashCode() { return GetHashCode(LanguagePrimitives.GenericEqualityComparer); }
    /// <summary>
    /// Case discriminator fixed at construction: 0 is Result, 1 is Var, 2 and 3 are the shared
    /// constants, and 4 through 15 are the nested node classes in declaration order. CompareTo
    /// orders by it first, and GetHashCode returns it for the constants.
    /// </summary>
    internal readonly int _tag;
    /// <summary>
    /// Internal, so nodes come only from the nested subclasses (each passing its own tag) and from
    /// the two constant fields below.
    /// </summary>
    internal Formula(int _tag)
    {
      this._tag = _tag;
    }

    /// <summary>
    /// Pi and E have no subclass of their own. They are bare Formula instances told apart only by
    /// tag, and the property getters always hand out these same two objects.
    /// </summary>
    internal static readonly Formula _unique_Pi = new Formula(2);
    internal static readonly Formula _unique_E = new Formula(3);
    /// <summary>
    /// The New* factories wrap their arguments unchanged in the matching subclass, with no
    /// validation or simplification, so a null child is stored as given.
    /// </summary>
    public static Formula NewResult(Mathematics.Results.Result item) { return new Result(item); }

    public static Formula NewVar(char item) { return new Var(item); }

    public static Formula Pi { get { return _unique_Pi; } }

    public static Formula E { get { return _unique_E; } }

    /// <summary>
    /// NewF1 builds a UnaryFormula and NewF2 a BinaryFormula; the operator overloads below use them
    /// for negation, division, powers and the indicator.
    /// </summary>
    public static Formula NewF1(Univariate item1, Formula item2) { return new UnaryFormula(item1, item2); }

    public static Formula NewF2(Bivariate item1, Formula item2, Formula item3) { return new BinaryFormula(item1, item2, item3); }

    /// <summary>
    /// Sum and Product take an F# list of terms stored as given, including empty or single-element
    /// lists; the + and * operators build these lists for callers.
    /// </summary>
    public static Formula NewSum(FSharpList<Formula> item) { return new Sum(item); }

    public static Formula NewProduct(FSharpList<Formula> item) { return new Product(item); }

    public static Formula NewLet(char item1, Formula item2, Formula item3) { return new Let(item1, item2, item3); }

    /// <summary>
    /// The third argument is stored as _initial and read back through the initial property.
    /// </summary>
    public static Formula NewFixedPoint(char item1, Formula item2, Formula _initial) { return new FixedPoint(item1, item2, _initial); }

    /// <summary>
    /// _l and _u are stored as given and exposed as Lower and Upper; SumF below is built the same
    /// way.
    /// </summary>
    public static Formula NewRoot(char item1, Formula item2, Formula _l, Formula _u) { return new Root(item1, item2, _l, _u); }

    public static Formula NewSumF(char item1, Formula item2, Formula _l, Formula _u) { return new SumF(item1, item2, _l, _u); }

    /// <summary>
    /// For Integral the last argument is stored as _y, which the Upper property returns.
    /// </summary>
    public static Formula NewIntegral(char item1, Formula item2, Formula _l, Formula _y) { return new Integral(item1, item2, _l, _y); }

    /// <summary>
    /// The name is kept as given; ToString prints it followed by the argument in parentheses, and
    /// CompareTo orders it ordinally.
    /// </summary>
    public static Formula NewNamedFunction(String _name, Formula _argument) { return new NamedFunction(_name, _argument); }

    public static Formula NewDerivative(char item1, Formula item2) { return new Derivative(item1, item2); }

    /// <summary>
    /// Wraps a StatisticalFormula together with a UnivariateDataF dataset; both are compared and
    /// hashed through their own comparer-taking methods.
    /// </summary>
    public static Formula NewStatistical(StatisticalFormula item1, UnivariateDataF _dataset) { return new Statistical(item1, _dataset); }

    /// <summary>
    /// ToString relies on this value to recognize the two constants, because no type test can match
    /// them.
    /// </summary>
    public int Tag
    {
      get
      {
        return _tag;
      }
    }

    /// <summary>
    /// Orders first by tag, then field by field within the same case, returning the first nonzero
    /// field comparison. The result is a signed difference, not only -1, 0 or 1: comparing a Var
    /// (tag 1) with a Sum (tag 6) returns 1 - 6 = -5. Child formulas are compared through the
    /// CompareTo(Formula, IComparer) overload with the F# generic comparer.
    /// </summary>
    public int CompareTo(Formula obj)
    {
      // A null argument sorts before any formula.
      if (obj == null) return 1;
      var tagDifference = _tag - obj._tag;
      // Past this point both operands share a tag, so each branch can cast obj to the same
      // subclass as this.
      if (tagDifference != 0) return tagDifference;
      var comp = LanguagePrimitives.GenericComparer;
      if (this is Result)
      {
        var c = (Result)this;
        var d = (Result)obj;
        // Leaves defer to F# generic comparison of the wrapped Mathematics.Results.Result values.
        return LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<Mathematics.Results.Result>(comp, c.item, d.item);
      }
      else
        if (this is Var)
        {
          var c = (Var)this;
          var d = (Var)obj;
          // Variables order by character code, so 'a' (97) sorts before 'b' (98).
          return ((int)c.item).CompareTo(d.item);
        }
        else
          if (this is UnaryFormula)
          {
            var c = (UnaryFormula)this;
            var d = (UnaryFormula)obj;
            { var c_cmp = ((int)c.item1).CompareTo((int)d.item1);
              if (c_cmp < 0) return c_cmp;
              else
              if (c_cmp > 0) return c_cmp; }
            return c.item2.CompareTo(d.item2, comp);
          }
          else
            if (this is BinaryFormula)
            {
              var c = (BinaryFormula)this;
              var d = (BinaryFormula)obj;
              { var c_cmp = ((int)c.item1).CompareTo((int)d.item1);
                if (c_cmp < 0) return c_cmp;
                else
                if (c_cmp > 0) return c_cmp; }
              { var c_cmp = c.item2.CompareTo(d.item2, comp);
                if (c_cmp < 0) return c_cmp;
                else
                if (c_cmp > 0) return c_cmp; }
              return c.item3.CompareTo(d.item3, comp);
            }
            else
              if (this is Sum)
              {
                var c = (Sum)this;
                var d = (Sum)obj;
                // Terms compare as F# lists, element by element through the comparer.
                return c.item.CompareTo(d.item, comp);
              }
              else
                if (this is Product)
                {
                  var c = (Product)this;
                  var d = (Product)obj;
                  return c.item.CompareTo(d.item, comp);
                }
                else
                  if (this is Let)
                  {
                    var c = (Let)this;
                    var d = (Let)obj;
                    { var c_cmp = ((int)c.item1).CompareTo(d.item1);
                      if (c_cmp < 0) return c_cmp;
                      else
                      if (c_cmp > 0) return c_cmp; }
                    { var c_cmp = c.item2.CompareTo(d.item2, comp);
                      if (c_cmp < 0) return c_cmp;
                      else
                      if (c_cmp > 0) return c_cmp; }
                    return c.item3.CompareTo(d.item3, comp);
                  }
                  else
                    if (this is FixedPoint)
                    {
                      var c = (FixedPoint)this;
                      var d = (FixedPoint)obj;
                      { var c_cmp = ((int)c.item1).CompareTo(d.item1);
                        if (c_cmp < 0) return c_cmp;
                        else
                        if (c_cmp > 0) return c_cmp; }
                      { var c_cmp = c.item2.CompareTo(d.item2, comp);
                        if (c_cmp < 0) return c_cmp;
                        else
                        if (c_cmp > 0) return c_cmp; }
                      // _initial is compared only when the character and item2 both tie.
                      return c._initial.CompareTo(d._initial, comp);
                    }
                    else
                      if (this is Root)
                      {
                        // Root, SumF and Integral comparisons are delegated to
                        // AnswerEvaluation.FormulaOperations with this, obj and a null third
                        // argument; their ordering rules live there.
                        return AnswerEvaluation.FormulaOperations.CompareRootFormula(this, obj, null);
                      }
                      else
                        if (this is SumF)
                        {
                          return AnswerEvaluation.FormulaOperations.CompareSumFormula(this, obj, null);
                        }
                        else
                          if (this is Integral)
                          {
                            return AnswerEvaluation.FormulaOperations.CompareIntegralFormula(this, obj, null);
                          }
                          else
                            if (this is NamedFunction)
                            {
                              var c = (NamedFunction)this;
                              var d = (NamedFunction)obj;
                              { var c_cmp = String.CompareOrdinal(c._name, d._name);
                                if (c_cmp < 0) return c_cmp;
                                else
                                if (c_cmp > 0) return c_cmp; }
                              return c._argument.CompareTo(d._argument, comp);
                            }
                            else
                              if (this is Derivative)
                              {
                                var c = (Derivative)this;
                                var d = (Derivative)obj;
                                { var c_cmp = ((int)c.item1).CompareTo(d.item1);
                                  if (c_cmp < 0) return c_cmp;
                                  else
                                  if (c_cmp > 0) return c_cmp; }
                                return c.item2.CompareTo(d.item2, comp);
                              }
                              else
                                if (this is Statistical)
                                {
                                  var c = (Statistical)this;
                                  var d = (Statistical)obj;
                                  { var c_cmp = c.item1.CompareTo(d.item1, comp);
                                    if (c_cmp < 0) return c_cmp;
                                    else
                                    if (c_cmp > 0) return c_cmp; }
                                  return c._dataset.CompareTo(d._dataset, comp);
                                }
      // Reached only by tags 2 and 3, which carry no fields, so Pi compared with Pi gives 0.
      return 0;
    }
    /// <summary>
    /// The cast throws InvalidCastException for a non-Formula argument; null passes through and
    /// sorts as in the typed overload.
    /// </summary>
    public int CompareTo(object obj) { return this.CompareTo((Formula)obj); }

    /// <summary>
    /// Combines each field into a running value with seed + h + (num &lt;&lt; 6) + (num &gt;&gt;
    /// 2), where num starts as the case's tag and fields are folded from last to first. Arithmetic
    /// wraps on overflow under the default unchecked context. Child formulas recurse through this
    /// same overload with comp, so the whole tree contributes.
    /// </summary>
    public int GetHashCode(IEqualityComparer comp)
    {
      {
        if (this is Result)
        {
          var c = (Result)this;
          int num = 0;
          // For tag 0, num is 0 and both shift terms vanish, so the hash is the seed plus the
          // inner Result's hash.
          return (((-1640531527 + LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<Mathematics.Results.Result>(comp, c.item)) + ((num) << 6) + ((num) >> 2)));
        }
        else
          if (this is Var)
          {
            var c = (Var)this;
            int num = 1;
            int seed = -1640531527;
            char ch = c.item;
            // The character code is copied into both 16-bit halves. For 'x' (120): (120 << 16) |
            // 120 = 7864440. With num = 1 the shifts add 64 and 0, giving -1640531527 + 7864440 +
            // 64 = -1632667023.
            return (((seed + ((ch << 16) | ch)) + ((num) << 6) + ((num) >> 2)));
          }
          else
            if (this is UnaryFormula)
            {
              var c = (UnaryFormula)this;
              int num = 4;
              // The operand is folded into num first. With tag 4 the shifts add 4 << 6 = 256 and 4
              // >> 2 = 1. The operator's integer value is then mixed in on top of that num.
              num = (((-1640531527 + c.item2.GetHashCode(comp)) + ((num) << 6) + ((num) >> 2)));
              return (((-1640531527 + ((int)c.item1)) + ((num) << 6) + ((num) >> 2)));
            }
            else
              if (this is BinaryFormula)
              {
                var c = (BinaryFormula)this;
                int num = 5;
                // Same scheme with three fields: item3, then item2, then the operator last.
                num = (((-1640531527 + c.item3.GetHashCode(comp)) + ((num) << 6) + ((num) >> 2)));
                num = (((-1640531527 + c.item2.GetHashCode(comp)) + ((num) << 6) + ((num) >> 2)));
                return (((-1640531527 + ((int)c.item1)) + ((num) << 6) + ((num) >> 2)));
              }
              else
                if (this is Sum)
                {
                  var c = (Sum)this;
                  int num = 6;
                  // The whole list is hashed through comp. Identical term lists in a Sum and a
                  // Product still differ, because num adds 385 for tag 6 and 449 for tag 7.
                  return (((-1640531527 + c.item.GetHashCode(comp)) + ((num) << 6) + ((num) >> 2)));
                }
                else
                  if (this is Product)
                  {
                    var c = (Product)this;
                    int num = 7;
                    return (((-1640531527 + c.item.GetHashCode(comp)) + ((num) << 6) + ((num) >> 2)));
                  }
                  else
                    if (this is Let)
                    {
                      var c = (Let)this;
                      int num = 8;
                      // The body fields are folded in first; the character goes in last, spread
                      // over both halves as in Var.
                      num = (((-1640531527 + c.item3.GetHashCode(comp)) + ((num) << 6) + ((num) >> 2)));
                      num = (((-1640531527 + c.item2.GetHashCode(comp)) + ((num) << 6) + ((num) >> 2)));
                      int seed = -1640531527;
                      char ch = c.item1;
                      return (((seed + ((ch << 16) | ch)) + ((num) << 6) + ((num) >> 2)));
                    }
                    else
                      if (this is FixedPoint)
                      {
                        var c = (FixedPoint)this;
                        int num = 9;
                        num = (((-1640531527 + c._initial.GetHashCode(comp)) + ((num) << 6) + ((num) >> 2)));
                        num = (((-1640531527 + c.item2.GetHashCode(comp)) + ((num) << 6) + ((num) >> 2)));
                        int seed = -1640531527;
                        char ch = c.item1;
                        return (((seed + ((ch << 16) | ch)) + ((num) << 6) + ((num) >> 2)));
                      }
                      else
                        if (this is Root)
                        {
                          var c = (Root)this;
                          int num = 10;
                          // Folds the upper bound, then the lower bound, then item2, and finally
                          // the variable character.
                          num = (((-1640531527 + c._u.GetHashCode(comp)) + ((num) << 6) + ((num) >> 2)));
                          num = (((-1640531527 + c._l.GetHashCode(comp)) + ((num) << 6) + ((num) >> 2)));
                          num = (((-1640531527 + c.item2.GetHashCode(comp)) + ((num) << 6) + ((num) >> 2)));
                          int seed = -1640531527;
                          char ch = c.item1;
                          return (((seed + ((ch << 16) | ch)) + ((num) << 6) + ((num) >> 2)));
                        }
                        else
                          if (this is SumF)
                          {
                            var c = (SumF)this;
                            int num = 11;
                            num = (((-1640531527 + c._u.GetHashCode(comp)) + ((num) << 6) + ((num) >> 2)));
                            num = (((-1640531527 + c._l.GetHashCode(comp)) + ((num) << 6) + ((num) >> 2)));
                            num = (((-1640531527 + c.item2.GetHashCode(comp)) + ((num) << 6) + ((num) >> 2)));
                            int seed = -1640531527;
                            char ch = c.item1;
                            return (((seed + ((ch << 16) | ch)) + ((num) << 6) + ((num) >> 2)));
                          }
                          else
                            if (this is Integral)
                            {
                              var c = (Integral)this;
                              int num = 12;
                              num = (((-1640531527 + c._y.GetHashCode(comp)) + ((num) << 6) + ((num) >> 2)));
                              num = (((-1640531527 + c._l.GetHashCode(comp)) + ((num) << 6) + ((num) >> 2)));
                              num = (((-1640531527 + c.item2.GetHashCode(comp)) + ((num) << 6) + ((num) >> 2)));
                              int seed = -1640531527;
                              char ch = c.item1;
                              return (((seed + ((ch << 16) | ch)) + ((num) << 6) + ((num) >> 2)));
                            }
                            else
                              if (this is NamedFunction)
                              {
                                var c = (NamedFunction)this;
                                int num = 13;
                                num = (((-1640531527 + c._argument.GetHashCode(comp)) + ((num) << 6) + ((num) >> 2)));
                                int seed = -1640531527;
                                String name = c._name;
                                // The name is hashed with string.GetHashCode instead of comp, and
                                // a null name counts as 0.
                                return (((seed + (((name) != null) ? name.GetHashCode() : 0)) + ((num) << 6) + ((num) >> 2)));
                              }
                              else
                                if (this is Derivative)
                                {
                                  var c = (Derivative)this;
                                  int num = 14;
                                  num = (((-1640531527 + c.item2.GetHashCode(comp)) + ((num) << 6) + ((num) >> 2)));
                                  int seed = -1640531527;
                                  char ch = c.item1;
                                  return (((seed + ((ch << 16) | ch)) + ((num) << 6) + ((num) >> 2)));
                                }
                                else
                                  if (this is Statistical)
                                  {
                                    var c = (Statistical)this;
                                    int num = 15;
                                    num = (((-1640531527 + c._dataset.GetHashCode(comp)) + ((num) << 6) + ((num) >> 2)));
                                    // item1 is mixed in last, on top of the dataset's hash.
                                    return (((-1640531527 + c.item1.GetHashCode(comp)) + ((num) << 6) + ((num) >> 2)));
                                  }
        }
      // Reached only by the constants, so Pi hashes to 2 and E to 3.
      return _tag;
    }

    /// <summary>
    /// Wraps an integer as the rational x/1; the integer overloads below go through here or build
    /// the same x/1 literal directly.
    /// </summary>
    public static Formula Int(Int32 x) => NewResult(
      Mathematics.Results.Result.NewRA(new Rational(x,1)));
    
    /// <summary>
    /// Wraps a double as a floating Result via NewFL, with no conversion to a rational.
    /// </summary>
    public static Formula Fl( Double x ) => NewResult(
      Mathematics.Results.Result.NewFL( x ));
    
    /// <summary>
    /// Builds a Sum and merges one level. Sum[a,b] + Sum[c] gives Sum[a,b,c], Sum[a,b] + c gives
    /// Sum[a,b,c], a + Sum[b,c] gives Sum[a,b,c], and a + b gives Sum[a,b]. Term order is kept, and
    /// Sums nested deeper inside a term stay nested.
    /// </summary>
    public static Formula operator +(Formula x, Formula y)
    {
      if (x is Sum xs && y is Sum ys) return NewSum(ListModule.Append(xs.Item,ys.Item));
      else if (x is Sum xs1) return NewSum(ListModule.Append(xs1.Item, FSharpList<Formula>.Cons(y, FSharpList<Formula>.Empty))) ;
      else if (y is Sum ys1) return NewSum(FSharpList<Formula>.Cons(x,ys1.Item));
      else return NewSum(FSharpList<Formula>.Cons(x, FSharpList<Formula>.Cons(y, FSharpList<Formula>.Empty)));
    }

    /// <summary>
    /// The integer becomes a literal first, so 2 + x is Sum[Int(2), x], or Int(2) prepended to x's
    /// terms if x is already a Sum.
    /// </summary>
    public static Formula operator +(Int32 x, Formula y)
    {
      var x1 = Int(x);
      var s = x1 + y ;
      return s;
    }

    public static Formula  operator +(Formula x, Int32 y)  
    {
      var y1 = Int(y);
      return x + y1;
    }

    /// <summary>
    /// Subtraction is addition of a Neg node, so x - y is Sum[x, Neg(y)] and uses the same
    /// flattening as +.
    /// </summary>
    public static Formula  operator -(Formula x, Formula y)
    {
      var y1 = NewF1(Univariate.Neg,y);
      return x + y1;
    }

    /// <summary>
    /// Both parts are converted before adding: 5 - y becomes Sum[Int(5), Neg(y)].
    /// </summary>
    public static Formula  operator -(Int32 x, Formula y)
    {
      var x1 = Int(x);
      var y1 = NewF1(Univariate.Neg,y);
      return x1 + y1;
    }


    /// <summary>
    /// Subtracting a constant folds the sign into the literal instead of adding a Neg node: x - 3
    /// becomes Sum[x, Int(-3)].
    /// </summary>
    public static Formula  operator -(Formula x, Int32 y)
    {
      var y1 = Int(-y);
      return x + y1;
    }

    /// <summary>
    /// Builds a Product with the same one-level merging as +: Product[a,b] * c gives
    /// Product[a,b,c], and a * b gives Product[a,b].
    /// </summary>
    public static Formula  operator *(Formula x, Formula y)
     {
      if (x is Product xs && y is Product ys) return NewProduct(ListModule.Append(xs.Item,ys.Item));
      else if (x is Product xs1) return NewProduct(ListModule.Append(xs1.Item, FSharpList<Formula>.Cons(y, FSharpList<Formula>.Empty))) ;
      else if (y is Product ys1) return NewProduct(FSharpList<Formula>.Cons(x,ys1.Item));
      else return NewProduct(FSharpList<Formula>.Cons(x, FSharpList<Formula>.Cons(y, FSharpList<Formula>.Empty)));
     }

    /// <summary>
    /// The integer becomes a literal factor, so 3 * y is Product[Int(3), y] or Int(3) prepended to
    /// y's factors.
    /// </summary>
    public static Formula  operator *(Int32 x, Formula y)
    {
      var x1 = Int(x);
      var s = x1 * y ;
      return s;
     } 
    
    /// <summary>
    /// Always builds a Divide node, even when both operands are constants; only the Formula / int
    /// overload folds literals.
    /// </summary>
    public static Formula  operator /(Int32 x, Formula y)  
    {
      return NewF2(Bivariate.Divide,Int(x),y);
    }
    
    /// <summary>
    /// Folds an integer literal divided by an integer into one rational when the literal's
    /// denominator is 1 and its gcd with y (from Mathematics.Numeric) is 1. Int(3) / 4 becomes the
    /// literal 3/4. Int(6) / 4 (gcd 2), a float literal, or any non-literal x gives Divide&lt;x,
    /// 4/1&gt; instead.
    /// </summary>
    public static Formula  operator /(Formula x, Int32 y)  
    {
      if (x is Result r)
        if (r.item is Mathematics.Results.Result.RationalCase ra)
          if (ra.item.Denominator == 1)
            if (gcd(ra.item.Numerator,y) == 1)
              return NewResult(Mathematics.Results.Result.NewRA(new Rational(ra.item.Numerator,y)));

      // The fallback for every failed check above: the divisor becomes the literal y/1 and the
      // quotient stays unevaluated.
      return NewF2(Bivariate.Divide,x,NewResult(Mathematics.Results.Result.NewRA(new Rational(y,1))));
    }

    /// <summary>
    /// Builds a Power node whose exponent is the integer literal y/1; nothing is evaluated or
    /// simplified.
    /// </summary>
    public static Formula Pow(Formula x, Int32 y) =>
      NewF2(Bivariate.Power,x,NewResult(Mathematics.Results.Result.NewRA(new Rational(y,1))));
    
    /// <summary>
    /// Builds h + Indicator(f) * (g - h). Where the indicator is 1 this reduces to g, and where it
    /// is 0 to h. For arguments that are not Sums or Products the tree is Sum[h,
    /// Product[Indicator(f), Sum[g, Neg(h)]]], so h appears twice.
    /// </summary>
    public static Formula IfWeaklyPositiveElse(Formula f, Formula g, Formula h) => h + NewF1(Univariate.Indicator,f) * (g-h);

    /// <summary>
    /// Renders each case: literals through their own ToString, variables as their character, unary
    /// nodes as op(arg), and binary nodes as op&lt;a,b&gt;. Sums and Products are joined from
    /// per-term strings, and the remaining binder cases go through FSUtils.ToStr.typeProps with the
    /// case name and a list of fields.
    /// </summary>
    public override String ToString()
    { 
      {
        if (this is Result)
        {
          var c = (Result)this;
          return c.item.ToString() ;
        }
        else
          if (Tag == 2)
          {
            return "π" ;
          }
          else
            if (Tag == 3)
            {
              return "e" ;
            }
            else
              if (this is Var)
              {
                var c = (Var)this;
                char c1 = c.item;
                return c1.ToString() ;
              }
              else
                if (this is UnaryFormula)
                {
                  var c = (UnaryFormula)this;
                  Univariate c1 = c.item1;
                  Formula c2 = c.item2;
                  // Prints the operator's ToString followed by the operand rendered recursively in
                  // parentheses.
                  return c1.ToString() + "(" + c2.ToString() + ")" ;
                }
                else
                  if (this is BinaryFormula)
                  {
                    var c = (BinaryFormula)this;
                    Bivariate c1 = c.item1;
                    Formula c3 = c.item3;
                    Formula c2 = c.item2;
                    // Prints BivariateModule.toString of the operator, then both children rendered
                    // recursively, separated by a comma inside angle brackets.
                    return BivariateModule.toString(c1) + "<" + c2.ToString() + "," + c3.ToString() + ">";
                  }
                  else
                    if (this is Sum)
                    {
                      var c = (Sum)this;
                      FSharpList<Formula> c1 = c.item;
                      // Each term is turned into text by
                      // AnswerEvaluation.FormulaOperations.ParenthesizedFormulaText and joined
                      // with "+" in list order; Product below uses ParenthesizedFormulaString and
                      // "*".
                      FSharpList<String> terms = ListModule.Map(AnswerEvaluation.FormulaOperations.ParenthesizedFormulaText.Instance, c1);
                      return StringModule.Concat("+",terms);
                    }
                    else
                      if (this is Product)
                      {
                        var c = (Product)this;
                        FSharpList<Formula> c1 = c.item;
                        FSharpList<String> factors = ListModule.Map(AnswerEvaluation.FormulaOperations.ParenthesizedFormulaString.Instance, c1);
                        return StringModule.Concat("*",factors);
                      }
                      else
                        if (this is Let)
                        {
                          var c = (Let)this;
                          char c1 = c.item1;
                          Formula c3 = c.item3;
                          Formula c2 = c.item2;
                          // The fields are boxed into an object list in declaration order
                          // (character, item2, item3) and passed to typeProps with the case name.
                          var c1tod2 = FSharpList<object>.Cons(c1,FSharpList<object>.Cons(c2,FSharpList<object>.Cons(c3,FSharpList<object>.Empty)));    
                          return FSUtils.ToStr.typeProps( "Let",c1tod2);
                        }
                        else
                          if (this is FixedPoint)
                          {
                            var c = (FixedPoint)this;
                            char c1 = c.item1;
                            Formula c3 = c._initial;
                            Formula c2 = c.item2;
                            var c1tod2 = FSharpList<object>.Cons(c1,FSharpList<object>.Cons(c2,FSharpList<object>.Cons(c3,FSharpList<object>.Empty)));    
                            return FSUtils.ToStr.typeProps( "FixedPoint",c1tod2);
                          }
                          else
                            if (this is Root)
                            {
                              var c = (Root)this;
                              Char c1 = c.item1;
                              Formula c3 = c._u;
                              Formula c4 = c._l;
                              Formula c2 = c.item2;
                              // Root lists item1, item2, lower, then upper. c4 holds _l and c3
                              // holds _u, so the list order does not follow the variable
                              // numbering.
                              var c1tod2 = FSharpList<object>.Cons(c1,FSharpList<object>.Cons(c2,FSharpList<object>.Cons(c4,FSharpList<object>.Cons(c3,FSharpList<object>.Empty))));    
                              return FSUtils.ToStr.typeProps( "Root",c1tod2);
                            }
                            else
                              if (this is SumF)
                              {
                                var c = (SumF)this;
                                Char c1 = c.item1;
                                Formula c3 = c._u;
                                Formula c4 = c._l;
                                Formula c2 = c.item2;
                                var c1tod2 = FSharpList<object>.Cons(c1,FSharpList<object>.Cons(c2,FSharpList<object>.Cons(c4,FSharpList<object>.Cons(c3,FSharpList<object>.Empty))));    
                                return FSUtils.ToStr.typeProps( "SumF",c1tod2);
                              }
                              else
                                if (this is Integral)
                                {
                                  var c = (Integral)this;
                                  Char c1 = c.item1;
                                  Formula c3 = c._y;
                                  Formula c4 = c._l;
                                  Formula c2 = c.item2;
                                  // Integral uses the same order as Root and SumF, with _y in the
                                  // upper position.
                                  var c1tod2 = FSharpList<object>.Cons(c1,FSharpList<object>.Cons(c2,FSharpList<object>.Cons(c4,FSharpList<object>.Cons(c3,FSharpList<object>.Empty))));    
                                  return FSUtils.ToStr.typeProps( "Integral",c1tod2);
                                }
                                else
                                  if (this is NamedFunction)
                                  {
                                    var c = (NamedFunction)this;
                                    String c1 = c._name;
                                    Formula c2 = c._argument;
                                    // String concatenation turns a null name into an empty string
                                    // here, so the output starts directly with the parenthesis.
                                    return c1 + "(" + c2.ToString() + ")";
                                  }
                                  else
                                    if (this is Derivative)
                                    {
                                      var c = (Derivative)this;
                                      Char c1 = c.item1;
                                      Formula c2 = c.item2;
                                      var c1tod2 = FSharpList<object>.Cons(c1,FSharpList<object>.Cons(c2,FSharpList<object>.Empty));    
                                      return FSUtils.ToStr.typeProps( "Derivative",c1tod2);
                                    }
                                    else
                                      {
                                        var c = (Statistical)this;
                                        StatisticalFormula c1 = c.item1;
                                        UnivariateDataF c2 = c._dataset;
                                        var c1tod2 = FSharpList<object>.Cons(c1,FSharpList<object>.Cons(c2,FSharpList<object>.Empty));    
                                        return FSUtils.ToStr.typeProps( "Statistical",c1tod2);
                                      }
        }
    }

    /// <summary>
    /// Sealed, so no case class can replace it. A null or non-Formula argument gives false;
    /// otherwise the typed IEquatable&lt;Formula&gt; Equals decides.
    /// </summary>
    public sealed override Boolean Equals(Object obj)
    {
      var tobj = obj as Formula ;
      if ( tobj==null) return false ;
      return Equals(tobj);
    }

    /// <summary>
    /// Tag 0 leaf wrapping a Mathematics.Results.Result value, such as the rationals made by Int
    /// and the doubles made by Fl.
    /// </summary>
    [System.Serializable()]
    [System.Runtime.CompilerServices.SpecialName()]
    [System.Diagnostics.DebuggerDisplay("{__DebugDisplay(),nq}")]
    public class Result
     : Formula
    {
      internal readonly Mathematics.Results.Result item;
      internal Result(Mathematics.Results.Result item) : base(0) { this.item = item; }

      [System.Diagnostics.DebuggerNonUserCode()]
      public Mathematics.Results.Result Item
      {
        [System.Diagnostics.DebuggerNonUserCode()]
        get
        {
          return item;
        }
      }
    }

    /// <summary>
    /// Tag 1 leaf holding a single character; ordering and hashing use its character code.
    /// </summary>
    [System.Serializable()]
    [System.Runtime.CompilerServices.SpecialName()]
    [System.Diagnostics.DebuggerDisplay("{__DebugDisplay(),nq}")]
    public class Var
     : Formula
    {
      internal readonly Char item;
      internal Var(Char item) : base(1) { this.item = item; }

      [System.Diagnostics.DebuggerNonUserCode()]
      public Char Item
      {
        [System.Diagnostics.DebuggerNonUserCode()]
        get
        {
          return item;
        }
      }
    }

    /// <summary>
    /// Tag 4: a Univariate operator applied to one child formula, which the - and
    /// IfWeaklyPositiveElse helpers build for Neg and Indicator.
    /// </summary>
    [System.Serializable()]
    [System.Runtime.CompilerServices.SpecialName()]
    [System.Diagnostics.DebuggerDisplay("{__DebugDisplay(),nq}")]
    public class UnaryFormula
     : Formula
    {
      internal readonly Univariate item1;
      internal readonly Formula item2;
      internal UnaryFormula(Univariate item1, Formula item2) : base(4) { this.item1 = item1; this.item2 = item2; }

      [System.Diagnostics.DebuggerNonUserCode()]
      public Univariate Item1
      {
        [System.Diagnostics.DebuggerNonUserCode()]
        get
        {
          return item1;
        }
      }

      [System.Diagnostics.DebuggerNonUserCode()]
      public Formula Item2
      {
        [System.Diagnostics.DebuggerNonUserCode()]
        get
        {
          return item2;
        }
      }
    }

    /// <summary>
    /// Tag 5: a Bivariate operator with two ordered children, item2 and item3; division and Pow
    /// build it with the operand as item2.
    /// </summary>
    [System.Serializable()]
    [System.Runtime.CompilerServices.SpecialName()]
    [System.Diagnostics.DebuggerDisplay("{__DebugDisplay(),nq}")]
    public class BinaryFormula
     : Formula
    {
      internal readonly Bivariate item1;
      internal readonly Formula item2;
      internal readonly Formula item3;
      internal BinaryFormula(Bivariate item1, Formula item2, Formula item3) : base(5) { this.item1 = item1; this.item2 = item2; this.item3 = item3; }

      [System.Diagnostics.DebuggerNonUserCode()]
      public Bivariate Item1
      {
        [System.Diagnostics.DebuggerNonUserCode()]
        get
        {
          return item1;
        }
      }

      [System.Diagnostics.DebuggerNonUserCode()]
      public Formula Item2
      {
        [System.Diagnostics.DebuggerNonUserCode()]
        get
        {
          return item2;
        }
      }

      [System.Diagnostics.DebuggerNonUserCode()]
      public Formula Item3
      {
        [System.Diagnostics.DebuggerNonUserCode()]
        get
        {
          return item3;
        }
      }
    }

    /// <summary>
    /// Tag 6: an ordered term list. The + and - operators append to it rather than nesting, and
    /// ordering and hashing treat the list as one field.
    /// </summary>
    [System.Serializable()]
    [System.Runtime.CompilerServices.SpecialName()]
    [System.Diagnostics.DebuggerDisplay("{__DebugDisplay(),nq}")]
    public class Sum
     : Formula
    {
      internal readonly FSharpList<Formula> item;
      internal Sum(FSharpList<Formula> item) : base(6) { this.item = item; }

      [System.Diagnostics.DebuggerNonUserCode()]
      public FSharpList<Formula> Item
      {
        [System.Diagnostics.DebuggerNonUserCode()]
        get
        {
          return item;
        }
      }
    }

    /// <summary>
    /// Tag 7: an ordered factor list, built and flattened by the * operators in the same way as
    /// Sum.
    /// </summary>
    [System.Serializable()]
    [System.Runtime.CompilerServices.SpecialName()]
    [System.Diagnostics.DebuggerDisplay("{__DebugDisplay(),nq}")]
    public class Product
     : Formula
    {
      internal readonly FSharpList<Formula> item;
      internal Product(FSharpList<Formula> item) : base(7) { this.item = item; }

      [System.Diagnostics.DebuggerNonUserCode()]
      public FSharpList<Formula> Item
      {
        [System.Diagnostics.DebuggerNonUserCode()]
        get
        {
          return item;
        }
      }
    }

    /// <summary>
    /// Tag 8: a character together with two child formulas, compared and hashed in the order item1,
    /// item2, item3.
    /// </summary>
    [System.Serializable()]
    [System.Runtime.CompilerServices.SpecialName()]
    [System.Diagnostics.DebuggerDisplay("{__DebugDisplay(),nq}")]
    public class Let
     : Formula
    {
      internal readonly Char item1;
      internal readonly Formula item2;
      internal readonly Formula item3;
      internal Let(Char item1, Formula item2, Formula item3) : base(8) { this.item1 = item1; this.item2 = item2; this.item3 = item3; }

      [System.Diagnostics.DebuggerNonUserCode()]
      public Char Item1
      {
        [System.Diagnostics.DebuggerNonUserCode()]
        get
        {
          return item1;
        }
      }

      [System.Diagnostics.DebuggerNonUserCode()]
      public Formula Item2
      {
        [System.Diagnostics.DebuggerNonUserCode()]
        get
        {
          return item2;
        }
      }

      [System.Diagnostics.DebuggerNonUserCode()]
      public Formula Item3
      {
        [System.Diagnostics.DebuggerNonUserCode()]
        get
        {
          return item3;
        }
      }
    }

    /// <summary>
    /// Tag 9: a character, a formula and a third formula exposed as initial.
    /// </summary>
    [System.Serializable()]
    [System.Runtime.CompilerServices.SpecialName()]
    [System.Diagnostics.DebuggerDisplay("{__DebugDisplay(),nq}")]
    public class FixedPoint
     : Formula
    {
      internal readonly Char item1;
      internal readonly Formula item2;
      internal readonly Formula _initial;
      internal FixedPoint(Char item1, Formula item2, Formula _initial) : base(9) { this.item1 = item1; this.item2 = item2; this._initial = _initial; }

      [System.Diagnostics.DebuggerNonUserCode()]
      public Char Item1
      {
        [System.Diagnostics.DebuggerNonUserCode()]
        get
        {
          return item1;
        }
      }

      [System.Diagnostics.DebuggerNonUserCode()]
      public Formula Item2
      {
        [System.Diagnostics.DebuggerNonUserCode()]
        get
        {
          return item2;
        }
      }

      [System.Diagnostics.DebuggerNonUserCode()]
      public Formula initial
      {
        [System.Diagnostics.DebuggerNonUserCode()]
        get
        {
          return _initial;
        }
      }
    }

    /// <summary>
    /// Tag 10: a character, a formula and two bound formulas exposed as Lower and Upper; ordering
    /// is delegated to FormulaOperations.CompareRootFormula.
    /// </summary>
    [System.Serializable()]
    [System.Runtime.CompilerServices.SpecialName()]
    [System.Diagnostics.DebuggerDisplay("{__DebugDisplay(),nq}")]
    public class Root
     : Formula
    {
      internal readonly Char item1;
      internal readonly Formula item2;
      internal readonly Formula _l;
      internal readonly Formula _u;
      internal Root(Char item1, Formula item2, Formula _l, Formula _u) : base(10) { this.item1 = item1; this.item2 = item2; this._l = _l; this._u = _u; }

      [System.Diagnostics.DebuggerNonUserCode()]
      public Char Item1
      {
        [System.Diagnostics.DebuggerNonUserCode()]
        get
        {
          return item1;
        }
      }

      [System.Diagnostics.DebuggerNonUserCode()]
      public Formula Item2
      {
        [System.Diagnostics.DebuggerNonUserCode()]
        get
        {
          return item2;
        }
      }

      [System.Diagnostics.DebuggerNonUserCode()]
      public Formula Lower
      {
        [System.Diagnostics.DebuggerNonUserCode()]
        get
        {
          return _l;
        }
      }

      [System.Diagnostics.DebuggerNonUserCode()]
      public Formula Upper
      {
        [System.Diagnostics.DebuggerNonUserCode()]
        get
        {
          return _u;
        }
      }
    }

    /// <summary>
    /// Tag 11: same fields and layout as Root, with ordering delegated to
    /// FormulaOperations.CompareSumFormula.
    /// </summary>
    [System.Serializable()]
    [System.Runtime.CompilerServices.SpecialName()]
    [System.Diagnostics.DebuggerDisplay("{__DebugDisplay(),nq}")]
    public class SumF
     : Formula
    {
      internal readonly Char item1;
      internal readonly Formula item2;
      internal readonly Formula _l;
      internal readonly Formula _u;
      internal SumF(Char item1, Formula item2, Formula _l, Formula _u) : base(11) { this.item1 = item1; this.item2 = item2; this._l = _l; this._u = _u; }

      [System.Diagnostics.DebuggerNonUserCode()]
      public Char Item1
      {
        [System.Diagnostics.DebuggerNonUserCode()]
        get
        {
          return item1;
        }
      }

      [System.Diagnostics.DebuggerNonUserCode()]
      public Formula Item2
      {
        [System.Diagnostics.DebuggerNonUserCode()]
        get
        {
          return item2;
        }
      }

      [System.Diagnostics.DebuggerNonUserCode()]
      public Formula Lower
      {
        [System.Diagnostics.DebuggerNonUserCode()]
        get
        {
          return _l;
        }
      }

      [System.Diagnostics.DebuggerNonUserCode()]
      public Formula Upper
      {
        [System.Diagnostics.DebuggerNonUserCode()]
        get
        {
          return _u;
        }
      }
    }

    /// <summary>
    /// Tag 12: like Root, except that the fourth field is named _y, which Upper returns; ordering
    /// goes to FormulaOperations.CompareIntegralFormula.
    /// </summary>
    [System.Serializable()]
    [System.Runtime.CompilerServices.SpecialName()]
    [System.Diagnostics.DebuggerDisplay("{__DebugDisplay(),nq}")]
    public class Integral
     : Formula
    {
      internal readonly Char item1;
      internal readonly Formula item2;
      internal readonly Formula _l;
      internal readonly Formula _y;
      internal Integral(Char item1, Formula item2, Formula _l, Formula _y) : base(12) { this.item1 = item1; this.item2 = item2; this._l = _l; this._y = _y; }

      [System.Diagnostics.DebuggerNonUserCode()]
      public Char Item1
      {
        [System.Diagnostics.DebuggerNonUserCode()]
        get
        {
          return item1;
        }
      }

      [System.Diagnostics.DebuggerNonUserCode()]
      public Formula Item2
      {
        [System.Diagnostics.DebuggerNonUserCode()]
        get
        {
          return item2;
        }
      }

      [System.Diagnostics.DebuggerNonUserCode()]
      public Formula Lower
      {
        [System.Diagnostics.DebuggerNonUserCode()]
        get
        {
          return _l;
        }
      }

      [System.Diagnostics.DebuggerNonUserCode()]
      public Formula Upper
      {
        [System.Diagnostics.DebuggerNonUserCode()]
        get
        {
          return _y;
        }
      }
    }

    /// <summary>
    /// Tag 13: a name string applied to one argument formula; the name is the only string field in
    /// the tree and is hashed without the comparer.
    /// </summary>
    [System.Serializable()]
    [System.Runtime.CompilerServices.SpecialName()]
    [System.Diagnostics.DebuggerDisplay("{__DebugDisplay(),nq}")]
    public class NamedFunction
     : Formula
    {
      internal readonly String _name;
      internal readonly Formula _argument;
      internal NamedFunction(String _name, Formula _argument) : base(13) { this._name = _name; this._argument = _argument; }

      [System.Diagnostics.DebuggerNonUserCode()]
      public String Name
      {
        [System.Diagnostics.DebuggerNonUserCode()]
        get
        {
          return _name;
        }
      }

      [System.Diagnostics.DebuggerNonUserCode()]
      public Formula argument
      {
        [System.Diagnostics.DebuggerNonUserCode()]
        get
        {
          return _argument;
        }
      }
    }

    /// <summary>
    /// Tag 14: a character and one child formula, ordered by character code and then by the child.
    /// </summary>
    [System.Serializable()]
    [System.Runtime.CompilerServices.SpecialName()]
    [System.Diagnostics.DebuggerDisplay("{__DebugDisplay(),nq}")]
    public class Derivative
     : Formula
    {
      internal readonly Char item1;
      internal readonly Formula item2;
      internal Derivative(Char item1, Formula item2) : base(14) { this.item1 = item1; this.item2 = item2; }

      [System.Diagnostics.DebuggerNonUserCode()]
      public Char Item1
      {
        [System.Diagnostics.DebuggerNonUserCode()]
        get
        {
          return item1;
        }
      }

      [System.Diagnostics.DebuggerNonUserCode()]
      public Formula Item2
      {
        [System.Diagnostics.DebuggerNonUserCode()]
        get
        {
          return item2;
        }
      }
    }

    /// <summary>
    /// Tag 15: pairs a StatisticalFormula with a UnivariateDataF dataset; ToString is the only
    /// method here that reaches it through its fallback branch rather than a type test.
    /// </summary>
    [System.Serializable()]
    [System.Runtime.CompilerServices.SpecialName()]
    [System.Diagnostics.DebuggerDisplay("{__DebugDisplay(),nq}")]
    public class Statistical
     : Formula
    {
      internal readonly StatisticalFormula item1;
      internal readonly UnivariateDataF _dataset;
      internal Statistical(StatisticalFormula item1, UnivariateDataF _dataset) : base(15) { this.item1 = item1; this._dataset = _dataset; }

      [System.Diagnostics.DebuggerNonUserCode()]
      public StatisticalFormula Item1
      {
        [System.Diagnostics.DebuggerNonUserCode()]
        get
        {
          return item1;
        }
      }

      [System.Diagnostics.DebuggerNonUserCode()]
      public UnivariateDataF dataset
      {
        [System.Diagnostics.DebuggerNonUserCode()]
        get
        {
          return _dataset;
        }
      }
    }
  }
}
