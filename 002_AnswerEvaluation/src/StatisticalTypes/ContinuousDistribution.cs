/*
 * Represents a continuous distribution as one of three cases: normal, uniform, or given by a CDF.
 * Each case is a subclass that holds its parameters as formulas, and an integer tag records which
 * case it is; every member below switches on that tag. Equality, hashing and ordering look at the
 * tag first and then at the case's fields in declaration order, so two values match only when they
 * are the same case with equal fields. CDF turns any case into a cumulative function of one
 * letter, building closed forms for normal and uniform. RandomSampler turns the case into a draw
 * function once its parameters can be evaluated.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Diagnostics;
using System.Linq;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;

namespace StatisticalTypes
{
    /// <summary>
    /// A continuous distribution: normal with a mean and variance, uniform between two bounds, or given
    /// by its cumulative distribution function in a letter.
    /// </summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.SumType)]
    public abstract partial class ContinuousDistribution : IEquatable<ContinuousDistribution>, IStructuralEquatable, IComparable<ContinuousDistribution>, IComparable, IStructuralComparable
    {
        /// <summary>
        /// Tag values for the three cases. Each case constructor passes its matching constant to
        /// the base, and CDF and RandomSampler switch on these names.
        /// </summary>
        public static class Tags
        {
            public const int Normal = 0;
            public const int Uniform = 1;
            public const int FromCDF = 2;
        }

        /// <summary>
        /// Set once at construction and never changed. GetHashCode, Equals, CompareTo and ToString
        /// switch on it and then cast to the matching case class, so a subclass must pass the tag
        /// that matches its own type or those casts throw.
        /// </summary>
        internal readonly int _tag;
        /// <summary>
        /// Internal, so only this assembly can derive cases; each of the three case classes calls
        /// it with its own tag.
        /// </summary>
        internal ContinuousDistribution(int tag) { _tag = tag; }
        public int Tag => _tag;
        /// <summary>
        /// The factories return the base type, so callers tell the cases apart through Tag or the
        /// IsXxx tests rather than by the declared type.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.UnionCase, 0)]
        public static ContinuousDistribution NewNormal(global::Formulas.Formula _mean, global::Formulas.Formula _variance) => new Normal(_mean, _variance);
        public bool IsNormal => _tag == 0;
        [CompilationMapping(SourceConstructFlags.UnionCase, 1)]
        public static ContinuousDistribution NewUniform(global::Formulas.Formula _lower, global::Formulas.Formula _upper) => new Uniform(_lower, _upper);
        public bool IsUniform => _tag == 1;
        [CompilationMapping(SourceConstructFlags.UnionCase, 2)]
        public static ContinuousDistribution NewFromCDF(char _x, global::Formulas.Formula _cdf) => new FromCDF(_x, _cdf);
        public bool IsFromCDF => _tag == 2;

        [Serializable]
        public class Normal : ContinuousDistribution
        {
            /// <summary>
            /// The parameters are formulas, so they may contain letters and need not evaluate to
            /// numbers until RandomSampler is asked for a sampler.
            /// </summary>
            internal readonly global::Formulas.Formula _mean;
            internal readonly global::Formulas.Formula _variance;
            internal Normal(global::Formulas.Formula _mean, global::Formulas.Formula _variance) : base(0)
            {
                this._mean = _mean;
                this._variance = _variance;
            }
            [CompilationMapping(SourceConstructFlags.Field, 0, 0)]
            public global::Formulas.Formula mean => _mean;
            [CompilationMapping(SourceConstructFlags.Field, 0, 1)]
            public global::Formulas.Formula variance => _variance;
        }
        [Serializable]
        public class Uniform : ContinuousDistribution
        {
            /// <summary>
            /// CDF divides by upper − lower, so equal bounds put a zero denominator into the built
            /// formula.
            /// </summary>
            internal readonly global::Formulas.Formula _lower;
            internal readonly global::Formulas.Formula _upper;
            internal Uniform(global::Formulas.Formula _lower, global::Formulas.Formula _upper) : base(1)
            {
                this._lower = _lower;
                this._upper = _upper;
            }
            [CompilationMapping(SourceConstructFlags.Field, 1, 0)]
            public global::Formulas.Formula lower => _lower;
            [CompilationMapping(SourceConstructFlags.Field, 1, 1)]
            public global::Formulas.Formula upper => _upper;
        }
        [Serializable]
        public class FromCDF : ContinuousDistribution
        {
            /// <summary>
            /// The letter the stored CDF is written in. CDF passes it on unchanged, so it need not
            /// be x.
            /// </summary>
            internal readonly char _x;
            internal readonly global::Formulas.Formula _cdf;
            internal FromCDF(char _x, global::Formulas.Formula _cdf) : base(2)
            {
                this._x = _x;
                this._cdf = _cdf;
            }
            [CompilationMapping(SourceConstructFlags.Field, 2, 0)]
            public char x => _x;
            [CompilationMapping(SourceConstructFlags.Field, 2, 1)]
            public global::Formulas.Formula cdf => _cdf;
        }

        /// <summary>
        /// Starts from the tag and folds in each field's hash in declaration order, adding the
        /// running value shifted left by 6 and right by 2 at each step. For a Normal, num starts at
        /// 0; after the mean it is the constant plus the mean's hash, and the variance step mixes
        /// that total with the variance's hash.
        /// </summary>
        public int GetHashCode(IEqualityComparer comp)
        {
            int num = _tag;
            switch (_tag)
            {
                case 0:
                {
                    var c = (Normal)this;
                    num = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<global::Formulas.Formula>(comp, c._mean) + ((num << 6) + (num >> 2)));
                    num = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<global::Formulas.Formula>(comp, c._variance) + ((num << 6) + (num >> 2)));
                    return num;
                }
                case 1:
                {
                    var c = (Uniform)this;
                    num = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<global::Formulas.Formula>(comp, c._lower) + ((num << 6) + (num >> 2)));
                    num = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<global::Formulas.Formula>(comp, c._upper) + ((num << 6) + (num >> 2)));
                    return num;
                }
                case 2:
                {
                    var c = (FromCDF)this;
                    num = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<char>(comp, c._x) + ((num << 6) + (num >> 2)));
                    num = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<global::Formulas.Formula>(comp, c._cdf) + ((num << 6) + (num >> 2)));
                    return num;
                }
                default:
                    return num;
            }
        }
        /// <summary>
        /// The parameterless form hashes with the F# generic equality comparer.
        /// </summary>
        public sealed override int GetHashCode() => GetHashCode(LanguagePrimitives.GenericEqualityComparer);

        public bool Equals(object obj, IEqualityComparer comp)
        {
            // A null, an object of another type or a different tag gives false before any cast, so
            // the casts below always see the same case on both sides.
            if (!(obj is ContinuousDistribution that) || that._tag != _tag) return false;
            switch (_tag)
            {
                case 0:
                {
                    var a = (Normal)this;
                    var b = (Normal)that;
                    return LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<global::Formulas.Formula>(comp, a._mean, b._mean) && LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<global::Formulas.Formula>(comp, a._variance, b._variance);
                }
                case 1:
                {
                    var a = (Uniform)this;
                    var b = (Uniform)that;
                    return LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<global::Formulas.Formula>(comp, a._lower, b._lower) && LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<global::Formulas.Formula>(comp, a._upper, b._upper);
                }
                case 2:
                {
                    var a = (FromCDF)this;
                    var b = (FromCDF)that;
                    return LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<char>(comp, a._x, b._x) && LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<global::Formulas.Formula>(comp, a._cdf, b._cdf);
                }
                default:
                    return true;
            }
        }
        /// <summary>
        /// Uses the ER comparer of F# structural equality, under which a NaN inside a field counts
        /// as equal to itself.
        /// </summary>
        public bool Equals(ContinuousDistribution obj) => Equals(obj, LanguagePrimitives.GenericEqualityERComparer);
        public sealed override bool Equals(object obj) => obj is ContinuousDistribution that && Equals(that);

        /// <summary>
        /// Orders by tag first, so every Normal sorts before any Uniform and every Uniform before
        /// any FromCDF. Within a case the fields are compared in order, and the second field
        /// decides only when the first compares equal.
        /// </summary>
        public int CompareTo(object obj, IComparer comp)
        {
            var that = (ContinuousDistribution)obj;
            // A null argument casts to null and makes this value sort after it.
            if (that == null) return 1;
            if (_tag != that._tag) return _tag < that._tag ? -1 : 1;
            switch (_tag)
            {
                case 0:
                {
                    var a = (Normal)this;
                    var b = (Normal)that;
                    int r;
                    r = LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<global::Formulas.Formula>(comp, a._mean, b._mean);
                    if (r != 0) return r;
                    return LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<global::Formulas.Formula>(comp, a._variance, b._variance);
                }
                case 1:
                {
                    var a = (Uniform)this;
                    var b = (Uniform)that;
                    int r;
                    r = LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<global::Formulas.Formula>(comp, a._lower, b._lower);
                    if (r != 0) return r;
                    return LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<global::Formulas.Formula>(comp, a._upper, b._upper);
                }
                case 2:
                {
                    var a = (FromCDF)this;
                    var b = (FromCDF)that;
                    int r;
                    r = LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<char>(comp, a._x, b._x);
                    if (r != 0) return r;
                    return LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<global::Formulas.Formula>(comp, a._cdf, b._cdf);
                }
                default:
                    return 0;
            }
        }
        public int CompareTo(ContinuousDistribution obj) => CompareTo(obj, LanguagePrimitives.GenericComparer);
        public int CompareTo(object obj) => CompareTo(obj, LanguagePrimitives.GenericComparer);

        /// <summary>
        /// Prints the case name and its two fields joined by a comma, as in Normal (m, v), where m
        /// and v are the fields' own string forms.
        /// </summary>
        public override string ToString()
        {
            switch (_tag)
            {
                case 0: { var c = (Normal)this; return "Normal (" + string.Join(", ", new object[] { c._mean, c._variance }) + ")"; }
                case 1: { var c = (Uniform)this; return "Uniform (" + string.Join(", ", new object[] { c._lower, c._upper }) + ")"; }
                case 2: { var c = (FromCDF)this; return "FromCDF (" + string.Join(", ", new object[] { c._x, c._cdf }) + ")"; }
                default: return base.ToString();
            }
        }

        /// <summary>
        /// The cumulative distribution function as a formula in one letter.
        /// </summary>
        [Serializable]
        public sealed class CumulativeFunction
        {
            /// <summary>
            /// The argument letter: Variables removes it from the formula's letters, and Formula(c)
            /// renames it.
            /// </summary>
            internal readonly char x;
            internal readonly global::Formulas.Formula f;
            /// <summary>
            /// Internal, so callers obtain a function through the CDF property.
            /// </summary>
            internal CumulativeFunction(char x, global::Formulas.Formula f) { this.x = x; this.f = f; }
            /// <summary>
            /// The letters the function depends on besides its argument.
            /// </summary>
            public FSharpSet<char> Variables => SetModule.Remove(x, f.Variables);
            /// <summary>
            /// The function with its argument written as the letter c.
            /// </summary>
            public global::Formulas.Formula Formula(char c) =>
                c == x ? f : global::Mathematics.SymbolicAlgebra.Substitution.Formula.replace(new global::Mathematics.SymbolicAlgebra.Substitution.Substitutions(ImmutableArray.Create(Tuple.Create(x, global::Formulas.Formula.NewVar(c))), null), f);
        }

        /// <summary>
        /// Wraps a double as a constant formula; used for the fixed numbers in the built-in CDFs.
        /// </summary>
        private static global::Formulas.Formula Fl(double d) => global::Formulas.Formula.NewResult(global::Mathematics.Results.Result.NewFL(d));

        /// <summary>
        /// Builds a new function on each read; nothing is cached.
        /// </summary>
        public CumulativeFunction CDF
        {
            get
            {
                // The built-in cases write their CDF in x, while FromCDF keeps its own letter, so
                // a caller that needs a particular letter goes through Formula(c).
                const char x = 'x';
                var vx = global::Formulas.Formula.NewVar(x);
                switch (_tag)
                {
                    case Tags.Normal:
                    {
                        var n = (Normal)this;
                        // z = (x − mean) / sqrt(2·variance), the standardised argument that the
                        // error function takes.
                        var z = global::Formulas.Formula.NewF2(global::Mathematics.Results.Bivariate.Divide, vx - n._mean, global::Formulas.Formula.NewF1(global::Mathematics.Results.Univariate.Sqrt, global::Formulas.Formula.NewProduct(ListModule.OfArray(new[] { Fl(2.0), n._variance }))));
                        // Forms 0.5·(1 + erf(z)). At x equal to the mean, z is 0 and erf(0) is 0,
                        // so the value is 0.5.
                        return new CumulativeFunction(x, global::Formulas.Formula.NewProduct(ListModule.OfArray(new[] { Fl(0.5), global::Formulas.Formula.NewSum(ListModule.OfArray(new[] { Fl(1.0), global::Formulas.Formula.NewF1(global::Mathematics.Results.Univariate.Erf, z) })) })));
                    }
                    case Tags.Uniform:
                    {
                        var u = (Uniform)this;
                        // The fraction of the interval lying below x: with lower 2 and upper 6, x
                        // = 3 gives (3 − 2)/(6 − 2) = 0.25.
                        var ratio = global::Formulas.Formula.NewF2(global::Mathematics.Results.Bivariate.Divide, vx - u._lower, u._upper - u._lower);
                        // Clamps the fraction to [0, 1]. With the same bounds, x = 8 gives 1.5,
                        // which is cut to 1, and x = 0 gives −0.5, which is raised to 0.
                        return new CumulativeFunction(x, global::Formulas.Formula.NewF2(global::Mathematics.Results.Bivariate.Min, global::Formulas.Formula.NewF2(global::Mathematics.Results.Bivariate.Max, ratio, Fl(0.0)), Fl(1.0)));
                    }
                    // Any tag other than the two above lands here and is cast to FromCDF; its
                    // stored letter and formula are returned as they are.
                    default:
                    {
                        var g = (FromCDF)this;
                        return new CumulativeFunction(g._x, g._cdf);
                    }
                }
            }
        }

        /// <summary>
        /// A sampler, when the parameters evaluate to numbers. Normal and uniform draws are direct;
        /// any other distribution inverts its CDF numerically.
        /// </summary>
        public FSharpValueOption<FSharpFunc<Unit, double>> RandomSampler()
        {
            // Normal and uniform need numeric parameters before a sampler can exist; the remaining
            // case is handed over whole.
            switch (_tag)
            {
                case Tags.Normal:
                {
                    var n = (Normal)this;
                    var m = global::AnswerEvaluation.SamplingHelpers.TryEvaluateToFloat(n._mean);
                    var v = global::AnswerEvaluation.SamplingHelpers.TryEvaluateToFloat(n._variance);
                    // Gives no sampler when either parameter fails to evaluate or the variance is
                    // negative; a zero variance still passes.
                    if (m.IsNone || v.IsNone || v.Item < 0.0) return FSharpValueOption<FSharpFunc<Unit, double>>.ValueNone;
                    return FSharpValueOption<FSharpFunc<Unit, double>>.NewValueSome(new global::AnswerEvaluation.SamplingHelpers.NormalSampler(m.Item, v.Item));
                }
                case Tags.Uniform:
                {
                    var u = (Uniform)this;
                    var lo = global::AnswerEvaluation.SamplingHelpers.TryEvaluateToFloat(u._lower);
                    var hi = global::AnswerEvaluation.SamplingHelpers.TryEvaluateToFloat(u._upper);
                    // Gives no sampler when either bound fails to evaluate; the two bounds are not
                    // compared with each other here.
                    if (lo.IsNone || hi.IsNone) return FSharpValueOption<FSharpFunc<Unit, double>>.ValueNone;
                    return FSharpValueOption<FSharpFunc<Unit, double>>.NewValueSome(new global::AnswerEvaluation.SamplingHelpers.UniformSampler(hi.Item, lo.Item));
                }
                default:
                    // Returns a sampler without evaluating anything first, passing the whole
                    // distribution in.
                    return FSharpValueOption<FSharpFunc<Unit, double>>.NewValueSome(new global::AnswerEvaluation.SamplingHelpers.ContinuousDistributionSampler(this));
            }
        }
    }
}
