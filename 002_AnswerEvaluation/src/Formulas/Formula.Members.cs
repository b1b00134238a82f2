/*
 * Adds case tags, tag tests and derived facts about a formula tree. Variables and Any both recurse
 * case by case over the subformulas. Variables gathers the letters and removes each binding letter
 * from the part it binds. Any is a depth-first search, and ContainsComplex, IsDefContinuous and
 * IsDefSmooth are predicates passed to it. IsDefConstant rests on Variables, and IsDefSmooth
 * evaluates IsDefContinuous before its own search.
 */
using System;
using Microsoft.FSharp.Collections;
using Mathematics.Results;

namespace Formulas
{
    public partial class Formula
    {
        /// <summary>
        /// The tag of each case. F1, F2, Function and D name the unary, binary, named-function and
        /// derivative cases as well.
        /// </summary>
        public static class Tags
        {
            /// <summary>
            /// Tags run from 0 to 15, and the Is tests below compare _tag with them, so a tag's
            /// value must match the case it names.
            /// </summary>
            public const int Result = 0;
            public const int Var = 1;
            public const int Pi = 2;
            public const int E = 3;
            public const int UnaryFormula = 4;
            public const int BinaryFormula = 5;
            public const int Sum = 6;
            public const int Product = 7;
            public const int Let = 8;
            public const int FixedPoint = 9;
            public const int Root = 10;
            public const int SumF = 11;
            public const int Integral = 12;
            public const int NamedFunction = 13;
            public const int Derivative = 14;
            public const int Statistical = 15;
            /// <summary>
            /// The aliases share the values of their full names, so a switch on the tag cannot list
            /// both as labels without a duplicate-case compile error.
            /// </summary>
            public const int F1 = UnaryFormula;
            public const int F2 = BinaryFormula;
            public const int Function = NamedFunction;
            public const int D = Derivative;
        }

        /// <summary>
        /// Each test reads _tag rather than the runtime type; IsF1, IsF2 and their full-name forms
        /// are the same test.
        /// </summary>
        public bool IsResult => _tag == Tags.Result;
        public bool IsVar => _tag == Tags.Var;
        public bool IsPi => _tag == Tags.Pi;
        public bool IsE => _tag == Tags.E;
        public bool IsUnaryFormula => _tag == Tags.UnaryFormula;
        public bool IsF1 => _tag == Tags.UnaryFormula;
        public bool IsBinaryFormula => _tag == Tags.BinaryFormula;
        public bool IsF2 => _tag == Tags.BinaryFormula;
        public bool IsSum => _tag == Tags.Sum;
        public bool IsProduct => _tag == Tags.Product;
        public bool IsLet => _tag == Tags.Let;
        public bool IsFixedPoint => _tag == Tags.FixedPoint;
        public bool IsRoot => _tag == Tags.Root;
        public bool IsSumF => _tag == Tags.SumF;
        public bool IsIntegral => _tag == Tags.Integral;
        public bool IsNamedFunction => _tag == Tags.NamedFunction;
        public bool IsDerivative => _tag == Tags.Derivative;
        public bool IsStatistical => _tag == Tags.Statistical;

        /// <summary>
        /// Only a Var dataset contributes a letter, while Mode and Sort recurse into their inner
        /// dataset: Mode(Sort(Var 'x')) gives {x}, and any other dataset gives the empty set.
        /// </summary>
        private static FSharpSet<char> DataVariables(UnivariateDataF d)
        {
            switch (d)
            {
                case UnivariateDataF.Var v: return SetModule.Singleton(v.item);
                case UnivariateDataF.Mode m: return DataVariables(m.item);
                case UnivariateDataF.Sort s: return DataVariables(s.item);
                default: return SetModule.Empty<char>();
            }
        }

        /// <summary>
        /// The free variables. A letter bound by Let, FixedPoint, Root, SumF or Integral is not free
        /// in the body, though it may be free in the bounds; a derivative's letter stays free.
        /// </summary>
        public FSharpSet<char> Variables
        {
            get
            {
                // The set is rebuilt by recursion on every get, since nothing is cached.
                switch (this)
                {
                    case Var v: return SetModule.Singleton(v.item);
                    case UnaryFormula u: return u.item2.Variables;
                    case BinaryFormula b: return b.item2.Variables + b.item3.Variables;
                    case Sum s: return SetModule.UnionMany(ListModule.Map(FSharpFuncVariables, s.item));
                    case Product p: return SetModule.UnionMany(ListModule.Map(FSharpFuncVariables, p.item));
                    // Only the body item3 loses the bound letter: Let('x', y+1, x*z) gives {y}
                    // plus {z}, that is {y, z}.
                    case Let l: return l.item2.Variables + SetModule.Remove(l.item1, l.item3.Variables);
                    case FixedPoint fp: return SetModule.Remove(fp.item1, fp.item2.Variables) + fp._initial.Variables;
                    case Root r: return SetModule.Remove(r.item1, r.item2.Variables) + r._l.Variables + r._u.Variables;
                    case SumF sf: return SetModule.Remove(sf.item1, sf.item2.Variables) + sf._l.Variables + sf._u.Variables;
                    // The bound letter leaves only the integrand, so a bound such as _y = x keeps
                    // x free.
                    case Integral i: return SetModule.Remove(i.item1, i.item2.Variables) + i._l.Variables + i._y.Variables;
                    case NamedFunction nf: return nf._argument.Variables;
                    case Derivative d: return d.item2.Variables;
                    case Statistical st: return st.item1.Variables + DataVariables(st._dataset);
                    // Only Result, Pi and E reach this case, and they have no subformulas.
                    default: return SetModule.Empty<char>();
                }
            }
        }

        /// <summary>
        /// Built once, so Sum and Product can pass Variables to ListModule.Map without creating a
        /// new function on each call.
        /// </summary>
        private static readonly Microsoft.FSharp.Core.FSharpFunc<Formula, FSharpSet<char>> FSharpFuncVariables =
            Microsoft.FSharp.Core.FSharpFunc<Formula, FSharpSet<char>>.FromConverter(f => f.Variables);

        /// <summary>
        /// Tests the node itself first and then its subformulas, returning at the first true.
        /// Statistical falls to the default, so only the node itself is tested there, not its
        /// item1.
        /// </summary>
        private bool Any(Func<Formula, bool> p)
        {
            if (p(this)) return true;
            switch (this)
            {
                case UnaryFormula u: return u.item2.Any(p);
                case BinaryFormula b: return b.item2.Any(p) || b.item3.Any(p);
                // An empty Sum or Product has no term to test, so the search returns false for it.
                case Sum s: foreach (var f in s.item) if (f.Any(p)) return true; return false;
                case Product pr: foreach (var f in pr.item) if (f.Any(p)) return true; return false;
                case Let l: return l.item2.Any(p) || l.item3.Any(p);
                case FixedPoint fp: return fp.item2.Any(p) || fp._initial.Any(p);
                case Root r: return r.item2.Any(p) || r._l.Any(p) || r._u.Any(p);
                case SumF sf: return sf.item2.Any(p) || sf._l.Any(p) || sf._u.Any(p);
                case Integral i: return i.item2.Any(p) || i._l.Any(p) || i._y.Any(p);
                case NamedFunction nf: return nf._argument.Any(p);
                case Derivative d: return d.item2.Any(p);
                default: return false;
            }
        }

        /// <summary>
        /// True when a complex number or a complex square root occurs anywhere in the formula.
        /// </summary>
        public bool ContainsComplex =>
            Any(f => (f is Result r && (r.item is Mathematics.Results.Result.ComplexResult || r.item is Mathematics.Results.Result.ComplexRationalResult))
                     || (f is UnaryFormula u && u.item1 == Univariate.ComplexSqrt));

        /// <summary>
        /// True when the formula has no free variable, so it stands for one number.
        /// </summary>
        public bool IsDefConstant => Variables.IsEmpty;

        /// <summary>
        /// A fixed list of twelve functions; any other Univariate gives false, so IsDefContinuous
        /// rejects it.
        /// </summary>
        private static bool ContinuousEverywhere(Univariate u)
        {
            switch (u)
            {
                case Univariate.Exp: case Univariate.Sin: case Univariate.Cos: case Univariate.Atan:
                case Univariate.Sinh: case Univariate.Cosh: case Univariate.Tanh: case Univariate.Asinh:
                case Univariate.Neg: case Univariate.Abs: case Univariate.Erf: case Univariate.Identity:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Only a literal Result whose AsMaybeInt is not None counts: x^2 and x^0 pass, while x^-1
        /// and x^y fail.
        /// </summary>
        private static bool IsNonNegativeWholeConstant(Formula f) =>
            f is Result r && Mathematics.Results.ResultAPs.AsMaybeInt(r.item) is Microsoft.FSharp.Core.FSharpOption<int> n && n != null && n.Value >= 0;

        /// <summary>
        /// True when the formula is built only from operations continuous for every real input:
        /// sums, products, whole powers and functions such as exp, sin and abs.
        /// </summary>
        public bool IsDefContinuous =>
            !Any(f => !(f is Result || f is Var || f.IsPi || f.IsE || f is Sum || f is Product
                      || (f is UnaryFormula u && ContinuousEverywhere(u.item1))
                      || (f is BinaryFormula b && ((b.item1 == Bivariate.Power && IsNonNegativeWholeConstant(b.item3)) || b.item1 == Bivariate.Min || b.item1 == Bivariate.Max))));

        /// <summary>
        /// As IsDefContinuous, but without the kinks of abs, min and max.
        /// </summary>
        public bool IsDefSmooth =>
            IsDefContinuous && !Any(f => (f is UnaryFormula u && u.item1 == Univariate.Abs)
                                         || (f is BinaryFormula b && (b.item1 == Bivariate.Min || b.item1 == Bivariate.Max)));
    }
}
