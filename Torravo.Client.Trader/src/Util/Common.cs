using System;

namespace Torravo.Client.Trader.Util
{
    /// <summary>
    /// Number and date formatting shared by the views. Every formatted number parses back with
    /// float.Parse.
    /// </summary>
    public static class Common
    {
        /// <summary>
        /// Fixed decimals, rounded: 12.345 gives "12.35", 15 gives "15.00".
        /// </summary>
        public static string FormatToData(double value, int decimalNum = 2)
        {
            return value.ToString("F" + decimalNum);
        }

        public static string FormatToPrice(double value, int decimalNum)
        {
            return FormatToData(value, decimalNum);
        }

        /// <summary>
        /// A rise carries "+" and a fall "-", which the change colour converter reads; a range is
        /// a percentage and ends with "%".
        /// </summary>
        public static string FormatNumberOrRange(float value, bool isRange, int decimalNum)
        {
            string text = (value > 0 ? "+" : "") + FormatToData(value, decimalNum);
            return isRange ? text + "%" : text;
        }

        /// <summary>
        /// The last weekday before the given day: a Monday gives the Friday before.
        /// </summary>
        public static DateTime GetLastWorkday(DateTime now)
        {
            DateTime day = now.Date.AddDays(-1);
            while (day.DayOfWeek == DayOfWeek.Saturday || day.DayOfWeek == DayOfWeek.Sunday)
                day = day.AddDays(-1);
            return day;
        }

        /// <summary>
        /// Drops the trailing zeros of a decimal text: "0.1000" gives "0.1", "5.00" gives "5".
        /// </summary>
        public static string TrimTrailingZeros(string value)
        {
            if (value == null || value.IndexOf('.') < 0)
                return value;
            return value.Trim().TrimEnd('0').TrimEnd('.');
        }

        /// <summary>
        /// Drops the float noise of a price computed by subtraction: 3521 - 1 gives "3520".
        /// </summary>
        public static string DropFloatNoise(float value)
        {
            return value.ToString();
        }
    }
}
