/*
 * Holds the lookup tables that map TeX command names to symbol characters and to built-in
 * functions, a shared formula-to-TeX formatter, and small accessors that read properties of
 * formulas and parsing contexts. The tables are static fields built once, when SymbolTables is
 * first touched. Its static constructor then also sets the global default parsing context and
 * level, so reading any table changes those globals as a side effect. RationalFunctionOperators
 * wraps polynomial-to-rational conversion and division as plain methods.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using EduTypes;
using Formulas;
using Mathematics.Results;
using TeX;

namespace AnswerEvaluation
{
    internal static class SymbolTables
    {
        /// <summary>
        /// Built once from the default float display, so every caller shares this one curried F#
        /// function value.
        /// </summary>
        internal readonly static FSharpFunc<Formula, string> FormulaFormatter =
            TeX.Display.formula(FloatDisplay.DefaultFloatDisplay);

        /// <summary>
        /// Maps TeX command names, without the backslash, to Unicode characters. Case tells lower
        /// from capital letters, and the var-prefixed names pick the alternate glyphs: epsilon
        /// gives ϵ while varepsilon gives ε.
        /// </summary>
        internal readonly static ImmutableArray<Tuple<string, char>> 
            GreekLetters =
            new[]
            {
                Tuple.Create("alpha", 'α'),
                Tuple.Create("beta", 'β'),
                Tuple.Create("gamma", 'γ'),
                Tuple.Create("Gamma", 'Γ'),
                Tuple.Create("delta", 'δ'),
                Tuple.Create("Delta", 'Δ'),
                Tuple.Create("epsilon", 'ϵ'),
                Tuple.Create("varepsilon", 'ε'),
                Tuple.Create("zeta", 'ζ'),
                Tuple.Create("eta", 'η'),
                Tuple.Create("theta", 'θ'),
                Tuple.Create("vartheta", 'ϑ'),
                Tuple.Create("Theta", 'Θ'),
                Tuple.Create("iota", 'ι'),
                Tuple.Create("kappa", 'κ'),
                Tuple.Create("lambda", 'λ'),
                Tuple.Create("Lambda", 'Λ'),
                Tuple.Create("mu", 'μ'),
                Tuple.Create("nu", 'ν'),
                Tuple.Create("xi", 'ξ'),
                Tuple.Create("Xi", 'Ξ'),
                Tuple.Create("pi", 'π'),
                Tuple.Create("Pi", 'Π'),
                Tuple.Create("rho", 'ρ'),
                Tuple.Create("varrho", 'ϱ'),
                Tuple.Create("sigma", 'σ'),
                Tuple.Create("Sigma", 'Σ'),
                Tuple.Create("tau", 'τ'),
                Tuple.Create("upsilon", 'υ'),
                Tuple.Create("Upsilon", 'Υ'),
                Tuple.Create("phi", 'ϕ'),
                Tuple.Create("varphi", 'φ'),
                Tuple.Create("Phi", 'Φ'),
                Tuple.Create("chi", 'χ'),
                Tuple.Create("psi", 'ψ'),
                Tuple.Create("Psi", 'Ψ'),
                Tuple.Create("omega", 'ω'),
                Tuple.Create("Omega", 'Ω'),
            }.ToImmutableArray();

        /// <summary>
        /// Maps the bold TeX unit-vector names to the special vector characters, the same three
        /// that isVecChar accepts. Unlike the other tables this is a plain array, so its elements
        /// can still be replaced even though the field is readonly.
        /// </summary>
        internal readonly static Tuple<string, char>[]
            BoldVectorSymbols =
            new[]
        {
                Tuple.Create("mathbf{i}", SpecialVariableChars.iVecChar),
                Tuple.Create("mathbf{j}", SpecialVariableChars.jVecChar),
                Tuple.Create("mathbf{k}", SpecialVariableChars.kVecChar),
        };

        /// <summary>
        /// Not readonly. It must stay declared above AllSymbols, because static field initializers
        /// run in textual order and AllSymbols reads this field.
        /// </summary>
        internal static ImmutableArray<Tuple<string, char>> ParsedGreeks = TeX.Parse.greeks;

        /// <summary>
        /// Greek entries come first, followed by the parser's other symbol map.
        /// </summary>
        internal readonly static ImmutableArray<Tuple<string, char>>
            AllSymbols =
            ParsedGreeks.AddRange(TeX.Parse.symbolMap);

        /// <summary>
        /// Both log and ln resolve to Univariate.Log.
        /// </summary>
        internal readonly static ImmutableArray<Tuple<string, Univariate>>
            NamedUnivariateFunctions =
            new[]
            {
                Tuple.Create("exp", Univariate.Exp),
                Tuple.Create("log", Univariate.Log),
                Tuple.Create("ln", Univariate.Log),
                Tuple.Create("sqrt", Univariate.Sqrt),
                Tuple.Create("arcsin", Univariate.Asin),
                Tuple.Create("arccos", Univariate.Acos),
                Tuple.Create("arctan", Univariate.Atan),
            }.ToImmutableArray();

        /// <summary>
        /// The third item is the inverse function, or ValueNone for csc, sec and cot. The
        /// hyperbolic names precede sin, cos and tan, and each of those is a prefix of its
        /// hyperbolic name, so a first-match prefix search meets sinh before sin.
        /// </summary>
        internal readonly static ImmutableArray<Tuple<string, Univariate, FSharpValueOption<Univariate>>>
            NamedTrigFunctions =
            new[]
            {
                Tuple.Create("csc", Univariate.Csc, FSharpValueOption<Univariate>.ValueNone),
                Tuple.Create("sec", Univariate.Sec, FSharpValueOption<Univariate>.ValueNone),
                Tuple.Create("cot", Univariate.Cot, FSharpValueOption<Univariate>.ValueNone),
                Tuple.Create("sinh", Univariate.Sinh, FSharpValueOption<Univariate>.NewValueSome(Univariate.Asinh)),
                Tuple.Create("cosh", Univariate.Cosh, FSharpValueOption<Univariate>.NewValueSome(Univariate.Acosh)),
                Tuple.Create("tanh", Univariate.Tanh, FSharpValueOption<Univariate>.NewValueSome(Univariate.Atanh)),
                Tuple.Create("sin", Univariate.Sin, FSharpValueOption<Univariate>.NewValueSome(Univariate.Asin)),
                Tuple.Create("cos", Univariate.Cos, FSharpValueOption<Univariate>.NewValueSome(Univariate.Acos)),
                Tuple.Create("tan", Univariate.Tan, FSharpValueOption<Univariate>.NewValueSome(Univariate.Atan)),
            }.ToImmutableArray();

        /// <summary>
        /// Runs after the field initializers above and before the first use of any member. Touching
        /// this class therefore sets the default parsing context (empty character set, all flags
        /// false) and the default level 4.
        /// </summary>
        static SymbolTables()
        {
            ParsingContext.dflt = new ParsingContext(SetModule.Empty<char>(), false, false, false);
            ParsingContext.DefaultLevel = 4;
        }

        internal static bool isVecChar(char c)
        {
            return c == SpecialVariableChars.iVecChar || c == SpecialVariableChars.jVecChar || c == SpecialVariableChars.kVecChar;
        }

        /// <summary>
        /// Lazily yields the key of each entry in inputs.numeric, in that collection's enumeration
        /// order.
        /// </summary>
        internal static IEnumerable<char> keysFromInputs(Inputs inputs) =>
            from i in inputs.numeric select i.Key;

        internal static FSharpSet<char> toVariables(Formula f)
        {
            return f.Variables;
        }

        internal static bool containsComplex(Formula f)
        {
            return f.ContainsComplex;
        }

        internal static FSharpSet<char> toVariables(ParsingContext ps)
        {
            return ps.VariablesNeeded;
        }

        internal static bool iIsImaginary(ParsingContext ps)
        {
            return ps.iIsImaginary;
        }

        internal static bool containsVecIJK(ParsingContext ps)
        {
            return ps.vecIJK;
        }

        internal static bool isPossibleAnswer(ParsingContext ps)
        {
            return ps.equationIsPossibleAnswer;
        }

        /// <summary>
        /// key and value split a (character, formula) pair. Note that value returns the formula's
        /// variable set, not the formula itself.
        /// </summary>
        internal static char key(Tuple<char, Formula> tupledArg)
        {
            return tupledArg.Item1;
        }

        internal static FSharpSet<char> value(Tuple<char, Formula> tupledArg)
        {
            Formula f = tupledArg.Item2;
            return f.Variables;
        }

        internal static ParsingContext toParsingContext(
            FormulaProperty formulaProperty)
        {
            return ParsingContext.FromFormulaProperty(formulaProperty);
        }
    }

    /// <summary>
    /// divide relies entirely on the RationalFunction / operator, so its result, and any failure on
    /// a zero divisor, come from that type.
    /// </summary>
    internal static class RationalFunctionOperators
    {
        internal static RationalFunction toRationalFunction(Polynomial polynomial)
        {
            return new RationalFunction(polynomial);
        }

        internal static RationalFunction divide(RationalFunction a, RationalFunction b)
        {
            return a / b;
        }
    }
}
