/*
 * Adds case tags, case tests and letter sets to several union types, plus constructors and
 * accessors for Equation and Polynomial. Most Is properties compare the stored _tag with Tags
 * constants or literal numbers; the rest test the runtime case with is. FormulaProperty.Variables
 * and Statement.Variables walk their cases recursively and unite the Variables of the formulas,
 * polynomials and nested properties they hold, with the Union helper folding the lists of And and
 * Or. The outer-form cases take away the letters an outer form leaves free, so their result
 * depends on the order of the set operations.
 */
using System;
using Microsoft.FSharp.Collections;

namespace Formulas
{
    public partial class FormulaProperty
    {
        /// <summary>
        /// The Is properties below compare _tag against these constants, so each value must match
        /// the tag its case is built with.
        /// </summary>
        public static class Tags
        {
            public const int Relation = 0;
            public const int IsExpandedPolynomial = 1;
            public const int IsExpandedPolynomialIn = 2;
            public const int EvaluatesTo = 3;
            public const int IsAFactorOf = 4;
            public const int SimplestForm = 5;
            public const int EqualUpToConstant = 6;
            public const int IsAdditiveClass = 7;
            public const int EqualUpToMultiplicativeConstant = 8;
            public const int IsMultiplicativeClass = 9;
            public const int IsFactorizedPolynomial = 10;
            public const int OuterForm = 11;
            public const int OuterFormWithInnerEqualities = 12;
            public const int EqualsGivenEquation = 13;
            public const int IsPartialFractions = 14;
            public const int Not = 15;
            public const int And = 16;
            public const int Or = 17;
            public const int True = 18;
            public const int False = 19;
            public const int IsInt = 20;
            public const int IsPrime = 21;
            public const int HasSquareFactor = 22;
            public const int IsCoprimeTo = 23;
            public const int IsNumericFractionOrInteger = 24;
            public const int OfForm = 25;
        }

        public bool IsRelation => _tag == Tags.Relation;
        public bool IsIsExpandedPolynomial => _tag == Tags.IsExpandedPolynomial;
        public bool IsIsExpandedPolynomialIn => _tag == Tags.IsExpandedPolynomialIn;
        public bool IsEvaluatesTo => _tag == Tags.EvaluatesTo;
        public bool IsIsAFactorOf => _tag == Tags.IsAFactorOf;
        public bool IsSimplestForm => _tag == Tags.SimplestForm;
        public bool IsEqualUpToConstant => _tag == Tags.EqualUpToConstant;
        public bool IsIsAdditiveClass => _tag == Tags.IsAdditiveClass;
        public bool IsEqualUpToMultiplicativeConstant => _tag == Tags.EqualUpToMultiplicativeConstant;
        public bool IsIsMultiplicativeClass => _tag == Tags.IsMultiplicativeClass;
        public bool IsIsFactorizedPolynomial => _tag == Tags.IsFactorizedPolynomial;
        public bool IsOuterForm => _tag == Tags.OuterForm;
        public bool IsOuterFormWithInnerEqualities => _tag == Tags.OuterFormWithInnerEqualities;
        public bool IsEqualsGivenEquation => _tag == Tags.EqualsGivenEquation;
        public bool IsIsPartialFractions => _tag == Tags.IsPartialFractions;
        public bool IsNot => _tag == Tags.Not;
        public bool IsAnd => _tag == Tags.And;
        public bool IsOr => _tag == Tags.Or;
        public bool IsTrue => _tag == Tags.True;
        public bool IsFalse => _tag == Tags.False;
        public bool IsIsInt => _tag == Tags.IsInt;
        public bool IsIsPrime => _tag == Tags.IsPrime;
        public bool IsHasSquareFactor => _tag == Tags.HasSquareFactor;
        public bool IsIsCoprimeTo => _tag == Tags.IsCoprimeTo;
        public bool IsIsNumericFractionOrInteger => _tag == Tags.IsNumericFractionOrInteger;
        public bool IsOfForm => _tag == Tags.OfForm;
        // Other names that the property checks (FormulaProperties.isSatisfiedBy) give the same cases.
        public bool IsUnspecified => _tag == Tags.True;
        /// <summary>
        /// Like IsUnspecified, each of these is true exactly when its paired case test is:
        /// IsImpossible with IsFalse, IsRepresentableAsNaturalNumber with IsIsInt,
        /// IsRepresentableAsInRangeCco_O_Int with IsIsPrime, IsRepresentableAsPositiveInteger with
        /// IsHasSquareFactor and IsNonZero with IsIsNumericFractionOrInteger.
        /// </summary>
        public bool IsImpossible => _tag == Tags.False;
        public bool IsRepresentableAsNaturalNumber => _tag == Tags.IsInt;
        public bool IsRepresentableAsInRangeCco_O_Int => _tag == Tags.IsPrime;
        public bool IsRepresentableAsPositiveInteger => _tag == Tags.HasSquareFactor;
        public bool IsNonZero => _tag == Tags.IsNumericFractionOrInteger;

        /// <summary>
        /// Folds the Variables of each property into one set, starting from the empty set, so an
        /// empty list gives no letters; the And and Or branches use it.
        /// </summary>
        private static FSharpSet<char> Union(FSharpList<FormulaProperty> ps)
        {
            var s = SetModule.Empty<char>();
            foreach (var p in ps) s = s + p.Variables;
            return s;
        }

        /// <summary>
        /// The letters the property's formulas use; the letters an outer form leaves free are not
        /// counted.
        /// </summary>
        public FSharpSet<char> Variables
        {
            get
            {
                // Cases without a branch, such as True, False, IsInt and IsPrime, fall to default
                // and give the empty set.
                switch (this)
                {
                    case Relation r: return r.item2.Variables;
                    case IsExpandedPolynomialIn p: return SetModule.Singleton(p.item);
                    case IsAFactorOf f: return f.item.Variables;
                    case EqualUpToConstant e: return e._g.Variables;
                    case IsAdditiveClass a: return a.item.Variables;
                    case EqualUpToMultiplicativeConstant m: return m.item.Variables;
                    case IsMultiplicativeClass m: return m.item.Variables;
                    case IsFactorizedPolynomial f: return f._f.Variables;
                    // Takes the outer form's letters first and then subtracts the free ones: if
                    // the outer form's Variables are {a, b, x} and _freeVars holds a and b, the
                    // result is {x}; a free letter the form does not use changes nothing.
                    case OuterForm o: return o._outerForm.Variables - SetModule.OfSeq(o._freeVars);
                    case OuterFormWithInnerEqualities o:
                    {
                        var s = o._outerForm.Variables;
                        // For each inner pair in turn, removes the pair's letter and then adds the
                        // letters of its formula, so order matters: from {a, x}, a pair of a with
                        // a formula in y gives {x, y}, and a later pair can remove a letter that
                        // an earlier pair's formula brought in.
                        foreach (var t in o._innerVars) s = SetModule.Remove(t.Item1, s) + t.Item2.Variables;
                        return s;
                    }
                    case EqualsGivenEquation e: return e.item1.Variables + e.item2.Variables;
                    // Gives the one letter _var, whatever else the case holds.
                    case IsPartialFractions p: return SetModule.Singleton(p._var);
                    case Not n: return n.item.Variables;
                    case And a: return Union(a.item);
                    case Or o: return Union(o.item);
                    case IsCoprimeTo c: return c.item.Variables;
                    case OfForm f: return f.item.Variables;
                    default: return SetModule.Empty<char>();
                }
            }
        }
    }

    public partial class Statement
    {
        /// <summary>
        /// Statement has its own numbering, which overlaps FormulaProperty.Tags (True is 0 here but
        /// 18 there), so a tag value means nothing without knowing which of the two types it came
        /// from.
        /// </summary>
        public static class Tags
        {
            public const int True = 0;
            public const int False = 1;
            public const int Rel = 2;
            public const int And = 3;
            public const int Or = 4;
            public const int Not = 5;
            public const int Satisfies = 6;
        }

        public bool IsTrue => _tag == Tags.True;
        public bool IsFalse => _tag == Tags.False;
        public bool IsRel => _tag == Tags.Rel;
        public bool IsAnd => _tag == Tags.And;
        public bool IsOr => _tag == Tags.Or;
        public bool IsNot => _tag == Tags.Not;
        public bool IsSatisfies => _tag == Tags.Satisfies;

        /// <summary>
        /// The letters the statement's formulas use.
        /// </summary>
        public FSharpSet<char> Variables
        {
            get
            {
                // Rel joins the letters of its second and third fields; And and Or fold their
                // lists the way Union does, so an empty list gives the empty set; True and False
                // reach default.
                switch (this)
                {
                    case Rel r: return r.item2.Variables + r.item3.Variables;
                    case And a: { var s = SetModule.Empty<char>(); foreach (var x in a.item) s = s + x.Variables; return s; }
                    case Or o: { var s = SetModule.Empty<char>(); foreach (var x in o.item) s = s + x.Variables; return s; }
                    case Not n: return n.item.Variables;
                    case Satisfies sat: return sat.item1.Variables + sat.item2.Variables;
                    default: return SetModule.Empty<char>();
                }
            }
        }
    }

    public partial class Equation
    {
        /// <summary>
        /// Stores both sides as given; LHS and RHS below return these fields.
        /// </summary>
        public Equation(Formula lhs, Formula rhs)
        {
            this.lhs = lhs;
            this.rhs = rhs;
        }

        public Formula LHS => lhs;
        public Formula RHS => rhs;
    }

    public partial class Polynomial
    {
        /// <summary>
        /// The polynomial in x whose coefficient of x^i is coefficients[i].
        /// </summary>
        public Polynomial(char x, System.Collections.Immutable.ImmutableArray<Formula> coefficients)
        {
            this.@var = x;
            this.coefficients = coefficients;
        }

        public FSharpSet<char> Variables
        {
            get
            {
                // Starts from the polynomial's own letter, so it is counted even when every
                // coefficient is a number: the constant denominator 1 that RationalFunction builds
                // in letter x still gives {x}; each coefficient's letters are then added.
                var s = SetModule.Singleton(@var);
                foreach (var c in coefficients) s = s + c.Variables;
                return s;
            }
        }
    }
}

namespace Mathematics.Results
{
    public partial class Result
    {
        /// <summary>
        /// Each tests the runtime case by type, not by a stored tag.
        /// </summary>
        public bool IsFloatResult => this is FloatResult;
        public bool IsRationalCase => this is RationalCase;
        public bool IsComplexResult => this is ComplexResult;
        public bool IsComplexRationalResult => this is ComplexRationalResult;
    }

    public partial struct Rational
    {
        /// <summary>
        /// Lower-case aliases of Numerator and Denominator.
        /// </summary>
        public int n => Numerator;
        public int d => Denominator;
    }
}

namespace EduTypes
{
    public partial class FloatProperties
    {
        public bool IsScientific => this is Scientific;
        public bool IsNonScientific => this is NonScientific;
        public bool IsZero => this is Zero;
    }

    public partial class FloatPrecision
    {
        /// <summary>
        /// These compare _tag with the literal numbers 0 to 4 rather than named constants, so each
        /// number must match the tag its case is built with.
        /// </summary>
        public bool IsSF => _tag == 0;
        public bool IsDP => _tag == 1;
        public bool IsStandardForm => _tag == 2;
        public bool IsAbsolute => _tag == 3;
        public bool IsRelative => _tag == 4;
    }
}
