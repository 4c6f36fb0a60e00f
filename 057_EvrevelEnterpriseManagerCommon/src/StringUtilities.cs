using System.Text;

namespace Evrevel.Enterprise.Manager.Common
{
    /// <summary>String helpers of the converter.</summary>
    public static class StringUtilities
    {
        /// <summary>Drops every white-space character.</summary>
        public static string RemoveWhitespace(string input)
        {
            StringBuilder sb = new StringBuilder(input.Length);
            foreach (char c in input)
            {
                if (!char.IsWhiteSpace(c))
                    sb.Append(c);
            }
            return sb.ToString();
        }
    }
}
