/*
 * Small string utilities: joining while skipping empty items, one line per string, and a braced
 * array text format. StringArrayToString writes each element as "{item}" inside an outer pair of
 * braces. StringToStringArray strips the outer braces and hands the rest to the recursive Parse.
 */
#pragma warning disable
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Infrastructure.Helpers
{
    public static class StringHelper
    {
        [Obsolete("Only for use in Vulcan")]
        public static string StringArrayToString(string[] array)
        {
            // Null and empty arrays both give an empty string, not "{}".
            if (array == null || array.Length == 0)
            {
                return string.Empty;
            }

            StringBuilder buffer = new StringBuilder();

            buffer.Append("{");
            foreach (string c in array)
            {
                buffer.Append("{");
                buffer.Append(c);
                buffer.Append("}");
            }
            buffer.Append("}");

            return buffer.ToString();
        }

        [Obsolete("Only for use in Vulcan")]
        public static string[] StringToStringArray(string value)
        {
            if (value == null)
            {
                return new string[0];
            }

            value = value.Trim();
            // Only text wrapped in an outer brace pair after trimming is parsed; anything else
            // returns null, while null input returns an empty array.
            if (value.StartsWith("{", StringComparison.Ordinal) && value.EndsWith("}", StringComparison.Ordinal))
            {
                ArrayList list = new ArrayList();
                // For example, "{{a}{}{b}}" passes "{a}{}{b}", which gives "a", "", "b". The input
                // "{}" leaves an empty inner string, which fails Parse's first check and throws
                // FormatException.
                Parse(value.Substring(1, value.Length - 2), 0, list);

                string[] result = new string[list.Count];
                for (int i = 0; i < list.Count; i++)
                {
                    result[i] = (string)list[i];
                }
                return result;
            }

            return null;
        }

        public static string JoinNoEmpty(string separator, params string[] items)
        {
            // Null and empty items are dropped before joining, so no doubled separators appear.
            return string.Join(separator, items.Where(c => !string.IsNullOrEmpty(c)));
        }

        /// <summary>
        /// One line per string, for a message box.
        /// </summary>
        public static string BuildMultilineString(this IEnumerable<string> lines)
        {
            return string.Join(Environment.NewLine, lines);
        }


            
        /// <summary>
        /// Reads one "{...}" element starting exactly at startIndex, then recurses past its closing
        /// brace. Any text between elements, such as "{a}x{b}", makes the next call find no brace
        /// at its start and throw.
        /// </summary>
        private static void Parse(string value, int startIndex, ArrayList values)
        {
            if (value.IndexOf('{', startIndex) == startIndex)
            {
                int endIndex = value.IndexOf('}', startIndex + 1);
                if (endIndex >= 0)
                {
                    // Adjacent braces mean an empty element.
                    if (startIndex == endIndex - 1)
                    {
                        values.Add(string.Empty);
                    }
                    else
                    {
                        values.Add(value.Substring(startIndex + 1, endIndex - startIndex - 1));
                    }

                    // Recursion stops when the closing brace is the last character of the value.
                    if (endIndex < value.Length - 1)
                    {
                        Parse(value, endIndex + 1, values);
                    }

                    return;
                }
            }
            // This is reached when there is no brace at startIndex or no closing brace after it.
            throw new FormatException("String containing a converted string array has bad format: '" + value + "'");
        }
    }
}
