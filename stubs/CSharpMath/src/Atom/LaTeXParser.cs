// Stand-in for CSharpMath.Atom.LaTeXParser: reads LaTeX into a MathList and writes a MathList back as LaTeX.
using System;
using System.Collections.Generic;
using System.Text;
using CSharpMath.Atom.Atoms;
using CSharpMath.Editor;
using CSharpMath.Structures;

namespace CSharpMath.Atom
{
    public static class LaTeXParser
    {
        static readonly HashSet<string> FunctionNames = new HashSet<string> {
            "sin", "cos", "tan", "sec", "csc", "cot", "arcsin", "arccos", "arctan",
            "sinh", "cosh", "tanh", "ln", "log", "exp", "min", "max", "gcd", "lim", "det",
        };
        static readonly HashSet<string> BinaryOperators = new HashSet<string> { "cdot", "times", "div", "pm", "mp" };
        static readonly HashSet<string> Relations = new HashSet<string> { "le", "ge", "leq", "geq", "ne", "neq", "approx", "lt", "gt" };
        /// <summary>Commands whose braced argument is kept verbatim with them as one symbol.</summary>
        static readonly HashSet<string> TextArgumentCommands = new HashSet<string> {
            "text", "textrm", "mathrm", "mathbf", "mathit", "operatorname", "mathsf", "mathcal",
        };

        // ---------------------------------------------------------------- writing

        /// <summary>The LaTeX for a list, e.g. \frac{1}{2}, x^{2}, \sqrt{x}, \sin\left(x\right).</summary>
        public static string MathListToLaTeX(MathList list) => Write(list).Text;

        /// <summary>A caret position and where it falls in the written text.</summary>
        internal struct CaretStop
        {
            internal CaretStop(int offset, MathListIndex index) { Offset = offset; Index = index; }
            internal int Offset { get; }
            internal MathListIndex Index { get; }
        }

        /// <summary>
        /// Writes the list and records every caret position (before each atom and at the end of
        /// every list, nested ones included) in the order it appears in the text.
        /// </summary>
        internal static (string Text, List<CaretStop> Stops) Write(MathList list)
        {
            var w = new Writer();
            w.WriteList(list, i => i);
            return (w.Text.ToString(), w.Stops);
        }

        sealed class Writer
        {
            internal readonly StringBuilder Text = new StringBuilder();
            internal readonly List<CaretStop> Stops = new List<CaretStop>();

            internal void WriteList(MathList list, Func<MathListIndex, MathListIndex> wrap)
            {
                if (list == null) return;
                for (int i = 0; i <= list.Count; i++)
                {
                    Stops.Add(new CaretStop(Text.Length, wrap(MathListIndex.Level0Index(i))));
                    if (i < list.Count) WriteAtom(list[i], i, wrap);
                }
            }

            void WriteAtom(MathAtom atom, int i, Func<MathListIndex, MathListIndex> wrap)
            {
                Func<MathListIndex, MathListIndex> Into(MathListSubIndexType t) =>
                    inner => wrap(MathListIndex.IndexAtLocation(i, t, inner));
                switch (atom)
                {
                    case Fraction f:
                        Append(@"\frac{"); WriteList(f.Numerator, Into(MathListSubIndexType.Numerator));
                        Append("}{"); WriteList(f.Denominator, Into(MathListSubIndexType.Denominator));
                        Append("}");
                        break;
                    case Radical r:
                        Append(@"\sqrt");
                        if (r.Degree != null) { Append("["); WriteList(r.Degree, Into(MathListSubIndexType.Degree)); Append("]"); }
                        Append("{"); WriteList(r.Radicand, Into(MathListSubIndexType.Radicand)); Append("}");
                        break;
                    case Inner n:
                        Append(n.LeftBoundary); WriteList(n.InnerList, Into(MathListSubIndexType.Inner)); Append(n.RightBoundary);
                        break;
                    case Placeholder _:
                        if (atom.HasScripts) Append("{}");
                        break;
                    default:
                        Append(atom.Nucleus);
                        break;
                }
                if (atom.Subscript != null) { Append("_{"); WriteList(atom.Subscript, Into(MathListSubIndexType.Subscript)); Append("}"); }
                if (atom.Superscript != null) { Append("^{"); WriteList(atom.Superscript, Into(MathListSubIndexType.Superscript)); Append("}"); }
            }

            /// <summary>
            /// A space goes between a control word and a following letter or digit, so that
            /// \cdot 2 and \sin x do not run together.
            /// </summary>
            void Append(string s)
            {
                if (s.Length > 0 && char.IsLetterOrDigit(s[0]) && EndsWithControlWord(Text)) Text.Append(' ');
                Text.Append(s);
            }

            static bool EndsWithControlWord(StringBuilder sb)
            {
                int j = sb.Length - 1;
                while (j >= 0 && IsAsciiLetter(sb[j])) j--;
                if (j == sb.Length - 1) return false;
                int slashes = 0;
                while (j >= 0 && sb[j] == '\\') { slashes++; j--; }
                return slashes % 2 == 1;
            }
        }

        static bool IsAsciiLetter(char c) => (c >= 'a' && c <= 'z') || (c >= 'A' && c <= 'Z');

        // ---------------------------------------------------------------- reading

        /// <summary>
        /// Reads LaTeX into atoms. Braced groups are merged into the surrounding list unless a
        /// group of several atoms carries a script, which is kept as a braced Inner.
        /// </summary>
        public static Result<MathList> MathListFromLaTeX(string latex)
        {
            try
            {
                var r = new Reader(latex ?? "");
                var list = r.ReadList(Until.End);
                return Result<MathList>.Ok(list);
            }
            catch (FormatException e)
            {
                return Result<MathList>.Err(e.Message);
            }
        }

        enum Until { End, Brace, Bracket, Right }

        sealed class Reader
        {
            readonly string s;
            int i;
            internal Reader(string s) { this.s = s; }

            bool AtEnd => i >= s.Length;
            char Peek => s[i];

            void SkipSpaces() { while (!AtEnd && char.IsWhiteSpace(Peek)) i++; }

            bool AtRight() =>
                string.CompareOrdinal(s, i, @"\right", 0, 6) == 0 && (i + 6 >= s.Length || !IsAsciiLetter(s[i + 6]));

            Exception Fail(string what) => new FormatException($"{what} at position {i} in \"{s}\"");

            internal MathList ReadList(Until until)
            {
                var list = new MathList();
                while (true)
                {
                    SkipSpaces();
                    if (AtEnd)
                    {
                        if (until != Until.End) throw Fail(until == Until.Right ? @"Missing \right" : until == Until.Bracket ? "Missing ]" : "Missing }");
                        return list;
                    }
                    char c = Peek;
                    if (c == '}') { if (until == Until.Brace) return list; throw Fail("Unmatched }"); }
                    if (c == ']' && until == Until.Bracket) return list;
                    if (c == '\\' && AtRight()) { if (until == Until.Right) return list; throw Fail(@"Unmatched \right"); }
                    if (c == '^' || c == '_')
                    {
                        i++;
                        var script = ReadArgument();
                        AttachScript(list, c == '^' ? MathListSubIndexType.Superscript : MathListSubIndexType.Subscript, script);
                        continue;
                    }
                    if (c == '{')
                    {
                        i++;
                        var group = ReadList(Until.Brace);
                        i++; // the closing brace
                        SkipSpaces();
                        bool scripted = !AtEnd && (Peek == '^' || Peek == '_');
                        if (scripted && group.Count != 1) list.Add(new Inner("{", "}", group));
                        else list.Atoms.AddRange(group.Atoms);
                        continue;
                    }
                    list.Add(ReadAtom());
                }
            }

            static void AttachScript(MathList list, MathListSubIndexType type, MathList script)
            {
                MathAtom target = list.Count > 0 ? list[list.Count - 1] : null;
                if (target == null || target.GetList(type) != null) { target = new Placeholder(); list.Add(target); }
                if (type == MathListSubIndexType.Superscript) target.Superscript = script;
                else target.Subscript = script;
            }

            /// <summary>A braced group, or else one single symbol or command.</summary>
            MathList ReadArgument()
            {
                SkipSpaces();
                if (AtEnd) throw Fail("Missing argument");
                if (Peek == '{')
                {
                    i++;
                    var group = ReadList(Until.Brace);
                    i++;
                    return group;
                }
                if (Peek == '}' || Peek == '^' || Peek == '_') throw Fail("Missing argument");
                return new MathList(ReadAtom());
            }

            MathAtom ReadAtom()
            {
                char c = Peek;
                if (c == '\\') return ReadCommand();
                i++;
                if (char.IsDigit(c) || c == '.') return new Number(c.ToString());
                if (char.IsLetter(c)) return new Variable(c.ToString());
                switch (c)
                {
                    case '+': case '-': case '*': return new BinaryOperator(c.ToString());
                    case '=': case '<': case '>': return new Relation(c.ToString());
                    case '(': case '[': return new Open(c.ToString());
                    case ')': case ']': return new Close(c.ToString());
                    default: return new Ordinary(c.ToString());
                }
            }

            string ReadCommandName()
            {
                i++; // the backslash
                if (AtEnd) throw Fail("Lone \\");
                int start = i;
                if (IsAsciiLetter(Peek)) { while (!AtEnd && IsAsciiLetter(Peek)) i++; }
                else i++;
                return s.Substring(start, i - start);
            }

            MathAtom ReadCommand()
            {
                int start = i;
                string name = ReadCommandName();
                switch (name)
                {
                    case "frac":
                        {
                            var num = ReadArgument();
                            var den = ReadArgument();
                            return new Fraction(num, den);
                        }
                    case "sqrt":
                        {
                            SkipSpaces();
                            MathList degree = null;
                            if (!AtEnd && Peek == '[')
                            {
                                i++;
                                degree = ReadList(Until.Bracket);
                                i++;
                            }
                            return new Radical(degree, ReadArgument());
                        }
                    case "left":
                        {
                            string left = ReadDelimiter();
                            var inner = ReadList(Until.Right);
                            ReadCommandName(); // \right
                            string right = ReadDelimiter();
                            return new Inner(@"\left" + left, @"\right" + right, inner);
                        }
                    // Here an environment is copied verbatim, up to its \end, into one Ordinary;
                    // CSharpMath's own parser reads environments such as matrix into table atoms
                    // instead.
                    case "begin":
                        {
                            string env = ReadBracedVerbatim();
                            string end = @"\end" + env;
                            int at = s.IndexOf(end, i, StringComparison.Ordinal);
                            if (at < 0) throw Fail(@"Missing \end" + env);
                            i = at + end.Length;
                            return new Ordinary(s.Substring(start, i - start));
                        }
                }
                if (FunctionNames.Contains(name)) return new LargeOperator("\\" + name);
                if (BinaryOperators.Contains(name)) return new BinaryOperator("\\" + name);
                if (Relations.Contains(name)) return new Relation("\\" + name);
                // Here the command and its braced argument become one Ordinary holding the raw
                // text; CSharpMath's own parser reads such arguments into atoms in the command's
                // style rather than keeping their text.
                if (TextArgumentCommands.Contains(name))
                {
                    SkipSpaces();
                    string arg = ReadBracedVerbatim();
                    return new Ordinary("\\" + name + arg);
                }
                // An unknown command becomes an Ordinary holding its name in this stub, whereas
                // CSharpMath's parser gives an error result for an invalid command.
                return new Ordinary("\\" + name);
            }

            /// <summary>The delimiter after \left or \right: one character or one command.</summary>
            string ReadDelimiter()
            {
                SkipSpaces();
                if (AtEnd) throw Fail("Missing delimiter");
                if (Peek == '\\') return "\\" + ReadCommandName();
                return s[i++].ToString();
            }

            /// <summary>A balanced {...} group, returned with its braces, text untouched.</summary>
            string ReadBracedVerbatim()
            {
                if (AtEnd || Peek != '{') throw Fail("Missing {");
                int start = i, depth = 0;
                do
                {
                    if (AtEnd) throw Fail("Missing }");
                    char c = s[i++];
                    if (c == '\\' && !AtEnd) { i++; continue; }
                    if (c == '{') depth++;
                    else if (c == '}') depth--;
                } while (depth > 0);
                return s.Substring(start, i - start);
            }
        }
    }
}
