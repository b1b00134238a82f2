/*
 * Builds random Formula values for answer evaluation from a closed set of ten generator cases,
 * each a nested subclass that stores its bounds or its source and fixes its case number through
 * the base constructor. Sample switches on the concrete case and draws from the static random
 * generator, from a distribution's sampler, from a list or from the prime table, then wraps the
 * value as a Formula result. Comparison, equality and hashing first separate the cases by tag and
 * hand same-tag pairs to RandomFormulaHelpers. Instances have no mutable state, so the same
 * generator can be sampled any number of times.
 */
using System;
using FSUtils;
using System.Collections;
using static FSUtils.Misc;
using System.Numerics;
using System.Collections.Immutable;
using Microsoft.FSharp.Collections;
using static Microsoft.FSharp.Core.ExtraTopLevelOperators;
using Microsoft.FSharp.Core;
using StatisticalTypes;
using static Mathematics.Numeric;
using static System.Math;
using Mathematics.Results;
using Mathematics.SymbolicAlgebra.Simplification;
using AnswerEvaluation;

namespace Formulas {
    /// <summary> Union of available random formula generators, with simplification control. </summary>
    [Serializable()]
    public abstract class RandomFormula : IEquatable<RandomFormula>, IStructuralEquatable, IComparable<RandomFormula>, IComparable, IStructuralComparable {
        /// <summary>
        /// Case number, 0 to 9, fixed by the nested subclass constructor. Cases with different tags
        /// are never equal and sort in tag order.
        /// </summary>
        internal readonly int _tag;
        /// <summary>
        /// Only code in this assembly can derive from the union, which keeps the set of cases
        /// closed to the ten nested classes below.
        /// </summary>
        internal RandomFormula(int _tag) {
            this._tag = _tag;
        }
        /// <summary> Constructor for FloatFromDistribution object</summary>
        public static RandomFormula NewFloatFromDistribution(ContinuousDistribution item) => new RandomFormula.FloatFromDistribution(item);
        /// <summary> Constructor for Float object</summary>
        public static RandomFormula NewFloat(double _minimum, double _maximum, FSharpOption<int> _dp) => new RandomFormula.Float(_minimum, _maximum, _dp);
        /// <summary> Constructor for IntFromDistribution object</summary>
        public static RandomFormula NewIntFromDistribution(DiscreteDistribution item) => new RandomFormula.IntFromDistribution(item);
        /// <summary> Constructor for Int object</summary>
        public static RandomFormula NewInt(int _minimum, int _maximum) => new RandomFormula.Int(_minimum, _maximum);
        /// <summary> Constructor for NonZeroInt object</summary>
        public static RandomFormula NewNonZeroInt(int _minimum, int _maximum) => new RandomFormula.NonZeroInt(_minimum, _maximum);
        /// <summary> Constructor for ComplexIntCoefficients object</summary>
        public static RandomFormula NewComplexIntCoefficients(int _minComponent, int _maxComponent) => new RandomFormula.ComplexIntCoefficients(_minComponent, _maxComponent);
        /// <summary> Constructor for ComplexIntCoefficientsNonZero object</summary>
        public static RandomFormula NewComplexIntCoefficientsNonZero(int _minComponent, int _maxComponent) => new RandomFormula.ComplexIntCoefficientsNonZero(_minComponent, _maxComponent);
        /// <summary> Constructor for IntPrime object</summary>
        public static RandomFormula NewIntPrime(int _maxInd) => new RandomFormula.IntPrime(_maxInd);
        /// <summary> Constructor for FromList object</summary>
        public static RandomFormula NewFromList(FSharpList<Formula> item) => new RandomFormula.FromList(item);
        /// <summary> Constructor for Polynomial object</summary>
        public static RandomFormula NewPolynomial(char _variable, int _minDegree, int _maxDegree, int _minCoeff, int _maxCoeff) => new RandomFormula.Polynomial(_variable, _minDegree, _maxDegree, _minCoeff, _maxCoeff);
        
        /// <summary> The integer tag associated with each union case</summary>
        public int Tag => this._tag;
        /// <summary> The pretty-print sring for this instance</summary>
        public override string ToString() => FSUtils.ToStr.anyToString(this);
        /// <summary> Comparison for use in F# collections</summary>
        public int CompareTo(RandomFormula obj) => this == null ?
            (obj == null ? 0 : -1) :
            obj == null ? 1 :
            this._tag == obj._tag ?
                RandomFormulaHelpers.CompareRandomFormulas(this, obj, null) :
                this._tag - obj._tag;
        /// <summary> Boxed comparison for use in F# collections</summary>
        public int CompareTo(object obj) => CompareTo((RandomFormula)obj);
        /// <summary> Custom comparison for use in F# collections</summary>
        public int CompareTo(object obj, IComparer comp) {
            // The cast throws InvalidCastException when obj is some other type. A null obj becomes
            // a null other and sorts before this instance.
            var other = (RandomFormula)obj;
            // With different tags the result is the tag difference: comparing Int (tag 3) with
            // FromList (tag 8) gives -5, so Int sorts first; comp is used only for same-tag pairs.
            return this == null ?
                (other == null ? 0 : -1) :
                other == null ? 1 :
                this._tag == other._tag ?
                    RandomFormulaHelpers.CompareRandomFormulasWith(comp, this, other, null) :
                    this._tag - other._tag;
        }
        /// <summary> Custom hash function for use in F# collections</summary>
        public int GetHashCode(IEqualityComparer comp) => this == null ? 0 : RandomFormulaHelpers.GetRandomFormulaHashCode(comp, this, null);
        /// <summary> Standardized hash function for use in F# collections</summary>
        public sealed override int GetHashCode() => this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);
        /// <summary> Custom equality comparison</summary>
        public bool Equals(object obj, IEqualityComparer comp) => this == null ? obj == null : !(obj is RandomFormula rf) ? false : this._tag == rf._tag ?
            RandomFormulaHelpers.AreRandomFormulasEqualWith(this, rf, comp, null) :
            false;
        /// <summary> Sample from the underlying Union type. </summary>
        public FSharpValueOption<Formula> Sample() {
            // Every case returns ValueSome except the two distribution cases, whose result depends
            // on whether the distribution yields a sampler.
            switch (this) {
                // RandomSampler gives a value option of a thunk. Map applies the converter only
                // when a sampler exists, so ValueNone passes through unchanged.
                case FloatFromDistribution x: return ValueOption.Map<FSharpFunc<Unit, double>, Formula>(RandomFormulaHelpers.FloatResultConverter.Instance, x.item.RandomSampler()); // pull sample from distribution
                case Float x:
                    var lower = x._minimum;
                    var upper = x._maximum;
                    var dp = x._dp;
                    // NextDouble lies in [0, 1), so num lies in [lower, upper). With lower 2,
                    // upper 5 and a draw of 0.4, num is 2 + 0.4 * 3 = 3.2.
                    var num = lower + (random.NextDouble() * (upper - lower)); //get the random between a and b
                    // A null dp is the F# None case and leaves num unrounded. Otherwise Math.Round
                    // uses round-half-to-even, so 3.14159 with dp 2 gives 3.14, and a dp outside 0
                    // to 15 throws ArgumentOutOfRangeException.
                    var val = dp == null ? num : Round((double)num, dp.Value);
                    return FSharpValueOption<Formula>.NewValueSome(Formula.NewResult(Mathematics.Results.Result.NewFL(val)));
                // Same pattern as the continuous case, but the drawn integer goes through the
                // rational converter.
                case IntFromDistribution x: return ValueOption.Map<FSharpFunc<Unit, int>, Formula>(RandomFormulaHelpers.RationalResultConverter.Instance, x.item.RandomSampler());
                case Int x:
                    var a = x._minimum; var b = x._maximum;
                    // Random.Next excludes its upper bound, so b+1 makes the maximum inclusive:
                    // Int(1, 6) yields 1 to 6. When a exceeds b+1 Next throws, and b =
                    // int.MaxValue wraps b+1 to int.MinValue, which also throws.
                    int inte = random.Next(a,b+1); 
                    // The integer is stored as a Rational with denominator 1, so later arithmetic
                    // on it stays exact rather than floating point.
                    return FSharpValueOption<Formula>.NewValueSome(Formula.NewResult(Mathematics.Results.Result.NewRA(new Rational(inte, 1))));
                case NonZeroInt x:
                    a = x._minimum; b = x._maximum;
                    // Both bounds go to Helpers.nonZeroInt unchanged; unlike the Int case, no +1
                    // is applied here.
                    inte = Helpers.nonZeroInt(a, b); 
                    return FSharpValueOption<Formula>.NewValueSome(Formula.NewResult(Mathematics.Results.Result.NewRA(new Rational(inte, 1))));
                case ComplexIntCoefficients x:
                    a = x._minComponent; b = x._maxComponent;
                    // Real and imaginary parts are drawn separately from the same inclusive range.
                    // With bounds -2 to 2 each part has 5 values, giving 25 possible complex
                    // numbers.
                    var real = random.Next(a,b+1); var im = random.Next(a,b+1);
                    return FSharpValueOption<Formula>.NewValueSome(Formula.NewResult(Mathematics.Results.Result.NewCX(new Complex(real, im))));
                case ComplexIntCoefficientsNonZero x:
                    a = x._minComponent; b = x._maxComponent;
                    // Each component comes from its own call to Helpers.nonZeroInt with the shared
                    // bounds.
                    real = Helpers.nonZeroInt(a, b); im = Helpers.nonZeroInt(a, b);
                    return FSharpValueOption<Formula>.NewValueSome(Formula.NewResult(Mathematics.Results.Result.NewCX(new Complex(real, im))));
                case IntPrime x:
                    b = x._maxInd; 
                    // ind lies in [0, maxInd), so only the first maxInd entries of smallPrimes can
                    // be chosen. A maxInd of 0 makes Next return 0 and picks the first prime, and
                    // a negative maxInd throws.
                    var ind = random.Next(0, b);
                    var primes = smallPrimes;
                    var prime = primes[ind];
                    return FSharpValueOption<Formula>.NewValueSome(Formula.NewResult(Mathematics.Results.Result.NewRA(new Rational(prime, 1))));
                case FromList x:
                    var items = x.item;
                    var max = items.Length;
                    // Each element is equally likely. For an empty list Next(0, 0) returns 0, and
                    // indexing the empty list then throws. Length and the indexer both walk the F#
                    // list.
                    ind = random.Next(0,max);
                    return FSharpValueOption<Formula>.NewValueSome(items[ind]);
                case Polynomial x:
                    var rmin = x._minDegree; var cmin = x._minCoeff; var rmax = x._maxDegree; var cmax = x._maxCoeff; var var = x._variable;
                    // Degree is drawn inclusively between the two bounds. Initialize then builds
                    // powers + 1 terms, indices 0 to powers, each made by CoefficientTerm from the
                    // coefficient bounds, the degree and the variable formula.
                    var powers = random.Next(rmin,rmax+1);
                    // One variable node is built here and shared by every term, instead of one per
                    // term.
                    var varf = Formula.NewVar(var);
                    
                    // The sum of terms is reduced with light simplification, and that result is
                    // returned directly as the sample. For degree 2 the sum starts with three
                    // terms before simplification.
                    return Simplify.simplify(SimplificationLevel.Light,
                        Formula.NewSum(ListModule.Initialize<Formula>(powers + 1, new RandomFormulaHelpers.CoefficientTerm(cmin, cmax, powers, varf))));
                // Reached only by a subclass other than the ten cases above.
                default: throw new Exception("Unknown RandomFormula sampler");
            }
        }  
        /// <summary> Compiler generated Equals method </summary>
        public bool Equals(RandomFormula obj) => this == null ? obj == null : obj == null ? false : this._tag == obj._tag ? RandomFormulaHelpers.AreRandomFormulasEqual(this, obj, null) : false; 
        /// <summary> Compiler generated Equals method </summary>
        public sealed override bool Equals(object obj) => obj is RandomFormula o ? Equals(o) : false; 

        /// <summary>
        /// Tag 0. Samples a float through the distribution's sampler.
        /// </summary>
        [Serializable()]
        public class FloatFromDistribution : RandomFormula {
            internal readonly ContinuousDistribution item;
            internal FloatFromDistribution(ContinuousDistribution item) : base(0) {
                this.item = item;
            }
            public ContinuousDistribution Item => item;
        }

        /// <summary>
        /// Tag 1. Samples a uniform double between the bounds, optionally rounded to _dp decimal
        /// places.
        /// </summary>
        [Serializable()]
        public class Float : RandomFormula {
            internal readonly double _minimum;
            internal readonly double _maximum;
            /// <summary>
            /// An F# option: null stands for None, meaning no rounding.
            /// </summary>
            internal readonly FSharpOption<int> _dp;
            internal Float(double _minimum, double _maximum, FSharpOption<int> _dp) : base(1) {
                this._minimum = _minimum;
                this._maximum = _maximum;
                this._dp = _dp;
            }
            public double minimum => _minimum;
            public double maximum => _maximum;
            public FSharpOption<int> dp => _dp;
        }

        /// <summary>
        /// Tag 2. Samples an integer from the discrete distribution and returns it as a rational.
        /// </summary>
        [Serializable()]
        public class IntFromDistribution : RandomFormula {
            internal readonly DiscreteDistribution item;
            internal IntFromDistribution(DiscreteDistribution item) : base(2) {
                this.item = item;
            }
            public DiscreteDistribution Item => item;
        }

        /// <summary>
        /// Tag 3. Samples a uniform integer with both bounds inclusive.
        /// </summary>
        [Serializable()]
        public class Int : RandomFormula {
            internal readonly int _minimum;
            internal readonly int _maximum;
            internal Int(int _minimum, int _maximum) : base(3) {
                this._minimum = _minimum;
                this._maximum = _maximum;
            }
            public int minimum => _minimum;
            public int maximum => _maximum;
        }

        /// <summary>
        /// Tag 4. Uses the same bounds as Int, but the value is drawn by Helpers.nonZeroInt.
        /// </summary>
        [Serializable()]
        public class NonZeroInt : RandomFormula {
            internal readonly int _minimum;
            internal readonly int _maximum;
            internal NonZeroInt(int _minimum, int _maximum) : base(4) {
                this._minimum = _minimum;
                this._maximum = _maximum;
            }
            public int minimum => _minimum;
            public int maximum => _maximum;
        }

        /// <summary>
        /// Tag 5. Samples a complex number whose two integer components share one inclusive range.
        /// </summary>
        [Serializable()]
        public class ComplexIntCoefficients : RandomFormula {
            internal readonly int _minComponent;
            internal readonly int _maxComponent;
            internal ComplexIntCoefficients(int _minComponent, int _maxComponent) : base(5) {
                this._minComponent = _minComponent;
                this._maxComponent = _maxComponent;
            }
            public int minComponent => _minComponent;
            public int maxComponent => _maxComponent;
        }

        /// <summary>
        /// Tag 6. Same as ComplexIntCoefficients, but each component is drawn by
        /// Helpers.nonZeroInt.
        /// </summary>
        [Serializable()]
        public class ComplexIntCoefficientsNonZero : RandomFormula {
            internal readonly int _minComponent;
            internal readonly int _maxComponent;
            internal ComplexIntCoefficientsNonZero(int _minComponent, int _maxComponent) : base(6) {
                this._minComponent = _minComponent;
                this._maxComponent = _maxComponent;
            }
            public int minComponent => _minComponent;
            public int maxComponent => _maxComponent;
        }

        /// <summary>
        /// Tag 7. Picks a prime from the first _maxInd entries of smallPrimes.
        /// </summary>
        [Serializable()]
        public class IntPrime : RandomFormula {
            /// <summary>
            /// This is an exclusive count of table entries, not a bound on the prime's value.
            /// </summary>
            internal readonly int _maxInd;
            internal IntPrime(int _maxInd) : base(7) {
                this._maxInd = _maxInd;
            }
            public int maxInd => _maxInd;
        }

        /// <summary>
        /// Tag 8. Returns one of the stored formulas as is, chosen uniformly.
        /// </summary>
        [Serializable()]
        public class FromList : RandomFormula {
            internal readonly FSharpList<Formula> item;
            internal FromList(FSharpList<Formula> item) : base(8) {
                this.item = item;
            }
            public FSharpList<Formula> Item => item;
        }

        /// <summary>
        /// Tag 9. Samples a polynomial in one variable, with degree and coefficients drawn from
        /// their bounds.
        /// </summary>
        [Serializable()]
        public class Polynomial : RandomFormula {
            /// <summary>
            /// The variable name used for every term of the sampled polynomial.
            /// </summary>
            internal readonly char _variable;
            internal readonly int _minDegree;
            internal readonly int _maxDegree;
            internal readonly int _minCoeff;
            internal readonly int _maxCoeff;
            internal Polynomial(char _variable, int _minDegree, int _maxDegree, int _minCoeff, int _maxCoeff) : base(9) {
                this._variable = _variable;
                this._minDegree = _minDegree;
                this._maxDegree = _maxDegree;
                this._minCoeff = _minCoeff;
                this._maxCoeff = _maxCoeff;
            }
            public char variable => _variable;
            public int minDegree => _minDegree;
            public int maxDegree => _maxDegree;
            public int minCoeff => _minCoeff;
            public int maxCoeff => _maxCoeff;
        }
    }
}
