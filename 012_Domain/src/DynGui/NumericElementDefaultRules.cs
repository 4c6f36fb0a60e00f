/*
 * Derives the digit count and decimal count of a numeric field from a pattern in its GuiText, and
 * checks whether a format string holds such a pattern. The integer pattern is tried before the
 * decimal one. A null or empty text, or one with neither pattern, falls back to 7 digits and 2
 * decimals.
 */
using System;
using System.Text.RegularExpressions;
using Infrastructure.DynGUI;
using Infrastructure.Extensions;

namespace Domain.DynGui
{
    public static class NumericElementDefaultRules
    {
        /// <summary>
        /// INTPATTERN takes one digit from 3 to 9 in braces, such as "{5}", so "{2}" or "{12}" fail
        /// it. DECIMALPATTERN takes digits, a comma and one digit, such as "{10,3}".
        /// </summary>
        public const string INTPATTERN = @"\{([3-9])\}";
        public const string DECIMALPATTERN = @"\{([0-9]+),([0-9])\}";

        public static NumericElementDefaultValues GetDefaults(IFieldDefinition fieldDefinition)
        {
            
                string guiText = fieldDefinition.GuiText ?? string.Empty;
                int endOfDecimals, numberOfDigits;
                var matchInt = Regex.Match(guiText, INTPATTERN);
                var matchDecimal = Regex.Match(guiText, DECIMALPATTERN);
                if (matchInt.Success)
                {
                    // An integer pattern still yields 2 decimals: "{5}" gives 5 digits and 2
                    // decimals, while "{10,3}" falls through to the decimal branch and gives 10
                    // and 3.
                    endOfDecimals = 2;
                    numberOfDigits = Int32.Parse(matchInt.Groups[1].Value);

                }
                else
                {
                    if (matchDecimal.Success)
                    {
                        numberOfDigits = Int32.Parse(matchDecimal.Groups[1].Value);
                        endOfDecimals = Int32.Parse(matchDecimal.Groups[2].Value);
                    }
                    else
                    {
                        // no match result in default of 1000000.00
                        numberOfDigits = 7;
                        endOfDecimals = 2;
                    }
                }
                return new NumericElementDefaultValues(numberOfDigits, endOfDecimals);
        }

        public static bool IsNumericPictureValid(string format)
        {
            // Null or empty counts as valid. The match is unanchored, so a pattern anywhere in the
            // text passes.
            return format.IsNullOrEmpty() || Regex.IsMatch(format, INTPATTERN) || Regex.IsMatch(format, DECIMALPATTERN);
        }
    }

    public class NumericElementDefaultValues
    {
        public NumericElementDefaultValues(int numberOfDigits, int decimals)
        {
            NumberOfDigits = numberOfDigits;
            Decimals = decimals;
        }

        public int NumberOfDigits { get; private set; }

        public int Decimals { get; set; }
    }
    
}
