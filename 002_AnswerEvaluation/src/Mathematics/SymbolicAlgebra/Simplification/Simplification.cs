/*
 * Each function here rebuilds one kind of structure (a polynomial, an equation, a substitution
 * list or a formula property) from the results of Simplify.simplify on the formulas it contains,
 * all at the same SimplificationLevel. Polynomial and Equation simplify are also used inside
 * FormulaProperty, so a property holding a factor polynomial or a given equation is simplified by
 * the same rules. FormulaProperty leaves its recursion through a private exception that is caught
 * once at the top. Equation.isNotSimplest instead asks Complexity about each side, pairing it with
 * the same side of an official equation when one is given.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using Mathematics.SymbolicAlgebra.Simplification;
using Simplify = Mathematics.SymbolicAlgebra.Simplification.Simplify;

// Simplification of the types built from formulas: every formula inside is simplified, and the
// whole is ValueNone as soon as one of them is undefined.
namespace Simplification {

    [CompilationMapping(SourceConstructFlags.Module)]
    [RequireQualifiedAccess]
    public static class Polynomial {
        /// <summary>
        /// Simplifies every coefficient and drops the zero coefficients at the top, so that the
        /// length of the coefficient array is one more than the true degree (the zero polynomial
        /// has no coefficients).
        /// </summary>
        public static FSharpValueOption<Formulas.Polynomial> simplify(SimplificationLevel sl, Formulas.Polynomial p) {
            // Coefficients are simplified from the lowest position up, and the first undefined one
            // ends the call, so no partially simplified polynomial is ever returned.
            var coefficients = new List<Formulas.Formula>();
            foreach (var c in p.coefficients) {
                var s = Simplify.simplify(sl, c);
                if (s.IsNone) return FSharpValueOption<Formulas.Polynomial>.ValueNone;
                coefficients.Add(s.Item);
            }
            // Only coefficients that simplified to the number zero are dropped, and only from the
            // top down. For example, the coefficients [1, x, 0, 0] stop at n = 2 and keep [1, x];
            // [0, 0] ends at n = 0, the zero polynomial, and a zero below a nonzero coefficient
            // stays in place.
            var n = coefficients.Count;
            while (n > 0 && Simplifier.IsZero(coefficients[n - 1])) n--;
            return FSharpValueOption<Formulas.Polynomial>.NewValueSome(
                new Formulas.Polynomial(p.var, ImmutableArray.CreateRange(coefficients.GetRange(0, n))));
        }
    }

    [CompilationMapping(SourceConstructFlags.Module)]
    [RequireQualifiedAccess]
    public static class Equation {
        /// <summary>
        /// The left side is simplified before the right, and an undefined left side returns at once
        /// without trying the right.
        /// </summary>
        public static FSharpValueOption<Formulas.Equation> simplify(SimplificationLevel sl, Formulas.Equation eq) {
            var lhs = Simplify.simplify(sl, eq.lhs);
            if (lhs.IsNone) return FSharpValueOption<Formulas.Equation>.ValueNone;
            var rhs = Simplify.simplify(sl, eq.rhs);
            if (rhs.IsNone) return FSharpValueOption<Formulas.Equation>.ValueNone;
            return FSharpValueOption<Formulas.Equation>.NewValueSome(new Formulas.Equation(lhs.Item, rhs.Item));
        }

        /// <summary>
        /// An equation is not in simplest form when either side is not (compared with the matching
        /// side of the official equation when one is given).
        /// </summary>
        public static bool isNotSimplest(Formulas.Equation eq, FSharpOption<Formulas.Equation> official) {
            // An F# option that is None is null here, so with no official equation both sides are
            // tested alone; otherwise each side is tested against the official side in the same
            // position, left with left and right with right.
            var officialLhs = official == null ? null : FSharpOption<Formulas.Formula>.Some(official.Value.lhs);
            var officialRhs = official == null ? null : FSharpOption<Formulas.Formula>.Some(official.Value.rhs);
            return Complexity.IsNotSimplest(eq.lhs, officialLhs) || Complexity.IsNotSimplest(eq.rhs, officialRhs);
        }
    }

    [CompilationMapping(SourceConstructFlags.Module)]
    [RequireQualifiedAccess]
    public static class Substitutions {
        /// <summary>Simplifies the formula of every entry; the data entries are kept.</summary>
        public static FSharpValueOption<Mathematics.SymbolicAlgebra.Substitution.Substitutions> simplify(SimplificationLevel sl, Mathematics.SymbolicAlgebra.Substitution.Substitutions subs) {
            // Each entry keeps its letter and its position; only its formula changes, and a single
            // undefined formula drops the whole substitution.
            var entries = new List<Tuple<char, Formulas.Formula>>();
            foreach (var e in subs.Formulas) {
                var s = Simplify.simplify(sl, e.Item2);
                if (s.IsNone) return FSharpValueOption<Mathematics.SymbolicAlgebra.Substitution.Substitutions>.ValueNone;
                entries.Add(new Tuple<char, Formulas.Formula>(e.Item1, s.Item));
            }
            return FSharpValueOption<Mathematics.SymbolicAlgebra.Substitution.Substitutions>.NewValueSome(
                new Mathematics.SymbolicAlgebra.Substitution.Substitutions(
                    ImmutableArray.CreateRange(entries),
                    FSharpOption<IReadOnlyCollection<Tuple<char, Formulas.UnivariateDataF>>>.Some(subs.Data)));
        }
    }

    [CompilationMapping(SourceConstructFlags.Module)]
    [RequireQualifiedAccess]
    public static class FormulaProperty {
        /// <summary>
        /// Thrown by S and P as soon as any part of a property has no value, and caught only in
        /// simplify below, where it becomes ValueNone.
        /// </summary>
        sealed class Failed : Exception { }

        /// <summary>
        /// Simplifies one formula or throws, so the cases of P can nest calls to S without testing
        /// each result.
        /// </summary>
        static Formulas.Formula S(SimplificationLevel sl, Formulas.Formula f) {
            var s = Simplify.simplify(sl, f);
            if (s.IsNone) throw new Failed();
            return s.Item;
        }

        /// <summary>
        /// Rebuilds the property with every formula inside it simplified. Not, And and Or recurse
        /// into their sub-properties, and OfForm is entered only when its form is Minus. Parts that
        /// are not formulas are passed on unchanged: the relation of Relation, the free-variable
        /// list of OuterForm and the letters of inner equalities. Any case not listed is returned
        /// as it is.
        /// </summary>
        static Formulas.FormulaProperty P(SimplificationLevel sl, Formulas.FormulaProperty fp) {
            switch (fp) {
                case Formulas.FormulaProperty.Relation r:
                    return Formulas.FormulaProperty.NewRelation(r.item1, S(sl, r.item2));
                case Formulas.FormulaProperty.IsAFactorOf f: {
                        // The factor goes through the polynomial rule above, so its top zero
                        // coefficients are dropped as well.
                        var p = Polynomial.simplify(sl, f.item);
                        if (p.IsNone) throw new Failed();
                        return Formulas.FormulaProperty.NewIsAFactorOf(p.Item);
                    }
                case Formulas.FormulaProperty.EqualUpToConstant e:
                    return Formulas.FormulaProperty.NewEqualUpToConstant(S(sl, e._g));
                case Formulas.FormulaProperty.IsAdditiveClass a:
                    return Formulas.FormulaProperty.NewIsAdditiveClass(S(sl, a.item));
                case Formulas.FormulaProperty.EqualUpToMultiplicativeConstant m:
                    return Formulas.FormulaProperty.NewEqualUpToMultiplicativeConstant(S(sl, m.item));
                case Formulas.FormulaProperty.IsMultiplicativeClass m:
                    return Formulas.FormulaProperty.NewIsMultiplicativeClass(S(sl, m.item));
                case Formulas.FormulaProperty.IsFactorizedPolynomial f:
                    return Formulas.FormulaProperty.NewIsFactorizedPolynomial(S(sl, f._f));
                case Formulas.FormulaProperty.OuterForm o:
                    return Formulas.FormulaProperty.NewOuterForm(S(sl, o._outerForm), o._freeVars);
                case Formulas.FormulaProperty.OuterFormWithInnerEqualities o: {
                        var inner = new List<Tuple<char, Formulas.Formula>>();
                        // Each inner variable keeps its letter; only its formula is simplified,
                        // and one undefined formula fails the whole property.
                        foreach (var t in o._innerVars) inner.Add(new Tuple<char, Formulas.Formula>(t.Item1, S(sl, t.Item2)));
                        return Formulas.FormulaProperty.NewOuterFormWithInnerEqualities(S(sl, o._outerForm), ImmutableArray.CreateRange(inner));
                    }
                case Formulas.FormulaProperty.EqualsGivenEquation e: {
                        var eq = Equation.simplify(sl, e.item2);
                        if (eq.IsNone) throw new Failed();
                        return Formulas.FormulaProperty.NewEqualsGivenEquation(S(sl, e.item1), eq.Item);
                    }
                case Formulas.FormulaProperty.IsCoprimeTo c:
                    return Formulas.FormulaProperty.NewIsCoprimeTo(S(sl, c.item));
                case Formulas.FormulaProperty.Not n:
                    return Formulas.FormulaProperty.NewNot(P(sl, n.item));
                case Formulas.FormulaProperty.And a:
                    // A Failed thrown while mapping one member escapes the map and fails the whole
                    // conjunction; Or behaves the same.
                    return Formulas.FormulaProperty.NewAnd(ListModule.Map(FuncConvert.FromFunc<Formulas.FormulaProperty, Formulas.FormulaProperty>(x => P(sl, x)), a.item));
                case Formulas.FormulaProperty.Or o:
                    return Formulas.FormulaProperty.NewOr(ListModule.Map(FuncConvert.FromFunc<Formulas.FormulaProperty, Formulas.FormulaProperty>(x => P(sl, x)), o.item));
                case Formulas.FormulaProperty.OfForm of when of.item is Formulas.FForm.Minus m:
                    return Formulas.FormulaProperty.NewOfForm(Formulas.FForm.NewMinus(P(sl, m.item1), P(sl, m.item2)));
                default:
                    return fp;
            }
        }

        public static FSharpValueOption<Formulas.FormulaProperty> simplify(SimplificationLevel sl, Formulas.FormulaProperty fp) {
            try {
                // ValueSome only when every formula in the property, at every depth, had a value.
                return FSharpValueOption<Formulas.FormulaProperty>.NewValueSome(P(sl, fp));
            }
            catch (Failed) {
                return FSharpValueOption<Formulas.FormulaProperty>.ValueNone;
            }
        }
    }
}
