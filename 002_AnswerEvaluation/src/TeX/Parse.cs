/*
 * Turns TeX text into a Formula in two passes. Lexer.Tokens splits the string into number, letter,
 * command and symbol tokens, dropping whitespace and spacing commands. Parser then walks that list
 * by recursive descent: sums over products over powers over primaries, with commands and functions
 * handled in ParseCommand. Every failure is thrown as a ParseError carrying an FParseFail, which
 * parseFormula catches and returns as the Error case of an FSharpResult. Besides the token
 * position, the parser keeps two pieces of state that brackets and integrals save and restore: the
 * count of open |...| bars, and whether a trailing dx ends the product.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Globalization;
using System.Linq;
using System.Numerics;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using Mathematics.Results;
using EduTypes;
using Formula = Formulas.Formula;

namespace TeX
{
    /// <summary>
    /// Reads TeX typed by a user (the formula keypad) or written by TeX.Display back into a
    /// Formula: numbers, variables (letters, Greek letters, bold unit vectors), π, e and i, + and
    /// -, \times \cdot * and implicit products, / \div and \frac, powers, \sqrt and \sqrt[n],
    /// brackets ( ) [ ] { } \left( \right) and |x|, \lfloor \rfloor, \lceil \rceil, n!, \binom, the
    /// functions \sin ... \tanh, \arcsin ..., \ln \log \log_b \exp, \sin^{-1} for an inverse,
    /// \min \max \gcd of two arguments, \sum_{k=a}^{b}, \int_a^b ... dx and \frac{d}{dx}.
    /// A formula has no relation in it, so '=', '&lt;' ... are refused.
    /// </summary>
    [CompilationMapping(SourceConstructFlags.Module)]
    public static class Parse
    {
        /// <summary>TeX names of the Greek letters and the characters they stand for.</summary>
        public static ImmutableArray<Tuple<string, char>> greeks => AnswerEvaluation.SymbolTables.GreekLetters;

        /// <summary>The other TeX symbols read as variables: the bold unit vectors.</summary>
        public static ImmutableArray<Tuple<string, char>> symbolMap => AnswerEvaluation.SymbolTables.BoldVectorSymbols.ToImmutableArray();

        /// <summary>Why a text could not be read.</summary>
        [Serializable]
        [CompilationMapping(SourceConstructFlags.SumType)]
        public abstract class FParseFail : IEquatable<FParseFail>, IStructuralEquatable
        {
            /// <summary>
            /// Numeric case tags; each FParseFail stores one, and the Is... properties, Equals and
            /// ToString all switch on it.
            /// </summary>
            public static class Tags
            {
                public const int EmptyInput = 0;
                public const int IncompleteInput = 1;
                public const int UnexpectedEnd = 2;
                public const int UnexpectedToken = 3;
                public const int UnknownCommand = 4;
                public const int EquationNotAllowed = 5;
                public const int ComplexFailed = 6;
                public const int FloatFailed = 7;
                public const int IntFailed = 8;
            }

            internal readonly int _tag;
            internal FParseFail(int tag) { _tag = tag; }
            public int Tag => _tag;

            /// <summary>
            /// Cases with no data share one instance each, made below, so the tag alone tells them
            /// apart.
            /// </summary>
            sealed class Simple : FParseFail { internal Simple(int tag) : base(tag) { } }

            /// <summary>
            /// Cases that carry the text of the offending token or command; only UnexpectedToken
            /// and UnknownCommand are built this way.
            /// </summary>
            public sealed class WithText : FParseFail
            {
                internal readonly string item;
                internal WithText(int tag, string item) : base(tag) { this.item = item; }
                public string Item => item;
            }

            /// <summary>
            /// One shared instance per text-less case; the properties below always hand out these
            /// same objects.
            /// </summary>
            static readonly FParseFail _unique_EmptyInput = new Simple(Tags.EmptyInput);
            static readonly FParseFail _unique_IncompleteInput = new Simple(Tags.IncompleteInput);
            static readonly FParseFail _unique_UnexpectedEnd = new Simple(Tags.UnexpectedEnd);
            static readonly FParseFail _unique_EquationNotAllowed = new Simple(Tags.EquationNotAllowed);
            static readonly FParseFail _unique_ComplexFailed = new Simple(Tags.ComplexFailed);
            static readonly FParseFail _unique_FloatFailed = new Simple(Tags.FloatFailed);
            static readonly FParseFail _unique_IntFailed = new Simple(Tags.IntFailed);

            public static FParseFail EmptyInput => _unique_EmptyInput;
            /// <summary>The text still holds an empty box of the keypad.</summary>
            public static FParseFail IncompleteInput => _unique_IncompleteInput;
            public static FParseFail UnexpectedEnd => _unique_UnexpectedEnd;
            public static FParseFail EquationNotAllowed => _unique_EquationNotAllowed;
            public static FParseFail ComplexFailed => _unique_ComplexFailed;
            public static FParseFail FloatFailed => _unique_FloatFailed;
            public static FParseFail IntFailed => _unique_IntFailed;
            /// <summary>
            /// Each call makes a new object; two of them still compare equal when their tag and
            /// text match.
            /// </summary>
            public static FParseFail NewUnexpectedToken(string item) => new WithText(Tags.UnexpectedToken, item);
            public static FParseFail NewUnknownCommand(string item) => new WithText(Tags.UnknownCommand, item);

            public bool IsEmptyInput => _tag == Tags.EmptyInput;
            public bool IsIncompleteInput => _tag == Tags.IncompleteInput;
            public bool IsUnexpectedEnd => _tag == Tags.UnexpectedEnd;
            public bool IsUnexpectedToken => _tag == Tags.UnexpectedToken;
            public bool IsUnknownCommand => _tag == Tags.UnknownCommand;
            public bool IsEquationNotAllowed => _tag == Tags.EquationNotAllowed;
            public bool IsComplexFailed => _tag == Tags.ComplexFailed;
            public bool IsFloatFailed => _tag == Tags.FloatFailed;
            public bool IsIntFailed => _tag == Tags.IntFailed;

            /// <summary>
            /// Equal when the tags match and, for a text case, the texts match too; since each tag
            /// belongs to exactly one of the two shapes, matching tags also means matching shapes.
            /// </summary>
            public bool Equals(FParseFail obj)
            {
                if (obj == null || obj._tag != _tag) return false;
                return !(this is WithText t) || t.item == ((WithText)obj).item;
            }
            public sealed override bool Equals(object obj) => obj is FParseFail f && Equals(f);
            public bool Equals(object obj, IEqualityComparer comp) => Equals(obj);
            /// <summary>
            /// A text case mixes its text's hash with shifted copies of the tag; a text-less case
            /// hashes to its bare tag, which agrees with Equals.
            /// </summary>
            public sealed override int GetHashCode() => this is WithText t ? -1640531527 + (t.item.GetHashCode() + ((_tag << 6) + (_tag >> 2))) : _tag;
            public int GetHashCode(IEqualityComparer comp) => GetHashCode();

            /// <summary>
            /// Gives the case name, with the text in quotes for the two text cases; ParseError uses
            /// this string as its exception message.
            /// </summary>
            public override string ToString()
            {
                switch (_tag)
                {
                    case Tags.EmptyInput: return "EmptyInput";
                    case Tags.IncompleteInput: return "IncompleteInput";
                    case Tags.UnexpectedEnd: return "UnexpectedEnd";
                    case Tags.UnexpectedToken: return "UnexpectedToken \"" + ((WithText)this).item + "\"";
                    case Tags.UnknownCommand: return "UnknownCommand \"" + ((WithText)this).item + "\"";
                    case Tags.EquationNotAllowed: return "EquationNotAllowed";
                    case Tags.ComplexFailed: return "ComplexFailed";
                    case Tags.FloatFailed: return "FloatFailed";
                    default: return "IntFailed";
                }
            }
        }

        /// <summary>Reads a formula, or says why it can't.</summary>
        public static FSharpResult<Formula, FParseFail> parseFormula(ParsingContext settings, string s)
        {
            // Null, empty and blank input fail at once, before any token is made.
            if (string.IsNullOrWhiteSpace(s)) return FSharpResult<Formula, FParseFail>.NewError(FParseFail.EmptyInput);
            try
            {
                // The lexer can itself throw a ParseError (for a lone trailing backslash), so it
                // also runs inside the try.
                var tokens = Lexer.Tokens(s);
                // Text made only of spacing commands or ~, such as \quad, lexes to no tokens and
                // also counts as empty.
                if (tokens.Count == 0) return FSharpResult<Formula, FParseFail>.NewError(FParseFail.EmptyInput);
                var f = new Parser(settings, tokens).ParseAll();
                return FSharpResult<Formula, FParseFail>.NewOk(f);
            }
            catch (ParseError e)
            {
                // Only ParseError is caught; it carries the reason that was chosen where the parse
                // stopped.
                return FSharpResult<Formula, FParseFail>.NewError(e.Fail);
            }
        }

        /// <summary>
        /// A number typed as a decimal (or in standard form), or as a fraction, a mixed number such
        /// as 2\frac{1}{3}, or any formula without variables.
        /// </summary>
        public static FSharpResult<FloatProperties, FParseFail> parseMixedFraction(ParsingContext settings, string s)
        {
            if (string.IsNullOrWhiteSpace(s)) return FSharpResult<FloatProperties, FParseFail>.NewError(FParseFail.EmptyInput);
            // A plain decimal or standard-form number is first offered to
            // FloatPropertiesModule.fromTex; when that gives a value, no formula is built at all.
            var plain = FloatPropertiesModule.fromTex(s.Trim());
            if (plain.IsSome) return FSharpResult<FloatProperties, FParseFail>.NewOk(plain.Item);
            // Anything else must parse as a formula, and its failure reason is passed on
            // unchanged.
            var parsed = parseFormula(settings, s);
            if (parsed.IsError) return FSharpResult<FloatProperties, FParseFail>.NewError(parsed.ErrorValue);
            var f = parsed.ResultValue;
            // A mixed number needs its own rule, because as a formula 2\frac{1}{3} is a product:
            // two times a third.
            double? value = MixedNumber(f);
            if (value == null)
            {
                // Any other formula is evaluated numerically; when tryToFl returns None, the text
                // is not a number and FloatFailed is returned.
                var v = Mathematics.SymbolicAlgebra.Evaluation.Formula.tryToFl(f);
                if (v.IsNone) return FSharpResult<FloatProperties, FParseFail>.NewError(FParseFail.FloatFailed);
                value = v.Item;
            }
            // A value that comes out as NaN or an infinity is refused as well.
            if (double.IsNaN(value.Value) || double.IsInfinity(value.Value)) return FSharpResult<FloatProperties, FParseFail>.NewError(FParseFail.FloatFailed);
            // A fraction is exact: any number of significant figures is right for it.
            return FSharpResult<FloatProperties, FParseFail>.NewOk(FloatProperties.NewNonScientific(value.Value, 1, 15));
        }

        /// <summary>n \frac{a}{b} read as n + a/b (and -n \frac{a}{b} as -(n + a/b)).</summary>
        static double? MixedNumber(Formula f)
        {
            // The formula must be a product of exactly two factors: a nonzero whole number, then a
            // Divide of a whole numerator of at least zero by a positive whole denominator. With a
            // zero whole part, as in 0\frac{1}{2}, the pattern fails and the caller's general
            // evaluation takes over.
            if (f is Formula.Product p && p.item.Length == 2
                && p.item.Head is Formula.Result whole && Whole(whole.Item) is int n && n != 0
                && p.item.Tail.Head is Formula.BinaryFormula fr && fr.item1 == Bivariate.Divide
                && fr.item2 is Formula.Result a && Whole(a.Item) is int na && na >= 0
                && fr.item3 is Formula.Result b && Whole(b.Item) is int nb && nb > 0)
            {
                // -2\frac{1}{3} arrives here as a product whose coefficient is -2, because the
                // parser folds the minus into it. That gives n = -2 and a magnitude of 2 + 1/3, so
                // the result is about -2.333.
                var magnitude = Math.Abs((double)n) + (double)na / nb;
                return n < 0 ? -magnitude : magnitude;
            }
            // A negation node around a mixed number negates its value; anything else is not a
            // mixed number, and null sends the caller to general evaluation.
            if (f is Formula.UnaryFormula u && u.item1 == Univariate.Neg)
            {
                var inner = MixedNumber(u.item2);
                return inner == null ? null : -inner.Value;
            }
            return null;
        }

        /// <summary>
        /// Returns the numerator of a rational whose denominator is 1; floats, complex values and
        /// true fractions give null.
        /// </summary>
        static int? Whole(Result r)
        {
            if (r is Result.RationalCase rc && rc.Item.D == 1) return rc.Item.N;
            return null;
        }

        /// <summary>
        /// Wraps FSUtils.Parse.toInt; None becomes IntFailed.
        /// </summary>
        public static FSharpResult<int, FParseFail> parseInt(this string s)
        {
            var v = FSUtils.Parse.toInt(s);
            return v.IsNone ? FSharpResult<int, FParseFail>.NewError(FParseFail.IntFailed) : FSharpResult<int, FParseFail>.NewOk(v.Item);
        }

        /// <summary>
        /// Wraps FSUtils.Parse.toComplex; None becomes ComplexFailed.
        /// </summary>
        public static FSharpResult<Complex, FParseFail> parseComplex(this string s)
        {
            var v = FSUtils.Parse.toComplex(s);
            return v.IsNone ? FSharpResult<Complex, FParseFail>.NewError(FParseFail.ComplexFailed) : FSharpResult<Complex, FParseFail>.NewOk(v.Item);
        }

        // ------------------------------------------------------------------ tokens

        internal enum TokenKind { Number, Letter, Command, Symbol }

        /// <summary>
        /// One lexical unit: a run of digits, a single letter, a command name stored without its
        /// backslash, or any other single character as a symbol.
        /// </summary>
        internal sealed class Token
        {
            internal readonly TokenKind Kind;
            internal readonly string Text;
            internal Token(TokenKind kind, string text) { Kind = kind; Text = text; }
            /// <summary>
            /// Symbol tokens always hold one character, so comparing the first is enough.
            /// </summary>
            internal bool IsSymbol(char c) => Kind == TokenKind.Symbol && Text[0] == c;
            internal bool IsCommand(string name) => Kind == TokenKind.Command && Text == name;
            /// <summary>
            /// Puts the backslash back, so error texts show a command as typed, such as \foo.
            /// </summary>
            public override string ToString() => Kind == TokenKind.Command ? "\\" + Text : Text;
        }

        /// <summary>
        /// Thrown anywhere in lexing or parsing to abandon the whole parse; parseFormula turns it
        /// back into a result.
        /// </summary>
        sealed class ParseError : Exception
        {
            internal readonly FParseFail Fail;
            internal ParseError(FParseFail fail) : base(fail.ToString()) { Fail = fail; }
        }

        static class Lexer
        {
            /// <summary>
            /// Commands that only change spacing or style; they are dropped, so they can stand
            /// anywhere without changing the formula. The one-character names come from \, \; \: \!
            /// \&gt; and a backslash before a space, so \! is spacing while a bare ! is a
            /// factorial.
            /// </summary>
            static readonly HashSet<string> Spacing = new HashSet<string> { ",", ";", ":", "!", " ", ">", "quad", "qquad", "displaystyle", "textstyle", "limits", "nolimits", "middle" };

            internal static List<Token> Tokens(string s)
            {
                var l = new List<Token>();
                int i = 0;
                while (i < s.Length)
                {
                    var c = s[i];
                    // Whitespace and the tie ~ are skipped, so x y and xy give the same tokens.
                    if (char.IsWhiteSpace(c) || c == '~') { i++; continue; }
                    if (c == '\\')
                    {
                        int j = i + 1;
                        // A backslash followed by a run of ASCII letters forms one command name;
                        // \sin gives the command sin.
                        if (j < s.Length && char.IsLetter(s[j]) && s[j] < 128)
                        {
                            while (j < s.Length && char.IsLetter(s[j]) && s[j] < 128) j++;
                            var name = s.Substring(i + 1, j - i - 1);
                            i = j;
                            if (!Spacing.Contains(name)) l.Add(new Token(TokenKind.Command, name));
                            continue;
                        }
                        // Any other character after the backslash, such as the { of \{ or a
                        // non-ASCII letter, becomes a one-character command.
                        if (j < s.Length)
                        {
                            var name = s[j].ToString();
                            i = j + 1;
                            if (!Spacing.Contains(name)) l.Add(new Token(TokenKind.Command, name));
                            continue;
                        }
                        // A backslash as the last character has nothing to name.
                        throw new ParseError(FParseFail.UnexpectedEnd);
                    }
                    // A number starts with a digit, or with a point followed by a digit, so .5 is
                    // a number while a lone point is a symbol.
                    if (char.IsDigit(c) || (c == '.' && i + 1 < s.Length && char.IsDigit(s[i + 1])))
                    {
                        int j = i;
                        bool point = false;
                        // The run takes at most one point, and only a point with a digit after it.
                        // So 1.2.3 gives the numbers 1.2 and .3, and 2. gives the number 2 and the
                        // symbol '.'.
                        while (j < s.Length && (char.IsDigit(s[j]) || (s[j] == '.' && !point && j + 1 < s.Length && char.IsDigit(s[j + 1]))))
                        {
                            if (s[j] == '.') point = true;
                            j++;
                        }
                        l.Add(new Token(TokenKind.Number, s.Substring(i, j - i)));
                        i = j;
                        continue;
                    }
                    // Each letter is its own token, so xy is x times y, and a name typed without a
                    // backslash, such as sin, is three variables.
                    if (char.IsLetter(c)) { l.Add(new Token(TokenKind.Letter, c.ToString())); i++; continue; }
                    // Typed Unicode operator signs become the same tokens as their TeX spellings,
                    // so the parser checks only one form; the two box characters become the
                    // placeholder command square.
                    switch (c)
                    {
                        case '\u2212': case '\u2013': l.Add(new Token(TokenKind.Symbol, "-")); break;
                        case '\u00D7': l.Add(new Token(TokenKind.Command, "times")); break;
                        case '\u00B7': case '\u22C5': l.Add(new Token(TokenKind.Command, "cdot")); break;
                        case '\u00F7': l.Add(new Token(TokenKind.Command, "div")); break;
                        case '\u2215': l.Add(new Token(TokenKind.Symbol, "/")); break;
                        case '\u25A1': case '\u2B1A': l.Add(new Token(TokenKind.Command, "square")); break;
                        case '\u221A': l.Add(new Token(TokenKind.Command, "sqrt")); break;
                        // Every other character becomes a one-character symbol, which the parser
                        // then accepts or refuses.
                        default: l.Add(new Token(TokenKind.Symbol, c.ToString())); break;
                    }
                    i++;
                }
                return l;
            }
        }

        // ------------------------------------------------------------------ parser

        sealed class Parser
        {
            /// <summary>
            /// The parser edits this list in place when a script or argument takes only the first
            /// digit of a number.
            /// </summary>
            readonly List<Token> tokens;
            int pos;
            /// <summary>
            /// How many |...| bars are open at the current bracket level. While it is above zero, a
            /// | closes the bar instead of starting a primary; every bracket or group saves it,
            /// sets it to zero and restores it afterwards.
            /// </summary>
            int absDepth;
            /// <summary>
            /// Set only while an integrand is read, so that a final d followed by a variable stops
            /// the implicit product.
            /// </summary>
            bool stopAtDifferential;
            /// <summary>
            /// Letters the question uses as variables; e and π are read as constants unless they
            /// are in this set.
            /// </summary>
            readonly FSharpSet<char> vars;
            readonly bool iIsImaginary;
            readonly bool vecIJK;

            /// <summary>
            /// Names of one-argument functions: the shared tables plus the extra spellings added in
            /// BuildFunctions.
            /// </summary>
            static readonly Dictionary<string, Univariate> Functions = BuildFunctions();
            static readonly Dictionary<string, Univariate> Inverses = BuildInverses();

            /// <summary>
            /// Later entries overwrite earlier ones: the trigonometric table replaces any same name
            /// from the general table, and the aliases below win over both.
            /// </summary>
            static Dictionary<string, Univariate> BuildFunctions()
            {
                var d = new Dictionary<string, Univariate>();
                foreach (var t in AnswerEvaluation.SymbolTables.NamedUnivariateFunctions) d[t.Item1] = t.Item2;
                foreach (var t in AnswerEvaluation.SymbolTables.NamedTrigFunctions) d[t.Item1] = t.Item2;
                d["arsinh"] = Univariate.Asinh; d["arcsinh"] = Univariate.Asinh;
                d["arcosh"] = Univariate.Acosh; d["arccosh"] = Univariate.Acosh;
                d["artanh"] = Univariate.Atanh; d["arctanh"] = Univariate.Atanh;
                d["Erf"] = Univariate.Erf; d["erf"] = Univariate.Erf;
                d["id"] = Univariate.Identity;
                d["Re"] = Univariate.RealPart; d["Im"] = Univariate.ImaginaryPart;
                d["sgn"] = Univariate.Sign; d["sign"] = Univariate.Sign;
                d["Ind"] = Univariate.Indicator;
                return d;
            }

            /// <summary>
            /// Maps a trigonometric name to the function that name^{-1} stands for, for those
            /// entries whose third item gives one.
            /// </summary>
            static Dictionary<string, Univariate> BuildInverses()
            {
                var d = new Dictionary<string, Univariate>();
                foreach (var t in AnswerEvaluation.SymbolTables.NamedTrigFunctions)
                    if (t.Item3.IsSome) d[t.Item1] = t.Item3.Item;
                return d;
            }

            /// <summary>
            /// A null settings object, or a null variable set, means no variables, i as a plain
            /// variable and no unit vectors.
            /// </summary>
            internal Parser(ParsingContext settings, List<Token> tokens)
            {
                this.tokens = tokens;
                vars = settings == null || settings.varsNeeded == null ? SetModule.Empty<char>() : settings.varsNeeded;
                iIsImaginary = settings != null && settings.iIsImaginary;
                vecIJK = settings != null && settings.vecIJK;
            }

            /// <summary>
            /// Peek and PeekAt give null past the end instead of throwing, so every look-ahead
            /// tests for null; Next throws UnexpectedEnd there.
            /// </summary>
            Token Peek => pos < tokens.Count ? tokens[pos] : null;
            Token PeekAt(int k) => pos + k < tokens.Count ? tokens[pos + k] : null;
            Token Next()
            {
                if (pos >= tokens.Count) throw new ParseError(FParseFail.UnexpectedEnd);
                return tokens[pos++];
            }

            /// <summary>
            /// Chooses the reason for an unexpected token. A relation sign or command means an
            /// equation or inequality was typed, an empty box means the input is unfinished, and
            /// the end of input gives UnexpectedEnd.
            /// </summary>
            static ParseError Unexpected(Token t)
            {
                if (t == null) return new ParseError(FParseFail.UnexpectedEnd);
                if (t.Kind == TokenKind.Symbol && (t.Text == "=" || t.Text == "<" || t.Text == ">")) return new ParseError(FParseFail.EquationNotAllowed);
                if (t.Kind == TokenKind.Command && (t.Text == "leq" || t.Text == "geq" || t.Text == "le" || t.Text == "ge" || t.Text == "neq" || t.Text == "lt" || t.Text == "gt" || t.Text == "ne"))
                    return new ParseError(FParseFail.EquationNotAllowed);
                if (t.Kind == TokenKind.Command && (t.Text == "square" || t.Text == "placeholder" || t.Text == "Box"))
                    return new ParseError(FParseFail.IncompleteInput);
                return new ParseError(FParseFail.NewUnexpectedToken(t.ToString()));
            }

            void Expect(char c)
            {
                var t = Next();
                if (!t.IsSymbol(c)) throw Unexpected(t);
            }

            /// <summary>
            /// Any token left after the top-level sum is an error. In x = 2 the sum stops before =,
            /// which then gives EquationNotAllowed; in x) the stray bracket gives UnexpectedToken.
            /// </summary>
            internal Formula ParseAll()
            {
                var f = ParseExpr();
                if (pos < tokens.Count) throw Unexpected(Peek);
                return f;
            }

            // ---------------------------------------------------------------- sums

            static Formula Negated(Formula f)
            {
                // A minus is folded into a number, or into the leading coefficient of a product,
                // so -3x becomes the product of -3 and x; only other formulas get a Neg node.
                if (f is Formula.Result r) return Formula.NewResult(-r.Item);
                if (f is Formula.Product p && p.item.Length >= 2 && p.item.Head is Formula.Result h)
                    return Formula.NewProduct(FSharpList<Formula>.Cons(Formula.NewResult(-h.Item), p.item.Tail));
                return Formula.NewF1(Univariate.Neg, f);
            }

            bool IsPlusMinus(Token t) => t != null && (t.IsSymbol('+') || t.IsSymbol('-'));

            /// <summary>
            /// Reads terms separated by + and -. A run of signs before a term collapses into one,
            /// so 2 - -x gives the terms 2 and x.
            /// </summary>
            Formula ParseExpr()
            {
                var terms = new List<Formula>();
                bool first = true;
                while (true)
                {
                    bool negative = false;
                    bool signed = false;
                    while (IsPlusMinus(Peek))
                    {
                        if (Next().IsSymbol('-')) negative = !negative;
                        signed = true;
                    }
                    // Only the first term may come without a sign; a later term is read only after
                    // a + or -.
                    if (!first && !signed) break;
                    var t = ParseTerm();
                    terms.Add(negative ? Negated(t) : t);
                    first = false;
                    if (!IsPlusMinus(Peek)) break;
                }
                // A single term is returned as itself, so a one-element Sum is never built.
                return terms.Count == 1 ? terms[0] : Formula.NewSum(ListModule.OfSeq(terms));
            }

            // ---------------------------------------------------------------- products

            static bool IsTimes(Token t) => t != null && (t.IsCommand("times") || t.IsCommand("cdot") || t.IsCommand("ast") || t.IsSymbol('*'));
            static bool IsDivide(Token t) => t != null && (t.IsCommand("div") || t.IsSymbol('/'));

            /// <summary>
            /// A single factor is returned as itself, so a one-element Product is never built.
            /// </summary>
            static Formula Product(List<Formula> factors) =>
                factors.Count == 1 ? factors[0] : Formula.NewProduct(ListModule.OfSeq(factors));

            /// <summary>
            /// Joins factors by \times, \cdot, * or juxtaposition, where StartsPrimary decides that
            /// the next token begins a factor. A division takes everything gathered so far as its
            /// numerator and one factor as its denominator: 2x/3y gives (2x)/3 times y, and a/b/c
            /// gives (a/b)/c.
            /// </summary>
            Formula ParseTerm()
            {
                var factors = new List<Formula> { ParsePostfix() };
                while (true)
                {
                    var t = Peek;
                    // After an explicit operator, the factor may carry its own sign, as in 2
                    // \times -3.
                    if (IsTimes(t)) { pos++; factors.Add(ParseSignedFactor()); }
                    else if (IsDivide(t))
                    {
                        pos++;
                        var den = ParseSignedFactor();
                        var num = Product(factors);
                        factors = new List<Formula> { Formula.NewF2(Bivariate.Divide, num, den) };
                    }
                    else if (StartsPrimary(t)) factors.Add(ParsePostfix());
                    else break;
                }
                return Product(factors);
            }

            /// <summary>
            /// Signs before a factor are read recursively: each minus negates once, and a plus is
            /// dropped.
            /// </summary>
            Formula ParseSignedFactor()
            {
                var t = Peek;
                if (t != null && t.IsSymbol('-')) { pos++; return Negated(ParseSignedFactor()); }
                if (t != null && t.IsSymbol('+')) { pos++; return ParseSignedFactor(); }
                return ParsePostfix();
            }

            // ---------------------------------------------------------------- powers, n!

            Formula ParsePostfix()
            {
                // Powers and factorials bind tighter than products and apply left to right. So
                // x^2^3 gives (x^2)^3, and n!^2 squares the factorial. A subscript after an
                // ordinary primary is refused.
                var p = ParsePrimary();
                while (true)
                {
                    var t = Peek;
                    if (t != null && t.IsSymbol('^')) { pos++; p = Formula.NewF2(Bivariate.Power, p, ParseScript()); }
                    else if (t != null && t.IsSymbol('!')) { pos++; p = Formula.NewF1(Univariate.Fact, p); }
                    else if (t != null && t.IsSymbol('_')) throw Unexpected(t);
                    else return p;
                }
            }

            /// <summary>The argument of ^ or _: a braced group or a single token (one digit of a number).</summary>
            Formula ParseScript()
            {
                // As in TeX, an unbraced script is a single token, and of a number only its first
                // digit, so x^23 reads as x^2 times 3.
                var t = Peek;
                if (t == null) throw new ParseError(FParseFail.UnexpectedEnd);
                if (t.IsSymbol('{')) return ParseGroup();
                // A leading minus is allowed, so x^-1 has the exponent -1.
                if (t.IsSymbol('-')) { pos++; return Negated(ParseScript()); }
                // The rest of the number is put back as the current token and is read next as an
                // ordinary factor.
                if (t.Kind == TokenKind.Number && t.Text.Length > 1)
                {
                    tokens[pos] = new Token(TokenKind.Number, t.Text.Substring(1));
                    // A remainder that would start with a point, as in x^2.5, is refused rather
                    // than read as x^2 times 0.5.
                    if (tokens[pos].Text.StartsWith(".")) throw Unexpected(t);
                    return Number(t.Text.Substring(0, 1));
                }
                return ParsePrimary();
            }

            Formula ParseGroup()
            {
                Expect('{');
                // Empty braces are the keypad's unfilled box, so they give IncompleteInput rather
                // than a missing expression.
                if (Peek != null && Peek.IsSymbol('}')) throw new ParseError(FParseFail.IncompleteInput);
                // Bars outside the group do not reach into it, so in |\frac{|x|}{2}| the inner
                // bars open and close a new absolute value.
                var saveAbs = absDepth; absDepth = 0;
                var f = ParseExpr();
                absDepth = saveAbs;
                Expect('}');
                return f;
            }

            /// <summary>The argument of \frac, \sqrt ...: a braced group or a single token.</summary>
            Formula ParseArgument()
            {
                var t = Peek;
                if (t == null) throw new ParseError(FParseFail.UnexpectedEnd);
                if (t.IsSymbol('{')) return ParseGroup();
                if (t.Kind == TokenKind.Number && t.Text.Length > 1)
                {
                    // As in ParseScript, \frac12 takes the 1 and leaves 2 as the next token,
                    // giving 1/2; here a remainder that starts with a point is kept as a number.
                    tokens[pos] = new Token(TokenKind.Number, t.Text.Substring(1));
                    return Number(t.Text.Substring(0, 1));
                }
                return ParsePrimary();
            }

            // ---------------------------------------------------------------- primaries

            static readonly HashSet<string> PrimaryCommands = new HashSet<string> {
                "frac", "dfrac", "tfrac", "cfrac", "sqrt", "left", "binom", "dbinom", "pi", "mathbf", "boldsymbol", "vec", "bm",
                "text", "mathrm", "operatorname", "mathit", "textrm", "lfloor", "lceil", "min", "max", "gcd", "sum", "int", "{", "lbrace",
                "square", "placeholder", "Box", "infty", "exp"
            };

            /// <summary>
            /// Says whether the next token can start a factor, which is what turns juxtaposition
            /// into a product; an operator, a closing bracket or the end of input returns false and
            /// ends the term.
            /// </summary>
            bool StartsPrimary(Token t)
            {
                if (t == null) return false;
                switch (t.Kind)
                {
                    case TokenKind.Number: return true;
                    case TokenKind.Letter:
                        // Inside an integrand, d counts as the differential when it is followed by
                        // a letter and then by nothing, or by a token that is neither a letter nor
                        // a number, such as + or }. In x \, dx the \, was dropped, so this d ends
                        // the integrand, whereas in d x y the d is an ordinary factor.
                        if (stopAtDifferential && t.Text == "d" && PeekAt(1) != null && PeekAt(1).Kind == TokenKind.Letter)
                        {
                            var after = PeekAt(2);
                            if (after == null || !(after.Kind == TokenKind.Letter || after.Kind == TokenKind.Number)) return false;
                        }
                        return true;
                    case TokenKind.Command:
                        return PrimaryCommands.Contains(t.Text) || Functions.ContainsKey(t.Text) || IsSymbolName(t.Text);
                    default:
                        // A bar starts an absolute value only when none is open; inside one, it is
                        // the closing bar.
                        return t.IsSymbol('(') || t.IsSymbol('[') || t.IsSymbol('{') || (t.IsSymbol('|') && absDepth == 0);
                }
            }

            /// <summary>
            /// Only Greek letter names count here; ParseCommand reads them as letters.
            /// </summary>
            static bool IsSymbolName(string name)
            {
                foreach (var g in AnswerEvaluation.SymbolTables.GreekLetters) if (g.Item1 == name) return true;
                return false;
            }

            Formula Number(string text)
            {
                // A number with no point is an exact rational when it fits in an int; a longer
                // one, such as 12345678901, falls through and becomes a float.
                if (text.IndexOf('.') < 0)
                {
                    if (int.TryParse(text, NumberStyles.None, CultureInfo.InvariantCulture, out var n))
                        return Formula.NewResult(Result.NewRA(new Rational(n, 1)));
                }
                // A digit string too long even for a double gives infinity and is refused as an
                // unexpected token.
                if (double.TryParse(text, NumberStyles.AllowDecimalPoint, CultureInfo.InvariantCulture, out var d) && !double.IsInfinity(d))
                    return Formula.NewResult(Result.NewFL(d));
                throw new ParseError(FParseFail.NewUnexpectedToken(text));
            }

            Formula Letter(char c)
            {
                // e is the constant E unless the question names e as a variable.
                if (c == 'e' && !vars.Contains('e')) return Formula.E;
                // Where the answer holds unit vectors, a plain i, j or k (the keypad's bold keys) is one.
                if (vecIJK && c >= 'i' && c <= 'k') return Formula.NewVar(c == 'i' ? Formulas.SpecialVariableChars.iVecChar : c == 'j' ? Formulas.SpecialVariableChars.jVecChar : Formulas.SpecialVariableChars.kVecChar);
                // The unit-vector rule is tested first, so with both settings on, i is the unit
                // vector rather than the imaginary unit 0 + 1i.
                if (c == 'i' && iIsImaginary) return Formula.NewResult(Result.NewCXRA(new Rational(0, 1), new Rational(1, 1)));
                // π arrives as a letter token, because char.IsLetter accepts Greek letters; it is
                // the constant unless the question uses it as a variable.
                if (c == 'π' && !vars.Contains('π')) return Formula.Pi;
                return Formula.NewVar(c);
            }

            Formula ParsePrimary()
            {
                // Next throws at the end of input, so a missing operand, as in 2 +, gives
                // UnexpectedEnd.
                var t = Next();
                switch (t.Kind)
                {
                    case TokenKind.Number:
                        return Number(t.Text);
                    case TokenKind.Letter:
                        return Letter(t.Text[0]);
                    case TokenKind.Symbol:
                        switch (t.Text[0])
                        {
                            // ( must close with ) and [ with ]; brackets only group and add no
                            // node to the formula.
                            case '(': { var f = InBrackets(); Expect(')'); return f; }
                            case '[': { var f = InBrackets(); Expect(']'); return f; }
                            // The { is put back so that ParseGroup can check it with Expect.
                            case '{': { pos--; return ParseGroup(); }
                            case '|':
                                {
                                    // A bar straight after an open bar, as in ||x||, is refused.
                                    // Adjacent values such as |x||y| still parse, because the
                                    // first value closes before the second opens.
                                    if (absDepth > 0) throw Unexpected(t);
                                    absDepth++;
                                    var f = ParseExpr();
                                    absDepth--;
                                    Expect('|');
                                    return Formula.NewF1(Univariate.Abs, f);
                                }
                            default: throw Unexpected(t);
                        }
                    default:
                        return ParseCommand(t);
                }
            }

            /// <summary>
            /// Reads a bracket's contents with the bar count reset; the caller consumes and checks
            /// the closing delimiter.
            /// </summary>
            Formula InBrackets()
            {
                var saveAbs = absDepth; absDepth = 0;
                // Empty () or [] is an unfilled box, which gives IncompleteInput.
                if (Peek != null && (Peek.IsSymbol(')') || Peek.IsSymbol(']'))) throw new ParseError(FParseFail.IncompleteInput);
                var f = ParseExpr();
                absDepth = saveAbs;
                return f;
            }

            Formula ParseCommand(Token t)
            {
                var name = t.Text;
                switch (name)
                {
                    case "frac": case "dfrac": case "tfrac": case "cfrac":
                        {
                            // \frac{d}{dx} is a derivative operator and is tried before an
                            // ordinary fraction; any other shape is read as numerator over
                            // denominator.
                            var derivative = TryDerivative();
                            if (derivative != null) return derivative;
                            var num = ParseArgument();
                            var den = ParseArgument();
                            return Formula.NewF2(Bivariate.Divide, num, den);
                        }
                    case "sqrt":
                        {
                            if (Peek != null && Peek.IsSymbol('['))
                            {
                                pos++;
                                // The root index is a full expression inside [ ], not a single
                                // token.
                                var index = InBrackets();
                                Expect(']');
                                var radicand = ParseArgument();
                                // A positive whole index becomes an exact exponent, so \sqrt[3]{8}
                                // is 8 to the power 1/3. Any other index n gives the exponent 1
                                // divided by n, left unevaluated.
                                Formula exponent = index is Formula.Result ir && ir.Item is Result.RationalCase rc && rc.Item.D == 1 && rc.Item.N > 0
                                    ? Formula.NewResult(Result.NewRA(new Rational(1, rc.Item.N)))
                                    : Formula.NewF2(Bivariate.Divide, Formula.NewResult(Result.NewRA(new Rational(1, 1))), index);
                                return Formula.NewF2(Bivariate.Power, radicand, exponent);
                            }
                            // Without an index, \sqrt gives a Sqrt node rather than a power of one
                            // half.
                            return Formula.NewF1(Univariate.Sqrt, ParseArgument());
                        }
                    case "binom": case "dbinom":
                        {
                            // \binom{n}{k} becomes Choose of n and k; each argument is a braced
                            // group or a single token.
                            var n = ParseArgument();
                            var k = ParseArgument();
                            return Formula.NewF2(Bivariate.Choose, n, k);
                        }
                    case "left":
                        return ParseLeftRight();
                    case "{": case "lbrace":
                        {
                            // \{ ... \} groups like a bracket and must close with \} or \rbrace.
                            var f = InBrackets();
                            var close = Next();
                            if (!(close.IsCommand("}") || close.IsCommand("rbrace"))) throw Unexpected(close);
                            return f;
                        }
                    case "lfloor":
                        {
                            // Floor and ceiling need their matching closing command; the
                            // \left\lfloor ... \right form goes through ParseLeftRight instead.
                            var f = InBrackets();
                            var close = Next();
                            if (!close.IsCommand("rfloor")) throw Unexpected(close);
                            return Formula.NewF1(Univariate.Floor, f);
                        }
                    case "lceil":
                        {
                            var f = InBrackets();
                            var close = Next();
                            if (!close.IsCommand("rceil")) throw Unexpected(close);
                            return Formula.NewF1(Univariate.Ceiling, f);
                        }
                    case "pi":
                        // \pi follows the same rule as a typed π: it is a variable only if the
                        // question lists it.
                        return vars.Contains('π') ? Formula.NewVar('π') : Formula.Pi;
                    case "mathbf": case "boldsymbol": case "vec": case "bm":
                        {
                            // Bold or arrow markup takes a single letter. i, j and k become the
                            // unit vectors whether or not vecIJK is set; any other letter is a
                            // plain variable.
                            var text = GroupText();
                            if (text == "i") return Formula.NewVar(Formulas.SpecialVariableChars.iVecChar);
                            if (text == "j") return Formula.NewVar(Formulas.SpecialVariableChars.jVecChar);
                            if (text == "k") return Formula.NewVar(Formulas.SpecialVariableChars.kVecChar);
                            if (text.Length == 1 && char.IsLetter(text[0])) return Formula.NewVar(text[0]);
                            throw new ParseError(FParseFail.NewUnknownCommand(name + "{" + text + "}"));
                        }
                    case "text": case "mathrm": case "operatorname": case "mathit": case "textrm":
                        {
                            // Upright text may name a function, as in \operatorname{sgn} x. It may
                            // also spell e or i, which here always mean the constant and the
                            // imaginary unit, without the settings checks that a bare letter gets.
                            var text = GroupText().Trim();
                            if (Functions.ContainsKey(text)) return ParseFunction(text);
                            if (text == "e") return Formula.E;
                            if (text == "i") return Formula.NewResult(Result.NewCXRA(new Rational(0, 1), new Rational(1, 1)));
                            if (text.Length == 1 && char.IsLetter(text[0])) return Formula.NewVar(text[0]);
                            throw new ParseError(FParseFail.NewUnknownCommand(name + "{" + text + "}"));
                        }
                    // These take a bracketed pair, as in \max(a, b).
                    case "min": return ParseTwoArguments(Bivariate.Min);
                    case "max": return ParseTwoArguments(Bivariate.Max);
                    case "gcd": return ParseTwoArguments(Bivariate.GCD);
                    case "sum": return ParseSum();
                    case "int": return ParseIntegral();
                    // An unfilled keypad box wherever a factor is expected makes the input
                    // incomplete.
                    case "square": case "placeholder": case "Box":
                        throw new ParseError(FParseFail.IncompleteInput);
                }
                // Remaining commands are looked up as function names first, then as Greek letters
                // read through Letter, so the settings for π still apply; anything else is
                // unknown.
                if (Functions.ContainsKey(name)) return ParseFunction(name);
                foreach (var g in AnswerEvaluation.SymbolTables.GreekLetters)
                    if (g.Item1 == name) return Letter(g.Item2);
                throw new ParseError(FParseFail.NewUnknownCommand(name));
            }

            /// <summary>The raw letters of a braced group: \mathrm{sgn} gives "sgn".</summary>
            string GroupText()
            {
                Expect('{');
                var sb = new System.Text.StringBuilder();
                while (Peek != null && !Peek.IsSymbol('}'))
                {
                    var t = Next();
                    // Commands inside the braces are refused; because the lexer dropped
                    // whitespace, \mathrm{s g n} gives sgn.
                    if (t.Kind == TokenKind.Command) throw new ParseError(FParseFail.NewUnknownCommand(t.Text));
                    sb.Append(t.Text);
                }
                Expect('}');
                return sb.ToString();
            }

            /// <summary>
            /// The delimiters that \left may take; the point is the empty delimiter of \left. ...
            /// \right.
            /// </summary>
            static bool IsOpening(Token t) =>
                t != null && (t.IsSymbol('(') || t.IsSymbol('[') || t.IsSymbol('|') || t.IsSymbol('.')
                              || t.IsCommand("{") || t.IsCommand("lbrace") || t.IsCommand("|") || t.IsCommand("lvert") || t.IsCommand("vert")
                              || t.IsCommand("lfloor") || t.IsCommand("lceil") || t.IsCommand("langle"));

            /// <summary>\left( ... \right) and the other delimiters \left may take.</summary>
            Formula ParseLeftRight()
            {
                var open = Next();
                if (!IsOpening(open)) throw Unexpected(open);
                var saveAbs = absDepth; absDepth = 0;
                // \left( \right) with nothing inside is an unfilled box.
                if (Peek != null && Peek.IsCommand("right")) throw new ParseError(FParseFail.IncompleteInput);
                var f = ParseExpr();
                absDepth = saveAbs;
                var right = Next();
                if (!right.IsCommand("right")) throw Unexpected(right);
                // The token after \right is taken as the closing delimiter. Only the opening
                // delimiter decides whether the result is an absolute value, a floor, a ceiling or
                // the bare expression.
                var close = Next();
                bool abs = open.IsSymbol('|') || open.IsCommand("|") || open.IsCommand("lvert") || open.IsCommand("vert");
                if (abs) return Formula.NewF1(Univariate.Abs, f);
                if (open.IsCommand("lfloor")) return Formula.NewF1(Univariate.Floor, f);
                if (open.IsCommand("lceil")) return Formula.NewF1(Univariate.Ceiling, f);
                return f;
            }

            /// <summary>A bracketed argument: ( ), [ ] or \left( \right).</summary>
            bool AtBracket()
            {
                var t = Peek;
                // \left counts here only before ( or [, so \left| x \right| is not taken as a
                // bracket argument.
                return t != null && (t.IsSymbol('(') || t.IsSymbol('[') || (t.IsCommand("left") && PeekAt(1) != null && (PeekAt(1).IsSymbol('(') || PeekAt(1).IsSymbol('['))));
            }

            /// <summary>
            /// The argument of a function: a bracket (then powers after it belong to the value), or
            /// else the implicit product that follows, up to the next operator or function: \sin 2x.
            /// </summary>
            Formula FunctionArgument()
            {
                // A bracket is read without its postfix, so Wrap can apply a following power or !
                // to the function's value: \sin(x)^2 is the square of sin x.
                if (AtBracket()) return ParsePrimary();
                var factors = new List<Formula>();
                // A leading minus belongs to the argument, so \sin -x is sin of -x.
                if (Peek != null && Peek.IsSymbol('-')) { pos++; factors.Add(Negated(ParsePostfix())); }
                else factors.Add(ParsePostfix());
                // Each factor is read with its powers, so \sin x^2 is sin of x^2. Factors keep
                // joining until another function, a bracket or a token that cannot start a
                // primary: \sin 2x is sin(2x), \sin x \cos x is sin x times cos x, and \sin x
                // \cdot y is sin x times y.
                while (StartsPrimary(Peek) && !(Peek.Kind == TokenKind.Command && Functions.ContainsKey(Peek.Text)) && !AtBracket())
                    factors.Add(ParsePostfix());
                return Product(factors);
            }

            /// <summary>
            /// Accepts the number -1, which is what ^-1 and ^{-1} produce through Negated, and also
            /// a Neg node around 1.
            /// </summary>
            static bool IsMinusOne(Formula f)
            {
                if (f is Formula.Result r && r.Item is Result.RationalCase rc) return rc.Item.N == -1 && rc.Item.D == 1;
                if (f is Formula.UnaryFormula u && u.item1 == Univariate.Neg && u.item2 is Formula.Result r2 && r2.Item is Result.RationalCase rc2) return rc2.Item.N == 1 && rc2.Item.D == 1;
                return false;
            }

            /// <summary>
            /// Reads a function's optional ^ and, for \log only, its _, then the argument.
            /// </summary>
            Formula ParseFunction(string name)
            {
                var u = Functions[name];
                Formula power = null;
                Formula logBase = null;
                // Two passes let \log_2^3 x and \log^3_2 x both parse; each script is taken at
                // most once.
                for (int k = 0; k < 2; k++)
                {
                    if (Peek != null && Peek.IsSymbol('^') && power == null)
                    {
                        pos++;
                        var script = ParseScript();
                        // An exponent of -1 on a function with a listed inverse selects that
                        // inverse, so \sin^{-1} x is arcsin x; on a function without one, it stays
                        // a power of -1.
                        if (IsMinusOne(script) && Inverses.ContainsKey(name)) u = Inverses[name];
                        else power = script;
                    }
                    else if (Peek != null && Peek.IsSymbol('_') && logBase == null && name == "log")
                    {
                        pos++;
                        // \log_b x becomes LogBase of x and b. Other functions leave a _ unread,
                        // and it is then refused as an unexpected token.
                        logBase = ParseScript();
                    }
                }
                // A function that maps to Sqrt takes a braced group as its whole argument, as
                // \sqrt does.
                if (u == Univariate.Sqrt && Peek != null && Peek.IsSymbol('{'))
                    return Wrap(Formula.NewF1(u, ParseGroup()), power);
                var arg = FunctionArgument();
                var value = logBase != null ? Formula.NewF2(Bivariate.LogBase, arg, logBase) : Formula.NewF1(u, arg);
                return Wrap(value, power);
            }

            Formula Wrap(Formula value, Formula power)
            {
                // An exponent written before the argument, as in \sin^2 x, applies to the value
                // and not to the argument.
                var v = power == null ? value : Formula.NewF2(Bivariate.Power, value, power);
                // \sin(x)^2 and (\ln x)! : a power or ! straight after the bracket applies to the value.
                while (Peek != null && (Peek.IsSymbol('^') || Peek.IsSymbol('!')))
                {
                    if (Next().IsSymbol('^')) v = Formula.NewF2(Bivariate.Power, v, ParseScript());
                    else v = Formula.NewF1(Univariate.Fact, v);
                }
                return v;
            }

            Formula ParseTwoArguments(Bivariate b)
            {
                // An optional \left before ( needs a matching \right before ).
                bool left = Peek != null && Peek.IsCommand("left");
                if (left) pos++;
                var open = Next();
                if (!open.IsSymbol('(')) throw Unexpected(open);
                // Bars outside do not reach the arguments; each argument is a full sum, and a
                // comma separates the two.
                var saveAbs = absDepth; absDepth = 0;
                var x = ParseExpr();
                Expect(',');
                var y = ParseExpr();
                absDepth = saveAbs;
                if (left) { var r = Next(); if (!r.IsCommand("right")) throw Unexpected(r); }
                Expect(')');
                return Formula.NewF2(b, x, y);
            }

            /// <summary>\frac{d}{dx} f</summary>
            Formula TryDerivative()
            {
                // tokens: { d } { d x }  or  d d x (one-token arguments are not read this way)
                if (PeekAt(0) != null && PeekAt(0).IsSymbol('{') && PeekAt(1) != null && PeekAt(1).Kind == TokenKind.Letter && PeekAt(1).Text == "d"
                    && PeekAt(2) != null && PeekAt(2).IsSymbol('}') && PeekAt(3) != null && PeekAt(3).IsSymbol('{')
                    && PeekAt(4) != null && PeekAt(4).Kind == TokenKind.Letter && PeekAt(4).Text == "d"
                    && PeekAt(5) != null && PeekAt(5).Kind == TokenKind.Letter && PeekAt(6) != null && PeekAt(6).IsSymbol('}'))
                {
                    // Only the fully braced seven-token form {d}{dx} matches, so {d}{dxy} or \frac
                    // ddx is read as an ordinary fraction. The variable is the letter after the
                    // second d.
                    var v = PeekAt(5).Text[0];
                    pos += 7;
                    // The operand is one factor with its powers, so \frac{d}{dx} x^2 y is the
                    // derivative of x^2, times y.
                    var body = ParsePostfix();
                    return Formula.NewDerivative(v, body);
                }
                return null;
            }

            /// <summary>\sum_{k=a}^{b} term</summary>
            Formula ParseSum()
            {
                // The lower limit must be braced, name one letter and use =, which here is
                // consumed as a symbol rather than refused as a relation.
                var t = Next();
                if (!t.IsSymbol('_')) throw Unexpected(t);
                Expect('{');
                var v = Next();
                if (v.Kind != TokenKind.Letter) throw Unexpected(v);
                Expect('=');
                var lower = ParseExpr();
                Expect('}');
                var up = Next();
                if (!up.IsSymbol('^')) throw Unexpected(up);
                // The upper limit follows script rules, so \sum_{k=1}^10 k has the upper limit 1
                // and the body 0 times k; ^{10} needs braces.
                var upper = ParseScript();
                // The body is one term, so \sum_{k=1}^{n} k + 1 adds 1 to the sum rather than to
                // each term.
                var body = ParseTerm();
                return Formula.NewSumF(v.Text[0], body, lower, upper);
            }

            /// <summary>\int_{a}^{b} f \, dx</summary>
            Formula ParseIntegral()
            {
                Formula lower = null, upper = null;
                // Both limits are required, in either order; without them the integral fails at
                // the next token.
                for (int k = 0; k < 2; k++)
                {
                    if (Peek != null && Peek.IsSymbol('_') && lower == null) { pos++; lower = ParseScript(); }
                    else if (Peek != null && Peek.IsSymbol('^') && upper == null) { pos++; upper = ParseScript(); }
                }
                if (lower == null || upper == null) throw Unexpected(Peek);
                // Saving and restoring the flag means an inner integral leaves an outer one's
                // setting unchanged.
                var save = stopAtDifferential;
                stopAtDifferential = true;
                // The integrand is a full sum that ends at the differential, so \int_0^1 x + 1 \,
                // dx integrates x + 1.
                var body = ParseExpr();
                stopAtDifferential = save;
                // The d and a one-letter variable are required after the integrand.
                var d = Next();
                if (!(d.Kind == TokenKind.Letter && d.Text == "d")) throw Unexpected(d);
                var v = Next();
                if (v.Kind != TokenKind.Letter) throw Unexpected(v);
                return Formula.NewIntegral(v.Text[0], body, lower, upper);
            }
        }
    }
}
