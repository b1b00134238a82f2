/*
 * Two rewrites of a symbolic formula tree replace character-named variables with formulas taken
 * from a Substitutions value, and a helper replaces data-set variables inside statistical nodes.
 * Both rebuild the tree node by node, copying each operator and recursing into the children.
 * substituteMany respects binders: a variable that a node binds itself is not replaced inside that
 * node's scope. replace ignores binders and replaces every matching variable. Both hand each
 * statistical node's data set to replaceDataF, so formula and data substitutions come from the
 * same Substitutions.
 */
using System;
using System.Collections.Generic;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;

namespace Mathematics.SymbolicAlgebra.Substitution
{
  public static partial class Formula
  {
    /// <summary>
    /// Builds a new formula in which each free variable found in subs is replaced. Node kinds
    /// without a case below are returned unchanged.
    /// </summary>
    public static Formulas.Formula substituteMany(Substitutions subs, Formulas.Formula t)
    {
      // Wraps the recursion as an F# function so it can be passed to ListModule.Map and
      // ApplyFormulaTransform.
      var f = FSharpFunc<Formulas.Formula, Formulas.Formula>.FromConverter(item => substituteMany(subs, item));
      FSharpMap<char, Formulas.Formula> fsubs = subs.formulasMap;
      switch (t)
      {
        case Formulas.Formula.Var variable:
          // A variable missing from the map is rebuilt as a new Var with the same name, not
          // returned as the same node.
          return fsubs.ContainsKey(variable.Item) ? fsubs[variable.Item] : Formulas.Formula.NewVar(variable.Item);
        case Formulas.Formula.UnaryFormula f1:
          return Formulas.Formula.NewF1(f1.Item1, substituteMany(subs, f1.Item2));
        case Formulas.Formula.NamedFunction named:
          return Formulas.Formula.NewNamedFunction(named.Name, substituteMany(subs, named.argument));
        case Formulas.Formula.BinaryFormula f2:
          return Formulas.Formula.NewF2(f2.Item1, substituteMany(subs, f2.Item2), substituteMany(subs, f2.Item3));
        case Formulas.Formula.Product product:
          return Formulas.Formula.NewProduct(ListModule.Map(f, product.Item));
        case Formulas.Formula.Sum sum:
          return Formulas.Formula.NewSum(ListModule.Map(f, sum.Item));
        case Formulas.Formula.Let binding:
          // The bound variable shadows the substitution. Only the second field is rewritten, and
          // the body is kept as is. With x mapped to 2, Let(x, x+1, x*y) becomes Let(x, 2+1, x*y).
          if (fsubs.ContainsKey(binding.Item1))
            return Formulas.Formula.NewLet(binding.Item1, substituteMany(subs, binding.Item2), binding.Item3);
          return Formulas.Formula.NewLet(binding.Item1, substituteMany(subs, binding.Item2), substituteMany(subs, binding.Item3));
        case Formulas.Formula.FixedPoint fixedPoint:
          // The bound variable is shielded the same way as in Let, but initial is substituted in
          // both branches.
          if (fsubs.ContainsKey(fixedPoint.Item1))
            return Formulas.Formula.NewFixedPoint(fixedPoint.Item1, fixedPoint.Item2, substituteMany(subs, fixedPoint.initial));
          return Formulas.Formula.NewFixedPoint(fixedPoint.Item1, substituteMany(subs, fixedPoint.Item2), substituteMany(subs, fixedPoint.initial));
        case Formulas.Formula.Root root:
          // Lower and Upper are substituted even when the bound variable is in subs, because only
          // the second field is in its scope. SumF and Integral below follow the same rule.
          if (fsubs.ContainsKey(root.Item1))
            return Formulas.Formula.NewRoot(root.Item1, root.Item2, substituteMany(subs, root.Lower), substituteMany(subs, root.Upper));
          return Formulas.Formula.NewRoot(root.Item1, substituteMany(subs, root.Item2), substituteMany(subs, root.Lower), substituteMany(subs, root.Upper));
        case Formulas.Formula.SumF sumF:
          if (fsubs.ContainsKey(sumF.Item1))
            return Formulas.Formula.NewSumF(sumF.Item1, sumF.Item2, substituteMany(subs, sumF.Lower), substituteMany(subs, sumF.Upper));
          return Formulas.Formula.NewSumF(sumF.Item1, substituteMany(subs, sumF.Item2), substituteMany(subs, sumF.Lower), substituteMany(subs, sumF.Upper));
        case Formulas.Formula.Integral integral:
          if (fsubs.ContainsKey(integral.Item1))
            return Formulas.Formula.NewIntegral(integral.Item1, integral.Item2, substituteMany(subs, integral.Lower), substituteMany(subs, integral.Upper));
          return Formulas.Formula.NewIntegral(integral.Item1, substituteMany(subs, integral.Item2), substituteMany(subs, integral.Lower), substituteMany(subs, integral.Upper));
        case Formulas.Formula.Derivative derivative:
          {
            char x = derivative.Item1;
            // A derivative's variable cannot simply be replaced, so the body is differentiated in
            // x and x's value is bound around the result by a Let.
            if (fsubs.ContainsKey(x))
            {
              // Drops x's entry so that x stays a variable inside the derivative. Every other
              // formula entry is kept.
              IReadOnlyCollection<Tuple<char, Formulas.Formula>> kept =
                FSUtils.ImmArray.filter(FSharpFunc<Tuple<char, Formulas.Formula>, bool>.FromConverter(entry => entry.Item1 != x), subs.formulaEntries);
              IReadOnlyCollection<Tuple<char, Formulas.UnivariateDataF>> data = subs.dataEntries;
              // Data entries are carried over unchanged, so statistical nodes inside the body
              // still get their data substitutions.
              var restricted = new Substitutions(kept, FSharpOption<IReadOnlyCollection<Tuple<char, Formulas.UnivariateDataF>>>.Some(data));
              Func<Formulas.Formula, Formulas.Formula> transform = e => substituteMany(restricted, e);
              // With x mapped to 3 and y mapped to z, Derivative(x, x*y) becomes Let(x, 3,
              // Derivative(x, x*z)).
              return Formulas.Formula.NewLet(x, fsubs[x], Formulas.Formula.NewDerivative(x, transform(derivative.Item2)));
            }
            return Formulas.Formula.NewDerivative(x, substituteMany(subs, derivative.Item2));
          }
        case Formulas.Formula.Statistical statistical:
          // The formula part is rewritten through f, and the data set separately through
          // replaceDataF.
          return Formulas.Formula.NewStatistical(statistical.Item1.ApplyFormulaTransform(f), StatisticalFormula.replaceDataF(subs, statistical.dataset));
        default:
          return t;
      }
    }

    /// <summary>
    /// Like substituteMany, but blind to binders. With x mapped to 2, Let(x, x+1, x*y) becomes
    /// Let(x, 2+1, 2*y), and a derivative's own variable is never replaced.
    /// </summary>
    public static Formulas.Formula replace(Substitutions subs, Formulas.Formula t)
    {
      var f = FSharpFunc<Formulas.Formula, Formulas.Formula>.FromConverter(item => replace(subs, item));
      switch (t)
      {
        case Formulas.Formula.Var variable:
          // Unlike substituteMany, an unmatched variable is returned as the same node instance.
          return subs.formulasMap.ContainsKey(variable.Item) ? subs.formulasMap[variable.Item] : t;
        case Formulas.Formula.UnaryFormula f1:
          return Formulas.Formula.NewF1(f1.Item1, replace(subs, f1.Item2));
        case Formulas.Formula.BinaryFormula f2:
          return Formulas.Formula.NewF2(f2.Item1, replace(subs, f2.Item2), replace(subs, f2.Item3));
        case Formulas.Formula.Sum sum:
          return Formulas.Formula.NewSum(ListModule.Map(f, sum.Item));
        case Formulas.Formula.Product product:
          return Formulas.Formula.NewProduct(ListModule.Map(f, product.Item));
        case Formulas.Formula.Let binding:
          return Formulas.Formula.NewLet(binding.Item1, replace(subs, binding.Item2), replace(subs, binding.Item3));
        case Formulas.Formula.FixedPoint fixedPoint:
          return Formulas.Formula.NewFixedPoint(fixedPoint.Item1, replace(subs, fixedPoint.Item2), replace(subs, fixedPoint.initial));
        case Formulas.Formula.Root root:
          return Formulas.Formula.NewRoot(root.Item1, replace(subs, root.Item2), replace(subs, root.Lower), replace(subs, root.Upper));
        case Formulas.Formula.SumF sumF:
          return Formulas.Formula.NewSumF(sumF.Item1, replace(subs, sumF.Item2), replace(subs, sumF.Lower), replace(subs, sumF.Upper));
        case Formulas.Formula.Integral integral:
          return Formulas.Formula.NewIntegral(integral.Item1, replace(subs, integral.Item2), replace(subs, integral.Lower), replace(subs, integral.Upper));
        case Formulas.Formula.NamedFunction named:
          return Formulas.Formula.NewNamedFunction(named.Name, replace(subs, named.argument));
        case Formulas.Formula.Derivative derivative:
          // Only the body is rewritten, so the derivative keeps its variable even if subs maps it.
          return Formulas.Formula.NewDerivative(derivative.Item1, replace(subs, derivative.Item2));
        case Formulas.Formula.Statistical statistical:
          return Formulas.Formula.NewStatistical(statistical.Item1.ApplyFormulaTransform(f), StatisticalFormula.replaceDataF(subs, statistical.dataset));
        default:
          return t;
      }
    }
  }

  /// <summary>
  /// Rewrites the data-set expressions found inside statistical formulas.
  /// </summary>
  public static class StatisticalFormula
  {
    /// <summary>
    /// Replaces data variables from subs.dataMap, recursing through Mode and Sort wrappers.
    /// </summary>
    public static Formulas.UnivariateDataF replaceDataF(Substitutions subs, Formulas.UnivariateDataF udf)
    {
      switch (udf)
      {
        case Formulas.UnivariateDataF.Var variable:
          // Uses the separate data map, not the formula map, so a data variable and a formula
          // variable with the same character are substituted independently.
          return subs.dataMap.ContainsKey(variable.Item) ? subs.dataMap[variable.Item] : udf;
        case Formulas.UnivariateDataF.Mode mode:
          return Formulas.UnivariateDataF.NewMode(replaceDataF(subs, mode.Item));
        case Formulas.UnivariateDataF.Sort sort:
          return Formulas.UnivariateDataF.NewSort(replaceDataF(subs, sort.Item));
        default:
          // Other data-set kinds are returned unchanged without looking inside them.
          return udf;
      }
    }
  }
}
