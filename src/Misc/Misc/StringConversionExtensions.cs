/*
 * Extension methods that turn text, a char or any object's ToString output into numbers through
 * clsMisc.Val. Val reads only a leading run of digits, spaces and one point, so non-numeric text
 * gives 0.
 */
#region

using System;

#endregion

namespace Misc.Misc
{
    public static class StringConversionExtensions
    {
        public static double ToDouble(this string value)
        {
            return clsMisc.Val(value);
        }

        public static double ToDouble(this Object value)
        {
            return clsMisc.Val(value.ToString());
        }

        public static double ToDouble(this char value)
        {
            return clsMisc.Val(value.ToString());
        }

        public static long ToLong(this string value)
        {
            long num = 0;
            long.TryParse(clsMisc.Val(value).ToString(), out num);
            return num;
        }

        public static int ToInt(this string value)
        {
            int num = 0;
            // The double is formatted back to text and parsed as an integer, so "7.5" becomes 7.5,
            // then "7.5", which fails to parse, and ToInt gives 0. ToLong and ToDecimal take the
            // same path.
            Int32.TryParse(clsMisc.Val(value).ToString(), out num);
            return num;
        }

        public static decimal ToDecimal(this string value)
        {
            decimal num = 0;
            Decimal.TryParse(clsMisc.Val(value).ToString(), System.Globalization.NumberStyles.Float, null, out num);
            return num;
        }
    }
}
