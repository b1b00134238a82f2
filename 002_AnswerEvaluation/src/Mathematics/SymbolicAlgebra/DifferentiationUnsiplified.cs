/*
 * Builds derivatives of Formula trees by structural recursion and does no simplification of its
 * own. DwithSimpUnsafe switches on the formula's case. It hands binary and unary applications to
 * DifferentiateBinary and DifferentiateUnivariate, and powers go on to DifferentiatePower. Those
 * helpers recurse back through F# function objects that re-enter DwithSimpUnsafe with the same
 * simplifier, so every node's result passes through that simplifier. Sums, products, lets, fixed
 * points, indexed sums, integrals and roots are handled inline, and product-rule terms are
 * produced by two nested index-to-formula closures. Unsupported cases throw, and DwithSimp turns
 * any exception into ValueNone.
 */
using System;
using System.Linq;
using Formulas;
using Mathematics.Results;
using FSUtils;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;

namespace Mathematics.SymbolicAlgebra
{
    /// <summary> This module provides the basic functionality of symbolic differentiation. It does not simplify the output, which is better left to the user.
    /// <para/>
    /// A few things to keep in mind:
    /// <para/> <list type="number">
    /// <item> <description> Don't expect the differentiation function to yield a simple derivative. Differentiation is a recursive process, and the formula is traversed one application at a time to be differentiated appropriately. For sin(x), the formula unfolds as:
    /// <para/>sin(x)' = x'*cos(x) (through the chain rule)
    /// <para/>       = 1*cos(x)   (since x'=1)
    /// <para/>The simplifications at the end are left to the user, or to the wrapping functions.
    ///</description></item></list>
    /// </summary>
    public static class DifferentiationUnsiplified
    {
        /// <summary> Creates a new variable not contained in f </summary>
        internal static Tuple<char, Formula> newVar(Formula f)
        {
            char var = Misc.getNewChar(f.Variables);
            // The pair gives both the fresh name, for binding in a Let, and the matching Var
            // formula, for use inside the Let body.
            return new Tuple<char, Formula>(var, Formula.NewVar(var));
        }
        /// <summary>Differentiation rules for the binary operators. Returns the derivative of the formula passed as its argument. Valid only for bivariate arguments (Binary formulas)  </summary>
        internal static Formula DifferentiateBinary(char x, Formula f, FSharpFunc<Formula, Formula> Dx, Unit unitVar)
        {
            // The cast throws if f is not a BinaryFormula, so callers must only pass binary
            // formulas; DwithSimpUnsafe calls this only from its BinaryFormula case. item1 is the
            // operator, item2 the first argument and item3 the second.
            Formula.BinaryFormula f2 = (Formula.BinaryFormula)f;
            Formula arg2 = f2.item3, arg1 = f2.item2;
            switch (f2.item1)
            {
                case Bivariate.Divide:
                    { //  (Dnum*den - num*Dden) / den^2
                        // arg1 is the numerator and arg2 the denominator. With an identity
                        // simplifier, x/2 gives f1 = 1*2, f2T = 0 and f4 = x*0, so the result is
                        // (1*2 - x*0)/2^2, left unsimplified.
                        Formula f1 = Dx.Invoke(arg1)*arg2, f2T = Dx.Invoke(arg2), f4 = arg1*f2T;
                        return Formula.NewF2(Bivariate.Divide, f1 - f4, Formula.Pow(arg2, 2)); }
                case Bivariate.Power:
                    // arg2 (the exponent) goes into the parameter named b and arg1 (the base) into
                    // a, because DifferentiatePower takes them in the order b, a.
                    return DifferentiatePower(f, Dx, arg2, arg1, null);
                case Bivariate.LogBase:
                    // Only the base arg2 is checked. If it depends on x, log_base(arg1) is
                    // rewritten as log(arg1)/log(arg2) and that whole quotient is differentiated.
                    // Otherwise log(arg2) is a constant divisor, and only log(arg1) is
                    // differentiated.
                    if (arg2.Variables.Contains(x))     
                        return Dx.Invoke(Formula.NewF2(Bivariate.Divide, Formula.NewF1(Univariate.Log, arg1), Formula.NewF1(Univariate.Log, arg2))); //else
                    return Formula.NewF2(Bivariate.Divide, Dx.Invoke(Formula.NewF1(Univariate.Log, arg1)), Formula.NewF1(Univariate.Log, arg2));
                case Bivariate.Choose:
                    // This plain exception, like the other throws here, becomes ValueNone when the
                    // call comes through DwithSimp.
                    throw new Exception("differentiation of Choose not implemented");
                case Bivariate.Max:
                    // Both branch derivatives are built eagerly. The choice is left inside the
                    // formula through IfWeaklyPositiveElse on arg1 - arg2, so it is made when the
                    // formula is evaluated. Min below passes the same two branches in the opposite
                    // order.
                    return Formula.IfWeaklyPositiveElse(arg1 - arg2, Dx.Invoke(arg2), Dx.Invoke(arg1));
                case Bivariate.Atan2:
                    // The result is arg2*arg1'/(arg1^2+arg2^2) - arg1*arg2'/(arg1^2+arg2^2), with
                    // both arguments' derivatives taken through Dx.
                    Formula arg1Squared = Formula.Pow(arg1, 2), arg2Squared = Formula.Pow(arg2, 2);
                    Formula normSquared = arg1Squared + arg2Squared;
                    Formula lambdaX = Formula.NewF2(Bivariate.Divide, arg2, normSquared), Dij = Dx.Invoke(arg1);
                    Formula deltaX = lambdaX * Dij;
                    Formula lambdaY = Formula.NewF2(Bivariate.Divide, arg1, normSquared), Djk = Dx.Invoke(arg2);
                    Formula deltaY = lambdaY * Djk;
                    Formula deltaSquared = deltaX - deltaY;
                    return deltaSquared;
                case Bivariate.Min:
                    return Formula.IfWeaklyPositiveElse(arg1 - arg2, Dx.Invoke(arg1), Dx.Invoke(arg2));
                case Bivariate.GCD:
                    throw new Exception("differentiation of GCD not possible");
            }
            // Reached only for a Bivariate value that no case above lists.
            throw new MatchFailureException("D:\\a\\1\\s\\Mathematics\\SymbolicAlgebra\\UnsimplifiedCalculus.fs", 19, 18);
        }

        /// <summary> Chain rule for functions with 1 argument: derivative=(derivative of argument)*(derivative of function at argument), where f is the argument.
        /// </summary>
        internal static Formula DifferentiateUnivariate(FSharpFunc<Formula, Formula> Dx, Univariate u, Formula f, Unit unitVar)
        {
            Formula Dge = Dx.Invoke(f);
            Formula Dpf;
            switch (u)
            {
                case Univariate.Log:
                    Dpf =  1/  f;
                    break;
                case Univariate.Exp:
                    Dpf = Formula.NewF1(Univariate.Exp, f);
                    break;
                case Univariate.Sqrt:
                    {
                        Formula expl = Formula.NewF1(Univariate.Sqrt, f), expr = 2 * expl;
                        Dpf =  1/  expr;
                    }
                    break;
                case Univariate.Neg:
                    // The derivative of negation is the constant -1, built as a Formula literal,
                    // so the chain rule result becomes f' * -1.
                    Dpf =  NumericLiteralZ.FromInt32(-1);  
                    break;
                case Univariate.Abs:
                    {
                        // Abs' is written as 2*Indicator(f) - 1: an indicator value of 1 gives +1
                        // and a value of 0 gives -1.
                        Formula expl = Formula.NewF1(Univariate.Indicator, f), expr = 2 * expl, expm = expr - 1;
                        Dpf =  expm;
                    }
                    break;
                case Univariate.Fact:
                case Univariate.Floor:
                case Univariate.Ceiling:
                    // Fact, Floor and Ceiling have no derivative formula here, so any formula
                    // containing them fails to differentiate.
                    throw new Exception("can't");
                case Univariate.Sin:
                    Dpf =  Formula.NewF1(Univariate.Cos, f);
                    break;
                case Univariate.Cos:
                    Dpf =  Formula.NewF1(Univariate.Neg, Formula.NewF1(Univariate.Sin, f));  // -sin(x)
                    break;
                case Univariate.Tan:
                    {
                        Formula expl = Formula.NewF1(Univariate.Sec, f);
                        // tan' = sec(f)^2.
                        Dpf =  Formula.Pow(expl, 2) ; break;
                    }
                case Univariate.Asin:
                    { Formula expl = Formula.Pow(f, 2), expr = Formula.NewF1(Univariate.Sqrt, (1 - expl)) ; 
                        Dpf =  1/   expr; break;
                    }
                case Univariate.Acos:
                    {
                        Formula expl = Formula.Pow(f, 2), expr = Formula.NewF1(Univariate.Sqrt, (1 - expl));
                        Dpf =   (-1 ) /  expr; break;
                    }
                case Univariate.Atan:
                    {
                        Formula expl = Formula.Pow(f, 2), expr = 1 + expl;
                        Dpf = 1/expr; break;
                    }
                case Univariate.Csc:
                    {  
                        Formula expl = Formula.NewF1(Univariate.Neg, Formula.NewF1(Univariate.Csc, f)),
                            expr = Formula.NewF1(Univariate.Cot, f);
                        Dpf = expl*expr; break;
                    }
                case Univariate.Sec:
                    {  // (1/cos f)' = (sec f)*(tan f)
                        // The Let binds f to a fresh variable t, giving let t = f in
                        // sec(t)*tan(t), so f appears once rather than inside both factors. newVar
                        // picks t outside f's variables, so it cannot capture one of them.
                        Tuple<char, Formula> tup = newVar(f);
                        char x = tup.Item1;
                        Formula var = Formula.NewF1(Univariate.Sec, tup.Item2), var2 = Formula.NewF1(Univariate.Tan, tup.Item2);
                        Formula expl = var*var2, expr =f;
                        Dpf = Formula.NewLet(x, expr, expl); 
                    }
                    break;
                case Univariate.Cot:  //  (cot x)' = -(csc x)^2
                    {
                        Formula expl = Formula.NewF1(Univariate.Csc, f);  
                        Dpf =   Formula.NewF1(Univariate.Neg, Formula.Pow(expl,2)); break;
                    };
                case Univariate.Sinh:
                    Dpf =  Formula.NewF1(Univariate.Cosh, f);
                    break;
                case Univariate.Cosh:
                    Dpf =  Formula.NewF1(Univariate.Sinh, f);
                    break;
                case Univariate.Tanh:
                    {
                        Formula expl = Formula.NewF1(Univariate.Tanh, f), expr = Formula.Pow(expl, 2);
                        Dpf =  1-expr; break;
                    }
                // Indicator and Sign are treated as piecewise constant, so their derivative is the
                // rational 0/1.
                case Univariate.Indicator:
                case Univariate.Sign:
                    Dpf =  Formula.NewResult( Result.NewRA(new Rational(0, 1))); 
                    break;
                case Univariate.Erf:
                    { Formula expl = Formula.NewF1(Univariate.Sqrt, Formula.Pi), expr = 2/expl, expp = Formula.NewF1(Univariate.Neg, Formula.Pow(f, 2)), expq = Formula.NewF1(Univariate.Exp, expp), expm = expr*expq;
                        Dpf =   expm; break;
                    }
                case Univariate.Identity:
                    Dpf =  Formula.NewResult( Result.NewRA(new Rational(1, 1))); 
                    break;
                case Univariate.RealPart:
                case Univariate.ImaginaryPart:
                    // DwithSimpUnsafe handles RealPart and ImaginaryPart itself and never sends
                    // them here.
                    throw new Exception("real and imaginary parts not complex differentiable");  
                case Univariate.ComplexSqrt:
                    {
                        Formula expl = Formula.NewF1(Univariate.ComplexSqrt, f), expr = 2 * expl;
                        Dpf =  1/  expr;
                    }
                    break;
                case Univariate.Acosh:
                    { Formula expl = Formula.Pow(f, 2), expr = Formula.NewF1(Univariate.Sqrt, (expl - 1)) ; 
                        Dpf = 1/expr; break;
                    }
                case Univariate.Asinh:
                    {
                        Formula expl = Formula.Pow(f, 2), expr = Formula.NewF1(Univariate.Sqrt, (expl + 1));
                        Dpf = 1/expr; break;
                    }
                case Univariate.Atanh:
                    {
                        Formula expl = Formula.Pow(f, 2), expr = 1 - expl;
                        Dpf = 1/expr; break;
                    }
                default:
                    throw new MatchFailureException("D:\\a\\1\\s\\Mathematics\\SymbolicAlgebra\\UnsimplifiedCalculus.fs", 53, 22);
            }
            // Chain rule: (derivative of the argument) * (outer derivative at the argument). For
            // sin(x) this is 1*cos(x).
            return  Dge *  Dpf;
        }
        /// <summary>This differentiates an exponentiation according to the two possible scenarios: a derivative is taken in base or a derivative is taken in the exponent. </summary>
        internal static Formula DifferentiatePower(Formula f, FSharpFunc<Formula, Formula> Dx, Formula b, Formula a, Unit unitVar)
        {
            // The shortcut applies only when the exponent is a literal rational with denominator
            // 1. A symbolic exponent such as y, or 1/2, takes the general path below.
            if (b is Formula.Result result && result.item is Result.RationalCase arat && arat.item.d == 1)  // restrict to integer exponents
            {
                // A zero exponent makes the whole power constant, so the base is never
                // differentiated.
                if (arat.item.n == 0)
                    return  Formula.NewResult(Result.NewRA(new Rational(0, 1)));  // case x^0=1, irrespective of base
                // differentiating x^n yields n x^(n-1).
                return   (b*Formula.NewF2(Bivariate.Power, a, b-1))* Dx.Invoke(a);
            }
            // In general f^g=exp(log(f)*g)
            {
                // The base a is bound to a fresh variable v, and the result is let v = a in v^b *
                // (b'*log v + b*a'/v), the derivative of exp(b*log a). Both a' and b' are computed
                // against the original variables before being placed in the body.
                Tuple<char, Formula> tup = newVar(f);
                char x = tup.Item1;
                Formula var = tup.Item2;
                char index = x;
                Formula item = a;
                Formula expl = Formula.NewF2(Bivariate.Power, var, b), expr=Dx.Invoke(b);
                Formula expn = Dx.Invoke(a), expp=Formula.NewF2(Bivariate.Divide, b*expn, var), expq=expr*Formula.NewF1(Univariate.Log, var)+expp;
                return Formula.NewLet(index, item, expl*expq);
            }
        }  

        /// <summary> Differentiates formula with respect to variable x. Can simplify result if simplifier function is specified.
        /// This function may raise exceptions if x is within a summation index domain. While the derivative of an argument contained in, e.g. a sum may be well-defined, this may lead to loss of the indices and inconsistent output.
        /// Additionally, differentiation of some functions is not defined.</summary>
        /// <param name="x">Variable with respect to which to differentiate f</param>
        /// <param name="f">Mathematical formula to be differentiated.</param>
        /// <param name="simplifier">A function applied at each step of the recursive differentiation process to try and simplify intermediary derivative trees.</param>
        internal static Formula DwithSimpUnsafe(FSharpFunc<Formula, Formula> simplifier,char x, Formula f)  // using the knowledge that dx/dx=1, dc/dx=0
        {
            // diff re-enters this method for the fixed x. bArg re-enters it for a chosen variable,
            // which is used for partial derivatives with respect to bound names. Both keep the
            // same simplifier, so every level of recursion is simplified alike.
            FSharpFunc<Formula, Formula>  diff = new SingleVariableDerivative(simplifier, x);
            FSharpFunc<char, FSharpFunc<Formula, Formula>> bArg = new DerivativeWithVariable(simplifier);
            FSharpFunc<Formula, Formula> apply = simplifier;
            Formula large;
            switch (f)
            {
                case Formula.Result r1:
                    // Literal results are constants, so their derivative is 0.
                    large = Formula.NewResult( Result.NewRA(new Rational(0, 1)));
                    break;
                case Formula.Var  v:
                    char y =  v.item;
                    // dx/dx = 1, and every other variable is treated as independent of x.
                    large =  y == x ? Formula.NewResult( Result.NewRA(new Rational(1, 1))): Formula.NewResult( Result.NewRA(new Rational(0, 1)));
                    break;
                case Formula.BinaryFormula f2: 
                    large = DifferentiateBinary(x, f, diff, null);
                    break;
                case Formula.Sum su:
                    FSharpList<Formula> repsu = su.item;
                    // Sum rule: each term is differentiated separately through diff.
                    large = Formula.NewSum(ListModule.Map(diff, repsu));
                    break;
                case Formula.Product pro:
                    FSharpList<Formula> reppro = pro.item;
                    // A product of n factors becomes a sum of n products, where product i has only
                    // factor i differentiated. For example, [f; g; h] becomes f'gh + fg'h + fgh'.
                    large = Formula.NewSum(ListModule.Initialize<Formula>(reppro.Length, new ProductRuleTerms(simplifier, x, reppro)));  // d(fg)/dx = f'g + fg'
                    break;
                case Formula.UnaryFormula f1:
                    Univariate u = f1.item1;
                    Formula ba = f1.item2;
                    switch (u)
                    {
                        case Univariate.RealPart:
                            // RealPart and ImaginaryPart are kept as wrappers around the
                            // argument's derivative, with no chain-rule factor.
                            large = Formula.NewF1(Univariate.RealPart ,DwithSimpUnsafe(simplifier, x, ba)); break;
                        case Univariate.ImaginaryPart:
                            large = Formula.NewF1(Univariate.ImaginaryPart, DwithSimpUnsafe(simplifier, x, ba)); break;
                        default:
                            large = DifferentiateUnivariate(diff, u, ba, null); break;
                    }
                    break;
                case Formula.NamedFunction d:
                    throw new Exception("Derivatives of named function not supported");
                case Formula.Let  le:
                    y = le.item1;
                    Formula bah = le.item3;
                    Formula bar = le.item2;
                    // A let that binds x itself yields 0. Otherwise, inside the same binding y =
                    // bar, the result is bah_x + (d bah/dy) * bar_x. This is the total derivative,
                    // counting bah's dependence on x through y.
                    large = x==y? Formula.NewResult( Result.NewRA(new Rational(0, 1))) 
                            :      Formula.NewLet(y, bar,(DwithSimpUnsafe(simplifier, x, bah)) + (FSharpFunc<char,Formula>.InvokeFast<Formula>(bArg,y ,bah))*(DwithSimpUnsafe(simplifier, x, bar)));
                    break;
                case Formula.FixedPoint    fip:
                    // y = bar(y) -> y' = D_x(bar) / (1 - D_y(bar))
                    bah = fip._initial;
                    bar = fip.item2;
                    y = fip.item1;
                    // Rebinding y to the same fixed point, with the same initial value, makes y in
                    // the quotient stand for the fixed point's value rather than a free variable.
                    large = x == y ? Formula.NewResult(Result.NewRA(new Rational(0, 1))) 
                        : Formula.NewLet(y, Formula.NewFixedPoint(y, bar, bah), Formula.NewF2(Bivariate.Divide, DwithSimpUnsafe(simplifier, x, bar), 1 - FSharpFunc<char, Formula>.InvokeFast<Formula> (bArg, y, bar)));
                    break;
                case Formula.SumF sF:
                    // d(sum_{i<y<l:fi}/dx) = the sum of the derivatives of f(i).
                    // The differentiation wrt a variable contained in the bounds is not permitted.
                    Formula ucheck = sF._u;
                    Formula lcheck = sF._l;
                    Formula diffterm = sF.item2;
                    y = sF.item1;
                    // Bounds that depend on x abort the whole differentiation. Otherwise the
                    // summand is differentiated termwise, and a sum whose index is x yields 0
                    // because the index is bound.
                    if (lcheck.Variables.Contains(x) || ucheck.Variables.Contains(x))
                        throw new Exception("Cannot differentiate w.r.t. variable contained in the sum indices");
                    else
                    {
                        large = x==y ? Formula.NewResult( Result.NewRA(new Rational(0, 1))) : Formula.NewSumF(y, DwithSimpUnsafe(simplifier, x, diffterm), lcheck, ucheck);
                    }
                    break;
                case Formula.Integral  inte:
                    ucheck = inte._y;
                    lcheck = inte._l;
                    diffterm = inte.item2;
                    y = inte.item1;
                    // This is the Leibniz rule: integral of d/dx of the integrand over y, plus
                    // u'*f(u), minus l'*f(l). If x is the integration variable and neither bound
                    // contains it, the result is 0. If x is the integration variable but a bound
                    // contains it, only the two boundary terms remain.
                    large = x == y && !lcheck.Variables.Contains(x) && !ucheck.Variables.Contains(x) ? Formula.NewResult( Result.NewRA(new Rational(0, 1))) 
                            : (x == y ? Formula.NewResult( Result.NewRA(new Rational(0, 1))) : Formula.NewIntegral(y, FSharpFunc<char, Formula>.InvokeFast<Formula>(bArg,x,diffterm), lcheck, ucheck)) +
                                DwithSimpUnsafe(simplifier, x, ucheck) * Substitution.Formula.substitute(y, ucheck, diffterm) -
                              (DwithSimpUnsafe(simplifier, x, lcheck) * Substitution.Formula.substitute(y, lcheck, diffterm));
                    break;
                case Formula.Root r:
                    // root is -derivative of argument divided by the derivative of the argument w.r.t. the root variable
                    ucheck = r._u;
                    lcheck = r._l; diffterm = r.item2; y = r.item1;
                    // For y defined by diffterm = 0 between l and u, implicit differentiation
                    // gives y' = -diffterm_x / diffterm_y. The let binds y to the same root so the
                    // quotient is taken at that value.
                    large = x == y ? Formula.NewResult( Result.NewRA(new Rational(0, 1))) 
                        : Formula.NewLet(y,Formula.NewRoot(y, diffterm, lcheck, ucheck), 
                            Formula.NewF2(Bivariate.Divide,Formula.NewF1(Univariate.Neg, DwithSimpUnsafe(simplifier, x, diffterm)),  FSharpFunc<char, Formula>.InvokeFast<Formula> (bArg,y,diffterm)));
                    break;
                case Formula.Derivative d1:
                    // differentiates the inner derivative once more with respect to x
                    y = d1.item1;
                    Formula diffTerm = d1.item2;
                     // The inner derivative with respect to y is computed symbolically first, then
                     // that result is differentiated with respect to x. No Derivative node
                     // survives in the output.
                     large = DwithSimpUnsafe(simplifier, x, FSharpFunc<char, Formula>.InvokeFast<Formula>(bArg, y, diffTerm)); 
                    break;
                case Formula.Statistical _:
                    throw new Exception("Cannot differentiate statistical functions");
                default:
                    // Any other case is treated as constant, with derivative 0.
                    large =  Formula.NewResult(Result.NewRA(new Rational(0, 1)));
                    break;
            }
            // Every case that does not throw returns through the simplifier, so it runs once per
            // recursive call.
            return apply.Invoke(large);
        }
        /// <summary> Differentiates formula with respect to variable x. Can simplify result if simplifier function is specified. Returns None, if formula cannot be differentiated (unknown formula types, summation bounds variable dependence).
        ///  See DwithSimpUnsafe.</summary> 
        internal static FSharpValueOption<Formula>  DwithSimp(FSharpFunc<Formula, FSharpValueOption<Formula>> simplifier, char x, Formula f)
        {
            try
            {
                // Every exception becomes ValueNone. This includes unsupported cases, bounds that
                // depend on x, and the simplifier itself returning ValueNone, which makes
                // UnwrapSimplifier throw.
                return FSharpValueOption<Formula>.NewValueSome(DwithSimpUnsafe(new UnwrapSimplifier(simplifier),x, f));
            }
            catch (Exception)
            {
                return  FSharpValueOption<Formula>.ValueNone;
            }
        }

        /// <summary>
        /// Function object fixing the simplifier and x. Each Invoke is a full recursive
        /// DwithSimpUnsafe call on its argument.
        /// </summary>
        [Serializable]
        internal sealed class SingleVariableDerivative : FSharpFunc<Formula, Formula>
        {
            public FSharpFunc<Formula, Formula> simplifier;
            public char x;

            internal SingleVariableDerivative(FSharpFunc<Formula, Formula> simplifier, char x)
            {
                this.simplifier = simplifier;
                this.x = x;
            }

            public override Formula Invoke(Formula f)
            {
                return DwithSimpUnsafe(simplifier, x, f);
            }
        }

        /// <summary>
        /// Curried two-argument function object. Subclassing the optimized closure lets InvokeFast
        /// call Invoke(char, Formula) directly, without building a partial application first.
        /// </summary>
        [Serializable]
        internal sealed class DerivativeWithVariable : OptimizedClosures.FSharpFunc<char, Formula, Formula>
        {
            public FSharpFunc<Formula, Formula> simplifier;

            internal DerivativeWithVariable(FSharpFunc<Formula, Formula> simplifier)
            {
                this.simplifier = simplifier;
            }

            public override Formula Invoke(char x, Formula f)
            {
                return DwithSimpUnsafe(simplifier, x, f);
            }
        }

        /// <summary>
        /// Supplies factor j of one product-rule term: the factor differentiated with respect to x
        /// when j equals Index, and unchanged otherwise.
        /// </summary>
        [Serializable]
        internal sealed class ProductRuleTerm : FSharpFunc<int, Formula>
        {
            public FSharpFunc<Formula, Formula> simplifier;
            public char x;
            public FSharpList<Formula> Items;
            public int Index;

            internal ProductRuleTerm(FSharpFunc<Formula, Formula> simplifier, char x, FSharpList<Formula> items, int index)
            {
                this.simplifier = simplifier;
                this.x = x;
                this.Items = items;
                this.Index = index;
            }

            public override Formula Invoke(int j)
            {
                return j == Index ? DwithSimpUnsafe(simplifier, x, Items[j]) : Items[j];
            }
        }

        /// <summary>
        /// Supplies term i of the product rule: a new product of all Items in which only factor i
        /// is differentiated.
        /// </summary>
        [Serializable]
        internal sealed class ProductRuleTerms : FSharpFunc<int, Formula>
        {
            public FSharpFunc<Formula, Formula> simplifier;
            public char x;
            public FSharpList<Formula> Items;

            internal ProductRuleTerms(FSharpFunc<Formula, Formula> simplifier, char x, FSharpList<Formula> items)
            {
                this.simplifier = simplifier;
                this.x = x;
                this.Items = items;
            }

            public override Formula Invoke(int i)
            {
                return Formula.NewProduct(ListModule.Initialize<Formula>(Items.Length, new ProductRuleTerm(simplifier, x, Items, i)));
            }
        }

        /// <summary>
        /// Adapts an option-returning simplifier to the plain form DwithSimpUnsafe needs. A
        /// ValueNone result throws from GetValue rather than being passed along.
        /// </summary>
        [Serializable]
        internal sealed class UnwrapSimplifier : FSharpFunc<Formula, Formula>
        {
            public FSharpFunc<Formula, FSharpValueOption<Formula>> simplifier;

            internal UnwrapSimplifier(FSharpFunc<Formula, FSharpValueOption<Formula>> simplifier)
            {
                this.simplifier = simplifier;
            }

            public override Formula Invoke(Formula x)
            {
                return ValueOption.GetValue<Formula>(simplifier.Invoke(x));
            }
        }
    }
}
