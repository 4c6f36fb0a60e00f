using System;
using System.Globalization;
using System.Linq;
using Infrastructure.Framework.Execution;

namespace Galtenix.UnitConversion
{
    [Singleton]
    public class RevitValueStringParser : IRevitValueStringParser
    {
        public double Parse(string valueString, IFormatProvider formatProvider)
        {
            if (string.IsNullOrEmpty(valueString))
            {
                return 0;
            }

            // Dropping letters lets unit suffixes pass. For example, "1,234.5 mm" with en-US
            // becomes "1,234.5", which gives 1234.5. A string with no kept characters, such as
            // "abc", becomes empty and throws FormatException.
            char[] digitOnly = valueString.ToCharArray().Where(c => char.IsDigit(c)
                                                                    || c.Equals('.')
                                                                    || c.Equals(',')
                                                                    || c.Equals('-')
                ).ToArray();

            try
            {
                return Convert.ToDouble(new string(digitOnly), formatProvider);
            }
            catch (FormatException exception)
            {
                throw new FormatException("Failed to parse value: '" + valueString + "'", exception);
            }
        }

        public double Parse(string valueString, DecimalSeparator formatProvider)
        {
            if (string.IsNullOrEmpty(valueString))
            {
                return 0;
            }

            // && binds tighter than ||, so each separator is kept only when the enum chooses it.
            // For example, "1.234,5" with Comma becomes "1234,5", which de-DE parses as 1234.5.
            // Any enum value other than Comma or Dot keeps no separator at all and parses with
            // en-US.
            char[] digitsAndMaybeDecimal = valueString.ToCharArray().Where(c => char.IsDigit(c)
                                                                                || formatProvider ==
                                                                                DecimalSeparator.Comma && c.Equals(',')
                                                                                || formatProvider ==
                                                                                DecimalSeparator.Dot && c.Equals('.')
                                                                                || c.Equals('-')
                ).ToArray();

            try
            {
                return Convert.ToDouble(new string(digitsAndMaybeDecimal),
                                        formatProvider == DecimalSeparator.Comma
                                            ? new CultureInfo("de-DE")
                                            : new CultureInfo("en-US"));
            }
            catch (FormatException exception)
            {
                throw new FormatException("Failed to parse value: '" + valueString + "'", exception);
            }
        }
    }
}
