/*
 * Wraps the .NET standard format strings "N0", "N2", "P0", "P2" and "g" as extension methods for
 * display text. The signed variants reuse the plain ones and pass the result to Signed, which only
 * prepends a sign. ToRomanString is separate and works from two parallel tables.
 */
using System;
using System.Globalization;
using System.Text;

namespace Dravaza.WOTAssistant.Application.ViewModels
{
    /// <summary>
    /// Formats numbers and dates for display in the given culture, or in the current one when none
    /// is given. Percentages are fractions: 0.5 is shown as 50 %.
    /// </summary>
    internal static class CultureAwareExtensions
    {
        /// <summary>
        /// The tables are parallel: RomanValues[i] is the worth of RomanDigits[i]. They must stay
        /// in descending order and keep the subtractive pairs such as 900 and 4, or the greedy loop
        /// gives wrong numerals.
        /// </summary>
        private static readonly int[] RomanValues = { 1000, 900, 500, 400, 100, 90, 50, 40, 10, 9, 5, 4, 1 };
        private static readonly string[] RomanDigits = { "M", "CM", "D", "CD", "C", "XC", "L", "XL", "X", "IX", "V", "IV", "I" };

        public static string ToCultureAwareIntegerString(this long value, CultureInfo culture = null)
        {
            // N0 adds group separators: 1234567 gives "1,234,567" in en-US.
            return value.ToString("N0", culture ?? CultureInfo.CurrentCulture);
        }

        public static string ToCultureAwareRealString(this double value, CultureInfo culture = null)
        {
            return value.ToString("N2", culture ?? CultureInfo.CurrentCulture);
        }

        public static string ToCultureAwareIntegerPercentage(this double value, CultureInfo culture = null)
        {
            // P0 multiplies by 100 and rounds to a whole percent: 0.456 gives 46 with the
            // culture's percent symbol.
            return value.ToString("P0", culture ?? CultureInfo.CurrentCulture);
        }

        public static string ToCultureAwarePercentage(this double value, CultureInfo culture = null)
        {
            return value.ToString("P2", culture ?? CultureInfo.CurrentCulture);
        }

        public static string ToCultureAwareSignedIntegerString(this long value, CultureInfo culture = null)
        {
            // Zero is not positive, so 0 gives "0" with no sign, and -5 keeps the "-" that N0
            // writes.
            return Signed(value > 0, value.ToCultureAwareIntegerString(culture), culture);
        }

        public static string ToCultureAwareSignedRealString(this double value, CultureInfo culture = null)
        {
            // The sign is decided on the raw value, so 0.001 formats as "0.00" but still gets
            // "+0.00".
            return Signed(value > 0, value.ToCultureAwareRealString(culture), culture);
        }

        public static string ToCultureAwareSignedSimplePercentageString(this double value, CultureInfo culture = null)
        {
            return Signed(value > 0, value.ToCultureAwareIntegerPercentage(culture), culture);
        }

        public static string ToCultureAwareSignedPercentageString(this double value, CultureInfo culture = null)
        {
            return Signed(value > 0, value.ToCultureAwarePercentage(culture), culture);
        }

        public static string ToCultureAwareGeneralDateTime(this DateTime value, CultureInfo culture = null)
        {
            return value.ToString("g", culture ?? CultureInfo.CurrentCulture);
        }

        public static string ToCultureAwareGeneralDateTime(this DateTime? value, CultureInfo culture = null)
        {
            // A null date gives null, not an empty string.
            return value == null ? null : value.Value.ToCultureAwareGeneralDateTime(culture);
        }

        /// <summary>
        /// Vehicle tiers in roman numerals: 1 is "I", 10 is "X". Zero and negative values give an
        /// empty string.
        /// </summary>
        public static string ToRomanString(this int value)
        {
            // The loop is greedy: 14 takes "X" for 10, leaving 4, which matches "IV", so the
            // result is "XIV".
            var builder = new StringBuilder();
            for (int i = 0; i < RomanValues.Length; i++)
            {
                for (; value >= RomanValues[i]; value -= RomanValues[i])
                {
                    builder.Append(RomanDigits[i]);
                }
            }

            return builder.ToString();
        }

        /// <summary>
        /// Negative numbers already carry their sign; positive ones get the culture's plus sign.
        /// </summary>
        private static string Signed(bool isPositive, string formatted, CultureInfo culture)
        {
            // A null culture resolves here as in the format calls, so the sign and the digits come
            // from the same culture.
            return isPositive ? (culture ?? CultureInfo.CurrentCulture).NumberFormat.PositiveSign + formatted : formatted;
        }
    }
}
