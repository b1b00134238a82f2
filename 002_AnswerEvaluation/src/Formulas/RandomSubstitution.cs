/*
 * Describes a randomized substitution: an ordered list of lettered random formulas, lettered
 * random datasets and a condition statement, with structural equality and hashing over all three.
 * SampleUnconditional draws one value per letter in array order, replacing in each sampled formula
 * the letters already drawn, and draws each dataset on its own; the condition plays no part there.
 * Sample instead calls an outside helper with the whole struct until it yields a substitution.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Immutable;
using FSUtils;
using Mathematics.SymbolicAlgebra.Substitution;
using Mathematics.Results;
using MachineCalc;
using Mathematics;
using Microsoft.FSharp.Core;
using StatisticalTypes;

namespace Formulas
{
  [Serializable]  
  public struct RandomSubstitution : IEquatable<RandomSubstitution>, IStructuralEquatable
  {
    /// <summary>
    /// Folds the three fields into one int in the order condition, datasets, formulas; each step
    /// shifts and adds the running value, so changing the step order changes every hash. Equal
    /// values hash equally because Equals compares exactly these three fields.
    /// </summary>
    public int GetHashCode(IEqualityComparer comp)
    {
      Int32 num = 0;
      num = -1640531527 + this.condition.GetHashCode(comp) + ((num << 6) + (num >> 2));
      num = -1640531527 + LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<ImmutableArray<Tuple<char, RandomDataset>>>(comp, this.datasets) + ((num << 6) + (num >> 2));
      num = -1640531527 + LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<ImmutableArray<Tuple<char, RandomFormula>>>(comp, this.formulas) + ((num << 6) + (num >> 2));
      return num;
    }
    public override int GetHashCode() => this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);
    /// <summary>
    /// A non-RandomSubstitution object is unequal; otherwise formulas, then datasets, then
    /// condition are compared with the supplied comparer, stopping at the first mismatch.
    /// </summary>
    public bool Equals(object obj, IEqualityComparer comp) => obj is RandomSubstitution && LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<ImmutableArray<Tuple<char, RandomFormula>>>(comp, this.formulas, ((RandomSubstitution)obj).formulas) && LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<ImmutableArray<Tuple<char, RandomDataset>>>(comp, this.datasets, ((RandomSubstitution)obj).datasets) && (this.condition.Equals(((RandomSubstitution)obj).condition, comp));
    public RandomSubstitution(ImmutableArray<Tuple<char, RandomFormula>> formulas, ImmutableArray<Tuple<char, RandomDataset>> datasets, Statement condition)
    {
      this.formulas = formulas;
      this.datasets = datasets;
      this.condition = condition;
    }

    public ImmutableArray<Tuple<char, RandomFormula>> Formulas => this.formulas;
    public ImmutableArray<Tuple<char, RandomDataset>> Datasets => this.datasets;
    public Statement Condition => this.condition;
    /// <summary>
    /// The array order matters: SampleUnconditional samples formulas in this order, so a formula
    /// only has earlier letters replaced.
    /// </summary>
    internal ImmutableArray<Tuple<char, RandomFormula>> formulas;
    internal ImmutableArray<Tuple<char, RandomDataset>> datasets;
    internal Statement condition;

    internal Substitutions SampleUnconditional()
    {
      // Sized for one entry per formula, but failed draws are skipped, so the result can hold
      // fewer.
      ImmutableArray<Tuple<char, Formula>>.Builder builder = ImmutableArray.CreateBuilder<Tuple<char, Formula>>(this.formulas.Length);
      foreach (Tuple<char, RandomFormula> tuple in this.formulas)
      {
        RandomFormula randomFormula = tuple.Item2;
        char item = tuple.Item1;
        // Snapshot of the letters sampled so far, taken before this draw. Example: with letters a
        // then b, b's sample has a replaced by a's value, while any b inside a's sample is left
        // unchanged.
        Substitutions substitutions = new Substitutions(ImmutableArray.ToImmutableArray<Tuple<char, Formula>>(builder), null);
        FSharpValueOption<Formula> fSharpValueOption = randomFormula.Sample();
        // Tag 0 is ValueNone, a failed draw: the letter is logged and left out, and sampling
        // carries on with the rest.
        bool flag = fSharpValueOption.Tag == 0;
        if (flag)
        {
          Log.Error("Failed to sample c: " + item.ToString());
        }
        else
        {
          Formula item2 = fSharpValueOption.Item;
          builder.Add(new Tuple<char, Formula>(item, Mathematics.SymbolicAlgebra.Substitution.Formula.substituteMany(substitutions, item2)));
        }
      }
      // Datasets are not substituted into; each is drawn on its own and wrapped as a plain
      // dataset.
      ImmutableArray<Tuple<char, UnivariateDataF>>.Builder builder2 = ImmutableArray.CreateBuilder<Tuple<char, UnivariateDataF>>();
      foreach (Tuple<char, RandomDataset> tuple2 in this.datasets)
      {
        RandomDataset item3 = tuple2.Item2;
        char item = tuple2.Item1;
        FSharpValueOption<ImmutableArray<double>> fSharpValueOption2 = item3.Sample();
        bool flag2 = fSharpValueOption2.Tag == 0;
        if (flag2)
        {
          Log.Error("Failed to sample c: " + item.ToString());
        }
        else
        {
          ImmutableArray<double> item4 = fSharpValueOption2.Item;
          builder2.Add(new Tuple<char, UnivariateDataF>(item, UnivariateDataF.NewDataset(item4)));
        }
      }
      // The dataset list is always passed as Some, even when it is empty.
      return new Substitutions(builder.ToImmutable(), new FSharpOption<IReadOnlyCollection<Tuple<char, UnivariateDataF>>>(builder2.ToImmutable()));
    }

    /// <summary>
    /// Repeats until the helper returns a value, so it never returns without one; the helper throws
    /// once its draws pass the limit. The same counter cell, starting at zero, is passed to every attempt.
    /// </summary>
    public static Substitutions Sample(RandomSubstitution rs, int rqlCodeForDebug)
    {
      FSharpValueOption<Substitutions> fSharpValueOption = FSharpValueOption<Substitutions>.ValueNone;
      FSharpRef<int> fSharpRef = new FSharpRef<int>(0);
      while (fSharpValueOption.Equals(FSharpValueOption<Substitutions>.ValueNone))
      {
        fSharpValueOption = AnswerEvaluation.RandomFormulaHelpers.SampleValidSubstitution(rs, rqlCodeForDebug, fSharpRef, null);
      }
      return fSharpValueOption.Value;
    }
    /// <summary>
    /// Compares the same three fields in the same order as the comparer overload, but through the
    /// ER intrinsic instead of a supplied comparer.
    /// </summary>
    public bool Equals(RandomSubstitution obj) => LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<ImmutableArray<Tuple<char, RandomFormula>>>(this.formulas, obj.formulas) && LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<ImmutableArray<Tuple<char, RandomDataset>>>(this.datasets, obj.datasets) && this.condition.Equals(obj.condition);
    public override bool Equals(object obj) => obj is RandomSubstitution && this.Equals((RandomSubstitution)obj);
  }
}
