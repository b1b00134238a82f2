/*
 * Models a probability distribution as either a continuous or a discrete case wrapping an
 * underlying distribution object. Equality, hashing and ordering first compare which case a value
 * is, then defer to the wrapped item. Sampling maps the item's optional RandomSampler into a
 * function returning a Result, using a rational factory for discrete and a float factory for
 * continuous. RandomDataset samples by binding its index distribution's sampler through a helper
 * given the whole dataset.
 */
using System;
using System.Collections;
using System.Collections.Immutable;
using Microsoft.FSharp.Core;
using AnswerEvaluation;

using Mathematics.Results;


namespace StatisticalTypes
{
    [Serializable()]
    public abstract class Distribution : IEquatable<Distribution>, IStructuralEquatable, IComparable<Distribution>, IComparable, IStructuralComparable
    {
        /// <summary>
        /// Internal so that Continuous and Discrete stay the only cases built through NewContinuous
        /// and NewDiscrete.
        /// </summary>
        internal Distribution()
        {
        }

        public static Distribution NewContinuous(ContinuousDistribution item) => new Continuous(item);

        public static Distribution NewDiscrete(DiscreteDistribution item) => new Discrete(item);

        /// <summary>
        /// Continuous is 0 and Discrete is 1, so mixed comparisons put every Continuous before
        /// every Discrete.
        /// </summary>
        private int Tag => this is Discrete ? 1 : 0;

        public override string ToString() =>
            FSUtils.ToStr.anyToString(this);

        public int CompareTo(Distribution obj) => CompareWith(obj, LanguagePrimitives.GenericComparer);

        public int CompareTo(object obj) => CompareTo((Distribution)obj);

        public int CompareTo(object obj, IComparer comp) => CompareWith((Distribution)obj, comp);

        private int CompareWith(Distribution other, IComparer comp)
        {
            // A null argument orders this value after it.
            if (other == null)
                return 1;

            int tag = Tag;
            int otherTag = other.Tag;
            if (tag != otherTag)
                return tag - otherTag;

            if (this is Continuous continuous)
                return continuous.item.CompareTo(((Continuous)other).item, comp);

            return ((Discrete)this).item.CompareTo(((Discrete)other).item, comp);
        }

        public int GetHashCode(IEqualityComparer comp)
        {
            int tag = Tag;
            int itemHash = this is Continuous continuous
                ? continuous.item.GetHashCode(comp)
                : ((Discrete)this).item.GetHashCode(comp);
            // Mixes the case tag into the item hash so that equal item hashes in different cases
            // usually differ.
            return -1640531527 + (itemHash + ((tag << 6) + (tag >> 2)));
        }

        public sealed override int GetHashCode() => GetHashCode(LanguagePrimitives.GenericEqualityComparer);

        public bool Equals(object obj, IEqualityComparer comp)
        {
            Distribution other = obj as Distribution;
            // Values of different cases are never equal, even if their items would compare equal.
            if (other == null || Tag != other.Tag)
                return false;

            if (this is Continuous continuous)
                return continuous.item.Equals(((Continuous)other).item, comp);

            return ((Discrete)this).item.Equals(((Discrete)other).item, comp);
        }

        /// <summary>
        /// Either branch gives no sampler when the wrapped item's RandomSampler gives none.
        /// </summary>
        public FSharpValueOption<FSharpFunc<Unit, Result>> Sampler()
        {
            if (this is Discrete discrete)
                return ValueOption.Map(SamplingHelpers.RationalResultFactory.Instance, discrete.item.RandomSampler());

            return ValueOption.Map(SamplingHelpers.FloatResultFactory.Instance, ((Continuous)this).item.RandomSampler());
        }

        /// <summary>
        /// n is only handed to SampleArrayBuilder, which turns the sampler into the returned array.
        /// </summary>
        public FSharpValueOption<ImmutableArray<double>> SampleN(int n) =>
            ValueOption.Map(new SamplingHelpers.SampleArrayBuilder(n), Sampler());

        /// <summary>
        /// Unlike the comparer overload, this uses the items' own Equals.
        /// </summary>
        public bool Equals(Distribution obj)
        {
            if (obj == null || Tag != obj.Tag)
                return false;

            if (this is Continuous continuous)
                return continuous.item.Equals(((Continuous)obj).item);

            return ((Discrete)this).item.Equals(((Discrete)obj).item);
        }

        public sealed override bool Equals(object obj)
        {
            Distribution other = obj as Distribution;
            if (other != null)
                return Equals(other);
            return false;
        }

        [Serializable()]
        public class Continuous : Distribution
        {
            internal readonly ContinuousDistribution item;

            internal Continuous(ContinuousDistribution item)
            {
                this.item = item;
            }

            public ContinuousDistribution Item => item;
        }

        [Serializable()]
        public class Discrete : Distribution
        {
            internal readonly DiscreteDistribution item;

            internal Discrete(DiscreteDistribution item)
            {
                this.item = item;
            }

            public DiscreteDistribution Item => item;
        }
    }

    [Serializable()]
    public class RandomDataset
    {
        internal DiscreteDistribution IndexDistribution;
        internal Distribution dist;


        /// <summary>
        /// The helper receives this dataset itself, so it can read dist along with each index drawn
        /// from IndexDistribution.
        /// </summary>
        public FSharpValueOption<ImmutableArray<double>> Sample() =>
            ValueOption.Bind(new SamplingHelpers.DatasetSampler(this), IndexDistribution.RandomSampler());


    }
}
