/*
 * Helpers for report fields that classify an attribute's data type as numeric and test characters
 * against a lazily built set, which RoomReportFieldProvider uses when turning names into XPath
 * labels.
 */
using System.Collections.Generic;
using Infrastructure;
using Infrastructure.ORM;

namespace Domain
{
    public static class ReportFieldUtils
    {
        private static HashSet<char> illegalCharacters;

        public static bool IsNumberField(IAttributeDefinition definition)
        {
            var dataType = definition.AttributeType.DataType;
            // Duration and date/time types count as numbers here alongside the integer and decimal
            // types, so such fields get IsNumberField set to true.
            return dataType == AttributeDataType.Integer
                   || dataType == AttributeDataType.DecimalNumber
                   || dataType == AttributeDataType.FixedPointNumber
                   || dataType == AttributeDataType.Number
                   || dataType == AttributeDataType.Duration
                   || dataType == AttributeDataType.AutomaticTimestamp
                   || dataType == AttributeDataType.DateTime;
        }

        public static bool IsIllegalCharacter(char c)
        {
            // The set is built on the first call and reused by later calls.
            if (illegalCharacters == null)
            {
                LoadIllegalCharacters();
            }

            return illegalCharacters != null && illegalCharacters.Contains(c);
        }

        private static void LoadIllegalCharacters()
        {
            char[] chars = "".ToCharArray();
            illegalCharacters = new HashSet<char>();
            foreach (char c in chars)
            {
                illegalCharacters.Add(c);
            }
        }
    }
}
