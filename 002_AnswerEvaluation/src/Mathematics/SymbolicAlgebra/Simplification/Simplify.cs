/*
 * Rewrites a formula into an equal, simpler formula at one SimplificationLevel, and gives
 * ValueNone when the formula has no value. Every call to Simplify.simplifyTracked makes a new
 * HasBeenSimplified tracker and a Simplifier, runs it, and turns SimplificationFailed and
 * OverflowException into ValueNone. Inside Run, Simp works bottom-up: children are simplified
 * first, then SimpNode hands the node to SimpUnary, SimpBinary, SimpSum or SimpProduct, which fold
 * numbers and apply the rules; at Full the result is written back by Present. Rewrites that only
 * change notation raise tracker.paused around their nested calls, so Mark does not record them as
 * simplifications.
 */
using System;
using System.Collections.Generic;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using Mathematics.Results;
using Formulas;
using Formula = Formulas.Formula;
using Result = Mathematics.Results.Result;

namespace Mathematics.SymbolicAlgebra.Simplification {

    /// <summary>
    /// The simplifier. simplify gives ValueNone when the formula is undefined (a division by zero,
    /// a logarithm of zero, an even root of a negative number ...), so callers that substitute
    /// random values reject such samples.
    ///
    /// Light keeps the author's order of terms and factors and only does what a reader would call
    /// trivial: folding numbers (exactly where the numbers are exact), removing x+0, x*1, x^1, x^0,
    /// 1^x, --x, joining like terms and like factors in place, exact roots, reducing numeric
    /// fractions, values of the elementary functions at exact common arguments.
    /// Full does all of that on a canonical form: divisions become negative powers, negations
    /// become a -1 coefficient, surds are reduced, powers of products are distributed, numeric
    /// coefficients are distributed over sums inside sums, terms and factors are sorted; the result
    /// is then written back with fractions, square roots and leading minus signs.
    /// NumericLight is Light where every variable-free part is also evaluated to a number (exact
    /// when it can be), and FloatLight is NumericLight with every number a float.
    /// simplifyTracked also tells whether any rule that counts as a simplification was applied.
    /// </summary>
    [CompilationMapping(SourceConstructFlags.Module)]
    public static class Simplify {

        /// <summary>
        /// Keeps only the formula from simplifyTracked; each call makes its own tracker and
        /// simplifier, so separate calls share no state.
        /// </summary>
        public static FSharpValueOption<Formula> simplify(SimplificationLevel sl, Formula f) {
            var tracked = simplifyTracked(sl, f);
            return tracked.IsNone
                ? FSharpValueOption<Formula>.ValueNone
                : FSharpValueOption<Formula>.NewValueSome(tracked.Item.Item1);
        }

        /// <summary>
        /// The flag is true when a rule that simplifies (rather than only rewrites the notation)
        /// was applied somewhere in f.
        /// </summary>
        public static FSharpValueOption<Tuple<Formula, bool>> simplifyTracked(SimplificationLevel sl, Formula f) {
            // The tracker is passed by reference into the simplifier, so after Run its flag holds
            // whatever Mark recorded during this one run.
            var tracker = new HasBeenSimplified();
            var simplifier = new Simplifier(sl, tracker);
            Formula result;
            try {
                result = simplifier.Run(f);
            }
            catch (SimplificationFailed) {
                return FSharpValueOption<Tuple<Formula, bool>>.ValueNone;
            }
            catch (OverflowException) {
                return FSharpValueOption<Tuple<Formula, bool>>.ValueNone;
            }
            return FSharpValueOption<Tuple<Formula, bool>>.NewValueSome(new Tuple<Formula, bool>(result, tracker.hasBeenSimplified));
        }
    }

    /// <summary>Raised inside the simplifier when the formula has no value.</summary>
    [Serializable]
    internal sealed class SimplificationFailed : Exception {
        internal SimplificationFailed() : base("undefined formula") { }
    }

    /// <summary>
    /// One run of the simplifier at one level. The tracker records whether anything was simplified;
    /// while tracker.paused is above 0 nothing is recorded.
    /// </summary>
    internal sealed class Simplifier {
        readonly SimplificationLevel level;
        readonly HasBeenSimplified tracker;
        /// <summary>
        /// True for every level except Light, NumericLight and FloatLight. It switches on the
        /// canonical rules (divisions as negative powers, minus as -1, distribution, sorting) and
        /// the final Present.
        /// </summary>
        readonly bool full;
        /// <summary>
        /// Fixed by the level; numeric and floats below are switched on only during the second pass
        /// of Run.
        /// </summary>
        readonly bool numericLevel;
        /// <summary>
        /// While true, Simp replaces every variable-free node by its value, and ApplyNumeric,
        /// SimpBinary and SimpPower fold values even when that loses exactness.
        /// </summary>
        bool numeric;
        /// <summary>
        /// While true, Normalize turns every rational into a float, so all numbers in the second
        /// pass at FloatLight become floats.
        /// </summary>
        bool floats;

        internal Simplifier(SimplificationLevel level, HasBeenSimplified tracker) {
            this.level = level;
            this.tracker = tracker;
            this.full = !(level == SimplificationLevel.Light || level == SimplificationLevel.NumericLight || level == SimplificationLevel.FloatLight);
            this.numericLevel = level == SimplificationLevel.NumericLight || level == SimplificationLevel.FloatLight;
        }

        /// <summary>
        /// Resets both pass flags first, so the first pass applies only the exact rules even when
        /// the same Simplifier is run again.
        /// </summary>
        internal Formula Run(Formula f) {
            numeric = false;
            floats = false;
            // First pass: exact rules only. At NumericLight it gives, for example, sin(π/6) = 1/2
            // before any number is turned into a float.
            var g = Simp(f);
            if (numericLevel) {
                // The numbers are worked out once the exact rules (sin(π/6), √2√2 ...) have had
                // their turn.
                numeric = true;
                floats = level == SimplificationLevel.FloatLight;
                g = Simp(g);
            }
            // Present runs once, after the numeric pass, because it works on the canonical form of
            // negative powers and -1 coefficients that only Full builds.
            return full ? Present(g) : g;
        }

        /// <summary>
        /// paused is a counter rather than a flag, so nested quiet rewrites each raise and lower
        /// it, and marking resumes only when all of them have finished.
        /// </summary>
        void Mark() {
            if (tracker.paused == 0) tracker.hasBeenSimplified = true;
        }

        /// <summary>
        /// Returns the exception instead of throwing it, so callers write throw Fail() and the
        /// compiler sees that the branch ends there.
        /// </summary>
        static Exception Fail() { return new SimplificationFailed(); }

        // ------------------------------------------------------------------ numbers

        internal static Formula Zero => Formula.NewResult(Result.NewRA(new Rational(0, 1)));
        /// <summary>
        /// One and MinusOne build a new node on each access; they are recognised by value (Same,
        /// IsOne), never by reference.
        /// </summary>
        internal static Formula One => Formula.NewResult(Result.NewRA(new Rational(1, 1)));
        internal static Formula MinusOne => Formula.NewResult(Result.NewRA(new Rational(-1, 1)));

        /// <summary>
        /// Moves the sign to the numerator and reduces by the gcd. For example, RA(6, -4) becomes
        /// -6/4, gcd 2, giving -3/2. A zero denominator means the value is undefined.
        /// </summary>
        internal static Result RA(long n, long d) {
            if (d == 0) throw Fail();
            if (d < 0) { n = -n; d = -d; }
            var g = Gcd(n, d);
            n /= g; d /= g;
            // Callers pass long products (ExactPow, TryPiMultiple), so even a reduced fraction can
            // fall outside int range; then only its float value is kept.
            if (n > int.MaxValue || n < int.MinValue || d > int.MaxValue)
                return Result.NewFL((double)n / d);
            return Result.NewRA(new Rational((int)n, (int)d));
        }

        /// <summary>
        /// Euclid's algorithm on absolute values. For example, Gcd(12, -18) steps through (12, 18),
        /// (18, 12), (12, 6), (6, 0) and returns 6. Gcd(0, 0) gives 1, which keeps the divisions in
        /// RA defined.
        /// </summary>
        internal static long Gcd(long a, long b) {
            a = Math.Abs(a); b = Math.Abs(b);
            while (b != 0) { var t = a % b; a = b; b = t; }
            return a == 0 ? 1 : a;
        }

        /// <summary>Brings a number into its normal form: reduced rationals, no zero imaginary parts.</summary>
        internal Result Normalize(Result r) {
            // The casts show the tags: 1 is a rational, 2 a complex float, 3 a complex rational,
            // and tag 0 is handled as a float.
            switch (r.Tag) {
                case 0: {
                        var x = r.ToFloat;
                        // A NaN or infinite float means an arithmetic step had no finite value, so
                        // the whole formula fails.
                        if (double.IsNaN(x) || double.IsInfinity(x)) throw Fail();
                        return r;
                    }
                case 1: {
                        var q = ((Result.RationalCase)r).Item;
                        // At FloatLight every rational becomes a float. Otherwise it is reduced
                        // through RA, which may itself fall back to a float when a part passes int
                        // range.
                        return floats ? Result.NewFL((double)q.N / q.D) : RA(q.N, q.D);
                    }
                case 2: {
                        var c = ((Result.ComplexResult)r).Item;
                        if (double.IsNaN(c.Real) || double.IsNaN(c.Imaginary) || double.IsInfinity(c.Real) || double.IsInfinity(c.Imaginary)) throw Fail();
                        // A complex float with zero imaginary part becomes a plain float, so 2 +
                        // 0i and 2.0 become the same kind of number.
                        return c.Imaginary == 0 ? Result.NewFL(c.Real) : r;
                    }
                default: {
                        var cr = (Result.ComplexRationalResult)r;
                        // A complex rational with zero imaginary part is normalised as a plain
                        // rational, so the floats switch applies to it too.
                        if (cr.im.N == 0) return Normalize(Result.NewRA(cr.re));
                        var re = RA(cr.re.N, cr.re.D);
                        var im = RA(cr.im.N, cr.im.D);
                        // If either part left int range in RA, or the floats pass is on, both
                        // parts become one complex float, so the real and imaginary parts never
                        // mix exact and float.
                        if (floats || re.Tag != 1 || im.Tag != 1)
                            return Result.NewCX(new System.Numerics.Complex(re.ToFloat, im.ToFloat));
                        return Result.NewCXRA(((Result.RationalCase)re).Item, ((Result.RationalCase)im).Item);
                    }
            }
        }

        /// <summary>
        /// Every number written into a formula goes through Normalize, so results hold reduced
        /// numbers and any NaN or infinite value fails here.
        /// </summary>
        Formula Num(Result r) { return Formula.NewResult(Normalize(r)); }

        /// <summary>
        /// null for every node that is not a number; most rules test this before looking at values.
        /// </summary>
        internal static Result AsResult(Formula f) { return f is Formula.Result r ? r.Item : null; }

        internal static bool IsExact(Result r) { return r.Tag == 1 || r.Tag == 3; }

        internal static bool IsZero(Result r) {
            switch (r.Tag) {
                case 0: return r.ToFloat == 0.0;
                case 1: return ((Result.RationalCase)r).Item.N == 0;
                case 2: return ((Result.ComplexResult)r).Item == System.Numerics.Complex.Zero;
                default: { var c = (Result.ComplexRationalResult)r; return c.re.N == 0 && c.im.N == 0; }
            }
        }

        internal static bool IsOne(Result r) {
            switch (r.Tag) {
                case 0: return r.ToFloat == 1.0;
                case 1: { var q = ((Result.RationalCase)r).Item; return q.N == q.D; }
                case 2: return ((Result.ComplexResult)r).Item == System.Numerics.Complex.One;
                default: { var c = (Result.ComplexRationalResult)r; return c.re.N == c.re.D && c.im.N == 0; }
            }
        }

        /// <summary>
        /// Only real numbers are recognised; no complex value counts as -1 here.
        /// </summary>
        internal static bool IsMinusOne(Result r) {
            switch (r.Tag) {
                case 0: return r.ToFloat == -1.0;
                case 1: { var q = ((Result.RationalCase)r).Item; return q.N == -q.D; }
                default: return false;
            }
        }

        /// <summary>
        /// Only a number node counts as zero or one; a formula that merely has value zero, such as
        /// an unsimplified x - x, does not.
        /// </summary>
        internal static bool IsZero(Formula f) { var r = AsResult(f); return r != null && IsZero(r); }
        internal static bool IsOne(Formula f) { var r = AsResult(f); return r != null && IsOne(r); }

        /// <summary>The value as a Rational when it is an exact real number.</summary>
        internal static bool TryRational(Result r, out Rational q) {
            // A complex rational with zero imaginary part also counts as an exact real. On false,
            // q is 0/1 and must not be used.
            if (r != null && r.Tag == 1) { q = ((Result.RationalCase)r).Item; return true; }
            if (r != null && r.Tag == 3) {
                var c = (Result.ComplexRationalResult)r;
                if (c.im.N == 0) { q = c.re; return true; }
            }
            q = new Rational(0, 1);
            return false;
        }

        internal static bool TryInt(Result r, out int n) {
            n = 0;
            // A number counts as whole only when its denominator is 1: 3/1 gives 3, and 3/2 fails.
            if (TryRational(r, out var q) && q.D == 1) { n = q.N; return true; }
            return false;
        }

        internal static bool IsNegativeNumber(Result r) {
            // Real numbers are compared through their float value; complex numbers use
            // Result.IsNegative.
            return r.Tag == 0 || r.Tag == 1 ? r.ToFloat < 0 : r.IsNegative;
        }

        /// <summary>
        /// Each arithmetic result is normalised, so a NaN or infinite sum or product fails the
        /// formula at once.
        /// </summary>
        Result Add(Result x, Result y) { return Normalize(x + y); }
        Result Mul(Result x, Result y) { return Normalize(x * y); }
        Result Div(Result x, Result y) {
            // Division by any kind of zero (exact, float or complex) fails before dividing; a
            // ValueNone from the Result division fails too.
            if (IsZero(y)) throw Fail();
            var q = x / y;
            if (q.IsNone) throw Fail();
            return Normalize(q.Item);
        }

        /// <summary>
        /// x^y. Exact integer powers of rationals are worked out with overflow checks (falling back
        /// to floats); other powers go through Result.Pow. ValueNone there means undefined.
        /// </summary>
        Result Pow(Result x, Result y) {
            // A rational base with an integer exponent is first tried exactly, and the float power
            // is used only when the exact result would leave int range. 0 raised to a negative
            // power is undefined.
            if (TryRational(x, out var q) && TryInt(y, out var n)) {
                if (q.N == 0 && n < 0) throw Fail();
                var exact = ExactPow(q, n);
                if (exact != null) return Normalize(exact);
                // For example, (3/2)^100 needs more than 64 multiplications of a numerator above
                // 1, so ExactPow gives up and the float value, about 4·10^17, is used.
                var fl = Math.Pow((double)q.N / q.D, n);
                if (double.IsNaN(fl) || double.IsInfinity(fl)) throw Fail();
                return Result.NewFL(fl);
            }
            // Non-integer exponents, float bases and complex values are left to Result.Pow, and a
            // ValueNone from it means undefined.
            var p = Result.Pow(x, y);
            if (p.IsNone) throw Fail();
            return Normalize(p.Item);
        }

        /// <summary>
        /// Multiplies numerator and denominator n times in checked long arithmetic and gives null
        /// once either part leaves int range, so RA only ever receives values it can keep exact. A
        /// negative n swaps the two first: (2/3)^-2 becomes (3/2)^2 = 9/4, and (-2/3)^-1 gives
        /// RA(3, -2) = -3/2.
        /// </summary>
        static Result ExactPow(Rational q, int n) {
            long num = q.N, den = q.D;
            if (n < 0) { var t = num; num = den; den = t; n = -n; }
            // More than 64 factors with a part larger than 1 in size must overflow int, so these
            // are skipped without looping.
            if (n > 64 && Math.Abs(num) > 1 || n > 64 && Math.Abs(den) > 1) return null;
            long rn = 1, rd = 1;
            try {
                for (int i = 0; i < n; i++) {
                    rn = checked(rn * num);
                    rd = checked(rd * den);
                    if (Math.Abs(rn) > int.MaxValue || Math.Abs(rd) > int.MaxValue) return null;
                }
            }
            catch (OverflowException) { return null; }
            return RA(rn, rd);
        }

        /// <summary>The exact q-th root of a non-negative integer, if there is one.</summary>
        internal static long? IntRoot(long n, int q) {
            if (n < 0 || q < 1) return null;
            if (n == 0 || n == 1 || q == 1) return n;
            var guess = (long)Math.Round(Math.Pow(n, 1.0 / q));
            for (var c = Math.Max(0, guess - 1); c <= guess + 1; c++) {
                long p = 1;
                try { for (int i = 0; i < q; i++) p = checked(p * c); }
                catch (OverflowException) { break; }
                if (p == n) return c;
            }
            return null;
        }

        // ------------------------------------------------------------------ structure helpers

        internal static FSharpList<Formula> ToList(IEnumerable<Formula> l) {
            return ListModule.OfSeq(l);
        }

        /// <summary>
        /// Nodes whose runtime type is Formula itself are the cases without data; tag 2 is treated
        /// as π and tag 3 as e.
        /// </summary>
        internal static bool IsPi(Formula f) { return f.GetType() == typeof(Formula) && f.Tag == 2; }
        internal static bool IsE(Formula f) { return f.GetType() == typeof(Formula) && f.Tag == 3; }

        static bool IsUnary(Formula f, Univariate u, out Formula arg) {
            if (f is Formula.UnaryFormula uf && uf.item1 == u) { arg = uf.item2; return true; }
            arg = null;
            return false;
        }

        static bool IsBinary(Formula f, Bivariate b, out Formula x, out Formula y) {
            if (f is Formula.BinaryFormula bf && bf.item1 == b) { x = bf.item2; y = bf.item3; return true; }
            x = null; y = null;
            return false;
        }

        /// <summary>
        /// Any node with its own subclass not listed (Let, FixedPoint, Root, SumF, Integral,
        /// NamedFunction, Derivative and others) counts as having variables, so it is never
        /// evaluated numerically. π and e do not count.
        /// </summary>
        internal static bool HasVariables(Formula f) {
            switch (f) {
                case Formula.Var _: return true;
                case Formula.Result _: return false;
                case Formula.UnaryFormula u: return HasVariables(u.item2);
                case Formula.BinaryFormula b: return HasVariables(b.item2) || HasVariables(b.item3);
                case Formula.Sum s: return ListModule.Exists(FuncConvert.FromFunc<Formula, bool>(HasVariables), s.item);
                case Formula.Product p: return ListModule.Exists(FuncConvert.FromFunc<Formula, bool>(HasVariables), p.item);
                default: return f.GetType() != typeof(Formula);
            }
        }

        /// <summary>Structural equality of formulas, exact on numbers.</summary>
        internal static bool Same(Formula a, Formula b) {
            // Reference equality first, then runtime type, so two nodes of different kinds are
            // never the same.
            if (ReferenceEquals(a, b)) return true;
            if (a == null || b == null) return false;
            if (a.GetType() != b.GetType()) return false;
            switch (a) {
                case Formula.Result ra: {
                        var x = ra.Item; var y = ((Formula.Result)b).Item;
                        // Tags must match as well as Equals, so the rational 2 and the float 2.0
                        // are different formulas here.
                        return x.Tag == y.Tag && x.Equals(y);
                    }
                case Formula.Var va: return va.item == ((Formula.Var)b).item;
                case Formula.UnaryFormula ua: {
                        var ub = (Formula.UnaryFormula)b;
                        return ua.item1 == ub.item1 && Same(ua.item2, ub.item2);
                    }
                case Formula.BinaryFormula ba: {
                        var bb = (Formula.BinaryFormula)b;
                        return ba.item1 == bb.item1 && Same(ba.item2, bb.item2) && Same(ba.item3, bb.item3);
                    }
                case Formula.Sum sa: return SameList(sa.item, ((Formula.Sum)b).item);
                case Formula.Product pa: return SameList(pa.item, ((Formula.Product)b).item);
                default:
                    // Data-free nodes such as π and e are the same when their tags match; other
                    // node kinds use their own Equals.
                    if (a.GetType() == typeof(Formula)) return a.Tag == b.Tag;
                    return a.Equals((object)b);
            }
        }

        static bool SameList(FSharpList<Formula> a, FSharpList<Formula> b) {
            // Lengths are compared first so both lists can be walked in step. Order matters: x + y
            // and y + x differ unless Full has sorted both.
            if (a.Length != b.Length) return false;
            while (!a.IsEmpty) {
                if (!Same(a.Head, b.Head)) return false;
                a = a.Tail; b = b.Tail;
            }
            return true;
        }

        // ------------------------------------------------------------------ the recursion

        internal Formula Simp(Formula f) {
            // Every node passes through Simp, so in the numeric pass values are computed at every
            // level of the tree, innermost first.
            var g = SimpNode(f);
            // π and e alone stay symbols inside a formula with variables (e^x), but 2π is a number.
            if (numeric && !(g is Formula.Result) && !IsPi(g) && !IsE(g) && !HasVariables(g)) {
                // Evaluate returns null on any node it cannot compute, and the node then stays
                // symbolic.
                var v = Evaluate(g);
                // Turning a variable-free part such as 2√2 into a number counts as a
                // simplification.
                if (v != null) { Mark(); return Num(v); }
            }
            return g;
        }

        Formula SimpNode(Formula f) {
            // Children first, then the node's own rules. Let, FixedPoint, Root, SumF, Integral,
            // NamedFunction and Derivative only have their parts simplified and are then rebuilt
            // unchanged.
            switch (f) {
                case Formula.Result r: {
                        var n = Normalize(r.Item);
                        // The original node is kept when normalising changed nothing. Normalising
                        // a number is not marked.
                        return n.Tag == r.Item.Tag && n.Equals(r.Item) ? f : Formula.NewResult(n);
                    }
                case Formula.Var _:
                    return f;
                case Formula.UnaryFormula u:
                    return SimpUnary(u.item1, Simp(u.item2));
                case Formula.BinaryFormula b:
                    return SimpBinary(b.item1, Simp(b.item2), Simp(b.item3));
                case Formula.Sum s:
                    return SimpSum(ListModule.Map(FuncConvert.FromFunc<Formula, Formula>(Simp), s.item));
                case Formula.Product p:
                    return SimpProduct(ListModule.Map(FuncConvert.FromFunc<Formula, Formula>(Simp), p.item));
                case Formula.Let l:
                    return Formula.NewLet(l.item1, Simp(l.item2), Simp(l.item3));
                case Formula.FixedPoint fp:
                    return Formula.NewFixedPoint(fp.item1, Simp(fp.item2), Simp(fp._initial));
                case Formula.Root rt:
                    return Formula.NewRoot(rt.item1, Simp(rt.item2), Simp(rt._l), Simp(rt._u));
                case Formula.SumF sf:
                    return Formula.NewSumF(sf.item1, Simp(sf.item2), Simp(sf._l), Simp(sf._u));
                case Formula.Integral it:
                    return Formula.NewIntegral(it.item1, Simp(it.item2), Simp(it._l), Simp(it._y));
                case Formula.NamedFunction nf:
                    return Formula.NewNamedFunction(nf._name, Simp(nf._argument));
                case Formula.Derivative d:
                    return Formula.NewDerivative(d.item1, Simp(d.item2));
                default:
                    // Pi, e and statistical formulas stay as they are.
                    return f;
            }
        }

        /// <summary>
        /// Numeric value of a variable-free formula built from numbers, π, e and the arithmetic and
        /// elementary functions; null when it holds something else. Throws when undefined.
        /// </summary>
        Result Evaluate(Formula f) {
            // Uses the same guarded arithmetic as the rules (Pow, Div, Add, Mul), so 1/0 or 0^-1
            // fails instead of giving infinity. π and e come in as floats, so any value that uses
            // them is a float.
            switch (f) {
                case Formula.Result r: return r.Item;
                case Formula.UnaryFormula u: {
                        var a = Evaluate(u.item2);
                        if (a == null) return null;
                        var v = Result.Apply(u.item1, a);
                        if (v.IsNone) throw Fail();
                        return v.Item;
                    }
                case Formula.BinaryFormula b: {
                        var x = Evaluate(b.item2);
                        // The second operand is evaluated only when the first had a value; a null
                        // on either side makes the whole node unevaluable.
                        var y = x == null ? null : Evaluate(b.item3);
                        if (y == null) return null;
                        if (b.item1 == Bivariate.Power) return Pow(x, y);
                        if (b.item1 == Bivariate.Divide) return Div(x, y);
                        var v = Result.ApplyBivariate(b.item1, x, y);
                        if (v.IsNone) throw Fail();
                        return v.Item;
                    }
                case Formula.Sum s: {
                        // An empty sum evaluates to 0 and an empty product to 1.
                        Result acc = Result.NewRA(new Rational(0, 1));
                        foreach (var t in s.item) { var v = Evaluate(t); if (v == null) return null; acc = Add(acc, v); }
                        return acc;
                    }
                case Formula.Product p: {
                        Result acc = Result.NewRA(new Rational(1, 1));
                        foreach (var t in p.item) { var v = Evaluate(t); if (v == null) return null; acc = Mul(acc, v); }
                        return acc;
                    }
                default:
                    if (IsPi(f)) return Result.NewFL(Math.PI);
                    if (IsE(f)) return Result.NewFL(Math.E);
                    return null;
            }
        }

        // ------------------------------------------------------------------ unary functions

        Formula SimpUnary(Univariate u, Formula a) {
            // The argument a has already been simplified by Simp. r is its numeric value, or null
            // when it is not a number.
            var r = AsResult(a);
            switch (u) {
                case Univariate.Identity:
                    // Identity is dropped, and dropping it counts as a simplification.
                    Mark();
                    return a;
                case Univariate.Neg:
                    return Negate(a);
                case Univariate.Sqrt:
                case Univariate.ComplexSqrt: {
                        // An exact argument whose root is exact is folded: √(9/4) = 3/2. A
                        // negative argument fails for the real square root; for ComplexSqrt it
                        // becomes an imaginary number, √-4 = 2i, or stays symbolic as √-2 when no
                        // exact root exists.
                        if (r != null && TryRational(r, out var q)) {
                            var root = ExactSqrt(q);
                            if (root != null) { Mark(); return Num(root); }
                            if (q.N < 0) {
                                if (u == Univariate.Sqrt) throw Fail();
                                var iroot = ExactSqrt(new Rational(-q.N, q.D));
                                if (iroot != null && TryRational(iroot, out var iq)) { Mark(); return Num(Result.NewCXRA(new Rational(0, 1), iq)); }
                                return Formula.NewF1(u, a);
                            }
                            // At Full a root that is not exact becomes the power a^(1/2) in
                            // SimpPower, where ReduceSurd may take out square factors (√8 =
                            // 2·2^(1/2)). Present later writes the 1/2 power back as √.
                            if (full && u == Univariate.Sqrt) return SimpPower(a, Num(Result.NewRA(new Rational(1, 2))));
                            return Formula.NewF1(u, a);
                        }
                        // A float or complex argument is evaluated numerically.
                        if (r != null) return ApplyNumeric(u, r, a);
                        // Only the literal exponent 2 is matched here.
                        if (u == Univariate.Sqrt && IsBinary(a, Bivariate.Power, out var sb, out var se) && TryInt(AsResult(se), out var sn) && sn == 2) {
                            // sqrt(x^2) = |x|
                            Mark();
                            return SimpUnary(Univariate.Abs, sb);
                        }
                        if (full && u == Univariate.Sqrt) return SimpPower(a, Num(Result.NewRA(new Rational(1, 2))));
                        return Formula.NewF1(u, a);
                    }
                case Univariate.Abs: {
                        if (r != null) return ApplyNumeric(u, r, a);
                        // |-x| = |x| and ||x|| = |x|. A product led by a negative exact number has
                        // that number made positive: |-3x| = 3|x|.
                        if (IsUnary(a, Univariate.Neg, out var inner)) { Mark(); return SimpUnary(Univariate.Abs, inner); }
                        if (IsUnary(a, Univariate.Abs, out _)) { Mark(); return a; }
                        if (a is Formula.Product p && p.item.Length >= 2 && AsResult(p.item.Head) is Result c && IsNegativeNumber(c) && IsExact(c)) {
                            Mark();
                            // The rest of the product is rebuilt without the number, and stands
                            // alone when only one factor remains.
                            var rest = p.item.Tail.Length == 1 ? p.item.Tail.Head : Formula.NewProduct(p.item.Tail);
                            return SimpProductQuiet(new[] { Num(-c), SimpUnary(Univariate.Abs, rest) });
                        }
                        // |π| = π and |e| = e, since both are positive.
                        if (IsPi(a) || IsE(a)) { Mark(); return a; }
                        return Formula.NewF1(u, a);
                    }
                case Univariate.Exp: {
                        // exp(0) = 1 at every level; exp(ln x) = x only at Full.
                        if (r != null && IsZero(r)) { Mark(); return One; }
                        if (IsUnary(a, Univariate.Log, out var inner) && full) { Mark(); return inner; }
                        if (r != null) return ApplyNumeric(u, r, a);
                        return Formula.NewF1(u, a);
                    }
                case Univariate.Log: {
                        // ln 1 = 0 and ln e = 1 at every level; ln(exp x) and ln(e^x) collapse to
                        // x only at Full.
                        if (r != null && IsOne(r)) { Mark(); return Zero; }
                        if (IsE(a)) { Mark(); return One; }
                        if (full && IsUnary(a, Univariate.Exp, out var inner)) { Mark(); return inner; }
                        if (full && IsBinary(a, Bivariate.Power, out var pb, out var pe) && IsE(pb)) { Mark(); return pe; }
                        if (r != null) return ApplyNumeric(u, r, a);
                        return Formula.NewF1(u, a);
                    }
                case Univariate.Sin:
                case Univariate.Cos:
                case Univariate.Tan:
                case Univariate.Csc:
                case Univariate.Sec:
                case Univariate.Cot: {
                        // Common angles are tried before numeric evaluation, so sin(π/6) gives
                        // exactly 1/2 rather than the float 0.5.
                        var trig = TrigOfCommonAngle(u, a, r);
                        if (trig != null) { Mark(); return trig; }
                        if (r != null) return ApplyNumeric(u, r, a);
                        return Formula.NewF1(u, a);
                    }
                default: {
                        // Other functions first get their exact values at exact 0 and 1 (asin 0 =
                        // 0, acosh 1 = 0), then numeric folding.
                        var special = ValueAtSpecialPoint(u, r);
                        if (special != null) { Mark(); return special; }
                        if (r != null) return ApplyNumeric(u, r, a);
                        return Formula.NewF1(u, a);
                    }
            }
        }

        /// <summary>
        /// u applied to a number. Floats and exact results are folded; an exact argument with an
        /// inexact value (sin 1, ln 2 ...) stays symbolic. An undefined value fails.
        /// </summary>
        Formula ApplyNumeric(Univariate u, Result r, Formula a) {
            // A value is kept when it is no less exact than the argument: a float argument always
            // folds, while an exact argument folds only when the value is exact or the numeric
            // pass is on. So sin(1) stays sin(1) at Light but becomes a float in the numeric pass.
            var v = Result.Apply(u, r);
            if (v.IsNone) throw Fail();
            if (!IsExact(r) || IsExact(v.Item) || numeric) { Mark(); return Num(v.Item); }
            // The whole-number functions give exact values of exact arguments: sgn(-3) = -1.
            var whole = IntegerValued(u) && v.Item.TryToFloat.IsSome ? v.Item.TryToFloat.Item : double.NaN;
            // For a whole-number function of an exact argument, an integral float value in int
            // range is stored as an exact number: floor(5/2) = 2.
            if (!double.IsNaN(whole) && whole == Math.Round(whole) && Math.Abs(whole) < int.MaxValue) { Mark(); return Num(RA((long)whole, 1)); }
            return Formula.NewF1(u, a);
        }

        static bool IntegerValued(Univariate u) {
            switch (u) {
                case Univariate.Sign: case Univariate.Floor: case Univariate.Ceiling: case Univariate.Indicator: case Univariate.Fact:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Only exact 0 and exact 1 are special points; a float 0.0 is left to numeric evaluation.
        /// </summary>
        static Formula ValueAtSpecialPoint(Univariate u, Result r) {
            if (r == null) return null;
            if (IsExact(r) && IsZero(r)) {
                switch (u) {
                    case Univariate.Sin: case Univariate.Tan: case Univariate.Asin: case Univariate.Atan:
                    case Univariate.Sinh: case Univariate.Tanh: case Univariate.Asinh: case Univariate.Atanh:
                    case Univariate.Erf:
                        return Zero;
                    case Univariate.Cos: case Univariate.Cosh: case Univariate.Exp:
                        return One;
                }
            }
            if (IsExact(r) && IsOne(r)) {
                switch (u) {
                    case Univariate.Log: case Univariate.Acos: case Univariate.Acosh:
                        return Zero;
                }
            }
            return null;
        }

        static Result ExactSqrt(Rational q) {
            // Both numerator and denominator must be perfect squares: 9/4 gives 3/2, while 8/9
            // gives null.
            if (q.N < 0 || q.D <= 0) return null;
            var n = IntRoot(q.N, 2);
            var d = IntRoot(q.D, 2);
            if (n == null || d == null) return null;
            return RA(n.Value, d.Value);
        }

        /// <summary>
        /// If the formula is a rational multiple of π, that multiple.
        /// </summary>
        internal static bool TryPiMultiple(Formula f, out Rational k) {
            // Recognises π itself, the number zero (0·π), -(kπ), c·π with the number on either
            // side, and (kπ)/d for a nonzero rational d. For example, (3π)/4 gives RA(3·1, 1·4) =
            // 3/4.
            k = new Rational(0, 1);
            if (IsPi(f)) { k = new Rational(1, 1); return true; }
            if (f is Formula.Result r && TryRational(r.Item, out var z) && z.N == 0) { k = z; return true; }
            if (IsUnary(f, Univariate.Neg, out var inner) && TryPiMultiple(inner, out var k1)) { k = new Rational(-k1.N, k1.D); return true; }
            if (f is Formula.Product p && p.item.Length == 2) {
                var a = p.item.Head; var b = p.item.Tail.Head;
                if (IsPi(b) && TryRational(AsResult(a), out var c)) { k = c; return true; }
                if (IsPi(a) && TryRational(AsResult(b), out var c2)) { k = c2; return true; }
            }
            if (IsBinary(f, Bivariate.Divide, out var num, out var den) && TryRational(AsResult(den), out var d) && d.N != 0 && TryPiMultiple(num, out var kn)) {
                // Dividing by d = p/q multiplies the multiple by q/p. A result too large for int
                // falls back to a float, which TryRational rejects.
                var res = RA((long)kn.N * d.D, (long)kn.D * d.N);
                if (TryRational(res, out var kq)) { k = kq; return true; }
            }
            return false;
        }

        /// <summary>
        /// Trigonometric functions at rational multiples of π found in the table of common angles
        /// (the angle, as a multiple of π, is brought into [0, 2) first), and at 0.
        /// </summary>
        Formula TrigOfCommonAngle(Univariate u, Formula a, Result r) {
            Rational k;
            if (r != null) {
                // A number argument qualifies only when it is exact zero; any other number is left
                // to ApplyNumeric.
                if (!(IsExact(r) && IsZero(r))) return null;
                k = new Rational(0, 1);
            }
            else if (!TryPiMultiple(a, out k)) return null;
            // k mod 2
            long num = k.N, den = k.D;
            // The % operator in C# keeps the sign of the dividend, so 2·den is added before the
            // second %. For example, k = -1/2 gives -1 % 4 = -1, then (-1 + 4) % 4 = 3, so the key
            // is 3/2: -π/2 is looked up as 3π/2.
            long m = ((num % (2 * den)) + 2 * den) % (2 * den);
            var key = RA(m, den);
            if (!TryRational(key, out var keyQ)) return null;
            var found = TrigValues(keyQ);
            if (found == null) return null;
            // The table gives sin and cos as formulas, and tan as ValueNone where it has none;
            // asking for tan there fails.
            var sin = found.Item1; var cos = found.Item2; var tan = found.Item3;
            // The table values are simplified with marking paused, so only the caller's single
            // Mark counts. The finally keeps the counter balanced when a Fail is thrown inside.
            tracker.paused++;
            try {
                switch (u) {
                    case Univariate.Sin: return Simp(sin);
                    case Univariate.Cos: return Simp(cos);
                    case Univariate.Tan:
                        if (tan.IsNone) throw Fail();
                        return Simp(tan.Item);
                    // csc and sec divide 1 by sin or cos, and SimpDivide fails on zero, so csc 0
                    // is undefined.
                    case Univariate.Csc: return SimpDivide(One, Simp(sin));
                    case Univariate.Sec: return SimpDivide(One, Simp(cos));
                    // The remaining function is cot = cos/sin, which fails where sin is zero.
                    default: {
                            var s = Simp(sin);
                            if (IsZero(s)) throw Fail();
                            return SimpDivide(Simp(cos), s);
                        }
                }
            }
            finally { tracker.paused--; }
        }

        static Tuple<Formula, Formula, FSharpValueOption<Formula>> TrigValues(Rational key) {
            // Key 0 (angle 0) is answered directly. Other keys come from
            // TrigCommonAngles.trigCommonAngles, giving null when the key is absent.
            if (key.N == 0) return new Tuple<Formula, Formula, FSharpValueOption<Formula>>(Zero, One, FSharpValueOption<Formula>.NewValueSome(Zero));
            var table = TrigCommonAngles.trigCommonAngles;
            if (table == null) return null;
            var found = table.TryFind(key);
            return found == null ? null : found.Value;
        }

        // ------------------------------------------------------------------ negation

        Formula Negate(Formula a) {
            var r = AsResult(a);
            if (r != null) {
                // Writing a minus in front of a positive number is notation, not a simplification.
                if (IsZero(r) || IsNegativeNumber(r)) Mark();
                // The minus is folded into the number itself.
                return Num(-r);
            }
            // A double minus cancels, and this counts.
            if (IsUnary(a, Univariate.Neg, out var inner)) { Mark(); return inner; }
            // At Full a minus becomes a factor -1 of a product, with marking paused, so -(2x)
            // becomes the product -2·x through SimpProduct's coefficient folding.
            if (full) {
                tracker.paused++;
                try { return SimpProduct(ToList(new[] { MinusOne, a })); }
                finally { tracker.paused--; }
            }
            // At Light only a leading negative number absorbs the minus; -(2x) with a positive 2
            // stays -(2x).
            if (a is Formula.Product p && p.item.Length >= 2 && AsResult(p.item.Head) is Result c && IsNegativeNumber(c)) {
                // -(-2x) = 2x
                Mark();
                return SimpProductQuiet(ListModule.ToArray(FSharpList<Formula>.Cons(Num(-c), p.item.Tail)));
            }
            return Formula.NewF1(Univariate.Neg, a);
        }

        // ------------------------------------------------------------------ binary functions

        Formula SimpBinary(Bivariate b, Formula x, Formula y) {
            switch (b) {
                case Bivariate.Divide: return SimpDivide(x, y);
                case Bivariate.Power: return SimpPower(x, y);
                default: {
                        var rx = AsResult(x); var ry = AsResult(y);
                        if (b == Bivariate.LogBase) {
                            // Here y is the base and x the argument, as the power search below
                            // shows. A base of 0 or 1 is undefined, log_b b = 1, and log_b 1 = 0.
                            if (ry != null && (IsZero(ry) || IsOne(ry))) throw Fail();
                            if (Same(x, y)) { Mark(); return One; }
                            if (rx != null && IsOne(rx)) { Mark(); return Zero; }
                        }
                        if (b == Bivariate.LogBase && TryRational(rx, out var qx) && TryRational(ry, out var qb) && qx.N > 0 && qb.N > 0) {
                            // log_2 8 = 3, log_4 (1/2) = -1/2 is left to the floats
                            for (int k = -40; k <= 40; k++) {
                                var pk = ExactPow(qb, k);
                                if (pk != null && TryRational(pk, out var qk) && qk.N == qx.N && qk.D == qx.D) { Mark(); return Num(RA(k, 1)); }
                            }
                        }
                        // For two real numbers, Min and Max return one operand node unchanged, so
                        // its exactness is kept. On a tie Min gives x and Max gives y.
                        if ((b == Bivariate.Min || b == Bivariate.Max) && rx != null && ry != null && rx.TryToFloat.IsSome && ry.TryToFloat.IsSome) {
                            Mark();
                            var xSmaller = rx.TryToFloat.Item <= ry.TryToFloat.Item;
                            return (b == Bivariate.Min) == xSmaller ? x : y;
                        }
                        // Other functions of two numbers fold under the same exactness rule as
                        // ApplyNumeric.
                        if (rx != null && ry != null) {
                            var v = Result.ApplyBivariate(b, rx, ry);
                            if (v.IsNone) throw Fail();
                            if (!IsExact(rx) || !IsExact(ry) || IsExact(v.Item) || numeric) { Mark(); return Num(v.Item); }
                        }
                        return Formula.NewF2(b, x, y);
                    }
            }
        }

        Formula SimpDivide(Formula x, Formula y) {
            var rx = AsResult(x); var ry = AsResult(y);
            // A zero divisor fails before anything else, so 0/0 is undefined rather than 0.
            if (ry != null && IsZero(ry)) throw Fail();
            if (rx != null && IsZero(rx)) { Mark(); return Zero; }
            if (ry != null && IsOne(ry)) { Mark(); return x; }
            if (rx != null && ry != null) {
                // A reduced fraction of two integers is how a rational number is written, so
                // folding it is not a simplification.
                if (!IsLiteralFraction(rx, ry)) Mark();
                return Num(Div(rx, ry));
            }
            if (full) {
                // x/y = x y^-1; writing it so is no simplification, what it then cancels is.
                Formula inverse;
                tracker.paused++;
                try { inverse = SimpPower(y, Num(Result.NewRA(new Rational(-1, 1)))); }
                finally { tracker.paused--; }
                // As x·y^-1, SimpProduct can cancel: x/x becomes x^(1 + (-1)) = x^0 = 1.
                return SimpProduct(ToList(new[] { x, inverse }));
            }
            // At Light only literal forms cancel: x/x = 1, x/(-1) = -x and (-x)/(-y) = x/y.
            if (Same(x, y)) { Mark(); return One; }
            if (ry != null && IsMinusOne(ry)) { Mark(); return Negate(x); }
            if (IsUnary(x, Univariate.Neg, out var nx) && IsUnary(y, Univariate.Neg, out var ny)) { Mark(); return SimpDivide(nx, ny); }
            // Numeric coefficient over a number: (4x)/6 = (2x)/3, (6x)/3 = 2x.
            if (ry != null && TryRational(ry, out var d) && d.D == 1 && x is Formula.Product xp && TryRational(AsResult(xp.item.Head), out var c) && c.D == 1) {
                // Example (4x)/(-6): c = 4, d = -6, g = 2 and sign = -1, so newC = -2 and newD =
                // 3, giving (-2x)/3. A negative whole divisor alone (g = 1) also moves its sign
                // into the numerator.
                var g = Gcd(c.N, d.N);
                if (g > 1 || d.N < 0) {
                    Mark();
                    long sign = d.N < 0 ? -1 : 1;
                    var newC = Num(RA(sign * c.N / g, 1));
                    var newD = sign * d.N / g;
                    var numerator = SimpProductQuiet(ListModule.ToArray(FSharpList<Formula>.Cons(newC, xp.item.Tail)));
                    if (newD == 1) return numerator;
                    return Formula.NewF2(Bivariate.Divide, numerator, Num(RA(newD, 1)));
                }
            }
            return Formula.NewF2(Bivariate.Divide, x, y);
        }

        /// <summary>
        /// True only for an integer over an integer greater than 1 with no common factor. So 3/4
        /// folds without marking, while 6/4, 3/1 and 3/(-4) are marked.
        /// </summary>
        static bool IsLiteralFraction(Result x, Result y) {
            if (!TryRational(x, out var a) || !TryRational(y, out var b)) return false;
            if (a.D != 1 || b.D != 1 || b.N <= 1) return false;
            return Gcd(a.N, b.N) == 1;
        }

        Formula SimpPower(Formula x, Formula y) {
            var rx = AsResult(x); var ry = AsResult(y);
            // x^0 = 1 unless x is the number 0; 0^0 is undefined.
            if (ry != null && IsZero(ry)) {
                if (rx != null && IsZero(rx)) throw Fail();
                Mark();
                return One;
            }
            if (ry != null && IsOne(ry)) { Mark(); return x; }
            // 1^y = 1 only for an exact 1; a float base of 1.0 is left to Pow.
            if (rx != null && IsOne(rx) && IsExact(rx)) { Mark(); return One; }
            // 0^y fails for a negative real exponent or any complex exponent, and gives 0 for a
            // positive one. With a symbolic exponent 0^y is left alone.
            if (rx != null && IsZero(rx)) {
                if (ry != null) {
                    if (ry.Tag == 0 || ry.Tag == 1 ? ry.ToFloat < 0 : true) throw Fail();
                    Mark();
                    return Zero;
                }
                return Formula.NewF2(Bivariate.Power, x, y);
            }
            if (rx != null && ry != null) {
                var v = Pow(rx, ry);
                // 2^3 = 8 folds. 2^(1/2) stays a power unless the numeric pass is on, though at
                // Full ReduceSurd may still rewrite it.
                if (!IsExact(rx) || !IsExact(ry) || IsExact(v) || numeric) { Mark(); return Num(v); }
                if (full) {
                    var surd = ReduceSurd(rx, ry);
                    if (surd != null) return surd;
                }
                return Formula.NewF2(Bivariate.Power, x, y);
            }
            // (b^e)^n = b^(e n) for an integer n
            if (ry != null && TryInt(ry, out var n) && IsBinary(x, Bivariate.Power, out var pb, out var pe)) {
                Mark();
                return SimpPower(pb, SimpProductQuiet(new[] { pe, y }));
            }
            if (ry != null && TryInt(ry, out var n2)) {
                // (√x)^(2m) = x^m, so (√x)^4 = x^2; odd powers are left alone.
                if (IsUnary(x, Univariate.Sqrt, out var sarg) && n2 % 2 == 0) {
                    Mark();
                    return SimpPower(sarg, Num(RA(n2 / 2, 1)));
                }
                // (-x)^n is x^n for even n and -(x^n) for odd n.
                if (IsUnary(x, Univariate.Neg, out var narg)) {
                    Mark();
                    var pw = SimpPower(narg, y);
                    return n2 % 2 == 0 ? pw : Negate(pw);
                }
                // At Full an integer power is distributed over a product: (2x)^3 becomes 2^3·x^3 =
                // 8x^3.
                if (full && x is Formula.Product xp) {
                    Mark();
                    var factors = new List<Formula>();
                    foreach (var fct in xp.item) factors.Add(SimpPower(fct, y));
                    return SimpProductQuiet(factors.ToArray());
                }
            }
            return Formula.NewF2(Bivariate.Power, x, y);
        }

        /// <summary>
        /// r^(1/q) for a positive rational r without an exact root, written as k * m^(1/q) with the
        /// largest k possible and an integer m: √8 = 2√2, √(1/2) = (1/2)√2.
        /// </summary>
        Formula ReduceSurd(Result rx, Result ry) {
            if (!TryRational(rx, out var b) || !TryRational(ry, out var e)) return null;
            // Only the roots 1/2 to 1/6 of positive bases are reduced.
            if (b.N <= 0 || e.N != 1 || e.D < 2 || e.D > 6) return null;
            int q = e.D;
            long m;
            try {
                // b^(1/q) = (b.N·b.D^(q-1))^(1/q) / b.D, so m is the integer under the root. For b
                // = 1/2 and q = 2, m = 1·2 = 2, giving (1/2)·√2.
                m = b.N;
                for (int i = 1; i < q; i++) m = checked(m * b.D);
            }
            catch (OverflowException) { return null; }
            if (m > int.MaxValue) return null;
            long k = 1;
            var rest = m;
            // Takes out every p^q factor by trial division. For m = 8 and q = 2 the factor 4 is
            // removed once, leaving k = 2 and rest = 2, so √8 = 2·2^(1/2). The search stops at p =
            // 100000, and any larger factor stays in rest.
            for (long p = 2; p * p <= rest && p < 100000; p++) {
                long pq = 1;
                for (int i = 0; i < q; i++) pq *= p;
                while (rest % pq == 0) { rest /= pq; k *= p; }
            }
            // With nothing taken out and no denominator, the power is left as it is and nothing is
            // marked.
            if (k == 1 && b.D == 1) return null;
            Mark();
            var coefficient = Num(RA(k, b.D));
            // When rest is 1 the root came out whole, and only the coefficient k/b.D remains.
            var radical = rest == 1 ? One : Formula.NewF2(Bivariate.Power, Num(RA(rest, 1)), Num(RA(1, q)));
            if (IsOne(radical)) return coefficient;
            return Formula.NewProduct(ToList(new[] { coefficient, radical }));
        }

        static bool IsReal(Result r) { return r.Tag == 0 || r.Tag == 1; }

        static bool IsPureImaginary(Result r) {
            if (r.Tag == 2) { var c = ((Result.ComplexResult)r).Item; return c.Real == 0 && c.Imaginary != 0; }
            if (r.Tag == 3) { var c = (Result.ComplexRationalResult)r; return c.re.N == 0 && c.im.N != 0; }
            return false;
        }

        /// <summary>The two numbers of a sum are a real and an imaginary number: 3 + 4i.</summary>
        static bool ComplexNotation(List<Formula> terms) {
            Result a = null, b = null;
            // Looks at the first and last number of the list; SimpSum calls it only when there are
            // exactly two.
            foreach (var t in terms) { var r = AsResult(t); if (r == null) continue; if (a == null) a = r; else b = r; }
            return a != null && b != null && (IsReal(a) && IsPureImaginary(b) || IsPureImaginary(a) && IsReal(b));
        }

        /// <summary>The two numbers of a product are a real number and i: 4i.</summary>
        static bool ImaginaryNotation(List<Formula> factors) {
            Result a = null, b = null;
            foreach (var t in factors) { var r = AsResult(t); if (r == null) continue; if (a == null) a = r; else b = r; }
            // Only the exact unit i counts, so 4·i is notation while 4·(2i) is a product that gets
            // folded.
            bool IsI(Result r) => r.Tag == 3 && ((Result.ComplexRationalResult)r).re.N == 0 && ((Result.ComplexRationalResult)r).im.N == 1 && ((Result.ComplexRationalResult)r).im.D == 1;
            return a != null && b != null && (IsReal(a) && IsI(b) || IsI(a) && IsReal(b));
        }

        // ------------------------------------------------------------------ sums

        /// <summary>
        /// A term split as coefficient times the rest: 3x = (3, x), -x = (-1, x), x/2 = (1/2, x).
        /// </summary>
        Tuple<Result, Formula> SplitTerm(Formula t) {
            if (t is Formula.Product p && p.item.Length >= 2) {
                // The (single) number of a simplified product may stand anywhere at Light: x·2.
                Result c = null;
                var others = new List<Formula>();
                foreach (var x in p.item) {
                    var xr = AsResult(x);
                    // Only the first number is taken as the coefficient; any later number stays in
                    // the rest.
                    if (xr != null && c == null) c = xr; else others.Add(x);
                }
                if (c != null) {
                    var rest = others.Count == 1 ? others[0] : Formula.NewProduct(ToList(others));
                    return new Tuple<Result, Formula>(c, rest);
                }
            }
            if (IsUnary(t, Univariate.Neg, out var inner)) {
                var s = SplitTerm(inner);
                // A negated term splits as its inner term with the coefficient negated: -(3x)
                // gives (-3, x).
                return new Tuple<Result, Formula>(-s.Item1, s.Item2);
            }
            // At Light, x/2 and (3x)/4 split as (1/2, x) and (3/4, x), so they can meet other x
            // terms. At Full, divisions have already become powers.
            if (!full && IsBinary(t, Bivariate.Divide, out var num, out var den) && AsResult(den) is Result d && !IsZero(d)) {
                var s = SplitTerm(num);
                return new Tuple<Result, Formula>(Div(s.Item1, d), s.Item2);
            }
            return new Tuple<Result, Formula>(Result.NewRA(new Rational(1, 1)), t);
        }

        /// <summary>
        /// Rebuilds coefficient·key with the number first, flattening a product key: 5 with x·y
        /// gives 5·x·y. At Light, -1 is written as a minus sign: -x.
        /// </summary>
        Formula Scale(Result c, Formula key) {
            if (IsOne(c)) return key;
            if (!full && IsMinusOne(c)) return Formula.NewF1(Univariate.Neg, key);
            var factors = new List<Formula> { Num(c) };
            if (key is Formula.Product kp) factors.AddRange(kp.item); else factors.Add(key);
            return Formula.NewProduct(ToList(factors));
        }

        Formula SimpSum(FSharpList<Formula> terms) {
            // Flatten; a minus in front of a bracket, or a number in front of a bracket at Full,
            // is multiplied out so that the terms can meet the others.
            var flat = new List<Formula>();
            foreach (var t in terms) AddTerm(flat, t);

            // Numbers
            var items = new List<Formula>();
            // All numbers are added into the place of the first one, which keeps the author's
            // order at Light: 2 + x + 3 becomes 5 + x.
            int numberAt = -1; Result total = null; int numberCount = 0;
            foreach (var t in flat) {
                var r = AsResult(t);
                if (r != null) {
                    numberCount++;
                    if (total == null) { total = r; numberAt = items.Count; items.Add(t); }
                    else total = Add(total, r);
                }
                else items.Add(t);
            }
            if (numberCount > 1) {
                // 3 + 4i is how a complex number is written.
                if (!(numberCount == 2 && ComplexNotation(flat))) Mark();
                items[numberAt] = Num(total);
            }
            // A zero total is dropped, so x + 2 - 2 and x + 0 both become x, and this counts.
            if (total != null && IsZero(total)) { Mark(); items.RemoveAt(numberAt); }

            // Like terms
            var keys = new List<Tuple<Result, Formula>>();
            var result = new List<Formula>();
            var slots = new List<int>();
            var merged = new List<bool>();
            foreach (var t in items) {
                // Each non-number term is split into coefficient and rest. A later term with the
                // same rest (by Same) is added into the first one's coefficient and dropped, so 2x
                // + y + 3x becomes 5x + y, with 5x in the place of 2x.
                if (t is Formula.Result) { result.Add(t); keys.Add(null); merged.Add(false); continue; }
                var s = SplitTerm(t);
                int found = -1;
                for (int i = 0; i < keys.Count; i++)
                    if (keys[i] != null && Same(keys[i].Item2, s.Item2)) { found = i; break; }
                if (found < 0) { result.Add(t); keys.Add(s); merged.Add(false); }
                else {
                    Mark();
                    keys[found] = new Tuple<Result, Formula>(Add(keys[found].Item1, s.Item1), s.Item2);
                    merged[found] = true;
                }
            }
            var final = new List<Formula>();
            for (int i = 0; i < result.Count; i++) {
                // Unmerged terms keep their original node, and only merged ones are rebuilt by
                // Scale. A merged coefficient of zero removes the term, so x - x leaves nothing.
                if (keys[i] == null || !merged[i]) { final.Add(result[i]); continue; }
                if (IsZero(keys[i].Item1)) continue;
                final.Add(Scale(keys[i].Item1, keys[i].Item2));
            }
            // At Full the terms are sorted by CompareTerms: highest degree first, numbers last.
            if (full) final.Sort(CompareTerms);
            // When every term cancelled, the empty sum is 0; a single remaining term is returned
            // without a Sum node.
            if (final.Count == 0) return Zero;
            if (final.Count == 1) return final[0];
            return Formula.NewSum(ToList(final));
        }

        void AddTerm(List<Formula> flat, Formula t) {
            // Nested sums are flattened recursively, so the terms of inner brackets join the outer
            // sum.
            if (t is Formula.Sum s) { foreach (var x in s.item) AddTerm(flat, x); return; }
            // At Light, -(a + b) is spread as -a, -b with marking paused, so only what later
            // combines is counted.
            if (!full && IsUnary(t, Univariate.Neg, out var inner) && inner is Formula.Sum ns) {
                tracker.paused++;
                try { foreach (var x in ns.item) AddTerm(flat, Negate(x)); }
                finally { tracker.paused--; }
                return;
            }
            // At Full a number times a bracket is multiplied out term by term, quietly: 3(x + 2)
            // gives the terms 3x and 6.
            if (full && t is Formula.Product p && p.item.Length == 2 && AsResult(p.item.Head) is Result c && p.item.Tail.Head is Formula.Sum ps) {
                tracker.paused++;
                try { foreach (var x in ps.item) AddTerm(flat, SimpProduct(ToList(new[] { Num(c), x }))); }
                finally { tracker.paused--; }
                return;
            }
            flat.Add(t);
        }

        // ------------------------------------------------------------------ products

        Tuple<Formula, Formula> SplitPower(Formula f) {
            // A factor that is not a power has exponent 1, so x and x^2 share the base x and can
            // merge.
            if (IsBinary(f, Bivariate.Power, out var b, out var e)) return new Tuple<Formula, Formula>(b, e);
            return new Tuple<Formula, Formula>(f, One);
        }

        /// <summary>SimpProduct without recording the notation changes it makes.</summary>
        Formula SimpProductQuiet(Formula[] factors) {
            tracker.paused++;
            try { return SimpProduct(ToList(factors)); }
            finally { tracker.paused--; }
        }

        Formula SimpProduct(FSharpList<Formula> factors) {
            var flat = new List<Formula>();
            // Counts the minus signs pulled out of factors at Light, flipping with each one; it is
            // applied to the coefficient at the end.
            bool negative = false;
            foreach (var f in factors) AddFactor(flat, f, ref negative);

            // Numbers
            var items = new List<Formula>();
            Result coefficient = null; int numberCount = 0;
            foreach (var f in flat) {
                var r = AsResult(f);
                if (r != null) {
                    numberCount++;
                    // The first number's node holds the coefficient's place in items; later
                    // numbers are multiplied into it and dropped.
                    if (coefficient == null) { coefficient = r; items.Add(f); }
                    else coefficient = Mul(coefficient, r);
                }
                else items.Add(f);
            }
            // Folding numbers counts, except for a real number next to i, which is how 4i is
            // written.
            if (numberCount > 1 && !(numberCount == 2 && ImaginaryNotation(flat))) Mark();
            // A zero coefficient makes the whole product 0 at once, whatever the other factors
            // are: 0·x = 0.
            if (coefficient != null && IsZero(coefficient)) { Mark(); return Num(coefficient); }

            // Like factors: x x = x^2, x^a x^b = x^(a+b)
            var bases = new List<Tuple<Formula, Formula>>();
            var result = new List<Formula>();
            var merged = new List<bool>();
            foreach (var f in items) {
                if (f is Formula.Result) { result.Add(f); bases.Add(null); merged.Add(false); continue; }
                var s = SplitPower(f);
                int found = -1;
                for (int i = 0; i < bases.Count; i++)
                    if (bases[i] != null && Same(bases[i].Item1, s.Item1)) { found = i; break; }
                if (found < 0) { result.Add(f); bases.Add(s); merged.Add(false); }
                else {
                    Mark();
                    // The exponents are collected into an unsimplified Sum, so x·x^2 gives base x
                    // with exponent 1 + 2, simplified below.
                    bases[found] = new Tuple<Formula, Formula>(s.Item1, Formula.NewSum(ToList(new[] { bases[found].Item2, s.Item2 })));
                    merged[found] = true;
                }
            }
            var final = new List<Formula>();
            for (int i = 0; i < result.Count; i++) {
                if (bases[i] == null || !merged[i]) { final.Add(result[i]); continue; }
                Formula combined;
                tracker.paused++;
                // The combined power is simplified quietly because the merge has already been
                // marked: x·x gives SimpPower(x, 1 + 1) = x^2.
                try { combined = SimpPower(bases[i].Item1, Simp(bases[i].Item2)); }
                finally { tracker.paused--; }
                var cr = AsResult(combined);
                if (cr != null) {
                    // x^a x^(-a) = 1, √2 √2 = 2: the number joins the coefficient.
                    if (coefficient == null) { coefficient = cr; final.Insert(0, combined); }
                    else coefficient = Mul(coefficient, cr);
                    continue;
                }
                // A combined power can come back as a product, for example a power of a product
                // distributed at Full. Its numbers join the coefficient and its other factors
                // become separate factors.
                if (combined is Formula.Product cp) {
                    foreach (var x in cp.item) {
                        var xr = AsResult(x);
                        if (xr != null) {
                            if (coefficient == null) { coefficient = xr; final.Insert(0, x); }
                            else coefficient = Mul(coefficient, xr);
                        }
                        else final.Add(x);
                    }
                    continue;
                }
                final.Add(combined);
            }
            // Pulled-out minus signs flip the coefficient. With no number at all the coefficient
            // becomes -1, so x·(-y) at Light gets coefficient -1.
            if (negative) coefficient = coefficient == null ? Result.NewRA(new Rational(-1, 1)) : Normalize(-coefficient);

            // Put the coefficient back: at the place of the first number (Light), in front (Full).
            var others = new List<Formula>();
            foreach (var f in final) if (!(f is Formula.Result)) others.Add(f);
            // Checked again because merged powers can bring new numbers into the coefficient.
            if (coefficient != null && IsZero(coefficient)) { Mark(); return Num(coefficient); }
            if (full) {
                // At Full the factors are sorted by base, then exponent. The coefficient goes in
                // front and is left out when it is 1; dropping a 1 that was written counts.
                others.Sort(CompareFactors);
                if (others.Count == 0) return coefficient == null ? One : Num(coefficient);
                if (coefficient != null && !IsOne(coefficient)) others.Insert(0, Num(coefficient));
                else if (coefficient != null && numberCount > 0) Mark();
                return others.Count == 1 ? others[0] : Formula.NewProduct(ToList(others));
            }
            if (coefficient == null) {
                return others.Count == 0 ? One : others.Count == 1 ? others[0] : Formula.NewProduct(ToList(others));
            }
            if (others.Count == 0) return Num(coefficient);
            // 1·x drops the 1 and counts. A coefficient of 1 that came only from merged powers is
            // dropped without a further Mark, since the merge was already marked.
            if (IsOne(coefficient)) {
                if (numberCount > 0) Mark();
                return others.Count == 1 ? others[0] : Formula.NewProduct(ToList(others));
            }
            // At Light an exact coefficient of -1 becomes a minus sign: -1·x is written -x. It
            // counts only when a written number was replaced, not when the minus came from
            // pulled-out signs, which AddFactor already marked.
            if (IsMinusOne(coefficient) && IsExact(coefficient)) {
                if (numberCount > 0 && !negative) Mark();
                var body = others.Count == 1 ? others[0] : Formula.NewProduct(ToList(others));
                return Formula.NewF1(Univariate.Neg, body);
            }
            // Otherwise the coefficient takes the place of the first number in the author's order,
            // so x·2·y·3 becomes x·6·y. A coefficient that came only from merged powers was
            // already inserted in front.
            var withCoefficient = new List<Formula>();
            bool placed = false;
            foreach (var f in final) {
                if (f is Formula.Result) {
                    if (!placed) { withCoefficient.Add(Num(coefficient)); placed = true; }
                }
                else withCoefficient.Add(f);
            }
            // With no number node left in final, the coefficient goes in front.
            if (!placed) withCoefficient.Insert(0, Num(coefficient));
            return Formula.NewProduct(ToList(withCoefficient));
        }

        void AddFactor(List<Formula> flat, Formula f, ref bool negative) {
            // Nested products are flattened recursively.
            if (f is Formula.Product p) {
                foreach (var x in p.item) AddFactor(flat, x, ref negative);
                return;
            }
            // At Light a negated factor is unwrapped and its sign carried in negative, so
            // 2·(-x)·(-y) flips twice and leaves negative false.
            if (!full && IsUnary(f, Univariate.Neg, out var inner)) {
                // x(-y) = -(xy)
                Mark();
                negative = !negative;
                AddFactor(flat, inner, ref negative);
                return;
            }
            flat.Add(f);
        }

        // ------------------------------------------------------------------ canonical order (Full)

        static int Rank(Formula f) {
            // The order of node kinds used for sorting: numbers, data-free nodes such as π and e,
            // variables, unary functions, binary functions, sums, products, then every other kind.
            switch (f) {
                case Formula.Result _: return 0;
                case Formula.Var _: return 2;
                case Formula.UnaryFormula _: return 4;
                case Formula.BinaryFormula _: return 5;
                case Formula.Sum _: return 6;
                case Formula.Product _: return 7;
                default: return f.GetType() == typeof(Formula) ? 1 : 8;
            }
        }

        /// <summary>A total order on formulas: numbers, π and e, variables (alphabetical), functions ...</summary>
        internal static int CompareFormulas(Formula a, Formula b) {
            int c = Rank(a).CompareTo(Rank(b));
            if (c != 0) return c;
            switch (a) {
                case Formula.Result ra:
                    // Numbers compare by the real part, then the imaginary part, of their complex
                    // value, so an exact number and a float of equal value compare equal.
                    return ra.Item.AsComplex.Real.CompareTo(((Formula.Result)b).Item.AsComplex.Real) is int cr && cr != 0
                        ? cr : ra.Item.AsComplex.Imaginary.CompareTo(((Formula.Result)b).Item.AsComplex.Imaginary);
                case Formula.Var va: {
                        var x = va.item; var y = ((Formula.Var)b).item;
                        // Variables compare without case first, then by case, giving a < B < b.
                        var lx = char.ToLowerInvariant(x); var ly = char.ToLowerInvariant(y);
                        return lx != ly ? lx.CompareTo(ly) : x.CompareTo(y);
                    }
                case Formula.UnaryFormula ua: {
                        var ub = (Formula.UnaryFormula)b;
                        // Functions of the same kind compare by their enum value first, then by
                        // argument.
                        c = ((int)ua.item1).CompareTo((int)ub.item1);
                        return c != 0 ? c : CompareFormulas(ua.item2, ub.item2);
                    }
                case Formula.BinaryFormula ba: {
                        var bb = (Formula.BinaryFormula)b;
                        c = ((int)ba.item1).CompareTo((int)bb.item1);
                        if (c != 0) return c;
                        c = CompareFormulas(ba.item2, bb.item2);
                        return c != 0 ? c : CompareFormulas(ba.item3, bb.item3);
                    }
                case Formula.Sum sa: return CompareLists(sa.item, ((Formula.Sum)b).item);
                case Formula.Product pa: return CompareLists(pa.item, ((Formula.Product)b).item);
                default:
                    if (a.GetType() == typeof(Formula)) return a.Tag.CompareTo(b.Tag);
                    // Other node kinds fall back to an ordinal comparison of their string forms.
                    return string.CompareOrdinal(a.ToString(), b.ToString());
            }
        }

        static int CompareLists(FSharpList<Formula> a, FSharpList<Formula> b) {
            while (!a.IsEmpty && !b.IsEmpty) {
                var c = CompareFormulas(a.Head, b.Head);
                if (c != 0) return c;
                a = a.Tail; b = b.Tail;
            }
            // Lexicographic order: a list that is a prefix of the other comes first.
            return a.IsEmpty ? (b.IsEmpty ? 0 : -1) : 1;
        }

        /// <summary>Factors by base, then by exponent.</summary>
        int CompareFactors(Formula a, Formula b) {
            var sa = SplitPower(a); var sb = SplitPower(b);
            var c = CompareFormulas(sa.Item1, sb.Item1);
            return c != 0 ? c : CompareFormulas(sa.Item2, sb.Item2);
        }

        /// <summary>
        /// Total degree as a double: x^2·y has degree 3 and x^(1/2) has 0.5. A power with a
        /// non-numeric exponent, or any other node with variables, counts as 1; numbers count as 0.
        /// </summary>
        static double Degree(Formula f) {
            switch (f) {
                case Formula.Result _: return 0;
                case Formula.Var _: return 1;
                case Formula.Product p: {
                        double d = 0;
                        foreach (var x in p.item) d += Degree(x);
                        return d;
                    }
                case Formula.BinaryFormula b when b.item1 == Bivariate.Power: {
                        var e = AsResult(b.item3);
                        if (e != null && e.TryToFloat.IsSome) return Degree(b.item2) * e.TryToFloat.Item;
                        return HasVariables(f) ? 1 : 0;
                    }
                default: return HasVariables(f) ? 1 : 0;
            }
        }

        /// <summary>Terms by degree (highest first), then by what multiplies the coefficient; numbers last.</summary>
        int CompareTerms(Formula a, Formula b) {
            // A number sorts after every other term, and two numbers compare equal.
            bool na = a is Formula.Result, nb = b is Formula.Result;
            if (na != nb) return na ? 1 : -1;
            if (na) return 0;
            var da = Degree(a); var db = Degree(b);
            if (da != db) return db.CompareTo(da);
            // Equal degrees are ordered by the part without the coefficient, so x^2 + 2y + x + 3
            // sorts as x^2 + x + 2y + 3.
            return CompareFormulas(SplitTerm(a).Item2, SplitTerm(b).Item2);
        }

        // ------------------------------------------------------------------ writing back (Full)

        /// <summary>
        /// Writes the canonical form of Full with fractions, square roots and minus signs:
        /// 3 x y^-1 = 3x/y, x^(1/2) = √x, -1 x = -x, (1/2) x = x/2.
        /// </summary>
        internal Formula Present(Formula f) {
            switch (f) {
                case Formula.Result _:
                case Formula.Var _:
                    return f;
                case Formula.UnaryFormula u:
                    return Formula.NewF1(u.item1, Present(u.item2));
                case Formula.BinaryFormula b when b.item1 == Bivariate.Power:
                    // A bare power is presented as a product of one factor, so a negative exponent
                    // becomes a fraction: x^-1 becomes 1/x.
                    return PresentProduct(ToList(new[] { f }));
                case Formula.BinaryFormula b:
                    return Formula.NewF2(b.item1, Present(b.item2), Present(b.item3));
                case Formula.Sum s:
                    // Terms keep their order, and each is presented on its own, so a -1·x term
                    // becomes -x.
                    return Formula.NewSum(ListModule.Map(FuncConvert.FromFunc<Formula, Formula>(Present), s.item));
                case Formula.Product p:
                    return PresentProduct(p.item);
                case Formula.Let l:
                    return Formula.NewLet(l.item1, Present(l.item2), Present(l.item3));
                case Formula.FixedPoint fp:
                    return Formula.NewFixedPoint(fp.item1, Present(fp.item2), Present(fp._initial));
                case Formula.Root rt:
                    return Formula.NewRoot(rt.item1, Present(rt.item2), Present(rt._l), Present(rt._u));
                case Formula.SumF sf:
                    return Formula.NewSumF(sf.item1, Present(sf.item2), Present(sf._l), Present(sf._u));
                case Formula.Integral it:
                    return Formula.NewIntegral(it.item1, Present(it.item2), Present(it._l), Present(it._y));
                case Formula.NamedFunction nf:
                    return Formula.NewNamedFunction(nf._name, Present(nf._argument));
                case Formula.Derivative d:
                    return Formula.NewDerivative(d.item1, Present(d.item2));
                default:
                    return f;
            }
        }

        /// <summary>
        /// Exponent 1 disappears and 1/2 becomes a square root, so 2^(1/2) becomes √2; other
        /// exponents stay as powers of the presented base.
        /// </summary>
        Formula PresentPower(Formula b, Result e) {
            var pb = Present(b);
            if (IsOne(e)) return pb;
            if (TryRational(e, out var q) && q.N == 1 && q.D == 2) return Formula.NewF1(Univariate.Sqrt, pb);
            return Formula.NewF2(Bivariate.Power, pb, Formula.NewResult(e));
        }

        /// <summary>
        /// Sorts the factors three ways: numbers are multiplied into one coefficient, powers with a
        /// negative real number exponent go below the fraction bar with the exponent made positive,
        /// and the rest stay above. For example, 3·x·y^-1 has coefficient 3, numerator x and
        /// denominator y, giving 3x/y.
        /// </summary>
        Formula PresentProduct(FSharpList<Formula> factors) {
            Result coefficient = Result.NewRA(new Rational(1, 1));
            var numerator = new List<Formula>();
            var denominator = new List<Formula>();
            foreach (var f in factors) {
                var r = AsResult(f);
                if (r != null) { coefficient = Mul(coefficient, r); continue; }
                if (IsBinary(f, Bivariate.Power, out var b, out var e)) {
                    var re = AsResult(e);
                    if (re != null && (re.Tag == 0 || re.Tag == 1) && re.ToFloat < 0) {
                        denominator.Add(PresentPower(b, Normalize(-re)));
                        continue;
                    }
                    if (re != null) { numerator.Add(PresentPower(b, re)); continue; }
                    // A symbolic exponent stays a power in the numerator, with base and exponent
                    // each presented.
                    numerator.Add(Formula.NewF2(Bivariate.Power, Present(b), Present(e)));
                    continue;
                }
                numerator.Add(Present(f));
            }
            bool negative = false;
            Formula numeratorCoefficient = null, denominatorCoefficient = null;
            // A rational coefficient p/q is split: |p| goes above unless it is 1 and other factors
            // exist, q goes below when it is not 1, and the sign is set aside. So (1/2)·x gives
            // x/2, and -1·x gives x with negative set.
            if (TryRational(coefficient, out var q)) {
                negative = q.N < 0;
                var absN = Math.Abs((long)q.N);
                if (absN != 1 || numerator.Count == 0) numeratorCoefficient = Num(RA(absN, 1));
                if (q.D != 1) denominatorCoefficient = Num(RA(q.D, 1));
            }
            else if (coefficient.Tag == 0 && coefficient.ToFloat < 0) {
                negative = true;
                if (coefficient.ToFloat != -1.0 || numerator.Count == 0) numeratorCoefficient = Num(-coefficient);
            }
            else if (!IsOne(coefficient) || numerator.Count == 0) numeratorCoefficient = Num(coefficient);

            if (numeratorCoefficient != null) numerator.Insert(0, numeratorCoefficient);
            if (denominatorCoefficient != null) denominator.Insert(0, denominatorCoefficient);
            Formula top = numerator.Count == 0 ? One : numerator.Count == 1 ? numerator[0] : Formula.NewProduct(ToList(numerator));
            Formula whole = top;
            if (denominator.Count > 0) {
                Formula bottom = denominator.Count == 1 ? denominator[0] : Formula.NewProduct(ToList(denominator));
                whole = Formula.NewF2(Bivariate.Divide, top, bottom);
            }
            if (!negative) return whole;
            // A lone negative coefficient stays a negative number: -3x.
            if (denominator.Count == 0 && numeratorCoefficient != null && whole is Formula.Product wp) {
                // The sign goes back into the leading number, so -3·x is written as the product
                // (-3)·x rather than -(3x).
                return Formula.NewProduct(FSharpList<Formula>.Cons(Num(-AsResult(wp.item.Head)), wp.item.Tail));
            }
            // A bare number takes the sign directly; everything else, fractions included, gets a
            // leading minus: -x, -(x/2).
            if (whole is Formula.Result wr) return Num(-wr.Item);
            return Formula.NewF1(Univariate.Neg, whole);
        }
    }
}
