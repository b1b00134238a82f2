using Microsoft.FSharp.Core;
using Mathematics.Results;
using R = Mathematics.Results.Result;

namespace Mathematics.SymbolicAlgebra.Evaluation
{
  public static partial class Formula
  {
    /// <summary>
    /// One term of a finite sum: the summand evaluated with the summation variable bound to the
    /// exact integer n (shadowing any earlier value of that name).
    /// </summary>
    internal static FSharpValueOption<R> EvalSummand(Inputs args, char svar, Formulas.Formula summand, int n)
    {
      return eval(args.AddNumeric(svar, R.NewRA(new Rational(n, 1))), summand);
    }
  }
}
