/*
 * Builds rational functions from a numerator and a denominator polynomial. The one-polynomial form
 * passes 1 to the whole-number form, which wraps d as the rational d/1 in a constant polynomial in
 * the numerator's letter, so p alone becomes p over the constant 1.
 */
using System.Collections.Immutable;
using Mathematics.Results;

namespace Formulas
{
    public partial class RationalFunction
    {
        public RationalFunction(Polynomial numerator, Polynomial denominator)
        {
            this.numerator = numerator;
            this.denominator = denominator;
        }

        /// <summary>
        /// The polynomial over the whole number d, a constant polynomial in the same letter.
        /// </summary>
        public RationalFunction(Polynomial numerator, int d)
            : this(numerator, new Polynomial(numerator.Variable, ImmutableArray.Create(Formula.NewResult(Result.NewRA(new Rational(d, 1))))))
        {
        }

        public RationalFunction(Polynomial polynomial) : this(polynomial, 1)
        {
        }

        public Polynomial Numerator => numerator;
        public Polynomial Denominator => denominator;
    }
}
