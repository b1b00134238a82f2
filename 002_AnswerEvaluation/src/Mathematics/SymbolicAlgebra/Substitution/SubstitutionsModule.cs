/*
 * Composes substitutions by applying one substitution to the formulas of another.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using FSUtils;
using Formulas;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using System.Collections.Immutable;

namespace  Mathematics.SymbolicAlgebra.Substitution
{
  [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Module)]
  [Microsoft.FSharp.Core.RequireQualifiedAccess]
  public static class SubstitutionsModule
  {
    /// <summary>
    /// Each (variable, formula) entry of originalSubs keeps its variable and has its formula
    /// rewritten with replacementSubs. Entries found only in replacementSubs are not added, and the
    /// data entries of originalSubs are passed through as given.
    /// </summary>
    public static Substitutions replace(Substitutions replacementSubs, Substitutions originalSubs)
    {
      var item = originalSubs.formulaEntries;
      var replacedEntries = ImmArray.map(new ReplacementMapper(replacementSubs), item);

      return new Substitutions(replacedEntries, FSharpOption<IReadOnlyCollection<Tuple<char, UnivariateDataF>>>.Some(originalSubs.dataEntries));
    }

    /// <summary>
    /// Maps one formula entry, substituting its formula and leaving its variable unchanged.
    /// </summary>
    [Serializable]
    internal class ReplacementMapper : FSharpFunc<Tuple<char, Formulas.Formula>, Tuple<char, Formulas.Formula>>
    {
      public Substitutions replacementSubs;

      [DebuggerNonUserCode]
      internal ReplacementMapper(Substitutions replacementSubs)
      {
        this.replacementSubs = replacementSubs;
      }

      public override Tuple<char, Formulas.Formula> Invoke(Tuple<char, Formulas.Formula> tupledArg)
      {
        var c = tupledArg.Item1;
        var v = tupledArg.Item2;
        return new Tuple<char, Formulas.Formula>(c, Formula.replace(replacementSubs, v));
      }
    }
  }
}
