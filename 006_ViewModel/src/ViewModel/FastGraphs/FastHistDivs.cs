/*
 * Models histogram bin dividers as a closed three-case union: an explicit list of edges, a uniform
 * run of n bins from a start point with a fixed interval, or an unbounded grid with a fixed
 * interval. FromHDs converts GraphTypes.HistogramDividers into this form, wrapping the numeric
 * parameters of the Uniform and Infinite cases in MachineCalc expressions. Params reports the
 * variables those expressions use, and SetVar pushes variable updates into them. VisibleDividers
 * evaluates the current expressions into edges for a view, and SegmentsWithCounts turns the
 * resulting (left, right) pairs into per-bin data counts. Equality and hashing compare the case
 * first and then that case's fields.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Immutable;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;

namespace ViewModel.FastGraphs
{
  [Serializable]
  public abstract class FastHistDivs : IEquatable<FastHistDivs>, IStructuralEquatable
  {
    /// <summary>
    /// The internal constructor means only code in this assembly, in practice the three nested case
    /// classes, can derive from the union.
    /// </summary>
    internal FastHistDivs() { }

    public static FastHistDivs NewHeterogeneous(ImmutableArray<double> item) { return new FastHistDivs.Heterogeneous(item); }

    public static FastHistDivs NewUniform(MachineCalc.MachineCalc _start, MachineCalc.MachineCalc _interval, MachineCalc.MachineCalc _n) { return new FastHistDivs.Uniform(_start, _interval, _n); }

    public static FastHistDivs NewInfinite(MachineCalc.MachineCalc _interval) { return new FastHistDivs.Infinite(_interval); }

    public override string ToString()
    {
      return FSUtils.ToStr.anyToString(this);
    }

    /// <summary>
    /// The seed 0, 1 or 2 identifies the case, and each field's hash is folded into the running
    /// value with a fixed constant and shifts. Uniform folds its fields in the order _n, _interval,
    /// _start. Any instance that is neither Uniform nor Infinite is cast to Heterogeneous.
    /// </summary>
    public int GetHashCode(IEqualityComparer comp)
    {
      int num;
      if (this is FastHistDivs.Uniform uniform)
      {
        num = 1;
        num = (-1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, uniform._n) + ((num << 6) + (num >> 2))));
        num = (-1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, uniform._interval) + ((num << 6) + (num >> 2))));
        num = (-1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, uniform._start) + ((num << 6) + (num >> 2))));
        return num;
      }
      if (this is FastHistDivs.Infinite infinite)
      {
        num = 2;
        num = (-1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, infinite._interval) + ((num << 6) + (num >> 2))));
        return num;
      }
      FastHistDivs.Heterogeneous heterogeneous = (FastHistDivs.Heterogeneous)this;
      num = 0;
      num = (-1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, heterogeneous.item) + ((num << 6) + (num >> 2))));
      return num;
    }

    /// <summary>
    /// Sealed so every case hashes through the F# generic comparer path above.
    /// </summary>
    public sealed override int GetHashCode() { return GetHashCode(LanguagePrimitives.GenericEqualityComparer); }

    public bool Equals(object obj, IEqualityComparer comp)
    {
      FastHistDivs other = obj as FastHistDivs;
      if (other == null)
        return false;
      // The tag numbers match the hash seeds, so a Uniform and an Infinite are never equal and the
      // casts below only run on matching cases.
      int tag1 = this is FastHistDivs.Infinite ? 2 : this is FastHistDivs.Uniform ? 1 : 0;
      int tag2 = other is FastHistDivs.Infinite ? 2 : other is FastHistDivs.Uniform ? 1 : 0;
      if (tag1 != tag2)
        return false;
      if (this is FastHistDivs.Uniform uniform)
      {
        FastHistDivs.Uniform otherUniform = (FastHistDivs.Uniform)other;
        return LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, uniform._start, otherUniform._start)
          && LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, uniform._interval, otherUniform._interval)
          && LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, uniform._n, otherUniform._n);
      }
      if (this is FastHistDivs.Infinite infinite)
      {
        FastHistDivs.Infinite otherInfinite = (FastHistDivs.Infinite)other;
        return LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, infinite._interval, otherInfinite._interval);
      }
      FastHistDivs.Heterogeneous heterogeneous = (FastHistDivs.Heterogeneous)this;
      FastHistDivs.Heterogeneous otherHeterogeneous = (FastHistDivs.Heterogeneous)other;
      return LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, heterogeneous.item, otherHeterogeneous.item);
    }

    /// <summary>
    /// Every numeric parameter becomes a MachineCalc built with two null arguments. Heterogeneous
    /// edges are copied from the F# list into an immutable array in the same order and stay plain
    /// doubles, so Params and SetVar ignore them.
    /// </summary>
    public static FastHistDivs FromHDs(GraphTypes.HistogramDividers hds)
    {
      if (hds is GraphTypes.HistogramDividers.Uniform uniform)
      {
        return FastHistDivs.NewUniform(new MachineCalc.MachineCalc(uniform.start, null, null), new MachineCalc.MachineCalc(uniform.interval, null, null), new MachineCalc.MachineCalc(uniform.n, null, null));
      }
      if (hds is GraphTypes.HistogramDividers.Infinite infinite)
      {
        return FastHistDivs.NewInfinite(new MachineCalc.MachineCalc(infinite.interval, null, null));
      }
      GraphTypes.HistogramDividers.Heterogeneous heterogeneous = (GraphTypes.HistogramDividers.Heterogeneous)hds;
      FSharpList<double> edges = heterogeneous.Item;
      return FastHistDivs.NewHeterogeneous(ImmutableArray.ToImmutableArray<double>(edges));
    }

    public FSharpSet<char> Params
    {
      get
      {
        if (this is FastHistDivs.Uniform uniform)
        {
          // The F# set + operator is a union, so a variable used by several fields appears once.
          return uniform._start.Variables + uniform._interval.Variables + uniform._n.Variables;
        }
        if (this is FastHistDivs.Infinite infinite)
        {
          return infinite._interval.Variables;
        }
        return SetModule.Empty<char>();
      }
    }

    /// <summary>
    /// The fields are readonly references, but SetVar changes the MachineCalc objects they hold.
    /// Call it before VisibleDividers so the edges use the updated values. It does nothing for
    /// Heterogeneous.
    /// </summary>
    public void SetVar(MachineCalc.MCUpdate mcu)
    {
      if (this is FastHistDivs.Uniform uniform)
      {
        uniform._start.SetVar(mcu);
        uniform._interval.SetVar(mcu);
        uniform._n.SetVar(mcu);
      }
      else if (this is FastHistDivs.Infinite infinite)
      {
        infinite._interval.SetVar(mcu);
      }
    }

    /// Return the divider edges as pair of doubles
    internal ImmutableArray<ValueTuple<double, double>> VisibleDividers(double viewL, double viewR)
    {
      if (this is FastHistDivs.Uniform uniform)
      {
        double start = uniform._start.Calculate();
        double incr = uniform._interval.Calculate();
        // The bin count is rounded to the nearest integer, for example 2.6 becomes 3. That gives n
        // + 1 edges, one more than the bin count, because n bins need n + 1 boundaries.
        int n = (int)Math.Round(uniform._n.Calculate());
        return GraphRendering.FastGraphHelpers.FilterVisibleIntervals(viewR, viewL,
          FSUtils.ImmArray.init<double>(n + 1, new GraphRendering.FastGraphHelpers.IndexToValue(start, incr)));
      }
      if (this is FastHistDivs.Infinite infinite)
      {
        double incr = infinite._interval.Calculate();
        // The grid is anchored at zero and widened outward to whole steps so that bins cut by the
        // view edges are kept. For example, viewL = 3, viewR = 9 and incr = 2 give l = 1 and r =
        // 5, which produce the edges 2, 4, 6, 8 and 10.
        int l = (int)Math.Floor(viewL / incr);
        int r = (int)Math.Ceiling(viewR / incr);
        ImmutableArray<double>.Builder arr = ImmutableArray.CreateBuilder<double>();
        // When r is below l, for example when a negative interval flips the floor/ceiling order,
        // no edges are added and an empty array is filtered.
        if (r >= l)
        {
          for (int i = l; i <= r; i++)
            arr.Add(incr * i);
        }
        return GraphRendering.FastGraphHelpers.FilterVisibleIntervals(viewR, viewL, arr.ToImmutable());
      }
      FastHistDivs.Heterogeneous heterogeneous = (FastHistDivs.Heterogeneous)this;
      // Explicit edges are filtered exactly as stored, in their stored order.
      return GraphRendering.FastGraphHelpers.FilterVisibleIntervals(viewR, viewL, heterogeneous.item);
    }

    /// Returns the visible segments, each with a count of the data for it
    public ImmutableArray<ValueTuple<double, double, int>> SegmentsWithCounts(double viewL, double viewR, ImmutableArray<double> data)
    {
      FastHistDivs t = this;
      // Each visible (left, right) pair is mapped through CountInRange over the data to produce
      // (left, right, count). How edge values are counted is decided inside CountInRange.
      ImmutableArray<ValueTuple<double, double>> divs = t.VisibleDividers(viewL, viewR);
      return FSUtils.ImmArray.map<ValueTuple<double, double>, ValueTuple<double, double, int>>(
        new GraphRendering.FastGraphHelpers.CountInRange(data),
        divs);
    }

    /// <summary>
    /// This follows the same case-then-field logic as Equals(object, IEqualityComparer), but it
    /// uses F# equivalence-relation equality, under which NaN equals itself, so it matches the
    /// hashing contract.
    /// </summary>
    public bool Equals(FastHistDivs obj)
    {
      if (obj == null)
        return false;
      int tag1 = this is FastHistDivs.Infinite ? 2 : this is FastHistDivs.Uniform ? 1 : 0;
      int tag2 = obj is FastHistDivs.Infinite ? 2 : obj is FastHistDivs.Uniform ? 1 : 0;
      if (tag1 != tag2)
        return false;
      if (this is FastHistDivs.Uniform uniform)
      {
        FastHistDivs.Uniform other = (FastHistDivs.Uniform)obj;
        return LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(uniform._start, other._start)
          && LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(uniform._interval, other._interval)
          && LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(uniform._n, other._n);
      }
      if (this is FastHistDivs.Infinite infinite)
      {
        FastHistDivs.Infinite other = (FastHistDivs.Infinite)obj;
        return LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(infinite._interval, other._interval);
      }
      FastHistDivs.Heterogeneous heterogeneous = (FastHistDivs.Heterogeneous)this;
      FastHistDivs.Heterogeneous otherHeterogeneous = (FastHistDivs.Heterogeneous)obj;
      return LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(heterogeneous.item, otherHeterogeneous.item);
    }

    /// <summary>
    /// Object equality goes through the typed Equals, so collections and dictionaries get the same
    /// ER semantics.
    /// </summary>
    public sealed override bool Equals(object obj) { FastHistDivs _unionEqTemp; return (_unionEqTemp = obj as FastHistDivs) != null && Equals(_unionEqTemp); }

    [Serializable]
    public class Heterogeneous : FastHistDivs
    {
      /// <summary>
      /// These are the divider edges in the order taken from the source list. Adjacent values are
      /// meant to bound each bin.
      /// </summary>
      internal readonly ImmutableArray<double> item;

      internal Heterogeneous(ImmutableArray<double> item) { this.item = item; }
    }

    [Serializable]
    public class Uniform : FastHistDivs
    {
      /// <summary>
      /// These expressions are re-evaluated on every VisibleDividers call, so their current
      /// variable values decide the edges. _n is rounded to an integer there.
      /// </summary>
      internal readonly MachineCalc.MachineCalc _start;
      internal readonly MachineCalc.MachineCalc _interval;
      internal readonly MachineCalc.MachineCalc _n;

      internal Uniform(MachineCalc.MachineCalc _start, MachineCalc.MachineCalc _interval, MachineCalc.MachineCalc _n) { this._start = _start; this._interval = _interval; this._n = _n; }
    }

    [Serializable]
    public class Infinite : FastHistDivs
    {
      /// <summary>
      /// This is the grid spacing. Edges lie at the integer multiples of its evaluated value.
      /// </summary>
      internal readonly MachineCalc.MachineCalc _interval;

      internal Infinite(MachineCalc.MachineCalc _interval) { this._interval = _interval; }
    }
  }
}
