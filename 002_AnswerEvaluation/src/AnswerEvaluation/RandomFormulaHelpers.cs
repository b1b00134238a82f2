/*
 * Compares, hashes and tests equality for RandomFormula values, and draws random substitutions
 * that must satisfy a condition. Each comparison, hash and equality routine switches on the union
 * tag, casts both operands to the case type, and visits that case's fields in a fixed order. Tags
 * 1 to 9 have explicit branches, and any other tag is handled as FloatFromDistribution. The
 * FSharpFunc subclasses are reusable closures: CoefficientTerm builds one polynomial term from
 * RandomCoefficient, and SampleLimitChecker and FormulaTupleFormatter serve
 * SampleValidSubstitution and DescribeRandomSubstitution. SampleValidSubstitution shares a
 * caller-owned counter with SampleLimitChecker, which throws once too many draws have been made.
 */
using System;
using System.Collections;
using System.Collections.Immutable;
using System.Globalization;
using FSUtils;
using Formulas;
using Formula = Formulas.Formula;
using Mathematics.Results;
using Mathematics.SymbolicAlgebra.Substitution;
using Microsoft.FSharp.Core;
namespace AnswerEvaluation {

    internal static class RandomFormulaHelpers {

        /// <summary>
        /// Structural ordering with F#'s generic comparer; the Unit argument is ignored and null is
        /// passed on.
        /// </summary>
        internal static int CompareRandomFormulas(RandomFormula @this, RandomFormula obj, Unit unitVar) {
            return CompareRandomFormulasWith(LanguagePrimitives.GenericComparer, @this, obj, null);
        }

        /// <summary>
        /// Orders two values as Float cases, using the generic comparer only for NaN bounds and for
        /// the decimal-place field.
        /// </summary>
        internal static int CompareFloatFormulas(RandomFormula @this, RandomFormula obj, Unit unitVar) {
            return CompareFloatFormulasWith(LanguagePrimitives.GenericComparer, @this, obj, null);
        }

        /// <summary>
        /// Orders two Polynomial cases by degrees and coefficients only; the variable is compared
        /// in CompareRandomFormulasWith, not here.
        /// </summary>
        internal static int ComparePolynomials(RandomFormula.Polynomial thisCast, RandomFormula.Polynomial objCast, Unit unitVar) {
            return ComparePolynomialsWith(thisCast, objCast, null);
        }

        internal static int CompareRandomFormulasWith(IComparer comp, RandomFormula @this, RandomFormula objTemp, Unit unitVar) {
            switch (@this.Tag) {
                case 1: return CompareFloatFormulasWith(comp, @this, objTemp, null);
                case 2: {
                    var a = (RandomFormula.IntFromDistribution) @this;
                    var b = (RandomFormula.IntFromDistribution) objTemp;
                    return a.item.CompareTo(b.item, comp);
                }
                case 3: {
                    var a = (RandomFormula.Int) @this;
                    var b = (RandomFormula.Int) objTemp;
                    var c = a._minimum.CompareTo(b._minimum);
                    return c != 0 ? c : a._maximum.CompareTo(b._maximum);
                }
                case 4: {
                    var a = (RandomFormula.NonZeroInt) @this;
                    var b = (RandomFormula.NonZeroInt) objTemp;
                    var c = a._minimum.CompareTo(b._minimum);
                    return c != 0 ? c : a._maximum.CompareTo(b._maximum);
                }
                case 5: {
                    var a = (RandomFormula.ComplexIntCoefficients) @this;
                    var b = (RandomFormula.ComplexIntCoefficients) objTemp;
                    var c = a._minComponent.CompareTo(b._minComponent);
                    return c != 0 ? c : a._maxComponent.CompareTo(b._maxComponent);
                }
                case 6: {
                    var a = (RandomFormula.ComplexIntCoefficientsNonZero) @this;
                    var b = (RandomFormula.ComplexIntCoefficientsNonZero) objTemp;
                    var c = a._minComponent.CompareTo(b._minComponent);
                    return c != 0 ? c : a._maxComponent.CompareTo(b._maxComponent);
                }
                case 7: {
                    var a = (RandomFormula.IntPrime) @this;
                    var b = (RandomFormula.IntPrime) objTemp;
                    return a._maxInd.CompareTo(b._maxInd);
                }
                case 8: {
                    var a = (RandomFormula.FromList) @this;
                    var b = (RandomFormula.FromList) objTemp;
                    return a.item.CompareTo(b.item, comp);
                }
                case 9: {
                    var a = (RandomFormula.Polynomial) @this;
                    var b = (RandomFormula.Polynomial) objTemp;
                    // The variable is widened to int and compared first, so two polynomials in
                    // different variables are ordered by variable before any degree or coefficient
                    // is looked at.
                    var c = ((int) a._variable).CompareTo(b._variable);
                    return c != 0 ? c : ComparePolynomialsWith(a, b, null);
                }
                // Any tag not listed above falls here and is treated as FloatFromDistribution.
                default: {
                    var a = (RandomFormula.FloatFromDistribution) @this;
                    var b = (RandomFormula.FloatFromDistribution) objTemp;
                    return a.item.CompareTo(b.item, comp);
                }
            }
        }

        /// <summary>
        /// Order is minimum, then maximum, then _dp through the supplied comparer.
        /// </summary>
        internal static int CompareFloatFormulasWith(IComparer comp, RandomFormula @this, RandomFormula objTemp, Unit unitVar) {
            var a = (RandomFormula.Float) @this;
            var b = (RandomFormula.Float) objTemp;
            var c = CompareDoubles(comp, a._minimum, b._minimum);
            if (c != 0) {
                return c;
            }

            c = CompareDoubles(comp, a._maximum, b._maximum);
            if (c != 0) {
                return c;
            }

            return LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic(comp, a._dp, b._dp);
        }

        /// <summary>
        /// Lexicographic order over minDegree, maxDegree, minCoeff and maxCoeff. For example,
        /// degrees 1..3 sort before 2..2 because 1 &lt; 2, whatever the coefficients are.
        /// </summary>
        internal static int ComparePolynomialsWith(RandomFormula.Polynomial thisCastu, RandomFormula.Polynomial thatCastu, Unit unitVar) {
            var c = thisCastu._minDegree.CompareTo(thatCastu._minDegree);
            if (c != 0) {
                return c;
            }

            c = thisCastu._maxDegree.CompareTo(thatCastu._maxDegree);
            if (c != 0) {
                return c;
            }

            c = thisCastu._minCoeff.CompareTo(thatCastu._minCoeff);
            if (c != 0) {
                return c;
            }

            return thisCastu._maxCoeff.CompareTo(thatCastu._maxCoeff);
        }

        /// <summary>
        /// Ordinary values are settled by the three comparison operators. Only when neither &lt;,
        /// &gt; nor == holds, which means at least one value is NaN, is the generic comparer asked
        /// to decide.
        /// </summary>
        private static int CompareDoubles(IComparer comp, double x, double y) {
            if (x < y) {
                return -1;
            }
            if (x > y) {
                return 1;
            }
            if (x == y) {
                return 0;
            }
            return LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic(comp, x, y);
        }

        /// <summary>
        /// Folds one value into a running hash by shifting h both ways, adding the value and adding
        /// a fixed constant; the int arithmetic may wrap.
        /// </summary>
        private static int Mix(int h, int value) {
            return -1640531527 + (value + ((h << 6) + (h >> 2)));
        }

        /// <summary>
        /// Each case seeds the hash with its own tag number and mixes its fields in the reverse of
        /// the order used for comparison. Float seeds with 1 and the default case with 0. Values
        /// that are equal under AreRandomFormulasEqualWith mix the same fields, so they hash the
        /// same.
        /// </summary>
        internal static int GetRandomFormulaHashCode(IEqualityComparer comp, RandomFormula @this, Unit unitVar) {
            switch (@this.Tag) {
                case 1: {
                    var f = (RandomFormula.Float) @this;
                    var h = 1;
                    h = Mix(h, LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, f._dp));
                    h = Mix(h, LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, f._maximum));
                    h = Mix(h, LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, f._minimum));
                    return h;
                }
                case 2: return Mix(2, ((RandomFormula.IntFromDistribution) @this).item.GetHashCode(comp));
                case 3: {
                    var i = (RandomFormula.Int) @this;
                    return Mix(Mix(3, i._maximum), i._minimum);
                }
                case 4: {
                    var i = (RandomFormula.NonZeroInt) @this;
                    return Mix(Mix(4, i._maximum), i._minimum);
                }
                case 5: {
                    var i = (RandomFormula.ComplexIntCoefficients) @this;
                    return Mix(Mix(5, i._maxComponent), i._minComponent);
                }
                case 6: {
                    var i = (RandomFormula.ComplexIntCoefficientsNonZero) @this;
                    return Mix(Mix(6, i._maxComponent), i._minComponent);
                }
                case 7: return Mix(7, ((RandomFormula.IntPrime) @this)._maxInd);
                case 8: return Mix(8, ((RandomFormula.FromList) @this).item.GetHashCode(comp));
                case 9: {
                    var p = (RandomFormula.Polynomial) @this;
                    var h = Mix(9, p._maxCoeff);
                    h = Mix(h, p._minCoeff);
                    h = Mix(h, p._maxDegree);
                    h = Mix(h, p._minDegree);
                    var variable = p._variable;
                    // The variable is mixed in as (v << 16) | v; for v = 1 that gives 65537.
                    return Mix(h, (variable << 16) | variable);
                }
                default: return Mix(0, ((RandomFormula.FloatFromDistribution) @this).item.GetHashCode(comp));
            }
        }

        /// <summary>
        /// Equality through a custom comparer, matching the tags the same way as the comparison.
        /// Float bounds use plain ==, so a NaN bound never equals itself here, while
        /// AreRandomFormulasEqual treats two NaN values as equal.
        /// </summary>
        internal static bool AreRandomFormulasEqualWith(RandomFormula @this, RandomFormula that, IEqualityComparer comp, Unit unitVar) {
            switch (@this.Tag) {
                case 1: {
                    var a = (RandomFormula.Float) @this;
                    var b = (RandomFormula.Float) that;
                    return a._minimum == b._minimum
                           && a._maximum == b._maximum
                           && LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, a._dp, b._dp);
                }
                case 2: {
                    var a = (RandomFormula.IntFromDistribution) @this;
                    var b = (RandomFormula.IntFromDistribution) that;
                    return a.item.Equals(b.item, comp);
                }
                case 3: {
                    var a = (RandomFormula.Int) @this;
                    var b = (RandomFormula.Int) that;
                    return a._minimum == b._minimum && a._maximum == b._maximum;
                }
                case 4: {
                    var a = (RandomFormula.NonZeroInt) @this;
                    var b = (RandomFormula.NonZeroInt) that;
                    return a._minimum == b._minimum && a._maximum == b._maximum;
                }
                case 5: {
                    var a = (RandomFormula.ComplexIntCoefficients) @this;
                    var b = (RandomFormula.ComplexIntCoefficients) that;
                    return a._minComponent == b._minComponent && a._maxComponent == b._maxComponent;
                }
                case 6: {
                    var a = (RandomFormula.ComplexIntCoefficientsNonZero) @this;
                    var b = (RandomFormula.ComplexIntCoefficientsNonZero) that;
                    return a._minComponent == b._minComponent && a._maxComponent == b._maxComponent;
                }
                case 7: return ((RandomFormula.IntPrime) @this)._maxInd == ((RandomFormula.IntPrime) that)._maxInd;
                case 8: {
                    var a = (RandomFormula.FromList) @this;
                    var b = (RandomFormula.FromList) that;
                    return a.item.Equals(b.item, comp);
                }
                case 9: return PolynomialsEqual((RandomFormula.Polynomial) @this, (RandomFormula.Polynomial) that);
                default: {
                    var a = (RandomFormula.FloatFromDistribution) @this;
                    var b = (RandomFormula.FloatFromDistribution) that;
                    return a.item.Equals(b.item, comp);
                }
            }
        }

        /// <summary>
        /// Field-by-field equality, including the variable, on all five Polynomial fields.
        /// </summary>
        private static bool PolynomialsEqual(RandomFormula.Polynomial a, RandomFormula.Polynomial b) {
            return a._variable == b._variable
                   && a._minDegree == b._minDegree
                   && a._maxDegree == b._maxDegree
                   && a._minCoeff == b._minCoeff
                   && a._maxCoeff == b._maxCoeff;
        }

        /// <summary>
        /// Like ==, except that two NaN values count as equal.
        /// </summary>
        private static bool DoublesEqual(double x, double y) {
            return x == y || (double.IsNaN(x) && double.IsNaN(y));
        }

        /// <summary>
        /// Draws an integer in the inclusive range [minCoeff, maxCoeff], because Random.Next's
        /// upper bound is exclusive. A zero is drawn again only when i equals degree, so the
        /// leading coefficient is never zero. For example, with range -2..2 and degree 3, a zero is
        /// accepted at i = 1 but redrawn at i = 3.
        /// </summary>
        internal static int RandomCoefficient(int minCoeff, int maxCoeff, int degree, int i) {
            while (true) {
                var coefficient = Misc.random.Next(minCoeff, maxCoeff + 1);
                if (coefficient != 0 || i != degree) {
                    return coefficient;
                }
            }
        }

        /// <summary>
        /// Default structural equality. The only difference from AreRandomFormulasEqualWith is the
        /// NaN handling on Float bounds through DoublesEqual, and that the inner items use their
        /// own Equals.
        /// </summary>
        internal static bool AreRandomFormulasEqual(RandomFormula @this, RandomFormula obj, Unit unitVar) {
            switch (@this.Tag) {
                case 1: {
                    var a = (RandomFormula.Float) @this;
                    var b = (RandomFormula.Float) obj;
                    return DoublesEqual(a._minimum, b._minimum)
                           && DoublesEqual(a._maximum, b._maximum)
                           && LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(a._dp, b._dp);
                }
                case 2: {
                    var a = (RandomFormula.IntFromDistribution) @this;
                    var b = (RandomFormula.IntFromDistribution) obj;
                    return a.item.Equals(b.item);
                }
                case 3: {
                    var a = (RandomFormula.Int) @this;
                    var b = (RandomFormula.Int) obj;
                    return a._minimum == b._minimum && a._maximum == b._maximum;
                }
                case 4: {
                    var a = (RandomFormula.NonZeroInt) @this;
                    var b = (RandomFormula.NonZeroInt) obj;
                    return a._minimum == b._minimum && a._maximum == b._maximum;
                }
                case 5: {
                    var a = (RandomFormula.ComplexIntCoefficients) @this;
                    var b = (RandomFormula.ComplexIntCoefficients) obj;
                    return a._minComponent == b._minComponent && a._maxComponent == b._maxComponent;
                }
                case 6: {
                    var a = (RandomFormula.ComplexIntCoefficientsNonZero) @this;
                    var b = (RandomFormula.ComplexIntCoefficientsNonZero) obj;
                    return a._minComponent == b._minComponent && a._maxComponent == b._maxComponent;
                }
                case 7: return ((RandomFormula.IntPrime) @this)._maxInd == ((RandomFormula.IntPrime) obj)._maxInd;
                case 8: {
                    var a = (RandomFormula.FromList) @this;
                    var b = (RandomFormula.FromList) obj;
                    return LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(a.item, b.item);
                }
                case 9: return PolynomialsEqual((RandomFormula.Polynomial) @this, (RandomFormula.Polynomial) obj);
                default: {
                    var a = (RandomFormula.FloatFromDistribution) @this;
                    var b = (RandomFormula.FloatFromDistribution) obj;
                    return a.item.Equals(b.item);
                }
            }
        }

        /// <summary>
        /// Counts the call, draws one unconditional sample and then checks the draw limit. The
        /// condition is evaluated with the sample substituted in, and the sample is returned only
        /// if it holds. nsamples is owned by the caller and accumulates across calls; it is never
        /// reset here.
        /// </summary>
        internal static FSharpValueOption<Substitutions> SampleValidSubstitution(RandomSubstitution rs, int rqlCodeForDebug,
                   FSharpRef<int> nsamples, Unit unitVar0) {

            // The counter goes up before the limit is checked. Starting from 0, the 10001st call
            // still draws a sample and then throws.
            nsamples.contents += 1;
            var result = rs.SampleUnconditional();
            // After 10000 draws with none meeting the condition, the list is taken to have no valid sample.
            OptionModule.Iterate(new SampleLimitChecker(rs, rqlCodeForDebug, nsamples), FSharpOption<int>.Some(10000));
            // The condition has its variables replaced by the sampled values and is then evaluated
            // without further substitutions.
            FSharpValueOption<bool> satisfiesCondition = Mathematics.SymbolicAlgebra.Evaluation.Statement.evaluateWithoutSubs(
                Mathematics.SymbolicAlgebra.Substitution.Statement.replace(result, rs.condition)
                );

            // A condition that cannot be evaluated (ValueNone) is treated as false, so that sample
            // is rejected.
            var codemonkey = satisfiesCondition.IsNone ? false : satisfiesCondition.Value;

            return codemonkey ? FSharpValueOption<Substitutions>.NewValueSome(result) : FSharpValueOption<Substitutions>.ValueNone;

        }

        /// <summary>
        /// Produces a debug string of the form "rqlCode: 7 m.Formulas: a: ..., b: ...", one "name:
        /// formula" entry per pair in rs.formulas.
        /// </summary>
        internal static string DescribeRandomSubstitution(RandomSubstitution rs, int rqlCodeForDebug, Unit unitVar0) {

            // Each (char, RandomFormula) pair becomes "c: formula", with ToString used for the
            // formula.
            ImmutableArray<string> formulas = ImmArray.map(FormulaTupleFormatter.Instance, rs.formulas);
            var formulas2 = String.Join(", ", formulas);

            // The code is formatted with the invariant culture so the message does not change with
            // the current locale.
            return "rqlCode: " + rqlCodeForDebug.ToString(CultureInfo.InvariantCulture) + " m.Formulas: " + formulas2;

        }

        /// <summary>
        /// Adapts a double thunk into a floating-point Result formula; the thunk is called once for
        /// each Invoke.
        /// </summary>
        [Serializable]
        internal sealed class FloatResultConverter : FSharpFunc<FSharpFunc<Unit, double>, Formula> {
            internal FloatResultConverter() {
            }

            public override Formula Invoke(FSharpFunc<Unit, double> s) {
                return Formula.NewResult(Result.NewFL(s.Invoke(null)));
            }

            internal static readonly FloatResultConverter Instance = new FloatResultConverter();
        }

        /// <summary>
        /// Adapts an int thunk into a rational Result formula equal to value/1.
        /// </summary>
        [Serializable]
        internal sealed class RationalResultConverter : FSharpFunc<FSharpFunc<Unit, int>, Formula> {
            internal RationalResultConverter() {
            }

            public override Formula Invoke(FSharpFunc<Unit, int> s) {
                var value = s.Invoke(null);
                return Formula.NewResult(Result.NewRA(new Rational(value, 1)));
            }

            internal static readonly RationalResultConverter Instance = new RationalResultConverter();
        }

        /// <summary>
        /// Closure that makes the i-th term of a random polynomial, keeping the coefficient range,
        /// the degree and the variable formula.
        /// </summary>
        [Serializable]
        internal sealed class CoefficientTerm : FSharpFunc<int, Formula> {
            public int minCoeff;
            public int maxCoeff;
            public int degree;
            public Formula @var;

            internal CoefficientTerm(int minCoeff, int maxCoeff, int degree, Formula @var) {
                this.minCoeff = minCoeff;
                this.maxCoeff = maxCoeff;
                this.degree = degree;
                this.@var = @var;
            }

            /// <summary>
            /// Returns coefficient * var^i. Passing degree lets RandomCoefficient refuse a zero
            /// only for the highest power.
            /// </summary>
            public override Formula Invoke(int i) {
                var coefficient = RandomCoefficient(minCoeff, maxCoeff, degree, i);
                var power = Formula.Pow(@var, i);
                return coefficient * power;
            }
        }

        /// <summary>
        /// Closure given to OptionModule.Iterate; it runs only when the option holds a limit, and
        /// it compares the shared counter with that limit.
        /// </summary>
        [Serializable]
        internal sealed class SampleLimitChecker : FSharpFunc<int, Unit> {
            public RandomSubstitution rs;
            public int rqlCodeForDebug;
            public FSharpRef<int> nsamples;

            internal SampleLimitChecker(RandomSubstitution rs, int rqlCodeForDebug, FSharpRef<int> nsamples) {
                this.rs = rs;
                this.rqlCodeForDebug = rqlCodeForDebug;
                this.nsamples = nsamples;
            }

            /// <summary>
            /// Throws only when the counter is strictly above ms. With ms = 10000, draws 1 to 10000
            /// pass and the 10001st throws. The message includes the rql code and the formula list.
            /// </summary>
            public override Unit Invoke(int ms) {
                if (nsamples.contents > ms) {

                    string error = "Sampled " + ms +
                        " without finding valid Question." + DescribeRandomSubstitution(rs, rqlCodeForDebug, null);

                    throw new Exception(error);

                }
                // Unit is represented by null, so null serves as the normal return value.
                return null;
            }
        }

        /// <summary>
        /// Singleton formatter used by DescribeRandomSubstitution to render each (name, formula)
        /// pair.
        /// </summary>
        [Serializable]
        internal sealed class FormulaTupleFormatter : FSharpFunc<Tuple<char, RandomFormula>, string> {
            internal FormulaTupleFormatter() {
            }

            public override string Invoke(Tuple<char, RandomFormula> tupledArg) {
                return tupledArg.Item1.ToString() + ": " + tupledArg.Item2.ToString();
            }

            internal static readonly FormulaTupleFormatter Instance = new FormulaTupleFormatter();
        }

    }

}
