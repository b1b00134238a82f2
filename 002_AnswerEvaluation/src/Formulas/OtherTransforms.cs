using System.Collections.Generic;
using System.Linq;
using Mathematics.Results;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;

namespace Formulas {
    /// <summary>Formula rewrites other than simplification: expanding brackets and moving numbers to the front.</summary>
    [CompilationMapping(SourceConstructFlags.Module)]
    public static class OtherTransforms {
        /// <summary>Powers of sums up to this exponent are multiplied out; higher ones are left as powers.</summary>
        const int maxExpandedPower = 10;

        /// <summary>
        /// Multiplies out products of sums, whole powers of sums (up to the 10th), negated sums and
        /// sums divided by something, at every depth: (x+1)(x-2) becomes x·x + x·(-2) + 1·x + 1·(-2)
        /// and (a+b)/c becomes a/c + b/c. Nested sums and products are flattened. Nothing is
        /// collected or cancelled; simplification does that.
        /// </summary>
        public static Formula expand(Formula f) {
            switch (f) {
                case Formula.Sum s:
                    return makeSum(s.item.SelectMany(t => summands(expand(t))).ToList());
                case Formula.Product p: {
                    // Each partial product is a list of factors; a sum among the factors splits
                    // every partial product into one per summand.
                    var products = new List<List<Formula>> { new List<Formula>() };
                    foreach (var factor in p.item.Select(expand)) {
                        var terms = summands(factor);
                        var next = new List<List<Formula>>();
                        foreach (var prod in products)
                            foreach (var t in terms) {
                                var extended = new List<Formula>(prod);
                                extended.AddRange(factors(t));
                                next.Add(extended);
                            }
                        products = next;
                    }
                    return makeSum(products.Select(makeProduct).ToList());
                }
                case Formula.UnaryFormula u: {
                    var arg = expand(u.item2);
                    if (u.item1 == Univariate.Neg && arg is Formula.Sum negated)
                        return makeSum(negated.item.Select(t => Formula.NewF1(Univariate.Neg, t)).ToList());
                    return Formula.NewF1(u.item1, arg);
                }
                case Formula.BinaryFormula b: {
                    var x = expand(b.item2);
                    var y = expand(b.item3);
                    if (b.item1 == Bivariate.Divide && x is Formula.Sum numerator)
                        return makeSum(numerator.item.Select(t => Formula.NewF2(Bivariate.Divide, t, y)).ToList());
                    if (b.item1 == Bivariate.Power && x is Formula.Sum) {
                        var n = wholeNumber(y);
                        if (n.IsSome && n.Item >= 2 && n.Item <= maxExpandedPower)
                            return expand(Formula.NewProduct(ListModule.Replicate(n.Item, x)));
                    }
                    return Formula.NewF2(b.item1, x, y);
                }
                default:
                    return f;
            }
        }

        /// <summary>
        /// Puts the numbers of every sum and product before the other terms, keeping the order
        /// within each group, at every depth: x·2·y becomes 2·x·y and x + 3 becomes 3 + x.
        /// </summary>
        public static Formula resultsToBeginning(Formula f) {
            switch (f) {
                case Formula.Sum s:
                    return Formula.NewSum(numbersFirst(s.item));
                case Formula.Product p:
                    return Formula.NewProduct(numbersFirst(p.item));
                case Formula.UnaryFormula u:
                    return Formula.NewF1(u.item1, resultsToBeginning(u.item2));
                case Formula.BinaryFormula b:
                    return Formula.NewF2(b.item1, resultsToBeginning(b.item2), resultsToBeginning(b.item3));
                default:
                    return f;
            }
        }

        static FSharpList<Formula> numbersFirst(FSharpList<Formula> items) {
            var mapped = items.Select(resultsToBeginning).ToList();
            return ListModule.OfSeq(mapped.Where(x => x is Formula.Result).Concat(mapped.Where(x => !(x is Formula.Result))));
        }

        static FSharpValueOption<int> wholeNumber(Formula f) {
            if (f is Formula.Result r && r.item is Result.RationalCase ra && ra.item.D == 1)
                return FSharpValueOption<int>.NewValueSome(ra.item.N);
            return FSharpValueOption<int>.ValueNone;
        }

        static IEnumerable<Formula> summands(Formula f) => f is Formula.Sum s ? s.item : new[] { f };

        static IEnumerable<Formula> factors(Formula f) => f is Formula.Product p ? p.item : new[] { f };

        static Formula makeSum(List<Formula> terms) => terms.Count == 1 ? terms[0] : Formula.NewSum(ListModule.OfSeq(terms));

        static Formula makeProduct(List<Formula> fs) => fs.Count == 1 ? fs[0] : Formula.NewProduct(ListModule.OfSeq(fs));
    }
}
