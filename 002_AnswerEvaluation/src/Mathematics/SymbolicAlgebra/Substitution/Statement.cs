/*
 * Applies a substitution throughout a logical statement. Relations have both sides rewritten, And,
 * Or and Not recurse into their sub-statements, and Satisfies hands its property to
 * FormulaProperty.replace.
 */
using System;
using System.Diagnostics;
using Formulas;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Substitutions = Mathematics.SymbolicAlgebra.Substitution.Substitutions;

namespace Mathematics.SymbolicAlgebra.Substitution
{
  [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Module)]
  [Microsoft.FSharp.Core.RequireQualifiedAccess]
  public static class Statement
  {
    /// <summary>
    /// Result keeps the statement's structure and relation symbols; only formulas change.
    /// </summary>
    public static Formulas.Statement replace(Substitutions subs, Formulas.Statement st)
    {
      FSharpFunc<Formulas.Statement, Formulas.Statement> func = new StatementReplacer(subs);

      if (st is Formulas.Statement.Rel)
      {
        var rel = (Formulas.Statement.Rel) st;
        var r = rel.item1;
        var _rhs = rel.item3;
        var _lhs = rel.item2;
        return Formulas.Statement.NewRel(r, Formula.replace(subs, _lhs), Formula.replace(subs, _rhs));
      }
      else if (st is Formulas.Statement.And)
      {
        Formulas.Statement.And and = (Formulas.Statement.And) st;
        var items = and.item;
        // StatementReplacer calls back into this method for each member, so nested And and Or
        // lists are rewritten at every depth.
        return Formulas.Statement.NewAnd(ListModule.Map(func, items));
      }
      else if (st is Formulas.Statement.Or)
      {
        Formulas.Statement.Or or = (Formulas.Statement.Or) st;
        var stms = or.item;
        return Formulas.Statement.NewOr(ListModule.Map(func, stms));
      }
      else if (st is Formulas.Statement.Not)
      {
        Formulas.Statement.Not not = (Formulas.Statement.Not) st;
        var stm = not.item;
        return Formulas.Statement.NewNot(replace(subs, stm));
      }
      else if (st is Formulas.Statement.Satisfies)
      {
        Formulas.Statement.Satisfies sa = (Formulas.Statement.Satisfies) st;
        var fp = sa.item2;
        var f = sa.item1;
        // The subject formula and its property are substituted with the same subs.
        return Formulas.Statement.NewSatisfies(Formula.replace(subs, f), FormulaProperty.replace(subs, fp));
      }
      else
      {
        // Statements of any other case are returned unchanged.
        return st;
      }
    }

    /// <summary>
    /// Carries subs so that ListModule.Map can apply replace to each element of a list.
    /// </summary>
    [Serializable]
    internal class StatementReplacer : FSharpFunc<Formulas.Statement, Formulas.Statement>
    {
      public Substitutions subs;

      [DebuggerNonUserCode]
      internal StatementReplacer(Substitutions subs)
      {
        this.subs = subs;
      }

      public override Formulas.Statement Invoke(Formulas.Statement st) => replace(subs, st);
    }
  }
}
