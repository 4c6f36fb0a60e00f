/*
 * Rewrites each ampersand sequence of a string as a numeric character reference and copies other
 * characters unchanged.
 */
namespace Frontend.WPF.Xml
{
    using System;
    using System.Net;
    using System.Text;

    public static class XmlUtil
    {
        public static string XmlEncode(this string input)
        {
            StringBuilder builder = new StringBuilder(input.Length); 

            for (int i = 0; i < input.Length; i++)
            {
                if (input[i] == '&')
                {
                    int indexOfAmpt = i;
                    // Searches from the ampersand to the next semicolon anywhere later in the
                    // string.
                    var indexOfSemicolon = input.IndexOf(';', indexOfAmpt);
                    if (indexOfSemicolon < 0)
                    {
                        // An ampersand with no later semicolon becomes &#38;.
                        builder.Append("&#" + (int)'&' + ";");
                        continue;
                    }
                    // Only the first decoded character is kept, so "&amp;" decodes to "&" and is
                    // written as "&#38;".
                    int charCode = WebUtility.HtmlDecode(input.Substring(indexOfAmpt, indexOfSemicolon - indexOfAmpt + 1))[0];
                    // For example, "a &lt; b" becomes "a &#60; b".
                    builder.Append("&#" + charCode + ";");
                    // Jumps to the semicolon; the loop's increment then moves past it.
                    i = indexOfSemicolon;
                }
                else
                {
                    builder.Append(input[i]);
                }
            }

            return builder.ToString();
        }
    }
}
