/*
 * Rewrites a formula property by applying a substitution to every formula it contains, rebuilding
 * the same property case around the rewritten parts. The replace method checks the case of the
 * property. It rewrites leaf formulas through Formula.replace, and it recurses into nested
 * properties for Not, And, Or and the two halves of a Minus form. Small F# function classes carry
 * the substitution into ImmArray.map and ListModule.Map. Some cases throw instead of rewriting
 * when the substitution targets a variable the property binds or keeps free. The Equation module
 * gives the same treatment to both sides of an equation.
 */
using System;
using System.Diagnostics;
using System.Linq;
using FSUtils;
using Formulas;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Substitutions = Mathematics.SymbolicAlgebra.Substitution.Substitutions;
using System.Collections.Immutable;

namespace Mathematics.SymbolicAlgebra.Substitution
{
  [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Module)]
  [Microsoft.FSharp.Core.RequireQualifiedAccess]
  public static class FormulaProperty
  {
    /// <summary>
    /// Result is a new property of the same case with substituted formulas; relation symbols,
    /// polynomial variables and free-variable lists are carried over unchanged, and Not, And, Or
    /// and Minus forms reach nested properties by calling this method again.
    /// </summary>
    public static Formulas.FormulaProperty replace(Substitutions subs, Formulas.FormulaProperty fp)
    {
      // Both closures are built on every call, including for cases that never use them; func maps
      // polynomial coefficients and func2 maps lists of nested properties.
      FSharpFunc<Formulas.Formula, Formulas.Formula> func = new FormulaReplacer(subs);
      Microsoft.FSharp.Core.FSharpFunc<Formulas.FormulaProperty, Formulas.FormulaProperty> func2 =
        new FormulaPropertyReplacer(subs);

      // Only the formula is substituted; the relation r is passed through as is.
      if (fp.IsRelation)
      {
        var rel = (Formulas.FormulaProperty.Relation) fp;
        var r = rel.item1;
        var f = rel.item2;
        return Formulas.FormulaProperty.NewRelation(r, Formula.replace(subs, f));
      }
      else if (fp.IsEvaluatesTo)
      {
        throw new System.Exception("Replace is not implemented for EvaluatesTo");
      }
      else if (fp.IsIsAFactorOf)
          {
            Formulas.FormulaProperty.IsAFactorOf isFactorOf = (Formulas.FormulaProperty.IsAFactorOf) fp;
            Formulas.Polynomial p = isFactorOf.item;
            // The polynomial is expressed over p.var, so a substitution that has an entry for that
            // variable is refused. For a polynomial in x with coefficients [a, b], a substitution
            // for a rewrites the coefficients and keeps x, while any substitution that has an
            // entry for x throws.
            if (subs.formulasMap.ContainsKey(p.var))
                throw new System.Exception("can't replace the polynomial variable");

            return Formulas.FormulaProperty.NewIsAFactorOf(new Formulas.Polynomial(p.var, ImmArray.map(func, p.coefficients)));
          }
          else if (fp.IsIsCoprimeTo)
          {
            Formulas.FormulaProperty.IsCoprimeTo honest = (Formulas.FormulaProperty.IsCoprimeTo)fp;
            var _g = honest.item;
            return Formulas.FormulaProperty.NewIsCoprimeTo(Formula.replace(subs, _g));

          }
          else if (fp.IsEqualUpToConstant)
          {
            Formulas.FormulaProperty.EqualUpToConstant equalUpToConstant = (Formulas.FormulaProperty.EqualUpToConstant) fp;
            var _g = equalUpToConstant._g;
            return Formulas.FormulaProperty.NewEqualUpToConstant(Formula.replace(subs, _g));
          }
          else if (fp.IsIsAdditiveClass)
          {
            Formulas.FormulaProperty.IsAdditiveClass isOfAdditiveClass =
              (Formulas.FormulaProperty.IsAdditiveClass) fp;
              Formulas.Formula _f = isOfAdditiveClass.item;
              return Formulas.FormulaProperty.NewIsAdditiveClass(Formula.replace(subs, _f));
          }
          else if (fp.IsEqualUpToMultiplicativeConstant)
          {
            Formulas.FormulaProperty.EqualUpToMultiplicativeConstant eutmc =
              (Formulas.FormulaProperty.EqualUpToMultiplicativeConstant) fp;
            var _f = eutmc.item;
            return Formulas.FormulaProperty.NewEqualUpToMultiplicativeConstant(Formula.replace(subs, _f));
          }
          else if (fp.IsIsMultiplicativeClass)
          {
            Formulas.FormulaProperty.IsMultiplicativeClass isOfMultiplicativeClass = 
              (Formulas.FormulaProperty.IsMultiplicativeClass) fp;
            var _f = isOfMultiplicativeClass.item;
            return Formulas.FormulaProperty.NewIsMultiplicativeClass(Formula.replace(subs, _f));
          }       
          else if (fp.IsIsFactorizedPolynomial)
          {
            Formulas.FormulaProperty.IsFactorizedPolynomial isFactorizedPolynomial =
              (Formulas.FormulaProperty.IsFactorizedPolynomial) fp;
            var _f = isFactorizedPolynomial._f;
            return Formulas.FormulaProperty.NewIsFactorizedPolynomial(Formula.replace(subs, _f));
          }
          else if (fp.IsOuterForm)
          {
            Formulas.FormulaProperty.OuterForm outerForm = (Formulas.FormulaProperty.OuterForm) fp;
            var _freeVars = outerForm._freeVars;
            var _f = outerForm._outerForm;
            // The substitution's variables are intersected with the form's free variables. With
            // substituted {x, y} and free {y}, the intersection is {y} and the call throws; with
            // free {z} it is empty and the outer form is rewritten while _freeVars stays the same.
            var varss = ImmArray.map(FreeVariableSelector.Instance, subs.formulaEntries);
            var itt = SetModule.Intersect(new FSharpSet<char>(varss), new FSharpSet<char>(_freeVars));
            if (SetModule.IsEmpty(itt))
            {
              return Formulas.FormulaProperty.NewOuterForm(Formula.replace(subs, _f), _freeVars);
            }
            else
            {
              throw new System.Exception("Should not substitute free variable.");
            }
          }
          else if (fp.IsOuterFormWithInnerEqualities)
          {
            Formulas.FormulaProperty.OuterFormWithInnerEqualities outerForm =
              (Formulas.FormulaProperty.OuterFormWithInnerEqualities) fp;
            var _innerVars = outerForm._innerVars;
            var _f = outerForm._outerForm;
            // Only the variable side of each inner equality takes part in the clash check; when
            // there is no clash, each equality keeps its variable and only its formula is
            // substituted.
            var varss0 = ImmArray.map(SubstitutionVariableSelector.Instance, subs.formulaEntries);
            var itt = SetModule.Intersect(new FSharpSet<char>(varss0), new FSharpSet<char>(ImmArray.map(InnerVariableSelector.Instance, _innerVars)));
            if (SetModule.IsEmpty(itt))
            {
              return Formulas.FormulaProperty.NewOuterFormWithInnerEqualities(Formula.replace(subs, _f), ImmArray.map(new InnerEqualityReplacer(subs), _innerVars));
            }
            else
            {
              throw new System.Exception("Should not substitute free variable.");
            }
          }
          else if (fp.IsEqualsGivenEquation)
          {
            Formulas.FormulaProperty.EqualsGivenEquation eqFreeForm = (Formulas.FormulaProperty.EqualsGivenEquation) fp;
            var v = eqFreeForm.item1;
            var eq = eqFreeForm.item2;
            // The formula v and both sides of the equation are substituted with the same subs.
            return Formulas.FormulaProperty.NewEqualsGivenEquation(Formula.replace(subs, v), Equation.replace(subs, eq));
          }
          else if (fp.IsNot)
          {
            Formulas.FormulaProperty.Not not = (Formulas.FormulaProperty.Not) fp;
            var item = not.item;
            return Formulas.FormulaProperty.NewNot(replace(subs, item));
          }
          else if (fp.IsAnd)
          {
            Formulas.FormulaProperty.And and = (Formulas.FormulaProperty.And) fp;
            var items = and.item;
            // Each sub-property goes back through replace via func2, so nesting of any depth is
            // handled; an empty list gives an empty And.
            return Formulas.FormulaProperty.NewAnd(ListModule.Map(func2, items));
          }
          else if (fp.IsOr)
          {
            Formulas.FormulaProperty.Or or = (Formulas.FormulaProperty.Or) fp;
            var fps = or.item;
            return Formulas.FormulaProperty.NewOr(ListModule.Map(func2, fps));
          }
          else if (fp.IsOfForm)
          {
            Formulas.FormulaProperty.OfForm ofForm = (Formulas.FormulaProperty.OfForm)fp;
            var form = ofForm.item;
            Formulas.FForm replacedForm;
            // Integer holds no sub-property and is reused. Any other form is read as Minus, and
            // both of its operands are properties that are replaced recursively.
            if (form.IsInteger)
            {
              replacedForm = Formulas.FForm.Integer;
            }
            else
            {
              Formulas.FForm.Minus minus = (Formulas.FForm.Minus) form;
              var right = minus.item2;
              var left = minus.item1;
              replacedForm = Formulas.FForm.NewMinus(replace(subs, left), replace(subs, right));
            }
            return Formulas.FormulaProperty.NewOfForm(replacedForm);
          }
          else
          {
            // Any case not matched above is returned unchanged, with no substitution applied.
            return fp;
          }

    }

    /// <summary>
    /// Wraps Formula.replace with a fixed substitution as an F# function value so it can be passed
    /// to ImmArray.map.
    /// </summary>
    [Serializable]
    internal class FormulaReplacer : FSharpFunc<Formulas.Formula, Formulas.Formula>
    {
      public Substitutions subs;

      [DebuggerNonUserCode]
      internal FormulaReplacer(Substitutions subs)
      {
        this.subs = subs;
      }

      public override Formulas.Formula Invoke(Formulas.Formula f) => Formula.replace(subs, f);
    }

    /// <summary>
    /// Calls back into FormulaProperty.replace, which lets ListModule.Map recurse into And and Or
    /// members.
    /// </summary>
    [Serializable]
    internal class FormulaPropertyReplacer : FSharpFunc<Formulas.FormulaProperty, Formulas.FormulaProperty>
    {
      public Substitutions subs;

      [DebuggerNonUserCode]
      internal FormulaPropertyReplacer(Substitutions subs)
      {
        this.subs = subs;
      }

      public override Formulas.FormulaProperty Invoke(Formulas.FormulaProperty fp) => FormulaProperty.replace(subs, fp);

    }

    /// <summary>
    /// Returns the variable of a (variable, formula) substitution entry; used to collect the
    /// substituted variables for the OuterForm clash check.
    /// </summary>
    [Serializable]
    internal class FreeVariableSelector : FSharpFunc<Tuple<char, Formulas.Formula>, char>
    {
      [DebuggerNonUserCode]
      internal FreeVariableSelector()
      {
      }

      public override char Invoke(Tuple<char, Formulas.Formula> tupledArg) => tupledArg.Item1;

      internal static readonly FreeVariableSelector Instance = new FreeVariableSelector();
    }

    [Serializable]
    internal class SubstitutionVariableSelector : FSharpFunc<Tuple<char, Formulas.Formula>, char>
    {
      [DebuggerNonUserCode]
      internal SubstitutionVariableSelector()
      {
      }

      public override char Invoke(Tuple<char, Formulas.Formula> tupledArg) => tupledArg.Item1;

      internal static readonly SubstitutionVariableSelector Instance = new SubstitutionVariableSelector();
    }

    /// <summary>
    /// Returns the variable of each inner equality so it can be compared with the substituted
    /// variables.
    /// </summary>
    [Serializable]
    internal class InnerVariableSelector : FSharpFunc<Tuple<char, Formulas.Formula>, char>
    {
      [DebuggerNonUserCode]
      internal InnerVariableSelector()
      {
      }

      public override char Invoke(Tuple<char, Formulas.Formula> tupledArg) => tupledArg.Item1;

      internal static readonly InnerVariableSelector Instance = new InnerVariableSelector();
    }

    /// <summary>
    /// Keeps the variable of an inner equality and substitutes only its formula.
    /// </summary>
    [Serializable]
    internal class InnerEqualityReplacer : FSharpFunc<Tuple<char, Formulas.Formula>, Tuple<char, Formulas.Formula>>
    {
      public Substitutions subs;

      [DebuggerNonUserCode]
      internal InnerEqualityReplacer(Substitutions subs)
      {
        this.subs = subs;
      }

      public override Tuple<char, Formulas.Formula> Invoke(Tuple<char, Formulas.Formula> tupledArg)
      {
        var c = tupledArg.Item1;
        var f = tupledArg.Item2;
        return new Tuple<char, Formulas.Formula>(c, Formula.replace(subs, f));
      }
    }
  }



  /// <summary>
  /// Substitutes both sides of an equation independently and builds a new equation from the two
  /// results.
  /// </summary>
  [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Module)]
  [Microsoft.FSharp.Core.RequireQualifiedAccess]
  public static class Equation
  {
    public static Formulas.Equation replace(Substitutions subs, Formulas.Equation eq)
    {
      return new Formulas.Equation(Formula.replace(subs, eq.lhs), Formula.replace(subs, eq.rhs));
    }
  }
}
