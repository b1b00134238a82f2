using System;
using System.Collections.Generic;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using Mathematics.Results;

namespace Formulas
{
    public static partial class FormulaProperties
    {
        /// <summary>
        /// Checks numerically that f does not depend on vars, as numericallyConstant does.
        /// </summary>
        internal static bool probablyConstant(Formula f, FSharpList<char> vars, int triesSoFar) =>
            numericallyConstant(f, vars, triesSoFar);

        /// <summary>
        /// True when f has the shape of the outer form b: the listed letters of b each stand for one
        /// subformula of f, the same one wherever the letter occurs, and everything else matches
        /// case by case. A letter given with a formula must stand for a subformula equal to it.
        /// </summary>
        internal static bool isOfForm(Formula b, IReadOnlyCollection<Tuple<char, FSharpOption<Formula>>> freeVars, Formula f)
        {
            var given = new Dictionary<char, FSharpOption<Formula>>();
            foreach (var t in freeVars) given[t.Item1] = t.Item2;
            var bound = new Dictionary<char, Formula>();
            return Matches(b, f, given, bound);
        }

        private static bool Matches(Formula b, Formula f, Dictionary<char, FSharpOption<Formula>> given, Dictionary<char, Formula> bound)
        {
            if (b is Formula.Var v && given.TryGetValue(v.item, out var requirement))
            {
                if (bound.TryGetValue(v.item, out var earlier))
                    return earlier.Equals(f) || Microsoft.FSharp.Core.ValueOption.DefaultValue(false, Mathematics.SymbolicAlgebra.Equality.tryHybridEqualityTest(earlier, f));
                if (requirement != null && !Microsoft.FSharp.Core.ValueOption.DefaultValue(false, Mathematics.SymbolicAlgebra.Equality.tryHybridEqualityTest(requirement.Value, f)))
                    return false;
                bound[v.item] = f;
                return true;
            }
            if (b.Tag != f.Tag) return false;
            switch (b)
            {
                case Formula.Result r: return r.item.Equals(((Formula.Result)f).item);
                case Formula.Var v2: return v2.item == ((Formula.Var)f).item;
                case Formula.UnaryFormula u:
                {
                    var g = (Formula.UnaryFormula)f;
                    return u.item1 == g.item1 && Matches(u.item2, g.item2, given, bound);
                }
                case Formula.BinaryFormula bf:
                {
                    var g = (Formula.BinaryFormula)f;
                    return bf.item1 == g.item1 && Matches(bf.item2, g.item2, given, bound) && Matches(bf.item3, g.item3, given, bound);
                }
                case Formula.Sum s: return MatchLists(s.item, ((Formula.Sum)f).item, given, bound);
                case Formula.Product p: return MatchLists(p.item, ((Formula.Product)f).item, given, bound);
                case Formula.NamedFunction n:
                {
                    var g = (Formula.NamedFunction)f;
                    return n._name == g._name && Matches(n._argument, g._argument, given, bound);
                }
                default:
                    return b.Equals(f);
            }
        }

        private static bool MatchLists(FSharpList<Formula> bs, FSharpList<Formula> fs, Dictionary<char, FSharpOption<Formula>> given, Dictionary<char, Formula> bound)
        {
            if (bs.Length != fs.Length) return false;
            var e1 = ((IEnumerable<Formula>)bs).GetEnumerator();
            var e2 = ((IEnumerable<Formula>)fs).GetEnumerator();
            while (e1.MoveNext() && e2.MoveNext())
                if (!Matches(e1.Current, e2.Current, given, bound)) return false;
            return true;
        }

        private static FSharpOption<Polynomial> PolynomialIn(char a, Formula f) => Polynomial.FromFormula(a, f);

        private static int Degree(Polynomial p) => p.Coefficients.Length - 1;

        /// <summary>
        /// The denominator of a term: base and power when the term divides by base^k, k a whole
        /// number of at least 1.
        /// </summary>
        private static bool IsPartialFractionTerm(char a, Formula term)
        {
            if (!term.Variables.Contains(a)) return true;
            if (PolynomialIn(a, term) != null) return true;
            Formula numerator, denominator;
            if (term is Formula.BinaryFormula d && d.item1 == Bivariate.Divide)
            {
                numerator = d.item2;
                denominator = d.item3;
            }
            else
            {
                return false;
            }
            Formula denominatorBase = denominator;
            if (denominator is Formula.BinaryFormula pw && pw.item1 == Bivariate.Power)
            {
                var k = pw.item3 is Formula.Result kr ? ResultAPs.AsMaybeInt(kr.item) : null;
                if (k == null || k.Value < 1) return false;
                denominatorBase = pw.item2;
            }
            var num = PolynomialIn(a, numerator);
            var den = PolynomialIn(a, denominatorBase);
            if (num == null || den == null) return false;
            int dd = Degree(den.Value);
            return (dd == 1 || dd == 2) && (!numerator.Variables.Contains(a) || Degree(num.Value) < dd);
        }

        /// <summary>
        /// True for a sum of terms in a each of which is a polynomial or a numerator of lower degree
        /// over a power of a linear or quadratic factor.
        /// </summary>
        internal static FSharpFunc<Formula, bool> isPartialFractions(char a) =>
            FSharpFunc<Formula, bool>.FromConverter(f =>
            {
                if (f is Formula.Sum s)
                {
                    foreach (var t in s.item)
                        if (!IsPartialFractionTerm(a, t)) return false;
                    return true;
                }
                return IsPartialFractionTerm(a, f);
            });
    }
}
