using JetBrains.Annotations;
using Languages;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;

namespace Infrastructure.Extensions {
    public static class StringExtensions {
        public static string Concatenate(this string arg1, string arg2, string separator = ", ") {
            // A null or empty arg2 returns arg1 unchanged, even when arg1 is null. A
            // whitespace-only arg2 is still joined.
            if (string.IsNullOrEmpty(arg2)) {
                return arg1;
            }

            if (!IsNullOrEmpty(arg1)) {
                return string.Join(separator, arg1, arg2);
            }

            return arg2;
        }
        /// <summary>
        /// Truncates a string to a max length.
        /// </summary>
        /// <param name="text">The original string</param>
        /// <param name="maxLength">The resulting truncated string</param>
        /// <param name="suffix">Suffix to add when truncation occurs. Suffix is included in the max length of the resulting string.</param>
        /// <returns></returns>
        public static string Truncate(this string text, int maxLength, string suffix = "...") {
            string result = text;

            if (maxLength <= 0)
                return result;

            // The suffix counts toward maxLength. When maxLength is at most the suffix length, the
            // text is returned untruncated.
            var maxAvailableLength = maxLength - suffix.Length;
            if (maxAvailableLength <= 0)
                return result;

            if (text != null && text.Length > maxLength) {
                // Example: "Hello world" with maxLength 8 keeps "Hello" and returns "Hello...".
                // TrimEnd can make the result shorter than maxLength.
                return text.Substring(0, maxAvailableLength).TrimEnd() + suffix;
            }
            return result;
        }

        /// <summary>
        /// Removes the first instance of a substring from a string
        /// </summary>
        /// <param name="source"></param>
        /// <param name="remove"></param>
        /// <returns></returns>
        public static string RemoveFirst(this string source, string remove) {
            // Ordinal match. An empty remove matches at index 0 and removes nothing.
            int index = source.IndexOf(remove, StringComparison.Ordinal);

            if (index >= 0) {
                return source.Remove(index, remove.Length);
            }

            return source;
        }

        public static string RemoveNewlines(this string source) {
            // Only the exact Environment.NewLine sequence is removed, so on Windows a lone "\n"
            // stays.
            return source.Replace(Environment.NewLine, string.Empty);
        }

        public static string RemoveLastNewline(this string source) {
            // The characters are trimmed as a set, so every trailing '\r' and '\n' goes, not just
            // one newline.
            return source.TrimEnd(Environment.NewLine.ToCharArray());
        }

        /// <summary>
        /// Determines whether [the specified string] [is not empty].
        /// </summary>
        /// <param name="source">The source.</param>
        /// <returns>
        ///  <c>true</c> if [the specified string] [is not empty]; otherwise, <c>false</c>.
        /// </returns>
        public static bool IsNotEmpty(this string source) {
            // Whitespace-only strings count as empty.
            return !string.IsNullOrEmpty(source) && !string.IsNullOrWhiteSpace(source);
        }
        
        public static string UrlEncodeIfValidUri(this string source) {
            Uri uri;
            
            // Relative strings and unknown schemes come back unchanged. AbsoluteUri returns the
            // escaped form.
            if (Uri.TryCreate(source, UriKind.Absolute, out uri)
                && UriParser.IsKnownScheme(uri.Scheme)) {
                return uri.AbsoluteUri;
            }

            return source;
        }

        public static string EnsureTrailingSlash(this string source) {
            // Several trailing slashes collapse to one, and an empty string becomes "/".
            return source.TrimEnd('/') + "/";
        }

        public static bool IsInt(this string source) {
            int i;
            // Parses with the current culture. Overflow returns false.
            return int.TryParse(source, out i);
        }
        /// <summary>
        /// Whether the inputValue contains a string, to do it in a culture-aware way.
        /// </summary>
        public static bool Contains(this string inputValue, string comparisonValue, StringComparison comparisonType) {
            // An empty comparisonValue matches at index 0, so the result is true.
            return inputValue.IndexOf(comparisonValue, comparisonType) != -1;
        }

        public static string FormatWith(this string value, params object[] parameters) {
            // Throws FormatException when a placeholder index exceeds the number of parameters.
            return string.Format(value, parameters);
        }

        /// <summary>
        /// Checks if two words are the same for automated processing, and expects technical values.
        /// Case-insensitive and culture-agnostic.
        /// </summary>
        public static bool TechnicalEquals(this string one, string two) {
            // Two nulls compare equal.
            return string.Equals(one, two, StringComparison.OrdinalIgnoreCase);
        }

        public static bool OrdinalEquals(this string one, string two) {
            return string.Equals(one, two, StringComparison.Ordinal);
        }

        /// <summary>
        /// Checks if two words are the same for human processing.
        /// Case-sensitive and culture-aware.
        /// </summary>
        public static bool CultureEquals(this string one, string two) {
            return one.CultureEquals(two, false);
        }

        /// <summary>
        /// Checks if two words are the same for human processing.
        /// Case-insensitive, and culture-aware.
        /// </summary>
        public static bool CultureEquals(this string one, string two, bool ignoreCase) {
            return string.Equals(one, two, ignoreCase ? StringComparison.CurrentCultureIgnoreCase : StringComparison.CurrentCulture);
        }

        /// <summary>
        /// Joins all non-empty strings in the given array.
        /// </summary>
        /// <param name="items">The items.</param>
        /// <param name="separator">The separator.</param>
        /// <returns>The joined string.</returns>
        public static string JoinNoEmpty(this string[] items, string separator) {
            // Whitespace-only items are kept. Only null and empty items are dropped.
            return string.Join(separator, items.Where(c => !string.IsNullOrEmpty(c)));
        }

        /// <summary>
        /// Convenience method that returns true if the string is null or empty
        /// </summary>
        /// <param name="s">The s.</param>
        /// <returns></returns>
        public static bool IsNullOrEmpty(this string s) {
            return string.IsNullOrEmpty(s);
        }
        /// <summary>
        /// Convenience method that returns true if the string is null or empty (non-printing chars)
        /// </summary>
        /// <param name="s">The s.</param>
        /// <returns></returns>
        public static bool IsNullOrWhiteSpace(this string s) {
            return string.IsNullOrWhiteSpace(s);
        }

        /// <summary>
        /// Speed optimized string repeat.
        /// </summary>
        /// <param name="value">String to be repeated.</param>
        /// <param name="repeatCount">Number of times to repeat string.</param>
        /// <returns>Repeated string.</returns>
        public static string RepeatString(this string value, int repeatCount) {
            if (value.Length == 1)
                return new string(value[0], repeatCount);
            
            var result = new StringBuilder(repeatCount * value.Length);
            while (repeatCount-- > 0) {
                result.Append(value);
            }
            
            return result.ToString();
        }

        public static string ConcatWith(this string value, params string[] values)
        {
            return value + string.Concat(values);
        }

        public static string OrdinalToLower(this string s) {
            // Uses invariant-culture casing.
            return s.ToLowerInvariant();
        }

        public static string CultureToLower(this string s) {
            return s.ToLower(CultureInfo.CurrentCulture);
        }

        /// <summary>
        /// Creates a non-translated string literal.
        /// </summary>
        /// <param name="me"></param>
        /// <returns></returns>
        [NotNull]
        public static FormattableString ToFormattable([NotNull] this string me) {
            me.ThrowIfNull(nameof(me));

            // Passing me as an argument means braces inside it are not read as placeholders.
            return FormattableStringFactory.Create("{0}", me);
        }

        /// <summary>
        /// Creates a non-translated string literal, or Empty when me is null or empty.
        /// </summary>
        /// <param name="me"></param>
        /// <returns></returns>
        [NotNull]
        public static FormattableString ToFormattableOrEmpty([CanBeNull] this string me) {
            // Null and empty both map to Language.Empty.
            return string.IsNullOrEmpty(me) ? Language.Empty : FormattableStringFactory.Create("{0}", me);
        }

        /// <summary>
        /// Creates a non-translated string literal. Identical to ToFormattable, but reads better at call site.
        /// </summary>
        /// <param name="me"></param>
        /// <returns></returns>
        [NotNull]
        public static FormattableString NonTranslated([NotNull] this string me) {
            return me.ToFormattable();
        }

        public static string TrimEnd(this string me, string toTrim) {
            me.ThrowIfNull(nameof(me));
            toTrim.ThrowIfNull(nameof(toTrim));

            // EndsWith with an empty string is always true, so without this return the loop would
            // never end.
            if (toTrim.Length == 0)
                return me;

            var result = me;
            // Removes every repeat: "a.b.b" trimmed of ".b" becomes "a". Matching is ordinal.
            while (result.Length > 0 && result.EndsWith(toTrim, StringComparison.Ordinal)) {
                result = result.Substring(0, result.Length - toTrim.Length);
            }
            return result;
        }

        public static string CoalesceStrings([NotNull] this IEnumerable<string> strings) {
            // Returns the first string that is not null or whitespace, or null when there is none.
            return strings.FirstOrDefault(s => s.IsNotEmpty());
        }
    }
}
