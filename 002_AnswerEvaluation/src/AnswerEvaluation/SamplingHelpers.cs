/*
 * Draws random values from statistical distributions and compares, hashes and equates discrete
 * distributions. Continuous samples come from closed forms (Box-Muller for the normal, linear
 * scaling for the uniform) or from a root formula that inverts a symbolic CDF. Discrete samples
 * walk a PMF's running sum until it passes a uniform draw. The random draws made here use the
 * shared Misc.random. Small FSharpFunc subclasses wrap these routines so F# callers can pass them
 * as closures: samplers yield an int or a double, the result factories wrap one sample as a
 * rational or float Result, and SampleArrayBuilder repeats a Result sampler to fill a fixed-length
 * array.
 */
using System;
using System.Collections;
using System.Collections.Immutable;
using FSUtils;
using Mathematics.Results;
using Microsoft.FSharp.Core;
using DiscreteDistribution = StatisticalTypes.DiscreteDistribution;

namespace AnswerEvaluation
{
    internal static class SamplingHelpers
    {
        /// <summary>
        /// Evaluates the formula with no inputs, then Bind applies TryToFloat to a successful
        /// result, so a failed evaluation and a result with no float form both give ValueNone.
        /// </summary>
        internal static FSharpValueOption<double> TryEvaluateToFloat(Formulas.Formula f) =>
            ValueOption.Bind<Result, double>(ResultToOptionalFloat.Instance,
                Mathematics.SymbolicAlgebra.Evaluation.Formula.evalWithoutInputs.Invoke(f));

        /// <summary>Sample from a continuous distribution by numerically inverting its CDF.</summary>
        internal static double SampleFromCdf(StatisticalTypes.ContinuousDistribution t, Unit unitVar0) {
            // Each failed attempt is logged and a fresh q is drawn, so the method returns only
            // once some attempt yields a float.
            while (true) {
                // q is the target cumulative probability, drawn from [0, 1).
                var q         = Misc.random.NextDouble();
                var variables = t.CDF.Variables;
                // A character obtained from the CDF's own variables serves as the unknown of the
                // root.
                var c         = Misc.getNewChar(variables);
                var k         = c;
                // The root of CDF(k) − q is the sample x with CDF(x) = q, and -1000 and 1000 are
                // the limits handed to Root. For example, if the CDF is x on [0, 1] and q = 0.3,
                // the root is 0.3.
                var eq        = Formulas.Formula.NewRoot(k, t.CDF.Formula(c) - Formulas.Formula.NewResult(Result.NewFL(q)), Formulas.NumericLiteralZ.FromInt32(-1000), Formulas.NumericLiteralZ.FromInt32(1000));
                var evaluation = Mathematics.SymbolicAlgebra.Evaluation.Formula.evalWithoutInputs.Invoke(eq);

                if (evaluation.IsSome) {
                    // AsMaybeFloat gives null when the result has no float form, and that case
                    // also falls through to a retry.
                    var a = Mathematics.Results.ResultAPs.AsMaybeFloat(evaluation.Item);
                    
                    if (a != null) {
                        var sample = a.Value;
                        return sample;
                    }
                }

                // could not evaluate it
                Log.Error("could not get sample");
            }
        }

        /// <summary>
        /// Uses F#'s generic comparer for the fields.
        /// </summary>
        internal static int CompareDiscrete(DiscreteDistribution @this, DiscreteDistribution obj, Unit unitVar) =>
            CompareDiscreteWithComparer(LanguagePrimitives.GenericComparer, @this, obj, unitVar);

        internal static int CompareDiscreteWithComparer(IComparer comp, DiscreteDistribution @this, DiscreteDistribution objTemp, Unit unitVar)
        {
            switch (@this.Tag) {
                case DiscreteDistribution.Tags.Binomial: {
                    var x = (DiscreteDistribution.Binomial) @this;
                    var y = (DiscreteDistribution.Binomial) objTemp;
                    // Binomial compares item1 first and uses item2 only to break a tie.
                    var order = x.item1.CompareTo(y.item1, comp);
                    return order != 0 ? order : x.item2.CompareTo(y.item2, comp);
                }
                case DiscreteDistribution.Tags.Constant:
                    return ((DiscreteDistribution.Constant) @this).item.CompareTo(((DiscreteDistribution.Constant) objTemp).item, comp);
                case DiscreteDistribution.Tags.Uniform: {
                    var x = (DiscreteDistribution.Uniform) @this;
                    var y = (DiscreteDistribution.Uniform) objTemp;
                    var order = x._startInt.CompareTo(y._startInt, comp);
                    return order != 0 ? order : x._endInt.CompareTo(y._endInt, comp);
                }
                // Poisson is the only remaining tag.
                default:
                    return ((DiscreteDistribution.Poisson) @this).item.CompareTo(((DiscreteDistribution.Poisson) objTemp).item, comp);
            }
        }

        /// <summary>
        /// Each case starts from its own seed (Poisson 0, Binomial 1, Constant 2, Uniform 3) and
        /// folds in the field hashes, last field first, by hash = -1640531527 + (fieldHash + (hash
        /// &lt;&lt; 6) + (hash &gt;&gt; 2)). For a Constant whose item hashes to 5, that is
        /// -1640531527 + (5 + 128 + 0) = -1640531394. Fields that are equal under comp must hash
        /// alike to stay consistent with DiscreteEquals.
        /// </summary>
        internal static int GetDiscreteHashCode(IEqualityComparer comp, DiscreteDistribution @this, Unit unitVar)
        {
            int hash;
            switch (@this.Tag) {
                case DiscreteDistribution.Tags.Binomial: {
                    var x = (DiscreteDistribution.Binomial) @this;
                    hash = 1;
                    hash = -1640531527 + (x.item2.GetHashCode(comp) + ((hash << 6) + (hash >> 2)));
                    hash = -1640531527 + (x.item1.GetHashCode(comp) + ((hash << 6) + (hash >> 2)));
                    return hash;
                }
                case DiscreteDistribution.Tags.Constant: {
                    var x = (DiscreteDistribution.Constant) @this;
                    hash = 2;
                    hash = -1640531527 + (x.item.GetHashCode(comp) + ((hash << 6) + (hash >> 2)));
                    return hash;
                }
                case DiscreteDistribution.Tags.Uniform: {
                    var x = (DiscreteDistribution.Uniform) @this;
                    hash = 3;
                    hash = -1640531527 + (x._endInt.GetHashCode(comp) + ((hash << 6) + (hash >> 2)));
                    hash = -1640531527 + (x._startInt.GetHashCode(comp) + ((hash << 6) + (hash >> 2)));
                    return hash;
                }
                default: {
                    var x = (DiscreteDistribution.Poisson) @this;
                    hash = 0;
                    hash = -1640531527 + (x.item.GetHashCode(comp) + ((hash << 6) + (hash >> 2)));
                    return hash;
                }
            }
        }

        internal static bool DiscreteEquals(DiscreteDistribution @this, DiscreteDistribution that, IEqualityComparer comp, Unit unitVar)
        {
            switch (@this.Tag) {
                case DiscreteDistribution.Tags.Binomial: {
                    var x = (DiscreteDistribution.Binomial) @this;
                    var y = (DiscreteDistribution.Binomial) that;
                    return x.item1.Equals(y.item1, comp) && x.item2.Equals(y.item2, comp);
                }
                case DiscreteDistribution.Tags.Constant:
                    return ((DiscreteDistribution.Constant) @this).item.Equals(((DiscreteDistribution.Constant) that).item, comp);
                case DiscreteDistribution.Tags.Uniform: {
                    var x = (DiscreteDistribution.Uniform) @this;
                    var y = (DiscreteDistribution.Uniform) that;
                    return x._startInt.Equals(y._startInt, comp) && x._endInt.Equals(y._endInt, comp);
                }
                default:
                    return ((DiscreteDistribution.Poisson) @this).item.Equals(((DiscreteDistribution.Poisson) that).item, comp);
            }
        }

        /// <param name="getPMF">PMF whose domain is <c>ℕ(0)</c></param>
        /// <returns>a value drawn from the distribution described by the PMF</returns>
        internal static int SampleFromPmf(FSharpFunc<int, double> getPMF)
        {
            // Inverse-transform sampling: draw u, add the PMF at 0, 1, 2, … until the running sum
            // reaches u, and return the last index added. With PMF values 0.2, 0.5, 0.3 and u =
            // 0.6, the sum is 0.2 after index 0 and 0.7 after index 1, so i ends at 2 and 1 is
            // returned.
            var sample_cummulativeEq = Misc.random.NextDouble();

            double cummulative = 0.0;

            int i = 0;
            while (cummulative < sample_cummulativeEq)
            {
                cummulative += getPMF.Invoke(i);
                i++;
            }

            // If u is exactly 0.0 the loop body never runs and the result is -1.
            return i - 1;
        }

        /// <summary>
        /// A two-argument closure that returns its float unchanged and ignores the unit.
        /// </summary>
        internal sealed class FloatPassThrough : OptimizedClosures.FSharpFunc<double, Unit, double>
        {
            internal static readonly FloatPassThrough Instance = new FloatPassThrough();

            public override double Invoke(double fl, Unit unitVar0) => fl;
        }

        /// <summary>Sample from a normal distribution using the Box-Muller transform.</summary>
        internal sealed class NormalSampler : FSharpFunc<Unit, double>
        {
            /// <summary>
            /// μ is the mean added after scaling.
            /// </summary>
            public double μ;
            /// <summary>
            /// var is a variance; its square root is the scale factor.
            /// </summary>
            public double var;

            internal NormalSampler(double μ, double var)
            {
                this.μ = μ;
                this.var = var;
            }

            public override double Invoke(Unit unitVar0) {
                // generate numbers from the uniform distribution in range 0 (exclusive) to 1 (inclusive)
                var u1 = 1.0 - Misc.random.NextDouble();
                var u2 = 1.0 - Misc.random.NextDouble();
                // Box-Muller: sqrt(-2 ln u1) · sin(2π u2) is standard normal. Keeping u1 in (0, 1]
                // keeps the logarithm finite.
                var randStdNormal = Math.Sqrt(-2.0 * Math.Log(u1)) *
                                    Math.Sin(2.0 * Math.PI * u2); //random normal(0,1) = standard normal distribution
                // Scales by the standard deviation and shifts by the mean. With var 4 and μ 1, a
                // standard draw z becomes 2z + 1.
                return Math.Sqrt(var) * randStdNormal + μ;
            }
        }

        internal sealed class UniformSampler : FSharpFunc<Unit, double>
        {
            public double Upper;
            public double Lower;

            /// <summary>
            /// The constructor takes upper before lower.
            /// </summary>
            internal UniformSampler(double upper, double lower)
            {
                Upper = upper;
                Lower = lower;
            }

            /// <summary>
            /// NextDouble lies in [0, 1), so results lie in [Lower, Upper). With Lower 2 and Upper
            /// 5, a draw of 0.5 gives 3.5.
            /// </summary>
            public override double Invoke(Unit unitVar0) =>
                Lower + Misc.random.NextDouble() * (Upper - Lower);
        }

        internal sealed class ContinuousDistributionSampler : FSharpFunc<Unit, double>
        {
            public StatisticalTypes.ContinuousDistribution Distribution;

            internal ContinuousDistributionSampler(StatisticalTypes.ContinuousDistribution distribution)
            {
                Distribution = distribution;
            }

            /// <summary>
            /// Each call runs a fresh CDF inversion, retries included.
            /// </summary>
            public override double Invoke(Unit unitVar0) => SampleFromCdf(Distribution, unitVar0);
        }

        internal sealed class ResultToOptionalFloat : FSharpFunc<Result, FSharpValueOption<double>>
        {
            internal static readonly ResultToOptionalFloat Instance = new ResultToOptionalFloat();

            /// <summary>
            /// Used by TryEvaluateToFloat as the Bind step.
            /// </summary>
            public override FSharpValueOption<double> Invoke(Result r) => r.TryToFloat;
        }

        /// <summary>
        /// Always returns the stored value, which makes a degenerate integer sampler.
        /// </summary>
        internal sealed class ConstantIntSampler : FSharpFunc<Unit, int>
        {
            public int Value;

            internal ConstantIntSampler(int value)
            {
                Value = value;
            }

            public override int Invoke(Unit unitVar0) => Value;
        }

        internal sealed class UniformIntSampler : FSharpFunc<Unit, int>
        {
            public int UpperInt;
            public int LowerInt;

            /// <summary>
            /// The constructor takes upper before lower.
            /// </summary>
            internal UniformIntSampler(int upperInt, int lowerInt)
            {
                UpperInt = upperInt;
                LowerInt = lowerInt;
            }

            /// <summary>
            /// Random.Next excludes its upper bound, so the +1 makes UpperInt reachable. With lower
            /// 1 and upper 6, the results are 1 through 6.
            /// </summary>
            public override int Invoke(Unit unitVar0) =>
                Misc.random.Next(LowerInt, UpperInt + 1);
        }

        /// <summary>Poisson PMF with parameter λ.</summary>
        internal sealed class PoissonPmf : FSharpFunc<int, double>
        {
            public double λ;

            internal PoissonPmf(double λ)
            {
                this.λ = λ;
            }

            /// <summary>
            /// e^-λ · λ^i / i!. With λ = 2 and i = 1, this is 2e^-2 ≈ 0.271.
            /// </summary>
            public override double Invoke(int i) =>
                Math.Exp(-λ) * Math.Pow(λ, i) / Mathematics.Numeric.SpecialFunctions.factorialExt(i);
        }

        /// <summary>
        /// Each call draws one index from getPMF through SampleFromPmf.
        /// </summary>
        internal sealed class InverseCdfSampler : FSharpFunc<Unit, int>
        {
            public FSharpFunc<int, double> getPMF;

            internal InverseCdfSampler(FSharpFunc<int, double> getPMF)
            {
                this.getPMF = getPMF;
            }

            public override int Invoke(Unit unitVar0) => SampleFromPmf(getPMF);
        }

        /// PMFs where the domain <c>X</c> is <c>ℕ(0)</c>
        internal sealed class BinomialPmf : FSharpFunc<int, double>
        {
            public double Probability;
            public int Trials;

            internal BinomialPmf(double probability, int trials)
            {
                Probability = probability;
                Trials = trials;
            }

            /// <summary>
            /// C(Trials, i) · p^i · (1 − p)^(Trials − i). With Trials 3, p 0.5 and i 1, this is 3 ·
            /// 0.5 · 0.25 = 0.375.
            /// </summary>
            public override double Invoke(int i) =>
                Mathematics.Numeric.SpecialFunctions.binomialExt(Trials, i) *
                Math.Pow(Probability, i) *
                Math.Pow(1 - Probability, Trials - i);
        }

        /// <summary>
        /// Each call draws one index from getPMF through SampleFromPmf.
        /// </summary>
        internal sealed class PmfInverseSampler : FSharpFunc<Unit, int>
        {
            public FSharpFunc<int, double> getPMF;

            internal PmfInverseSampler(FSharpFunc<int, double> getPMF)
            {
                this.getPMF = getPMF;
            }

            public override int Invoke(Unit unitVar0) => SampleFromPmf(getPMF);
        }

        internal sealed class RationalResultFactory : OptimizedClosures.FSharpFunc<FSharpFunc<Unit, int>, Unit, Result>
        {
            internal static readonly RationalResultFactory Instance = new RationalResultFactory();

            /// <summary>
            /// Draws one integer and wraps it as the rational n/1.
            /// </summary>
            public override Result Invoke(FSharpFunc<Unit, int> sample, Unit unitVar0) =>
                Result.NewRA(new Rational(sample.Invoke(unitVar0), 1));
        }

        internal sealed class FloatResultFactory : OptimizedClosures.FSharpFunc<FSharpFunc<Unit, double>, Unit, Result>
        {
            internal static readonly FloatResultFactory Instance = new FloatResultFactory();

            /// <summary>
            /// Draws one double and wraps it as a float Result.
            /// </summary>
            public override Result Invoke(FSharpFunc<Unit, double> sample, Unit unitVar0) =>
                Result.NewFL(sample.Invoke(unitVar0));
        }

        internal sealed class ResultToFloatAt : FSharpFunc<int, double>
        {
            public FSharpFunc<Unit, Result> Source;

            internal ResultToFloatAt(FSharpFunc<Unit, Result> source)
            {
                Source = source;
            }

            /// <summary>
            /// The index is ignored. Each index triggers its own call of Source, with null as the
            /// unit, and that result is converted to a float.
            /// </summary>
            public override double Invoke(int _arg1) => Source.Invoke(null).ToFloat;
        }

        // Generate a dataset of 'nSamples' from a Random Variable.
        internal sealed class SampleArrayBuilder : FSharpFunc<FSharpFunc<Unit, Result>, ImmutableArray<double>>
        {
            public int Length;

            internal SampleArrayBuilder(int length)
            {
                Length = length;
            }

            /// <summary>
            /// ImmArray.init calls ResultToFloatAt once per index, so a Length of 3 draws three
            /// separate samples from s.
            /// </summary>
            public override ImmutableArray<double> Invoke(FSharpFunc<Unit, Result> s) =>
                ImmArray.init<double>(Length, new ResultToFloatAt(s));
        }

        // Generate a dataset of 'nSamples' from a random dataset.
        internal sealed class DatasetSampler : FSharpFunc<FSharpFunc<Unit, int>, FSharpValueOption<ImmutableArray<double>>>
        {
            public StatisticalTypes.RandomDataset Dataset;

            internal DatasetSampler(StatisticalTypes.RandomDataset dataset)
            {
                Dataset = dataset;
            }

            /// <summary>
            /// nSamples is invoked once per call with null as the unit. The count goes to the
            /// dataset distribution's SampleN, and its ValueOption is returned as is.
            /// </summary>
            public override FSharpValueOption<ImmutableArray<double>> Invoke(FSharpFunc<Unit, int> nSamples) =>
                Dataset.dist.SampleN(nSamples.Invoke(null));
        }
    }
}
