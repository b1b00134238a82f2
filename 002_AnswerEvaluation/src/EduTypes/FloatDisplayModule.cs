/*
 * Turns a double into a string with a fixed number of decimal places, building it digit by digit
 * instead of with a numeric format string. displayDecimalPlaces rounds the value first and sends
 * an exact zero to displayZero. Otherwise it passes both the original and the rounded value to
 * FormatRounded, which takes the significant digits of the rounded value and splits them around
 * the decimal point, using TrimDigits for the fractional part. Any exception is logged, and the
 * plain ToString of the input is returned instead.
 */
using System;
using System.Globalization;
using System.Linq;
using FSUtils;
using Microsoft.FSharp.Core;
namespace EduTypes
{
    public static class FloatDisplayModule
    {

        /// <summary>
        /// A dp of 3 gives "0.000"; a dp of zero or less gives "0" with no point.
        /// </summary>
        public static string displayZero(int dp) => dp <= 0
                ? "0"
                : ("0." + new string('0', dp));

        internal static string FormatRounded(int dp, double x, double rounded, Unit unitVar)
        {
            var roundedToSF = Math.Abs(rounded);
            // Exponent of the leading digit: 123.46 gives 2 and 0.05 gives -2. displaySF counts
            // the digits from there down to the dp-th decimal place, so leadDigit - displaySF + 1
            // below always equals -dp.
            var leadDigit = (int)Math.Floor(Math.Log10(roundedToSF));
            var displaySF = 1 + leadDigit + dp;
            // Scales into [1,10), rounds to displaySF digits and keeps only the digit characters,
            // dropping the point: 123.46 at dp 2 becomes 1.2346, giving the digits 12346.
            var digits = Math.Round(roundedToSF * Math.Pow(10, -leadDigit), displaySF - 1, MidpointRounding.AwayFromZero)
                .ToString(CultureInfo.InvariantCulture).Where(c => '0' <= c && c <= '9').ToArray();
            var lastNonZero = Array.FindLastIndex(digits, y => !('0' == y));
            var noLead = lastNonZero >= 0
                ? digits.Take(lastNonZero + 1).ToArray()
                : digits;

            // Trailing zeros cut above are padded back or truncated so exactly displaySF digits
            // remain.
            noLead = noLead.Length < displaySF
                         ? noLead.Concat(Enumerable.Repeat('0', displaySF - noLead.Length)).ToArray()
                         : noLead.Length == displaySF
                             ? noLead
                             : noLead.Take(displaySF).ToArray();

            char[] digitStr = noLead;
            var leadingPlaceholders = leadDigit - displaySF + 1; //How many leading zeros, represented as placeholders, we should insert digits, up to the decimal point
            // When leadDigit is below 0 the whole part is empty and later shows as "0". For a dp
            // of 0 or more it is the first leadDigit+1 digits; for a negative dp the digits are
            // followed by -dp zeros, so 1200 at dp -2 gives 12 then 00.
            var leadPlaceholders = leadDigit < 0
                                   ? new char[0]
                                   : leadingPlaceholders <= 0
                                       ? digitStr.Take(leadDigit + 1).ToArray()
                                       : digitStr.Concat(Enumerable.Repeat('0', leadingPlaceholders)).ToArray();

            // A fraction exists only for a positive dp. For example, 0.012 at dp 3 gives leadDigit
            // -2 and digits 12; TrimDigits prefixes one zero to make 012, and the result is 0.012.
            var trailingPlaceholders = leadingPlaceholders >= 0
                                       ? new char[0]
                                       : TrimDigits(leadDigit, displaySF, digitStr, leadingPlaceholders, null);

            /**Seperates whole component of number with a decimal point - unless one or other are empty*/

            var negativeString = x <= 0 ? "-" : "";
            // The sign is taken from the original x, not from the rounded value.
            return $"{negativeString}{(leadPlaceholders.Length == 0 ? "0" : new string(leadPlaceholders))}{(trailingPlaceholders.Length == 0 ? "" : "." + new string(trailingPlaceholders))}";
        }

        /**This creates a new char array, with zeroes representing trailing decimal places still required to meet
         *the decimal places required for our conversion*/

        internal static char[] TrimDigits(
            int highestDigitPlace,
            int sf,
            char[] digitsToDisplay,
            int lowestDigitPlace, Unit unitVar) =>
         highestDigitPlace >= -1
          ? digitsToDisplay.Skip(Math.Max(0, sf + lowestDigitPlace)).Take(sf - Math.Max(0, sf + lowestDigitPlace)).ToArray()
          : Enumerable.Repeat('0', -highestDigitPlace - 1).Concat(digitsToDisplay).ToArray();

        public static string displayDecimalPlaces(int dp, double x)
        {
            // Math.Round accepts only 0 to 15 digits, so a dp that pushes displaySF - 1 outside
            // that range ends in the catch branch.
            try
            {
                /**Required rounding operation for only dp correct decimal places*/
                var windowed = FloatUtils.roundToDp(dp, x);

                return windowed == 0d
                              ? displayZero(dp)
                              : FormatRounded(dp, x, windowed, null);
            }
            catch (Exception e)
            {
                Log.Exception(
                    e,
                    "displayDecimalPlaces error. dp: " + dp + " x: " + x);
                // Falls back to the unformatted value in the current culture.
                return x.ToString();
            }
        }
    }
}
