/*
 * Decides whether two formulas are equal and answers True, False or Unknown, with random sampling
 * as a fallback when the answer is Unknown. symbolicEqualityTest fully simplifies both formulas
 * and canonicalizes them, so that operands of sums, products and symmetric operators appear in
 * sorted order. It then hands them to simpSymEqTest, which compares them by structure, cancels
 * shared summands or factors, and calls back into symbolicEqualityTest on what remains.
 * tryHybridEqualityTest runs the symbolic test and, on Unknown, evaluates the pair that the
 * Unknown carries at random inputs through probablyEqCounted. SymEqResult is the three-case result
 * type, with value equality and ordering over its case and formulas.
 */
namespace Mathematics.SymbolicAlgebra
{
    using System;
    using Mathematics.Results;
    using Mathematics.SymbolicAlgebra.Simplification;
    using RV = Mathematics.Results.Rational;
    using Formula = Formulas.Formula;
    using Microsoft.FSharp.Core;
    using Microsoft.FSharp.Collections;

    public static partial class Equality
    {
        /// <summary>
        /// Samples random inputs until two evaluations agree or the tries run out. It returns Some
        /// true after two agreements, Some false as soon as f1 has a value but f2 has none or an
        /// unequal one, and None when tries reach zero first. A sample where f1 has no value is
        /// skipped but still uses a try. Example with tries 1000 and no successes: if the first two
        /// samples agree, successesSoFar reaches 2 and Some true returns with 998 tries left.
        /// </summary>
        internal static FSharpValueOption<bool> probablyEqCounted(Formula f1, Formula f2, int tries, int successesSoFar)
        {
            while (true)
            {
                // Two agreeing samples are enough to report equality. This check comes first, so a
                // caller passing 2 or more gets Some true without any sampling.
                if (successesSoFar >= 2)
                {
                    return FSharpValueOption<bool>.NewValueSome(true);
                }

                // Out of tries with fewer than two agreements means undecided. This includes tries
                // of zero or less on entry.
                if (tries <= 0)
                {
                    return FSharpValueOption<bool>.ValueNone;
                }

                // One input set covers the variables of both formulas, so both are evaluated at
                // the same point. The remaining try count is passed along as well.
                var inputs = Inputs.Random(f1.Variables + f2.Variables, tries);

                var value1 = Evaluation.Formula.eval(inputs, f1);

                // When f1 has no value at this point, the sample counts as neither a success nor a
                // failure and falls through to the decrement at the end of the loop.
                if (value1.IsSome)
                {
                    var value2 = Evaluation.Formula.eval(inputs, f2);

                    // Values are compared with Result.approx rather than exact equality, so small
                    // rounding differences in evaluation do not break agreement.
                    if (value2.IsSome && Result.approx(value1.Value, value2.Value))
                    {
                        successesSoFar = successesSoFar + 1;
                        tries = tries - 1;
                        continue;
                    }

                    // f1 had a value but f2 had none or a different one. A single such sample
                    // settles the answer as not equal, whatever agreements came before.
                    return FSharpValueOption<bool>.NewValueSome(false);
                }

                tries = tries - 1;
            }
        }

        /// <summary>
        /// Returns indices (i, j) for the first element of first, in list order, that structurally
        /// equals some element of second, with j the first such position in second. It returns None
        /// (null) when the lists share no element. For first [a; b] and second [c; b; a], a is
        /// checked first and matches at position 2, giving (0, 2).
        /// </summary>
        internal static FSharpOption<Tuple<int, int>> FindFirstMatchingPair(FSharpList<Formula> first, FSharpList<Formula> second)
        {
            FSharpOption<Tuple<int, int>> found = null;

            foreach (var pair in ListModule.Indexed(first))
            {
                // Once a pair is found, the rest of the list is still walked but skipped, so the
                // earliest index in first wins.
                if (found != null)
                {
                    continue;
                }

                var index = ListModule.TryFindIndex(FSharpFunc<Formula, bool>.FromConverter(y =>
                    y.Equals(pair.Item2, LanguagePrimitives.GenericEqualityComparer)), second);

                if (index != null)
                {
                    found = FSharpOption<Tuple<int, int>>.Some(new Tuple<int, int>(pair.Item1, index.Value));
                }
            }

            return found;
        }

        /// <summary>
        /// Both formulas must simplify. If either Simplify.simplify call gives None, the result is
        /// Unknown over the original, unsimplified inputs. Otherwise both are canonicalized so that
        /// reordered sums, products and symmetric operators compare equal by structure, and
        /// simpSymEqTest decides. simpSymEqTest calls back into this method for the remainders left
        /// after cancelling, so each remainder is simplified again.
        /// </summary>
        public static SymEqResult symbolicEqualityTest(Formula f1, Formula f2)
        {
            var fsimp1 = Simplify.simplify(SimplificationLevel.Full, f1);
            var fsimp2 = Simplify.simplify(SimplificationLevel.Full, f2);

            if (fsimp1.IsSome && fsimp2.IsSome)
            {
                var simpf1 = CanonicalizeFormula(fsimp1.Value);
                var simpf2 = CanonicalizeFormula(fsimp2.Value);

                return simpSymEqTest(simpf1, simpf2);
            }
            else
            {
                return SymEqResult.NewUnknown(f1, f2);
            }
        }

        /// <summary>
        /// A symbolic False gives Some false and a symbolic True gives Some true; only Unknown
        /// falls back to up to 1000 random samples. The sampled pair is the one stored in the
        /// Unknown, which can be a sub-pair rather than f1 and f2. For two powers with the same
        /// base proven not to be 0, 1 or -1, the question reduces to the exponents, and an Unknown
        /// from that comparison carries only the exponents.
        /// </summary>
        public static FSharpValueOption<bool> tryHybridEqualityTest(Formula f1, Formula f2)
        {
            var result = symbolicEqualityTest(f1, f2);

            // _False is the class of the single False value, so this type test picks out a
            // symbolic False.
            if (result is SymEqResult._False)
            {
                return FSharpValueOption<bool>.NewValueSome(false);
            }

            if (result is SymEqResult.Unknown unknown)
            {
                return probablyEqCounted(unknown.item1, unknown.item2, 1000, 0);
            }

            // Any other result here is True.
            return FSharpValueOption<bool>.NewValueSome(true);
        }

        /// <summary>
        /// Works on formulas that are already simplified and canonicalized. It tries structural
        /// equality first, then the same unary or binary operator on both sides, then sums and
        /// products by cancelling a shared term, and last the leaf cases of numbers, variables and
        /// the constants pi and e. The loop body repeats only after a product with a zero factor
        /// has replaced f2 with 0; every other path returns.
        /// </summary>
        internal static SymEqResult simpSymEqTest(Formula f1, Formula f2)
        {
            // Settles f1 = f2 when one side is a sum, using a + rest = a exactly when rest = 0. It
            // finds term by structure among the summands, removes it and checks that the rest
            // equals 0. For summands [x; y] and term x, the check becomes y against 0, which the
            // variable case answers False. A term not found among the summands gives Unknown over
            // f1 and f2 as they currently stand.
            SymEqResult CancelSummand(Formula term, FSharpList<Formula> summands)
            {
                var index = ListModule.TryFindIndex(FSharpFunc<Formula, bool>.FromConverter(f =>
                    f.Equals(term, LanguagePrimitives.GenericEqualityComparer)), summands);

                if (index == null)
                {
                    return SymEqResult.NewUnknown(f1, f2);
                }

                var i = index.Value;
                // Joins the summands before and after index i into a new sum. A single summand
                // leaves nothing behind, so the rest is 0.
                var rest = summands.Length > 1
                    ? Formula.NewSum(Operators.op_Append(summands.GetSlice(null, FSharpOption<int>.Some(i - 1)),
                        summands.GetSlice(FSharpOption<int>.Some(i + 1), null)))
                    : Formula.NewResult(Result.NewRA(new RV(0, 1)));

                // The rest goes through the full simplify-and-canonicalize path again, since
                // removing a summand can leave a sum that simplifies further.
                return symbolicEqualityTest(rest, Formula.NewResult(Result.NewRA(new RV(0, 1))));
            }

            // Works like CancelSummand but for products. The first factor structurally equal to
            // term is removed and the remaining product is compared with 1, following a * rest = a
            // reducing to rest = 1. A lone factor leaves 1, so the comparison becomes 1 against 1.
            SymEqResult CancelFactor(Formula term, FSharpList<Formula> factors)
            {
                var index = ListModule.TryFindIndex(FSharpFunc<Formula, bool>.FromConverter(f =>
                    f.Equals(term, LanguagePrimitives.GenericEqualityComparer)), factors);

                if (index == null)
                {
                    return SymEqResult.NewUnknown(f1, f2);
                }

                var i = index.Value;
                var rest = factors.Length > 1
                    ? Formula.NewProduct(Operators.op_Append(factors.GetSlice(null, FSharpOption<int>.Some(i - 1)),
                        factors.GetSlice(FSharpOption<int>.Some(i + 1), null)))
                    : Formula.NewResult(Result.NewRA(new RV(1, 1)));

                return symbolicEqualityTest(rest, Formula.NewResult(Result.NewRA(new RV(1, 1))));
            }

            // Only the named constants pi and e count here. Numbers are Result formulas and are
            // handled separately.
            bool IsConstant(Formula f) => f.IsPi || f.IsE;

            while (true)
            {
                // Canonical forms make this the common way equality is found, as with x + y
                // against y + x after sorting.
                if (f1.Equals(f2, LanguagePrimitives.GenericEqualityComparer))
                {
                    return SymEqResult.True;
                }

                // Same unary function on both sides: equal arguments make f(a) equal to f(b).
                // Unequal ones settle nothing, as cos or |.| gives equal values for some
                // (|x-1| against |1-x|), so the pair itself is left Unknown.
                if (f1 is Formula.UnaryFormula uf1 && f2 is Formula.UnaryFormula uf2 && uf1.item1 == uf2.item1)
                {
                    var inner1 = uf1.item2;
                    var inner2 = uf2.item2;

                    return simpSymEqTest(inner1, inner2) is SymEqResult._True ? SymEqResult.True : SymEqResult.NewUnknown(f1, f2);
                }

                // Same binary operator on both sides: each operand pair is compared separately. A
                // match on only one side decides the result only where the operator allows it.
                if (f1 is Formula.BinaryFormula bf1 && f2 is Formula.BinaryFormula bf2 && bf2.item1 == bf1.item1)
                {
                    var func1 = bf1.item1;
                    var left1 = bf1.item2;
                    var left2 = bf2.item2;
                    var right1 = bf1.item3;
                    var right2 = bf2.item3;

                    var lefteq = simpSymEqTest(left1, left2);
                    var righteq = simpSymEqTest(right1, right2);

                    if (lefteq is SymEqResult._True)
                    {
                        if (righteq is SymEqResult._True)
                        {
                            return SymEqResult.True;
                        }
                        else if (IsUnitOrZeroEquivalent(func1, left1))
                        {
                            // Left operands are equal and the operator is Power with a base proven
                            // different from 0, 1 and -1. Then b^m = b^n only when m = n, so the
                            // exponent comparison is the answer.
                            return righteq;
                        }
                        else
                        {
                            return SymEqResult.NewUnknown(f1, f2);
                        }
                    }
                    else
                    {
                        if (righteq is SymEqResult._True)
                        {
                            // Right operands are equal. For Divide, a/c = b/c reduces to a = b,
                            // and for Power with an odd integer exponent, a^n = b^n reduces to a =
                            // b, so the left comparison is the answer. Even exponents stay
                            // Unknown, since (-2)^2 = 2^2.
                            if (IsOddIntegerResult(func1, right1))
                            {
                                return lefteq;
                            }
                            else
                            {
                                return SymEqResult.NewUnknown(f1, f2);
                            }
                        }
                        else
                        {
                            return SymEqResult.NewUnknown(f1, f2);
                        }
                    }
                }

                // A sum on the left is tried before any product check, so a sum compared with a
                // product treats the whole product as one summand to cancel.
                if (f1 is Formula.Sum s1)
                {
                    if (f2 is Formula.Sum s2)
                    {
                        // Two sums are handed to MatchSums with the operands in swapped order, f2 first.
                        return MatchSums(f2, f1, s2.item, s1.item, null);
                    }

                    // f1 = f2 + rest, so equality holds exactly when the other summands of f1 add
                    // up to 0.
                    return CancelSummand(f2, s1.item);
                }

                // Two products: if a factor of f2 tests equal to 0, f2 becomes 0 and the loop
                // restarts. On the next pass CancelFactor looks for that zero among the factors of
                // f1.
                if (f1 is Formula.Product f1p && f2 is Formula.Product f2p)
                {
                    if (ListModule.Exists(FSharpFunc<Formula, bool>.FromConverter(el =>
                        simpSymEqTest(el, Formula.NewResult(Result.NewRA(new RV(0, 1)))).Equals(SymEqResult.True)), f2p.item))
                    {
                        // CancelSummand and CancelFactor capture f2 as a variable, so any Unknown
                        // they return after this point reports f2 as 0.
                        f2 = Formula.NewResult(Result.NewRA(new RV(0, 1)));
                        continue;
                    }

                    // Otherwise the quotient f1 / f2 is simplified and compared with 1. If
                    // simplification gives None, the raw quotient is passed on for
                    // symbolicEqualityTest to simplify again.
                    var quotient = Formula.NewF2(Bivariate.Divide, f1, f2);
                    var simplified = Simplify.simplify(SimplificationLevel.Full, quotient);

                    return symbolicEqualityTest(simplified.IsSome ? simplified.Value : quotient,
                        Formula.NewResult(Result.NewRA(new RV(1, 1))));
                }

                // A product against anything but a sum: f1 = f2 * rest reduces to rest = 1.
                if (f1 is Formula.Product p1 && !(f2 is Formula.Sum))
                {
                    return CancelFactor(f2, p1.item);
                }

                // f1 can still be a product here when f2 is a sum; in that case the whole of f1 is
                // cancelled as one summand of f2.
                if (f2 is Formula.Sum s3)
                {
                    return CancelSummand(f1, s3.item);
                }

                if (f2 is Formula.Product p2)
                {
                    return CancelFactor(f1, p2.item);
                }

                // Only non-matching forms that are neither sums nor products reach this switch,
                // and f1 and f2 are not structurally equal.
                switch (f1)
                {
                    case Formula.Result res1:
                        {
                            if (f2 is Formula.Result res2)
                            {
                                // Two rational numbers are decided by exact rational equality. Any
                                // pair involving another Result case stays Unknown.
                                if (res1.item is Result.RationalCase r1 && res2.item is Result.RationalCase r2)
                                {
                                    return SymEqResult.FromBool(r1.item.Equals(r2.item, LanguagePrimitives.GenericEqualityComparer));
                                }

                                return SymEqResult.NewUnknown(f1, f2);
                            }

                            // A number never matches a bare variable, because the variable can
                            // take other values.
                            if (f2 is Formula.Var)
                            {
                                return SymEqResult.False;
                            }

                            if (IsConstant(f2))
                            {
                                // Pi and e are not rational, so a rational number differs from
                                // both. Other Result cases are left Unknown.
                                return res1.item is Result.RationalCase ? SymEqResult.False : SymEqResult.NewUnknown(f1, f2);
                            }

                            return SymEqResult.NewUnknown(f1, f2);
                        }

                    case Formula.Var var1:
                        {
                            if (f2 is Formula.Var var2)
                            {
                                // Two distinct variables are treated as independent, so x against
                                // y is False.
                                return SymEqResult.FromBool(var1.item == var2.item);
                            }

                            if (f2 is Formula.Result || IsConstant(f2))
                            {
                                return SymEqResult.False;
                            }

                            // A formula that does not contain the variable cannot track it: x
                            // against sin(y) is False, while x against sin(x) stays Unknown.
                            return f2.Variables.Contains(var1.item) ? SymEqResult.NewUnknown(f1, f2) : SymEqResult.False;
                        }

                    default:
                        {
                            // Here f1 is pi or e. Pi against pi was already caught by the
                            // structural check, so two constants that reach this point are pi and
                            // e and differ.
                            if (IsConstant(f1))
                            {
                                if (f2 is Formula.Result res)
                                {
                                    return res.item is Result.RationalCase ? SymEqResult.False : SymEqResult.NewUnknown(f1, f2);
                                }

                                if (f2 is Formula.Var || IsConstant(f2))
                                {
                                    return SymEqResult.False;
                                }

                                return SymEqResult.NewUnknown(f1, f2);
                            }

                            // Same containment rule as the variable case, with the sides swapped.
                            if (f2 is Formula.Var vr)
                            {
                                return f1.Variables.Contains(vr.item) ? SymEqResult.NewUnknown(f1, f2) : SymEqResult.False;
                            }

                            // Everything else, such as two different unary operators, is left
                            // Unknown.
                            return SymEqResult.NewUnknown(f1, f2);
                        }
                }
            }
        }

        #region helper functions
        /// <summary>
        /// Returns true only for Power, and only when simpSymEqTest proves the first operand
        /// differs from 0, 1 and -1. Those three are the bases for which equal powers can come from
        /// different exponents, as in 1^2 = 1^3 or (-1)^2 = (-1)^4. An Unknown against any of the
        /// three counts as not proven. Operators not listed raise MatchFailureException, so a new
        /// Bivariate case needs a branch here.
        /// </summary>
        internal static bool IsUnitOrZeroEquivalent(Bivariate b, Formula fst)
        {
            switch (b)
            {
                case Bivariate.Power:
                    return simpSymEqTest(fst, Formula.NewResult(Result.NewRA(new RV(0, 1)))).Equals(SymEqResult.False)
                        && simpSymEqTest(fst, Formula.NewResult(Result.NewRA(new RV(1, 1)))).Equals(SymEqResult.False)
                        && simpSymEqTest(fst, Formulas.NumericLiteralZ.FromInt32(-1)).Equals(SymEqResult.False);
                case Bivariate.Divide:
                case Bivariate.LogBase:
                case Bivariate.Choose:
                case Bivariate.Atan2:
                case Bivariate.GCD:
                case Bivariate.Max:
                case Bivariate.Min:
                    return false;
                default:
                    throw new MatchFailureException("D:\\a\\1\\s\\Mathematics\\SymbolicAlgebra\\Equality.fs", 75, 26);
            }
        }

        /// <summary>
        /// Says whether a shared right operand lets the equality of the left operands decide. This
        /// is always so for Divide, and for Power only when the exponent is a Result with an
        /// integer value whose remainder mod 2 is 1. That remainder is 1 for 3 but -1 for -3, so
        /// negative odd exponents return false. The other listed operators return false, and
        /// unlisted ones raise MatchFailureException.
        /// </summary>
        internal static bool IsOddIntegerResult(Bivariate b, Formula snd)
        {
            switch (b)
            {
                case Bivariate.Divide:
                    return true;
                case Bivariate.Power:
                    if (snd is Formula.Result res)
                    {
                        var n = ResultAPs.AsMaybeInt(res.item);

                        if (n != null && n.Value % 2 == 1)
                        {
                            return true;
                        }
                    }

                    return false;
                case Bivariate.LogBase:
                case Bivariate.Choose:
                case Bivariate.Atan2:
                case Bivariate.GCD:
                case Bivariate.Max:
                case Bivariate.Min:
                    return false;
                default:
                    throw new MatchFailureException("D:\\a\\1\\s\\Mathematics\\SymbolicAlgebra\\Equality.fs", 87, 26);
            }
        }
        #endregion
        /// <summary>
        /// Rebuilds a formula bottom-up so that operand order no longer matters for structural
        /// equality. Sums and products get their canonicalized children sorted, and symmetric
        /// binary operators get their two operands sorted, both by the generic structural ordering
        /// of Formula. Other compound forms keep their operand order and only canonicalize their
        /// sub-formulas. As a result, y + x and x + y come out with the same sorted operand list.
        /// </summary>
        internal static Formula CanonicalizeFormula(Formula _arg1)
        {
            // Wraps this method as an F# function for ListModule.Map and for the Statistical
            // transform.
            var simprec = FSharpFunc<Formula, Formula>.FromConverter(x => CanonicalizeFormula(x));

            switch (_arg1)
            {
                case Formula.UnaryFormula f1:
                    {
                        var uni = f1.item1;

                        var fun = f1.item2;

                        return Formula.NewF1(uni, CanonicalizeFormula(fun));
                    }

                case Formula.BinaryFormula f2:
                    {
                        var fun = f2.item3;

                        var funarg = f2.item2;

                        var biv = f2.item1;

                        // Sorting a two-element array puts the smaller operand first, so op(b, a)
                        // and op(a, b) give the same formula for a symmetric operator.
                        if (BivariateModule.isSymmetric(biv))
                        {
                            var sorted_lr = ArrayModule.Sort(new[] { CanonicalizeFormula(funarg), CanonicalizeFormula(fun) });

                            return Formula.NewF2(biv, sorted_lr[0], sorted_lr[1]);
                        }
                        else
                        {
                            return Formula.NewF2(biv, CanonicalizeFormula(funarg), CanonicalizeFormula(fun));
                        }
                    }

                case Formula.Sum fm1:
                    {
                        var fms = fm1.item;

                        // Children are canonicalized before sorting, so the order is decided by
                        // their canonical forms.
                        return Formula.NewSum(ListModule.Sort(ListModule.Map(simprec, fms)));
                    }

                case Formula.Product fp:
                    {
                        var fms = fp.item;

                        return Formula.NewProduct(ListModule.Sort(ListModule.Map(simprec, fms)));
                    }
                // The default label applies only when no other case matches, whatever its position
                // among the cases. Any formula kind not listed is returned unchanged, sub-formulas
                // included.
                default:
                    {
                        return _arg1;
                    }
                case Formula.FixedPoint fp:
                    {
                        var init = fp._initial;
                        var funarg = fp.item2;
                        return Formula.NewFixedPoint(fp.item1, CanonicalizeFormula(funarg), CanonicalizeFormula(init));
                    }
                case Formula.Let fl:
                    {
                        var init = fl.item3;
                        var funarg = fl.item2;
                        return Formula.NewLet(fl.item1, CanonicalizeFormula(funarg), CanonicalizeFormula(init));
                    }
                case Formula.Root fr:
                    {
                        var init = fr._u;
                        var funarg = fr._l;
                        var funarg2 = fr.item2;
                        return Formula.NewRoot(fr.item1, CanonicalizeFormula(funarg2), CanonicalizeFormula(funarg), CanonicalizeFormula(init));
                    }
                case Formula.SumF fs:
                    {
                        var init = fs._u;
                        var funarg = fs._l;
                        var funarg2 = fs.item2;
                        return Formula.NewSumF(fs.item1, CanonicalizeFormula(funarg2), CanonicalizeFormula(funarg), CanonicalizeFormula(init));
                    }
                case Formula.Integral fi:
                    {
                        var init = fi._y;
                        var funarg = fi._l;
                        var funarg2 = fi.item2;
                        return Formula.NewIntegral(fi.item1, CanonicalizeFormula(funarg2), CanonicalizeFormula(funarg), CanonicalizeFormula(init));
                    }
                case Formula.NamedFunction fn:
                    {
                        var funarg = fn._argument;
                        return Formula.NewNamedFunction(fn._name, CanonicalizeFormula(funarg));
                    }
                case Formula.Derivative fd:
                    {
                        var ch = fd.item1;
                        var funarg = fd.item2;
                        return Formula.NewDerivative(ch, CanonicalizeFormula(funarg));
                    }
                case Formula.Statistical fst:
                    {
                        var fs = fst.item1;
                        var fdat = fst._dataset;
                        // Statistical formulas canonicalize through their own transform method,
                        // and the dataset is kept as it is.
                        return Formula.NewStatistical(fs.ApplyFormulaTransform(simprec), fdat);
                    }

            }
        }
/// <summary>
/// Three-way outcome of a symbolic equality test. True and False are shared single instances, and
/// Unknown holds the two formulas still undecided, which tryHybridEqualityTest samples numerically.
/// Equality and ordering compare the case first, in the order True, False, Unknown, and then the
/// formulas of an Unknown.
/// </summary>
[System.Serializable]
        [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.SumType)]
        [Microsoft.FSharp.Core.RequireQualifiedAccessAttribute()]
        [System.Diagnostics.DebuggerDisplayAttribute("{__DebugDisplay(),nq}")]
        [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
        public abstract class SymEqResult : System.IEquatable<SymEqResult>, System.Collections.IStructuralEquatable, System.IComparable<SymEqResult>, System.IComparable, System.Collections.IStructuralComparable
        {
            /// <summary>
            /// Single instances handed out by the True and False properties; FromBool returns them
            /// too.
            /// </summary>
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            internal static readonly SymEqResult @_unique_True = new SymEqResult._True();
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            internal static readonly SymEqResult @_unique_False = new SymEqResult._False();
            [System.Diagnostics.DebuggerNonUserCodeAttribute()]
            internal SymEqResult()
            {
            }
            [System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public static SymEqResult True
            {
                [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 0)]
                get
                {
                    return @_unique_True;
                }
            }
            [System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public static SymEqResult False
            {
                [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 1)]
                get
                {
                    return @_unique_False;
                }
            }
            /// <summary>
            /// Each call makes a new Unknown. Two Unknowns are equal when both pairs of formulas
            /// are equal.
            /// </summary>
            [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 2)]
            public static SymEqResult NewUnknown(Formula item1, Formula item2)
            {
                return new SymEqResult.Unknown(item1, item2);
            }
            public override string ToString()
            {
                return FSUtils.ToStr.anyToString(this);
            }
            /// <summary>
            /// Orders by case tag (True 0, False 1, Unknown 2) and returns the difference of the
            /// tags when they differ, so True sorts before False and False before Unknown. Two
            /// Unknowns compare item1 first and item2 only on a tie, using F#'s generic comparer.
            /// </summary>
            public int CompareTo(SymEqResult obj)
            {
                if (this is null)
                {
                    return obj is null ? 0 : -1;
                }
                else
                {
                    if (obj is null)
                    {
                        return 1;
                    }
                    else
                    {
                        // b and d are the case tags. The same mapping appears in the comparer,
                        // hash and equality methods and must stay consistent across them.
                        int b = this is Unknown a ? 2 : this is _False ? 1 : 0;
                        int d = obj is Unknown c ? 2 : obj is _False ? 1 : 0;
                        if (b == d)
                        {
                            if (this is Unknown x)
                            {
                                var y = (Unknown)obj;
                                int compare1 = x.item1.CompareTo(y.item1, Microsoft.FSharp.Core.LanguagePrimitives.GenericComparer);
                                if (compare1 < 0)
                                {
                                    return compare1;
                                }
                                else
                                {
                                    if (compare1 > 0)
                                    {
                                        return compare1;
                                    }
                                    else
                                    {
                                        return x.item2.CompareTo(y.item2, Microsoft.FSharp.Core.LanguagePrimitives.GenericComparer);
                                    }
                                }
                            }
                            else
                            {
                                return 0;
                            }
                        }
                        else
                        {
                            return b - d;
                        }
                    }
                }
            }
            /// <summary>
            /// A non-SymEqResult argument fails the cast with InvalidCastException.
            /// </summary>
            public int CompareTo(object obj)
            {
                return this.CompareTo((SymEqResult)obj);
            }
            /// <summary>
            /// Same ordering as CompareTo(SymEqResult), except that the formulas of an Unknown are
            /// compared with the given comparer.
            /// </summary>
            public int CompareTo(object obj, System.Collections.IComparer comp)
            {
                var x = (SymEqResult)obj;
                if (this is null)
                {
                    return x is null ? 0 : -1;
                }
                else
                {
                    if (x is null)
                    {
                        return 1;
                    }
                    else
                    {
                        int b = this is Unknown a ? 2 : this is _False ? 1 : 0;
                        int d = x is Unknown c ? 2 : x is _False ? 1 : 0;
                        if (b == d)
                        {
                            if (this is Unknown y)
                            {
                                var y2 = (Unknown)x;
                                int compare1 = y.item1.CompareTo(y2.item1, comp);
                                if (compare1 < 0)
                                {
                                    return compare1;
                                }
                                else
                                {
                                    if (compare1 > 0)
                                    {
                                        return compare1;
                                    }
                                    else
                                    {
                                        return y.item2.CompareTo(y2.item2, comp);
                                    }
                                }
                            }
                            else
                            {
                                return 0;
                            }
                        }
                        else
                        {
                            return b - d;
                        }
                    }
                }
            }
            /// <summary>
            /// True hashes to 0 and False to 1. An Unknown starts from its tag 2 and folds in the
            /// hash of item2 and then item1. Each step adds the constant to the new hash plus the
            /// running value shifted left by 6 and right by 2, so the order of the two formulas
            /// affects the result.
            /// </summary>
            public int GetHashCode(System.Collections.IEqualityComparer comp)
            {
                if (this is null)
                {
                    return 0;
                }
                else
                {
                    var tag1 = 0;
                    if (this is Unknown x)
                    {
                        tag1 = 2;
                        tag1 = -1640531527 + (x.item2.GetHashCode(comp) + ((tag1 <<6) + (tag1 >> 2)));
                        tag1 = -1640531527 + (x.item1.GetHashCode(comp) + ((tag1 <<6) + (tag1 >> 2)));
                        return tag1;
                    }
                    else
                    {
                        return this is _False ? 1 : 0;
                    }
                }
            }
            /// <summary>
            /// Hashes with F#'s generic equality comparer.
            /// </summary>
            public sealed override int GetHashCode()
            {
                return this.GetHashCode(Microsoft.FSharp.Core.LanguagePrimitives.GenericEqualityComparer);
            }
            /// <summary>
            /// Structural equality with a supplied comparer: the case tags must match, and for
            /// Unknown both formulas must be equal under that comparer. A non-SymEqResult argument
            /// is never equal.
            /// </summary>
            public bool Equals(object obj, System.Collections.IEqualityComparer comp)
            {
                if (this is null)
                {
                    return obj is null;
                }
                else
                {
                    var objTemp = obj as SymEqResult;
                    if (objTemp is null)
                    {
                        return false;
                    }
                    else
                    {
                        int b = this is Unknown a ? 2 : this is _False ? 1 : 0;
                        int d = objTemp is Unknown c ? 2 : objTemp is _False ? 1 : 0;
                        if (b == d)
                        {
                            if (this is Unknown x)
                            {
                                var y = (Unknown)objTemp;
                                if (x.item1.Equals(y.item1, comp))
                                {
                                    return x.item2.Equals(y.item2, comp);
                                }
                                else
                                {
                                    return false;
                                }
                            }
                            else
                            {
                                return true;
                            }
                        }
                        else
                        {
                            return false;
                        }
                    }
                }
            }
            /// <summary>
            /// Maps a bool onto the shared True or False instance, so the result passes type tests
            /// against _True and _False.
            /// </summary>
            public static SymEqResult FromBool(bool b)
            {
                return b ? True : False;
            }
            /// <summary>
            /// Typed equality: the case tags must match, and two Unknowns are equal only when item1
            /// and item2 are each equal by their own Equals.
            /// </summary>
            public bool Equals(SymEqResult obj)
            {
                if (this is null)
                {
                    return obj is null;
                }
                else
                {
                    if (obj is null)
                    {
                        return false;
                    }
                    else
                    {
                        int b = this is Unknown a ? 2 : this is _False ? 1 : 0;
                        int d = obj is Unknown c ? 2 : obj is _False ? 1 : 0;
                        if (b == d)
                        {
                            if (this is Unknown x)
                            {
                                var y = (Unknown)obj;
                                if (x.item1.Equals(y.item1))
                                {
                                    return x.item2.Equals(y.item2);
                                }
                                else
                                {
                                    return false;
                                }
                            }
                            else
                            {
                                return true;
                            }
                        }
                        else
                        {
                            return false;
                        }
                    }
                }
            }
            /// <summary>
            /// Null or any non-SymEqResult object is unequal; everything else goes to the typed
            /// Equals.
            /// </summary>
            public sealed override bool Equals(object obj)
            {
                var objTemp = obj as SymEqResult;
                if (objTemp is null)
                {
                    return false;
                }
                else
                {
                    return this.Equals(objTemp);
                }
            }
            /// <summary>
            /// _True carries no data; the True property returns its shared instance.
            /// </summary>
            [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 0)]
            [System.Runtime.CompilerServices.SpecialName]
            [System.Serializable]
            [System.Diagnostics.DebuggerDisplayAttribute("{__DebugDisplay(),nq}")]
            internal class _True : SymEqResult
            {
                [System.Diagnostics.DebuggerNonUserCodeAttribute()]
                internal _True()
                {
                }
            }
            /// <summary>
            /// _False carries no data; the False property returns its shared instance.
            /// </summary>
            [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 1)]
            [System.Runtime.CompilerServices.SpecialName]
            [System.Serializable]
            [System.Diagnostics.DebuggerDisplayAttribute("{__DebugDisplay(),nq}")]
            internal class _False : SymEqResult
            {
                [System.Diagnostics.DebuggerNonUserCodeAttribute()]
                internal _False()
                {
                }
            }
            /// <summary>
            /// Holds the undecided pair. item1 and item2 are the formulas from the comparison where
            /// the test stopped, which may be sub-formulas of the inputs to symbolicEqualityTest.
            /// </summary>
            [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 2)]
            [System.Runtime.CompilerServices.SpecialName]
            [System.Serializable]
            [System.Diagnostics.DebuggerDisplayAttribute("{__DebugDisplay(),nq}")]
            public class Unknown : SymEqResult
            {
                [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
                internal readonly Formula item1;
                [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
                internal readonly Formula item2;
                [System.Diagnostics.DebuggerNonUserCodeAttribute()]
                internal Unknown(Formula item1, Formula item2)
                {
                    this.item1 = item1;
                    this.item2 = item2;
                }
            }
        }
    }
}
