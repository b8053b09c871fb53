/*
 * Turns text received from the device into numbers: eight-digit hex words become single-precision
 * floats by reusing their bits, and delimited text becomes float or double lists. Decimal parsing
 * goes through FloatFormatProvider, which accepts the '1.#QNAN' and '1.#INF' spellings alongside
 * ordinary invariant-culture numbers, and the list parsers rewrite 'NaN' into that spelling first.
 * ValidateDecimal is a separate step that can be applied to text before it is parsed.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace SolviZa.Common
{
    /// <summary>
    /// Conversions of strings received from the device to numbers.
    /// </summary>
    internal static class Conversion
    {
        /// <summary>
        /// Eight hex digits carry 32 bits, the size of one float.
        /// </summary>
        private const int floatHexLen = 8;
        public const string Delimiter = ";";

        /// <summary>
        /// These two fields are shared mutable state: assigning either one changes ValidateDecimal
        /// for every caller.
        /// </summary>
        public static string BannedDecimalSeparator = ",";
        public static string AllowedDecimalSeparator = CultureInfo.InvariantCulture.NumberFormat.NumberDecimalSeparator;

        /// <summary>
        /// The invariant format is read-only, so its symbols can't be set in place; a writable
        /// clone is built on every get, which also means callers never share an instance.
        /// </summary>
        public static IFormatProvider FloatFormatProvider
        {
            get
            {
                NumberFormatInfo format = (NumberFormatInfo)CultureInfo.InvariantCulture.NumberFormat.Clone();
                format.NaNSymbol = "1.#QNAN";
                format.PositiveInfinitySymbol = "1.#INF";
                format.NegativeInfinitySymbol = "-1.#INF";
                return format;
            }
        }

        /// <summary>
        /// Parses the text as an unsigned hex integer and reads its four bytes back as a float,
        /// both in machine byte order, so this is a pure bit reuse: '3F800000' gives 1.0. Null,
        /// non-hex text or a value above FFFFFFFF lands in the catch and returns NaN instead of
        /// throwing.
        /// </summary>
        public static float HexStringToFloat(string hexString)
        {
            try
            {
                return BitConverter.ToSingle(BitConverter.GetBytes(uint.Parse(hexString, NumberStyles.AllowHexSpecifier)), 0);
            }
            catch
            {
                return float.NaN;
            }
        }

        /// <summary>
        /// Cuts the text into pieces at every index divisible by 8. A length of 20 gives pieces at
        /// 0, 8 and 16, and the last has only 4 characters, which are parsed as a smaller integer
        /// and not padded. An empty string gives an empty list, and a null string throws from
        /// Select.
        /// </summary>
        public static List<float> HexStringToFloatList(string hexString)
        {
            return hexString
                .Select((x, i) => i)
                .Where(i => i % floatHexLen == 0)
                .Select(i => HexStringToFloat(hexString.Substring(i, hexString.Length - i >= floatHexLen ? floatHexLen : hexString.Length - i)))
                .ToList();
        }

        /// <summary>
        /// Null returns null and an empty string returns an empty list. StringSplitOptions.None
        /// keeps empty pieces, so '1;;2' or a trailing ';' makes float.Parse throw. '1.5;NaN'
        /// becomes '1.5;1.#QNAN' and parses to 1.5 and NaN.
        /// </summary>
        public static List<float> DelimitedStringToFloatList(string floatString, string delimiter = Delimiter)
        {
            if (floatString != null)
            {
                floatString = floatString.Replace("NaN", "1.#QNAN");
            }
            if (floatString == null)
            {
                return null;
            }
            if (floatString.Length == 0)
            {
                return new List<float>();
            }
            return floatString.Split(new[] { delimiter }, StringSplitOptions.None)
                .Select(x => float.Parse(x, NumberStyles.Any, FloatFormatProvider))
                .ToList();
        }

        /// <summary>
        /// Same rules as DelimitedStringToFloatList, at double precision.
        /// </summary>
        public static List<double> DelimitedStringToDoubleList(string doubleString, string delimiter = Delimiter)
        {
            if (doubleString != null)
            {
                doubleString = doubleString.Replace("NaN", "1.#QNAN");
            }
            if (doubleString == null)
            {
                return null;
            }
            if (doubleString.Length == 0)
            {
                return new List<double>();
            }
            return doubleString.Split(new[] { delimiter }, StringSplitOptions.None)
                .Select(x => double.Parse(x, NumberStyles.Any, FloatFormatProvider))
                .ToList();
        }

        /// <summary>
        /// Despite the name, this yields a double; it returns false and sets number to 0 when the
        /// text doesn't parse.
        /// </summary>
        public static bool ParseFloat(string value, out double number)
        {
            return double.TryParse(value, NumberStyles.Any, FloatFormatProvider, out number);
        }

        /// <summary>
        /// NumberStyles.Any allows group separators, and the invariant group separator is a comma,
        /// so '1,5' parsed unchanged reads as 15. With the default fields this step turns it into
        /// '1.5'. Null is returned unchanged.
        /// </summary>
        public static string ValidateDecimal(string fString)
        {
            if (fString != null && fString.IndexOf(BannedDecimalSeparator) >= 0)
            {
                fString = fString.Replace(BannedDecimalSeparator, AllowedDecimalSeparator);
            }
            return fString;
        }
    }
}
