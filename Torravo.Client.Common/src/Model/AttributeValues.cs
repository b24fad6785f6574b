/*
 * Extension reads of a parsed message's numbered attributes, plus the formatting that the model
 * classes use when writing them. Both directions use the invariant culture, so a '.' decimal point
 * and no group separators are expected on the wire.
 */
using System.Collections.Generic;
using System.Globalization;

namespace Torravo.Client.Common.Model
{
    /// <summary>
    /// Reads and writes attribute values in the invariant culture. An absent or empty attribute
    /// reads as null or 0.
    /// </summary>
    public static class AttributeValues
    {
        public static string Text(this Dictionary<int, string> attributes, int number)
        {
            string value;
            // A present but empty value also counts as absent, so "720=" reads as null. Int and
            // Float build on this to return 0.
            return attributes.TryGetValue(number, out value) && value.Length > 0 ? value : null;
        }

        public static int Int(this Dictionary<int, string> attributes, int number)
        {
            string value = attributes.Text(number);
            // int.Parse throws on text such as "1.5" or on overflow, rather than returning 0.
            return value == null ? 0 : int.Parse(value, CultureInfo.InvariantCulture);
        }

        public static float Float(this Dictionary<int, string> attributes, int number)
        {
            string value = attributes.Text(number);
            return value == null ? 0f : float.Parse(value, CultureInfo.InvariantCulture);
        }

        public static string Format(float value)
        {
            // The "R" format writes enough digits for float.Parse to give back the same value; for
            // example, 0.35f is written as "0.35".
            return value.ToString("R", CultureInfo.InvariantCulture);
        }

        public static string Format(int value)
        {
            return value.ToString(CultureInfo.InvariantCulture);
        }
    }
}
