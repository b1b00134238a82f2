/*
 * Parses TeX-style number strings into FloatProperties values that hold the number together with a
 * minimum and maximum count of significant figures. fromTex tries three forms in order: the
 * all-zero form, an exponent marker that splits a mantissa from an exponent, and finally a plain
 * decimal. parseNonScientific works out the significant-figure range from the digits as written.
 * FromPrecision goes the other way: it renders a double under a FloatPrecision and reads the text
 * back through fromTex, so its precision fields reflect the rendered string.
 */
using System;
using System.Collections.Immutable;
using System.Linq;
using FSUtils;
using Microsoft.FSharp.Core;
namespace EduTypes
{
    /**Matches a string of the form:
     * PREFIX . POSTFIX, PREFIX, PREFIX.POSTFIX, .POSTFIX
     * where PREFIX, and POSTFIX consist only of '0's*/
    public static class FloatPropertiesModule
    {



        /// <summary>
        /// The zero's decimal places are the characters after the first '.': "-0.00" gives 2 and
        /// "00" gives 0. An empty string also passes All and yields a zero with 0 places.
        /// </summary>
        internal static FSharpValueOption<FloatProperties> parseZero(string s) => s.All(c =>
       c == '-' || c == '0' || c == '.')
                   ? FSharpValueOption<FloatProperties>.NewValueSome(FloatProperties.NewZero(s.IndexOf('.') is int i && i >= 0
                   ? s.Length - 1 - i
                   : 0))
                   : FSharpValueOption<FloatProperties>.ValueNone;

        /// <summary>
        /// The counting lambda runs only when FSUtils.Parse.toFloat succeeds. The numeric value
        /// comes from that parse, and the text is used only to find the significant-figure range.
        /// </summary>
        public static FSharpValueOption<Tuple<double, int, int>> parseNonScientific(string s) => Microsoft.FSharp.Core.ValueOption.Map(
              FSharpFunc<double, Tuple<double, int, int>>.FromConverter(f =>
        {
            var csWithoutSign = s[0] == '-'
                          ? s.Substring(1, s.Length - 1)
                          : s;
            var digitsOnly = csWithoutSign.Where(x => '0' <= x && x <= '9').ToArray();
            // With a decimal point, every digit after the leading zeros counts, trailing ones
            // included, so min and max are equal: "0.0120" has digits 00120 with two leading
            // zeros, giving 3 and 3.
            if (csWithoutSign.Any(y => '.' == y))
            {
                var trailing = digitsOnly.TakeWhile(y => '0' == y).Count();
                var dp = digitsOnly.Length - trailing;
                return new Tuple<double, int, int>(f, dp, dp);
            }
            else
            {
                // Without a point, trailing zeros are ambiguous, so they are left out of the
                // minimum but counted in the maximum: "1200" gives 2 and 4.
                var leading = digitsOnly.Reverse().TakeWhile(y => '0' == y).Count();
                return new Tuple<double, int, int>(f, digitsOnly.Length - leading, digitsOnly.Length);
            }
        }), FSUtils.Parse.toFloat(s));


          internal static FSharpValueOption<FloatProperties> nonScientific(string s) =>
          Microsoft.FSharp.Core.ValueOption.Map(
              FSharpFunc<Tuple<double, int, int>, FloatProperties>.FromConverter(tupledArg => FloatProperties.NewNonScientific(tupledArg.Item1, tupledArg.Item2, tupledArg.Item3)),
              parseNonScientific(s));

        /// <summary>
        /// For each marker the lambda yields its first index in s and its length, or nothing when s
        /// lacks it; FSUtils.Seq.tryPickV chooses among these results.
        /// </summary>
        internal static FSharpValueOption<Tuple<int, int>> findAnyInString(
            ImmutableArray<string> l,
            string s) =>
         FSUtils.Seq.tryPickV(FSharpFunc<string, FSharpValueOption<Tuple<int, int>>>.FromConverter(_arg1 =>
           {
               var index = s.IndexOf(_arg1);
               return index >= 0
                      ? FSharpValueOption<Tuple<int, int>>.NewValueSome(new Tuple<int, int>(index, _arg1.Length))
                      : FSharpValueOption<Tuple<int, int>>.ValueNone;
           }), l);

        internal static ImmutableArray<string> exponents => AnswerEvaluation.FloatComparisonHelpers.ExponentMarkers;

        /**Parses a string in TeX format to its number value, as a FloatProperties object*/
        public static FSharpValueOption<FloatProperties> fromTex(string s)
        {
          // Zero-like strings are settled first, before any marker search or numeric parse.
          var scientific = parseZero(s);
            if (scientific.IsValueNone)
            {
                var candidate = findAnyInString(exponents, s);
                if (candidate.IsValueNone)
                {
                  return nonScientific(s);
                }
                else
                {
                    // The text before the marker is the mantissa, and its significant-figure range
                    // becomes the range of the result, so a mantissa written as 1.20 carries 3
                    // figures.
                    var index = candidate.Item.Item1;
                    var candidateSize = candidate.Item.Item2;
                    return Microsoft.FSharp.Core.ValueOption.Bind(
                    FSharpFunc<Tuple<double, int, int>, FSharpValueOption<FloatProperties>>.FromConverter(_arg1 =>
                    {
                        var maxSf = _arg1.Item3;
                        var minSf = _arg1.Item2;
                        var f = _arg1.Item1;
                        // A brace right after the marker means the exponent is wrapped. The
                        // substring skips the brace and drops the final character: with the marker
                        // at i of length m and the string ending in "{12}", it reads length - i -
                        // m - 2 characters from i+m+1, giving "12". Without a brace, the rest of
                        // the string is the exponent.
                        return s[index + candidateSize] == '{'
                               ? Microsoft.FSharp.Core.ValueOption.Bind(FSharpFunc<int, FSharpValueOption<FloatProperties>>.FromConverter(_arg2 =>
                               {
                                   double value = f * Math.Pow(10, _arg2);
                                   // The mantissa must lie in [1,10), so 12.5 before the marker
                                   // yields nothing rather than a rescaled value; the stored value
                                   // is the mantissa times 10 to the exponent.
                                   if (Math.Abs(f)>=1 && Math.Abs(f) < 10)
                                   {
                                       return FSharpValueOption<FloatProperties>.NewValueSome(FloatProperties.NewScientific(value, minSf,
                                           maxSf));
                                   }
                                   return FSharpValueOption<FloatProperties>.ValueNone;
                               }), FSUtils.Parse.toInt(s.Length - index - candidateSize - 2 <= 0
                                   ? string.Empty
                                   : s.Substring(index + candidateSize + 1, s.Length - index - candidateSize - 2)))
                               : Microsoft.FSharp.Core.ValueOption.Bind(FSharpFunc<int, FSharpValueOption<FloatProperties>>.FromConverter(_arg3 =>
                               {
                                   double value = f * Math.Pow(10, _arg3);
                                   if (Math.Abs(f) >= 1 && Math.Abs(f) < 10)
                                   {
                                       return FSharpValueOption<FloatProperties>.NewValueSome(FloatProperties.NewScientific(value, minSf,
                                           maxSf));
                                   }
                                   return FSharpValueOption<FloatProperties>.ValueNone;
                               }), FSUtils.Parse.toInt(s.Substring(index + candidateSize)));
                    }), parseNonScientific(s.Substring(0, index)));
                }
            }
            return FSharpValueOption<FloatProperties>.NewValueSome(scientific.Item);
        }

        /**Creates a FloatProperties objec using a precision mode*/
        public static FloatProperties FromPrecision(double f,FloatPrecision prec)
        {
            string stringRep;
            switch (prec)
            {
                case FloatPrecision.DP dp:
                    stringRep = FloatDisplayModule.displayDecimalPlaces(dp.item, f);
                    break;
                case FloatPrecision.SF sf:
                    // Significant figures become decimal places relative to the leading digit.
                    // 1234.5 at 3 sf gives floor(log10) 3 and dp 3-1-3 = -1, which rounds to tens;
                    // 0.0456 at 2 sf gives dp 2-1-(-2) = 3. A zero input skips the logarithm and
                    // uses sf-1.
                    stringRep = FloatDisplayModule.displayDecimalPlaces(sf.item - 1 - (f == 0 ? 0 : (int)Math.Floor(Math.Log10(Math.Abs(f)))),
                        f);
                    break;
                case FloatPrecision.StandardForm standardForm:
                    var _sf = standardForm._sf;
                    // Standard form uses the same count for both bounds before rendering to TeX.
                    stringRep = FloatProperties.NewScientific(f,_sf,_sf).ToTex;
                    break;
                default:
                    // Other cases use the current-culture ToString of f, which fromTex then has to
                    // parse.
                    stringRep = f.ToString();
                    break;
            }
            // ValueOption.GetValue throws when fromTex returns nothing, so a rendering it cannot
            // parse surfaces as an exception here. Because the value is re-read from text,
            // trailing zeros that displayDecimalPlaces adds after a point count as significant
            // figures.
            return Microsoft.FSharp.Core.ValueOption.GetValue(fromTex(stringRep));
        }
    }
}
