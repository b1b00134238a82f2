using System;
using System.Globalization;
using System.Numerics;
using System.Text;
using Microsoft.FSharp.Core;

namespace FSUtils {
    /// <summary>Number parsing in the invariant culture. Text that is not wholly a number gives ValueNone.</summary>
    [CompilationMapping(SourceConstructFlags.Module)]
    public static class Parse {
        public static FSharpValueOption<int> toInt(string s) =>
            s != null && int.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out var i)
                ? FSharpValueOption<int>.NewValueSome(i)
                : FSharpValueOption<int>.ValueNone;

        /// <summary>Accepts a sign, a decimal point and an exponent ("-1.5e3"); only finite values count.</summary>
        public static FSharpValueOption<double> toFloat(string s) =>
            s != null && double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out var d) && !double.IsNaN(d) && !double.IsInfinity(d)
                ? FSharpValueOption<double>.NewValueSome(d)
                : FSharpValueOption<double>.ValueNone;

        /// <summary>
        /// Reads a complex number written as a sum of real and imaginary terms, with i (or j) as the
        /// imaginary unit: "3", "2i", "-i", "3+2i", "3-2.5i", "2i-1" and "3+i2" all parse. Spaces,
        /// TeX braces and \cdot between a coefficient and i are ignored.
        /// </summary>
        public static FSharpValueOption<Complex> toComplex(string s) {
            if (s == null) return FSharpValueOption<Complex>.ValueNone;
            var t = new StringBuilder();
            foreach (var c in s.Replace("\\cdot", "").Replace("\\times", ""))
                if (!char.IsWhiteSpace(c) && c != '{' && c != '}' && c != '*') t.Append(c == '−' ? '-' : c);
            var text = t.ToString();
            if (text.Length == 0) return FSharpValueOption<Complex>.ValueNone;
            double re = 0.0, im = 0.0;
            var start = 0;
            while (start < text.Length) {
                // A term runs to the next + or - that is not the sign of an exponent.
                var end = start + 1;
                while (end < text.Length && !((text[end] == '+' || text[end] == '-') && !(text[end - 1] == 'e' || text[end - 1] == 'E')))
                    end++;
                var term = text.Substring(start, end - start);
                var sign = 1.0;
                if (term[0] == '+' || term[0] == '-') {
                    if (term[0] == '-') sign = -1.0;
                    term = term.Substring(1);
                }
                if (term.Length == 0) return FSharpValueOption<Complex>.ValueNone;
                var imaginary = false;
                if (term[term.Length - 1] == 'i' || term[term.Length - 1] == 'j') {
                    imaginary = true;
                    term = term.Substring(0, term.Length - 1);
                } else if (term[0] == 'i' || term[0] == 'j') {
                    imaginary = true;
                    term = term.Substring(1);
                }
                double value;
                if (imaginary && term.Length == 0) value = 1.0;
                else {
                    var v = toFloat(term);
                    if (v.IsNone || term[0] == '+' || term[0] == '-') return FSharpValueOption<Complex>.ValueNone;
                    value = v.Item;
                }
                if (imaginary) im += sign * value; else re += sign * value;
                start = end;
            }
            return FSharpValueOption<Complex>.NewValueSome(new Complex(re, im));
        }
    }
}
