/*
 * Copies a string without any character Char.IsWhiteSpace accepts, such as spaces, tabs and line
 * breaks; null input throws.
 */
using System;
using System.Text;

namespace Evrevel.Enterprise.Private
{
	abstract class StringUtilities
	{
		internal static string RemoveWhitespace(string input)
		{
			StringBuilder val = new StringBuilder(input.Length);
			foreach (char c in input)
			{
				if (!Char.IsWhiteSpace(c))
				{
					val.Append(c);
				}
			}
			return val.ToString();
		}
	}
}
