using System;

namespace cyriLia.Certificati.Core
{
    public static class StringExtensions
    {
        public static bool ContainsIgnoreCase(this string value, string text)
        {
            return value.IndexOf(text, StringComparison.OrdinalIgnoreCase) >= 0;
        }

        /// <summary>
        /// Two nulls are equal; null and a string are not.
        /// </summary>
        public static bool EqualsIgnoreCase(this string value, string other)
        {
            return string.Equals(value, other, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// The last count characters, or the whole string when it is shorter: "120201" gives "201".
        /// </summary>
        public static string LastChars(this string value, int count)
        {
            return value.Length <= count ? value : value.Substring(value.Length - count);
        }

        /// <summary>
        /// Replaces each of the old values with the new value (removes them by default); null stays
        /// null.
        /// </summary>
        public static string Replace(this string value, string[] oldValues, string newValue = "")
        {
            if (value == null)
            {
                return null;
            }

            foreach (var oldValue in oldValues)
            {
                value = value.Replace(oldValue, newValue);
            }

            return value;
        }
    }
}
