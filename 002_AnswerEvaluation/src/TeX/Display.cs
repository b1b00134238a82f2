/*
 * Turns formula trees, numeric results, equations, matrices and univariate data expressions into
 * TeX strings. FormulaToTeX is the recursive core. It switches on a formula's union tag and
 * renders each child through a recursive callback, passing a ProtectFrom level chosen for that
 * child's position. It wraps its own output in \left(\right) when the level its parent passed is
 * at least the level protectWhen gives for the node. Sums go through FormatProductTerms and
 * FormatSignedTerm, which turn a leading minus of each later term into the joining sign, and unary
 * functions go through FormatUnivariate. The entry points formula, formulaDefault and equation
 * start the recursion at BeyondEverything, while univariateDataFwithBrackets renders data
 * expressions separately and reports whether each string already carries its own brackets.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Numerics;
using System.Text;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using FSUtils;
using EduTypes;

namespace TeX
{
    /// <summary>Display Formulas as TeX equations</summary>
    public static partial class Display
    {
        /// <summary>
        /// Joins cells with &amp; and rows with \\ inside a pmatrix; a 2x2 array of a,b,c,d gives
        /// \begin{pmatrix}a&amp;b\\c&amp;d\end{pmatrix}. The cell strings are inserted as they are,
        /// with no escaping. A 0x0 array gives an empty pmatrix.
        /// </summary>
        public static string matrixToTeX(string[,] m)
        {
            StringBuilder sb = new StringBuilder(@"\begin{pmatrix}");
            for (int i = 0; i <= m.GetLength(0) - 1; i++)
            {
                // The separator goes before every row except the first, so no trailing \\ ends the
                // last row.
                if (i > 0) sb = sb.Append(@"\\");
                for (int j = 0; j <= m.GetLength(1) - 1; j++)
                {
                    if (j > 0) sb = sb.Append("&");
                    sb = sb.Append(m[i, j]);
                }
            }
            return sb.Append(@"\end{pmatrix}").ToString();
        }

        /// <summary>
        /// Ranks a numeric result by how its text looks. A negative or a two-part complex value is
        /// ranked stricter than a plain non-negative number, because its text starts with a minus
        /// or contains a + or -.
        /// </summary>
        internal static ProtectFrom ResultProtectLevel(Mathematics.Results.Result r, Unit unitVar)
        {
            switch (r.Tag)
            {
                case 0: return (((Mathematics.Results.Result.FloatResult)r).item < 0) ? ProtectFrom.PowersAndNegs : ProtectFrom.Nothing;
                case 1:
                    {
                        var q = ((Mathematics.Results.Result.RationalCase)r).item;
                        // An integer gets Nothing, or PowersAndNegs when negative. Any non-integer
                        // rational gets Powers, because it is shown as \frac.
                        return (q.Denominator != 1) ? ProtectFrom.Powers : ((q.Numerator >= 0) ? ProtectFrom.Nothing : ProtectFrom.PowersAndNegs);
                    }
                case 2:
                    {
                        var c = ((Mathematics.Results.Result.ComplexResult)r).item;
                        // A float complex is ranked by which parts are zero. Both parts zero, or a
                        // real part alone that is non-negative, gives Nothing. A negative real
                        // part alone, or a negative imaginary part alone, gives PowersAndNegs, and
                        // a positive imaginary part alone gives Powers. Both parts nonzero gives
                        // ProductsPowersAndNegs, since the text then has the form a+bi or a-bi.
                        return (c.Real == 0) ? (c.Imaginary == 0 ? ProtectFrom.Nothing : (c.Imaginary < 0 ? ProtectFrom.PowersAndNegs: ProtectFrom.Powers))
                            : (c.Imaginary == 0) ?  ((c.Real < 0) ? ProtectFrom.PowersAndNegs : ProtectFrom.Nothing) : ProtectFrom.ProductsPowersAndNegs;
                    }
                default:
                    {
                        var q= ((Mathematics.Results.Result.ComplexRationalResult)r);
                        var q1=q._re; var q2=q._im;
                        // Works like the float complex case, but tests numerators for zero and
                        // sign. A non-negative real-only value also needs a denominator of 1 to
                        // get Nothing, and gets Powers when it is shown as a fraction.
                        return (q1.Numerator==0) ? (q2.Numerator == 0 ? ProtectFrom.Nothing : (q2.Numerator < 0 ? ProtectFrom.PowersAndNegs: ProtectFrom.Powers))
                            : (q2.Numerator == 0) ?  ((q1.Numerator >= 0) ? ((q1.Denominator==1) ? ProtectFrom.Nothing: ProtectFrom.Powers) : ProtectFrom.PowersAndNegs) : ProtectFrom.ProductsPowersAndNegs;
                    }
            }
        }

        /// <summary>
        /// Gives the level each node kind is ranked at. At its end, FormulaToTeX brackets the node
        /// when the caller's level compares &gt;= this value, so the result depends on the declared
        /// order of the ProtectFrom members.
        /// </summary>
        internal static ProtectFrom protectWhen(Formulas.Formula f)
        {
            switch (f.Tag)
            {
                // The cast shows that tag 0 is Result; its level comes from the numeric value
                // alone.
                case 0: return ResultProtectLevel(((Formulas.Formula.Result)f).item, null);
                case 1:  case 2:  case 3: return ProtectFrom.Nothing;
                case 7: 
                    var pr = (Formulas.Formula.Product)f;
                    // A null TailOrNull is the empty F# list. So only a non-empty product looks at
                    // its first factor, and an empty product falls to Powers.
                    if (pr.item.TailOrNull != null)
                    {
                        var l = pr.item;
                        if (l.HeadOrDefault.Tag == 0)
                        {
                            // A first factor that is a negative integer makes the whole product
                            // print with a leading minus, so the product is ranked like a
                            // negation.
                            var leading = Mathematics.Results.ResultAPs.AsMaybeInt(((Formulas.Formula.Result)l.HeadOrDefault).item);
                            if (leading != null && leading.Value < 0) return ProtectFrom.PowersAndNegs;
                        }
                        // A first factor that is a Neg unary is also ranked like a negation. Any
                        // other unary first factor gives Powers, and so does every case that does
                        // not return here.
                        if (l.HeadOrDefault.Tag == 4)
                            switch (((Formulas.Formula.UnaryFormula)l.HeadOrDefault).item1)
                            {
                                case Mathematics.Results.Univariate.Neg: return ProtectFrom.PowersAndNegs;
                                default: return ProtectFrom.Powers;
                            }
                    }
                    return ProtectFrom.Powers;
                case 4:
                    switch (((Formulas.Formula.UnaryFormula)f).item1)
                    {
                        case Mathematics.Results.Univariate.Neg: return ProtectFrom.PowersAndNegs;
                        // Exp, Fact and Floor get Nothing. Every other unary function not listed
                        // gets Powers.
                        case Mathematics.Results.Univariate.Exp: case Mathematics.Results.Univariate.Fact: case Mathematics.Results.Univariate.Floor:
                            return ProtectFrom.Nothing;
                        default: return ProtectFrom.Powers;
                    }
                case 5:
                    {
                        var m1 = ((Formulas.Formula.BinaryFormula)f).item1;
                        // Division prints as \frac, which is delimited on its own, so it gets
                        // Nothing. Power, LogBase and the other binary forms get Powers.
                        return ((m1 == Mathematics.Results.Bivariate.Divide))? ProtectFrom.Nothing : ProtectFrom.Powers;
                    }
                // Tag 6 is Sum, as its cast in FormulaToTeX shows; its terms are joined with + and
                // -, so it is ranked ProductsPowersAndNegs.
                case 6: return ProtectFrom.ProductsPowersAndNegs;
                // Let, tags 9 and 10, SumF and Integral all get Everything.
                case 8: case 9: case 10: return ProtectFrom.Everything;
                case 11: case 12: return ProtectFrom.Everything;
                case 13: return ProtectFrom.Powers;
                case 14: return ProtectFrom.ProductsPowersAndNegs;
                case 15:
                    {
                        // Tag 15 is logged as an error and then ranked Nothing; FormulaToTeX
                        // prints it as the word Error.
                        Log.Error($"Error displaying {f.ToString()}");
                        return ProtectFrom.Nothing;
                    }
                default: return ProtectFrom.Nothing;
            }
        }

        /// <summary>
        /// Renders a sum term that is not the first one, including its joining sign. A leading
        /// negation is pulled out as the "-" sign, and everything else is prefixed with "+". Each
        /// branch takes its own rendering path.
        /// </summary>
        internal static string FormatSignedTerm(Func<ProtectFrom, Func<Formulas.Formula,string>> teX, Formulas.Formula term)
        {
            // The rule for products applies only to a non-empty product whose first factor gives a
            // value through TryStripNegation.
            if (term.Tag == 7)
            {
                var m = (Formulas.Formula.Product)term;
                if (m.item.TailOrNull != null)
                {
                    var l = m.item; var m1 = Formulas.FormulaExtensions.TryStripNegation(l.HeadOrDefault);
                    if (m1 != null)
                    {
                        var m2 = l.TailOrNull;
                        // The product is rebuilt with the stripped first factor and the same tail.
                        // It is rendered at Everything, so the explicit "-" takes the place of the
                        // removed negation.
                        return $"-{teX(ProtectFrom.Everything)(Formulas.Formula.NewProduct(FSharpList<Formulas.Formula>.Cons(m1.Value, m2)))}";
                    }
                }
            }
            // A division whose numerator can be stripped of its negation is rebuilt as a / b and
            // rendered after a "-".
            if (term.Tag == 5)
            {
                var m = (Formulas.Formula.BinaryFormula)term;
                switch (m.item1)
                {
                    case Mathematics.Results.Bivariate.Divide:
                        {
                            var x = m.item2;
                            var oa = Formulas.FormulaExtensions.TryStripNegation(x);
                            if (oa != null)
                            {
                                var a = oa.Value; var b = m.item3;
                                return $"-{teX(ProtectFrom.Everything)( Formulas.Formula.NewF2(Mathematics.Results.Bivariate.Divide, a, b))}";
                            }
                            break;
                        }
                }
            }
            // A numeric result whose StartsWithMinus is true is negated with the unary minus on
            // Result, and the negated value is printed after "-".
            if (term.Tag == 0)
            {
                var m = (Formulas.Formula.Result)term;
                if (m.item.StartsWithMinus)
                {
                    var a = m.item;
                    return $"-{teX(ProtectFrom.Everything)( Formulas.Formula.NewResult(-a))}";
                }
            }
            // A Neg unary prints its operand after "-" at PowersAndNegs, the same level
            // FormatUnivariate uses for Neg. Any other unary function gets the default "+" form.
            if (term.Tag == 4)
            {
                var m = (Formulas.Formula.UnaryFormula)term;
                switch (m.item1)
                {
                    case Mathematics.Results.Univariate.Neg:
                        {
                            var a = m.item2;
                            return $"-{teX(ProtectFrom.PowersAndNegs)(a)}";
                        }
                    default: { return $"+{teX(ProtectFrom.Everything)(term)}"; }
                }
            }
            // Any other term, and any case above whose conditions failed, is added with "+" at
            // Everything.
            return $"+{teX(ProtectFrom.Everything)(term)}";
        }

        /// <summary>
        /// Used for Sum nodes. The first term has no sign, and each later term carries its own. For
        /// example, with terms x and Neg y, the output is x, then "-", then y rendered at
        /// PowersAndNegs, which gives "x-y" when y needs no brackets at that level.
        /// </summary>
        internal static string FormatProductTerms(Func<ProtectFrom, Func<Formulas.Formula, string>> teX, FSharpList<Formulas.Formula> l)
        {
            // MapIndexed passes each term's position, and index 0 alone goes straight to teX
            // without a sign.
            var l1 = ListModule.MapIndexed(FuncConvert.FromFunc<int, Formulas.Formula, string>((i, x) => (i == 0) ? teX(ProtectFrom.Everything)(x) : FormatSignedTerm(teX, x)), l);
            return string.Join("", l1);
        }

        internal static string RationalToTeX(Mathematics.Results.Rational ra)
        {
            // An integer n prints as its digits when n >= 0 and as {n} when it is negative, so
            // "-3" prints as {-3} and the sign stays in one group. Any other value prints as
            // \frac{num}{den}, so -3/4 gives \frac{-3}{4}. Invariant culture keeps the digits free
            // of locale formatting.
            return (ra.Denominator == 1)? ((ra.Numerator >= 0)? $"{ra.Numerator.ToString(CultureInfo.InvariantCulture)}" : $"{{{ra.Numerator.ToString(CultureInfo.InvariantCulture)}}}")  : $@"\frac{{{ra.Numerator.ToString(CultureInfo.InvariantCulture)}}}{{{ra.Denominator.ToString(CultureInfo.InvariantCulture)}}}";
        }

        /// <summary>
        /// An imaginary part equal to 1 prints as the bare letter i. Any other value prints as
        /// fd.Display of the complex value's imaginary part, followed by i.
        /// </summary>
        internal static string FormatImaginaryPart(FloatDisplay fd, Complex c, double im)
        {
            return $"{((im == 1) ? "" : fd.Display(c.Imaginary))}i";
        }
        
        /// <summary>
        /// A coefficient equal to 1/1 prints as "i". Otherwise RationalToTeX runs first, so 2 gives
        /// "2i" and 1/2 gives "\frac{1}{2}i".
        /// </summary>
        internal static string FormatRationalImaginary(Mathematics.Results.Rational im)
        {
            return $"{((im.Equals(new Mathematics.Results.Rational(1,1), LanguagePrimitives.GenericEqualityComparer)) ? "" : RationalToTeX(im))}i";
        }

        /// <summary>
        /// Maps each unary function kind to its TeX command and renders the operand through the
        /// recursive teX callback.
        /// </summary>
        internal static string FormatUnivariate(Formulas.Formula g, Func<ProtectFrom, Func<Formulas.Formula, string>> teX, Unit unitVar)
        {
            var f = ((Formulas.Formula.UnaryFormula)g);
            var u = f.item1; var n = f.item2;
            switch (u)
            {
                // Named functions such as \ln, \exp and the trigonometric ones pass their operand
                // at Nothing. Whether the operand gets \left(\right) then depends only on how
                // protectWhen ranks it against Nothing.
                case Mathematics.Results.Univariate.Log:  return $@"\ln{teX(ProtectFrom.Nothing)(n)}";
                case Mathematics.Results.Univariate.Exp:  return $@"\exp{teX(ProtectFrom.Nothing)(n)}";
                case Mathematics.Results.Univariate.Sqrt:
                case Mathematics.Results.Univariate.ComplexSqrt:
                    // Sqrt, Abs, Floor and Ceiling enclose the operand in their own delimiters, so
                    // they render it at Everything.
                    return $@"\sqrt{{{teX(ProtectFrom.Everything)(n)}}}";
                // The whole negation is wrapped in TeX braces, as a negative number is in
                // RationalToTeX.
                case Mathematics.Results.Univariate.Neg:  return $@"{{-{teX(ProtectFrom.PowersAndNegs)(n)}}}";
                case Mathematics.Results.Univariate.Abs: return $@"\left|{teX(ProtectFrom.Everything)(n)}\right|";
                // The factorial sign is a suffix, so its operand is rendered at Powers, the same
                // level used for the base of a power.
                case Mathematics.Results.Univariate.Fact: return $@"{teX(ProtectFrom.Powers)(n)}!";
                case Mathematics.Results.Univariate.Floor: return $@"\lfloor{teX(ProtectFrom.Everything)(n)}\rfloor";
                case Mathematics.Results.Univariate.Sin: return $@"\sin{teX(ProtectFrom.Nothing)(n)}";
                case Mathematics.Results.Univariate.Cos: return $@"\cos{teX(ProtectFrom.Nothing)(n)}";
                case Mathematics.Results.Univariate.Tan:  return $@"\tan{teX(ProtectFrom.Nothing)(n)}";
                case Mathematics.Results.Univariate.Asin: return $@"\arcsin{teX(ProtectFrom.Nothing)(n)}";
                case Mathematics.Results.Univariate.Acos: return $@"\arccos{teX(ProtectFrom.Nothing)(n)}";
                case Mathematics.Results.Univariate.Atan: return $@"\arctan{teX(ProtectFrom.Nothing)(n)}";
                case Mathematics.Results.Univariate.Csc: return $@"\csc{teX(ProtectFrom.Nothing)(n)}";
                case Mathematics.Results.Univariate.Sec: return $@"\sec{teX(ProtectFrom.Nothing)(n)}";
                case Mathematics.Results.Univariate.Cot: return $@"\cot{teX(ProtectFrom.Nothing)(n)}";
                case Mathematics.Results.Univariate.Sinh: return $@"\sinh{teX(ProtectFrom.Nothing)(n)}";
                case Mathematics.Results.Univariate.Cosh: return $@"\cosh{teX(ProtectFrom.Nothing)(n)}";
                case Mathematics.Results.Univariate.Tanh: return $@"\tanh{teX(ProtectFrom.Nothing)(n)}";
                case Mathematics.Results.Univariate.Indicator: return $@"\text{{Ind}}{teX(ProtectFrom.Nothing)(n)}";
                case Mathematics.Results.Univariate.Erf: return $@"\Erf{teX(ProtectFrom.Nothing)(n)}";
                case Mathematics.Results.Univariate.Identity: return $@"\id{teX(ProtectFrom.Nothing)(n)}";
                case Mathematics.Results.Univariate.Sign: return $@"\text{{sgn}}{teX(ProtectFrom.Nothing)(n)}";
                case Mathematics.Results.Univariate.RealPart: return $@"\Re{teX(ProtectFrom.Nothing)(n)}";
                case Mathematics.Results.Univariate.ImaginaryPart: return $@"\Im{teX(ProtectFrom.Nothing)(n)}";
                case Mathematics.Results.Univariate.Acosh: return $@"\cosh^{{-1}}{teX(ProtectFrom.Nothing)(n)}";
                case Mathematics.Results.Univariate.Asinh: return $@"\sinh^{{-1}}{teX(ProtectFrom.Nothing)(n)}";
                case Mathematics.Results.Univariate.Atanh: return $@"\tanh^{{-1}}{teX(ProtectFrom.Nothing)(n)}";
                case Mathematics.Results.Univariate.Ceiling: return  $@"\lceil{teX(ProtectFrom.Everything)(n)}\rceil";
                // Any Univariate value without a case here throws instead of producing text.
                default: throw new InvalidOperationException();
            }
        }

        /// <summary>
        /// Walks down from a formula to find its leading factor. It goes into the base of a power,
        /// and into the first factor of a product, while protectWhen ranks that part above a
        /// threshold. It returns the node where the walk stops, or null where it gives up.
        /// </summary>
        internal static FSharpOption<Formulas.Formula> TryExtractLeadingFactor(Formulas.Formula f)
        {
            // The loop replaces f and continues, rather than calling itself, so a deep chain of
            // powers or products is walked in one frame.
            while (true)
            {
                switch (f.Tag)
                {
                    case 5:
                    {
                            var f2 = ((Formulas.Formula.BinaryFormula)f);
                            var u2 = f2.item1; var n1 = f2.item2;
                            // For a power, the walk goes into the base only when protectWhen ranks
                            // the base above Powers; otherwise it returns null.
                            if (u2 == Mathematics.Results.Bivariate.Power)
                            {
                                var n = n1;
                                if (protectWhen(n) > ProtectFrom.Powers)
                                {
                                    f = n;
                                    continue;
                                }
                                else { return null; }
                            }
                            // A binary formula other than a power is itself the leading factor.
                            return FSharpOption<Formulas.Formula>.Some(f);
                    }
                    case 7:
                        var pr = ((Formulas.Formula.Product)f);
                        // An empty product is logged as an error and gives null. A non-empty
                        // product goes into its first factor only when that factor is ranked above
                        // ProductsPowersAndNegs.
                        if (pr.item.TailOrNull == null)
                        {
                            Log.Error($"Error displaying {f.ToString()}");
                            return null;
                        }
                        else
                        {
                            var n = pr.item.HeadOrDefault;
                            if (protectWhen(n) > ProtectFrom.ProductsPowersAndNegs)
                            {
                                f = n;
                                continue;
                            }
                            else
                            {
                                return null;
                            }
                        }
                    // A sum never yields a leading factor. The empty sum is only logged first.
                    case 6:
                        var sm = (Formulas.Formula.Sum)f;
                        if (sm.item.TailOrNull == null)
                        {
                            Log.Error($"Error displaying {f.ToString()}");
                            return null;
                        }
                        else
                            return null;
                    case 15:
                        {
                            Log.Error($"Error displaying {f.ToString()}");
                            return null;
                        }
                    // A result, variable, constant, unary function or other node ends the walk and
                    // is returned as the leading factor.
                    default: return FSharpOption<Formulas.Formula>.Some(f);
                }
            }
        }

        /// <summary>
        /// Reports whether a formula is treated as one indivisible unit. The complex rational 0+1i,
        /// which prints as the bare letter i, is excluded first.
        /// </summary>
        internal static bool IsAtomic(Formulas.Formula f)
        {
            if (f.Tag == 0)
            {
                var m = f as Formulas.Formula.Result;
                if (m.item.Tag == 3)
                {
                    var m1 = (Mathematics.Results.Result.ComplexRationalResult)m.item; var m2= m1._re; var m3=m1._im;
                    if ((m2.Numerator == 0) && (m3.Equals(new Mathematics.Results.Rational(1,1),LanguagePrimitives.GenericEqualityComparer)))
                    {
                        return false;
                    }
                }
            }
            // Every other result, every power, and Sqrt or ComplexSqrt give true. Every other node
            // gives false.
            switch (f.Tag)
            {
                case 0:
                    {
                        return true;
                    }
                case 5:
                    {
                        var m = ((Formulas.Formula.BinaryFormula)f);
                        switch (m.item1)
                        {
                            case Mathematics.Results.Bivariate.Power:
                                {
                                    return true;
                                }
                        }
                        break;
                    }
                case 4:
                    {
                        var m = ((Formulas.Formula.UnaryFormula)f);
                        switch (m.item1)
                        {
                            case Mathematics.Results.Univariate.Sqrt:
                            case Mathematics.Results.Univariate.ComplexSqrt:
                                {
                                    return true;
                                }
                        }
                        break;
                    }
                default:
                    {
                        break;
                    }
            }
            return false;
        }
        
        /// <summary>
        /// Renders g at the given protectLevel. Every child goes through recall with a level chosen
        /// for its position, and the text built in cs is bracketed at the end if g's own rank calls
        /// for it.
        /// </summary>
        internal static string FormulaToTeX(FloatDisplay fd, ProtectFrom protectLevel, Formulas.Formula g)
        {
            // recall closes over fd, so every nested call uses the same float display settings.
            Func<ProtectFrom, Func<Formulas.Formula, string>> recall = (protectLevel1) => (g1) => FormulaToTeX(fd, protectLevel1, g1);
            // resultToTeX formats numeric results. It is a local lambda because it needs fd, which
            // the helper methods receive as a parameter.
            string cs; Func<Mathematics.Results.Result, string> resultToTeX = (r) =>
            {
                switch (r.Tag)
                {
                    case 0:
                        {
                            var d = ((Mathematics.Results.Result.FloatResult)r);
                            var a = d.item;
                            // A negative float is wrapped in TeX braces, as negative integers are
                            // in RationalToTeX.
                            var res = fd.Display(a); return (a < 0) ? $"{{{res}}}" : res;
                        }
                    case 1: { var m = (Mathematics.Results.Result.RationalCase)r; var a=m.item; return RationalToTeX(a); }
                    case 2: {
                            var m = r as Mathematics.Results.Result.ComplexResult;
                            var m1 = m.item;
                            {
                                // Zero prints as "0". A pure imaginary value uses
                                // FormatImaginaryPart, and a pure real value prints its Display
                                // text. A negative imaginary part writes "-" and then the
                                // magnitude, and drops the magnitude when it is exactly -1, so
                                // 3-1i prints as Display(3) followed by "-i".
                                if (m1.Real == 0 && m1.Imaginary == 0) { return "0"; }
                                else if (m1.Real == 0) { return FormatImaginaryPart(fd, m1, m1.Imaginary); }
                                else if (m1.Imaginary == 0) { return fd.Display(m1.Real); }
                                else if (m1.Imaginary < 0) { return $@"{fd.Display(m1.Real)}{'-'}{((m1.Imaginary == -1) ? "" : fd.Display(-m1.Imaginary))}i"; }
                                else { return $@"{fd.Display(m1.Real)}{'+'}{FormatImaginaryPart(fd, m1, m1.Imaginary)}"; }
                            }
                        }
                    default:
                        {
                            var m = r as Mathematics.Results.Result.ComplexRationalResult;
                            var m1 = m._re; var m2=m._im;
                            {
                                // Same layout in rationals. With real part 1 and imaginary part
                                // -1/2 the output is "1-\frac{1}{2}i", and with imaginary part -1
                                // it is "1-i".
                                if (m1.Numerator == 0 && m2.Numerator == 0) { return "0"; }
                                else if (m1.Numerator == 0) { return FormatRationalImaginary(m2); }
                                else if (m2.Numerator == 0) { return RationalToTeX(m1); }
                                else if (m2.Numerator < 0) { return $@"{RationalToTeX(m1)}-{((m2.Equals(new Mathematics.Results.Rational(-1,1),LanguagePrimitives.GenericEqualityComparer))? "" : RationalToTeX(new Mathematics.Results.Rational(-m2.Numerator,m2.Denominator)))}i"; }
                                else { return $@"{RationalToTeX(m1)}+{FormatRationalImaginary(m2)}"; }
                            }
                        }
                }
            };
            switch (g.Tag)
            {
                case 0:
                {
                        cs = resultToTeX(((Formulas.Formula.Result)g).item);
                        break;
                    }
                case 1:
                {
                        var b = ((Formulas.Formula.Var)g);
                        var c = b.item;
                        // Characters from iVecChar to kVecChar print as bold letters, offset from
                        // 'i'. iVecChar itself gives \mathbf{i}, and iVecChar+2 gives \mathbf{k}.
                        // Any other character prints as it is.
                        if (c >= Formulas.SpecialVariableChars.iVecChar && c <= Formulas.SpecialVariableChars.kVecChar)
                        {
                            cs = @"\mathbf{" + ((char)((c - Formulas.SpecialVariableChars.iVecChar) + 'i')) + "}";
                        }
                        else
                            cs = c.ToString();
                        break;
                    }
                case 2:
                    cs = "π";
                    break;
                case 3:
                    cs = "e";
                    break;
                case 5:
                {
                        var m = (Formulas.Formula.BinaryFormula)g;
                        var m1 = m.item1; var m3=m.item3; var m2=m.item2;
                        switch (m1)
                        {
                            case Mathematics.Results.Bivariate.Divide:
                                {
                                    // \frac encloses both parts in braces, so numerator and
                                    // denominator are rendered at Everything.
                                    cs = $@"\frac{{{recall(ProtectFrom.Everything)(m2)}}}{{{recall(ProtectFrom.Everything)(m3)}}}";
                                    break;
                                }
                            case Mathematics.Results.Bivariate.Power:
                                {
                                    // The base is rendered at Powers and placed in TeX braces, and
                                    // the exponent at Everything, since the superscript braces
                                    // enclose it.
                                    cs = $@"{{{recall(ProtectFrom.Powers)(m2)}}}^{{{recall(ProtectFrom.Everything)(m3)}}}";
                                    break;
                                }
                            case Mathematics.Results.Bivariate.LogBase:
                                {
                                    // The base, m3, goes in the subscript, and the argument
                                    // follows at Nothing, as for the other named functions.
                                    cs = $@"\log_{{{recall(ProtectFrom.Everything)(m3)}}}{recall(ProtectFrom.Nothing)(m2)}";
                                    break;
                                }
                            case Mathematics.Results.Bivariate.Choose:
                                {
                                    cs = $@"\begin{{pmatrix}} {recall(ProtectFrom.Everything)(m2)} \\ {recall(ProtectFrom.Everything)(m3)} \end{{pmatrix}}";
                                    break;
                                }
                            case Mathematics.Results.Bivariate.Min:
                                {
                                    cs = $@"\min \left({recall(ProtectFrom.Everything)(m2)},{recall(ProtectFrom.Everything)(m3)}\right)";
                                    break;
                                }
                            case Mathematics.Results.Bivariate.Atan2:
                                {
                                    cs = $@"\operatorname{{atan2}}\left({recall(ProtectFrom.Everything)(m2)},{recall(ProtectFrom.Everything)(m3)}\right)";
                                    break;
                                }
                            case Mathematics.Results.Bivariate.Max:
                                {
                                    cs = $@"\max \left({recall(ProtectFrom.Everything)(m2)},{recall(ProtectFrom.Everything)(m3)}\right)";
                                    break;
                                }
                            case Mathematics.Results.Bivariate.GCD:
                                {
                                    cs = $@"\gcd\left({recall(ProtectFrom.Everything)(m2)},{recall(ProtectFrom.Everything)(m3)}\right)";
                                    break;
                                }
                            // Any Bivariate value without a case here throws.
                            default: throw new System.Exception("unknown case");
                        }
                        break;
                    }
                case 7:
                {
                        var m = (Formulas.Formula.Product)g;
                        var l1 = m.item; Func<int, Formulas.Formula, string> displayIndexdElement = (i, x) =>
                        {
                            // Every factor is rendered at ProductsPowersAndNegs, so sums and
                            // leading signs inside a product are bracketed. A \cdot is placed only
                            // before factors after the first, and only where BeginsWithNumber returns true.
                            return $@"{((i > 0) && (Display.BeginsWithNumber(x)) ? @"\cdot " : "")}{recall(ProtectFrom.ProductsPowersAndNegs)(x)}";
                        };
                        // MapIndexed gives each factor its position, which the lambda above uses
                        // to choose whether to place a \cdot before it.
                        var l2 = ListModule.MapIndexed(FuncConvert.FromFunc(displayIndexdElement), l1);
                        cs = string.Join("", l2);
                        break;
                    }
                case 6:
                {
                        var m = (Formulas.Formula.Sum)g;
                        // Sum terms are joined with signs by FormatProductTerms, using the same
                        // recall callback.
                        cs = FormatProductTerms(recall, m.item);
                        break;
                    }
                case 4:
                {
                        // FormatUnivariate gets recall so that operands keep the same fd settings.
                        cs = FormatUnivariate(g, recall, null);
                        break;
                    }
                case 14:
                {
                        var m = (Formulas.Formula.NamedFunction)g;
                        var m1 = m._name; var m2=m._argument;
                        // The stored name is inserted verbatim as TeX, followed by the argument
                        // rendered at Nothing.
                        cs = $"{m1}{recall(ProtectFrom.Nothing)(m2)}";
                        break;
                    }
                case 8:
                {
                    var le = (Formulas.Formula.Let)g;
                        {
                            var m1 = le.item1; var m3=le.item3; var m2=le.item2;
                            // A Let prints as its body, then ", where ", then name=value.
                            cs = $@"{recall(ProtectFrom.Everything)(m3)}\text{{, where }}{m1}={recall(ProtectFrom.Everything)(m2)}";
                        }
                    break;
                }
                case 9:
                case 10:
                // Tags 9, 10 and 15 are logged and produce the text "Error" rather than throwing.
                case 15:
                {
                    Log.Error($"Error displaying {g.ToString()}");
                    cs = "Error";
                    break;
                }
                case 11:
                {
                    var s0 = ((Formulas.Formula.SumF)g);
                    var f = s0.Upper; var a = s0.Lower; var x = s0.item1; var s = s0.item2;
                    // A bounded sum prints the index variable and lower bound under \sum and the
                    // upper bound above it, then the summand, all at Everything.
                    cs = $@"\sum\limits_{{{x.ToString()}={recall(ProtectFrom.Everything)(a)}}}^{{{recall(ProtectFrom.Everything)(f)}}}{recall(ProtectFrom.Everything)(s)}";
                    break;
                }
                case 12:
                {
                    var s0 = ((Formulas.Formula.Integral)g);
                    var y = s0.Upper; var a = s0.Lower; var x = s0.item1; var s = s0.item2;
                    cs = $@"\int\limits_{{{recall(ProtectFrom.Everything)(a)}}}^{{{recall(ProtectFrom.Everything)(y)}}}{recall(ProtectFrom.Everything)(s)}\, d{x.ToString()}";
                    break;
                }
                case 13:
                {
                    var d = ((Formulas.Formula.Derivative)g);
                    var m1 = d.item1; var m3=d.item2;
                    // The operand of d/dx is rendered at ProductsPowersAndNegs, the same level
                    // used for factors in a product.
                    cs = $@"\frac{{d}}{{d{m1.ToString()}}}{recall(ProtectFrom.ProductsPowersAndNegs)(m3)}";
                    break;
                }
                default: throw new System.Exception("unknown case");
            }
            var s1 = cs;
            // The only place where brackets are added for the node itself. A parent bracketing its
            // child depends on the level it passes compared with the child's protectWhen rank.
            return (protectLevel >= protectWhen(g)) ? $"\\left({s1}\\right)" : s1;
        }
         
        /// <summary>
        /// Returns an F# function that renders at BeyondEverything, the level the public entry
        /// points in this file use for the whole formula.
        /// </summary>
        public static FSharpFunc<Formulas.Formula, string> formula(FloatDisplay fd) => FSharpFunc<Formulas.Formula, string>.FromConverter((g) => FormulaToTeX(fd, ProtectFrom.BeyondEverything, g));

        public static FSharpFunc<Formulas.Formula, string> formulaDefault
        {
            get
            {
                // Each read of the property builds a new function that uses FloatDisplay.NewSF(3).
                return FSharpFunc<Formulas.Formula, string>.FromConverter((g) => FormulaToTeX(FloatDisplay.NewSF(3), ProtectFrom.BeyondEverything, g));
            }
        }

        /// <summary>
        /// Each side is rendered separately from the top level, and the two are joined with "=".
        /// </summary>
        public static string equation(FloatDisplay fd, Formulas.Equation e) => formula(fd).Invoke(e.lhs) + "=" + formula(fd).Invoke(e.rhs);

        /// <summary>
        /// Returns the TeX text together with a flag that is true when that text already has outer
        /// brackets. Mode and Sort use the flag so that they never add a second pair.
        /// </summary>
        internal static Tuple<string, bool> univariateDataFwithBrackets(FloatDisplay fd, Formulas.UnivariateDataF udf)
        {
            switch (udf.Tag)
            {
                case 0:
                    {
                        var d = (Formulas.UnivariateDataF.Dataset)udf;
                        var arr = d.item;
                        string str;
                        // A dataset of at most 10 values shows every value. A longer one passes
                        // arr, 0 and 8 to FSUtils.Extensions.__n324cb63d7379ecbb71bc3c4a, shows
                        // those values, and appends \ldots.
                        if (arr.Length <= 10)
                        {
                            var l = ImmArray.map(FSharpFunc<double, string>.FromConverter(n => fd.Display(n)), arr);
                            str = string.Join(",", l);
                        }
                        else
                        {
                            var l = ImmArray.map(FSharpFunc<double, string>.FromConverter(n => fd.Display(n)), FSUtils.Extensions.__n324cb63d7379ecbb71bc3c4a(arr, 0, 8));
                            str = string.Join(",", l) + @"\ldots";
                        }
                        // The flag is true because the list is already wrapped in \left(\right).
                        return Tuple.Create<string, bool>($@"\left({str}\right)", true);
                    }
                case 1:
                    {
                        var c = (Formulas.UnivariateDataF.Var)udf;
                        return Tuple.Create<string, bool>(c.item.ToString(), false);
                    }
                case 2:
                    {
                        var j1 = (Formulas.UnivariateDataF.Mode)udf;
                        var udf1 = j1.item;
                        var s = "";
                        // The inner text is reused as it is when it already has brackets, so mode
                        // of (1,2) gives \mathrm{mode}\left(1,2\right) with no doubled
                        // parentheses. A variable x is wrapped instead and gives
                        // \mathrm{mode}\left(x\right).
                        var j = univariateDataFwithBrackets(fd, udf1);
                        var str = j.Item1; var x = j.Item2;
                        if (x) { s = str; }
                        else { s = $@"\left({str}\right)"; }
                        return Tuple.Create<string, bool>($@"\mathrm{{mode}}{s}", false);
                    }
                case 3:
                    {
                        var j1 = (Formulas.UnivariateDataF.Sort)udf;
                        var udf1 = j1.item;
                        var j = univariateDataFwithBrackets(fd, udf1);
                        var str = j.Item1; var x = j.Item2;
                        string s;
                        if (x) { s = str; }
                        else { s = $@"\left({str}\right)"; }
                        return Tuple.Create<string, bool>($@"\mathrm{{sort}}{s}", false);
                    }
            }
            // A tag with no case above throws.
            throw new Exception();
        }
    }
}
