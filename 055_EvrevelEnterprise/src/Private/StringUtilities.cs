/*
 * Drops each char that Char.IsWhiteSpace accepts, e.g. " a b\t" becomes "ab"; a null input throws.
 */
using System;
using System.Text;
using Evrevel.Enterprise;

namespace Evrevel.Enterprise.Private
{
	internal abstract class StringUtilities
	{
		internal static string RemoveWhitespace( string input )
		{
			StringBuilder sb = new StringBuilder(input.Length);

			foreach (char c in input)
			{
				if (!Char.IsWhiteSpace(c))
				{
					sb.Append(c);
				}
			}

			return sb.ToString();
		}
	}
}
