/*
 * Formats and parses values for the runtime. The Transform overloads pass a picture string through
 * SplitPicture, which turns an "@" prefix into TransformFunc flags and returns the template that
 * follows. Dates, logicals and strings are formatted directly, while numbers go through
 * TransformNumeric. Val parses text with a lazily built, cached regex. The Str helpers build
 * fixed-width numbers: FormatLongDecimals chooses FormatLong or FormatFloat, and FormatFloat runs
 * FormatFixedPoint, then AlignNumber, then ToScientific when State.Science is set. DecimalSep,
 * ThousandSep and Science are read from Vulcan.Runtime.State, and ToScientific changes DecimalSep
 * for the length of its run and restores it afterwards.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Security.Permissions;
using System.Text;
using System.Windows.Forms;
using Vulcan;
using System.Text.RegularExpressions;
using Vulcan.Runtime;
namespace VulcanRTFuncs
{
	/// <summary>This class contains the functions of the VulcanRT Run-Time library that are global (file scope) functions.</summary>
	public sealed partial class Functions
	{
		// Methods
        #region Transform
        internal static string SplitPicture(string cPicture, ref TransformFunc nPicFunc)
		{
			string picture;
			char flagChar;
            int pictureLen;
			string template = "";
            template = "";
            pictureLen = cPicture.Length;
			// The flags are reset before any parsing, so the caller's incoming nPicFunc value
			// never carries into the result.
			nPicFunc = TransformFunc.None;
			// Only a picture that starts with '@' and is longer than one character carries
			// function flags; any other picture, including "@" alone, is returned whole as the
			// template with flags None.
			if ((pictureLen <= 1) || (cPicture[0] != '@'))
			{
				picture = cPicture;
				return picture;
			}
			// Flag letters are read case-insensitively up to the first whitespace, and everything
			// after that single whitespace character is the template; "@R 999" gives NonTemplate
			// and "999", while "@!" ends the loop without whitespace and gives an empty template.
			for (int pos = 1; pos <= (pictureLen - 1); pos++)
			{
				flagChar = cPicture[pos];
				if (! char.IsWhiteSpace(flagChar))
				{
					if ((flagChar == 'B') || (flagChar == 'b'))
					{
						nPicFunc |= TransformFunc.Left;
					}
					else if ((flagChar == 'C') || (flagChar == 'c'))
					{
						nPicFunc |= TransformFunc.Credit;
					}
					else if ((flagChar == 'D') || (flagChar == 'd'))
					{
						nPicFunc |= TransformFunc.Date;
					}
					else if ((flagChar == 'E') || (flagChar == 'e'))
					{
						nPicFunc |= TransformFunc.British;
					}
					else if ((flagChar == 'R') || (flagChar == 'r'))
					{
						nPicFunc |= TransformFunc.NonTemplate;
					}
					else if ((flagChar == 'X') || (flagChar == 'x'))
					{
						nPicFunc |= TransformFunc.Debit;
					}
					else if ((flagChar == 'Z') || (flagChar == 'z'))
					{
						nPicFunc |= TransformFunc.ZeroBlank;
					}
					else if (flagChar == '(')
					{
						nPicFunc |= TransformFunc.ParenLeft;
					}
					else if (flagChar == ')')
					{
						nPicFunc |= TransformFunc.ParenRight;
					}
					else if (flagChar == '!')
					{
						nPicFunc |= TransformFunc.Upper;
					}
					else if ((flagChar == 'Y') || (flagChar == 'y'))
					{
						nPicFunc |= TransformFunc.YesNo;
					}
					// Characters that match no flag are skipped without effect.
					continue;
				}
				if (pos + 1 < pictureLen)
				{
					template = cPicture.Substring(pos + 1);
				}
				picture = template;
				return picture;
			}
			picture = template;
			return picture;
		}
		/// <summary>Format VODate values.</summary>
		/// <param name="dValue">The VODate value to format</param>
		/// <param name="cPicture">Transform function/picture to format the VODate value.</param>
		public static string Transform(__VODate dValue, string cPicture)
		{
			TransformFunc nPicFunc = TransformFunc.None;
			string result = "";
			DateTime time;
            string format = "";
			// Only the flags matter here; the template returned by SplitPicture is discarded.
			SplitPicture(cPicture, ref nPicFunc);
			// This is an equality test, not a bit test, so a picture that combines @D or @E with
			// another flag falls through to the final DToC call.
			if (nPicFunc == TransformFunc.Date)
			{
				result = DToC(dValue);
				return result;
			}
			if (nPicFunc == TransformFunc.British)
			{
				time = dValue.ToDateTime();
				// SetCentury selects a four-digit or two-digit year for the British day/month
				// order.
				if (SetCentury())
				{
					format = "dd/MM/yyyy";
				}
				else
				{
					format = "dd/MM/yy";
				}
				result = time.ToString(format);
				return result;
			}
			result = DToC(dValue);
			return result;
		}

		/// <summary>Format LOGIC values.</summary>
		/// <param name="lValue">The logical value</param>
		/// <param name="cPicture">Transform function/picture to format the logical value.</param>
		public static string Transform(bool lValue, string cPicture)
		{
			TransformFunc nPicFunc = TransformFunc.None;
			bool slotFilled = false;
			string template = "";
			string result = "";
			template = SplitPicture(cPicture, ref nPicFunc);
			// With no template, @Y defaults to "Y" (Y/N output) and anything else to "L" (T/F
			// output).
			if (template == "")
			{
				if (nPicFunc == TransformFunc.YesNo)
				{
					template = "Y";
				}
				else
				{
					template = "L";
				}
			}

			System.Text.StringBuilder builder;
			int picLen;
			// With @R, every template character is kept and only the first L or Y slot receives
			// the value; for "@R [L]" and true the result is "[T]", and any later L or Y slot
			// becomes a blank.
			if (nPicFunc == TransformFunc.NonTemplate)
			{
				int pos;
				picLen = template.Length;
				builder = new StringBuilder(picLen);
				picLen--;
				pos = 0;
				while (pos <= picLen)
				{
					char pictureChar = template[pos];
					if ((pictureChar == 'L') || (pictureChar == 'l'))
					{
						builder.Append((char)(! slotFilled ? (lValue ? 'T' : 'F') : ' '));
						slotFilled = true;
					}
					else if ((pictureChar == 'Y') || (pictureChar == 'y'))
					{
						builder.Append((char)(! slotFilled ? (lValue ? 'Y' : 'N') : ' '));
						slotFilled = true;
					}
					else
					{
						builder.Append(pictureChar);
					}
					pos++;
				}
				result = builder.ToString();
				return result;
			}
			// Without @R only the first template character counts; Y, or L combined with @Y, gives
			// Y/N, L gives T/F, and any other character is returned as is, so template "X" yields
			// "X".
			char first = template[0];
			if (((first == 'Y') || (first == 'y')) || ((nPicFunc == TransformFunc.YesNo) && ((first == 'L') || (first == 'l'))))
			{
				result = ! lValue ? "N" : "Y";
				return result;
			}
			if ((first == 'L') || (first == 'l'))
			{
				result = ! lValue ? "F" : "T";
				return result;
			}
			result = first.ToString();
			return result;
		}

		/// <summary>Format FLOAT values.</summary>
		/// <param name="nValue">The float value</param>
		/// <param name="cPicture">Transform function/picture to format the float value.</param>
		public static string Transform(__VOFloat nValue, string cPicture)
		{
			return TransformNumeric(nValue, cPicture);
		}

		/// <summary>Format STRING values.</summary>
		/// <param name="c">The string to format</param>
		/// <param name="cPicture">Transform function/picture to format c.</param>
		public static string Transform(string c, string cPicture)
		{
			TransformFunc nPicFunc = TransformFunc.None;
			string template = "";
			string formatted = "";
			string templateChar = "";
			template = SplitPicture(cPicture, ref nPicFunc);
			// The @! flag upper-cases the whole input before templating, which is separate from
			// the per-position '!' template character.
			if ((nPicFunc & TransformFunc.Upper) == TransformFunc.Upper)
			{
				c = c.ToUpper();
			}


            int k;
            int templ = template.Length;
			if (templ == 0)
			{
				formatted = c;
			}
			else
			{
				// The input is brought to the template length with Pad before SubStr reads it
				// position by position.
				c = Functions.Pad(c, templ);
				formatted = "";
				// Both counters are 1-based because SubStr takes 1-based positions.
				int inputPos = 1;
				k = 1;
				while (k <= templ)
				{
					templateChar = Functions.SubStr(template, k, 1);
					if (templateChar == "!")
					{
						formatted = string.Concat(new object[] { formatted, Functions.SubStr(c, inputPos, 1).ToUpper() });
						inputPos++;
					}
					else if (Functions.InStr(templateChar, "ANX9#"))
					{
						formatted = formatted + Functions.SubStr(c, inputPos, 1);
						inputPos++;
					}
					else
					{
						// A literal also consumes an input character unless @R is set; for "123"
						// and template "(999)" the output is "(23 )", while "@R (999)" gives
						// "(123)".
						formatted = formatted + templateChar;
						if ((nPicFunc & TransformFunc.NonTemplate) != TransformFunc.NonTemplate)
						{
							inputPos++;
						}
					}
					k++;
				}
			}
			return formatted;
		}

		/// <summary>Format USUAL values.</summary>
		/// <param name="expr">The expression to format (can be any supported VO type).</param>
		/// <param name="picture">Transform function/picture to format expr.</param>
		public static string Transform(__Usual expr, string picture)
		{
            string resultstr;
            __Usual result;
            // Types are tested in this order, and an object is only accepted when it exposes a
            // TRANSFORM method, which then does the formatting itself.
            if (expr.IsNumeric)
			{
				result = TransformNumeric(expr, picture);
				resultstr = (string) result;
				return resultstr;
			}
			if (expr.IsDate)
			{
				result = Transform((__VODate) expr, picture);
				resultstr = (string) result;
				return resultstr;
			}
			if (expr.IsLogic)
			{
				result = Transform((bool) expr, picture);
				resultstr = (string) result;
				return resultstr;
			}
			if (expr.IsString)
			{
				result = Transform((string) expr, picture);
				resultstr = (string) result;
				return resultstr;
			}
			if (expr.IsNil)
			{
				result = "";
				resultstr = (string) result;
				return resultstr;
			}
			if ((expr.IsObject && IsMethod(__Usual.ToObject(expr), "TRANSFORM")))
			{
				result = Send(expr, new __Symbol("TRANSFORM"), picture);
				resultstr = (string) result;
				return resultstr;
			}
			// Any other type, for example a symbol or an array, raises an argument error that
			// carries the value.
			throw Error.ArgumentError("VULCANRTFUNCS.FUNCTIONS:TRANSFORM", "expr", 1, SR.GetString("InvalidArgType"), new __Array(new __Usual[] { expr }));
		}
		/// <summary>
		/// Numeric Transform core. It counts integer digits (intDigits) and decimal digits (decDigits) from
		/// the picture, formats the value through a .NET pattern built from those counts, then lays
		/// the digits back into the original picture from right to left. Literals are kept and
		/// commas become thousand separators.
		/// </summary>
		internal static string TransformNumeric(__Usual nValue, string cPicture)
		{
			TransformFunc nPicFunc = TransformFunc.None;
			int intDigits = 0;
			int decDigits = 0;
			bool isFloat = false;
			string template = "";
			StringBuilder builder;
			string pattern = "";
			string text = "";
			bool inIntegerPart;
			char thousandSep;
			char decimalSep;
			bool british;
			char pictureChar;
			string intText = "";
			int lastPos;
			int textPos;
			int pos;
			// Type 22 is treated as the integer path and formatted through Int64. All other
			// numerics are converted to a float, and isFloat records that.
			bool isInt64 = UsualType(nValue) == (uint)Vulcan.UsualType.INT64;
			if (! isInt64)
			{
				nValue = (__VOFloat)nValue;
				isFloat = true;
			}
			// The separators are read from runtime state on every call, so a change to the
			// settings takes effect on the next Transform.
			decimalSep = (char) Vulcan.Runtime.State.DecimalSep;
			thousandSep = (char) Vulcan.Runtime.State.ThousandSep;
			pattern = SplitPicture(cPicture, ref nPicFunc);
			british = (nPicFunc & TransformFunc.British) == TransformFunc.British;
			if ((nPicFunc & TransformFunc.Date) == TransformFunc.Date)
			{
				// With @D the date format becomes a digit mask, so "MM/DD/YYYY" turns into
				// "##/##/####".
				pattern = GetDateFormat().ToUpper().Replace('D', '#').Replace('M', '#').Replace('Y', '#');
			}
			if (pattern.Length == 0)
			{
				// With no template the width is 10 digit places, or 20 when the value is at least
				// 10000000000, followed by a 9 for each decimal the float carries.
				pattern = new string('#', (nValue >= 10000000000L) ? 20 : 10);
				if (isFloat)
				{
					if (((__VOFloat) nValue).Decimals != 0)
					{
						pattern = pattern+ "."+ new string('9', ((__VOFloat) nValue).Decimals);
					}
				}
				template = pattern;
			}
			template = pattern;
			inIntegerPart = true;
			int upper = pattern.Length - 1;
			pos = 0;
			// Digit placeholders before the first '.' count as integer digits and those after it
			// as decimals; a second '.' is counted as one more decimal place, and commas and
			// literals are not counted.
			while (pos <= upper)
			{
				pictureChar = pattern[pos];
				if (((pictureChar == '9') || (pictureChar == '#')) || ((pictureChar == '*') || (pictureChar == '$')))
				{
					if (inIntegerPart)
					{
						intDigits++;
					}
					else
					{
						decDigits++;
					}
				}
				else if (pictureChar == '.')
				{
					if (inIntegerPart)
					{
						inIntegerPart = false;
					}
					else
					{
						decDigits++;
					}
				}
				pos++;
			}
			// The counts become a .NET custom format; for "9,999.99" that is 4 integer and 2
			// decimal digits, giving "###0.00".
			builder = new StringBuilder(intDigits + decDigits + 1);
			if (intDigits != 0)
			{
				builder.Append('#', intDigits - 1);
				builder.Append('0');
			}
			if (!inIntegerPart)
			{
				builder.Append('.');
			}
			if (decDigits != 0)
			{
				builder.Append('0', decDigits);
			}
			pattern = builder.ToString();
			bool overflow;
			// The value is rounded to the picture's decimals before the integer-width check, so
			// rounding that adds a digit (9.996 into "9.99") is caught as overflow.
			__VOFloat nV = (__VOFloat) Round(nValue, decDigits);
			if (nV == new __VOFloat(0.0, 0, 1))
			{
				intText = Str(nV, intDigits, 0);
				overflow = intText.IndexOf('*') > -1;
			}
			else if (nV < new __VOFloat(0.0, 0, 1))
			{
				// A negative value needs one integer place for the '-', so one place always
				// overflows and otherwise only intDigits - 1 places are left for the magnitude.
				if (intDigits <= 1)
				{
					overflow = true;
				}
				else
				{
					nV = (__VOFloat) (-nV.CastToInt64());
					intText = Str(nV, intDigits - 1, 0);
					overflow = intText.IndexOf('*') > -1;
				}
			}
			else
			{
				nV = (__VOFloat) nV.CastToInt64();
				intText = Str(nV, intDigits, 0);
				overflow = intText.IndexOf('*') > -1;
			}
			if (overflow)
			{
				// On overflow every digit place becomes '*' and the '.' stays in position.
				text = pattern.Replace('#', '*').Replace('0', '*');
			}
			else if (isInt64)
			{
				text = ((Int64) nValue).ToString(pattern);
			}
			else
			{
				text = ((double) ((__VOFloat) nValue)).ToString(pattern);
			}
			// @Z blanks a zero value completely; for a float with magnitude below one only the
			// integer part is blanked, and a '-' is kept just before the separator.
			if (!overflow && ((nPicFunc & TransformFunc.ZeroBlank) == TransformFunc.ZeroBlank))
			{
				if (nValue == 0)
				{
					text = new string(' ', text.Length);
				}
				else if (isFloat && (Math.Abs(((__VOFloat) nValue).Value) < 1.0))
				{
					pos = text.IndexOf(decimalSep);
					if (pos == -1)
					{
						text = new string(' ', text.Length);
					}
					else if ((text.IndexOf("-") != -1) && (pos >= 2))
					{
						text = new string(' ', pos - 2) + "- " + text.Substring(pos);
					}
					else
					{
						text = new string(' ', pos) + text.Substring(pos);
					}
				}
			}
			// The formatted text is laid back into the template from right to left; for 1234.5 and
			// "9,999.99", text "1234.50" fills the places and the comma takes ThousandSep, giving
			// "1,234.50".
			lastPos = template.Length - 1;
			builder = new StringBuilder(lastPos + 1);
			textPos = text.Length - 1;
			pos = lastPos;
			while (pos >= 0)
			{
				pictureChar = template[pos];
				if (((pictureChar == '9') || (pictureChar == '#')) || (((pictureChar == '*') || (pictureChar == '$')) || (pictureChar == '.')))
				{
					// Once the text runs out, '*' and '$' places repeat their own character, as
					// fill to the left of the number, and other places become blanks.
					if (textPos >= 0)
					{
						if (british && (pictureChar == '.'))
						{
							builder.Insert(0, ',');
						}
						else
						{
							builder.Insert(0, text[textPos]);
						}
					}
					else if ((pictureChar == '*') || (pictureChar == '$'))
					{
						builder.Insert(0, pictureChar);
					}
					else
					{
						builder.Insert(0, ' ');
					}
					textPos--;
				}
				else if (pictureChar == ',')
				{
					if (textPos >= 0)
					{
						// When only a leading '-' is left for a comma position, the '-' takes that
						// slot so it stays next to the digits.
						if ((textPos == 0) && (text[textPos] == '-'))
						{
							builder.Insert(0, text[textPos]);
							textPos--;
						}
						else if (british)
						{
							builder.Insert(0, '.');
						}
						else
						{
							builder.Insert(0, thousandSep);
						}
					}
					else
					{
						builder.Insert(0, ' ');
					}
				}
				else
				{
					builder.Insert(0, pictureChar);
				}
				pos--;
			}
			text = builder.ToString();
			if (nValue < 0)
			{
				// @( replaces the first character with "(" and appends ")"; @) instead drops one
				// leading blank, or the first character when there is none, and wraps the trimmed
				// text.
				if ((nPicFunc & TransformFunc.ParenLeft) == TransformFunc.ParenLeft)
				{
					text = "("+(SubStr(text, 2))+ ")";
				}
				else if ((nPicFunc & TransformFunc.ParenRight) == TransformFunc.ParenRight)
				{
					string trimmed = text.Trim();
					int blanks = text.Length - trimmed.Length;
					if (blanks == 0)
					{
						trimmed = SubStr(trimmed, 2);
					}
					else
					{
						blanks--;
					}
					text = new string(' ', blanks)+ "(" + trimmed + ")";
				}
			}
			// @C marks positive values with " CR" and @X marks negative values with " DB"; zero
			// gets neither.
			if (nValue > 0)
			{
				if ((nPicFunc & TransformFunc.Credit) == TransformFunc.Credit)
				{
					text = text + " CR";
				}
			}
			else if ((nValue < 0) && ((nPicFunc & TransformFunc.Debit) == TransformFunc.Debit))
			{
				text += " DB";
			}
			if ((nPicFunc & TransformFunc.Left) == TransformFunc.Left)
			{
				// TrimStart with an empty array removes leading whitespace, and PadRight restores
				// the original width, so @B left-aligns the text within the same field.
				text = text.TrimStart(new char[0]).PadRight(text.Length);
			}
			return text;
		}
		#endregion
		#region String Functions
		/// <summary>Trim the right side of a string of whitespace.</summary>
		/// <returns>The resultant string.</returns>
		/// <param name="s">The string to trim.</param>
		public static string Trim(string s)
		{
			// Despite its name, this strips trailing characters from the blankChars set only.
			return s.TrimEnd(Functions.blankChars);
		}
		
		/// <summary>Convert to UpperCase.</summary>
		public static string Upper(string s)
		{
			return s.ToUpper();
		}

		/// <summary>Convert a string to UpperCase (passed by ref).</summary>
		/// <returns>the converted string.</returns>
		public static string UpperA(ref string c)
		{
			c = c.ToUpper();
			return c;
		}
		#endregion		

        #region Val
        /// <summary>Convert a string to a number.</summary>
        /// <param name="str">The string to convert.</param>
        /// <returns>The numeric value contained in the input string.</returns>
        /// <remarks>
        /// <para><b>Val()</b> reads letters in an alphabetic string until it encounters an unrecognized character.  The number resulting from the conversion is returned as type FLOAT. The following table illustrates the translation that <b>Val()</b> performs:</para>
        /// <code>
        ///    Val("abc")         == 0
        ///    Val("-12345.12")   == -12345.12
        ///    Val("1.23.45")     == 1.23
        ///    Val("123abc456")   == 123
        ///    Val("0x0D2F")      == 3375
        /// </code>
        /// </remarks>
        /// <seealso cref="Int(USUAL)"/>
        public static __Usual Val(string str)
        {
            __Usual result, r = default(__Usual);
            bool converted = false;
            // Null or empty text returns 0; "+INF" and "-INF" are matched without regard to case.
            if (string.IsNullOrEmpty(str))
            {
                result = 0;
            }
            else if (string.Compare(str, "+INF", StringComparison.OrdinalIgnoreCase) == 0)
            {
                result = double.PositiveInfinity;
            }
            else if (string.Compare(str, "-INF", StringComparison.OrdinalIgnoreCase) == 0)
            {
                result = double.NegativeInfinity;
            }
            else
            {
                #region Create Regex
                // The regex is built once and cached, so the decimal separator in effect at the
                // first call stays in the pattern even after SetDecimalSep changes.
                if (_ValRegex == null)
                {
                    string separator = "";
                    string pattern = "";
                    separator = ((char)(SetDecimalSep())).ToString();
                    if (separator != ".")
                    {
                        // A non-'.' separator is accepted alongside '.', so both "1,5" and "1.5"
                        // match the decimal branch when the separator is ','.
                        separator = string.Format("[{0}{1}]", Regex.Escape(separator), Regex.Escape("."));
                    }
                    else
                    {
                        separator = Regex.Escape(".");
                    }
                    // The branches are tried in order hex, binary, decimal, integer; only the
                    // decimal branch requires a separator, and the integer branch matches a
                    // one-digit exponent but does not capture it, so "12e3" gives 12.
                    pattern =
                        @"^\s*" +
                        @"(?:" +
                        @"(?<hex>0x[0-9a-f]{1,8})" +
                        @"|" +
                        @"(0b(?<bin>[01]{1,32}))" +
                        @"|" +
                        @"(?<dec>[-+]?(?:\d+" + separator + @"\d*|" + separator + @"\d+)(?:e[-+]?\d+)?)" +
                        @"|" +
                        @"((?<int>[-+]?[0-9]+)(?:e[-+]?\d)?)" +
                        @")" +
                        @"";

                    _ValRegex = new Regex(
                        pattern,
                        RegexOptions.IgnoreCase | RegexOptions.Compiled);
                }
                #endregion
                // The pattern is anchored only at the start, so trailing text is ignored, as in
                // "123abc456" giving 123.
                Match m = _ValRegex.Match(str);
                if (m.Success)
                {
                    if (m.Groups["int"].Success)
                    {
                        str = m.Groups["int"].Value;
                        try
                        {
                            // Integers are tried as Int32 first; on overflow, text longer than 15
                            // characters is tried as Int64, and a value that still fails becomes a
                            // FLOAT with no decimals.
                            r = System.Convert.ToInt32(str);
                            converted = true;
                        }
                        catch (OverflowException)
                        {
                            if (str.Length > 15)
                            {
                                try
                                {
                                    r = System.Convert.ToInt64(str);
                                    converted = true;
                                }
                                catch
                                {
                                }
                            }
                            if (!converted)
                            {
                                r = new __VOFloat(Double.Parse(str), 0);
                            }
                        }
                    }
                    else if (m.Groups["dec"].Success)
                    {
                        uint dec = SetDecimalSep();
                        // The whole match is used, leading whitespace included, and a '.' is
                        // changed to the current separator so that the decimal count below can
                        // find it.
                        str = m.Groups[0].Value;
                        if (dec != (uint)'.' && str.IndexOf('.') > -1)
                        {
                            // Input contains a non-RTL decimal separator!
                            str = str.Replace('.', (char)dec);
                        }
                        // The decimals are the characters after the separator; for "-12345.12"
                        // that is 9 - 6 - 1 = 2, and when no separator is found the SetDecimal
                        // setting is used instead.
                        int pos = str.Length - str.IndexOf((char)dec) - 1;
                        if (pos < 0 || pos >= str.Length)
                        {
                            pos = (int)SetDecimal();
                        }


                        r = new __VOFloat(Double.Parse(str), pos);
                    }
                    else
                    {
                        str = m.Groups["hex"].Value;
                        if (m.Groups["hex"].Success)
                        {
                            // The hex group keeps its "0x" prefix, which Convert.ToUInt32 accepts
                            // for base 16, and the binary group excludes "0b"; the length limits
                            // of 8 and 32 digits keep both within UInt32.
                            r = System.Convert.ToUInt32(str, 16);
                        }
                        else
                        {
                            str = m.Groups["bin"].Value;
                            r = System.Convert.ToUInt32(str, 2);
                        }
                    }
                }                /* non-numeric string returns 0 */
                else
                {
                    // Text that matches no branch, such as "abc", gives 0.
                    r = 0;
                }
                result = r;
            }
            return result;
        }
        #endregion

        #region STR
        internal static string LongToString(long lVal) 
		{
			string formatted = "";
			try 
			{
				// Width -1 selects dynamic width; any exception from FormatLong is swallowed and
				// the result is then "".
				formatted = FormatLong(lVal, -1);
			}
			catch 
			{
			}
			return formatted;
		}
	
		/// <summary>
		/// Writes a long right-aligned into a field of iStateDigits characters, or trims to fit
		/// when the width is -1 (a 30-character work field). A value that does not fit gives
		/// iStateDigits asterisks. With the dynamic width that would be new string('*', -1), which
		/// throws, and LongToString catches it and returns "".
		/// </summary>
		internal static string FormatLong(long iSource, int iStateDigits) 
		{
			bool emptyDigit = false;
			string result;
			int pos;
			ulong magnitude;
			uint digit;
			bool isNegative;
			int len;
			uint iValLen;
			bool dynLen;
			if (iStateDigits == -1)
			{
				dynLen = true;
				len = 30;
			}
			else
			{
				dynLen = false;
				len = iStateDigits;
			}
			isNegative = false;
			if (iSource < 0L)
			{
				isNegative = true;
				// Magnitudes above 999999999 widen the field by one and set emptyDigit, which
				// later removes all padding in front of the '-'.
				magnitude = (ulong) ((-1L) * iSource);
                if (magnitude > 999999999)
                {
                    len++;
                    emptyDigit = true;
                }
			}
			else
			{
				magnitude = (ulong) iSource;
			}
			iValLen = (uint)len;
			StringBuilder builder = new StringBuilder((int) iValLen);
			builder.Append(' ', (int) iValLen);
			pos = ((int) iValLen) - 1;
			// Zero still writes a single '0', because the digit loop below does not run for it.
			if (magnitude == 0)
			{
				builder[pos] = '0';
				len--;
				pos--;
			}
			// Digits are written from the right end of the blank field; FormatLong(42, 5) fills
			// positions 4 and 3, giving "   42".
			while (magnitude != 0)
			{
				digit = (uint) (magnitude % 10);
				magnitude /= 10;
				builder[pos] = (char) ('0' + digit);
				len--;
				if ((len == 0) && (magnitude != 0))
				{
					result = new string('*', iStateDigits);
					return result;
				}
				pos--;
			}
			if (isNegative)
			{
				// A negative number whose digits used the whole field has no room left for the
				// '-'; -123 at width 3 gives "***".
				if (len == 0)
				{
					result = new string('*', iStateDigits);
					return result;
				}
				builder[pos] = '-';
                if (emptyDigit)
                {
                    if (pos > -1)
                    {
                        builder.Remove(0, pos);
                        pos = -1;
                    }
                }
			}
			else
			{
				// For a non-negative value pos is moved back onto the leading digit so that the
				// dynamic-width trim keeps it; 42 at width -1 leaves only "42".
				pos++;
				len++;
			}
			if (dynLen && (pos > -1))
			{
				builder.Remove(0, pos);
			}
			result = builder.ToString();
			return result;
		}
	
		internal static string FormatLongDecimals(long lSource, uint uiLen, uint uiDec) 
		{
			int iStateDigits;
			string retVal = "";
			iStateDigits = (int) uiLen;
			try 
			{
				if (uiDec != 0) 
				{
					// Decimals need at least one integer column next to the point; uiLen 4 with
					// uiDec 3 gives "****", and a uiDec larger than uiLen wraps in the uint
					// arithmetic to a negative int and also gives stars.
					if ((int) ((uiLen - uiDec) - 1) > 0) 
					{
						retVal = FormatFloat((__VOFloat) lSource, uiLen, uiDec, iStateDigits);
					}
					else
					{
						retVal = new string('*', (int) uiLen);
					}
				}
				else
				{
					retVal = FormatLong(lSource, iStateDigits);
				}
			}
			catch 
			{
			}
			return retVal;
		}
	
		internal static string FormatFloat(__VOFloat voflSource, uint uiLen, uint uiDec, int iStateDigits) 
		{
			string result;
			uint uiPos;
			uint start;
			uint requestedDec;
			string source = "";
			requestedDec = uiDec;
			// At most 15 decimals are formatted, but the requested count is still passed to
			// AlignNumber for the field layout.
			uiDec = Math.Min((uint)15, uiDec);
			// When uiLen is not wider than iStateDigits, the working size is widened by the
			// decimals plus one for the point.
			if (uiLen > (uint) iStateDigits) 
			{
				start = uiLen;
			}
			else 
			{
				start = uiLen + uiDec;
				if (uiDec != 0)
				{
					start++;
				}
			}
			source = (string) FormatFixedPoint((double) voflSource, start, uiDec);
			uiPos = (uint) (source.IndexOf('.')+1);
			start = (uint) source.Length;
			// uiPos becomes the width the number needs; for "3.14" with 2 decimals it is 4, and
			// any missing decimal places are filled with '0'.
			if (uiPos != 0)
			{
				if (uiDec != 0)
				{
					uiPos--;
					System.Text.StringBuilder temp = new StringBuilder(source);
					temp[(int)uiPos] = '.';
					uiPos += uiDec;
					while (uiPos > start)
					{
						if(start >= temp.Length)
						{
							temp.Append('0');
						}
						else
						{
							temp[(int)start] = '0';
						}
						start++;
					}
					source = temp.ToString();
					uiPos++;
				}
				else
				{
					start = uiPos-1;
					uiPos = start;
				}
			}
			else
			{
				uiPos = start;
			}
			// A number that needs more than uiLen columns becomes uiLen asterisks; 12345.67 at
			// width 6 with 2 decimals needs 8 and gives "******".
			if (uiPos > uiLen) 
			{
				result = new string('*', (int) uiLen);
			}
			else 
			{
				uiPos = (uint) (source.IndexOf('.')+1);
				source = AlignNumber(source, uiLen, requestedDec);
				// A decimal point that ends up further left after AlignNumber means integer digits were
				// lost to the width limit.
				if ((uint) (source.IndexOf('.') + 1) < uiPos) 
				{
					result = new string('*', (int) uiLen);
				}
				else 
				{
					// Scientific output skips the separator swap, because ToScientific does its own
					// separator handling.
					if (Vulcan.Runtime.State.Science) 
					{
						source = ToScientific(source, iStateDigits);
					}
					else if ((Vulcan.Runtime.State.DecimalSep != (uint)'.') && (source.IndexOf('.') > -1))
					{
						// Looks like the number was passed inside a string!
						// we need to convert the decimalpoint to the correct value
						source = source.Replace('.', (char) Vulcan.Runtime.State.DecimalSep);
					}
					result = source;
				}
			}
			return result;
		}
	
		internal static __Usual FormatFixedPoint(double xd, uint nSize, uint nDec) 
		{
			string numberString = "";
			// The en-US format is cached on first use, so FormatFixedPoint always writes '.' as
			// the point and no group separators, whatever the current culture.
			if (enUsNumberFormat == null)
			{
				enUsNumberFormat = CultureInfo.GetCultureInfo("en-us").NumberFormat;
			}
			if (nDec != 0)
			{
				// The pattern is "0." followed by one '0' per decimal, so 3.14159 with 2 decimals
				// gives "3.14".
				StringBuilder temp = new StringBuilder("0.");
				temp.Append('0',(int) nDec);
				numberString = xd.ToString(temp.ToString(),enUsNumberFormat);
			}
			else 
			{
				numberString = xd.ToString("0",enUsNumberFormat);
			}
			return numberString;
		}
	
		internal static string AlignNumber(string lpbNum, uint uiLen, uint uiDec) 
		{
			// A 256-character blank buffer is used and only its first uiLen characters (at most
			// 256) are returned, right-aligned.
			StringBuilder builder = new StringBuilder(0x100);
			builder.Append(' ', 0x100);
			uint nDecPos = 0;
			int end;
			int dest;
			uint decimalCol;
			bool zeroFill;
			if (uiDec != 0)
			{
				decimalCol = (uiLen - uiDec) - 1;
			}
			else
			{
				decimalCol = 0;
			}
			if (!string.IsNullOrEmpty(lpbNum))
			{
				uint lpbLen = (uint) lpbNum.Length;
				uint min = Math.Min(uiLen, lpbLen) - 1;
				end = (int) min;
				dest = (int) uiLen;
				// decimalCol is the column of the decimal point inside the field, or zero when no
				// decimals are wanted. For uiLen 8 and uiDec 2 it is 5.
				if (decimalCol != 0)
				{
					// Trailing blanks are skipped, then the '.' is searched for from the right,
					// and min becomes the index of the last decimal digit needed; for "3.14",
					// uiLen 8 and uiDec 2, the '.' sits at index 1 and the result is "    3.14".
					for (uint j = min + 1; j != 0; j--)
					{
						if (lpbNum[(int) j-1] != ' ')
						{
							break;
						}
						min--;
					}
					for (uint i = min + 1; i != 0; i--)
					{
						if (lpbNum[(int) i-1] == '.')
						{
							nDecPos = i - 1;
							break;
						}
					}
					if (nDecPos != 0)
					{
						min = nDecPos + uiDec;
						decimalCol = min - uiDec;
					}
					else
					{
						// Without a '.', the point is placed right after the last digit and the
						// missing decimals are produced by the fill loop below.
						min++;
						decimalCol = min;
						min += uiDec;
					}
				}
				else if (min != 0)
				{
					// With no decimals, copying starts from the rightmost blank within the field,
					// or from the field's last character when there is none.
					for (uint k = min + 1; k != 0; k--)
					{
						if (lpbNum[(int) k-1] == ' ')
						{
							end = (int) (k - 1);
							min = (uint) end;
							break;
						}
					}
				}
				builder[dest] = '\0';
				dest--;
				// Decimal places the source lacks are filled from the right with '0' and the
				// separator; "42" at uiLen 6 with 2 decimals becomes " 42.00" using the current
				// DecimalSep.
				while (min > (uint) end)
				{
					if (min == decimalCol)
					{
						builder[dest] = (char) Vulcan.Runtime.State.DecimalSep;
					}
					else
					{
						builder[dest] = '0';
					}
					dest--;
					min--;
				}
				// While zeroFill is on, interior blanks become '0', or the separator at the
				// decimal column; a sign ends zero filling.
				zeroFill = decimalCol != 0;
				end = (int) min;
				while ((end >= 0) && (dest >= 0))
				{
					if (zeroFill)
					{
						if ((lpbNum[end] == '-') || (lpbNum[end] == '+'))
						{
							builder[dest] = lpbNum[end];
							zeroFill = false;
						}
						else if (lpbNum[end] == ' ')
						{
							if (end == decimalCol)
							{
								builder[dest] = (char) Vulcan.Runtime.State.DecimalSep;
							}
							else
							{
								builder[dest] = '0';
							}
						}
						else if (lpbNum[end] == '.')
						{
							builder[dest] = lpbNum[end];
						}
						else
						{
							builder[dest] = lpbNum[end];
						}
					}
					else
					{
						builder[dest] = lpbNum[end];
					}
					// Once the source decimal column has been written, decimalCol moves to the output
					// column so later checks use the output position.
					if (end == decimalCol)
					{
						decimalCol = (uint) dest;
					}
					end--;
					dest--;
				}
			}
			// Only the first uiLen characters of the source are considered, so a source longer
			// than the field loses digits on the right, which FormatFloat detects from where the
			// point lands.
			return builder.ToString(0, Math.Min((int) uiLen, 0x100));
		}
	
		internal static string ToScientific(string pszRet, int iStateDigits) 
		{
			string result;
			uint outPos;
			uint expWidth;
			uint carryPos = 0;
			uint mantissaStart;
			uint pos;
			uint digitCount;
			StringBuilder input;
			bool carry;
			char expSign;
			char digit;
			string sExponent = "";
			uint iLen;
			uint iDecPos = 0;
			uint exponent;
			uint lenPoint;
			bool foundDigit = false;
			bool isNeg = false;
			StringBuilder output;
			digitCount = (uint) pszRet.Length;
			iLen = digitCount;
			input = new StringBuilder(pszRet);
			uint decimalSep = Vulcan.Runtime.State.DecimalSep;
			// DecimalSep is forced to '.' for the whole method and restored before each return, so
			// the carry loop below compares against '.'.
			Vulcan.Runtime.State.DecimalSep = (uint)'.';
			pos = 0;
			// Spaces and the minus sign are counted out of digitCount and removed from the front
			// of input, which assumes they come before all digits.
			while (pos < iLen)
			{
				char c = pszRet[(int) pos];
				if (c == ' ')
				{
					digitCount--;
					input.Remove(0, 1);
				}
				else if (c == '-')
				{
					digitCount--;
					input.Remove(0, 1);
					isNeg = true;
				}
				else if (c == '.')
				{
					iDecPos = pos;
				}
				if (c == decimalSep)
				{
					iDecPos = pos;
				}
				pos++;
			}
			// A string of only blanks and sign is returned unchanged.
			if (digitCount == 0)
			{
				Vulcan.Runtime.State.DecimalSep = decimalSep;
				result = pszRet;
				return result;
			}
			output = new StringBuilder(60);
			output.Append('\0', 60);
			// lenPoint counts the digits after the point and iDecPos then becomes the number of
			// integer digits; for "123.45" these are 2 and 3, and the exponent is 2.
			lenPoint = iLen - iDecPos - 1;
			iDecPos = digitCount - lenPoint - 1;
			exponent = iDecPos -1;
			// A leading '-' takes output position 0 and is counted back into digitCount.
			if (isNeg)
			{
				output[0] = '-';
				outPos = 1;
				digitCount++;
			}
			else
			{
				outPos = 0;
			}
			// The target width is at least iStateDigits.
			if (iLen < (uint) iStateDigits)
			{
				iLen = (uint) iStateDigits;
			}
			output[(int) outPos] = input[0];
			outPos++;
			// A leading zero means the value is below one, so the exponent is negative. Leading
			// zeros after the point are skipped and counted into exponent. For example "0.0012" gives
			// a mantissa starting at 1 and an exponent of 3.
			if (input[0] == '0')
			{
				exponent = 1;
				expSign = '-';
				digitCount--;
				input.Remove(0, Math.Min(2, input.Length));
				while ((input.Length > 0) && (digitCount != 0))
				{
					if (input[0] != '0')
					{
						foundDigit = true;
						break;
					}
					input.Remove(0, 1);
					digitCount--;
					exponent++;
				}
				if (! foundDigit)
				{
					// A value made only of zeros has no mantissa digit and is returned unchanged.
					Vulcan.Runtime.State.DecimalSep = decimalSep;
					result = pszRet;
					return result;
				}
				output[(int) outPos-1] = input[0];
				lenPoint = 0;
				mantissaStart = 1;
				iDecPos = digitCount - 1;
			}
			else
			{
				mantissaStart = 1;
				expSign = '+';
			}
			output[(int) outPos] = '.';
			outPos++;
			int i;
			int n;
			int j;
			// The first copy brings the rest of the input across, including its '.'; the second
			// copy shifts the digits after the point one place left over that '.', so "123.45"
			// yields the mantissa "1.2345".
			if (lenPoint != 0)
			{
				 i = (int) outPos;
				 n = (int) mantissaStart;
				 j = 1;
				while ((j <= digitCount))
				{
					if ((i < output.Length) && (n < input.Length))
					{
						output[i++] = input[n++];
					}
					else
					{
						break;
					}
					j++;
				}
				outPos = iDecPos + 1;
                i = (int) outPos;
                n = (int) (iDecPos + 1);

                j = 1;

                if (i < 0)
                {
                    n -= i;
                    j -= i;
                    i = 0;
                }

                while (j <= lenPoint)
                {
                    if ((i < output.Length) && (n < input.Length))
                    {
                        output[i++] = input[n++];
                    }
                    else
                    {
                        break;
                    }
                    j++;
                }
				outPos += lenPoint;
			}
			else
			{
				 i = (int) outPos;
				 n = (int) mantissaStart;
				 j = 1;
				while ((j <= digitCount))
				{
					if ((i < output.Length) && (n < input.Length))
					{
						output[i++] = input[n++];
					}
					else
					{
						break;
					}
					j++;
				}
			}
			// When the mantissa plus four exponent characters does not fit, the mantissa is cut at
			// iLen - 4 with a two-digit exponent and rounded half up if the cut character sorts
			// after '4'.
			if ((digitCount + 2 + 2) > iLen)
			{
				outPos = (iLen - 2) - 2;
				expWidth = 2;
				if (((int) output[(int) outPos]) > 0x34)
				{
					carry = true;
					carryPos = outPos-1;
				}
				else
				{
					carry = false;
				}
				// Each 9 that the carry passes becomes 0; when the carry reaches the point, the
				// first digit becomes '1' and the exponent grows by one.
				while (carry && (carryPos != 0))
				{
					digit = output[(int) carryPos];
					if (digit != Vulcan.Runtime.State.DecimalSep)
					{
						digit++;
						if (digit <= '9')
						{
							carry = false;
						}
						else
						{
							digit = '0';
						}
						output[(int) carryPos] = digit;
						carryPos--;
					}
					else
					{
						carry = false;
						output[0] = '1';
						exponent++;
					}
				}
			}
			else
			{
				// When the mantissa fits, the exponent gets whatever width remains after the
				// mantissa, 'e' and the sign.
				outPos = iDecPos + lenPoint + 1;
				expWidth = iLen - (outPos + 2);
			}
			output[(int) outPos] = 'e';
			output[(int) outPos + 1] = expSign;
			// The exponent is rendered at width expWidth. FormatLongDecimals pads with blanks, so those blanks are
			// turned into zeros, for example " 3" becomes "03".
			sExponent = FormatLongDecimals(exponent, expWidth, 0);
			sExponent = sExponent.Replace(' ', '0');
			i = (int) outPos;
			n = 0;
			// An exponent wider than expWidth would index past sExponent. The catch stops the copy
			// there and the result keeps only the digits that fit.
			try
			{
				for (j = 1; j <= expWidth; j++)
				{
					output[i++] = sExponent[n++];
				}
			}
			catch
			{
			}
			// The caller's decimal separator is put back before the result is returned, so the
			// temporary '.' does not leak into other formatting.
			Vulcan.Runtime.State.DecimalSep = decimalSep;
			// The result ends at outPos + expWidth, which drops the unused '\0' filler of the
			// 60-character buffer.
			result = output.ToString(0, Math.Min(output.Length, (int) (outPos + expWidth)));
			return result;
		}
        #endregion


    }
}
