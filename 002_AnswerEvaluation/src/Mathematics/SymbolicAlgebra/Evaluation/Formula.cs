/*
 * Evaluates symbolic formula trees to numeric results, passing an Inputs map of variable values
 * through a recursive eval and using ValueNone to signal anything that cannot be evaluated. eval
 * dispatches on the formula tag. The binding forms (Let, FixedPoint, Root, SumF, Integral)
 * re-enter eval with Inputs extended via AddNumeric. The nested closure classes capture the Inputs
 * and the variable so that F# helpers such as fold, bind, map, bisection and Simpson integration
 * can call back into eval, and exceptions from the numeric helpers become ValueNone. toFl, tryToFl
 * and tryToInt instead use the default evaluator, which takes no Inputs argument.
 */
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using System;
using System.Collections.Immutable;
using System.Linq;
using Mathematics.Results;
using R = Mathematics.Results.Result;
using static Mathematics.Results.Result;

namespace Mathematics.SymbolicAlgebra.Evaluation
{
  [CompilationMapping(SourceConstructFlags.Module)]
  [RequireQualifiedAccess]
  public static partial class Formula
  {
    /// <summary>
    /// Loop guard for FixedPoint iteration. It returns true only while the shared ref holds a value
    /// whose flag is false, so either a failed evaluation (ValueNone) or a true flag ends the loop.
    /// The unit argument is never read, and the caller passes null.
    /// </summary>
    internal static bool HasNotConverged(FSharpRef<FSharpValueOption<Tuple<R, bool>>> s, Unit unit)
    {
      FSharpValueOption<Tuple<R, bool>> current = s.contents;
      if (current.IsValueSome) {
        return !current.Value.Item2;
      } else {
        return false;
      }
    }

    [CompilationArgumentCounts(new int[]
    {
      1,
      1
    })]
    public static FSharpValueOption<R> eval(Inputs args, Formulas.Formula f)
    {
      // This closure evaluates subformulas with the same args. It is used for the terms of Sum and
      // for the formula that Derivative produces.
      FSharpFunc<Formulas.Formula, FSharpValueOption<R>> recFunOfF = new EvalWithInputs(args);
      switch (f.Tag)
      {
        case Formulas.Formula.Tags.Result:
            var resultF = (Formulas.Formula.Result) f;
            return FSharpValueOption<R>.NewValueSome(resultF.item);
        
        case Formulas.Formula.Tags.Var:
            var varF = (Formulas.Formula.Var) f;
            char v = varF.item;
            // An unbound variable yields ValueNone rather than an exception, so a missing input
            // surfaces as a failed evaluation further up the tree.
            if (args.numeric.ContainsKey(v)) {
                return FSharpValueOption<R>.NewValueSome(args.numeric[v]);
            } else {
                return FSharpValueOption<R>.ValueNone;
            }
  
        case Formulas.Formula.Tags.Pi:
            return FSharpValueOption<R>.NewValueSome(R.NewFL(System.Math.PI));
            
        case Formulas.Formula.Tags.E:
            return FSharpValueOption<R>.NewValueSome(R.NewFL(System.Math.E));
            
        case Formulas.Formula.Tags.F2:
            var f2F = (Formulas.Formula.BinaryFormula) f;
            // Both operands are evaluated before either is checked. If either one is ValueNone the
            // whole result is ValueNone; otherwise ApplyBivariate decides, and it may itself
            // return ValueNone.
            FSharpValueOption<R> leftVOpt = eval(args, f2F.item2);
            FSharpValueOption<R> rightVOpt = eval(args, f2F.item3);
            if (leftVOpt.IsValueSome && rightVOpt.IsValueSome) {
                return R.ApplyBivariate(f2F.item1, leftVOpt.Value, rightVOpt.Value);
            } else {
                return FSharpValueOption<R>.ValueNone;
            }
            
        case Formulas.Formula.Tags.F1:
            var f1F = (Formulas.Formula.UnaryFormula) f;
            // Bind applies the unary function only when the operand evaluated. UnivariateApplier
            // returns R.Apply's option unchanged.
            return ValueOption.Bind<R, R>(new UnivariateApplier(f1F.item1), eval(args, f1F.item2));

        case Formulas.Formula.Tags.Sum:
            // Each term is evaluated on its own with the current args, and SumVOpts combines the
            // resulting options.
            var sumF = (Formulas.Formula.Sum) f;
            return R.SumVOpts(
              ListModule.Map(recFunOfF, sumF.item));
            
        case Formulas.Formula.Tags.Product:
            var prodF = (Formulas.Formula.Product) f;
            // The fold starts from the exact rational 1/1, so an empty product yields 1. Once the
            // accumulator becomes ValueNone it stays ValueNone, although ProductStep still
            // evaluates every remaining factor. Example: factors 2 and 3 give 1×2 = 2, then 2×3 =
            // 6 via TryTimes.
            return ListModule.Fold<Formulas.Formula, FSharpValueOption<R>>(
              new ProductStep(args),
              FSharpValueOption<R>.NewValueSome(NewRA(new Rational(1,1))),
              prodF.item);
            
        case Formulas.Formula.Tags.Let:
            var letF = (Formulas.Formula.Let) f;
            char c = letF.item1;
            // The bound expression item2 is evaluated with the outer args. Only if it succeeds is
            // the body item3 evaluated, with c added through AddNumeric, so the binding is not
            // visible inside its own definition.
            return ValueOption.Bind<R, R>(new LetBinding(args, c, letF.item3), eval(args, letF.item2));
            
        case Formulas.Formula.Tags.FixedPoint:
            var fixF = (Formulas.Formula.FixedPoint) f;
            Formulas.Formula stop = fixF.item2;
            char x = fixF.item1;
            Formulas.Formula formF = fixF._initial;
            // The ref holds the current estimate paired with a converged flag. The seed is the
            // initial formula's value with the flag set to false. If the initial formula fails,
            // the seed is ValueNone and the loop body never runs.
            FSharpRef<FSharpValueOption<Tuple<R, bool>>> next =
              new FSharpRef<FSharpValueOption<Tuple<R, bool>>>(
                ValueOption.Map<R, Tuple<R, bool>>(FixedPointSeed.Instance, eval(args, formF)));
            // The loop runs at most 100 steps and stops early when the flag turns true or an
            // evaluation fails. Example: with stop = x/2+1 seeded at 0, the iterates are 1, 1.5,
            // 1.75 and so on, until R.approx judges two successive values close.
            for (int n = 0;
                 HasNotConverged(next, null) && n < 100;
                 n += 1)
              {
                Tuple<R, bool> srs = next.contents.Value;
                var a = srs.Item1;
                // Each step evaluates stop with x bound to the previous value a. FixedPointStep
                // then pairs the new value with whether R.approx considers it close to a.
                next.contents =
                  ValueOption.Map<R, Tuple<R, bool>>(new FixedPointStep(a), eval(args.AddNumeric(x, a), stop));
              }
            // The latest value is returned even when all 100 steps pass without convergence. The
            // result is ValueNone only if some evaluation failed.
            return ValueOption.Map<Tuple<R, bool>, R>(FixedPointValue.Instance, next.contents);

        case Formulas.Formula.Tags.Root:
            var rootF = (Formulas.Formula.Root) f;
            char f_variable = rootF.item1;
            Formulas.Formula g = rootF.item2;
            Formulas.Formula lower = rootF._l;
            Formulas.Formula upper = rootF._u;
            FSharpValueOption<R> lowerVOpt = eval(args, lower);
            FSharpValueOption<R> upperVOpt = eval(args, upper);
            if (lowerVOpt.IsValueSome && upperVOpt.IsValueSome) {
                R lowerR = lowerVOpt.Value;
                R upperR = upperVOpt.Value;
                // Bisection is attempted only if every variable of g is either already in args or
                // is the root variable itself; otherwise the result is ValueNone.
                if (SetModule.ForAll<char>(new IsBoundVariable(args, f_variable), g.Variables)) {
                    // BisectionFunction reads .Value on its evaluation result, which throws when
                    // that result is ValueNone. This catch turns that exception, and any exception
                    // from Numeric.bisection, into ValueNone.
                    try {
                        FSharpFunc<double, double> func =
                        new BisectionFunction(args,g,f_variable);
                        // The bounds are converted with ToFloat, so exact results lose precision
                        // at this point. The bisection output goes through R.checkedFL, and that
                        // option is returned directly.
                        return
                            R.checkedFL(
                                Numeric.bisection(func, lowerR.ToFloat, upperR.ToFloat, true));
                    } catch (Exception) {
                        return FSharpValueOption<R>.ValueNone;
                    }
                } else {
                    return FSharpValueOption<R>.ValueNone;
                }
            } else {
                return FSharpValueOption<R>.ValueNone;
            }
            
        case Formulas.Formula.Tags.SumF:
            var sumFF = (Formulas.Formula.SumF) f;
            char svar = sumFF.item1;
            Formulas.Formula formS = sumFF.item2;
            Formulas.Formula upperS = sumFF._u;
            Formulas.Formula lowerS = sumFF._l;
            // Both bounds are evaluated up front, even when the lower one will turn out to be
            // unusable.
            FSharpValueOption<R> lowerVOptS = eval(args, lowerS);
            FSharpValueOption<R> upperVOptS = eval(args, upperS);
            if (lowerVOptS.IsValueSome) {
                FSharpOption<int> lowerIOpt = ResultAPs.AsMaybeInt(lowerVOptS.Value);
                if ((lowerIOpt != null)) {
                    if (upperVOptS.IsValueSome) {
                        FSharpOption<int> upperIOpt = ResultAPs.AsMaybeInt(upperVOptS.Value);
                        if ((upperIOpt != null)) {
                            // Both bounds must convert to int via AsMaybeInt and satisfy lower <=
                            // upper. A reversed range yields ValueNone, not an empty sum of zero.
                            if (lowerIOpt.Value <= upperIOpt.Value) {
                                int last = upperIOpt.Value;
                                int first = lowerIOpt.Value;
                                // RangeInt32(first, 1, last) includes both ends: bounds 1 and 3
                                // give n = 1, 2, 3. Each n is passed with svar and formS to
                                // EvalSummand, and SumVOpts sums the resulting array of options.
                                FSharpValueOption<R>[] results = 
                                    SeqModule
                                    .ToArray<FSharpValueOption<R>>(
                                        Operators
                                        .CreateSequence<FSharpValueOption<R>>(
                                           from n in Operators
                                                     .OperatorIntrinsics
                                                     .RangeInt32(
                                                       first,
                                                       1,
                                                       last)
                                           select EvalSummand(
                                                   args,
                                                   svar,
                                                   formS,
                                                   n)));
                                return R.SumVOpts(results);
                            } else {
                                return FSharpValueOption<R>.ValueNone;
                            }
                        } else {
                            return FSharpValueOption<R>.ValueNone;
                        }
                    } else {
                        return FSharpValueOption<R>.ValueNone;
                    }
                } else {
                    return FSharpValueOption<R>.ValueNone;
                }
            } else {
                return FSharpValueOption<R>.ValueNone;
            }
        
        case Formulas.Formula.Tags.Integral:
            var integF = (Formulas.Formula.Integral) f;
            char fnvar = integF.item1;
            Formulas.Formula gInt = integF.item2;
            Formulas.Formula upperInt = integF._y;
            Formulas.Formula lowerInt = integF._l;
            FSharpValueOption<R> lowerVOptInt = eval(args, lowerInt);
            FSharpValueOption<R> upperVOptInt = eval(args, upperInt);
            if (lowerVOptInt.IsValueSome && upperVOptInt.IsValueSome) {
                R lowerRInt = lowerVOptInt.Value;
                R upperRInt = upperVOptInt.Value;
                // IntegrandFunction throws whenever evaluation fails at a sample point. The catch
                // maps that exception, and any exception from simpsonIntegralApprox, to ValueNone.
                try {
                    FSharpFunc<double, double> func = new IntegrandFunction(args, fnvar, gInt);
                    // The float result is wrapped with NewFL directly, with no checkedFL step as
                    // Root has. The bounds are passed as floats in lower, upper order.
                    return FSharpValueOption<R>.NewValueSome(
                                                 NewFL(
                                                    Numeric.simpsonIntegralApprox(
                                                      func, 
                                                      lowerRInt.ToFloat, 
                                                      upperRInt.ToFloat, 
                                                      false)));
                } catch (Exception) {
                return FSharpValueOption<R>.ValueNone;
                }
            } else {
                return FSharpValueOption<R>.ValueNone;
            }
            
        case Formulas.Formula.Tags.Derivative:
            var difFF = (Formulas.Formula.Derivative) f;
            // DwithSimp receives WrapInSome, the variable and the formula, and yields an optional
            // formula. When that formula is present, it is evaluated with the same args through
            // recFunOfF.
            return ValueOption.Bind<Formulas.Formula, R>(recFunOfF, DifferentiationUnsiplified.DwithSimp(WrapInSome.Instance, difFF.item1, difFF.item2));
            
        case Formulas.Formula.Tags.Statistical:
            var statF = (Formulas.Formula.Statistical) f;
            Formulas.StatisticalFormula sf = statF.item1;
            Formulas.UnivariateDataF ds = statF._dataset;
            // The dataset is evaluated first. Only if it yields an array does StatisticalEvaluator
            // compute the statistic over it.
            return ValueOption.Bind<ImmutableArray<double>, R>(new StatisticalEvaluator(args, sf), UnivariateData.eval(args, ds));
            
        default: 
            // Any tag not handled above evaluates to ValueNone.
            return FSharpValueOption<R>.ValueNone;
      }
    }
    
    /// <summary>
    /// This is the evaluator used by toFl, tryToFl and tryToInt. It is read from DefaultEvaluator
    /// on every access.
    /// </summary>
    public static FSharpFunc<Formulas.Formula, FSharpValueOption<R>> evalWithoutInputs {
      get {
            return AnswerEvaluation.DefaultEvaluator.Evaluate;
      }
    }

    public static double toFl(Formulas.Formula f) {
      // Throws a plain Exception when the formula cannot be evaluated; tryToFl gives an option
      // instead.
      FSharpValueOption<R> rOpt = evalWithoutInputs.Invoke(f);
      if (rOpt.IsValueSome) {
        return rOpt.Value.ToFloat;
      } else {
        throw new Exception("Error evaluating formula");
      }
    }
    
    public static FSharpValueOption<double> tryToFl(Formulas.Formula f) {
      FSharpValueOption<R> rOpt = evalWithoutInputs.Invoke(f);
      return ValueOption.Map<R, double>(ToFloatConverter.Instance, rOpt);
    }
    
    /// <summary>
    /// Returns ValueNone both when evaluation fails and when AsMaybeInt does not accept the result.
    /// </summary>
    public static FSharpValueOption<int> tryToInt(Formulas.Formula f) {
        FSharpValueOption<R> rOpt = evalWithoutInputs.Invoke(f);
        if (rOpt.IsValueSome) {
            FSharpOption<int> optInt = ResultAPs.AsMaybeInt(rOpt.Value);
            if (optInt != null) {
                int n = optInt.Value;
                return FSharpValueOption<int>.NewValueSome(n);
            }
        }
        return FSharpValueOption<int>.ValueNone;
    }
    
    
    /// <summary>
    /// Adapter that lets F# list functions call eval with a fixed args. It backs recFunOfF, which
    /// serves Sum terms and Derivative output.
    /// </summary>
    [Serializable]
    internal sealed class EvalWithInputs : FSharpFunc<Formulas.Formula, FSharpValueOption<R>>
    {
      public Inputs args;

      internal EvalWithInputs(Inputs args)
      {
        this.args = args;
      }

      public override FSharpValueOption<R> Invoke(Formulas.Formula f)
      {
        return eval(args, f);
      }
    }

    [Serializable]
    internal sealed class UnivariateApplier : FSharpFunc<R, FSharpValueOption<R>>
    {
      public Univariate Function;

      internal UnivariateApplier(Univariate function)
      {
        this.Function = function;
      }

      public override FSharpValueOption<R> Invoke(R value)
      {
        return R.Apply(this.Function, value);
      }
    }

    /// <summary>
    /// Folder for Product. It evaluates the next factor and multiplies with TryTimes only if both
    /// the accumulator and the factor have values.
    /// </summary>
    [Serializable]
    internal sealed class ProductStep : OptimizedClosures.FSharpFunc<FSharpValueOption<R>, Formulas.Formula, FSharpValueOption<R>>
    {
      public Inputs args;

      internal ProductStep(Inputs args)
      {
        this.args = args;
      }

      public override FSharpValueOption<R> Invoke(FSharpValueOption<R> s, Formulas.Formula f)
      {
        FSharpValueOption<R> fVOpt = eval(args, f);
        if (s.IsValueSome && fVOpt.IsValueSome)
        {
          R sjRes = s.Value;
          R fRes  = fVOpt.Value;
          return R.TryTimes(sjRes, fRes);
        } else {
          return FSharpValueOption<R>.ValueNone;
        }
      }
    }

    /// <summary>
    /// Let continuation: it receives the bound value and evaluates Body with Variable set to that
    /// value on top of args.
    /// </summary>
    [Serializable]
    internal sealed class LetBinding : FSharpFunc<R, FSharpValueOption<R>>
    {
      public Inputs args;

      public char Variable;

      public Formulas.Formula Body;

      internal LetBinding(Inputs args, char variable, Formulas.Formula body)
      {
        this.args = args;
        this.Variable = variable;
        this.Body = body;
      }

      public override FSharpValueOption<R> Invoke(R aVal)
      {
        return eval(args.AddNumeric(Variable, aVal), Body);
      }
    }

    /// <summary>
    /// Starts FixedPoint iteration by pairing the first value with false, so HasNotConverged lets
    /// at least one step run.
    /// </summary>
    [Serializable]
    internal sealed class FixedPointSeed : FSharpFunc<R, Tuple<R, bool>>
    {
      internal static readonly FixedPointSeed Instance = new FixedPointSeed();

      internal FixedPointSeed()
      {
      }

      public override Tuple<R, bool> Invoke(R a)
      {
        return new Tuple<R, bool>(a, false);
      }
    }

    /// <summary>
    /// Captures the previous iterate so that each new value can be compared with it through
    /// R.approx.
    /// </summary>
    [Serializable]
    internal sealed class FixedPointStep : FSharpFunc<R, Tuple<R, bool>>
    {
      public R Previous;

      internal FixedPointStep(R previous)
      {
        this.Previous = previous;
      }

      public override Tuple<R, bool> Invoke(R newX)
      {
        return new Tuple<R, bool>(newX, R.approx(this.Previous, newX));
      }
    }

    /// <summary>
    /// Drops the convergence flag to give FixedPoint's final value.
    /// </summary>
    [Serializable]
    internal sealed class FixedPointValue : FSharpFunc<Tuple<R, bool>, R>
    {
      internal static readonly FixedPointValue Instance = new FixedPointValue();

      internal FixedPointValue()
      {
      }

      public override R Invoke(Tuple<R, bool> tupledArg)
      {
        return tupledArg.Item1;
      }
    }

    /// <summary>
    /// Predicate over g.Variables for Root: a variable counts if it is bound in args or is the
    /// variable being solved for.
    /// </summary>
    [Serializable]
    internal sealed class IsBoundVariable : FSharpFunc<char, bool>
    {
      public Inputs args;

      public char Variable;

      internal IsBoundVariable(Inputs args, char variable)
      {
        this.args = args;
        this.Variable = variable;
      }

      public override bool Invoke(char v)
      {
        if (args.numeric.ContainsKey(v)) {
            return true;
        } else {
            return v == Variable;
        }
      }
    }

    /// <summary>
    /// Float callback for bisection. It evaluates Body with Variable bound to NewFL(x) on top of
    /// args, and it throws if evaluation fails, relying on Root's catch.
    /// </summary>
    [Serializable]
    internal sealed class BisectionFunction : FSharpFunc<double, double>
    {
      public Inputs args;

      public Formulas.Formula Body;

      public char Variable;

      internal BisectionFunction(Inputs args, Formulas.Formula body, char variable)
      {
        this.args = args;
        this.Body = body;
        this.Variable = variable;
      }

      public override double Invoke(double x)
      {
        FSharpValueOption<R> rOpt = eval(args.AddNumeric(Variable, NewFL(x)), Body);
        return rOpt.Value.ToFloat;
      }
    }

    /// <summary>
    /// Float callback for Simpson integration, with the same behaviour as BisectionFunction. Its
    /// constructor takes (args, variable, body), whereas BisectionFunction's takes (args, body,
    /// variable).
    /// </summary>
    [Serializable]
    internal sealed class IntegrandFunction : FSharpFunc<double, double>
    {
        public Inputs args;

        public char Variable;

        public Formulas.Formula Body;

        internal IntegrandFunction(Inputs args, char variable, Formulas.Formula body)
        {
            this.args = args;
            this.Variable = variable;
            this.Body = body;
        }

        public override double Invoke(double xVal)
        {
            FSharpValueOption<R> fV = eval(args.AddNumeric(Variable, NewFL(xVal)), Body);
            return fV.Value.ToFloat;
        }
    }

    /// <summary>
    /// Wrapper handed to DwithSimp that puts each formula into ValueSome.
    /// </summary>
    [Serializable]
    internal sealed class WrapInSome : FSharpFunc<Formulas.Formula, FSharpValueOption<Formulas.Formula>>
    {
      internal static readonly WrapInSome Instance = new WrapInSome();

      internal WrapInSome()
      {
      }

      public override FSharpValueOption<Formulas.Formula> Invoke(Formulas.Formula formula)
      {
              return FSharpValueOption<Formulas.Formula>.NewValueSome(formula);
      }
    }
    
    /// <summary>
    /// Bind continuation for Percentile: the evaluated percentile a and the data are passed to
    /// UnivariateData.percentile.
    /// </summary>
    [Serializable]
    internal sealed class PercentileOf : FSharpFunc<R, FSharpValueOption<R>>
    {
      public ImmutableArray<double> data;

      internal PercentileOf(ImmutableArray<double> data)
      {
        this.data = data;
      }

      public override FSharpValueOption<R> Invoke(R a)
      {
        return Statistics.UnivariateData.percentile(a, data);
      }
    }

    [Serializable]
    internal sealed class CountBelow : FSharpFunc<R, R>
    {
      public ImmutableArray<double> data;

      internal CountBelow(ImmutableArray<double> data)
      {
        this.data = data;
      }

      /// <summary>
      /// Counts the data values at or below the float value of a.
      /// </summary>
      public override R Invoke(R a)
      {
        // The comparison includes the value itself, and the count becomes an exact rational.
        // Example: data [1, 2, 3] with a = 2 gives 2/1.
        double xv = a.ToFloat;
        int r = data.Count(d => d <= xv);
        return NewRA(new Rational(r, 1));
      }
    }

    /// <summary>
    /// Tests the half-open interval [LowerBound, UpperBound). The constructor takes the upper bound
    /// first.
    /// </summary>
    [Serializable]
    internal sealed class InRange : FSharpFunc<double, bool>
    {
      public double UpperBound;

      public double LowerBound;

      internal InRange(double upperBound, double lowerBound)
      {
        this.UpperBound = upperBound;
        this.LowerBound = lowerBound;
      }

      public override bool Invoke(double x)
      {
        // Example: with lower 2 and upper 5, the test accepts 2 and 4 but rejects 1 and 5.
        return (this.LowerBound <= x) && (x < this.UpperBound);
      }
    }

    /// <summary>
    /// Bind continuation for ItemN: UnivariateData.itemN receives the evaluated item number and the
    /// data.
    /// </summary>
    [Serializable]
    internal sealed class ItemAt : FSharpFunc<R, FSharpValueOption<R>>
    {
      public ImmutableArray<double> data;

      internal ItemAt(ImmutableArray<double> data)
      {
        this.data = data;
      }

      public override FSharpValueOption<R> Invoke(R a)
      {
        return Statistics.UnivariateData.itemN(a, data);
      }
    }

    /// <summary>
    /// Computes one statistic over an evaluated dataset. Subformulas such as the percentile, x or
    /// the bounds are evaluated with the same args.
    /// </summary>
    [Serializable]
    internal sealed class StatisticalEvaluator : FSharpFunc<ImmutableArray<double>, FSharpValueOption<R>>
    {
      public Inputs args;

      public Formulas.StatisticalFormula StatisticalFormula;

      internal StatisticalEvaluator(Inputs args, Formulas.StatisticalFormula statisticalFormula)
      {
        this.args = args;
        this.StatisticalFormula = statisticalFormula;
      }

      public override FSharpValueOption<R> Invoke(ImmutableArray<double> data)
      {
        switch (StatisticalFormula.Tag) {
            case Formulas.StatisticalFormula.Tags.N:
                // The number of data values, returned as an exact rational.
                int n = data.Length;
                return FSharpValueOption<R>.NewValueSome(NewRA(new Rational(n, 1)));
                
            case Formulas.StatisticalFormula.Tags.Percentile:
                var percF = (Formulas.StatisticalFormula.Percentile) StatisticalFormula;
                Formulas.Formula percentileF = percF._percentile;
                return ValueOption.Bind<R, R>(new PercentileOf(data), eval(args, percentileF));
                
            case Formulas.StatisticalFormula.Tags.CF:
                var cf = (Formulas.StatisticalFormula.CF) StatisticalFormula;
                Formulas.Formula xF = cf._x;
                // This uses Map rather than Bind because once x evaluates, CountBelow always
                // produces a value.
                return ValueOption.Map<R, R>(new CountBelow(data), eval(args, xF));
                
            case Formulas.StatisticalFormula.Tags.CountWhere:
                var cw = (Formulas.StatisticalFormula.CountWhere) StatisticalFormula;
                Formulas.Formula lt = cw._lessThan;
                Formulas.Formula at = cw._atLeast;
                // Both bounds are evaluated before either is checked. Each must be present and
                // convertible by AsMaybeFloat; otherwise the result is ValueNone.
                FSharpValueOption<R> atVOpt = eval(args, at);
                FSharpValueOption<R> ltVOpt = eval(args, lt);
                if (atVOpt.IsValueSome) {
                    FSharpOption<double> atOpt = ResultAPs.AsMaybeFloat(atVOpt.Value);
                    if ((atOpt != null)) {
                        if (ltVOpt.IsValueSome) {
                            FSharpOption<double> ltOpt = ResultAPs.AsMaybeFloat(ltVOpt.Value);
                            if ((ltOpt != null)) {
                                double ltVal = ltOpt.Value;
                                double atVal = atOpt.Value;
                                // Watch the argument order: lessThan becomes InRange's upper bound
                                // and atLeast its lower bound. With atLeast 2 and lessThan 5, the
                                // predicate accepts values in [2, 5).
                                int count = FSUtils.Seq.countWhere<double>(new InRange(ltVal, atVal), data);
                                return FSharpValueOption<R>.NewValueSome(
                                        NewRA(new Rational(count, 1)));
                            } else {
                                return FSharpValueOption<R>.ValueNone;
                            }
                        } else {
                            return FSharpValueOption<R>.ValueNone;
                        }
                    } else {
                        return FSharpValueOption<R>.ValueNone;
                    }
                } else {
                    return FSharpValueOption<R>.ValueNone;
                }
                
            case Formulas.StatisticalFormula.Tags.ItemN:
                var itemNF = (Formulas.StatisticalFormula.ItemN) StatisticalFormula;
                Formulas.Formula itemN = itemNF._itemNo;
                return ValueOption.Bind<R, R>(new ItemAt(data), eval(args, itemN));

            default:
                // Any other statistical tag falls back to the mean computed by safeMean.
                return Statistics.UnivariateData.safeMean(data);
        }
      }
    }

    /// <summary>
    /// Evaluates with a fixed args, exactly as EvalWithInputs does.
    /// </summary>
    [Serializable]
    internal sealed class EvalFormula : FSharpFunc<Formulas.Formula, FSharpValueOption<R>>
    {
      public Inputs args;

      internal EvalFormula(Inputs args)
      {
        this.args = args;
      }

      public override FSharpValueOption<R> Invoke(Formulas.Formula f)
      {
        return Formula.eval(this.args, f);
      }
    }

    /// <summary>
    /// Map callback for tryToFl that converts a result to a float through ToFloat.
    /// </summary>
    [Serializable]
    internal sealed class ToFloatConverter : FSharpFunc<R, double>
    {
      internal static readonly ToFloatConverter Instance = new ToFloatConverter();

      internal ToFloatConverter()
      {
      }

      public override double Invoke(R r)
      {
        return r.ToFloat;
      }
    }
  }
}
